/*
 * Builds and holds the client-layer components and hands them out to callers. LoadAssemblies
 * discovers each component through a component factory, and the getters return those instances
 * only once the object is marked initialised. Callbacks from the communications manager track
 * whether the client is catching up with the event server: a request marks it as synchronising, a
 * completion collects the request tags and starts a 5-second timer, and the timer raises the
 * finished notification once the queues have drained. Historic-data methods register shifts with
 * the real-time business model before asking for the matching events. Dispose shuts the components
 * down in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.CommunicationsManager.Interfaces;
using Lanbedex.Dralelix.EventRoutingManager.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.ClientSubscriptionManager.Interfaces;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Interfaces;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Exceptions;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventStore.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.ClientDatabase;



namespace Lanbedex.Dralelix.ClientLayerObjectBuilder
{
    public partial class ClientLayerObjectBuilder : IClientLayerObjectBuilder, IDisposable
    {
        #region Member Variables

        bool m_isInitialised = false;
        IBusinessModelManager m_businessModelManagerInstance = null;
        IReferenceDataStore m_referenceDataStoreInstance = null;
        IEventRoutingManager m_eventRouterInstance = null;
        IClientSubscriptionManager m_subscriptionManagerInstance = null;
        IGeneralServicesManager m_generalServicesInstance = null;
        IEventStoreManager m_eventStoreManager =  null;
        ICommunicationsManager m_communicationsManager = null;
        IEventPacketFactory m_eventPacketFactory = null;
        IEventPacketFactoryInstanceManager m_eventPacketFactoryManager = null;
        /// <summary>
        /// Handed out by GetEventPlaybackController.
        /// </summary>
        IShiftPlaybackControl m_eventPlaybackController = null;
        /// <summary>
        /// Stopped by Dispose after the communications manager and before the event router.
        /// </summary>
        ClientLayerPolling m_clientLayerPolling;
        /// <summary>
        /// Set only after every Dispose step succeeds, so a Dispose that fails part way through can
        /// be run again.
        /// </summary>
        bool m_isDispose = false;
        bool m_isRunningInLightweightMode = false;
        /// <summary>
        /// Stored as given by RegisterRequiredReferenceGroups, including null.
        /// </summary>
        List<ReferenceGroupKeyPair> m_requiredReferenceGroups = null;
        /// <summary>
        /// Set true when a request for event-server events is announced and false when a completion
        /// arrives. IsClientSynchronisingWithEventServer also checks queue sizes after this flag is
        /// cleared.
        /// </summary>
        bool m_currentlySynchronisingWithEventServer;
        /// <summary>
        /// Stopped while a request is outstanding, then run with a 5-second period after a
        /// completion until the queues drain.
        /// </summary>
        System.Threading.Timer m_checkSynchronisationStateTimer;
        /// <summary>
        /// Request tags gathered from completions and not yet reported. The list also serves as its
        /// own lock, because completion callbacks and the timer thread both change it.
        /// </summary>
        List<string> m_pendingSynchronisationRequestTags;

        #endregion Member Variables

        #region Constructors/Destructors

        public ClientLayerObjectBuilder()
        {
            m_businessModelManagerInstance = null;

            m_requiredReferenceGroups = null;
        }

        /// <summary>
        /// The finalizer runs the same Dispose. Dispose suppresses finalization only when it
        /// succeeds, so a failed Dispose is retried here.
        /// </summary>
        ~ClientLayerObjectBuilder()
        {
            Dispose();
        }

        #endregion Constructors/Destructors

        #region Public Functions
        
        /// <summary>
        /// The list is stored as given, with no copy and no null check, so later changes by the
        /// caller are seen here.
        /// </summary>
        public void RegisterRequiredReferenceGroups(List<ReferenceGroupKeyPair> requiredReferenceGroups)
        {
            m_requiredReferenceGroups = requiredReferenceGroups;
        }

        public void Initialise(string applicationId,
                                string profileName,
                                bool isRunningInLightweightMode)
        {
            // Passes an empty equipment code when none is given.
            Initialise(applicationId, profileName, isRunningInLightweightMode, "");
        }

        public void Initialise(string applicationId,
                                string profileName,
                                bool isRunningInLightweightMode,
                                string equipmentCode)
        {
            // Passes true for the final flag of the full overload.
            Initialise(applicationId, profileName, isRunningInLightweightMode, equipmentCode, true);
        }

        /// <summary>
        /// A recovery model other than SIMPLE is traced and logged at Critical severity. Every
        /// exception, including one from the general services logger, is traced and swallowed, so
        /// start-up is never stopped here.
        /// </summary>
        private void VerifyDbRecoveryModel(string applicationId, bool setRMToSimple)
        {
            try
            {
                // A null property value makes ToUpper throw a NullReferenceException, which the
                // catch below traces.
                string databaseRecoveryModel = DatabaseConnection.GetDatabaseProperty("RECOVERY");
                if (databaseRecoveryModel.ToUpper() != "SIMPLE")
                {
                    string strMessage = "The client database's Recovery Model property is set to " + databaseRecoveryModel + ".This should be set to SIMPLE otherwise the database log file might grow indefinately.";
                    MMTrace.TraceError(strMessage, TraceCategory.Error);
                    m_generalServicesInstance.LogMessage("CLIENT_LAYER_OBECT_BUILDER",
                                                        ErrorConstants.ErrorSeverityLevel.Critical,
                                                        "MDU_0132", strMessage);
                }
                // The property is changed only when the caller asks for it. A failure while
                // setting it is caught and traced like any other error, after the Critical message
                // has already been logged.
                if (databaseRecoveryModel.ToUpper() != "SIMPLE")
                {
                    if (setRMToSimple)
                    {
                        DatabaseConnection.SetDatabaseProperty("RECOVERY", "SIMPLE");
                    }
                }
            }
            catch (Exception ee)
            {
                MMTrace.TraceError(ee.ToString(), TraceCategory.Exception);
            }
        }
        #region Communications Event Handlers
        private void m_communicationsManager_OnConnectionEstablished(ConnectionSubsystem connectionSubsystem)
        {
        }

        /// <summary>
        /// Forwards the message through the same path as locally raised status messages.
        /// </summary>
        private void m_communicationsManager_OnStatusMessage(string statusMessage)
        {
            ShowStatusMessage(statusMessage);
        }

        /// <summary>
        /// Each subscriber is started on its own with BeginInvoke, so the communications thread
        /// does not wait for a slow handler.
        /// </summary>
        private void m_communicationsManager_OnBatchEventProcessingProgressUpdate(long eventsProcessed, long totalEvents)
        {
            if (BatchEventProcessingProgressUpdate != null)
            {
                foreach (BatchEventUpdateProgressDelegate subscriber in BatchEventProcessingProgressUpdate.GetInvocationList())
                {
                    subscriber.BeginInvoke(eventsProcessed, totalEvents, null, null);
                }
            }
        }

        /// <summary>
        /// The new shift is passed on at once only when auto-start is on and the client is not
        /// catching up with the event server. Otherwise the synchronisation timer passes on the
        /// current shift once catch-up ends. Any exception is swallowed.
        /// </summary>
        private void ClientLayerObjectBuilder_OnCurrentShiftStarted(Shift shift)
        {
            try
            {
                if (m_autoStartNewShift && !this.IsClientSynchronisingWithEventServer())
                {
                    MMTrace.TraceInformation("ClientLayerObjectBuilder_OnCurrentShiftStarted: Calling m_communicationsManager.SetCurrentShift for the shift " + shift.ToString(), TraceCategory.Exception);
                    m_communicationsManager.SetCurrentShift(shift);
                }
            }
            catch (System.Exception)
            {
            }
        }
        #endregion

        private object lockobj = new object();
        /// <summary>
        /// Takes a lock and checks the disposed flag, so a second or concurrent call does nothing.
        /// Teardown order: close the business model, stop and dispose communications, stop polling,
        /// then dispose the event router. An exception at any step skips the remaining steps and
        /// leaves the object not disposed.
        /// </summary>
        public void Dispose()
        {
            lock (lockobj)
            {
                if (m_isDispose)
                {
                    return;
                }

                try
                {
                    if (m_businessModelManagerInstance != null)
                    {
                        m_businessModelManagerInstance.CloseDownBusinessModel();
                        MMTrace.TraceInformation("~ClientLayerObjectBuilder : Disposing BusinessModelManager");
                    }

                    if (m_communicationsManager != null)
                    {
                        MMTrace.TraceInformation("~ClientLayerObjectBuilder : Disconnecting from communication subsystems");
                        m_communicationsManager.Stop();
                        m_communicationsManager.Dispose();
                        MMTrace.TraceInformation("~ClientLayerObjectBuilder : Disposing CommunicationsManager");
                    }

                    if (m_clientLayerPolling != null)
                    {
                        m_clientLayerPolling.Stop();
                    }

                    if (m_eventRouterInstance != null)
                    {
                        m_eventRouterInstance.Dispose();
                    }

                    m_isDispose = true;
                    GC.SuppressFinalize(this);
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion Public Functions

        #region Private Functions

        /// <summary>
        /// The delegate is read twice, so a subscriber removed on another thread between the check
        /// and the call can still be invoked or cause a null call.
        /// </summary>
        private void ShowStatusMessage(string statusMessage)
        {
            if (StatusMessage != null)
            {
                StatusMessage(statusMessage);
            }
        }

        /// <summary>
        /// Guards every component getter until m_isInitialised is set.
        /// </summary>
        private void CheckObjectInitialised()
        {
            if (!m_isInitialised)
            {
                throw new ClientDataComponentBuilderException("ClientDataComponentBuilder not initialised");
            }
        }

        #endregion Private Functions

        #region IClientLayerObjectBuilder Implementation
        
        /// <summary>
        /// Returns true while a request is outstanding. After that, it returns true while the
        /// router's server queue and the real-time model's pending events add up to at least 2. For
        /// example, queue 1 and pending 0 gives 1, so false; queue 1 and pending 1 gives 2, so
        /// true. Any exception, such as a component that has not been loaded, is traced and
        /// reported as false.
        /// </summary>
        public bool IsClientSynchronisingWithEventServer()
        {
            try
            {
                if (m_currentlySynchronisingWithEventServer)
                {
                    return true;
                }
                Int64 eventRouterQueueSize = (m_eventRouterInstance.GetEventRouterServerQueueSize()) + m_businessModelManagerInstance.GetRealTimeBusinessModel().GetTotalPendingEventsCount();

                MMTrace.TraceInformation("ClientLayerBuilder.IsClientSynchronisingWithEventServer Queue size " + eventRouterQueueSize);

                if (eventRouterQueueSize >= 2)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ee)
            {
                MMTrace.TraceError(ee.ToString(), TraceCategory.Exception);
                return false;
            }
        }

        /// <summary>
        /// Like every getter below, this throws ClientDataComponentBuilderException until the
        /// object is initialised, and otherwise returns the stored instance, which may be null.
        /// </summary>
        public IBusinessModelManager GetBusinessModelManagerInstance()
        {
            CheckObjectInitialised();
            return m_businessModelManagerInstance;
        }

        public IReferenceDataReader GetReferenceDataReaderInstance()
        {
            CheckObjectInitialised();
            // The reference data store is returned through its reader interface.
            return m_referenceDataStoreInstance;
        }

        public IEventPacketFactory GetEventFactoryInstance()
        {
            CheckObjectInitialised();
            return m_eventPacketFactory;
        }

        public IEventRoutingManager GetEventRoutingManagerInstance()
        {
            CheckObjectInitialised();
            return m_eventRouterInstance;
        }

        public IGeneralServicesManager GetGeneralServicesManagerInstance()
        {
            CheckObjectInitialised();
            return m_generalServicesInstance;
        }

        public ICommunications GetCommunicationsManagerInstance()
        {
            CheckObjectInitialised();
            // The communications manager is returned through the narrower ICommunications
            // interface.
            return m_communicationsManager;
        }

        public IShiftPlaybackControl GetEventPlaybackController()
        {
            CheckObjectInitialised();
            return m_eventPlaybackController;
        }

        public IClientSubscriptionManager GetSubscriptionManager()
        {
            CheckObjectInitialised();
            return m_subscriptionManagerInstance;
        }

        /// <summary>
        /// Each subscriber is started asynchronously with the batch flag and both event counts, so
        /// the caller does not wait for any handler.
        /// </summary>
        private void OnSetEventBatchModeHandler(bool begin, Int64 numEventsToCome, Int64 numEventsInThisBatch)
        {
            if (SetEventBatchMode != null)
            {
                foreach (SetEventBatchModeDelegate subscriber in SetEventBatchMode.GetInvocationList())
                {
                    subscriber.BeginInvoke(begin, numEventsToCome, numEventsInThisBatch, null, null);
                }
            }
        }

        private ClientId GetClientIdFromServer()
        {
            return null;
        }

        private bool m_autoStartNewShift = true;
        /// <summary>
        /// Read by ClientLayerObjectBuilder_OnCurrentShiftStarted. Defaults to true.
        /// </summary>
        public bool AutoStartNewShift
        {
            get
            {
                return m_autoStartNewShift;
            }
            set
            {
                this.m_autoStartNewShift = value;
            }
        }

        /// <summary>
        /// Loads the component assemblies, creates the business model manager directly, then asks
        /// the factory for seven interfaces in a fixed order. The first one missing throws
        /// ClientComponentInterfaceMissingException and stops the lookup, while fields assigned
        /// before it stay set.
        /// </summary>
        private void LoadAssemblies()
        {
            // Reused as the out slot for every CreateInterface call. Each cast reads the instance
            // produced by the lookup just before it.
            IPackageInterface generalInterface = null;

            ClientComponentFactoryController clientComponentFactoryController = new ClientComponentFactoryController();
            clientComponentFactoryController.LoadAssemblies();

            m_businessModelManagerInstance = new BusinessModelManager();

            // reference data store - discover
            if (!clientComponentFactoryController.CreateInterface("Lanbedex.Dralelix.ReferenceDataStore.Interfaces.IReferenceDataStore",
                ref generalInterface))
            {
                throw new ClientComponentInterfaceMissingException("Lanbedex.Dralelix.ReferenceDataStore.Interfaces.IReferenceDataStore");
            }
            m_referenceDataStoreInstance = (IReferenceDataStore)generalInterface;

            // communications manager
            if (!clientComponentFactoryController.CreateInterface("Lanbedex.Dralelix.ConnectionManager.Interfaces.IConnectionManager", ref generalInterface))
            {
                throw new ClientComponentInterfaceMissingException("Lanbedex.Dralelix.ConnectionManager.Interfaces.IConnectionManager");
            }
            // Looked up under the connection-manager interface name but cast to
            // ICommunicationsManager. An object that does not implement it causes an
            // InvalidCastException here.
            m_communicationsManager = (ICommunicationsManager)generalInterface;

            // event routing manager
            if (!clientComponentFactoryController.CreateInterface("Lanbedex.Dralelix.EventRoutingManager.Interfaces.IEventRoutingManager", ref generalInterface))
            {
                throw new ClientComponentInterfaceMissingException("Lanbedex.Dralelix.EventRoutingManager.Interfaces.IEventRoutingManager");
            }
            m_eventRouterInstance = (IEventRoutingManager)generalInterface;

            // client subscritption manager
            if (!clientComponentFactoryController.CreateInterface("Lanbedex.Dralelix.ClientSubscriptionManager.Interfaces.IClientSubscriptionManager", ref generalInterface))
            {
                throw new ClientComponentInterfaceMissingException("Lanbedex.Dralelix.ClientSubscriptionManager.Interfaces.IClientSubscriptionManager");
            }
            m_subscriptionManagerInstance = (IClientSubscriptionManager)generalInterface;

            // General services manager
            if (!clientComponentFactoryController.CreateInterface("Lanbedex.Dralelix.GeneralServices.Interfaces.IGeneralServicesManager", ref generalInterface))
            {
                throw new ClientComponentInterfaceMissingException("Lanbedex.Dralelix.GeneralServices.Interfaces.IGeneralServicesManager");
            }
            m_generalServicesInstance = (IGeneralServicesManager)generalInterface;

            // Event store manager
            if (!clientComponentFactoryController.CreateInterface("Lanbedex.Dralelix.EventStore.Interfaces.IEventStoreManager", ref generalInterface))
            {
                throw new ClientComponentInterfaceMissingException("Lanbedex.Dralelix.EventStore.Interfaces.IEventStoreManager");
            }
            m_eventStoreManager = (IEventStoreManager)generalInterface;

            // Event packet factory instance manager
            if (!clientComponentFactoryController.CreateInterface("Lanbedex.Dralelix.EventPacketFactory.Interfaces.IEventPacketFactoryInstanceManager", ref generalInterface))
            {
                throw new ClientComponentInterfaceMissingException("Lanbedex.Dralelix.EventPacketFactory.Interfaces.IEventPacketFactoryInstanceManager");
            }
            m_eventPacketFactoryManager = (IEventPacketFactoryInstanceManager)generalInterface;
        }

        /// <summary>
        /// Returns at once when nobody is subscribed, so the flag is not set. Only the first
        /// request of a catch-up is announced. Later requests made while the flag is true raise
        /// nothing, and their tags are reported only if they come back in a completion.
        /// </summary>
        private void m_communicationsManager_OnGetEventServerEventsRequestSent(string requestTag)
        {
            if (SynchronisationStateChanged == null)
            {
                return;
            }

            if (!m_currentlySynchronisingWithEventServer)
            {
                MMTrace.TraceInformation("ClientLayerObjectBuilder.OnGetEventServerEventsRequestSent: Stopping SynchronisationStateTimer!", TraceCategory.General);

                // Stops the timer so that a check still pending cannot report the end of
                // synchronisation while this new request is outstanding.
                m_checkSynchronisationStateTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);

                m_currentlySynchronisingWithEventServer = true;

                List<string> tags = null;
                
                tags = new List<string>();
                tags.Add(requestTag);

                foreach (SyncStateChangedDelegate subscriber in SynchronisationStateChanged.GetInvocationList())
                {
                    subscriber.BeginInvoke(true, tags, null, null);
                }
            }
        }
        
        /// <summary>
        /// Gathers the completed tags without duplicates, then clears the flag and starts the
        /// timer. The 5000 ms due time and period give the queues time to drain before the first
        /// check. With no subscribers, the tags are still kept but the flag stays true and the
        /// timer is not started.
        /// </summary>
        private void m_communicationsManager_OnGetEventServerEventsComplete(List<string> requestTags)
        {
            try
            {
                string tagsString = "";
                if (requestTags != null)
                {
                    foreach (string s in requestTags)
                    {
                        tagsString += s + ", ";
                    }
                }
                MMTrace.TraceInformation("ClientLayerObjectBuilder.OnGetEventServerEventsComplete called: Request tags are: " + tagsString, TraceCategory.General);

                // Another thread may be snapshotting and clearing this list at the same moment.
                lock (m_pendingSynchronisationRequestTags)
                {
                    if (requestTags != null)
                    {
                        foreach (String t in requestTags)
                        {
                            if (!m_pendingSynchronisationRequestTags.Contains(t))
                            {
                                m_pendingSynchronisationRequestTags.Add(t);
                            }
                        }
                    }
                }

                if (SynchronisationStateChanged == null)
                {
                    MMTrace.TraceError("ClientLayerObjectBuilder.OnGetEventServerEventsComplete: OnEventServerSynchronisationStateChanged not wired up!", TraceCategory.General);
                    return;
                }

                m_currentlySynchronisingWithEventServer = false;

                MMTrace.TraceInformation("ClientLayerObjectBuilder: Starting SynchronisationStateTimer", TraceCategory.General);
                m_checkSynchronisationStateTimer.Change(5000, 5000);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(ex.ToString(), TraceCategory.Exception);
            }
        }

        /// <summary>
        /// Used with TryEnter so that a tick arriving while the previous one is still running is
        /// dropped and not queued.
        /// </summary>
        private object m_syncTimerLock = new object();
        /// <summary>
        /// Each tick stops the timer once the client is no longer synchronising. It then reports
        /// every pending tag with the flag false and pushes the model's current shift to the
        /// communications manager. While queues are still busy, the timer keeps running and checks
        /// again on the next period.
        /// </summary>
        private void OnSynchronisationStateTimerFired(object state)
        {
            if (System.Threading.Monitor.TryEnter(m_syncTimerLock))
            {
                try
                {
                    MMTrace.TraceInformation("OnSynchronisationStateTimerFired fired.");
                    if (SynchronisationStateChanged == null)
                    {
                        return;
                    }

                    if (!IsClientSynchronisingWithEventServer())
                    {
                        MMTrace.TraceInformation("ClientLayerObjectBuilder.OnSynchronisationStateTimerFired: Stoping the SynchronisationStateTimer!", TraceCategory.General);
                        m_checkSynchronisationStateTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);

                        List<string> tags = null;

                        lock (m_pendingSynchronisationRequestTags)
                        {
                            // The tags are copied and cleared under the lock, so tags added after
                            // this point are kept for the next report.
                            tags = new List<string>(m_pendingSynchronisationRequestTags);
                            m_pendingSynchronisationRequestTags.Clear();
                        }

                        string tagsString = "";
                        if (tags != null)
                        {
                            foreach (string s in tags)
                            {
                                tagsString += s + ", ";
                            }
                        }

                        MMTrace.TraceInformation("ClientLayerObjectBuilder.OnSynchronisationStateTimerFired: Raising OnEventServerSynchronisationStateChanged. Flag is false, tags are " + tagsString, TraceCategory.General);

                        foreach (SyncStateChangedDelegate subscriber in SynchronisationStateChanged.GetInvocationList())
                        {
                            subscriber.BeginInvoke(false, tags, null, null);
                        }

                        {
                            // Runs after the end-of-synchronisation notification. This pushes any
                            // shift that was skipped while OnCurrentShiftStarted was suppressed.
                            IBusinessModelReader reader = m_businessModelManagerInstance.GetRealTimeBusinessModel();

                            if (reader != null)
                            {
                                Shift currentShift;
                                reader.GetCurrentShift(out currentShift);

                                MMTrace.TraceInformation("ClientLayerObjectBuilder.OnSynchronisationStateTimerFired: Queried current shift. Current shift is " + (currentShift == null ? "null" : currentShift.ShiftDescription), TraceCategory.General);

                                if (currentShift != null)
                                {
                                    m_communicationsManager.SetCurrentShift(currentShift);
                                }
                            }
                        }
                    }
                    else
                    {
                        MMTrace.TraceInformation("ClientLayerObjectBuilder.OnSynchronisationStateTimerFired: IsClientSynchronisingWithEventServer has returned true.");
                    }
                }
                catch (Exception ex)
                {
                    MMTrace.TraceError(ex.ToString(), TraceCategory.Exception);
                }
                finally
                {
                    // Runs only when TryEnter succeeded, so the monitor is released exactly once
                    // per acquired tick, including after an early return or an exception.
                    System.Threading.Monitor.Exit(m_syncTimerLock);
                }
            }
        }

        /// <summary>
        /// The shift is registered with the real-time model before its events are requested, so the
        /// model knows the shift when the events arrive. The request tag comes back through
        /// OnGetEventServerEventsComplete. Errors are traced and rethrown.
        /// </summary>
        public void LoadHistoricData(Shift shift, string requestTag, bool raiseNotifications)
        {
            try
            {
                IBusinessModel businessModel = m_businessModelManagerInstance.GetRealTimeBusinessModel();

                businessModel.RegisterShift(shift, raiseNotifications);

                m_communicationsManager.GetEventServerEvents(requestTag,
                                                            EventRequestType.REALTIME,
                                                            shift.ShiftStartDateTime,
                                                            shift.ShiftEndDateTime,
                                                            true,
                                                            null);
            }
            catch(Exception ex)
            {
                MMTrace.TraceError("Error loading shift data: " + ex.ToString());
                throw;
            }
        }

        public void LoadHistoricData(DateTime startTime, DateTime endTime, string requestTag)
        {
            LoadHistoricData(startTime, endTime, null, requestTag);
        }

        /// <summary>
        /// A null code list sends a null item set. A non-null list builds one item per code, each
        /// for all categories and all event types, keyed by the code in the EQUIPMENT reference
        /// group. An empty list gives an empty set, and repeated codes give repeated items.
        /// </summary>
        public void LoadHistoricData(DateTime startTime, DateTime endTime, List<String> equipmentCodes, string requestTag)
        {
            try
            {
                ClientSubscribedItemSet subSet = null;
                if (equipmentCodes != null)
                {
                    ClientId clientId = m_generalServicesInstance.GetClientId();
                    subSet = new ClientSubscribedItemSet();

                    ClientSubscribedItem item = null;
                    foreach (String s in equipmentCodes)
                    {
                        item = new ClientSubscribedItem();
                        item.ClientRequestId = new ClientRequestId(clientId);
                        item.EventCategory = new EventCategory(EventCategoryCode.ALL);
                        item.EventType = new EventType(EventTypeCode.ALL_EVENTS);

                        item.PrimaryToken = s;
                        item.PrimaryTokenReferenceGroup = "EQUIPMENT";

                        subSet.Add(item);
                    }
                }
                IBusinessModel businessModel = m_businessModelManagerInstance.GetRealTimeBusinessModel();

                // Registers every shift in the range before requesting the events for that range.
                businessModel.RegisterShifts(startTime, endTime);

                m_communicationsManager.GetEventServerEvents(requestTag,
                                                            EventRequestType.REALTIME,
                                                            startTime,
                                                            endTime,
                                                            true,
                                                            subSet);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Error loading shift data: " + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Only removes the shift from the real-time model. No request is sent to the event server.
        /// Errors are traced and rethrown.
        /// </summary>
        public void UnloadHistoricData(Shift shift)
        {
            try
            {
                IBusinessModel businessModel = m_businessModelManagerInstance.GetRealTimeBusinessModel();

                businessModel.DeregisterShift(shift);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Error unloading shift data: " + ex.ToString());
                throw;
            }
        }

        #endregion IClientLayerObjectBuilder Implementation

        #region Events

        #region Member Variables
        /// <summary>
        /// Backing delegates, read directly by the handlers that raise these events.
        /// </summary>
        BatchEventUpdateProgressDelegate BatchEventProcessingProgressUpdate;
        SetEventBatchModeDelegate SetEventBatchMode;
        #endregion Member Variables
        public event BatchEventUpdateProgressDelegate OnBatchEventProcessingProgressUpdate
        {
            // Synchronized add and remove lock the instance, so concurrent subscribers cannot lose
            // each other's changes.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                BatchEventProcessingProgressUpdate += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                BatchEventProcessingProgressUpdate -= value;
            }
        }
        // Fired when the client enters "batch event mode", i.e., when events
        // are being received from the event server en masse.
        public event SetEventBatchModeDelegate OnSetBatchEventMode
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                SetEventBatchMode += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                SetEventBatchMode -= value;
            }
        }
        // Notification of general status message
        StatusMessageDelegate StatusMessage;
        public event StatusMessageDelegate OnStatusMessage
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                StatusMessage += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                StatusMessage -= value;
            }
        }

        /// <summary>
        /// Read by the synchronisation handlers. With no subscriber, the request and timer paths
        /// return early.
        /// </summary>
        SyncStateChangedDelegate SynchronisationStateChanged;
        public event SyncStateChangedDelegate OnEventServerSynchronisationStateChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                SynchronisationStateChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                SynchronisationStateChanged -= value;
            }
        }

        #endregion Events
    }
}
