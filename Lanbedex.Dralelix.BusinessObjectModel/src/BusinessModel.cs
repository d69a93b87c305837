using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CompactFormatter;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using static Lanbedex.Dralelix.ReferenceDataStore.Interfaces.ReferenceGroupRequestResult;
using Lanbedex.Dralelix.GeneralServices.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// This class acts as a container of all of the business objects that represent the current state of the Dralelix
    /// system.  The business objects are strongly typed objects in that each type object looks after the attributes
    /// associated with that aspect of the business object.
    /// See relevant objects to have a full understanding of what attributes are being referred to as belonging 
    /// to each type of business object.
    /// 
    /// Events are processed using a strategy where cycle is represented as series of events.  
    /// 
    ///    * Cycle starts with location or link event (Move Requested)
    ///    * Next is equipment, person or link event from an equipment(Hauler – Allocation)
    ///    * Next is equipment, person or link (Shovel) event to an equipment (Hauler – Loaded to Crossing)
    ///    * Next – location event (system - Loaded to BoackCrossing)
    ///    * Next is equipment, person or link (Shovel) event to an equipment (Hauler – Loaded to Crossing)
    ///    * Next – location or link (Destination Location Requested)
    ///    * Next is equipment, person or link event from an equipment(Hauler – Dumped)
    ///    * JUST FOR SEMANTICS – Move Complete….
    ///    
    /// Thus when a cycle is active it will be referred to a active cycle.  When a cycle is complete it 
    /// will still have been active, but for clarity it may be refered to as the inactive part of the cycle.
    /// 
    /// Event processing algorithm..
    /// 
    ///  1. Find which business objects will be affected by the incoming event.
    ///  2. Is the event a modified event, new event or event deletion ?
    ///  3. Apply event to business object.  This may cause additional business objects to be created (e.g. person)
    ///  4. Complete error handling and verfication of all data.
    ///  5. notify any external parties that business object has changed
    ///  
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlInclude(typeof(Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Allocation))]
    public partial class BusinessModel : IBusinessModel, IBusinessModelReader, IBusinessModelAsyncQueryStore, IComparable
    {
        /// <summary>
        /// Timer period in milliseconds (10 seconds) for the TKPH update timer.
        /// </summary>
        private const int TKPH_INTERVAL = 10000;

        /// <summary>
        /// Module id for BM trace messages.
        /// </summary>
        private const string MODULE_ID = "BUS";

        /// <summary>
        /// Heartbeat period in milliseconds (10 seconds) for the pulse timer that raises OnBMPulse.
        /// </summary>
        private const int PULSETIMERINTERVAL = 10000;

        /// <summary>
        /// Period in milliseconds for polling the pending asynchronous queries and enquiries.
        /// </summary>
        private const int ASYNC_TIMER_INTERVAL = 100;     // 10 times per second

        /// <summary>
        /// size of event processing packet
        /// </summary>
        private const int EventProcessBatchSize = 500;

        /// <summary>
        /// Compared against the time since m_lastSyncTime to pace sync requests.
        /// </summary>
        private const int TIME_BETWEEN_SYNC = 20;

        /// <summary>
        /// The max possible threads that we can allow my moving into a semaphore multi-threaded
        /// serialisation model is 10.  Beyond that the performance of the application begins to
        /// degrade, not imporve.
        /// </summary>
        public const double MaxAllowedSerialisationThreads = 10;

        #region Events

        #region BM Events

        /// <summary>
        /// An event which is raised when the business model fiers an enquiry result
        /// </summary>
        public event BusinessModelAsyncEnquiryResultDelegate
           OnBusinessModelEnquiryResultReturned
        {
            // Each event's add and remove accessors use MethodImplOptions.Synchronized, so they
            // lock on this instance. Subscriptions from different threads therefore cannot lose
            // each other's handlers while the delegate field is combined or removed.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_onBusinessModelEnquiryResultReturned = m_onBusinessModelEnquiryResultReturned + value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_onBusinessModelEnquiryResultReturned = m_onBusinessModelEnquiryResultReturned - value; }
        }

        #endregion

        #region BMPulse

        /// <summary>
        /// Raised on every tick of the heartbeat timer.
        /// </summary>
        public event EventVoidDelegate OnBMPulse
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_onBMPulse = m_onBMPulse + value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_onBMPulse = m_onBMPulse - value; }
        }

        /// <summary>
        /// An event which is raised when the business model is ready to accept events.
        /// </summary>
        public event EventVoidDelegate OnCanAcceptEvents
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_onCanAcceptEvents = m_onCanAcceptEvents + value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_onCanAcceptEvents = m_onCanAcceptEvents - value; }
        }

        /// <summary>
        /// An event which is raised when a new business object is added to the Business Model
        /// </summary>
        public event BusinessObjectIdentificationDelegate OnBusinessObjectAdded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_onBusinessObjectAdded = m_onBusinessObjectAdded + value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_onBusinessObjectAdded = m_onBusinessObjectAdded - value; }
        }

        /// <summary>
        /// An event which is raised when a new log message has come into the business model
        /// </summary>
        public event BMLogMessageDelegate OnLogMessage
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_onLogMessage = m_onLogMessage + value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_onLogMessage = m_onLogMessage - value; }
        }

        /// <summary>
        /// An event which is raised when the business model fires a query result
        /// </summary>
        public event BusinessModelAsyncQueryResultDelegate
           OnQueryResultReturned
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_onQueryResultReturned = m_onQueryResultReturned + value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_onQueryResultReturned = m_onQueryResultReturned - value; }
        }

        #endregion

        #region BOPool

        /// <summary>
        /// An event which is raised whenever a BusinessObject is modified (not added)
        /// </summary>
        public event OnBusinessObjectChangedDelegate
           OnBusinessObjectChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_onBusinessObjectChanged = m_onBusinessObjectChanged + value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_onBusinessObjectChanged = m_onBusinessObjectChanged - value; }
        }

        /// <summary>
        /// An event which is raised whenever multiple BusinessObjects are modified (not added)
        /// </summary>
        public event OnBusinessObjectChangedBulkDelegate
           OnBusinessObjectChangedBulk
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_onBusinessObjectChangedBulk = m_onBusinessObjectChangedBulk + value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_onBusinessObjectChangedBulk = m_onBusinessObjectChangedBulk - value; }
        }

        /// <summary>
        /// An event which is raised whenever the Business model has automatically created an event packet to be sent to the port servers
        /// </summary>
        public event OnEventPacketRaisedDelegate
           OnRaiseEventPacket
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_onRaiseEventPacket = m_onRaiseEventPacket + value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_onRaiseEventPacket = m_onRaiseEventPacket - value; }
        }

        /// <summary>
        /// An event which is raised whenever an error occurs.
        /// </summary>
        public event AlarmDelegate
           OnAlarmRaised
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_onAlarmRaised = m_onAlarmRaised + value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_onAlarmRaised = m_onAlarmRaised - value; }
        }


        #endregion

        #region Reference Data Store Events

        /// <summary>
        /// An event which is raised whenever a Major reference package is published to this business object
        /// </summary>
        public event OnReferenceGroupMajorVersionPublishedDelegate
            OnBMReferenceGroupMajorVersionPublished
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_onBMReferenceGroupMajorVersionPublished = m_onBMReferenceGroupMajorVersionPublished + value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_onBMReferenceGroupMajorVersionPublished = m_onBMReferenceGroupMajorVersionPublished - value; }
        }

        /// <summary>
        /// Raised when an object in a reference group changes, as opposed to a whole major version
        /// being published.
        /// </summary>
        public event OnReferenceGroupObjectChangedDelegate
         OnBMReferenceGroupObjectChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_onBMReferenceGroupObjectChanged = m_onBMReferenceGroupObjectChanged + value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_onBMReferenceGroupObjectChanged = m_onBMReferenceGroupObjectChanged - value; }
        }

        #endregion

        #region shift changed events

        /// <summary>
        /// The start and end notifications for the current shift share one delegate type.
        /// </summary>
        public event OnShiftChangedDelegate OnCurrentShiftStarted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_onCurrentShiftStarted = m_onCurrentShiftStarted + value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_onCurrentShiftStarted = m_onCurrentShiftStarted - value; }
        }

        public event OnShiftChangedDelegate OnCurrentShiftEnded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_onCurrentShiftEnded = m_onCurrentShiftEnded + value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_onCurrentShiftEnded = m_onCurrentShiftEnded - value; }
        }

        /// <summary>
        /// Raised with no arguments; subscribers must read shift details back from the model.
        /// </summary>
        public event EventVoidDelegate OnShiftInformationChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_onShiftInformationChanged = m_onShiftInformationChanged + value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_onShiftInformationChanged = m_onShiftInformationChanged - value; }
        }

        #endregion

        #region state events

        /// <summary>
        /// Raised when the state of the business model has changed
        /// </summary>
        public event BusinessModelStateChangeDelegate
            OnBusinessModelStateChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_onBusinessModelStateChange = m_onBusinessModelStateChange + value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_onBusinessModelStateChange = m_onBusinessModelStateChange - value; }
        }

        /// <summary>
        /// Raised when a planned person allocation request returns
        /// </summary>
        public event BusinessModelPersonalAllocationResultDelegate 
            OnPlannedPersonAllocationRequestReturn
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_onPlannedPersonAllocationRequestReturn = m_onPlannedPersonAllocationRequestReturn + value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_onPlannedPersonAllocationRequestReturn = m_onPlannedPersonAllocationRequestReturn - value; }
        }

        #endregion

        #endregion

        /// <summary>
        /// The setter replaces the whole dictionary. Code holding the old instance will not see
        /// later registrations.
        /// </summary>
        internal System.Collections.Generic.Dictionary<Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.Shift, ShiftRegistrationDetails> RegisteredShifts
        {
            get { return m_registeredShifts; }
            set { m_registeredShifts = value; }
        }

        #region delegates

        /// <summary>
        /// Backing fields for the events above. They are written only inside the synchronized
        /// accessors, so a handler must copy a field to a local before invoking it, in case a
        /// remove runs at the same moment.
        /// </summary>
        private BusinessModelAsyncEnquiryResultDelegate m_onBusinessModelEnquiryResultReturned;

        private EventVoidDelegate m_onBMPulse;

        private EventVoidDelegate m_onCanAcceptEvents;

        private BusinessObjectIdentificationDelegate m_onBusinessObjectAdded;

        private BMLogMessageDelegate m_onLogMessage;

        private BusinessModelAsyncQueryResultDelegate m_onQueryResultReturned;

        private OnBusinessObjectChangedDelegate m_onBusinessObjectChanged;

        private OnBusinessObjectChangedBulkDelegate m_onBusinessObjectChangedBulk;

        private OnEventPacketRaisedDelegate m_onRaiseEventPacket;

        private AlarmDelegate m_onAlarmRaised;

        private OnReferenceGroupMajorVersionPublishedDelegate m_onBMReferenceGroupMajorVersionPublished;

        private OnReferenceGroupObjectChangedDelegate m_onBMReferenceGroupObjectChanged;

        private OnShiftChangedDelegate m_onCurrentShiftStarted;

        private OnShiftChangedDelegate m_onCurrentShiftEnded;

        private EventVoidDelegate m_onShiftInformationChanged;

        private BusinessModelStateChangeDelegate m_onBusinessModelStateChange;

        private BusinessModelPersonalAllocationResultDelegate m_onPlannedPersonAllocationRequestReturn;



        #endregion

        /// <summary>
        /// Codes that were referenced but had no matching business object. NonSerialized means
        /// these lists come back null after deserialisation unless they are re-created; the
        /// constructor is not run then.
        /// </summary>
        [NonSerialized]
        private List<string> m_missingLocationCodes;

        [NonSerialized]
        private List<string> m_missingEquipmentCodes;

        [NonSerialized]
        private List<string> m_missingPersonCodes;

        /// <summary>
        /// While false, change notifications are held back from subscribers outside the model.
        /// </summary>
        private Boolean m_raiseNotificationsOutOfBusinessModel = true;

        #region Attributes
        
        [NonSerialized]
        private BMCurrentTotalShiftMovements m_currentShiftMovementsCache = null;

        /// <summary>
        /// A flattened list of all business objects, rebuilt only while the dirty flag is set. Any
        /// add or remove must set the flag again, or readers will get a stale list.
        /// </summary>
        private System.Collections.Generic.List<Lanbedex.Dralelix.BusinessObjectModel.Interfaces.IBusinessObject> 
            m_allBusinessObjectCache = 
                new List<Lanbedex.Dralelix.BusinessObjectModel.Interfaces.IBusinessObject>();

        private Boolean m_allBusinessObjectCacheIsDirty = true;

        [NonSerialized]
        private System.Threading.Timer m_TKPHUpdateTimer;

        /// <summary>
        /// Keep track of when we last entered the processing batch function in order to 
        /// work out a time that we should stop either until done, or fourteen days
        /// prior to the date the system thinks it is at.
        /// </summary>
        [NonSerialized]
        private System.DateTime m_lastEnteredBatchProcessingDateTime = System.DateTime.Now;

        /// <summary>
        /// temporary storage of the point of time that we should ignore any in queue events due to processing constraints.
        /// </summary>
        [NonSerialized]
        private System.DateTime m_ceilingDateTime = System.DateTime.MaxValue;

        /// <summary>
        /// We need to know if we are calculating a time window when not raising change notifications since we have to 
        /// restore reference material and all BOs to their same state as they were prior to the B.M. being put into
        /// a slave state.
        /// </summary>
        [NonSerialized]
        private Boolean m_calculateTimeWindowForChangeNotifications;

        /// <summary>
        /// Asynchronous Queries
        /// A collection of asynchronous queries that are awaiting execution outside of the context of the 
        /// main thread of execution.
        /// </summary>
        [NonSerialized]
        private System.Collections.Generic.SortedList<Int64, 
            Lanbedex.Dralelix.BusinessObjectModel.Interfaces.IAsyncBusinessModelQuery> 
                m_pendingAsynchronousQueries;

        /// <summary>
        /// A collection of asynchronous Business Model Enquiries that are still to be executed.
        /// </summary>
        [NonSerialized]
        private System.Collections.Generic.SortedList<Int64,
           Lanbedex.Dralelix.BusinessObjectModel.Interfaces.IAsyncBusinessModelEnquiry>
           m_pendingAsynchronousEnquiries;

        /// <summary>
        /// Date of last data object change...
        /// This is required to cater for those cases when the wall clock has been put forward and 
        /// we need to synchronise to that time.
        /// </summary>
        [NonSerialized]
        private DateTime m_lastTouchedDate;

        /// <summary>
        /// Event processing lock objects to cater for multi-threading.
        /// </summary>
        [NonSerialized]
        private Dictionary<long, object> m_eventProcessingLockObjects;

        /// <summary>
        /// Backs CanAcceptEvents; it is toggled by SuspendEventProcessing and
        /// ResumeEventProcessing.
        /// </summary>
        [NonSerialized]
        private Boolean m_canAcceptEvents;

        /// <summary>
        /// Reference to the Reference Data Store - This data is provided to locations to identify 
        /// physical objects in the mine such as shovels, dumps, haulers etc.  Many of the actions
        /// raised on a system require information from the Reference Data Store.
        /// </summary>
        [NonSerialized]
        private Lanbedex.Dralelix.ReferenceDataStore.Interfaces.IReferenceDataStore m_referenceDataStore;

        /// <summary>
        /// Supplies the list of loaded event processors. It may be null until Initialise has run.
        /// </summary>
        [NonSerialized]
        private EventProcessorGroupManager m_eventProcessorGroupManager;

        /// <summary>
        /// Hold a track of event packets as they are added into the processing queue in order that 
        /// we can identify general event packet numbers that ARE NOT 1,001 may actually have been
        /// provided to the business model event processing manager already.
        /// </summary>
        [NonSerialized]
        private Dictionary<Int64, Int64> m_processedEventsCollection;

        /// <summary>
        /// The fields without NonSerialized below, such as the shift roster and haul distance
        /// managers, are written out with the model, so their types must stay serialisable.
        /// </summary>
        [NonSerialized]
        BusinessModelValidationMessageManager
            m_currentValidationMessages;

        [NonSerialized]
        BMGenerateMeasures m_generateMeasureDefintionManager;

        [NonSerialized]
        BMZoneManager m_zoneHandler;

        BMShiftRosterManager m_shiftRosterManager = null;

        BMHaulDistanceData m_haulDistanceManager = null;

        #endregion Attributes

        [NonSerialized]
        private System.Threading.Timer m_asynchronousQueryTimer;

        /// <summary>
        /// Using the event processors and on-event since 09/04/2011 we have
        /// a situation where we need to be able to store references to data tokens
        /// in a single location.
        /// This storage medium depends up'on the potential flux of referenced material
        /// as derived from the mining area model.
        /// </summary>
        [NonSerialized]
        System.Collections.Generic.SortedList<String,IDataTokenReferenceGroup>
            m_cachedDataTokenReferenceGroups;

        [NonSerialized]
        IStatusClassDefinitionReferenceGroup m_statusClassDefinitionReferenceGroup;

        /// <summary>
        /// Event packet factory outsources the creation of event packet objects.
        /// </summary>
        [NonSerialized]
        IEventPacketFactory m_eventPacketFactory;

        /// <summary>
        /// Class that contains details of configuration relating to automated queueing of equipment.
        /// </summary>
        [NonSerialized]
        BMAutomatedQueueingConfiguration m_automatedQueueingConfiguration;

        /// <summary>
        /// Hold on to the loading configuration of the system so that we can react accordingly to requests.
        /// </summary>
        [NonSerialized]
        AssignEquipLoadingConfiguration m_automatedLoadingConfiguration;

        [NonSerialized]
        IBusinessModelSettingsReferenceGroup m_businessModelSettingsRefGroup;

        /// <summary>
        /// Hash table containing attributes for all BusinessObjects relative to their
        /// status.
        /// </summary>
        [NonSerialized]
        Dictionary<string, BusinessModelAttributeData> m_statusAttributes;

        /// <summary>
        /// Hash table containing attributes of the system that do not relate to any particular
        /// business object.
        /// </summary>
        BusinessModelAttributeData m_systemLevelAttributes;

        [NonSerialized]
        ClientId m_localClientId;

        /// <summary>
        /// This is the class in charge of the process priority and qualification of all operators
        /// based on shift information and how many registrations are made in this instance.
        /// </summary>
        [NonSerialized]
        BMOperatorQualificationManager m_operatorQualificationManager;

        /// <summary>
        /// all registered shifts, listed by the shift's name, maintains a unique list.
        /// </summary>
        [NonSerialized]
        Dictionary<Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.Shift,ShiftRegistrationDetails> m_registeredShifts;

        /// <summary>
        /// Heart beat timer.
        /// </summary>
        [NonSerialized]
        System.	Threading.Timer m_pulseTimer;

        /// <summary>
        /// The three object pools are keyed by code. They are serialised and are created fresh in
        /// the constructor.
        /// </summary>
        SortedList<String, IBusinessObject> m_locationBusinessObjects
            = null;

        SortedList<String, IBusinessObject> m_personBusinessObjects
            = null;

        SortedList<String, IBusinessObject> m_equipmentBusinessObjects
            = null;

        /// <summary>
        /// Set from the isLightWeightBusinessModel argument passed to Initialise.
        /// </summary>
        [NonSerialized]
        Boolean m_isLightWeightBusinessModel = false;

        /// <summary>
        /// Objects waiting to be sent out as notifications. Access to this list should go through
        /// m_pendingNotificationLock.
        /// </summary>
        List<IBusinessObject> m_pendingNotificationObjectList = new List<IBusinessObject>();

        object m_pendingNotificationLock = new object();

        [NonSerialized]
        ArrayList m_pendingEventsWaitingForReferenceData = null;

        [NonSerialized]
        SortedList<string, string> m_currentActiveShiftKey = null;

        /// <summary>
        /// Roster code; the constructor starts it at 'P'.
        /// </summary>
        [NonSerialized]
        char m_currentBMShiftRosterCode;

        [NonSerialized]
        List<string> m_missingDataTokenGroups;

        /// <summary>
        /// The general queue. Its events must be handled in sequence, keyed by event number.
        /// </summary>
        [NonSerialized]
        private Dictionary<long, EventPacket> m_eventProcessingQueue;

        /// <summary>
        /// Packets that are part-way through being sorted into the model's queues. This field is
        /// created here, and after deserialisation it is null.
        /// </summary>
        [NonSerialized]
        Dictionary<long, EventPacket> m_eventsCurrentlyBeingProcessedIntoBusinessModelQueues = new Dictionary<long, EventPacket>();

        [NonSerialized]
        private Dictionary<long, long> m_eventsCurrentlyBeingProcessed;

        /// <summary>
        /// Keys of rejected events. Their count is reported separately and does not hold up
        /// SuspendEventProcessing.
        /// </summary>
        [NonSerialized]
        Dictionary<long, long> m_rejectedEventKeys = new Dictionary<long, long>();

        /// <summary>
        /// The position queue has priority over the general queue.
        /// </summary>
        [NonSerialized]
        Dictionary<long, EventPacket> m_eventProcessingQueuePositionEvents;

        [NonSerialized]
        Dictionary<long, EventPacket> m_eventProcessingQueueLocalEvents;

        [NonSerialized]
        Dictionary<long, EventPacket> m_duplicateEventPacketQueue;

        [NonSerialized]
        List<Thread> m_eventProcessingWorkerThreads;

        [NonSerialized]
        List<BusinessModelProcessThread> m_eventProcessingWorkerThreadObjects;

        /// <summary>
        /// Guards model state changes, with readers and writers kept separate. This field is not
        /// serialised, so it is null after deserialisation.
        /// </summary>
        [NonSerialized]
        System.Threading.ReaderWriterLock m_changeStateLock = new System.Threading.ReaderWriterLock();

        [NonSerialized]
        List<BusinessModelNotificationThread> m_notificationThreadObjects;

        [NonSerialized]
        List<Thread> m_notificationWorkerThreads;

        /// <summary>
        /// Each worker thread is paired with its work object. The constructor sets both halves to
        /// null, meaning not started.
        /// </summary>
        [NonSerialized]
        KeyValuePair<Thread, AutomatedShiftStartThread> m_automatedShiftStartThread; 

        [NonSerialized]
        KeyValuePair<Thread, ShiftChangeMonitorThread> m_shiftChangeMonitorThread;

        /// <summary>
        /// Keep an accurate track of what the major version of the current reference data is
        /// to be using in checks with the database seed.
        /// </summary>
        long m_currentRefDataMajorVersion = -1;

        List<BusinessModel.RefGroupDetails> m_onDataTokenReferenceGroupChangedQueue = new List<BusinessModel.RefGroupDetails>();

        List<MaterialMovementCycle> m_currentMaterialMovementCycleCache = new List<MaterialMovementCycle>();

        /// <summary>
        /// Must be set whenever cycle data changes so that the cycle cache is rebuilt.
        /// </summary>
        Boolean m_currentMaterialMovementsCycleCacheIsDirty = true;

        [NonSerialized]
        string m_applicationID;

        /// <summary>
        /// Starts as Loading in the constructor.
        /// </summary>
        [NonSerialized]
        BusinessModelState m_currentModelState;

        /// <summary>
        /// Keep track of each queue in an attempt to balance each queue.
        /// The control loop would preferably be on a per queue basis where queues can conceivably be given priority 
        /// above other queues. The actual balancing of queues, when it does occur will be across all queues.  Should
        /// a queue become disproportionately large it will be given priority over other queues and thus that events
        /// will most likely be dispatched to the thread that is handling that queue.  Unless all threads are currently
        /// active in which case the big queue will not be load balanced.
        /// </summary>
        [NonSerialized]
        long m_currentProcessingEventQueueSize = 0;

        /// <summary>
        /// events MUST be processed in sequential order.
        /// </summary>
        [NonSerialized]
        long m_generalEventQueueSize = 0;

        /// <summary>
        /// location and equipment event packets can be broadcast on a different server port to all
        /// other events.  Since they are a higher update priority they are to be processed before all others.
        /// </summary>
        [NonSerialized]
        long m_positionEventQueueSize = 0;

        /// <summary>
        /// a queue for 'local' events - events that will not have a flow on effect to anything and thus
        /// can be processed whenever efficiencies become available.
        /// </summary>
        [NonSerialized]
        long m_localEventQueueSize = 0;

        /// <summary>
        /// Any duplicate event is ignored.
        /// </summary>
        [NonSerialized]
        long m_duplicateEventQueueSize = 0;

        /// <summary>
        /// counters for the thread model
        /// </summary>
        [NonSerialized]
        long m_numberOfEventsInModel = 0;

        /// <summary>
        /// Count of events rejected by the model.
        /// </summary>
        [NonSerialized]
        long m_numberOfRejectedEvents = 0;

        /// <summary>
        /// Serialised with the model, so it must stay in step with the pools it counts.
        /// </summary>
        int m_numberOfBusinessObjects = 0;

        /// <summary>
        /// A cache of the representation of each enumerated list in this string form.  Stored to increase
        /// performance of notifications and determination of types of messages that event packets delivved
        /// on a timely basis are.
        /// </summary>
        [NonSerialized]
        Dictionary<string, 
            Dictionary<string, Lanbedex.Dralelix.Common.CodeDescriptionPair>> m_cdpCache 
                = new Dictionary<string, Dictionary<string, Common.CodeDescriptionPair>>();

        /// <summary>
        /// Together with TIME_BETWEEN_SYNC, this decides when the next sync may run.
        /// </summary>
        [NonSerialized]
        System.DateTime m_lastSyncTime = System.DateTime.Now;

        [NonSerialized]
        List<BMSyncRequest> m_requestQueue = new List<BMSyncRequest>();

        /// <summary>
        /// Received sync results are serialised, unlike the request and result queues next to it.
        /// </summary>
        List<BMSyncResult> m_bmSyncReceivedQueue = new List<BMSyncResult>();

        [NonSerialized]
        List<BMSyncResult> m_resultQueue = new List<BMSyncResult>();

        [NonSerialized]
        private Dictionary<string, Type> m_supportedSystemAttributes = new Dictionary<string, Type>();

        [NonSerialized]
        private IGeneralServicesManager m_genServices = null;

        /// <summary>
        /// A serialised position within the pending notification list.
        /// </summary>
        int m_currentPendingNotificationIndex;

        /// <summary>
        /// Create an empty business model with no business objects loaded.
        /// </summary>
        public BusinessModel()
        {
            // A constructor run only; deserialisation skips it, so these non-serialised lists need
            // to be re-created by other code after loading.
            m_missingLocationCodes = new List<string>();
            m_missingEquipmentCodes = new List<string>();
            m_missingPersonCodes = new List<string>();
            m_currentModelState = BusinessModelState.initialising;
            // Initial roster code until shift data replaces it.
            m_currentBMShiftRosterCode = 'P';

            m_equipmentBusinessObjects = new SortedList<String, IBusinessObject>();
            m_locationBusinessObjects = new SortedList<String, IBusinessObject>();
            m_personBusinessObjects = new SortedList<String, IBusinessObject>();

            // The null pairs mark these helper threads as not yet started.
            m_automatedShiftStartThread = new KeyValuePair<Thread, AutomatedShiftStartThread>(null, null);
            m_shiftChangeMonitorThread = new KeyValuePair<Thread, ShiftChangeMonitorThread>(null, null);
            m_registeredShifts = new Dictionary<Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.Shift, ShiftRegistrationDetails>();
        }

        #region Properties

        /// <summary>
        /// A plain pass-through; no validation is done on the value.
        /// </summary>
        public string ApplicationID
        {
            get
            {
                return m_applicationID;
            }
            set
            {
                m_applicationID = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public RefGroupRequest 
            CurrentMajorReferenceVersion(out long version)
        {
            // A negative value means the major version is not yet known. The store is asked only
            // while that holds; once a non-negative version is cached it is returned without
            // asking the store again.
            if (m_currentRefDataMajorVersion < 0)
            {
                long n_referenceGroupMajorVersion = 0;

                if (
                    m_referenceDataStore.GetMajorVersion(
                       out n_referenceGroupMajorVersion) != RefGroupRequest.Success)
                {
                    // A failed lookup leaves the cache at -1, so the next call asks the store
                    // again rather than keeping a bad value.
                    m_currentRefDataMajorVersion = -1;
                }
                else
                {
                    m_currentRefDataMajorVersion = n_referenceGroupMajorVersion;
                }
            }

            // The out value is always set, even on failure, when it is -1 and the result is
            // RefGroupNotFound.
            version = m_currentRefDataMajorVersion;
            if (m_currentRefDataMajorVersion < 0)
            {
                return RefGroupRequest.MissingReferenceGroup;
            }
            
            return RefGroupRequest.Success;
        }

        #endregion Properties


        #region Events and Changes External to the Business Model

        /// <summary>
        /// This is intended to clean up all resources and bring the Business Model to
        /// a complete stop.  Known as a general shutdown call
        /// </summary>
        public void SuspendEventProcessing()
        {
            try
            {
                // Intake is closed before waiting; otherwise new packets could keep refilling the
                // queues and the wait would only end through the time cap.
                this.CanAcceptEvents = false;

                // wait until all queues have been processed
                
                long generalQueueSize = 0;
                long positionQueueSize = 0;
                long localQueueSize = 0;
                long rejectedQueueSize = 0;
                long postProcessQueueSize = 0;
                long duplicateQueueSize = 0;
                long eventsInModel = 0;
                long currentEventsBeingProcessed = 1;
                int waitTime = 0;

                // wait for all queues to have been processed
                while (currentEventsBeingProcessed > 0)
                {
                    System.Threading.Thread.Sleep(1000);
                    GetQueueSizes(out generalQueueSize, 
                        out positionQueueSize, 
                        out duplicateQueueSize, 
                        out eventsInModel, 
                        out postProcessQueueSize,
                        out rejectedQueueSize);
                    localQueueSize = Interlocked.Read(ref m_localEventQueueSize);

                    currentEventsBeingProcessed =
                        (generalQueueSize + positionQueueSize + localQueueSize + postProcessQueueSize);

                    waitTime++;
                    // Caps the wait at about 120 seconds (121 checks of 1000 ms). After that the
                    // method returns even if events are still queued, so callers cannot assume the
                    // queues are empty when it returns.
                    if (waitTime > 120)
                    {
                        break;
                    }
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Allow the business model to accept incoming events.  
        /// </summary>
        public void ResumeEventProcessing()
        {
            try
            {
                this.CanAcceptEvents = true;
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Report on all currently loaded event processors such that clients can 
        /// report on the current state of the Business Model and the events that it is
        /// capable of responding to and the calculations that also form part of what
        /// it can do when received.
        /// </summary>
        /// <returns></returns>
        public List<EventProcessorInformation> 
            GetLoadedEventProcessorsInformation()
        {
            // Before a processor group manager is set, callers get an empty list rather than null.
            if (m_eventProcessorGroupManager == null)
            {
                return new List<EventProcessorInformation>();
            }

            return 
                m_eventProcessorGroupManager.GetLoadedEventProcessorInformation();
        }

        /// <summary>
        /// Initialise the business model.  Any exception is traced and rethrown.
        /// </summary>
        /// <param name="referenceDataStore"></param>
        /// <param name="processorGroupManager"></param>
        /// <param name="isLightWeightBusinessModel"></param>
        /// <param name="eventFactory"></param>
        /// <param name="localClientId"></param>
        /// <param name="applicationId"></param>
        /// <param name="genServices"></param>
        /// <param name="serialisationFilePath"></param>
        /// <param name="shouldSerialisationBeCompressed"></param>
        /// <param name="serialisationBackupPath"></param>
        public void Initialise(ref IReferenceDataStore referenceDataStore,
            ref EventProcessorGroupManager processorGroupManager,
            Boolean isLightWeightBusinessModel,
            IEventPacketFactory eventFactory,
            ClientId localClientId,
            string applicationId,
            IGeneralServicesManager genServices,
            string serialisationFilePath,
            bool shouldSerialisationBeCompressed,
            string serialisationBackupPath)
        {
            MMTrace.TraceInformation("Beginning business object pool initialisation");
            try
            {
                // Passing DateTime.MaxValue to the fuller overload sets no upper time limit for
                // this start-up.
                Initialise(
                   System.DateTime.MaxValue, 
                   ref referenceDataStore, 
                   ref processorGroupManager, 
                   eventFactory, 
                   isLightWeightBusinessModel,
                   localClientId,
                   applicationId,
                   genServices,
                   serialisationFilePath,
                   shouldSerialisationBeCompressed,
                   serialisationBackupPath);
            }
            catch (Exception e)
            {
                MMTrace.TraceError(
                    "Exception thrown during BusinessObjectPool initialisation: " + e.Message);
                // The assert stops debug builds at the point of failure; the exception is still
                // rethrown afterwards.
                MMDebug.Assert(false);
                // Rethrowing with "throw e" resets the stack trace to this method. The message has
                // already been traced above.
                throw e;
            }
            MMTrace.TraceInformation("Finishing business object pool initialisation");
        }

        #endregion Events and Changes External to the Business Model
    }
}
