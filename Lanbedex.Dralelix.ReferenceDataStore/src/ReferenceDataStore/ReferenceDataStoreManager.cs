using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.ClientDatabase;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using static Lanbedex.Dralelix.ReferenceDataStore.Interfaces.ReferenceGroupRequestResult;

namespace Lanbedex.Dralelix.ReferenceDataStore
{
    /// <summary>
    /// This class manages the Reference Data Store on the client.
    /// Custom serialisers are loaded and registered with the database.
    /// This class gives access to the registered ReferenceGroups, and through all registrations it keeps track of the major version
    /// number to provide a consistant set of reference data.
    /// 
    /// This class uses a flat file system to store the ReferenceDataStore for quick startup times on the client.
    /// Note that all variables are precomputed before the class is made avaliable.
    /// </summary>
    public class ReferenceDataStoreManager : IReferenceDataStore, IPackageInterface, IReferenceDataReader
    {
        #region Fields

        #region Public Members

        /// <summary>
        /// Raised when a new major version mapping has been completed and stored.
        /// Subscribers receive the major version and its activation time.
        /// </summary>
        public event OnReferenceGroupMajorVersionPublishedDelegate OnReferenceGroupMajorVersionPublished;

        /// <summary>
        /// Raised when a stored reference group has been replaced by a newly submitted copy.
        /// </summary>
        public event OnReferenceGroupObjectChangedDelegate OnReferenceGroupObjectChanged;

        #endregion Public Members

        #region Private Members

        private static object m_serialisationLock = new object();
        private static object m_referenceGroupAccessorLock = new object();

        /// <summary>
        /// The file name of the binary serialisation of the fields of the main ReferenceDataStore class
        /// </summary>
        private const string SERIALISATION_FILE_NAME = "ReferenceDataStoreSerialisation.xml";

        private const string MODULE_NAME = "RDS";

        private const int REFERENCE_CHECK_TIMER = 10000;

        private const string PUBLIC_FACTORY_TYPE_NAME = "Lanbedex.Dralelix.ReferenceGroupManager.Factory.ReferenceGroupManagerFactory";
        private const string REFERENCEGROUP_ASSEMBLIES_LOCATION = "\\DynamicAssemblies\\ReferenceDataGroupAssemblies";
        private SortedList m_referenceGroups = null;

        private MajorVersionMappingManager m_mappingVersion;
        private ReferenceGroupDatabaseStore m_refDataStore;
        private ReferenceGroupSerializersManager m_refSerialManager;
        private long m_majorVersion = 0;
        private IGeneralServicesManager m_generalServicesManager;
        private ReferenceGroupRequestStore m_requestStore;
        private Timer m_refMappingTimer;
        private object m_refCheckSynchRoot;

        private List<ReferenceGroupNameTypePair> m_invalidatedRefGroups;

        #endregion Private Members

        /// <summary>
        /// The following are the reference groups the user want maintained at the client.
        /// This list is used to ensure that the client is up to date only for reference groups that it wants.
        /// </summary>
        private List<ReferenceGroupKeyPair> m_requiredReferenceGroups;

        #endregion Fields

        #region Public Methods for ReferenceDataStore

        /// <summary>
        /// This constructor is used by default if the ReferenceDataStore cannot be retrieved from the serialisation file.
        /// </summary>
        public ReferenceDataStoreManager()
        {
            m_referenceGroups = null;

            m_requiredReferenceGroups = new List<ReferenceGroupKeyPair>();
        }

        /// <summary>
        /// This method resets all requests in the pending state to be submitted.
        /// </summary>
        public void ResetPendingReferenceGroupRequests()
        {
            m_requestStore.ResetPendingRequests();
        }

        public RefGroupRequest Initialise(List<ReferenceGroupKeyPair> referenceDataGroups, IGeneralServicesManager generalServicesManager)
        {
            if (generalServicesManager == null)
            {
                throw new Exception("ReferenceDataStore : Initialise().  An invalid IGeneralServicesManager was supplied.");
            }

            try
            {
                for (int i = 0; i < referenceDataGroups.Count; i++)
                {
                    m_requiredReferenceGroups.Add(referenceDataGroups[i]);
                }

                m_refCheckSynchRoot = new object();
                m_generalServicesManager = generalServicesManager;
                m_requestStore = new ReferenceGroupRequestStore();
                m_refDataStore = new ReferenceGroupDatabaseStore();
                m_refDataStore.Initialise();

                m_refSerialManager = new ReferenceGroupSerializersManager();
                //Load the dynamic assemblies that implement the factories and serialisers
                m_refSerialManager.LoadSerialiserAssemblies(LocalMachineInformation.DynamicAssemblyFolder + REFERENCEGROUP_ASSEMBLIES_LOCATION);

                string missingTypes;
                if (!ValidateRequiredTypes(out missingTypes))
                {
                    LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0042", string.Empty, new[] { missingTypes });
                    return RefGroupRequest.MissingReferenceGroupAssembly;
                }
                RefGroupRequest result = RefGroupRequest.Success;

                if (ValidateReferenceGroupDatabaseTableStructure())
                {
                    result = RefGroupRequest.tablesUpgraded;
                }

                m_mappingVersion = new MajorVersionMappingManager();
                m_referenceGroups = new SortedList();
                // Start the reference mapping and reference checking timer
                m_refMappingTimer = new Timer(new TimerCallback(ReferenceMappingCheck), null, Timeout.Infinite, Timeout.Infinite);
                // The timer is created stopped and started only after its fields exist. Its first
                // tick comes 10 seconds later.
                m_refMappingTimer.Change(REFERENCE_CHECK_TIMER, REFERENCE_CHECK_TIMER);
                // If the database has no current major version, nothing has been deployed yet.
                // Initialisation stops here, before any cleanup or validation.
                if (m_refDataStore.GetCurrentMajorVersion(out m_majorVersion, DateTime.Now) != RefGroupRequest.Success)
                {
                    //Major version does not exist, this means no reference groups have been deployed yet.
                    LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0002", "", null);
                    return RefGroupRequest.NoLocalMajorVersion;
                }

                ReferenceVersionMapping mapping = null;
                m_refDataStore.GetMajorVersionMappng(out mapping);

                // get all required reference groups
                SortedList validRefGroups = m_refDataStore.GetValidReferenceGroupsByMajorVersion(m_majorVersion);
                foreach (ReferenceGroupKeyPair reqGroup in m_requiredReferenceGroups)
                {
                    // If any required group is missing from the current major version, or is
                    // stored under a different type, the store is reported as needing a new
                    // production map.
                    if (!validRefGroups.ContainsKey(reqGroup.ReferenceName.ToUpper()) || ((ReferenceGroupDetailsObject)validRefGroups[reqGroup.ReferenceName.ToUpper()]).GroupType.ToUpper() != reqGroup.ReferenceType.ToUpper())
                    {
                        result = RefGroupRequest.newProductionMapPublished;
                    }
                }

                SortedList<string, RequestReferenceGroup> requiredRefGroups = null;

                // Stale major versions are removed before the stored groups are validated, so
                // validation only sees versions that are still kept.
                CleanOutMajorVersions();

                if (ValidateStoredReferenceGroups(mapping, out requiredRefGroups))
                {
                    // An empty list of missing groups means every required group and its
                    // dependencies are present. The result is then the earlier result, which may
                    // be tablesUpgraded or newProductionMapPublished.
                    if (requiredRefGroups != null && requiredRefGroups.Count == 0) // the db store is valid
                    {
                        return result; // version exists in the DB
                    }
                    else
                    {
                        return RefGroupRequest.newProductionMapPublished;
                    }
                }
            }
            catch (Exception excep)
            {
                MMTrace.TraceError("ReferenceDataStoreManager : Initialise. Error : " + excep.ToString());
                LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0003", excep.ToString(), null);
                return RefGroupRequest.Failure;
            }
            // Also reached when ValidateStoredReferenceGroups returns false.
            return RefGroupRequest.Failure;
        }

