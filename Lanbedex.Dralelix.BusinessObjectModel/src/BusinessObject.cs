/*
 * Models one tracked object in a business model as an abstract base; each subclass supplies its
 * object type, token group and serialisation container. A new object does little until
 * InitialiseBusinessObject connects it to its parent BusinessModel and the shared managers. After
 * that, ReadReferenceData loads grid, position-correction, zone, measure and role reference data,
 * and CreateObjectFromReferenceData takes the display name, abbreviation and attributes from the
 * matching data token. Primary allocation events are applied under a lock on the allocation data,
 * passed on to the previously and newly allocated objects, raised as change notifications and
 * forwarded to the real-time state.
 */
namespace Lanbedex.Dralelix.BusinessObjectModel
{
    using System;
    using System.Text.RegularExpressions;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Xml.Serialization;
    using Lanbedex.Dralelix.Common;
    using Lanbedex.Dralelix.Common.ReferenceGroup;
    using Common.ReferenceGroup.Interfaces;
    using BusinessObjectModel.Interfaces;
    using ReferenceDataStore.Interfaces;
    using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
    using System.Drawing;
    using RefGroups = Lanbedex.Dralelix.Common.ReferenceGroup;

    [CompactFormatter.Attributes.Serializable]
    [Serializable]
    public abstract partial class BusinessObject  : IBusinessObject, IBusinessObjectReader, IComparable
    {
        #region Protected and Private Fields

        /// <summary>
        /// Token group of the subclass's own object type, supplied by each subclass.
        /// </summary>
        protected abstract IDataTokenReferenceGroup ThisDataTokenGroup { get; }
        public abstract BusinessObjectType Type { get; }

        /// <summary>
        /// Copied from the raiseNotifications argument of InitialiseBusinessObject and readable or
        /// writable through RaiseNotificationsOutOfBusinessModel.
        /// </summary>
        bool m_raiseNotificationsOutOfBusinessModel = true;

        /// <summary>
        /// Created in InitialiseBusinessObject with this object as its owner, so it stays null
        /// until that call.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        BMCurrentTotalShiftMovementsLoadedByMeCache m_currentShiftsLoadedByMe;

        /// <summary>
        /// Maps a long event key to a DateTime. It is copied in and out through DelEv under a lock
        /// on the dictionary itself.
        /// </summary>
        [NonSerialized]
        Dictionary<long, DateTime> m_eventsDeleted;

        /// <summary>
        /// Set only by CreateObjectFromReferenceData, and left null there when the code is not
        /// found in the token group.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        protected IDataToken m_thisDataToken;
         
        /// <summary>
        /// Starts as an empty list in the constructor.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        protected List<BusinessObject> m_businessObjectsAllocatedToMe;

        /// <summary>
        /// Backs Code and ID, and is overwritten by the tokenCode argument of
        /// InitialiseBusinessObject.
        /// </summary>
        [NonSerialized]
        string m_tokenCode;
        /// <summary>
        /// Starts empty and is replaced by the culture-specific token description in
        /// CreateObjectFromReferenceData.
        /// </summary>
        [NonSerialized]
        protected string m_displayName;
        [NonSerialized]
        protected string m_abbreviation;
 
        // Serialisation Objects
        [NonSerialized]
        protected BusinessModelAllocationData m_primaryAllocations;
        /// <summary>
        /// A second allocation store of the same type as the primary one, exposed through
        /// DestAlloc.
        /// </summary>
        [NonSerialized]
        protected BusinessModelAllocationData m_destinationAllocations;
        /// <summary>
        /// Holds position history; InitialiseBusinessObject decides whether it keeps a change log.
        /// </summary>
        [NonSerialized]
        protected BusinessModelPositionData m_positionData;
        [NonSerialized]
        protected BusinessModelStatusData m_statusData;
        [NonSerialized]
        protected BusinessModelAttributeData m_attributeData;
        [NonSerialized]
        protected BusinessModelMeasureData m_measureData;
        [NonSerialized]
        protected BusinessModelMovementData m_movementData;

