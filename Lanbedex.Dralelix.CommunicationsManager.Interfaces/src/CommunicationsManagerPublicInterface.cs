using System;

using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.ClientSubscriptionManager.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventStore.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;

namespace Lanbedex.Dralelix.CommunicationsManager.Interfaces
{
    /// <summary>
    /// Engine client subsystem connected to
    /// </summary>
    public enum ConnectionSubsystem
    {
        /// <summary>
        /// Connections to the reference data group
        /// </summary>
        ReferenceData,

        /// <summary>
        /// Connections to the event group
        /// </summary>
        Events,

        /// <summary>
        /// Connections to the general services group
        /// </summary>
        GeneralServices,

        /// <summary>
        /// Connections to the business model server
        /// </summary>
        BusinessModel
    }

    /// <summary>
    /// Delegate for a connection notification event
    /// </summary>
    /// <param name="connectionSubsystem">System that was connected to or disconnected from</param>
    public delegate void ConnectionStateDelegate(ConnectionSubsystem connectionSubsystem);


    /// <summary>
    /// Protocol converter public interface
    /// </summary>
    public interface ICommunications
    {
        /// <summary>
        /// Subscribe to all the events so that these from the event server can be archived.
        /// </summary>
        void SubscribeToAllEvents();

        /// <summary>
        /// Event that is raised when the client connects to one of the client subsystems
        /// </summary>
        event ConnectionStateDelegate OnConnectionEstablished;


        /// <summary>
        /// Event that is raised when the client loses the connection to one of the client subsystems
        /// </summary>
        event ConnectionStateDelegate OnConnectionLost;

        /// <summary>
        /// Event that is raised when a request for is sent to the event server
        /// </summary>
        event OnGetEventServerEventsRequestSentDelegate OnGetEventServerEventsRequestSent;

        /// <summary>
        /// Event that is raised when a batch of events has completed.
        /// </summary>
        event OnGetEventServerEventsCompleteDelegate OnGetEventServerEventsComplete;

        /// <summary>
        /// Auto synchronise with the event server
        /// </summary>
        bool EventServerAutoSynchMode { set; }

        /// <summary>
        /// Set the current shift 
        /// </summary>
        /// <param name="shift"></param>
        void SetCurrentShift(Shift shift);

        /// <summary>
        /// The event server request type - all or relevant only to the system configuration
        /// </summary>
        EventRequestType EventServerEventRequestType { set; }

        /// <summary>
        /// Remove a get events request from the queue.
        /// </summary>
        /// <param name="requestTag"></param>
        void RemoveGetEventsRequest(string requestTag);

        /// <summary>
        /// Get all of the events from the event server
        /// </summary>
        void GetEventServerEvents(string requestTag, EventRequestType eventFilter, DateTime startTime, DateTime endTime);

        /// <summary>
        /// Get all of the events from the event server that have been designated as private.
        /// </summary>
        void GetEventServerPrivateEvents(string requestTag, EventRequestType eventFilter, DateTime startTime, DateTime endTime);

        /// <summary>
        /// Get all of the events from the event server ignoring any requests that may have been received while
        /// away following a disconnection.
        /// </summary>
        void GetEventServerEvents(string requestTag, EventRequestType eventFilter,
            DateTime startTime, DateTime endTime, bool omitEventsAlreadyInTheBusinessModel);

        /// <summary>
        /// Get all of the events from the event server, using a different set of subscriptions to the one the client usually has
        /// </summary>
        void GetEventServerEvents(string requestTag, EventRequestType eventFilter,
            DateTime startTime, DateTime endTime, bool omitEventsAlreadyInTheBusinessModel, ClientSubscribedItemSet alternateSubscriptions);

        /// <summary>
        /// Connect to a client subsystem
        /// </summary>
        /// <param name="subsystem">Subsystem to connect to</param>
        void Connect(ConnectionSubsystem subsystem);

        /// <summary>
        /// Disconnect from a client subsystem
        /// </summary>
        /// <param name="subsystem">Subsystem to disconnect from</param>
        void Disconnect(ConnectionSubsystem subsystem);