        /// <summary>
        /// Retrieves the additional path information to be appended to the LocalMachineInformation.Path, detormined from the OS.
        /// This path is used to not only search for assemblies, but also to determine where to load and save seriallised objects.
        /// </summary>
        /// <returns>The path for the Reference Data Store</returns>
        private static string GetSerialisationPath()
        {
            // Determine the name of the serialisation path based on the OS
            //On the client we use the dynamic folder as this is where the users permissions allow write to files
            string path = LocalMachineInformation.DynamicAssemblyFolder;

            string serialisationPath = path + "\\ReferenceDataStore\\";
            return serialisationPath;
        }

        /// <summary>
        /// This method uses the current value of members
        /// </summary>
        private void SerialiseDataStoreOut()
        {
            lock (m_referenceGroupAccessorLock)
            {
                try
                {
                    // Determine the location of the serialisation file
                    string serialisationFileName;

                    // determine the location of the serialisation path
                    string knownSerialisationLocation = GetSerialisationPath();
                    //Make sure the directory exists to serialised out to
                    serialisationFileName = knownSerialisationLocation + SERIALISATION_FILE_NAME;

                    if (!Directory.Exists(knownSerialisationLocation))
                    {
                        Directory.CreateDirectory(knownSerialisationLocation);
                    }

                    // get rid of the old file
                    if (File.Exists(serialisationFileName))
                    {
                        File.Delete(serialisationFileName);
                    }

                    // Gather the reference groups into an array list
                    ArrayList refGrpList = new ArrayList();
                    refGrpList.AddRange(m_referenceGroups.Values);
                    // trace out the file names
                    XmlSerializer refDataStoreSerPath = new XmlSerializer(typeof(ArrayList));
                    // The old file is deleted before writing, so a failure during serialisation
                    // leaves no file at all.
                    StreamWriter myWriter = new StreamWriter(serialisationFileName);
                    refDataStoreSerPath.Serialize(myWriter, refGrpList);
                    myWriter.Close();
                }
                catch (Exception excep)
                {
                    MMTrace.TraceError("Failed to serialise out ReferenceDataStore: " + excep.Message);
                    throw excep;
                }
            }
        }

        /// <summary>
        /// The components subscribe to reference group, this subscription controls what reference groups are published to the client storage
        /// </summary>
        /// <param name="refGroupType">The type of reference group</param>
        /// <param name="refGroupName">The name of the reference group</param>
        public void SubscribeToReferenceGroup(string refGroupType, string refGroupName)
        {
        }

        public void SubmitReferenceGroupChecksums(ReferenceGroupChecksumValidationPacket checksumPacket)
        {
            for (int i = 0; i < checksumPacket.Count; i++)
            {
                var rg = checksumPacket.GetByIndex(i);

                m_requestStore.AddRequest(new RequestReferenceObject(RequestReferenceObject.RequestType.RequestReferenceGroup, m_generalServicesManager.GetClientId(), new object[] { new RequestReferenceGroup(rg.ReferenceGroupName, rg.ReferenceGroupType, rg.ReferenceVersion, m_generalServicesManager.GetClientId()) }));
            }
        }

        /// <summary>
        /// The components subscribe to reference group, this subscription controls what reference groups are published to the client storage
        /// </summary>
        /// <param name="refGroupType">The type of reference group</param>
        /// <param name="refGroupName">The name of the reference group</param>
        /// <param name="filterParams">The parameters for the filter</param>
        public void SubscribeToReferenceGroup(string refGroupType, string refGroupName, ArrayList filterParams)
        {
        }

        /// <summary>
        /// The components clear current subscriptions
        /// </summary>
        /// <param name="refGroupType">The type of reference group</param>
        /// <param name="refGroupName">The name of the reference group</param>
        public void ClearSubscription(string refGroupType, string refGroupName)
        {
        }

        /// <summary>
        /// The components clear all their subscrptions
        /// </summary>
        public void ClearAllSubscriptions()
        {
        }

        #endregion Public Methods for ReferenceDataStore

        #region ReferenceDataStore Implementation

        #region Implementation of IPackageInterface

        #region Properties

        /// <summary>
        /// Retrieves the original package name of the package.
        /// We do not implement the setter as the package names are hard coded into the client.
        /// This function cannot be overridden.
        /// </summary>
        public string PackageName
        {
            get
            {
                return "ReferenceDataStore";
            }
        }

        public Version PackageVersion
        {
            get
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            }
        }

        #endregion Properties

        #endregion Implementation of IPackageInterface

        /// <summary>
        /// Sets up the internal reference groups for testing purposes.
        /// </summary>
        private void SetupTestData()
        {
        }