        /// <summary>
        /// Shared manager handed in by InitialiseBusinessObject rather than created per object,
        /// like the other manager fields that follow.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        BusinessModelValidationMessageManager m_validationMessageManager;
        [NonSerialized]
        [XmlIgnore]
        BMGenerateMeasures m_generateMeasureDefintionManager;
        [NonSerialized]
        [XmlIgnore]
        BMZoneManager m_zoneManager;
        [NonSerialized]
        [XmlIgnore]
        BMShiftRosterManager m_shiftRosterManager;
        
        /// <summary>
        /// Remembered by ReadReferenceData from its refDataStore argument.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        IReferenceDataStore m_referenceDataStore;

        /// <summary>
        /// Parent model. It is null until InitialiseBusinessObject, and most lookups below go
        /// through it, so those methods need initialisation first.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        protected BusinessModel m_parentBusinessModel;

        /// <summary>
        /// Created in the constructor. InitialiseBusinessObject locks on it while subscribing to
        /// each alarm it already holds.
        /// </summary>
        [NonSerialized]
        BMAlarmManager m_alarmManager;

        /// <summary>
        /// Cleared in InitialiseBusinessObject; ReadReferenceData later calls
        /// ReadValidMeasureDefinitions.
        /// </summary>
        [NonSerialized]
        List<BMMeasureDefinition> m_validMeasureDefinitions;

        [NonSerialized]
        [XmlIgnore]
        BMProperties m_propertiesManager;

        [NonSerialized]
        [XmlIgnore]
        protected System.Collections.Generic.Dictionary<string, CodeDescriptionPair> m_validEquipmentPrimaryRoles;
        
        [NonSerialized]
        [XmlIgnore]
        protected System.Collections.Generic.Dictionary<string, CodeDescriptionPair> m_validEquipmentSecondaryRoles;
        
        [NonSerialized]
        [XmlIgnore]
        protected System.Collections.Generic.Dictionary<string, CodeDescriptionPair> m_validLocationRoles;

        [NonSerialized]
        List<BusinessModelChangeNotification> m_batchChangeNotifications;

        [NonSerialized]
        List<BusinessModelChangeNotification> m_pendingChangeNotifications;

        /// <summary>
        /// Guarded by m_initialRepairStateLock; ReadReferenceData resets it to null under that
        /// lock.
        /// </summary>
        [NonSerialized]
        CodeDescriptionPair m_initialRepairState;

        [NonSerialized]
        protected BusinessObjectRealTimeState m_realTimeServerState;

        /// <summary>
        /// Copied from InitialiseBusinessObject and passed on to the allocation, status, attribute
        /// and position components.
        /// </summary>
        [NonSerialized]
        protected bool m_isLightweight;

        /// <summary>
        /// Lock objects are created by field initialisers, so they exist before any constructor
        /// body runs.
        /// </summary>
        [NonSerialized]
        object m_notificationLock = new object();

        [NonSerialized]
        object m_initialRepairStateLock = new object();

        public abstract string TokenReferenceGroup { get; }

        public abstract BOSerCon GetSerialisationContainer();

        [NonSerialized]
        Dictionary<string,string> dupCheck = new Dictionary<string,string>();

        #endregion

        #region Constructor

        /// <summary>
        /// Builds every component store and collection, so no accessor returns null before
        /// initialisation. The parent model and managers stay unset until InitialiseBusinessObject.
        /// </summary>
        public BusinessObject()
        {
            m_tokenCode = "";
            m_displayName = "";
            m_abbreviation = "";
            m_primaryAllocations = new BusinessModelAllocationData();
            m_destinationAllocations = new BusinessModelAllocationData();
            m_measureData = new BusinessModelMeasureData(this);
            m_eventsDeleted = new Dictionary<long, DateTime>(); 
            m_positionData = new BusinessModelPositionData(1000);
            // m_parentBusinessModel is still null here; the movement data receives the real parent
            // later in InitialiseBusinessObject through SetParentBusinessObject.
            m_movementData = new BusinessModelMovementData(this,m_parentBusinessModel); 
            m_statusData = new BusinessModelStatusData();
            m_attributeData = new BusinessModelAttributeData();
            m_alarmManager = new BMAlarmManager();
 
            m_propertiesManager = new BMProperties(this);
            m_validEquipmentPrimaryRoles = new System.Collections.Generic.Dictionary<string,CodeDescriptionPair>();
            m_validLocationRoles = new System.Collections.Generic.Dictionary<string,CodeDescriptionPair>();
            m_validEquipmentSecondaryRoles = new System.Collections.Generic.Dictionary<string,CodeDescriptionPair>();
            m_batchChangeNotifications = new List<BusinessModelChangeNotification>();
            m_pendingChangeNotifications = new List<BusinessModelChangeNotification>();
            m_businessObjectsAllocatedToMe = new List<BusinessObject>();
            m_realTimeServerState = new BusinessObjectRealTimeState();
        }