        /// <summary>
        /// Test if the connection to a subsystem is established
        /// </summary>
        /// <param name="subsystem">Subsystem to test for</param>
        /// <returns>True if there is an existing connection to the passed subsystem; otherwise false</returns>
        bool IsConnected(ConnectionSubsystem subsystem);

        /// <summary>
        /// Start the communications
        /// </summary>
        void Start();

        /// <summary>
        /// Stop the communications
        /// </summary>
        void Stop();

    }

    /// <summary>
    /// Protocol converter public interface
    /// </summary>
    public interface ICommunicationsManager : ICommunications, IPackageInterface, IDisposable
    {
        #region Events

        /// <summary>
        /// Event that is raised when an event packet has been received
        /// </summary>
        event EventPacketDelegate OnIncomingEventPacket;

        /// <summary>
        /// Event that is raised when a batch of event packets have been received.
        /// </summary>
        event EventPacketSetDelegate OnIncomingPacketSetBatch;

        /// <summary>
        /// Event that is raised when a batch of private event packets have been received.
        /// </summary>
        event GetPrivateEventsResultDelegate OnPrivateIncomingPacketSetBatch;

        /// <summary>
        /// Event that is raised when an event batch begins or ends.
        /// </summary>
        event SetEventBatchModeDelegate OnSetEventBatchMode;

        /// <summary>
        /// Event that is raised when a status message should be displayed.
        /// </summary>
        event StatusMessageDelegate OnStatusMessage;

        /// <summary>
        /// Event raised while the system is processing a batch of historic events. Used for updating a progress bar.
        /// </summary>
        event BatchEventUpdateProgressDelegate OnBatchEventProcessingProgressUpdate;

        #endregion

        #region Propeties

        /// <summary>
        /// True while the protocol converter is in synch mode.
        /// </summary>
        bool IsInSynchMode { get; }

        /// <summary>
        /// Sets the client id of the computer running this program.
        /// </summary>
        /// <param name="clientId"></param>
        void SetClientId(ClientId clientId);

        #endregion

        #region Methods

        /// <summary>
        /// Initialise the communications
        /// </summary>
        void Initialise(string applicationType, IGeneralServicesManager generalServices);

        /// <summary>
        /// Define and commissions the event communications.  To be run on start up
        /// </summary>
        /// <param name="eventStore">Event store</param>
        /// <param name="subscriptionStore">Subscription store</param>
        /// <param name="getExistingEvents">Callback function</param>
        /// <param name="getEventRouterEvents">Callback function</param>
        /// <param name="getExistingEventsForSync">Callback function for synchronisation events</param>
        /// <param name="getEventRouterEventsForSync">Callback function for synchronisation events</param>
        /// <param name="autoSynch">True to automatically sync, false not to</param>
        void EnableEventCommunications(IEventStoreManager eventStore,
            IClientSubscriptionManager subscriptionStore, GetExistingEventsDelegate getExistingEvents,
            GetExistingEventsDelegate getEventRouterEvents, GetExistingEventsForSyncDelegate getExistingEventsForSync,
            GetExistingEventsForSyncDelegate getEventRouterEventsForSync, bool autoSynch);

        /// <summary>
        /// Define and commissions the general services communications.  To be run on start up
        /// </summary>
        void EnableGeneralServicesCommunications();

        /// <summary>
        /// Retrieves the client id from the general services server.
        /// </summary>
        /// <returns></returns>
        ClientId GetClientIdFromGeneralServicesServer();

        /// <summary>
        /// Update the reference data store and return any data that has been updated.
        /// </summary>
        /// <param name="referenceDataStore"></param>
        /// <returns></returns>
        ReferenceGroupRequestResult.RefGroupRequest UpdateReferenceDataStore(IReferenceDataStore referenceDataStore);

        /// <summary>
        /// Define and commissions the reference data communications.  To be run on start up
        /// </summary>
        void EnableReferenceDataCommunications(IReferenceDataStore referenceDataStoreManager);

        /// <summary>
        /// Define and commissions the local business model server communications.  To be run on start up
        /// </summary>
        void EnableBusinessModelServerCommunications(IBusinessModel businessModel);

        /// <summary>
        /// Main poll event for the with dispatcher thread of this package (Comms Manager).
        /// </summary>
        void OnPollingTasks();

        #endregion
    }
}