        /// <summary>
        /// This method ensures that all reference groups used in the version map, are stored locally at the client.
        /// </summary>
        /// <param name="mapping">The mapping object from the server</param>
        /// <param name="requiredRefGroups">This exact formatting is constructed into the ReferneceGroupRequest object</param>
        /// <returns>False if this operation failed.</returns>
        public bool ValidateStoredReferenceGroups(ReferenceVersionMapping mapping, out SortedList<string, RequestReferenceGroup> requiredRefGroups)
        {
            // startup in optimistic mode
            bool result = true;

            requiredRefGroups = null;
            try
            {
                // setup the return mode
                requiredRefGroups = new SortedList<string, RequestReferenceGroup>();
                SortedList<string, ReferenceVersionMapping.ReferenceGroupDetails> vMap = new SortedList<string, ReferenceVersionMapping.ReferenceGroupDetails>(mapping.Count);
                for (int i = 0; i < mapping.Count; i++)
                {
                    // The key is name followed by type, upper-cased. It has no separator, unlike
                    // CreateReferenceGroupKey. vMap.Add throws on a duplicate key, and the catch
                    // then makes this method return false.
                    string key = ((ReferenceVersionMapping.ReferenceGroupDetails)mapping[i]).ReferenceGroupName + ((ReferenceVersionMapping.ReferenceGroupDetails)mapping[i]).ReferenceGroupType;
                    vMap.Add(key.ToUpper(), (ReferenceVersionMapping.ReferenceGroupDetails)mapping[i]);
                }

                List<string> retreivedReferenceGroups = new List<string>();
                // loop through the version mapping and ensure that the reference group is here
                for (int i = 0; i < vMap.Count; ++i)
                {
                    for (int j = 0; j < m_requiredReferenceGroups.Count; j++)
                    {
                        // This comparison is case-sensitive on the required side. It matches only
                        // if the required entries were stored in upper case.
                        if (m_requiredReferenceGroups[j].ReferenceName == vMap.Values[i].ReferenceGroupName.ToUpper() && m_requiredReferenceGroups[j].ReferenceType == vMap.Values[i].ReferenceGroupType.ToUpper())
                        {
                            CheckReferenceGroupForDependicies(vMap, vMap.Keys[i], ref requiredRefGroups, mapping.MajorVersion, ref retreivedReferenceGroups);
                        }
                    }
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        private void CheckReferenceGroupForDependicies(SortedList<string, ReferenceVersionMapping.ReferenceGroupDetails> sortedMappingList, string key, ref SortedList<string, RequestReferenceGroup> requiredRefGroups, long majorVersion, ref List<string> groupsVisited)
        {
            string groupName = sortedMappingList[key].ReferenceGroupName;
            string groupType = sortedMappingList[key].ReferenceGroupType;
            long groupVersion = sortedMappingList[key].ReferenceGroupVersion;
            string cmpKey = (groupName.ToUpper() + groupType.ToUpper());

            // A group already queued for request is not walked again.
            if (requiredRefGroups.ContainsKey(cmpKey))
            {
                //Already a pending request pending for this reference group.
                return;
            }

            // The visited list stops the recursion from looping when groups reference each other.
            if (groupsVisited.Contains(cmpKey))
            {
                //Already visited this reference group.
                return;
            }

            MMTrace.TraceInformation("Validating " + groupName);
            IReferenceGroup group = null;
            // If the group is stored locally, its associated groups are walked next. If it is not
            // stored, it falls through to the request below.
            if (GetReferenceGroup(groupType, groupName, majorVersion, out group))
            {
                groupsVisited.Add(cmpKey);
                List<ReferenceGroupNameTypePair> requiredAssocRefGroups = null;
                group.GetAssociatedReferenceGroups(out requiredAssocRefGroups);
                string localKey = string.Empty;
                for (int i = 0; requiredAssocRefGroups != null && i < requiredAssocRefGroups.Count; i++)
                {
                    localKey = (requiredAssocRefGroups[i].ReferenceGroupName.ToUpper() + requiredAssocRefGroups[i].ReferenceGroupType.ToUpper());
                    bool isRequiredRefGroup = false;
                    for (int j = 0; j < m_requiredReferenceGroups.Count; j++)
                    {
                        if (m_requiredReferenceGroups[j].ReferenceName == requiredAssocRefGroups[i].ReferenceGroupName.ToUpper() && m_requiredReferenceGroups[j].ReferenceType == requiredAssocRefGroups[i].ReferenceGroupType.ToUpper())
                        {
                            isRequiredRefGroup = true;
                        }
                    }

                    // Associated groups that are not yet required are added to the required list,
                    // so later checks and checksum reports include them.
                    if (!isRequiredRefGroup)
                    {
                        ReferenceGroupKeyPair keyPair = new ReferenceGroupKeyPair();
                        keyPair.ReferenceName = requiredAssocRefGroups[i].ReferenceGroupName;
                        keyPair.ReferenceType = requiredAssocRefGroups[i].ReferenceGroupType;
                        m_requiredReferenceGroups.Add(keyPair);
                    }
                    if (sortedMappingList.ContainsKey(localKey))
                    {
                        CheckReferenceGroupForDependicies(sortedMappingList, localKey, ref requiredRefGroups, majorVersion, ref groupsVisited);
                    }
                    else
                    {
                        // An associated group missing from the mapping is skipped; the
                        // associations after it are still checked.
                        continue;
                    }
                }

                return;
            }

            // Reached only when the group is not stored locally for this major version. A request
            // is queued for the mapped version.
            RequestReferenceGroup requiredRG = new RequestReferenceGroup(groupName, groupType, groupVersion, m_generalServicesManager.GetClientId());
            requiredRefGroups.Add(cmpKey, requiredRG);
        }

        /// <summary>
        /// Gets the reference group activation date for a given version
        /// </summary>
        /// <param name="version">The version of the reference group</param>
        /// <returns>The activation date is returned, or the maximum date time value if there was a faliure</returns>
        public DateTime GetActivationDate(long version)
        {
            try
            {
                return m_refDataStore.GetActivationDate(version);
            }
            catch
            {
                // do nothing
            }
            return DateTime.MaxValue;
        }

        /// <summary>
        /// Retreives a reference group from the ReferenceDataStore
        /// </summary>
        /// <param name="referenceType">The type of the reference group we want</param>
        /// <param name="referenceGroupName">The name of the reference group</param>
        /// <param name="majorRefVersion">The major version number of this reference group</param>
        /// <param name="refGroup">A reference group with type IReferenceGroup</param>
        /// <returns>True if the reference group was successfully retreived.</returns>
        public bool GetReferenceGroup(string referenceType, string referenceGroupName, long majorRefVersion, out IReferenceGroup refGroup)
        {
            refGroup = null;
            bool result = false;

            string rgKey = CreateReferenceGroupKey(referenceGroupName, referenceType, majorRefVersion);
            try
            {
                //Make sure the reference group is initialised.
                if (m_referenceGroups == null)
                {
                    string emsg = "ReferenceDataStoreManager : GetReferenceGroup().  The reference group store was not initialised. ";
                    MMTrace.TraceError(emsg);
                    LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0004", "The ReferenceDataStores reference groups was not initialised.", null);
                    return false;
                }
                // Locking the SortedList itself also covers the cache fill in
                // RetreiveReferenceGroup. The lock is re-entrant on the same thread.
                lock (m_referenceGroups)
                {
                    //Lock here until the reference data store has been fully loaded.  At which stage the reference group will be cached.

                    if (m_referenceGroups.Contains(rgKey))
                    {
                        refGroup = (IReferenceGroup)m_referenceGroups[rgKey];
                        result = true;
                    }
                    else
                    {
                        // On a cache miss the group is loaded from the database and added to the
                        // cache under the same key.
                        result = RetreiveReferenceGroup(referenceGroupName, referenceType, majorRefVersion, ref refGroup);
                    }
                }
            }
            catch (Exception excep)
            {
                MMTrace.TraceError("ReferenceDataStore : GetReferenceGroup(). Error : " + excep.ToString());
                LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0006", excep.ToString(), new[] { referenceGroupName, referenceType, majorRefVersion.ToString() });
            }
            return result;
        }

        /// <summary>
        /// This method gets the current maximum majorVersion number
        /// </summary>
        /// <param name="versionNumber">The stored output version number</param>
        /// <returns>The output result</returns>
        public RefGroupRequest GetMajorVersion(out long versionNumber)
        {
            RefGroupRequest result = RefGroupRequest.FailedRetrievingMajorVersion;
            versionNumber = -1L;
            if (m_refDataStore != null)
            {
                result = m_refDataStore.GetCurrentMajorVersion(out versionNumber, DateTime.Now);
                return result;
            }
            MMTrace.TraceError("ReferenceDataStoreManager : GetMajorVerion().  ReferenceDatabaseStore was not initialised.");
            result = RefGroupRequest.Failure;
            return result;
        }

        /// <summary>
        /// This method gets the current major version mapping.
        /// </summary>
        /// <param name="mapping">The output mapping object</param>
        /// <returns>This is the result of the query</returns>
        public RefGroupRequest GetMajorVersionMapping(out ReferenceVersionMapping mapping)
        {
            return m_refDataStore.GetMajorVersionMappng(out mapping);
        }

        /// <summary>
        /// Determines the version number for the given date time under the assumption that the block model maintainer notifies all reference groups, that a new production map has been published
        /// </summary>
        /// <param name="eventTime">The time stamp for the version request</param>
        /// <param name="majorVersion">The output major version number</param>
        /// <returns>True if the operation succeeded</returns>
        public RefGroupRequest GetMajorVersion(out long majorVersion, DateTime eventTime)
        {
            RefGroupRequest result = RefGroupRequest.FailedRetrievingMajorVersion;
            // read the value only if we don't know it.
            majorVersion = System.Threading.Interlocked.Read(ref m_majorVersion);
            // A positive cached value is returned without looking at eventTime. Only a value of 0
            // or less causes a database lookup.
            if (majorVersion > 0)
            {
                return RefGroupRequest.Success;
            }
            if (m_refDataStore != null)
            {
                result = m_refDataStore.GetCurrentMajorVersion(out majorVersion, eventTime);
                if (result == RefGroupRequest.Success)
                {
                    // Update the major version of the ref data store, this is the source time base version.
                    System.Threading.Interlocked.Exchange(ref m_majorVersion, majorVersion);
                }
                return result;
            }
            else
            {
                MMTrace.TraceError("ReferenceDataStoreManager : GetMajorVerion( EventTime ).  ReferenceDatabaseStore was not initialised.");
            }
            return result;
        }

        /// <summary>
        /// Submit a reference group the reference data store.  Typically this is done by submitting a production map to the client.
        /// </summary>
        /// <param name="newReferenceGroup">The reference group to submit</param>
        public void SubmitReferenceGroup(IReferenceGroup newReferenceGroup)
        {
            try
            {
                IReferenceGroupSerialiser serialInterface = null;
                if (!m_refSerialManager.GetSerialiserInterface(newReferenceGroup.ReferenceGroupType, out serialInterface))
                {
                    string[] data = new[] { "Unknown", "Unknown" };
                    // create log info
                    if (newReferenceGroup != null)
                    {
                        data[0] = newReferenceGroup.ReferenceGroupName;
                        data[1] = newReferenceGroup.ReferenceGroupType;
                    }
                    LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0009", "", data);
                    // log error
                    MMTrace.TraceError("ReferenceDataStoreManager : SubmitReferenceGroup. Name : " + data[0] + " Type : " + data[1]);
                }
                else
                {
                    m_refDataStore.InsertNewReferenceGroup(newReferenceGroup, serialInterface);
                }
            }
            catch (Exception excep)
            {
                string[] data = new[] { "Unknown", "Unknown" };
                // create log info
                if (newReferenceGroup != null)
                {
                    data[0] = newReferenceGroup.ReferenceGroupName;
                    data[1] = newReferenceGroup.ReferenceGroupType;
                }
                LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0008", excep.ToString(), data);
                // log error
                MMTrace.TraceError("ReferenceDataStoreManager : SubmitReferenceGroup. Error : " + excep.ToString());
            }
        }

        /// <summary>
        /// Given a ReferenceVersionMapping object, the ReferenceDataStore will determine which reference groups are required.
        /// </summary>
        /// <param name="version">The version information contianing the reference groups and their required version</param>
        /// <param name="requiredReferenceGroups">The output list of reference groups required by the data store</param>
        /// <returns>True if the operation succeeded</returns>
        public bool GetRequiredReferenceGroups(ReferenceVersionMapping version, out List<RequestReferenceGroup> requiredReferenceGroups)
        {
            bool result = false;
            // declare output values
            requiredReferenceGroups = new List<RequestReferenceGroup>();
            // loop through the reference group details
            MMTrace.TraceInformation("ReferenceDataStoreManager:GetRequiredReferenceGroups");

            for (int i = 0; i < version.Count; i++)
            {
                try
                {
                    ReferenceVersionMapping.ReferenceGroupDetails refDetails = version[i] as ReferenceVersionMapping.ReferenceGroupDetails;
                    bool bRequiredRefGroup = false;

                    // This pair is built with type first and then name, unlike the property order
                    // used elsewhere. Contains depends on ReferenceGroupKeyPair equality.
                    ReferenceGroupKeyPair pair = new ReferenceGroupKeyPair(refDetails.ReferenceGroupType.ToUpper(), refDetails.ReferenceGroupName.ToUpper());
                    bRequiredRefGroup = m_requiredReferenceGroups.Contains(pair);

                    if (refDetails != null)
                    {
                        // check that the ref details exist in the serialisation map
                        if (m_refSerialManager.KnowsReferenceGroupType(refDetails.ReferenceGroupType))
                        {
                            // if the reference group name, type and version do not exist in the database store then append to the required reference groups
                            if (bRequiredRefGroup)
                            {
                                if (!m_refDataStore.ValidateReferenceGroupVersion(refDetails))
                                {
                                    requiredReferenceGroups.Add(new RequestReferenceGroup(refDetails.ReferenceGroupName, refDetails.ReferenceGroupType, refDetails.ReferenceGroupVersion, m_generalServicesManager.GetClientId()));
                                }
                                // The result is true as soon as at least one required, known-type
                                // group is found in the mapping, even if it still needs
                                // requesting.
                                result = true;
                            }
                        }
                    }
                }
                catch (Exception excep)
                {
                    MMTrace.TraceError("ReferenceDataStoreManager : GetRequiredReferenceGroups Error : " + excep.Message);
                    LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0011", excep.Message, null);
                }
            }
            return result;
        }

        /// <summary>
        /// This method is used by the communications channel to notify the RDS of a version mapping, sent from a server.
        /// The mapping is stored in the reference group database store.
        /// </summary>
        /// <param name="version">The version map object to check</param>
        /// <returns>True if the operation succeeded.</returns>
        public bool RecordVersion(ReferenceVersionMapping version)
        {
            bool result = false;
            try
            {
                result = m_refDataStore.StoreReferenceVersionMapping(version, m_refSerialManager, m_requiredReferenceGroups);
                return result;
            }
            catch (Exception excep)
            {
                MMTrace.TraceError("ReferenceDataStore : RecordVersion Error : " + excep.ToString());
                LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0012", excep.ToString(), null);
            }
            return result;
        }

        /// <summary>
        /// This method is used by the communications channel to notify the RDS as to whether or not the major version ref group
        /// list has all the reference groups it needs
        /// </summary>
        /// <param name="majorVersion">The major version to check</param>
        /// <param name="requestForMajorVersion"></param>
        /// <returns>True if the given major version exists as is</returns>
        public bool IsReferenceVersionLoaded(long majorVersion, bool requestForMajorVersion)
        {
            bool isMajorVersionLoaded = false;

            try
            {
                if (m_refDataStore.IsMajorVersionValid(majorVersion))
                {
                    List<RequestReferenceGroup> requiredRefGroups;
                    ReferenceVersionMapping mapping;
                    m_refDataStore.GetMajorVersionMappng(out mapping, majorVersion);
                    GetRequiredReferenceGroups(mapping, out requiredRefGroups);

                    // The mapping is complete only when no required group is missing. Otherwise,
                    // if requested, the mapping is handed to the timer and a major-version request
                    // is queued.
                    if (requiredRefGroups.Count == 0)
                    {
                        isMajorVersionLoaded = true;
                    }
                    else if (requestForMajorVersion)
                    {
                        ReferenceVersionMappingWrapper mappingWrapper = new ReferenceVersionMappingWrapper(mapping);

                        m_mappingVersion.Add(mappingWrapper.UniqueKey, mappingWrapper);
                    }
                }

                if (!isMajorVersionLoaded)
                {
                    if (requestForMajorVersion)
                    {
                        m_requestStore.AddRequest(new RequestReferenceObject(RequestReferenceObject.RequestType.RequestMajorVersion, m_generalServicesManager.GetClientId(), new object[] { majorVersion }));
                    }
                }
            }
            catch (Exception excep)
            {
                LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0013", excep.Message, new[] { majorVersion.ToString() });
                MMTrace.TraceError("ReferenceDataStoreManager : IsReferenceVersionLoaded. Major Version : " + majorVersion.ToString() + " Error : " + excep.Message);
            }
            // finished successfully
            return isMajorVersionLoaded;
        }

        /// <summary>
        /// This method returns the list of all outstanding major version requests that the RDS needs to submit to the server
        /// </summary>
        /// <param name="requests">The output ref grp requests</param>
        /// <param name="type">The type of request we want</param>
        /// <returns></returns>
        public bool GetReferenceRequestsByType(out List<RequestReferenceObject> requests, RequestReferenceObject.RequestType type)
        {
            bool retVal = false;
            requests = null;

            try
            {
                // The loop marks each matching request Pending, so the same request is
                // returned only once until it is reset.
                SortedList allRequests = m_requestStore.GetRequests(0);

                if (allRequests != null)
                {
                    requests = new List<RequestReferenceObject>();
                    for (int i = 0; i < allRequests.Count; i++)
                    {
                        RequestReferenceObject r = (RequestReferenceObject)allRequests.GetByIndex(i);
                        if (r.Type == type && r.ProcessState == Lanbedex.Dralelix.Common.MessageProcessedStateConstants.MessageProcessedState.Unprocessed)
                        {
                            requests.Add(r);
                            // without a lock, is it possible that this statement will not execute before allow the condition above to pass for a second time?
                            // However this is the only class that calls this method, so we dont need to worry
                            ((RequestReferenceObject)allRequests.GetByIndex(i)).ProcessState = Lanbedex.Dralelix.Common.MessageProcessedStateConstants.MessageProcessedState.Pending;
                        }
                    }
                    retVal = true;
                }
            }
            catch (Exception excep)
            {
                LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0014", excep.Message, null);
                MMTrace.TraceError("ReferenceDataStoreManager : GetReferenceRequestsByType. Error : " + excep.Message);
            }

            return retVal;
        }

        /// <summary>
        /// This method updates the m_requestStore when COMMS has had to deal with an outstanding request.
        /// </summary>
        /// <param name="key">The request key to update</param>
        /// <param name="state">The request state after processing</param>
        /// <param name="genericObject">The reference group object</param>
        public void UpdateReferenceRequestProcessState(string key, Lanbedex.Dralelix.Common.MessageProcessedStateConstants.MessageProcessedState state, ReferenceGroupGenericObject genericObject)
        {
            if (genericObject != null)
            {
                // convert the generic object to a refgrp
                IReferenceGroup refGroup = CreateReferenceGroupFromObj(genericObject);
                if (refGroup != null)
                {
                    // create new request object
                    RequestReferenceGroup rGroup = new RequestReferenceGroup();
                    rGroup.ClientIdentifier = m_generalServicesManager.GetClientId();
                    rGroup.ReferenceGroupName = refGroup.ReferenceGroupName;
                    rGroup.ReferenceGroupType = refGroup.ReferenceGroupType;
                    rGroup.ReferenceGroupVersion = refGroup.ReferenceGroupVersion;
                    RequestReferenceObject refObject = new RequestReferenceObject(RequestReferenceObject.RequestType.RequestReferenceGroup, m_generalServicesManager.GetClientId(), new object[] { rGroup });
                    // When a received object is given, its key is rebuilt from name, type and
                    // version. This is how the state update finds the request that asked for it.
                    key = refObject.UniqueString;
                }
            }
            m_requestStore.UpdateRequestState(key, state);
        }

        private IReferenceGroup CreateReferenceGroupFromObj(ReferenceGroupGenericObject genericObject)
        {
            IReferenceGroup refGrp = null;
            IReferenceGroupFactory factory = null;
            if (m_refSerialManager.GetFactoryInterface(genericObject.GroupType, out factory))
            {
                // create the refgrp from the factory
                factory.CreateReferenceGroup(genericObject, out refGrp);
            }
            return refGrp;
        }

        /// <summary>
        /// This method is called by external users to tell the RDS that a new major version mapping has been stored in the database, so if we don't have a newer
        /// version, then we should create and outstanding request for the major version.
        /// </summary>
        /// <param name="majorVersionNumber">The major version number given by the server</param>
        public void SubmitMajorVersionToClient(long majorVersionNumber)
        {
            // we use trace info as this is a prime debugging step
            MMTrace.TraceInformation("ReferenceDataStore : SubmitReferenceMappingToClient() Received RVM");
            try
            {
                long localMajorVersion = -1;
                m_refDataStore.GetCurrentMajorVersion(out localMajorVersion, DateTime.Now);// retrieve the current major version in the database
                // check to see whether the major version number received is greater than the version we store locally
                if (majorVersionNumber > localMajorVersion)
                {
                    MMTrace.TraceInformation("ReferenceDataStore : Adding request for major version");
                    // add a request the request store so that we can submit it to the server on a connection agent
                    m_requestStore.AddRequest(new RequestReferenceObject(RequestReferenceObject.RequestType.RequestMajorVersion, m_generalServicesManager.GetClientId(), new object[] { majorVersionNumber }));
                }
                else // we already know about this version, do nothing
                {
                    MMTrace.TraceInformation("ReferenceDataStore : Received notification of a new major version " + majorVersionNumber + "which is less than our current major version " + localMajorVersion);
                }
            }
            catch (Exception excep) // if we catched an error here we need to log it and then ignore the failure
            {
                MMTrace.TraceError("ReferenceDataStore : SubmitReferenceMappingToClient()  Error : " + excep.Message);
            }
        }

        /// <summary>
        /// This declares a mapping version done, and we should notify the outside world of this fact
        /// </summary>
        /// <param name="versionMapping"></param>
        public void SubmitReferenceMappingToClient(ReferenceVersionMapping versionMapping)
        {
            ReferenceVersionMappingWrapper mappingWrapper = new ReferenceVersionMappingWrapper(versionMapping);
            m_mappingVersion.Add(mappingWrapper.UniqueKey, mappingWrapper);
        }

        /// <summary>
        /// This method is used retrieve the most recently stored reference group from the database, and store it in the ref data store map
        /// </summary>
        /// <returns>Whether or not the block model was successfully placed in the RefData</returns>
        public bool RefreshCurrentMajorVersion()
        {
            long currVersion = 0;
            bool result = false;
            if (m_refDataStore.GetCurrentMajorVersion(out currVersion, DateTime.Now) == RefGroupRequest.Success)
            {
                long refVersion = 0;
                List<RequestReferenceObject> refGrpCollection = new List<RequestReferenceObject>();
                foreach (ReferenceGroupKeyPair pair in m_requiredReferenceGroups)
                {
                    // we are only interested in updating ref groups we know about
                    if (m_refDataStore.RetrieveReferenceGroupVersion(pair.ReferenceName, pair.ReferenceType, currVersion, out refVersion))
                    {
                        RequestReferenceGroup refgrp = new RequestReferenceGroup();
                        refgrp.ClientIdentifier = m_generalServicesManager.GetClientId();
                        refgrp.ReferenceGroupName = pair.ReferenceName;
                        refgrp.ReferenceGroupType = pair.ReferenceType;
                        refgrp.ReferenceGroupVersion = refVersion;
                        refGrpCollection.Add(new RequestReferenceObject(RequestReferenceObject.RequestType.RequestReferenceGroup, m_generalServicesManager.GetClientId(), new object[] { refgrp }));
                    }
                }
                m_requestStore.AddRequest(refGrpCollection);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// This method is the light wight logging mechanism to the client's General Services channel.
        /// </summary>
        /// <param name="severity">The severity of the issue your reporting</param>
        /// <param name="messageCode">The message code, follow the documentation</param>
        /// <param name="messageDetails">The internal message details</param>
        /// <param name="messageParams">The message params</param>
        private void LogMessage(ErrorConstants.ErrorSeverityLevel severity, string messageCode, string messageDetails, string[] messageParams)
        {
            if (m_generalServicesManager != null)
            {
                m_generalServicesManager.LogMessage(MODULE_NAME, severity, messageCode, messageDetails, messageParams);
            }
        }

        /// <summary>
        /// This extracted helper method provides RDS initialisation functionality and is used by the GetReferenceGroup method
        /// </summary>
        /// <param name="referenceGroupName">The ReferenceGroup name</param>
        /// <param name="referenceType">The ReferenceGroup type</param>
        /// <param name="majorRefVersion">The Major Version number of the reference group</param>
        /// <param name="refGroup">A Reference Group of type IReferenceGroup</param>
        /// <returns>True if the Reference Group was successfully retrieved</returns>
        private bool RetreiveReferenceGroup(string referenceGroupName, string referenceType, long majorRefVersion, ref IReferenceGroup refGroup)
        {
            long localRefVersion;
            bool result = false;

            try
            {
                string lkup = CreateReferenceGroupKey(referenceGroupName, referenceType, majorRefVersion);

                if (m_refDataStore.RetrieveReferenceGroupVersion(referenceGroupName, referenceType, majorRefVersion, out localRefVersion))
                {
                    IReferenceGroupSerialiser serialInterface = null;
                    if (m_refSerialManager.GetSerialiserInterface(referenceType, out serialInterface))
                    {
                        IReferenceGroupFactory factoryInterface = null;
                        if (m_refSerialManager.GetFactoryInterface(referenceType, out factoryInterface))
                        {
                            factoryInterface.CreateReferenceGroup(referenceGroupName, localRefVersion, ref refGroup);

                            if (m_refDataStore.RetrieveRefGroup(serialInterface, referenceGroupName, localRefVersion, ref refGroup))
                            {
                                lock (m_referenceGroups)
                                {
                                    m_referenceGroups.Add(lkup, refGroup);
                                }
                                result = true;
                            }
                            else
                            {
                                // make a cache miss
                                m_requestStore.AddRequest(new RequestReferenceObject(RequestReferenceObject.RequestType.RequestReferenceGroup, m_generalServicesManager.GetClientId(), new object[] { new RequestReferenceGroup(referenceGroupName, referenceType, localRefVersion, m_generalServicesManager.GetClientId()) }));
                                LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0006", "", new[] { referenceGroupName, referenceType, majorRefVersion.ToString() });
                            }
                        }
                        else
                        {
                            LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0010", "", new[] { referenceGroupName, referenceType });
                            MMTrace.TraceError("ReferenceDataStoreManager : RetreiveReferenceGroup. Name : " + referenceGroupName + " Type : " + referenceType);
                        }
                    }
                    else
                    {
                        LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0010", "", new[] { referenceGroupName, referenceType });
                        MMTrace.TraceError("ReferenceDataStoreManager : RetreiveReferenceGroup. Name : " + referenceGroupName + " Type : " + referenceType);
                    }
                }
                else
                {
                    LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0005", "", new[] { referenceGroupName, referenceType, majorRefVersion.ToString() });
                }
            }
            catch (Exception excep)
            {
                LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0006", excep.ToString(), new[] { referenceGroupName, referenceType, majorRefVersion.ToString() });
            }
            return result;
        }

        /// <summary>
        /// This methods derives the major version based on the referecnce group type, the name and the version of the reference group.
        /// </summary>
        /// <param name="referenceGroupType"></param>
        /// <param name="referenceGroupName"></param>
        /// <param name="referenceGroupVersion"></param>
        /// <returns></returns>
        private long GetMajorVersionFromMapping(string referenceGroupType, string referenceGroupName, long referenceGroupVersion)
        {
            long retVal = 0L;
            ReferenceVersionMappingWrapper mappingWrapper;
            foreach (string wrapperKey in m_mappingVersion.GetMappingVersionKeys())
            {
                // check the wrapper for the matching groups
                mappingWrapper = m_mappingVersion.GetMapppingWrapper(wrapperKey);
                foreach (ReferenceVersionMapping.ReferenceGroupDetails details in mappingWrapper.VersionMapping)
                {
                    if (details.ReferenceGroupName.Equals(referenceGroupName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (details.ReferenceGroupType.Equals(referenceGroupType, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (details.ReferenceGroupVersion.Equals(referenceGroupVersion))
                            {
                                retVal = mappingWrapper.VersionMapping.MajorVersion;
                                break;
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// This method is called to submit a generic object (from the server, presumably) to the client, where it needs to be inserted into the database
        /// </summary>
        /// <param name="refObject">The object to submit</param>
        public void SubmitReferenceGroup(ReferenceGroupGenericObject refObject)
        {
            IReferenceGroupFactory refFact = null;
            IReferenceGroupSerialiser refSerialisation = null;
            // This flag pauses ReferenceMappingCheck. The finally block always clears it, even if
            // the submit fails.
            m_mappingVersion.SetInsertingRefGroupFlag();
            try
            {
                if (m_refSerialManager.GetSerialiserInterface(refObject.GroupType, out refSerialisation) && m_refSerialManager.GetFactoryInterface(refObject.GroupType, out refFact))
                {
                    // get the new reference group object from the factory
                    IReferenceGroup newRefGroup = null;
                    refFact.CreateReferenceGroup(refObject, out newRefGroup);

                    // get the localised refgrp
                    IReferenceGroup localisedRefGroup = null;
                    refFact.CreateReferenceGroup(newRefGroup.ReferenceGroupName, newRefGroup.ReferenceGroupVersion, ref localisedRefGroup);
                    // determine whether or not this refgrp already exists
                    bool replaceRefGrp = false;
                    bool exists = m_refDataStore.RetrieveRefGroup(refSerialisation, newRefGroup.ReferenceGroupName, newRefGroup.ReferenceGroupVersion, ref localisedRefGroup);
                    // An existing copy of the same name and version is deleted first, so the
                    // insert replaces it. A change event is raised only in that replace case.
                    if (exists && localisedRefGroup != null)
                    {
                        // retrieve the delete query strings from the reference group
                        SortedList deleteStrings = null;
                        refSerialisation.GetDeleteQueryStrings(localisedRefGroup.ReferenceGroupName, localisedRefGroup.ReferenceGroupVersion, out deleteStrings);
                        DataSet tableDefinition = new DataSet();
                        refSerialisation.GetTableDefinition(newRefGroup.ReferenceGroupName, ref tableDefinition);
                        m_refDataStore.DeleteReferenceGroup(deleteStrings, tableDefinition);
                        replaceRefGrp = true;
                    }
                    // this operation runs to completion before the insert flag is cleared, even though it could take a little while
                    MMTrace.TraceInformation("ReferenceDataStoreManager : Inserting reference group " + newRefGroup.ReferenceGroupName, TraceCategory.Debug);
                    // The insert runs synchronously, so the cache below is updated after the
                    // database write has finished, and any exception from the insert is caught here.
                    InsertNewReferenceGroupDelegate insertDelegate = m_refDataStore.InsertNewReferenceGroup;
                    insertDelegate.Invoke(newRefGroup, refSerialisation);
                    CheckNewReferenceGroupForDependices(newRefGroup);

                    lock (m_referenceGroups)
                    {
                        // internally update the RDS to ensure that the correct major version request is constructed
                        string key;
                        // The prefix ends in "_", so "TYPE_NAME_" removes every cached major
                        // version of this group. It does not remove a group whose name only starts
                        // with this name, for example "PIT" versus "PIT2".
                        string rgKeyWithoutVersion = CreateReferenceGroupKeyWithoutVersion(newRefGroup.ReferenceGroupName, newRefGroup.ReferenceGroupType);

                        // Remove existing entries in the Hashtable for these reference groups
                        for (int i = m_referenceGroups.Count - 1; i >= 0; i--)
                        {
                            if (((string)m_referenceGroups.GetKey(i)).StartsWith(rgKeyWithoutVersion))
                            {
                                m_referenceGroups.RemoveAt(i);
                            }
                        }
                        // notify the outside world that a replacement of a ref group has occurred.
                        if (replaceRefGrp && OnReferenceGroupObjectChanged != null)
                        {
                            OnReferenceGroupObjectChanged(newRefGroup.ReferenceGroupName, newRefGroup.ReferenceGroupType, newRefGroup.ReferenceGroupVersion);
                        }
                        // get the correct major version, using the ref objects passed to us re the time now
                        long majorVersion = GetMajorVersionFromMapping(newRefGroup.ReferenceGroupType, newRefGroup.ReferenceGroupName, newRefGroup.ReferenceGroupVersion);
                        key = CreateReferenceGroupKey(newRefGroup.ReferenceGroupName, newRefGroup.ReferenceGroupType, majorVersion);
                        m_referenceGroups.Add(key, newRefGroup);
                    }
                }
            }
            catch (Exception excep)
            {
                MMTrace.TraceInformation("SubmitReferenceGroup: An error occurred while trying to submit a reference group to the client database. Error : " + excep.Message);
                if (m_generalServicesManager != null)
                {
                    m_generalServicesManager.LogMessage(MODULE_NAME, ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0043", excep.Message);
                }
            }
            finally
            {
                m_mappingVersion.UnSetRefGroupFlag();
            }
        }

        /// <summary>
        /// This method determines whether or not the reference group being inserted has any associated reference groups, and if so, adds them to the required ref grp list
        /// </summary>
        /// <param name="group">The reference group to check against</param>
        private void CheckNewReferenceGroupForDependices(IReferenceGroup group)
        {
            // declare out local storage, first
            List<ReferenceGroupNameTypePair> requiredRefGroups;
            // call the get dependices method and store the output into requiredRefGroups
            GetReferenceGroupDependicies(group, out requiredRefGroups);
            ReferenceGroupKeyPair pair;
            foreach (ReferenceGroupNameTypePair nameTypePair in requiredRefGroups)
            {
                pair = new ReferenceGroupKeyPair(nameTypePair.ReferenceGroupType, nameTypePair.ReferenceGroupName);
                if (!m_requiredReferenceGroups.Contains(pair))
                {
                    m_requiredReferenceGroups.Add(pair);
                }
            }
        }

        /// <summary>
        /// This method gets the dependencies of any given reference group, and returns them as a list of ReferenceGroupNameTypePairs 
        /// </summary>
        /// <param name="group">The reference group to check against</param>
        /// <param name="requiredRefGroups">The list of output ref group names and types</param>
        private void GetReferenceGroupDependicies(IReferenceGroup group, out List<ReferenceGroupNameTypePair> requiredRefGroups)
        {
            // startup in optimistic mode
            requiredRefGroups = new List<ReferenceGroupNameTypePair>();
            // declare local storage
            List<ReferenceGroupNameTypePair> assocRefGroups = null;
            // check to see whether or not the refgrp is valid first
            if (group == null)
            {
                return;
            }
            group.GetAssociatedReferenceGroups(out assocRefGroups);
            if (assocRefGroups == null || assocRefGroups.Count == 0)
            {
                return;
            }
            // append the assoc ref groups to the required ref groups      
            requiredRefGroups = assocRefGroups;
        } //proc

        /// <summary>
        /// Timer callback, fired every REFERENCE_CHECK_TIMER ms (10000 ms, so every 10 seconds).
        /// Monitor.TryEnter skips a tick while the previous one is still running, so two callbacks
        /// never work on the same mapping wrapper at once.
        /// </summary>
        private void ReferenceMappingCheck(object state)
        {
            if (Monitor.TryEnter(m_refCheckSynchRoot))
            {
                try
                {
                    // retreieve mapping wrapper keys 
                    string[] mappingKeys = m_mappingVersion.GetMappingVersionKeys();
                    ReferenceVersionMappingWrapper mappingWrapper;
                    List<RequestReferenceGroup> requiredRefGroups;
                    foreach (string srcKey in mappingKeys)
                    {
                        // if we have not completed validating these references, and no inserts of reference data are occurring...
                        if (!m_mappingVersion.IsWrappingCompleted(srcKey) && !m_mappingVersion.InsertingReferenceData)
                        {
                            // get the version mapping
                            mappingWrapper = m_mappingVersion.GetMapppingWrapper(srcKey);
                            // ensure that all reference groups are valid
                            GetRequiredReferenceGroups(mappingWrapper.VersionMapping, out requiredRefGroups);
                            if (requiredRefGroups != null)
                            {
                                // if these ref groups contains reference groups, then create outstanding request objects for these ref groups
                                if (requiredRefGroups.Count > 0)
                                {
                                    foreach (RequestReferenceGroup refGroup in requiredRefGroups)
                                    {
                                        m_requestStore.AddRequest(new RequestReferenceObject(RequestReferenceObject.RequestType.RequestReferenceGroup, m_generalServicesManager.GetClientId(), new object[] { refGroup }));
                                    }
                                }
                                else // else, store the reference version mapping in the db
                                {
                                    // The wrapper is marked completed before the mapping is
                                    // stored. A later tick therefore never stores or publishes the
                                    // same mapping twice, even if storing throws.
                                    m_mappingVersion.SetCompletedState(srcKey, true);
                                    // store the mapping
                                    m_refDataStore.StoreReferenceVersionMapping(mappingWrapper.VersionMapping, m_refSerialManager, m_requiredReferenceGroups);
                                    // Setting the cached major version to -1 makes
                                    // GetMajorVersion(out, DateTime) read the database again
                                    // on its next call. Its "majorVersion > 0" fast path only
                                    // accepts positive cached values. The reset happens
                                    // whether or not there is a subscriber.
                                    System.Threading.Interlocked.Exchange(ref m_majorVersion, -1);
                                    if (OnReferenceGroupMajorVersionPublished != null)
                                    {
                                        OnReferenceGroupMajorVersionPublished(mappingWrapper.VersionMapping.MajorVersion, mappingWrapper.VersionMapping.ActivationDateTime);
                                    }
                                    // don't create a key, let the objects create on demand
                                }
                            }
                        }
                    }
                }
                catch (Exception excep)
                {
                    LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0012", excep.Message, null);
                }
                finally
                {
                    Monitor.Exit(m_refCheckSynchRoot);
                }
            }
        }

        /// <summary>
        /// This method is only used for testing purposes
        /// </summary>
        /// <param name="referenceGroupName">The reference group name</param>
        /// <param name="referenceGroupType">The reference group type</param>
        /// <param name="referenceGroupVersion">The version of the reference group</param>
        public void NotifyReferenceGroupUpdated(string referenceGroupName, string referenceGroupType, long referenceGroupVersion)
        {
            bool subscribedRefGroup = false;
            for (int i = 0; i < m_requiredReferenceGroups.Count; i++)
            {
                if (m_requiredReferenceGroups[i].ReferenceName == referenceGroupName.ToUpper() && m_requiredReferenceGroups[i].ReferenceType == referenceGroupType.ToUpper())
                {
                    subscribedRefGroup = true;
                }
            }
            //We will always get an update for the required ref groups, there should be no notifications for other types
            if (subscribedRefGroup)
            {
                m_requestStore.AddRequest(new RequestReferenceObject(RequestReferenceObject.RequestType.RequestReferenceGroupUpdate, m_generalServicesManager.GetClientId(), new object[] { new RequestReferenceGroup(referenceGroupName, referenceGroupType, referenceGroupVersion, m_generalServicesManager.GetClientId()) }));
            }
        }

        /// <summary>
        /// This method retrieves the checksums and revision numbers from the Reference Data Store.  This information is used to ensure that the sever maintains the latest
        /// copy of this reference group.
        /// </summary>
        /// <param name="checksumPacket">The output checksum packet, containing the version nuymber and the checksum.</param>
        /// <returns>True if the record set was successfully generated</returns>
        public bool RetrieveReferenceGroupChecksums(out ReferenceGroupChecksumValidationPacket checksumPacket)
        {
            checksumPacket = new ReferenceGroupChecksumValidationPacket();
            bool result = true;

            SortedList<long, long> versionRevisions = null;
            try
            {
                for (int i = 0; i < m_requiredReferenceGroups.Count; i++)
                {
                    // The version-to-revision list is walked in ascending key order. For each
                    // version, the group is taken from the cache or loaded at its revision.
                    if (m_refDataStore.RetrieveReferenceGroupList(m_requiredReferenceGroups[i].ReferenceName, m_requiredReferenceGroups[i].ReferenceType, true, out versionRevisions))
                    {
                        for (int j = 0; j < versionRevisions.Count; j++)
                        {
                            //Get all versions from lowest to highest always fetching the highest revision number.
                            string refGroupKey = CreateReferenceGroupKey(m_requiredReferenceGroups[i].ReferenceName, m_requiredReferenceGroups[i].ReferenceType, versionRevisions.Keys[j]);
                            IReferenceGroup refGrp = null;
                            bool success = false;
                            if (m_referenceGroups.Contains(refGroupKey))
                            {
                                refGrp = (IReferenceGroup)m_referenceGroups[refGroupKey];
                                success = true;
                            }
                            else
                            {
                                success = RetrieveReferenceGroupByVersion(m_requiredReferenceGroups[i].ReferenceName, m_requiredReferenceGroups[i].ReferenceType, versionRevisions[versionRevisions.Keys[j]], out refGrp);
                            }
                            if (success)
                            {
                                ReferenceGroupChecksumValidationPacket.ReferenceGroupChecksumDetails details = new ReferenceGroupChecksumValidationPacket.ReferenceGroupChecksumDetails();
                                details.ReferenceGroupName = refGrp.ReferenceGroupName;
                                details.ReferenceGroupType = refGrp.ReferenceGroupType;
                                details.ReferenceVersion = refGrp.ReferenceGroupVersion;
                                details.Checksum = refGrp.Checksum;
                                MMTrace.TraceInformation("Client Checksum " + refGrp.ReferenceGroupName + " " + refGrp.ReferenceGroupType + " " + details.ReferenceVersion.ToString() + " " + refGrp.Checksum.ToString() + " " + refGrp.ReferenceGroupVersionDate.ToLongDateString() + " " + refGrp.ReferenceGroupVersionDate.ToLongTimeString() + " " + refGrp.ReferenceGroupVersionDate.Millisecond.ToString(), TraceCategory.Debug);

                                // Duplicate identifiers are skipped, so each group and version
                                // appears once in the packet.
                                if (!checksumPacket.Contains(details.Identifier))
                                {
                                    checksumPacket.Add(details);
                                }
                            }
                            else
                            {
                                // the refgroup does not exist
                                LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0005", "", new[] { m_requiredReferenceGroups[i].ReferenceName, m_requiredReferenceGroups[i].ReferenceType, versionRevisions.Keys[j].ToString() });
                            }
                        }
                    }
                    else
                    {
                        // log here.
                        LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0007", "", new[] { m_requiredReferenceGroups[i].ReferenceName });
                    }
                }
            }
            catch (Exception excep)
            {
                LogMessage(ErrorConstants.ErrorSeverityLevel.Critical, "RDS_0016", excep.Message, null);
                result = false;
            }
            return result;
        }

        private string CreateReferenceGroupKey(string referenceGroupName, string referenceGroupType, long majorRefVersion)
        {
            // Cache key format is TYPE_NAME_MAJOR, upper-cased. For example, type "grade" and name
            // "pit" at version 42 give "GRADE_PIT_42". Lookups therefore ignore case.
            return referenceGroupType.ToUpper() + "_" + referenceGroupName.ToUpper() + "_" + majorRefVersion.ToString();
        }

        private string CreateReferenceGroupKeyWithoutVersion(string referenceGroupName, string referenceGroupType)
        {
            return referenceGroupType.ToUpper() + "_" + referenceGroupName.ToUpper() + "_";
        }

        private bool RetrieveReferenceGroupByVersion(string referenceGroupName, string referenceGroupType, long groupVersion, out IReferenceGroup group)
        {
            bool result = false;
            group = null;
            IReferenceGroupSerialiser serialInterface = null;
            IReferenceGroupFactory factoryInterface = null;
            try
            {
                if (m_refSerialManager.KnowsReferenceGroupType(referenceGroupType))
                {
                    m_refSerialManager.GetSerialiserInterface(referenceGroupType, out serialInterface);
                    m_refSerialManager.GetFactoryInterface(referenceGroupType, out factoryInterface);
                    factoryInterface.CreateReferenceGroup(referenceGroupName, groupVersion, ref group);
                    if (m_refDataStore.RetrieveRefGroup(serialInterface, referenceGroupName, groupVersion, ref group))
                    {
                        result = true;
                    }
                }
            }
            catch (Exception excep)
            {
                MMTrace.TraceError("ReferenceDataStoreManage : RetrieveReferenceGroupByVersion Error : " + excep.Message);
            }
            return result;
        }

        /// <summary>
        /// This calls the database store to determine whetehr or not the database needs to update any metadata reference group tables
        /// </summary>
        /// <returns></returns>
        private bool ValidateReferenceGroupDatabaseTableStructure()
        {
            return m_refDataStore.ValidateReferenceGroupTables(m_refSerialManager.GetSerialisers(), out m_invalidatedRefGroups);
        }

        /// <summary>
        /// Store version in the database that have become invalid, and we no longer need to keep.
        /// </summary>
        private void CleanOutMajorVersions()
        {
            // find entries that have invalid versions
            List<long> invalidMajorVersions;
            // Reference group rows are cleaned only when the major-version cleanup reports
            // success.
            if (m_refDataStore.CleanMajorVersions(out invalidMajorVersions))
            {
                // clean up all unused versions in the reference groups.
                m_refDataStore.CleanUpReferenceGroups(m_refSerialManager.GetSerialisers());
            }
        }

        /// <summary>
        /// This method ensures that all reference groups that are required by the client are of a known type.
        /// </summary>
        /// <param name="missingTypes">The output missing types, if this method fails</param>
        /// <returns>False if the method fails</returns>
        private bool ValidateRequiredTypes(out string missingTypes)
        {
            bool result = true;
            missingTypes = null;

            List<string> knownMissingTypes = new List<string>();
            string currentType;

            foreach (ReferenceGroupKeyPair pair in m_requiredReferenceGroups)
            {
                currentType = pair.ReferenceType;
                if (!m_refSerialManager.KnowsReferenceGroupType(currentType))
                {
                    if (!knownMissingTypes.Contains(currentType))
                    {
                        knownMissingTypes.Add(currentType);
                        // Missing types are collected into a space-separated string, for example
                        // "A B ". Each type appears once.
                        missingTypes += currentType + " ";
                    }
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// This method is to be used by the ReferenceDataStore on its initialisation - It takes in a ReferenceVersionMapping
        /// and puts it into the major version mapping manager (manages mapping wrappers)
        /// </summary>
        /// <param name="mapping">The initial reference group version mapping</param>
        /// <remarks>It should not be used by any other code.</remarks>
        public void StoreInitialMapping(ReferenceVersionMapping mapping)
        {
            ReferenceVersionMappingWrapper mappingWrapper = new ReferenceVersionMappingWrapper(mapping);
            // Marking the initial mapping completed stops the timer from storing and publishing it
            // again.
            mappingWrapper.Completed = true;

            m_mappingVersion.Add(mappingWrapper.UniqueKey, mappingWrapper);
        }

        #endregion ReferenceDataStore Implementation

        /// <summary>
        /// This class is used to serialise a reference version mapping.
        /// </summary>
        internal class ReferenceVersionMappingWrapper
        {
            private ReferenceVersionMapping m_versionMapping;
            private bool m_completed;

            /// <summary>
            /// The constructor creates the additional metadata required to determine whether or not a complete version mapping exists
            /// </summary>
            /// <param name="mapping">The reference version map object</param>
            public ReferenceVersionMappingWrapper(ReferenceVersionMapping mapping)
            {
                m_completed = false;
                m_versionMapping = mapping;
            }

            /// <summary>
            /// Returns a reference to the internal version
            /// </summary>
            public ReferenceVersionMapping VersionMapping
            {
                get { return m_versionMapping; }
            }

            /// <summary>
            /// Returns whether or not this reference version mapping is complete
            /// </summary>
            public bool Completed
            {
                get { return m_completed; }
                set { m_completed = value; }
            }

            /// <summary>
            /// This method uniquely identifies the wrapper on the major version number (ticks in time)
            /// </summary>
            public string UniqueKey
            {
                get
                {
                    // Wrappers are keyed by major version. A second wrapper for the same version
                    // goes to the same key in the mapping manager.
                    return m_versionMapping.MajorVersion.ToString();
                }
            }
        }
    }
}