        #endregion

        #region Business Object Model

        /// <summary>
        /// Must run before reading reference data or shift information, because those paths go
        /// through the parent model and the managers stored here. Every component is given the
        /// parent model and the lightweight flag before the token code and real-time state are set.
        /// </summary>
        public virtual void InitialiseBusinessObject(BusinessModelValidationMessageManager validationMessageManager, BMGenerateMeasures generatedMeasureManager, BMZoneManager zoneManager, BMShiftRosterManager shiftRosterManager, BusinessModel bm, bool isLightweight, string tokenCode, bool raiseNotifications)
        {
            m_raiseNotificationsOutOfBusinessModel = raiseNotifications;
            m_isLightweight = isLightweight;
            m_parentBusinessModel = bm;
            m_validationMessageManager = validationMessageManager;
            m_generateMeasureDefintionManager = generatedMeasureManager;
            m_zoneManager = zoneManager;
            m_shiftRosterManager = shiftRosterManager;
            m_validMeasureDefinitions = null;

            // Created here and not in the constructor, because it needs this object after the
            // parent model is attached.
            m_currentShiftsLoadedByMe = new BMCurrentTotalShiftMovementsLoadedByMeCache(this);
            
            m_primaryAllocations.SetParentBusinessModel(bm, this, isLightweight);
            m_destinationAllocations.SetParentBusinessModel(bm, this, isLightweight);
            m_statusData.SetParentBusinessModel(bm, isLightweight);
            m_attributeData.Initialise(isLightweight);

            // The position change log is kept for every application except the two IDs tested
            // below.
            bool keepChangeLog = true;
            if( (bm.ApplicationID == "DOME")||
                (bm.ApplicationID == "VIZEX")
                )
            {
                keepChangeLog = false;
            }

            // Uses the keepChangeLog decision just made, so this call must follow the application
            // ID check.
            m_positionData.Initialise(isLightweight, keepChangeLog);
            m_movementData.SetParentBusinessObject(this, bm);
            m_measureData.SetParentBusinessObject(this);

            m_tokenCode = tokenCode;

            // Uses the token code assigned just above together with the subclass type, so it must
            // come after m_tokenCode is set.
            m_realTimeServerState.SetBusinessObjectId(m_tokenCode, this.Type);

            if (m_alarmManager != null)
            {
                // Locks the alarm manager so its set of alarms cannot change while handlers are
                // attached.
                lock (m_alarmManager)
                {
                    foreach (BMAlarmAbstract alarm in m_alarmManager.Values)
                    {
                        // Subscribes once per alarm on each call, so calling this method a second
                        // time adds a second subscription to every alarm.
                        alarm.OnSubmitAlarmClearedEventToBusinessModel += new AlarmEventHandlerDelegate(this.OnSubmitAlarmClearedEventToBusinessModel);
                    }
                }
            }

            SetRealTimeState(this.Type);
        }

        public bool RaiseNotificationsOutOfBusinessModel
        {
            get
            {
                return m_raiseNotificationsOutOfBusinessModel;
            }
            set
            {
                m_raiseNotificationsOutOfBusinessModel = value;
            }
        }

