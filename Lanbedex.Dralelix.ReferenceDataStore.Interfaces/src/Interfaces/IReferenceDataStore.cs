using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using static Lanbedex.Dralelix.Common.MessageProcessedStateConstants;

namespace Lanbedex.Dralelix.ReferenceDataStore.Interfaces
{
    /// <summary>
    /// REference groups that are queried and updated within the library
    /// </summary>
    /// <param name="majorVersion"></param>
    /// <param name="queryTime"></param>
    /// <returns></returns>
    public delegate ReferenceGroupRequestResult.RefGroupRequest GetReferenceDataVersionDelegate(out long majorVersion, DateTime queryTime);

    /// <summary>
    /// Publihed events for reference data
    /// </summary>
    /// <param name="majorVersionNumber"></param>
    /// <param name="publishTime"></param>
    public delegate void OnReferenceGroupMajorVersionUpdatedDelegate(long majorVersionNumber, DateTime publishTime);



    /// <summary>
    /// publsihed events for a reference data "tag" , revision map
    /// </summary>
    /// <param name="minorVersionNumber"></param>
    /// <param name="publishTime"></param>
    /// <param name="referenceType"></param>
    /// <param name="referenceDataName"></param>
    public delegate void OnReferenceGroupMinorVersionUpdatedDelegate(long minorVersionNumber, DateTime publishTime, string referenceType, string referenceDataName);

    /// <summary>
    /// Event is fired when a major version is published and is acceptable
    /// for much grander and more complex certification
    /// </summary>
    public delegate void OnReferenceGroupMajorVersionPublishedDelegate(long majorVersionNumber, DateTime publishTime);

    /// <summary>
    /// Event that is raised when a new group is created or an existing group version is changed
    /// </summary>
    /// <param name="referenceGroupName"></param>
    /// <param name="referenceGroupType"></param>
    /// <param name="referenceGroupVersion"></param>
    public delegate void OnReferenceGroupObjectChangedDelegate(string referenceGroupName, string referenceGroupType, long referenceGroupVersion);
    /// <summary>
    /// An interface that allows for the querying of reference group meta
    /// data
    /// </summary>
    public interface IReferenceDataReader
    {
        /// <summary>
        /// Raised after a major version is published and accepted.
        /// </summary>
        event OnReferenceGroupMajorVersionPublishedDelegate OnReferenceGroupMajorVersionPublished;
        /// <summary>
        /// Carries the group name, type and version of a group that was created or changed.
        /// </summary>
        event OnReferenceGroupObjectChangedDelegate OnReferenceGroupObjectChanged;

        /// <summary>
        /// Attempts to retrieve a reference group from the reference data store
        /// </summary>
        /// <param name="refernceType">Reference type being requested</param>
        /// <param name="groupName">Unique name of the group being requested</param>
        /// <param name="majorRefVersion">Version of the majora referend data being requested</param>
        /// <param name="refGroup">Reference to the retrieved data group</param>
        /// <returns></returns>
        bool GetReferenceGroup(string refernceType, string groupName, long majorRefVersion, out IReferenceGroup refGroup);

        /// <summary>
        /// Checks if a reference group proposed is valid, if so submits the refernece group to the reference group
        /// store.
        /// </summary>
        /// <param name="newReferenceGroup"></param>
        void SubmitReferenceGroup(IReferenceGroup newReferenceGroup);


        /// <summary>
        /// Determines the major version currently acknowledged by the local client
        /// </summary>
        /// <param name="versionNumber"></param>
        /// <returns></returns>
        ReferenceGroupRequestResult.RefGroupRequest GetMajorVersion(out long versionNumber);

        /// <summary>
        /// Gets the reference data revision release date
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        DateTime GetActivationDate(long version);

        /// <summary>
        /// Gets the current version mapping that is active for the specified
        /// epoch date
        /// </summary>
        /// <param name="mapping">Version mapping for the epoch date</param>
        /// <returns>The major version mapping request result</returns>
        ReferenceGroupRequestResult.RefGroupRequest GetMajorVersionMapping(out ReferenceVersionMapping mapping);


        /// <summary>
        /// Gets the revision version for the specified revision version date, note no major version pre-exists
        /// </summary>
        /// <param name="majorVersion"></param>
        /// <param name="eventTime"></param>
        /// <returns></returns>
        ReferenceGroupRequestResult.RefGroupRequest GetMajorVersion(out long majorVersion, DateTime eventTime);

        /// <summary>
        /// ReturnsTrue if the specified reference version has been loaded into the reference data store,false if its requires loading for
        /// reference.
        /// </summary>
        /// <param name="majorVersion"></param>
        /// <param name="requestForMajorVersion"></param>
        /// <returns></returns>
        bool IsReferenceVersionLoaded(long majorVersion, bool requestForMajorVersion);

