/*
 * Gathers four server connection managers (event server, general services, reference data,
 * business model) behind one object and re-raises their notifications through its own events.
 * Initialise must run first, because it stores the application type and general services manager
 * that each Enable method passes to the manager it creates. Then the Enable methods, SetClientId
 * and Start follow. Members that reach a manager through its field or through GetConnectManager
 * need the matching Enable call first, since a manager that was never enabled is null.
 * OnPollingTasks is meant to be called repeatedly and limits each manager's own polling to a fixed
 * interval, and Dispose disposes every manager that exists.
 */
using System;
using System.Reflection;
using Lanbedex.Dralelix.CommunicationsManager.Interfaces;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.ClientSubscriptionManager.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.EventStore.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.CommunicationsManager
{
    /// <summary>
    ///
    /// CommunicationsManager
    ///
    /// Implements the CommunicationsManager methods by stringing together commands and calls
    /// to send and receive data over the various communications links
    ///
    internal class CommunicationsManager : ICommunicationsManager, ICommunications, IPackageInterface, IDisposable
    {
        /// <summary>
        /// Each manager stays null until its Enable method runs. Start, Stop, SetClientId, Dispose
        /// and OnPollingTasks skip null managers, but the pass-through members and
        /// GetConnectManager callers do not.
        /// </summary>
        private EventServerConnectionManager m_EventServerConnectionMananger;
        private GeneralServicesConnectionManager m_GeneralServicesConnectionManager;
        private ReferenceDataServerConnectionManger m_referenceGroupConnectionManager;
        private BusinessModelConnectionManager m_BusinessModelConnectionManager;

        /// <summary>
        /// Stored by Initialise and handed to the general services and reference data managers when
        /// they are built, so Initialise must come before those Enable calls.
        /// </summary>
        private string m_applicationType;

        /// <summary>
        /// Set only at the end of a Dispose that finished without an exception. Any later call to
        /// Dispose, including the finalizer's, then returns at once.
        /// </summary>
        private bool m_bIsDisposed;
        /// <summary>
        /// Comes from Initialise. SubscribeToAllEvents reads the client id from it, WriteErrorToLog
        /// logs through it, and it is passed to every connection and request manager.
        /// </summary>
        private IGeneralServicesManager m_generalServicesManager;

        /// <summary>
        /// Backing delegates for the public events below. Each private handler tests its delegate
        /// for null before invoking it, so a notification with no subscribers is dropped.
        /// </summary>
        private ConnectionStateDelegate m_connectionEstablished;
        private ConnectionStateDelegate m_connectionLost;
        private EventPacketDelegate m_incomingEventPacket;
        private EventPacketSetDelegate m_incomingPacketSetBatch;
        private GetPrivateEventsResultDelegate m_incomingEventPacketPrivate;
        private SetEventBatchModeDelegate m_incomingBatchMode;
        private BatchEventUpdateProgressDelegate m_batchProgresUpdate;
        private OnGetEventServerEventsRequestSentDelegate m_onGetEventServerEventsRequestSentEvent;
        private OnGetEventServerEventsCompleteDelegate m_OnGetEventServerEventsCompleteEvent;
        private StatusMessageDelegate m_statusMessage;
        /// <summary>
        /// Minimum gaps between polls in OnPollingTasks: 60 seconds for the reference data and
        /// event servers, 20 seconds for the business model server.
        /// </summary>
        private TimeSpan m_referenceDataServerPollEveryLoop = TimeSpan.FromSeconds(60);
        private TimeSpan m_eventServerPollEveryLoop = TimeSpan.FromSeconds(60);
        private TimeSpan m_businessServerPollEveryLoop = TimeSpan.FromSeconds(20);
        /// <summary>
        /// Time of each manager's last poll. Starting at DateTime.MinValue makes the first
        /// OnPollingTasks call poll every enabled manager straight away.
        /// </summary>
        private DateTime m_referenceDataServerPoll = DateTime.MinValue;
        private DateTime m_eventServerPoll = DateTime.MinValue;
        private DateTime m_businessServerPoll = DateTime.MinValue;

        /// <summary>
        /// These three properties go straight to the event server manager, so they throw
        /// NullReferenceException until EnableEventCommunications has run.
        /// </summary>
        public bool IsInSynchMode { get { return m_EventServerConnectionMananger.IsInSynchMode; } }
        public bool EventServerAutoSynchMode { set { m_EventServerConnectionMananger.AutoSynchMode = value; } }
        public EventRequestType EventServerEventRequestType { set { m_EventServerConnectionMananger.EventRequestType = value; } }

        /// <summary>
        /// The add and remove accessors of every event are marked Synchronized, which locks the
        /// instance while they run. Concurrent subscribe and unsubscribe calls on the same delegate
        /// therefore cannot overwrite each other's changes.
        /// </summary>
        public event ConnectionStateDelegate OnConnectionEstablished
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_connectionEstablished += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_connectionEstablished -= value;
            }

        }
        public event ConnectionStateDelegate OnConnectionLost
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_connectionLost += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_connectionLost -= value;
            }

        }
        public event EventPacketDelegate OnIncomingEventPacket
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_incomingEventPacket += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_incomingEventPacket -= value;
            }

        }
        public event EventPacketSetDelegate OnIncomingPacketSetBatch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_incomingPacketSetBatch += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_incomingPacketSetBatch -= value;
            }

        }
        public event GetPrivateEventsResultDelegate OnPrivateIncomingPacketSetBatch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_incomingEventPacketPrivate += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_incomingEventPacketPrivate -= value;
            }

        }
        public event SetEventBatchModeDelegate OnSetEventBatchMode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_incomingBatchMode += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_incomingBatchMode -= value;
            }

        }
        public event BatchEventUpdateProgressDelegate OnBatchEventProcessingProgressUpdate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_batchProgresUpdate += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_batchProgresUpdate -= value;
            }

        }
        public event OnGetEventServerEventsRequestSentDelegate OnGetEventServerEventsRequestSent
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_onGetEventServerEventsRequestSentEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_onGetEventServerEventsRequestSentEvent -= value;
            }

        }
        public event OnGetEventServerEventsCompleteDelegate OnGetEventServerEventsComplete
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_OnGetEventServerEventsCompleteEvent += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_OnGetEventServerEventsCompleteEvent -= value;
            }

        }
        public event StatusMessageDelegate OnStatusMessage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_statusMessage += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_statusMessage -= value;
            }

        }

        /// <summary>
        /// Sends a subscription request for all event categories, carrying the current client id.
        /// If the event server is not connected it returns without sending anything, and nothing
        /// is queued for later. It needs EnableEventCommunications to have run first,
        /// because IsConnected goes through the event server manager.
        /// </summary>
        public void SubscribeToAllEvents()
        {

            if (!IsConnected(ConnectionSubsystem.Events))
            {
                return;
            }

            // The packet holds the client id from the general services manager, wrapped as a
            // ClientRequestId, followed by the ALL category code.
            EventServerTransportPacket transportPacket;

            // The process layout, target item and entity item categories are in no category
            // list; one request for all categories stands for them.
            transportPacket = new EventServerTransportPacket(EventServerTransportPacket.MessageType.SubscribeClient, new object[] { new ClientRequestId(m_generalServicesManager.GetClientId()), new EventCategory(EventCategoryCode.ALL) });
            m_EventServerConnectionMananger.SendTransportPacketNow(transportPacket);
        }


        /// <summary>
        ///
        /// CommunicationsManager class constructor
        ///
        public CommunicationsManager()
        {
            // Nothing is set up here. The instance does nothing useful until Initialise and at
            // least one Enable method have run.
            MMTrace.TraceInformation(@"Constructing CommunicationsManager instance");
        }

        ///
        /// CommunicationsManager class destructor
        /// In case the Dispose() method was not called for any reason
        ///
        ~CommunicationsManager()
        {
            MMTrace.TraceWarning(@"CommunicationsManager destructor called. Have you forgotton to call Dispose()?");
            // This runs only when Dispose never completed, because a completed Dispose calls
            // GC.SuppressFinalize. The managers are then disposed on the finalizer thread.
            Dispose();
        }

        /// <summary>
        /// Initialse the class
        /// </summary>
        public void Initialise(string applicationType, IGeneralServicesManager generalServices)
        {
            MMTrace.TraceInformation(@"Entering CommunicationsManager.Initialise");

            try
            {
                // Both values are only stored here and no manager is created. A manager enabled
                // before this call keeps the values it was given at that time.
                m_applicationType = applicationType;
                m_generalServicesManager = generalServices;
            }
            catch (Exception ee)
            {
                MMTrace.TraceError(@"Error initialising communications manager: " + ee.ToString());
                throw ee;
            }

        }
        /// <summary>
        /// Dispose of the class objects before it is destructed
        /// </summary>
        public void Dispose()
        {
            if (m_bIsDisposed) return;

            try
            {
                // Managers are disposed in the order event server, general services, reference
                // data, business model. A manager that was never enabled is null and is skipped.
                if (m_EventServerConnectionMananger != null)
                {
                    m_EventServerConnectionMananger.Dispose();
                }

                if (m_GeneralServicesConnectionManager != null)
                {
                    m_GeneralServicesConnectionManager.Dispose();
                }

                if (m_referenceGroupConnectionManager != null)
                {
                    m_referenceGroupConnectionManager.Dispose();
                }

                if (m_BusinessModelConnectionManager != null)
                {
                    m_BusinessModelConnectionManager.Dispose();
                }

                // SuppressFinalize and the disposed flag are reached only when every Dispose above
                // succeeded. If one throws, the catch below swallows the exception and the flag
                // stays false, so a later Dispose or the finalizer starts again with the first
                // manager.
                GC.SuppressFinalize(this);

                m_bIsDisposed = true;

            }
            catch (Exception)
            {
                // ignored
            }


        }

        /// <summary>
        /// Initialise the event server
        /// </summary>
        public void EnableEventCommunications(IEventStoreManager eventStore,
                                              IClientSubscriptionManager subscriptionStore,
                                              GetExistingEventsDelegate getExistingEvents,
                                              GetExistingEventsDelegate getEventRouterEvents,
                                              GetExistingEventsForSyncDelegate getExistingEventsForSync,
                                              GetExistingEventsForSyncDelegate getEventRouterEventsForSync,
                                              bool autoSynch)
        {
            // The event server manager is built only once and reused afterwards. The handler
            // subscriptions below, however, run on every call, so a second call attaches each
            // handler again and every notification then reaches subscribers twice.
            if (m_EventServerConnectionMananger == null)
            {
                m_EventServerConnectionMananger = new EventServerConnectionManager(m_generalServicesManager,
                                                                                    getExistingEvents,
                                                                                    getEventRouterEvents,
                                                                                    getExistingEventsForSync,
                                                                                    getEventRouterEventsForSync);
            }

            // autoSynch and both stores are applied on every call, including when the manager is
            // reused.
            m_EventServerConnectionMananger.AutoSynchMode = autoSynch;
            m_EventServerConnectionMananger.ConnectEventStoreManager(eventStore);
            m_EventServerConnectionMananger.ConnectSubscriptionStoreManager(subscriptionStore);
            // Each manager notification goes to a private handler further down, which re-raises it
            // on this class's matching public event.
            m_EventServerConnectionMananger.OnIncomingPacket += new EventPacketDelegate(OnIncomingEventPacketHandler);
            m_EventServerConnectionMananger.OnIncomingPacketSetBatch += new EventPacketSetDelegate(OnIncomingEventPacketBatchHandler);
            m_EventServerConnectionMananger.OnPrivateIncomingPacketSetBatch += m_EventServerConnectionMananger_OnPrivateIncomingPacketSetBatch;
            m_EventServerConnectionMananger.OnBatchEventProcessingProgressUpdate += new BatchEventUpdateProgressDelegate(m_EventServerConnectionMananger_OnBatchEventProcessingProgressUpdate);
            m_EventServerConnectionMananger.OnDisconnected += new EventVoidDelegate(OnEventServerDisconnected);
            m_EventServerConnectionMananger.OnConnect += new EventVoidDelegate(OnEventServerConnected);
            m_EventServerConnectionMananger.OnWriteErrorToLog += new OnErrorLogDelegate(WriteErrorToLog);
            m_EventServerConnectionMananger.OnSetBatchEventMode += new SetEventBatchModeDelegate(OnSetBatchEventModeHandler);
            m_EventServerConnectionMananger.OnGetEventServerEventsRequestSent +=
                new OnGetEventServerEventsRequestSentDelegate(m_EventServerConnectionMananger_OnGetEventServerEventsRequestSent);
            m_EventServerConnectionMananger.OnGetEventServerEventsComplete +=
                new OnGetEventServerEventsCompleteDelegate(m_EventServerConnectionMananger_OnGetEventServerEventsComplete);
        }

        /// <summary>
        /// Passes the tag straight to subscribers, or does nothing if there are none. The next two
        /// handlers work the same way.
        /// </summary>
        void m_EventServerConnectionMananger_OnGetEventServerEventsRequestSent(string requestTag)
        {
            if (m_onGetEventServerEventsRequestSentEvent != null)
                m_onGetEventServerEventsRequestSentEvent(requestTag);
        }

        void m_EventServerConnectionMananger_OnGetEventServerEventsComplete(List<string> requestTags)
        {
            if (m_OnGetEventServerEventsCompleteEvent != null)
                m_OnGetEventServerEventsCompleteEvent(requestTags);
        }


        /// <summary>
        /// Both counts are forwarded unchanged, for example 250 of 1000. No ratio is worked out
        /// here.
        /// </summary>
        void m_EventServerConnectionMananger_OnBatchEventProcessingProgressUpdate(long eventsProcessed, long totalEvents)
        {
            if (m_batchProgresUpdate != null)
                m_batchProgresUpdate(eventsProcessed, totalEvents);
        }



        /// <summary>
        /// Throws NullReferenceException if EnableEventCommunications has not run.
        /// </summary>
        public void SetCurrentShift(Shift shift)
        {
            m_EventServerConnectionMananger.SetCurrentShift(shift);
        }


        /// <summary>
        /// Initialise the general services server
        /// </summary>
        public void EnableGeneralServicesCommunications()
        {
            try
            {
                // Unlike the event server manager, a new general services manager is built on
                // every call and replaces the field. The previous instance is not disposed here.
                m_GeneralServicesConnectionManager = new GeneralServicesConnectionManager(m_generalServicesManager, m_applicationType);

                m_GeneralServicesConnectionManager.OnDisconnected += new EventVoidDelegate(OnGeneralServicesServerDisconnected);
                m_GeneralServicesConnectionManager.OnConnect += new EventVoidDelegate(OnGeneralServicesServerConnected);
                m_GeneralServicesConnectionManager.OnWriteErrorToLog += new OnErrorLogDelegate(WriteErrorToLog);
            }
            catch (Exception ee)
            {
                // Errors are traced and rethrown. If the constructor throws, the field keeps its
                // previous value. If a subscription throws, the field already holds the new
                // manager.
                MMTrace.TraceError(@"Error in CommunicationsManager.EnableGeneralServicesCommunications: " + ee.ToString());
                throw ee;
            }
        }

        /// <summary>
        /// Initialse the reference data server
        /// </summary>
        public void EnableReferenceDataCommunications(IReferenceDataStore referenceDataStoreManager)
        {
            try
            {
                // The store given here is the one this connection manager holds.
                // UpdateReferenceDataStore instead takes its own store argument for each request.
                m_referenceGroupConnectionManager = new ReferenceDataServerConnectionManger(referenceDataStoreManager, m_generalServicesManager, m_applicationType);

                m_referenceGroupConnectionManager.OnDisconnected += new EventVoidDelegate(OnReferenceDataServerDisconnected);
                m_referenceGroupConnectionManager.OnConnect += new EventVoidDelegate(OnReferenceDataServerConnected);
                m_referenceGroupConnectionManager.OnWriteErrorToLog += new OnErrorLogDelegate(WriteErrorToLog);
            }
            catch (Exception ee)
            { 
                MMTrace.TraceError(@"Error in CommunicationsManager.EnableReferenceDataCommunications: " + ee.ToString());
                throw ee;
            }
        }

        public void EnableBusinessModelServerCommunications(IBusinessModel businessModel)
        {
            try
            {
                // No error-log handler is attached to this manager, unlike the other three, and it
                // is rebuilt on every call.
                m_BusinessModelConnectionManager = new BusinessModelConnectionManager(m_generalServicesManager, businessModel);
                m_BusinessModelConnectionManager.OnConnect += new EventVoidDelegate(OnBusinessModelServerConnected);
                m_BusinessModelConnectionManager.OnDisconnected += new EventVoidDelegate(OnBusinessModelServerDisconnected);
            }
            catch (Exception ee)
            {
                MMTrace.TraceError(@"Error in CommunicationsManager.EnableBusinessModelServerCommunications: " + ee.ToString());
                throw ee;
            }

        }

        /// <summary>
        /// Set the client id
        /// </summary>
        /// <param name="clientId">ClientId</param>
        public void SetClientId(ClientId clientId)
        {
            // A null id throws before any manager is updated. Otherwise the id reaches only the
            // managers enabled so far, so managers enabled later do not receive it.
            if (clientId == null) throw new NoClientIdException();

            if (m_EventServerConnectionMananger != null)
            {
                m_EventServerConnectionMananger.SetClientId(clientId);
            }

            if (m_GeneralServicesConnectionManager != null)
            {
                m_GeneralServicesConnectionManager.SetClientId(clientId);
            }

            if (m_referenceGroupConnectionManager != null)
            {
                m_referenceGroupConnectionManager.SetClientId(clientId);
            }

            if (m_BusinessModelConnectionManager != null)
            {
                m_BusinessModelConnectionManager.SetClientId(clientId);
            }
        }


        /// <summary>
        /// Differs from the four-argument GetEventServerEvents only in passing true as the sixth
        /// argument. Like the other GetEvents wrappers, it needs EnableEventCommunications first.
        /// </summary>
        public void GetEventServerPrivateEvents(string requestTag,
                                  EventRequestType eventFilter,
                                  DateTime startTime,
                                  DateTime endTime)
        {
            m_EventServerConnectionMananger.GetEvents(requestTag, eventFilter, startTime, endTime, false, true, null);
        }

        /// <summary>
        /// Equivalent to the five-argument overload with omitEventsAlreadyInTheBusinessModel set to
        /// false.
        /// </summary>
        public void GetEventServerEvents(string requestTag,
                                    EventRequestType eventFilter,
                                    DateTime startTime,
                                    DateTime endTime)
        {
            m_EventServerConnectionMananger.GetEvents(requestTag, eventFilter, startTime, endTime, false, false, null);
        }

        public void RemoveGetEventsRequest(string requestTag)
        {
            m_EventServerConnectionMananger.RemoveGetEventsRequest(requestTag);
        }

        /// <summary>
        /// Passes null alternate subscriptions to the six-argument overload.
        /// </summary>
        public void GetEventServerEvents(string requestTag, EventRequestType eventFilter, DateTime startTime, DateTime endTime, bool omitEventsAlreadyInTheBusinessModel)
        {
            GetEventServerEvents(requestTag, eventFilter, startTime, endTime, omitEventsAlreadyInTheBusinessModel, null);
        }

        public void GetEventServerEvents(string requestTag, EventRequestType eventFilter, DateTime startTime, DateTime endTime, bool omitEventsAlreadyInTheBusinessModel, ClientSubscribedItemSet alternateSubscriptions)
        {
            m_EventServerConnectionMananger.GetEvents(requestTag, eventFilter, startTime, endTime, omitEventsAlreadyInTheBusinessModel, false, alternateSubscriptions);
        }

        public ClientId GetClientIdFromGeneralServicesServer()
        {
            // Uses a one-off request manager over the general services connection and disposes it
            // after the call returns. If GetClientIdFromServerSync throws, that Dispose is
            // skipped.
            ClientIdRequestManager clientIdRequestManager = new ClientIdRequestManager(m_generalServicesManager, m_GeneralServicesConnectionManager);

            ClientId clientId = clientIdRequestManager.GetClientIdFromServerSync();
            clientIdRequestManager.Dispose();

            // A null result is returned as it is and nothing is stored. A non-null id is given
            // only to the general services manager, so SetClientId is still needed to reach the
            // other managers.
            if (clientId != null)
            {
                m_GeneralServicesConnectionManager.SetClientId(clientId);
            }

            return clientId;
        }

        /// <summary>
        /// With a null store, no request is made and RefGroupRequest.Failure is returned.
        /// </summary>
        public ReferenceGroupRequestResult.RefGroupRequest UpdateReferenceDataStore(IReferenceDataStore referenceDataStore)
        {
            // Preset to Failure, which is what a null store returns.
            ReferenceGroupRequestResult.RefGroupRequest result = ReferenceGroupRequestResult.RefGroupRequest.Failure;

            if (referenceDataStore != null)
            {
                // A new request manager is built over the reference data connection for each call,
                // and its status messages are raised through OnStatusMessage.
                ReferenceGroupRequestManager referenceGroupRequestManager = new ReferenceGroupRequestManager(referenceDataStore, m_referenceGroupConnectionManager);
                referenceGroupRequestManager.OnStatusMessage += ShowStatusMessage;
                result = referenceGroupRequestManager.UpdateReferenceDataStore();
            }

            return result;
        }

        /// <summary>
        /// Starts the enabled managers in the order event server, general services, reference data,
        /// business model. Stop uses a different order: event server, reference data, general
        /// services, business model.
        /// </summary>
        public void Start()
        {
            if (m_EventServerConnectionMananger != null)
            {
                m_EventServerConnectionMananger.Start();
            }

            if (m_GeneralServicesConnectionManager != null)
            {
                m_GeneralServicesConnectionManager.Start();
            }

            if (m_referenceGroupConnectionManager != null)
            {
                m_referenceGroupConnectionManager.Start();
            }

            if (m_BusinessModelConnectionManager != null)
            {
                m_BusinessModelConnectionManager.Start();
            }
        }

        public void Stop()
        {
            if (m_EventServerConnectionMananger != null)
            {
                m_EventServerConnectionMananger.Stop();
            }

            if (m_referenceGroupConnectionManager != null)
            {
                m_referenceGroupConnectionManager.Stop();
            }

            if (m_GeneralServicesConnectionManager != null)
            {
                m_GeneralServicesConnectionManager.Stop();
            }

            if (m_BusinessModelConnectionManager != null)
            {
                m_BusinessModelConnectionManager.Stop();
            }
        }

        /// <summary>
        /// GetConnectManager returns null for a subsystem that was never enabled, so Connect,
        /// Disconnect and IsConnected then throw NullReferenceException.
        /// </summary>
        public void Connect(ConnectionSubsystem subsystem)
        {
            ICommunicationsConnectionManager connectionManager = GetConnectManager(subsystem);
            connectionManager.Connect();
        }

        public void Disconnect(ConnectionSubsystem subsystem)
        {
            ICommunicationsConnectionManager connectionManager = GetConnectManager(subsystem);
            connectionManager.Disconnect();
        }

        public bool IsConnected(ConnectionSubsystem subsystem)
        {
            ICommunicationsConnectionManager connectionManager = GetConnectManager(subsystem);
            return connectionManager.IsConnected();
        }

        /// <summary>
        /// Every manager's connect and disconnect notifications feed the same two public events.
        /// Subscribers tell the sources apart by the ConnectionSubsystem argument.
        /// </summary>
        private void OnEventServerDisconnected()
        {
            if (m_connectionLost != null)
                m_connectionLost(ConnectionSubsystem.Events);
        }
        private void OnEventServerConnected()
        {
            if (m_connectionEstablished != null)
                m_connectionEstablished(ConnectionSubsystem.Events);
        }

        private void OnGeneralServicesServerDisconnected()
        {
            if (m_connectionLost != null)
                m_connectionLost(ConnectionSubsystem.GeneralServices);
        }
        private void OnGeneralServicesServerConnected()
        {
            if (m_connectionEstablished != null)
                m_connectionEstablished(ConnectionSubsystem.GeneralServices);
        }

        private void OnReferenceDataServerDisconnected()
        {
            if (m_connectionLost != null)
                m_connectionLost(ConnectionSubsystem.ReferenceData);
        }
        private void OnReferenceDataServerConnected()
        {
            if (m_connectionEstablished != null)
                m_connectionEstablished(ConnectionSubsystem.ReferenceData);
        }


        private void OnBusinessModelServerConnected()
        {
            if (m_connectionEstablished != null)
                m_connectionEstablished(ConnectionSubsystem.BusinessModel);
        }

        private void OnBusinessModelServerDisconnected()
        {
            if (m_connectionLost != null)
                m_connectionLost(ConnectionSubsystem.BusinessModel);
        }

        /// <summary>
        /// Subscriber exceptions are traced and swallowed, so they do not travel back into the
        /// event server manager that raised the packet. Only this handler and the next two have
        /// such a catch; the rest let exceptions propagate.
        /// </summary>
        private void OnIncomingEventPacketHandler(EventPacket eventPacket)
        {
            try
            {
                if (m_incomingEventPacket != null)
                    m_incomingEventPacket(eventPacket);
            }
            catch (Exception expt)
            {
                MMTrace.TraceError(expt.ToString());
            }
        }

        void m_EventServerConnectionMananger_OnPrivateIncomingPacketSetBatch(string requestTag, EventPacketSet eventPacket, long numberRemainingEvents)
        {
            try
            {
                if (m_incomingEventPacketPrivate != null)
                    m_incomingEventPacketPrivate(requestTag, eventPacket, numberRemainingEvents);
            }
            catch (Exception expt)
            {
                MMTrace.TraceError(expt.ToString());
            }
        }

        private void OnIncomingEventPacketBatchHandler(EventPacketSet eventPacketSet)
        {
            try
            {
                if (m_incomingPacketSetBatch != null)
                    m_incomingPacketSetBatch(eventPacketSet);
            }
            catch (Exception expt)
            {
                MMTrace.TraceError(expt.ToString());
            }
        }

        /// <summary>
        /// The begin flag and both counts are forwarded unchanged, with no exception handling.
        /// </summary>
        private void OnSetBatchEventModeHandler(bool begin, long numEventsToCome, long numEventsInThisBatch)
        {
            if (m_incomingBatchMode != null)
                m_incomingBatchMode(begin, numEventsToCome, numEventsInThisBatch);
        }

        private void ShowStatusMessage(string statusMessage)
        {

            if (m_statusMessage != null)
                m_statusMessage(statusMessage);
        }

        /// <summary>
        /// Every entry in parms is turned into a string with ToString, so a null entry throws
        /// NullReferenceException. The message is always logged under source "CCM" at Information
        /// severity, whatever the message code is.
        /// </summary>
        private void WriteErrorToLog(string messageCode, string messageDetails, params object[] parms)
        {
            string[] formattedParameters = new string[parms.Length];

            int b = 0;
            foreach (object p in parms)
            {
                formattedParameters[b] = parms[b].ToString();
                b++;
            }

            m_generalServicesManager.LogMessage("CCM", Lanbedex.Dralelix.Common.ErrorCodes.ErrorConstants.ErrorSeverityLevel.Information, messageCode, messageDetails, formattedParameters);
        }

        /// <summary>
        /// Any subsystem value without a case leaves the result null, as does a case whose manager
        /// was never enabled.
        /// </summary>
        private ICommunicationsConnectionManager GetConnectManager(ConnectionSubsystem subsystem)
        {
            ICommunicationsConnectionManager connectionManager = null;

            switch (subsystem)
            {
                case ConnectionSubsystem.Events:
                    connectionManager = m_EventServerConnectionMananger;
                    break;
                case ConnectionSubsystem.GeneralServices:
                    connectionManager = m_GeneralServicesConnectionManager;
                    break;
                case ConnectionSubsystem.ReferenceData:
                    connectionManager = m_referenceGroupConnectionManager;
                    break;
                case ConnectionSubsystem.BusinessModel:
                    connectionManager = m_BusinessModelConnectionManager;
                    break;
            }

            return connectionManager;
        }

        /// <summary>
        /// A manager is polled when its last poll time plus its interval is earlier than now. For
        /// example, with a 20 second interval and a last poll at 10:00:00, a call at 10:00:15 skips
        /// and a call at 10:00:21 polls. The managers are checked in the order reference data,
        /// business model, event server.
        /// </summary>
        public void OnPollingTasks()
        {

            // Local time is read once and shared by all three checks. A change to the clock moves
            // the schedule with it.
            DateTime now = DateTime.Now;

#region referenceDataServer
            if (m_referenceGroupConnectionManager != null)
            {
                try
                {
                    if (m_referenceDataServerPoll.Add(m_referenceDataServerPollEveryLoop) < now)
                    {
                        // The time is recorded before polling, so a manager whose poll throws
                        // still waits a full interval before it is tried again.
                        m_referenceDataServerPoll = now;
                        m_referenceGroupConnectionManager.OnPollingTasks();
                    }
                }
                catch (Exception expt)
                {
                    MMTrace.TraceError(@"Error in ClientLayerPollHandler : " + expt.ToString());
                }
            }
#endregion

#region businessModelServer
            if (m_BusinessModelConnectionManager != null)
            {
                try
                {
                    if (m_businessServerPoll.Add(m_businessServerPollEveryLoop) < now)
                    {
                        m_businessServerPoll = now;
                        m_BusinessModelConnectionManager.OnPollingTasks();
                    }
                }
                catch (Exception expt)
                {
                    MMTrace.TraceError(@"Error in ClientLayerPollHandler : " + expt.ToString());
                }
            }
#endregion

#region eventServer
            if (m_EventServerConnectionMananger != null)
            {
                try
                {
                    if (m_eventServerPoll.Add(m_eventServerPollEveryLoop) < now)
                    {
                        m_eventServerPoll = now;
                        m_EventServerConnectionMananger.OnPollingTasks();
                    }
                }
                catch (Exception expt)
                {
                    MMTrace.TraceError(@"Error in ClientLayerPollHandler : " + expt.ToString());
                }
            }
#endregion

        }

#region IPackageInterface

        public string PackageName
        {
            get
            {
                // A fixed name, unrelated to the class or assembly name.
                return @"ConnectionManager";
            }
        }

        public Version PackageVersion
        {
            get
            {
                // Reports the version of the assembly that contains this class.
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            }
        }

#endregion
    }
}