        /// <summary>
        /// Logs a trace error when no token was found but still returns null, so callers must be
        /// ready for a null token.
        /// </summary>
        protected IDataToken ThisDataToken
        {
            get
            {
                if (null == m_thisDataToken)
                {
                    MMTrace.TraceError(TraceCategory.Debug, "Business Object " + this.Code + " does not exist as object type " + this.Type.ToString() + " in the reference data");
                }
                return m_thisDataToken;
            }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Change, bulk-change and alarm events that other code can subscribe to.
        /// </summary>
        public event OnBusinessObjectChangedDelegate OnBusinessObjectChanged;
        public event OnBusinessObjectChangedBulkDelegate OnBusinessObjectChangedBulk;
        public event AlarmDelegate OnAlarmRaised;

        #endregion

        #region Attributes

        [XmlIgnore]
        public string Code { get { return m_tokenCode; } set { m_tokenCode = value; } }
        
        /// <summary>
        /// Empty until CreateObjectFromReferenceData replaces it with the localised token
        /// description.
        /// </summary>
        public string Description { get { return m_displayName; } }
        public string Abbreviation { get { return m_abbreviation; } }
        /// <summary>
        /// Not stored: each read returns the current local clock time.
        /// </summary>
        public DateTime LastUpdatedTime { get { return DateTime.Now; } }

        /// <summary>
        /// Base versions return no image and no measure; subclasses can override them.
        /// </summary>
        public virtual Image GetDisplayImage()
        {
            return null;
        }

        public virtual bool GetDisplayedMeasureCode(out CodeDescriptionPair measure)
        {
            measure = null;

            return false;
        }

        /// <summary>
        /// Asks the shift roster manager for the shift now running on the parent model's current
        /// roster, and returns null when none is found.
        /// </summary>
        [XmlIgnore]
        public Shift CurrentShift
        {
            get
            {
                Shift sh = null;

                m_shiftRosterManager.GetCurrentShift(m_parentBusinessModel.CurrentShiftRosterCode, out sh);

                return sh;
            }
        }

        /// <summary>
        /// Finds the shift that covers eventTime on the current roster and returns that shift's
        /// key.
        /// </summary>
        public string GetShiftKey(DateTime eventTime)
        {
            try
            {
                Shift sh = null;
                m_shiftRosterManager.GetShift(eventTime, m_parentBusinessModel.CurrentShiftRosterCode, out sh);
                // When no shift covers the time, a fixed ten-zero key is returned instead of null.
                if (sh == null)
                {
                    return "0000000000";
                }
                else
                {
                    return sh.GetShiftKey();
                }
            }
            catch (Exception ex)
            {
                // Asserts in debug builds and then falls through to return an empty string.
                MMDebug.Assert(false, ex.ToString());
            }

            return "";
        }
        

        #endregion

        #region Auto Build Support Functions
    
        /// <summary>
        /// Looks up this object's code in the named token group cached by the parent model, then
        /// copies the token's localised description and abbreviation and reads its attributes. It
        /// returns false when either the group or the code is missing.
        /// </summary>
        protected bool CreateObjectFromReferenceData(IReferenceDataStore refDataStore, string dataTokenReferenceGroupName)
        {
            // Find the data token reference group from the supplied group name
            IDataTokenReferenceGroup tokenRefGroup = m_parentBusinessModel.GetCachedDataTokenGroup(dataTokenReferenceGroupName);

            MMDebug.Assert(tokenRefGroup != null);
            
            if (tokenRefGroup == null)
            {
                return false;
            }

            // Cleared first, so a failed lookup leaves no token from an earlier call.
            m_thisDataToken = null;

            if( !tokenRefGroup.GetTokenObject(this.Code,out m_thisDataToken) )
            {
                return false;
            }

            // Override display name and abbreviation from the data token
            
            string cultureID = LocalMachineInformation.CurrentCulture;
            // Both strings are filled by the token for the current culture.
            string placeholderDesc;
            string placeholderAbbr;
            
            m_thisDataToken.GetTokenDescription(cultureID, out placeholderDesc);
            m_thisDataToken.GetTokenAbbreviation(cultureID, out placeholderAbbr);

            this.m_displayName = placeholderDesc;
            this.m_abbreviation = placeholderAbbr;

            // Virtual hook called last, so overrides see the token and display text already in
            // place.
            SetupAttributesFromReferenceDataHierarchy();

            return true;
        }

        /// <summary>
        /// The base version reads the token's attributes into m_attributeData through the parent
        /// model; subclasses override it to read more.
        /// </summary>
        protected virtual void SetupAttributesFromReferenceDataHierarchy()
        {
            // Override in inherited classes
            m_parentBusinessModel.ReadAttributesFromDataToken(this.ThisDataToken, m_attributeData);
        }

        #endregion

        /// <summary>
        /// Reloads all reference data tied to this object, in this order: grid transformation,
        /// position correction vector, zones, generated measures, valid roles and measure
        /// definitions. It ends by raising a model-properties change notification, and it always
        /// returns true.
        /// </summary>
        public virtual bool ReadReferenceData(IReferenceDataStore refDataStore)
        {
            m_referenceDataStore = refDataStore;

            // Filled by the parent model and used to request the grid transformation group at the
            // current major reference version.
            long currentMajorReference = 0;

            m_parentBusinessModel.CurrentMajorReferenceVersion(out currentMajorReference);

            IReferenceGroup referenceGroup = null;

            // Grid Transformation Group

            if (refDataStore.GetReferenceGroup("GridTransformationGroup", "GridTransformationGroup", currentMajorReference, out referenceGroup))
            {
                // Only set when the store returns a group, so an object keeps its old grid data
                // when the group is missing.
                IGridTransformationReferenceGroup gridTransformationGroup = (IGridTransformationReferenceGroup)referenceGroup;
                m_positionData.SetGridTransformationReferenceData(gridTransformationGroup);
            }

            // *PositionCorrectionVectors*
            lock (m_initialRepairStateLock)
            {
                // Reset under its lock so readers never see a state left from earlier reference
                // data.
                this.m_initialRepairState = null;
            }
            string posCorrVectorToken = "";
            // DateTime.MaxValue asks for the attribute value with no time limit. The attribute
            // holds a token code that is then looked up in the cached position-correction group.
            if (this.GetAttributeValue(DateTime.MaxValue, "PositionCorrectionVector", out posCorrVectorToken))
            {
                // A missing group or a missing token is skipped silently, and any earlier vector
                // data is left in place.
                IDataTokenReferenceGroup tokenRefGroup = m_parentBusinessModel.GetCachedDataTokenGroup("POSITIONCORRECTIONVECTOR");

                if (tokenRefGroup != null)
                {
                    IDataToken token = null;
                    
                    if (tokenRefGroup.GetTokenObject(posCorrVectorToken, out token ))
                    {
                        m_positionData.SetPositionCorrectionVectorReferenceData(token);
                    }
                }
            }

            // Zones
            m_zoneManager.RefreshZoneReferenceGroup(
                m_parentBusinessModel.GetCachedDataTokenGroup("ZONE"),
                m_parentBusinessModel.GetCachedDataTokenGroup("MATERIAL"),
                m_parentBusinessModel.GetCachedDataTokenGroup("EQUIPMENT")
                );

            // Generate Measures Refereence Data

            m_movementData.SetGenerateMeasuresManager(m_generateMeasureDefintionManager);
          
            // The movement and measure stores both receive the same shared manager passed to
            // InitialiseBusinessObject.
            m_measureData.SetGenerateMeasuresReferenceData(m_generateMeasureDefintionManager);

            // Assignment Reference Data

            ReadValidRoles();

            // Measure Definition Reference Data

            ReadValidMeasureDefinitions();

            // Notifications

            BusinessModelChangeNotification refDataNotification = new BusinessModelChangeNotification(BusinessModelDataElement.modelProperties, DateTime.Now, false, false, true, 0);

            // Raised after all the reference data above is loaded, so listeners see the refreshed
            // state.
            RaiseBusinessObjectChangedEvent(refDataNotification);

            return true;
        }

        #region Properties Convenience Methods

        /// <summary>
        /// Asserts in debug builds that the manager exists; it is created in the constructor.
        /// </summary>
        public IBMProperties Properties
        {
            get
            {
                MMDebug.Assert(m_propertiesManager != null, "IBMProperties not initialised");
                return m_propertiesManager;
            }
        }

        /// <summary>
        /// Gives every entry of the sorted list its default value and the same dataType. For
        /// example, keys "A"→5 and "B"→"x" with dataType 2 both become defaults typed 2.
        /// </summary>
        protected void SetDefaultAttributes(SortedList attributes, int dataType)
        {
            for (int i = 0; i < attributes.Count; i++)
            {
                // Keys are converted with ToString, so non-string keys are stored by their text
                // form.
                m_attributeData.SetDefaultAttributeValue(attributes.GetKey(i).ToString(), attributes.GetByIndex(i));
                m_attributeData.SetAttributeDataType(attributes.GetKey(i).ToString(), dataType);
            }
        }

        #endregion

        #region Property Accessors

        /// <summary>
        /// Alias of Code; both read and write m_tokenCode.
        /// </summary>
        public string ID { get { return this.Code; } set { this.Code = value; } }

        /// <summary>
        /// Short-named accessors for the component stores. Their setters replace the whole store.
        /// </summary>
        public BusinessModelAllocationData PriAlloc { get { return m_primaryAllocations; } set { m_primaryAllocations = value; } }
        public BusinessModelAllocationData DestAlloc { get { return m_destinationAllocations; } set { m_destinationAllocations = value; } }
        public BusinessModelPositionData PosData { get { return m_positionData; } set { m_positionData = value; } }
        public BusinessModelStatusData StatData { get { return m_statusData; } set { m_statusData = value; } }
        public BusinessModelAttributeData AttrData { get { return m_attributeData; } set { m_attributeData = value; } }
        public BusinessModelMeasureData MeasData { get { return m_measureData; } set { m_measureData = value; } }
        public BusinessModelMovementData MoveData { get { return m_movementData; } set { m_movementData = value; } }
        /// <summary>
        /// The getter hands out a copy made under a lock, so callers cannot change the internal
        /// dictionary. The setter replaces it with a fresh dictionary built from the value, or an
        /// empty one when the value is null.
        /// </summary>
        public SerializableDictionary<long, DateTime> DelEv
        {
            get
            {
                SerializableDictionary<long, DateTime> retVal = new SerializableDictionary<long, DateTime>();

                lock (m_eventsDeleted)
                {
                    foreach (KeyValuePair<long, DateTime> kvp in m_eventsDeleted)
                    {
                        retVal.Add(kvp.Key, kvp.Value);
                    }
                }

                return retVal;
            }
            set
            {
                // Valid events
                if (value == null)
                {
                    m_eventsDeleted = new Dictionary<long, DateTime>();
                }
                else
                {
                    m_eventsDeleted = new Dictionary<long, DateTime>(value);
                }
            }
        }

        /// <summary>
        /// Gives access to the shared validation message manager.
        /// </summary>
        public BusinessModelValidationMessageManager ValidationMessages
        {
            get { return m_validationMessageManager; }
            set { m_validationMessageManager = value; }
        }

        [XmlIgnore]
        public BMZoneManager ZoneManager
        {
            get { return m_zoneManager; }
            set { m_zoneManager = value; }
        }

        /// <summary>
        /// Replacing the alarm manager here does not subscribe to its alarms; only
        /// InitialiseBusinessObject does that.
        /// </summary>
        public BMAlarmManager AlarmManager
        {
            get { return m_alarmManager; }
            set { m_alarmManager = value; }
        }

        #endregion

        #region Event Addition Methods

        /// <summary>
        /// Adds a primary allocation with no operator role event.
        /// </summary>
        public virtual void AddPrimaryAllocationEvent(Allocation allocation)
        {
            AddPrimaryAllocationEvent(allocation, null);
        }

        /// <summary>
        /// Records a primary allocation at its event time. The object held just before that time is
        /// told it has been released, the new target is told it now holds this object until the
        /// next allocation, and a change notification is raised. A non-null roleEvent casts this
        /// object to BusinessObjectPerson, so it may only be passed for people; any exception is
        /// asserted and rethrown.
        /// </summary>
        public void AddPrimaryAllocationEvent(Allocation allocation, OperatorRoleEvent roleEvent)
        {
            // Both lists are filled inside the lock and read after it, to raise notifications.
            List<IBusinessObject> allocatedBusinessObjects = null;

            List<KeyValuePair<IBusinessObject, DateTime>> deallocatedBusinessObjects = null;

            try
            {                
                if (this.Code == "EX001")
                {
                    MMTrace.TraceError("");
                }

                // First we need to handle role event if one has been allocated, this is required so that allocation objects
                // occur after operator roles and can be tieed to their roles through the event hash code
                if (roleEvent != null)
                {
                    ((BusinessObjectPerson)this).AddRoleEvent(roleEvent, false);
                }

                // Check previously allocated objects first
                lock (m_primaryAllocations)
                {
                    BusinessObject deallocatedObject = null;

                    // Finds the object this one was allocated to at the new event time, that is,
                    // the allocation about to be replaced.
                    m_primaryAllocations.GetAllocationBusinessObject(allocation.EventDateTime, ref deallocatedObject);

                    // The new allocation lasts until the next one recorded after it, or open-ended
                    // (DateTime.MaxValue) if there is none. For example, with allocations to A at
                    // 08:00 and C at 10:00, adding B at 09:00 gives previous object A and end
                    // 10:00.
                    Allocation nextAlloc = null;
                    DateTime nextAllocTime = DateTime.MaxValue;
                    // The search starts one second after the event time and runs before
                    // AddAllocation, so the new allocation cannot be found as its own successor.
                    if (this.m_primaryAllocations.GetNextAllocationObject(allocation.EventDateTime.AddSeconds(1), out nextAlloc) == true)
                    {
                        nextAllocTime = nextAlloc.EventDateTime;
                    }


                    if (deallocatedObject != null)
                    {
                        // Built from this object's code and type and flagged as a deallocation, so
                        // the previous object records that this object left it at the new event
                        // time.
                        Allocation deallocation = new Allocation(
                                                                    allocation.EventDateTime,
                                                                    allocation.IsLocallyGeneratedEvent,
                                                                    allocation.EventHashCode,
                                                                    false,
                                                                    this.Code,
                                                                    this.Type,
                                                                    true,
                                                                    allocation.EditTimeStamp,
                                                                    allocation.SubmittingClient);

                        // In the example above, A is told this object left it at 09:00, with the
                        // window ending at 10:00.
                        deallocatedObject.RegisterObjectDeallocatedFromMe(deallocation, nextAllocTime);
                    }
                    

                    // Add allocation
                    this.m_primaryAllocations.AddAllocation(allocation);

                    // Had issue for mine input only where primary externd material with no allocation were not having material tags removed because this
                    // operatro removed event is taken as a dealloc only
                    if (allocation.AllocCode != "")
                    {
                        // Copies the event but names this object as the thing being allocated, and
                        // keeps the original deallocation flag.
                        Allocation localAlloc = new Allocation(
                                                                    allocation.EventDateTime,
                                                                    allocation.IsLocallyGeneratedEvent,
                                                                    allocation.EventHashCode,
                                                                    false,
                                                                    this.Code,
                                                                    this.Type,
                                                                    allocation.IsDeallocation,
                                                                    allocation.EditTimeStamp,
                                                                    allocation.SubmittingClient);

                        IBusinessObject allocatedObject = null;

                        // The target is looked up by type and code in the parent model; unknown
                        // targets are skipped.
                        if (this.m_parentBusinessModel.GetBusinessObject(allocation.AllocType, allocation.AllocCode, ref allocatedObject))
                        {
                            ((BusinessObject)allocatedObject).RegisterObjectAllocatedToMe(this, localAlloc, nextAllocTime);
                        }
                    }

                    if (this is BusinessObjectPerson)
                    {
                        if (allocation.IsDeallocation == true)
                        {
                            OperatorRoleEvent operatorRoleEvent = new OperatorRoleEvent(
                                                                                            allocation.EventHashCode,
                                                                                            allocation.EventDateTime,
                                                                                            allocation.IsLocallyGeneratedEvent,
                                                                                            allocation.IsEditedEvent,
                                                                                            "--?--",
                                                                                            allocation.EditTimeStamp,
                                                                                            allocation.SubmittingClient
                                                                                            );
                        }
                    }

                    // Establish new state
                    GetAllocatedObjects(allocation.EventDateTime, out allocatedBusinessObjects);
                    
                    // Collects objects paired with times over the interval from the event time to
                    // the next allocation; each one gets a tree-changed notice below.
                    GetAllocatedObjects(allocation.EventDateTime, nextAllocTime, out deallocatedBusinessObjects);
                }

                // No notification is raised when an object is allocated to itself.
                if (allocation.AllocCode != this.Code || allocation.AllocType != this.Type)
                {
                    // Generate attribute change event and pass it on
                    BusinessModelChangeNotification notification = null;
                    // A plain allocation is reported as a primary allocation change; one that
                    // comes with an operator role event is reported as a people-allocated change.
                    if (roleEvent == null)
                    {
                        notification = new BusinessModelChangeNotification(BusinessModelDataElement.primaryAllocation, allocation.EventDateTime, false, allocation.IsEditedEvent, allocation.IsLocallyGeneratedEvent, allocation.EventHashCode);
                    }
                    else
                    {
                        notification = new BusinessModelChangeNotification(BusinessModelDataElement.peopleAllocatedToMe, allocation.EventDateTime, false, allocation.IsEditedEvent, allocation.IsLocallyGeneratedEvent, allocation.EventHashCode);
                    }

                    RaiseBusinessObjectChangedEvent(notification);

                    // inform deallocated business objects that the tree has changed so they can add their notifications after that that
                    // of this object

                    BusinessObject bo = null;

                    // Runs after this object's own notification, so theirs follow it.
                    foreach (KeyValuePair<IBusinessObject,DateTime> kvp in deallocatedBusinessObjects)
                    {
                        bo = kvp.Key as BusinessObject;

                        bo.NotifyThatPrimaryAllocationTreeHasChanged(kvp.Value, false, allocation.IsEditedEvent, allocation.IsLocallyGeneratedEvent, allocation.EventHashCode,0);
                    }
                }

                // Add Event to capability based router
                m_realTimeServerState.AddPrimaryAllocationEvent(allocation);

                // The real-time state receives the allocation first and then any role event.
                if (roleEvent != null)
                {
                    m_realTimeServerState.AddOperatorRoleEvent(roleEvent);
                }
            }
            catch (Exception exc)
            {
                MMDebug.Assert(false, exc.ToString());
                // Rethrown after the debug assert, so callers still see the failure.
                throw;
            }
        }

        /// <summary>
        /// Rebuilds back references: for every allocation ever recorded by this object, the
        /// allocated object is found in bm and told this object is allocated to it. Each code is
        /// processed once, even if it appears in several allocations.
        /// </summary>
        public void UpdateAllocationReferences(BusinessModel bm)
        {
            try
            {
                // Held for the whole rebuild so the allocation list cannot change while it is
                // read.
                lock (m_primaryAllocations)
                {
                    List<string> lc = new List<string>();
                    List<string> ps = new List<string>();
                    List<string> eq = new List<string>();
                    List<Allocation> allocs = new List<Allocation>();
                    // MinValue to MaxValue takes the entire allocation history.
                    m_primaryAllocations.GetAllAllocationObjects(DateTime.MinValue, DateTime.MaxValue, out allocs);
                    foreach (Allocation a in allocs)
                    {
                        // Haul unit codes go into lc, location codes into ps and person codes into
                        // eq; other types are ignored.
                        switch (a.AllocType)
                        {
                            case BusinessObjectType.haulUnit:
                                {
                                    if (!lc.Contains(a.AllocCode))
                                    {
                                        lc.Add(a.AllocCode);
                                    }
                                    break;
                                }
                            case BusinessObjectType.location:
                                {
                                    if (!ps.Contains(a.AllocCode))
                                    {
                                        ps.Add(a.AllocCode);
                                    }
                                    break;
                                }
                            case BusinessObjectType.person:
                                {
                                    if (!eq.Contains(a.AllocCode))
                                    {
                                        eq.Add(a.AllocCode);
                                    }
                                    break;
                                }
                        }
                    }

                    // Codes gathered from haul unit allocations are looked up as equipment
                    // objects.
                    IBusinessObjectEquipment eqq = null;
                    foreach (string sEq in lc)
                    {
                        if(bm.GetBusinessObject(sEq, ref eqq))
                        {
                            ((BusinessObject)eqq).RegisterObjectAllocatedToMe(this);
                        }
                    }

                    IBusinessObjectPerson psrs = null;
                    // Codes gathered from person allocations are looked up as people.
                    foreach (string sLoca in eq)
                    {
                        if (bm.GetBusinessObject(sLoca, ref psrs))
                        {
                            ((BusinessObject)psrs).RegisterObjectAllocatedToMe(this);
                        }
                    }

                    // Codes gathered from location allocations are looked up as locations.
                    IBusinessObjectLocation lcns = null;
                    foreach (string sPers in ps)
                    {
                        if (bm.GetBusinessObject(sPers, ref lcns))
                        {
                            ((BusinessObject)lcns).RegisterObjectAllocatedToMe(this);
                        }
                    }
                }
            }

            catch (Exception)
            {
            }

            
        }

        #endregion
    }
}