        /// <summary>
        /// Refreshes the current CRM (based on current date time), from the majorVersionHistoryGroup
        /// </summary>
        /// <returns></returns>
        bool RefreshCurrentMajorVersion();


    }


    /// <summary>
    /// An interface that supports dralelix lib facilities by managing and distributing reference group
    /// information to clients within the local process
    /// </summary>
    public interface IReferenceDataStore : IPackageInterface, IReferenceDataReader
    {
        /// <summary>
        /// Sets the reference data groups that the reference data store is intending to manage.
        /// </summary>
        /// <param name="referenceDataGroups">List of reference data groups to manage</param>
        /// <param name="generalServicesManager">An interface to general PITAM services</param>
        /// <returns>A constant indiciateing success or failure of initialisation</returns>
        ReferenceGroupRequestResult.RefGroupRequest Initialise(List<ReferenceGroupKeyPair> referenceDataGroups, IGeneralServicesManager generalServicesManager);

        /// <summary>
        /// Submits a reference group to the reference group store.
        /// </summary>
        /// <param name="refObject">The object that returns the reference group in its POCO form.</param>
        void SubmitReferenceGroup(ReferenceGroupGenericObject refObject);

        /// <summary>
        /// Submits a major version number to the reference data store
        /// </summary>
        /// <param name="majorVersionNumber">Major version number to submit</param>
        void SubmitMajorVersionToClient(long majorVersionNumber);

        /// <summary>
        /// Submits a reference version mapping to the reference data store
        /// </summary>
        /// <param name="versionMapping"></param>
        void SubmitReferenceMappingToClient(ReferenceVersionMapping versionMapping);

        /// <summary>
        /// Passes back a list of reference groups required to satisfy the specified major mapping.
        /// </summary>
        /// <param name="version">Version mapping to satisfy</param>
        /// <param name="requiredReferenceGroups">List of reference groups required to satisfy the specified version mapping</param>
        /// <returns>True if the refernece groups could be determined false otherwise.</returns>
        bool GetRequiredReferenceGroups(ReferenceVersionMapping version, out List<RequestReferenceGroup> requiredReferenceGroups);

        /// <summary>
        /// Attempts to record the specified majot version
        /// </summary>
        /// <param name="version">Version mapping to record</param>
        /// <returns></returns>
        bool RecordVersion(ReferenceVersionMapping version);

        /// <summary>
        /// Retrieves a list of request reference objects matching the specified type
        /// </summary>
        /// <param name="requests"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        bool GetReferenceRequestsByType(out List<RequestReferenceObject> requests, RequestReferenceObject.RequestType type);

        /// <summary>
        /// Updates the processing state of a reference group 
        /// </summary>
        /// <param name="key">Key of reference group to react to </param>
        /// <param name="state">State to move reference group to</param>
        /// <param name="genericObject">The reference group </param>
        void UpdateReferenceRequestProcessState(string key, MessageProcessedState state, ReferenceGroupGenericObject genericObject);

        /// <summary>
        /// Notifies users of the ref data store that a group has been updated,
        /// and converted into a generic object.
        /// </summary>
        /// <param name="referenceGroupName"></param>
        /// <param name="referenceGroupType"></param>
        /// <param name="referenceGroupVersion"></param>
        void NotifyReferenceGroupUpdated(string referenceGroupName, string referenceGroupType, long referenceGroupVersion);

        /// <summary>
        /// Validates the existence or the non existence of specified reference groups retreived from a majorMapping file
        /// </summary>
        /// <param name="mapping">Mapping file to check managed groups against</param>
        /// <param name="requiredRefGroups">Sorted list of required reference groups</param>
        /// <returns></returns>
        bool ValidateStoredReferenceGroups(ReferenceVersionMapping mapping, out SortedList<string, RequestReferenceGroup> requiredRefGroups);

        /// <summary>
        /// Retrieves a list of reference group checksums already inplace.
        /// </summary>
        /// <param name="checksumPacket"></param>
        /// <returns></returns>
        bool RetrieveReferenceGroupChecksums(out ReferenceGroupChecksumValidationPacket checksumPacket);

        /// <summary>
        /// Called when reference group checksums are submitted.
        /// </summary>
        /// <param name="checksumPacket"></param>
        void SubmitReferenceGroupChecksums(ReferenceGroupChecksumValidationPacket checksumPacket);
        
        /// <summary>
        /// Resets the state of any pending requests.
        /// </summary>
        void ResetPendingReferenceGroupRequests();

        /// <summary>
        /// Stores the specified map if this is the initial map being captured
        /// </summary>
        /// <param name="mapping"></param>
        void StoreInitialMapping(ReferenceVersionMapping mapping);
    }
}
