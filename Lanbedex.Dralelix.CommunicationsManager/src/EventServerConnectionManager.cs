/*
 * Sends this client's locally stored events and subscription changes to an event server, and
 * fetches events back from it. Outgoing work goes through the base class's transmit queue and
 * retry list, which call the overrides here to fill the queue, split packets, judge retries and
 * record processed or failed states in the event and subscription stores. Fetch and synchronise
 * requests wait in a queue and are sent one at a time; the server answers in chunks, and each
 * chunk with more remaining queues a follow-up that carries every event key received so far. The
 * two store managers must be connected before the connection comes up, because the connect and
 * disconnect tasks call them. m_syncLock guards the request queue, the in-flight request and the
 * tag dictionaries, and a timer resends a request that gets no answer in time.
 */
using System;
using Lanbedex.Dralelix.EventStore.Interfaces;
using System.Collections;
using Lanbedex.Dralelix.ClientSubscriptionManager.Interfaces;
using System.Collections.Generic;
using System.Threading;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.CommunicationsManager.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;

namespace Lanbedex.Dralelix.CommunicationsManager
{
    /// <summary>
    /// The base connection manager drives this class through its overrides, and the public methods
    /// and events face the client side.
    /// </summary>
    internal class EventServerConnectionManager : CommunicationsConnectionManager
    {
        /// <summary>
        /// Every request built by SubmitSychroniseEventSetRequest carries this tag. On disconnect
        /// such a request is dropped rather than queued again, and a result with this tag that
        /// arrives outside synch mode is logged as an error.
        /// </summary>
        private const string AUTOSYNCH_TAG = "AutoSynchTag";
        
        private IEventStoreManager                      m_EventStoreManager;
        private IClientSubscriptionManager              m_subscriptionStoreManager;
        private GetExistingEventsDelegate               GetExistingEvents;
        private GetExistingEventsDelegate               GetEventRouterExistingEvents;
        /// <summary>
        /// GetExistingClientEvents calls these two with a time range and merges the local keys and
        /// the event-router keys into one table of events already held.
        /// </summary>
        private GetExistingEventsForSyncDelegate        GetExistingEventsForSync;
        private GetExistingEventsForSyncDelegate        GetEventRouterExistingEventsForSync;

        /// <summary>
        /// Key of the last packet set that AddEventsToTxQueue put in the transmit queue.
        /// IsRetryPacketToGoBackIntoTxQueue compares timed-out sets against it.
        /// </summary>
        private EventPacketKey                          m_lastEventPacketSetAddedToTxQueue;        
        /// <summary>
        /// Event count of the GetEventSetResult now being handed out, used as the total in progress
        /// updates. It goes back to zero after each result.
        /// </summary>
        private long                                    m_totalBatchEvents;
        /// <summary>
        /// While true, a shift change and the last subscription result after a connect both start a
        /// synchronise request.
        /// </summary>
        private bool                                    m_autoSynch = true;
        private EventRequestType                        m_eventTypesToAutoSynch;
        /// <summary>
        /// Number of subscription results still awaited after a connect. While it is above zero
        /// CheckPendingGetEvents sends no fetch or sync request.
        /// </summary>
        private int                                     m_pendingSubscriptionResultsFromServer;
        /// <summary>
        /// Highest acknowledged packet-set key since the last connect. It stays null until the
        /// first ack arrives.
        /// </summary>
        private EventPacketKey                          m_lastReceivedAckEventPacketSetKey;
        /// <summary>
        /// Request ids whose subscription result has already been counted, so a repeated result
        /// does not lower the pending count twice.
        /// </summary>
        private Dictionary<ClientRequestId, string>     m_subscriptionResultsReceived = new Dictionary<ClientRequestId, string>();
        /// <summary>
        /// Set to -1 on disconnect, and to the queue size returned by each FillTxQueue call.
        /// </summary>
        private int                                     m_txQueueSize = -1;
        private object                                  m_incomingEventsBatchModeCountLock = new object();
        /// <summary>
        /// Events handed on in batch mode and not yet accounted for. It grows with each chunk and
        /// shrinks in IncomingEventBatchModeOperation, under m_incomingEventsBatchModeCountLock.
        /// </summary>
        private long                                    m_incomingEventsBatchModeCount;
        /// <summary>
        /// Wraps IncomingEventBatchModeOperation as an AsyncCallback.
        /// </summary>
        private AsyncCallback                           IncomingEventBatchModeOperationHandler;
        private Shift                                   m_currentShift;
        /// <summary>
        /// Start of the most recent synchronise window. It holds DateTime.MaxValue until the first
        /// sync is queued.
        /// </summary>
        private DateTime                                m_lastSynchroniseStartTime;
        /// <summary>
        /// CheckPendingGetEvents sets this on each send. The timeout handler resends only once the
        /// timeout has passed since this time.
        /// </summary>
        private DateTime                                m_timeLastGetEventsRequestSent;

        /// <summary>
        /// Fetch and sync packets waiting to go out. Index 0 is sent next, follow-up chunks and
        /// requeued requests go to the front, and a packet whose tag is already queued is rejected.
        /// </summary>
        private List<EventServerTransportPacket>        m_pendingGetEventsRequests;
        /// <summary>
        /// True from the first send of a run until nothing is queued or in flight, or until a
        /// disconnect or timeout ends the run.
        /// </summary>
        private bool                                    m_isInSynchMode;
        /// <summary>
        /// Created disarmed. BeginSynchroniseMonitorMode sets its due time and period to the
        /// configured timeout, so it keeps firing until EndSynchroniseMonitorMode disarms it.
        /// </summary>
        private Timer                                   m_synchModeTimeoutTimer;
        /// <summary>
        /// Non-null while a request is in flight. CheckPendingGetEvents sends only while this is
        /// null, which is what keeps the server to one outstanding request.
        /// </summary>
        private ClientRequestId                         m_sentGetEventsRequestId;
        /// <summary>
        /// Tags whose final chunk has arrived since the last completion event. The keys are handed
        /// to OnGetEventServerEventsComplete and then cleared, and "Disconnected" or "Timedout" is
        /// added when a run ends in one of those ways.
        /// </summary>
        private Dictionary<string, string>              m_receivedGetEventResultsTags;
        /// <summary>
        /// Tags whose results go to OnPrivateIncomingPacketSetBatch instead of the general batch
        /// event. A tag is removed after its final chunk or when it is cancelled.
        /// </summary>
        private Dictionary<string, bool>                m_privateEventRequestTags;
        /// <summary>
        /// Tags cancelled while their request was in flight. One late result with such a tag is
        /// dropped, and the mark is cleared.
        /// </summary>
        private Dictionary<string, bool>                m_cancelledRequestTags;
        /// <summary>
        /// Monitor locks are reentrant, so methods that already hold this lock can still call
        /// CheckPendingGetEvents, which takes it again.
        /// </summary>
        private object                                  m_syncLock = new object();
        /// <summary>
        /// The request now in flight. The timeout handler resends it, a disconnect requeues it, and
        /// a result reads its parameters to build the next chunk.
        /// </summary>
        private EventServerTransportPacket              m_pendingGetEventsRequest;
        /// <summary>
        /// Supplies SychroniseEventsTimeout in milliseconds, used both as the timer interval and as
        /// the minimum quiet time before a resend.
        /// </summary>
        private ClientEventServerCommunicationsManagerConfiguraton m_eventServerConfig;

        // Events:
        public event BatchEventUpdateProgressDelegate OnBatchEventProcessingProgressUpdate;
        public event EventPacketDelegate OnIncomingPacket;
        public event EventPacketSetDelegate OnIncomingPacketSetBatch;
        /// <summary>
        /// Called with the tag, the chunk and the remaining count for requests that GetEvents
        /// marked as private.
        /// </summary>
        public event GetPrivateEventsResultDelegate OnPrivateIncomingPacketSetBatch;
        /// <summary>
        /// Raised with true before a fetched chunk is handed out and with false afterwards, each
        /// time with the remaining and chunk counts.
        /// </summary>
        public event SetEventBatchModeDelegate OnSetBatchEventMode;
        public event OnGetEventServerEventsProgressDelegate OnGetEventServerEventsProgress;
        public event OnGetEventServerEventsRequestSentDelegate OnGetEventServerEventsRequestSent;
        /// <summary>
        /// Given the list of finished tags when synch mode ends.
        /// </summary>
        public event OnGetEventServerEventsCompleteDelegate OnGetEventServerEventsComplete;

        /// <summary>
        /// Only stores the callbacks, builds empty state and loads the machine configuration.
        /// Nothing is sent until the base class connects.
        /// </summary>
        public EventServerConnectionManager(IGeneralServicesManager generalServicesManager, GetExistingEventsDelegate getExistingEvents, GetExistingEventsDelegate getEventRouterEvents,
            GetExistingEventsForSyncDelegate getExistingEventsForSync, GetExistingEventsForSyncDelegate getEventRouterEventsForSync)
            : base("EventServerConnectionManager", generalServicesManager, ConnectionSubsystem.Events)
        {
            IncomingEventBatchModeOperationHandler = new AsyncCallback(IncomingEventBatchModeOperation);
            GetExistingEvents = getExistingEvents;
            GetEventRouterExistingEvents = getEventRouterEvents;
            GetExistingEventsForSync = getExistingEventsForSync;
            GetEventRouterExistingEventsForSync = getEventRouterEventsForSync;

            m_currentShift = null;
            m_lastSynchroniseStartTime = DateTime.MaxValue;

            m_totalBatchEvents = 0;

            m_pendingGetEventsRequests = new List<EventServerTransportPacket>();
            // A due time and period of -1 keep the timer idle until BeginSynchroniseMonitorMode
            // arms it.
            m_synchModeTimeoutTimer = new Timer(SynchModeTimeoutTimerHandler, null, -1, -1);
            m_eventServerConfig = new ClientEventServerCommunicationsManagerConfiguraton();
            // The default instance is passed in and the result is cast back with as, so a result
            // of any other type leaves the configuration null.
            m_eventServerConfig = ConfigurationManager.GetMachineConfiguration(m_eventServerConfig, "") as ClientEventServerCommunicationsManagerConfiguraton;

            m_receivedGetEventResultsTags = new Dictionary<string, string>();
            m_privateEventRequestTags = new Dictionary<string, bool>();
            m_cancelledRequestTags =  new Dictionary<string, bool>();
        }

        /// <summary>
        /// Stores a new shift. It starts a sync only when the shift differs, the connection is up,
        /// every subscription result has arrived and auto sync is on. A null shift throws at the
        /// first trace call; the exception is only logged and the stored shift stays the same.
        /// </summary>
        public void SetCurrentShift(Shift shift)
        {
            try
            {
                MMTrace.TraceInformation("EventServerConnectionManager.SetCurrentShift called for shift " + shift.ShiftDescription + ". m_currentShift is " + (m_currentShift == null ? "null" : m_currentShift.ShiftDescription));
                if (shift != m_currentShift)
                {
                    m_currentShift = shift;
                    // When not ready, the stored shift is still used later: once the last
                    // subscription result arrives, ProcessClientRequestResultPacket calls the
                    // no-argument SubmitSychroniseEventSetRequest, which reads m_currentShift.
                    if (IsConnected() && m_pendingSubscriptionResultsFromServer == 0)
                    {
                        if (m_autoSynch)
                        {
                            MMTrace.TraceInformation("Comms SetCurrentShift - resynchronising shift " + shift.GetShiftKey());
                            SubmitSychroniseEventSetRequest();
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                MMTrace.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// Must be set before the first connect, because OnConnectTasks, OnDisconnectTasks and the
        /// transmit and ack paths call this manager without a null check.
        /// </summary>
        public void ConnectEventStoreManager(IEventStoreManager eventStoreManager)
        {
            m_EventStoreManager = eventStoreManager;
        }

        /// <summary>
        /// Must also be set before the first connect, because OnConnectTasks, FillTxQueue and the
        /// subscription result path call it.
        /// </summary>
        public void ConnectSubscriptionStoreManager(IClientSubscriptionManager subscriptionStore)
        {
            m_subscriptionStoreManager = subscriptionStore;
        }

        public bool IsInSynchMode => m_isInSynchMode;

        public bool AutoSynchMode
        {
            set
            {
                m_autoSynch = value;
            }
        }

        /// <summary>
        /// This filter goes into every auto sync request and into each follow-up chunk of a sync.
        /// </summary>
        public EventRequestType EventRequestType
        {
            set
            {
                m_eventTypesToAutoSynch = value;
            }
        }

        /// <summary>
        /// Cancels a fetch by tag. It drops the private mark and clears the in-flight state if the
        /// tag matches, filters the tag out of the queue, then lets CheckPendingGetEvents send the
        /// next request or end synch mode.
        /// </summary>
        public void RemoveGetEventsRequest(string requestTag)
        {
            try
            {
                lock (m_syncLock)
                {
                    if (m_privateEventRequestTags.ContainsKey(requestTag))
                        m_privateEventRequestTags.Remove(requestTag);

                    ClientRequestId reqId;
                    if (m_pendingGetEventsRequest != null)
                    {
                        // Parameter 0 of every fetch or sync packet is its ClientRequestId, as
                        // GetEvents and SubmitSychroniseEventSetRequest build them.
                        reqId = ((object[]) m_pendingGetEventsRequest.Parameters)[0] as ClientRequestId;

                        if(reqId != null)
                        {
                            if (reqId.Tag == requestTag)
                            {
                                MMTrace.TraceInformation("EventServerConnectionManager: RemoveGetEventsRequest  set m_pendingGetEventsRequest to null!");
                                m_pendingGetEventsRequest = null;
                                m_sentGetEventsRequestId = null;

                                // The cancel mark is kept only for a request that was in flight,
                                // because only that one can still get a result from the server.
                                if (!m_cancelledRequestTags.ContainsKey(requestTag))
                                    m_cancelledRequestTags.Add(requestTag, false);
                            }
                        }
                    }

                    {
                        // Queued requests with the tag are filtered out as well.
                        var newList = new List<EventServerTransportPacket>();

                        // A new list is built instead of removing items while the old list is
                        // enumerated, which would throw.
                        foreach(var request in m_pendingGetEventsRequests)
                        {
                            reqId = ((object[])request.Parameters)[0] as ClientRequestId;

                            if (reqId == null)
                                newList.Add(request);
                            else if (reqId.Tag != requestTag)
                                newList.Add(request);
                        }

                        m_pendingGetEventsRequests = newList;
                    }

                    // A freed send slot goes to the next queued request at once.
                    CheckPendingGetEvents(requestTag);
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// Public entry for a fetch. Private requests are flagged first, so their chunks never
        /// reach the general batch event. The omit set holds either the keys already held locally
        /// and by the router for the range, or nothing. The request then goes to the back of the
        /// queue as a new request.
        /// </summary>
        public void GetEvents(string requestTag, EventRequestType eventFilter, DateTime startTime, DateTime endTime, bool omitEventsAlreadyInTheBusinessModel, bool isPrivateEvent, ClientSubscribedItemSet alternateSubscriptions)
        {
            if (isPrivateEvent)
            {
                // The flag is added without m_syncLock. A repeated call with the same tag leaves
                // one entry.
                if(m_privateEventRequestTags.ContainsKey(requestTag) == false)
                {
                    m_privateEventRequestTags.Add(requestTag, false);
                }
            }

            Hashtable eventsAlreadyReceived;
            if (omitEventsAlreadyInTheBusinessModel)
            {
                eventsAlreadyReceived = GetExistingClientEvents(startTime, endTime);
            }
            else
            {
                eventsAlreadyReceived = new Hashtable();
            }

            GetEvents(requestTag, eventFilter, startTime, endTime, eventsAlreadyReceived, false, alternateSubscriptions);
        }

        /// <summary>
        /// Builds one GetEventSetRequest whose parameters, in order, are request id, start, end,
        /// filter, omitted keys and alternate subscriptions. ProcessGetEventSetResultPacket reads
        /// them back at indices 1 to 5. isNextChunkOfPreviousRequest puts follow-up chunks at the
        /// front of the queue.
        /// </summary>
        private void GetEvents(string requestTag, EventRequestType eventFilter, DateTime startTime, DateTime endTime, Hashtable eventsAlreadyReceived, bool isNextChunkOfPreviousRequest, ClientSubscribedItemSet alternateSubscriptions)
        {
            try
            {
                // Each chunk gets a new ClientRequestId. The tag is what ties the chunks of one
                // request together.
                ClientRequestId clientRequestId = new ClientRequestId(m_generalServicesManager.GetClientId());
                clientRequestId.Tag = requestTag;

                EventServerTransportPacket transportPacket = new EventServerTransportPacket(EventServerTransportPacket.MessageType.GetEventSetRequest, clientRequestId, startTime, endTime, Convert.ToInt32(eventFilter), eventsAlreadyReceived, alternateSubscriptions);
                string formatMessage = "--> GETEVENTSET -- " + DateTime.Now.ToString() + "  Client " + clientRequestId.ClientId + " Request Id " + requestTag + " Start Date: " + startTime.ToString() + "  End Date: " + endTime.ToString() + "  Omitted event count: " + eventsAlreadyReceived.Count;
                MMTrace.TraceInformation(formatMessage);

                lock (m_syncLock)
                {
                    // in GETEVENTS
                    if (m_cancelledRequestTags.ContainsKey(requestTag))
                    {
                        // Clearing the mark lets results for this tag be processed again.
                        MMTrace.TraceWarning("EventServerCommunicationsManager: request tag " + requestTag + " previously cancelled. Now being rerequested");
                        m_cancelledRequestTags.Remove(requestTag);
                    }

                    // If a packet with the same tag is already queued, this one is dropped.
                    AddToPendingGetEventsRequests(transportPacket, isNextChunkOfPreviousRequest);
                }
                
                // Called after the lock is left; CheckPendingGetEvents takes m_syncLock itself.
                CheckPendingGetEvents(requestTag);
            }
            catch(Exception ex)
            {
                MMTrace.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// Sends the next queued request when all subscription results are in and nothing is in
        /// flight. Otherwise, when synch mode is on and nothing is in flight, it ends the run if
        /// the queue is empty and reports the finished tags.
        /// </summary>
        private void CheckPendingGetEvents(string requestTag)
        {
            lock(m_syncLock)
            {
                if(m_pendingSubscriptionResultsFromServer == 0 &&
                   m_sentGetEventsRequestId == null &&
                   m_pendingGetEventsRequests.Count > 0 )
                {
                    // The first send of a run arms the timeout timer.
                    if (!m_isInSynchMode)
                        BeginSynchroniseMonitorMode();

                    // Takes the head of the queue, so follow-up chunks inserted at the front
                    // finish their request before other requests start.
                    EventServerTransportPacket transportPacketToSend = m_pendingGetEventsRequests[0];
                    m_pendingGetEventsRequests.RemoveAt(0);

                    m_sentGetEventsRequestId = ((object[])transportPacketToSend.Parameters)[0] as ClientRequestId;
                    string clientRequestTag = m_sentGetEventsRequestId != null ? m_sentGetEventsRequestId.Tag : "";

                    MMTrace.TraceInformation("-->Sending next Synchronise/GetEvents Request. Tag is " + clientRequestTag.ToString());
                    if (OnGetEventServerEventsRequestSent != null)
                    {
                        OnGetEventServerEventsRequestSent(clientRequestTag);
                    }

                    m_timeLastGetEventsRequestSent = DateTime.Now;
                    // Stored before sending, so the timeout handler and the disconnect path can
                    // always find the packet on the wire.
                    m_pendingGetEventsRequest = transportPacketToSend;

                    SendTransportPacketNow(transportPacketToSend);
                }
                else if (m_isInSynchMode && m_sentGetEventsRequestId == null)
                {
                    // if we get here there are no sent packets, and none pending to send
                    bool moreToCome = true;
                    if (m_pendingGetEventsRequests.Count == 0)
                    {
                        moreToCome = false;
                        // there are no more request packets pending to be sent, and we have received all the results
                        EndSynchroniseMonitorMode();
                    }

                    if (OnGetEventServerEventsComplete != null)
                    {
                        if (!moreToCome)
                        {
                            // The keys are copied before Clear, so handlers get a list that later
                            // requests do not change. For example, if tags A and B finished and
                            // the queue is empty, handlers receive [A, B].
                            var tagsList = CopyDictKeys(m_receivedGetEventResultsTags);
                            m_receivedGetEventResultsTags.Clear();

                            string tagList = "";

                            if(tagsList != null)
                                foreach (var tag in tagsList)
                                    tagList += tag + ", ";

                            MMTrace.TraceInformation("EventServerCommunicationsManager is raising the OnGetEventServerEventsComplete event. Tags are " + tagList + " More to Come is " + moreToCome.ToString());
                            // Raised while m_syncLock is still held.
                            OnGetEventServerEventsComplete(tagsList);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tells the base retry logic whether a timed-out packet goes back into the transmit queue.
        /// A packet whose parameter 0 is not an EventPacketSet is always requeued. Before any ack
        /// only subscription messages are requeued. A set at or after the last one enqueued is not
        /// requeued, and an earlier set is requeued only if a later ack has arrived. For example,
        /// with last enqueued 200 and last ack 150: set 120 is requeued, and sets 180 and 200 are
        /// not.
        /// </summary>
        protected override bool IsRetryPacketToGoBackIntoTxQueue(object transportPacket)
        {
            try
            {

                EventServerTransportPacket eventServerTransportPacket = transportPacket as EventServerTransportPacket;
                EventPacketSet eventPacketSet = ((object[])eventServerTransportPacket.Parameters)[0] as EventPacketSet;

                if (eventPacketSet == null)
                {
                    return true;
                }
                var packetSetKey = eventPacketSet.EventPacketSetKey;

                MMTrace.TraceInformation("ESM. IsRetryPacketToGoBackIntoTxQueue: EventPacketKey is " + packetSetKey);

                if (m_lastReceivedAckEventPacketSetKey == null)
                {
                    MMTrace.TraceInformation("ESM. IsRetryPacketToGoBackIntoTxQueue: m_lastReceivedAckEventPacketSetKey is still null");
                    switch (eventServerTransportPacket.Message)
                    {
                        case EventServerTransportPacket.MessageType.UnsubscribeClient:
                        case EventServerTransportPacket.MessageType.SubscribeClient:
                            // Can only possibly be a re-queued subscription messages - are they retries?
                            MMTrace.TraceInformation("ESM. IsRetryPacketToGoBackIntoTxQueue: is a subscription message,  so we will retry now");
                            return true;
                        default:
                            return false;
                    }
                }
                else if (m_lastEventPacketSetAddedToTxQueue == null)
                {
                    MMTrace.TraceError("ESM. IsRetryPacketToGoBackIntoTxQueue: m_lastEventPacketSetAddedToTxQueue is null, which was not expected!");
                    return true;
                }
                else if (m_lastEventPacketSetAddedToTxQueue.CompareTo(packetSetKey) <= 0)
                {
                    // consider as timed out even though dont have to process
                    MMTrace.TraceError("ESM. IsRetryPacketToGoBackIntoTxQueue: m_lastEventPacketSetAddedToTxQueue was the last one sent out, and has timed out");
                    return false;
                }
                else
                {
                    bool weHaveReceivedALaterAck = packetSetKey.CompareTo(m_lastReceivedAckEventPacketSetKey) <= 0;

                    if (weHaveReceivedALaterAck)
                    {
                        MMTrace.TraceInformation(TraceCategory.Trace, "ESM. IsRetryPacketToGoBackIntoTxQueue, have a later ack ({0}), than the packet being examined ({1}). Packet is being re-sent",
                            m_lastReceivedAckEventPacketSetKey.ToString(), packetSetKey.ToString());
                    }
                    
                    return weHaveReceivedALaterAck;
                }
            }

            catch (Exception ex)
            {
                MMTrace.TraceError(ex.ToString());
            }

            // Any exception while inspecting the packet lands here, so the packet is requeued.
            return true;
        }

        /// <summary>
        /// Marks failed events as unprocessed again, so the next AddEventsToTxQueue, which reads
        /// unprocessed events, sends them again.
        /// </summary>
        protected override void RetryFailedMessages()
        {
            MMTrace.TraceInformation("EventServerManager - resetting any failed messages");
            m_EventStoreManager.ResetFailedMessageProcessedStateToUnProcessed();
        }

        /// <summary>
        /// Runs on connect. Pending events and all subscriptions go back to unprocessed so they are
        /// sent again, the ack high-water mark is cleared, and the pending subscription count is
        /// set to the number of subscriptions. That count holds back every fetch and sync until
        /// ProcessClientRequestResultPacket has seen one result for each subscription.
        /// </summary>
        protected override void OnConnectTasks()
        {
            if (m_generalServicesManager != null)
            {
                ClientId clientId = m_generalServicesManager.GetClientId();
                // Stores the local event count in LocalMachineInformation for this client.
                LocalMachineInformation.NumberOfEventsInLocalEventStore = m_EventStoreManager.GetNumberOfEventsInLocalStore(clientId);
            }

            m_EventStoreManager.ResetPendingMessagesToUnProcessed();
            // With this null, IsRetryPacketToGoBackIntoTxQueue uses its before-any-ack branch
            // until the first ack of the new connection.
            m_lastReceivedAckEventPacketSetKey = null;
            m_subscriptionStoreManager.ResetProcessedSubscriptionsToUnprocessed();
            m_subscriptionStoreManager.ResetPendingSubscriptionsToUnprocessed();
            m_subscriptionResultsReceived.Clear();
            m_pendingSubscriptionResultsFromServer = m_subscriptionStoreManager.GetNumberSubscriptions();
        }

        /// <summary>
        /// Runs on disconnect. It resets message states, puts an in-flight fetch back at the front
        /// of the queue (an auto sync is dropped), ends synch mode, and reports the tags finished
        /// so far plus "Disconnected".
        /// </summary>
        protected override void OnDisconnectTasks()
        {
            MMTrace.TraceInformation("EventServerConnectionManager: OnDisconnectTasks - begin");

            List<string> tagsList = null;
             
            m_EventStoreManager.ResetPendingMessagesToUnProcessed();
            m_subscriptionStoreManager.ResetProcessedSubscriptionsToUnprocessed();
            m_subscriptionStoreManager.ResetPendingSubscriptionsToUnprocessed();

            MMTrace.TraceInformation("EventServerConnectionManager: OnDisconnectTasks - about to aquire m_syncLock...");

            lock (m_syncLock)
            {
                MMTrace.TraceInformation("EventServerConnectionManager: OnDisconnectTasks - aquired m_syncLock...");

                m_subscriptionResultsReceived.Clear();
                m_pendingSubscriptionResultsFromServer = m_subscriptionStoreManager.GetNumberSubscriptions();
                m_txQueueSize = -1;
                // The count ends at zero while disconnected; OnConnectTasks sets it again on the
                // next connect.
                m_pendingSubscriptionResultsFromServer = 0;

                if (m_pendingGetEventsRequest != null)
                {
                    var comp = m_sentGetEventsRequestId = ((object[]) m_pendingGetEventsRequest.Parameters)[0] as ClientRequestId;

                    string tag = "";
                    if(comp != null)
                    {
                        tag = comp.Tag;
                    }

                    // A dropped auto sync is not lost for good: after reconnect, the last
                    // subscription result queues a new sync when auto sync is on.
                    if (tag == AUTOSYNCH_TAG)
                    {
                        MMTrace.TraceWarning("Disconnected while we have an outstanding AutoSynchTagNOT readding to queue");
                    }
                    else
                    {
                        MMTrace.TraceWarning("Disconnected while we have an outstanding GetEventsRequest, adding back to queue" + (m_sentGetEventsRequestId == null ? "" : " Tag is " + m_sentGetEventsRequestId.Tag.ToString()));
                        // The packet goes to the front as-is, so its omit set and window survive,
                        // and it is sent first once the connection is back and the subscription
                        // results are in.
                        AddToPendingGetEventsRequests(m_pendingGetEventsRequest, true);
                    }
                }

                m_pendingGetEventsRequest = null;
                m_sentGetEventsRequestId = null;

                if (m_isInSynchMode)
                {
                    EndSynchroniseMonitorMode();
                    if (OnGetEventServerEventsComplete != null)
                    {
                        if (!m_receivedGetEventResultsTags.ContainsKey("Disconnected"))
                            m_receivedGetEventResultsTags.Add("Disconnected", "");

                        tagsList = CopyDictKeys(m_receivedGetEventResultsTags);

                        m_receivedGetEventResultsTags.Clear();
                        m_sentGetEventsRequestId = null;
                    }
                }
            }

            // Raised after m_syncLock is released, so handlers run without holding it.
            if (tagsList != null)
            {
                MMTrace.TraceInformation("EventServerConnectionManager: OnDisconnectTasks - Raising OnGetEventServerEventsComplete");
                OnGetEventServerEventsComplete(tagsList);
            }

            MMTrace.TraceInformation("EventServerConnectionManager: OnDisconnectTasks - end");
        }

        /// <summary>
        /// Returns a snapshot of the keys, or null if copying throws. Only CheckPendingGetEvents
        /// checks for null before using the list.
        /// </summary>
        private List<string> CopyDictKeys(Dictionary<string, string> receivedGetEventResultsTags)
        {
            try
            {
                var newList = new List<string>(receivedGetEventResultsTags.Keys);
                return newList;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Each known message type yields a one-item list and its retry key: the set's EventKey as
        /// a long for event sets, and RequestPacketKey for subscription and request packets. Other
        /// types yield empty lists. The ack and subscription-result handlers remove entries from
        /// the retry list with these same keys.
        /// </summary>
        protected override void SplitOutPacketSetsForRetryList(object transportPacket, out ArrayList individualTransportPackets, out ArrayList packetKeys)
        {
            // the incoming packet passed in may be a set of event packets - EventServerTransportPacket.MessageType.Event
            // this method must individualize

            EventServerTransportPacket eventServerTransportPacket = transportPacket as EventServerTransportPacket;

            individualTransportPackets = new ArrayList();
            packetKeys = new ArrayList();

            if (eventServerTransportPacket.Message == EventServerTransportPacket.MessageType.SubmitEventSet)
            {
                individualTransportPackets.Add(transportPacket);
                EventPacketSet eventPacketSet = ((object[])eventServerTransportPacket.Parameters)[0] as EventPacketSet;
                packetKeys.Add(Convert.ToInt64(eventPacketSet.EventPacketSetKey.EventKey));
            }
            else if (eventServerTransportPacket.Message == EventServerTransportPacket.MessageType.SubscribeClient || eventServerTransportPacket.Message == EventServerTransportPacket.MessageType.UnsubscribeClient)
            {
                ClientSubscribedItem clientSubscribedItem = ((object[])eventServerTransportPacket.Parameters)[0] as ClientSubscribedItem;
                individualTransportPackets.Add(eventServerTransportPacket);
                packetKeys.Add(clientSubscribedItem.ClientRequestId.RequestPacketKey);
            }
            else if (eventServerTransportPacket.Message == EventServerTransportPacket.MessageType.SynchroniseEventSetRequest || eventServerTransportPacket.Message == EventServerTransportPacket.MessageType.GetEventSetRequest)
            {
                ClientRequestId clientRequestId = ((object[])eventServerTransportPacket.Parameters)[0] as ClientRequestId;
                individualTransportPackets.Add(eventServerTransportPacket);
                packetKeys.Add(clientRequestId.RequestPacketKey);
            }
        }

        /// <summary>
        /// Splits an acknowledged set into packets the server accepted, marked Processed, and
        /// packets it reported failed, marked FailedToProcessAtServer. Each packet is checked
        /// against every failed key. For example, a set of 5 with 1 failed key gives 4 Processed
        /// and 1 failed.
        /// </summary>
        private void MarkAcknowledgedPackets(EventServerTransportPacket transportPacketSetAcknowledged, List<EventPacketKey> failedPackets)
        {
            try
            {
                EventPacketSet eventPacketSetAcknowledged = ((object[])transportPacketSetAcknowledged.Parameters)[0] as EventPacketSet;

                if (failedPackets != null && failedPackets.Count > 0)
                {
                    MMTrace.TraceWarning(failedPackets.Count.ToString() + " Events came back from server that had failed to Process!");
                }
                // mark successful events as processed
                List<EventPacketKey> notFailedEventPacketKeyList = new List<EventPacketKey>();
                bool eventFailed = false;

                foreach (EventPacket eventPacket in eventPacketSetAcknowledged)
                {
                    eventFailed = false;
                    // A null failed list is treated as empty, so every packet in the set counts as
                    // processed.
                    foreach (EventPacketKey failedPacket in failedPackets ?? new List<EventPacketKey>())
                    {
                        if (eventPacket.Key.Equals(failedPacket))
                        {
                            eventFailed = true;
                            break;
                        }
                    }
                    if (!eventFailed)
                    {
                        notFailedEventPacketKeyList.Add(eventPacket.Key);
                    }
                }

                if (notFailedEventPacketKeyList.Count > 0)
                {
                    m_EventStoreManager.SetMessageProcessedState(notFailedEventPacketKeyList, MessageProcessedStateConstants.MessageProcessedState.Processed);
                }
                if (failedPackets != null && failedPackets.Count > 0)
                {
                    m_EventStoreManager.SetMessageProcessedState(failedPackets, MessageProcessedStateConstants.MessageProcessedState.FailedToProcessAtServer);
                }
            }
            catch (Exception ex)
            {
                WriteErrorToLog("CCM_0001", ex.ToString());
                MMTrace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Records a processing state per message type. Event sets update every contained key in
        /// the event store, and subscribe messages or results update the subscription keyed by
        /// their ClientRequestId. Acks, fetch results and other types change nothing.
        /// </summary>
        protected override void MarkPacketAsProcessed(object transportPacket, MessageProcessedStateConstants.MessageProcessedState messageProcessState)
        {
            try
            {
                EventServerTransportPacket eventServerTransportPacket = transportPacket as EventServerTransportPacket;

                switch (eventServerTransportPacket.Message)
                {
                    case EventServerTransportPacket.MessageType.SubmitEventSet:
                        EventPacketSet eventPacketSet = ((object[])eventServerTransportPacket.Parameters)[0] as EventPacketSet;
                        List<EventPacketKey> eventPacketKeys = new List<EventPacketKey>();
                        foreach (EventPacket eventPacket in eventPacketSet)
                        {
                            eventPacketKeys.Add(eventPacket.Key);
                        }
                        m_EventStoreManager.SetMessageProcessedState(eventPacketKeys, messageProcessState);
                        break;
                    case EventServerTransportPacket.MessageType.SubscribeClientResult:
                        ClientRequestResult clientRequestResult = ((object[])eventServerTransportPacket.Parameters)[0] as ClientRequestResult;
                        m_subscriptionStoreManager.SetSubscriptionProcessedState(clientRequestResult.ClientRequestId, messageProcessState);
                        break;
                    case EventServerTransportPacket.MessageType.SubscribeClient:
                        ClientSubscribedItem clientSubscribedItem = ((object[])eventServerTransportPacket.Parameters)[0] as ClientSubscribedItem;
                        m_subscriptionStoreManager.SetSubscriptionProcessedState(clientSubscribedItem.ClientRequestId, messageProcessState);
                        break;
                    case EventServerTransportPacket.MessageType.SubmitEventAck:
                        break;
                    case EventServerTransportPacket.MessageType.GetEventSetResult:
                        break;
                }
            }
            catch (Exception ex)
            {
                WriteErrorToLog("CCM_0001", ex.ToString());
                MMTrace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Dispatches one received packet by message type. Objects of other types and unlisted
        /// message types are ignored.
        /// </summary>
        protected override void ProcessIncomingPacket(object incomingObject)
        {
            EventServerTransportPacket packet = incomingObject as EventServerTransportPacket;
            if (packet == null)
            {
                return;
            }
            EventServerTransportPacket.MessageType type = packet.Message;

            switch (type)
            {
                case EventServerTransportPacket.MessageType.SubmitEventAck:
                    ProcessSubmitEventAckPacket(packet);
                    break;
                case EventServerTransportPacket.MessageType.EventToClient:
                    ProcessEventToClientPacket(packet);
                    break;
                case EventServerTransportPacket.MessageType.GetEventSetResult:
                    // Fetch results are handled under m_syncLock, which orders them against
                    // cancels, the timeout resend and new requests.
                    lock(m_syncLock)
                    {
                        // check to see whether anything has been sent
                        if (!IsConnected())
                        {
                            // A result that arrives after a disconnect, or when nothing is in
                            // flight (for example after a cancel), is dropped.
                            break;
                        }
                        if (m_pendingGetEventsRequest == null)
                        {
                            break;
                        }

                        EventPacketSet eventPacketSet = (((object[])packet.Parameters)[0] as EventPacketSet);

                        if (eventPacketSet == null)
                        {
                            MMTrace.TraceWarning("EventServerConnectionManager.ProcessIncomingPacket: case GetEventSetResult: the eventPacketSet is null!");
                            break;
                        }

                        Int64 numberOfEventsRemaining = 0;
                        try
                        {
                            // Parameter 1 is the number of events the server still has. If it
                            // cannot be converted, the count stays 0 and the chunk is treated as
                            // final.
                            numberOfEventsRemaining = Convert.ToInt64(((object[])packet.Parameters)[1]);
                        }
                        catch (Exception ex)
                        {
                            MMTrace.TraceError("case GetEventSetResult, numberOfEventsRemainingEx: " + ex.ToString());
                        }

                        string tag = "";
                        // Parameter 2, when present, carries the request id. Without it the tag is
                        // empty.
                        if (((object[]) packet.Parameters).Length >= 3)
                        {
                            var requestId = ((object[]) packet.Parameters)[2] as ClientRequestId;
                            if (requestId != null)
                            {
                                tag = requestId.Tag;
                            }
                        }

                        // A sync result outside synch mode is only logged; it is still processed
                        // below.
                        if (tag == EventServerConnectionManager.AUTOSYNCH_TAG && !m_isInSynchMode)
                        {
                            MMTrace.TraceWarning("Received a synchronisation result when not in synchronisation mode");
                            WriteErrorToLog("CCM_0008", "");
                        }

                        // A result for a cancelled tag that reaches here is dropped once, and the
                        // queue is rechecked.
                        if(m_cancelledRequestTags.ContainsKey(tag))
                        {
                            m_cancelledRequestTags.Remove(tag);
                            CheckPendingGetEvents(tag);
                        }
                        else
                            ProcessGetEventSetResultPacket(eventPacketSet, numberOfEventsRemaining, tag);
                    }
                    break;
                case EventServerTransportPacket.MessageType.SubscribeClientResult:
                    ProcessClientRequestResultPacket(packet);
                    break;
            }
        }
        
        /// <summary>
        /// Handles one chunk of a fetch or sync. If more events remain and the chunk is not empty,
        /// it queues and sends the next chunk first. It then hands this chunk out, through the
        /// private event or in slices of at most 1000 through the general event, and on the final
        /// chunk records the tag and moves on to the next request.
        /// </summary>
        private void ProcessGetEventSetResultPacket(EventPacketSet eventPacketSet, Int64 numberOfEventsRemaining, string tag)
        {
            MMTrace.TraceInformation(TraceCategory.Trace, "Incoming GetEventSetResult containing {0} packets", eventPacketSet.Count);
            string traceMessage = "--> GetEventSetResult <-- " + DateTime.Now.ToString() + " Event Set Received -- Event Count " + eventPacketSet.Count.ToString() + " Events remaining " + numberOfEventsRemaining.ToString() + " Tag: " + tag;
            MMTrace.TraceInformation(traceMessage);
            // We get here when the server returns a GetEventSetResult Packet - which should be as a result of sending
            // one of the GetEventSet packets - or simple when requested to synch (which initiates sending ourselves a GetEventSet packet to have returned
            // to ourselves). What is important is to post back a GetEventSet packet to continue the state of the server, and also
            // record in this packet the EventKeys of the events already received.

            if (numberOfEventsRemaining > 0 && eventPacketSet.Count > 0)
            {
                // first construct a hashtable containing all the event keys just received
                Hashtable eventKeys = new Hashtable();
                foreach (EventPacket eventPacket in eventPacketSet)
                {
                    // A key seen twice in the chunk is kept once, with the edit timestamp of its
                    // first packet.
                    if (!eventKeys.ContainsKey(eventPacket.EventKey))
                    {
                        eventKeys.Add(eventPacket.EventKey, eventPacket.EditTimestamp);
                    }
                }

                // Clearing the in-flight id lets the follow-up be sent at once.
                // m_pendingGetEventsRequest still refers to the answered request, whose parameters
                // are read below.
                m_sentGetEventsRequestId = null; 

                // If the window cannot be read from the answered request, the follow-up uses the
                // current time for both ends.
                DateTime nextStartDateTime = DateTime.Now;
                DateTime nextEndDateTime = DateTime.Now;
                if (m_pendingGetEventsRequest != null)
                {
                    if (((object[])m_pendingGetEventsRequest.Parameters).Length >= 3)
                    {
                        // Sync packets hold [id, keys, start, end, filter] and fetch packets hold
                        // [id, start, end, filter, keys, subscriptions], so the window starts at
                        // index 2 or 1.
                        int startIndex = m_pendingGetEventsRequest.Message == EventServerTransportPacket.MessageType.SynchroniseEventSetRequest ? 2 : 1;
                        int endIndex = startIndex + 1;
                        try
                        {
                            nextStartDateTime = Convert.ToDateTime(((object[])m_pendingGetEventsRequest.Parameters)[startIndex]);
                            nextEndDateTime = Convert.ToDateTime(((object[])m_pendingGetEventsRequest.Parameters)[endIndex]);
                        }
                        catch (Exception ex)
                        {
                            MMTrace.TraceError("DateConversion Error! " + ex.ToString());
                        }
                    }
                    if (m_pendingGetEventsRequest.Message == EventServerTransportPacket.MessageType.GetEventSetRequest ||
                        m_pendingGetEventsRequest.Message == EventServerTransportPacket.MessageType.SynchroniseEventSetRequest)
                    {
                        // For GetEventSet, index 4 holds the keys already omitted in earlier
                        // chunks, and for SynchroniseEventSet index 1 does. Merging them means
                        // every later chunk still excludes everything received so far. For
                        // example, 500 keys before plus 1000 now gives 1500 omitted in the next
                        // request.
                        Hashtable alreadyReceivedEvents = ((object[])m_pendingGetEventsRequest.Parameters)[m_pendingGetEventsRequest.Message == EventServerTransportPacket.MessageType.SynchroniseEventSetRequest ? 1 : 4] as Hashtable;
                        if (alreadyReceivedEvents != null)
                        {
                            CombineHashtables(eventKeys, alreadyReceivedEvents);
                        }
                    }
                }

                // The follow-up keeps the request's kind. A sync goes through
                // SubmitSychroniseEventSetRequest with a non-empty key table, so it carries only
                // those keys and goes to the front. A fetch reuses the tag, filter and alternate
                // subscriptions and is marked as a next chunk.
                if(m_pendingGetEventsRequest.Message == EventServerTransportPacket.MessageType.SynchroniseEventSetRequest)
                {
                    SubmitSychroniseEventSetRequest(nextStartDateTime, nextEndDateTime, eventKeys, m_eventTypesToAutoSynch);
                }
                else
                {
                    // Parameter 3 holds the filter as an int, which unboxes to the enum.
                    EventRequestType eventRequestType = (EventRequestType)((object[])m_pendingGetEventsRequest.Parameters)[3];
                    ClientSubscribedItemSet altSubscriptions = null;
                    if (((object[])m_pendingGetEventsRequest.Parameters).Length > 5)
                        altSubscriptions = (ClientSubscribedItemSet)((object[]) m_pendingGetEventsRequest.Parameters)[5];

                    GetEvents(tag, eventRequestType, nextStartDateTime, nextEndDateTime, eventKeys, true, altSubscriptions);
                }
            }

            long numberOfEventsInThisBatch = eventPacketSet.Count;
            OnSetBatchEventMode(true, numberOfEventsRemaining, numberOfEventsInThisBatch);

            {

                // we are in batch mode (rewind or sychronise)
                // add to the incoming event batch mode count, so Core/Ui processes know how many events are coming soon
                lock (m_incomingEventsBatchModeCountLock)
                {
                    // Grows the count of events being handed on; IncomingEventBatchModeOperation
                    // subtracts from it.
                    m_incomingEventsBatchModeCount += eventPacketSet.Count;
                }

                Interlocked.Add(ref m_totalBatchEvents, eventPacketSet.Count);

                // A private request gets each whole chunk in one call with its remaining count.
                // Its tag is forgotten after the final chunk.
                if (m_privateEventRequestTags.ContainsKey(tag))
                {
                    // this is a private request. meaning we are ALSO the listener
                    OnPrivateIncomingPacketSetBatch(tag, eventPacketSet, numberOfEventsRemaining);

                    if (numberOfEventsRemaining <= 0)
                        m_privateEventRequestTags.Remove(tag);
                }
                else
                {

                    EventPacketSet eventPacketSetToSend = null;

                    // Slices the chunk and removes each slice from it. For example, 2500 events go
                    // out as 1000, 1000 and 500, with a 50 ms sleep after each slice.
                    while (eventPacketSet.Count > 0)
                    {
                        // break it up into chunklets to allow the core/ui to schedule other messages that it might need to process
                        eventPacketSetToSend = new EventPacketSet();

                        if (eventPacketSet.Count < 1000)
                        {
                            eventPacketSetToSend.AddRange(eventPacketSet);
                            eventPacketSet.RemoveRange(0, eventPacketSet.Count);
                        }
                        else
                        {
                            eventPacketSetToSend.AddRange(eventPacketSet.GetRange(0, 1000));
                            eventPacketSet.RemoveRange(0, 1000);
                        }

                        // Each subscriber is called in turn on this thread before the next slice
                        // is made.
                        foreach (EventPacketSetDelegate del in OnIncomingPacketSetBatch.GetInvocationList())
                        {
                            del(eventPacketSetToSend);
                        }
                        if (OnBatchEventProcessingProgressUpdate != null)
                            OnBatchEventProcessingProgressUpdate(m_totalBatchEvents - eventPacketSet.Count, m_totalBatchEvents);

                        // sleep to allow the IO completion port thread the chance to be 
                        // allocated some processing time.  This fixes an issue that was causing freeze ups
                        // due to the IO thread never receiving any processing time because of the tight loop.
                        // do not put throttling back in here, as it will freeze up if the sub or whatever paramaters change so you get *zero* events incoming
                        Thread.Sleep(50);

                        m_incomingEventsBatchModeCount = 0;
                    }
                }

                OnSetBatchEventMode(false, numberOfEventsRemaining, numberOfEventsInThisBatch);

                if (numberOfEventsRemaining <= 0)
                {
                    // we have the last group of incoming events for this sync - reset the batch and out going event count to zero to signal end of batch
                    // NOTE: the user can press "Cancel" on the monitor UI, where it will set m_sentGetEventsRequestId to null and do same as above
                    if (!m_receivedGetEventResultsTags.ContainsKey(tag))
                        m_receivedGetEventResultsTags.Add(tag, "");

                    // Clearing both fields marks nothing in flight, so CheckPendingGetEvents
                    // either sends the next queued request or ends synch mode and reports the
                    // finished tags.
                    m_sentGetEventsRequestId = null;
                    m_pendingGetEventsRequest = null;

                    CheckPendingGetEvents(tag);

                }

                // Reset so the next chunk's progress counts from zero.
                m_totalBatchEvents = 0;

            }
        }

        /// <summary>
        /// Handles a subscription result. The subscribe packet is removed from the retry list by
        /// RequestPacketKey, and the subscription is marked processed. Each distinct request id
        /// lowers the pending count once. When the count reaches zero, an auto sync is queued if
        /// enabled, and queued fetches are released.
        /// </summary>
        private void ProcessClientRequestResultPacket(EventServerTransportPacket packet)
        {
            ClientRequestResult clientRequestResult = ((object[])packet.Parameters)[0] as ClientRequestResult;
            MMTrace.TraceInformation("Incoming SubscribeClientResult");
            Int64 lastPacketKeySent = clientRequestResult.ClientRequestId.RequestPacketKey;
            RemoveFromRetryList(lastPacketKeySent, "Subscribe");
            MarkPacketAsProcessed(packet, MessageProcessedStateConstants.MessageProcessedState.Processed);
            if (m_pendingSubscriptionResultsFromServer > 0)
            {
                // Locks the dictionary object itself, not m_syncLock.
                lock (m_subscriptionResultsReceived)
                {
                    if (!m_subscriptionResultsReceived.ContainsKey(clientRequestResult.ClientRequestId))
                    {
                        m_subscriptionResultsReceived.Add(clientRequestResult.ClientRequestId, "");
                        m_pendingSubscriptionResultsFromServer--;
                    }
                }
            }
            // Once the count is at or below zero, every later result also reaches this block. A
            // sync whose tag is already queued is then dropped by AddToPendingGetEventsRequests.
            if (m_pendingSubscriptionResultsFromServer <= 0)
            {
                if (m_autoSynch)
                {
                    SubmitSychroniseEventSetRequest();
                }

                CheckPendingGetEvents("");
            }
        }

        /// <summary>
        /// Pushes live events from the server. Parameter 0 is either one EventPacket, raised
        /// through OnIncomingPacket, or a set, raised through OnIncomingPacketSetBatch.
        /// </summary>
        private void ProcessEventToClientPacket(EventServerTransportPacket packet)
        {
            EventPacket eventPacket = ((object[])packet.Parameters)[0] as EventPacket;
            if (eventPacket == null)
            {
                EventPacketSet eventPacketSet = ((object[])packet.Parameters)[0] as EventPacketSet;
                OnIncomingPacketSetBatch(eventPacketSet);
                return;
            }

            OnIncomingPacket(eventPacket);
        }

        /// <summary>
        /// Handles a submit ack. Only an ack whose set was still in the retry list takes effect, so
        /// a repeated ack is ignored. The high-water mark only moves forward: after ack 10, a later
        /// ack 8 leaves it at 10. The packets in the set are then marked as processed or failed.
        /// </summary>
        private void ProcessSubmitEventAckPacket(EventServerTransportPacket packet)
        {
            EventPacketResult eventPacketResult = ((object[])packet.Parameters)[0] as EventPacketResult;
            EventServerTransportPacket transportPacketRemovedFromRetryList = RemoveFromRetryList(Convert.ToInt64(eventPacketResult.EventPacketSetKey.EventKey), "Ack") as EventServerTransportPacket;
            if (transportPacketRemovedFromRetryList != null)
            {
                if (m_lastReceivedAckEventPacketSetKey == null)
                {
                    m_lastReceivedAckEventPacketSetKey = eventPacketResult.EventPacketSetKey;
                }
                else if (eventPacketResult.EventPacketSetKey.CompareTo(m_lastReceivedAckEventPacketSetKey) > 0)
                {
                    m_lastReceivedAckEventPacketSetKey = eventPacketResult.EventPacketSetKey;
                }
                else
                {
                    MMTrace.TraceInformation("ES: Already have a Later ack", TraceCategory.Trace);
                }

                MarkAcknowledgedPackets(transportPacketRemovedFromRetryList, eventPacketResult.FailedEventKeys);
            }
        }

        /// <summary>
        /// Copies entries that are missing from destination. On a duplicate key the destination's
        /// value wins.
        /// </summary>
        private void CombineHashtables(Hashtable destination, Hashtable source)
        {
            foreach (DictionaryEntry entry in source)
            {
                if (!destination.ContainsKey(entry.Key))
                {
                    destination.Add(entry.Key, entry.Value);
                }
            }
        }
        
        /// <summary>
        /// Called after OnIncomingPacketSetBatch to decrement the m_incomingEventsBatchModeCount, a
        /// count of the number of incoming events that have been, so when the Read Events monitor window
        /// has finished monitoring the counter will be zero
        /// </summary>
        private void IncomingEventBatchModeOperation(IAsyncResult ar)
        {
            // The async state is expected to hold the number of events handed on. If it cannot be
            // read, nothing is subtracted.
            int batchedSentCount = 0;
            try
            {
                batchedSentCount = Convert.ToInt32(ar.AsyncState);
            }

            catch (Exception)
            {
            }

            lock (m_incomingEventsBatchModeCountLock)
            {
                m_incomingEventsBatchModeCount -= batchedSentCount;
            }

            // Completes the asynchronous delegate call that this callback was registered for.
            OnIncomingPacketSetBatch.EndInvoke(ar);
        }
       
        /// <summary>
        /// Subscription changes always go in first. Events are added only while the queue is below
        /// the maximum less the restriction. For example, with maximum 20, restriction 5 and 12
        /// queued, AddEventsToTxQueue gets 17 and fetches room for 3 more sets.
        /// </summary>
        protected override int FillTxQueue(int restrictQueueSizeByThisMuch)
        {
            int queueSize = AddRequestEventsToTxQueue();

            if (queueSize < m_transmitQueueConfiguration.MaxQueueSize - restrictQueueSizeByThisMuch)
            {
                queueSize = AddEventsToTxQueue(queueSize + restrictQueueSizeByThisMuch);
            }
            else
            {
                MMTrace.TraceInformation("EventServerCommunicationsManager: Did not fill tx queue due to retry queue size");
            }

            m_txQueueSize = queueSize;

            return queueSize;
        }

        /// <summary>
        /// Looks at the clientEventSubscriptions and builds packets to submit into the queue
        /// </summary>
        /// <returns>Current number of packets in the TX queue</returns>
        private int AddRequestEventsToTxQueue()
        {
            // Each unprocessed subscription becomes a Subscribe packet if active or an Unsubscribe
            // packet if not.
            ClientSubscribedItemSet subscribedItemSet = m_subscriptionStoreManager.GetSubscriptions(true, MessageProcessedStateConstants.MessageProcessedState.Unprocessed);
            int queueSize = 0;
            // The queue's SyncRoot is the lock the base class shares for access to the transmit
            // queue.
            lock (m_txQueue.SyncRoot)
            {
                foreach (ClientSubscribedItem subscribedItem in subscribedItemSet)
                {
                    if (subscribedItem.IsActive)
                    {
                        m_txQueue.Enqueue(new EventServerTransportPacket(EventServerTransportPacket.MessageType.SubscribeClient, subscribedItem));
                    }
                    else
                    {
                        m_txQueue.Enqueue(new EventServerTransportPacket(EventServerTransportPacket.MessageType.UnsubscribeClient, subscribedItem));
                    }
                }

                queueSize = m_txQueue.Count;
            }
            
            return queueSize;
        }

        /// <summary>
        /// Fetches as many unprocessed events as the free slots allow, times
        /// MaxPacketsPerPacketSet, and splits them into sets of at most that size. With 120 events
        /// and a set size of 50 the ranges are 0-50, 50-100 and 100-120. With exactly 100 events
        /// the loop stops at two sets, without an empty one.
        /// </summary>
        private int AddEventsToTxQueue(int currentQueueSize)
        {
            EventPacketSet eventPacketSet = m_EventStoreManager.GetEvents(true, MessageProcessedStateConstants.MessageProcessedState.Unprocessed, ((m_transmitQueueConfiguration.MaxQueueSize - currentQueueSize) * m_transmitQueueConfiguration.MaxPacketsPerPacketSet));

            if (eventPacketSet.Count <= 0)
            {
                return 0;
            }

            bool loop = true;
            List<EventPacketSet> eventPacketSetList = new List<EventPacketSet>();
            int startIndex = 0;
            int endIndex = 0;
            EventPacketSet lastEventPacketInList = null;

            while (loop)
            {
                startIndex = endIndex;
                endIndex += m_transmitQueueConfiguration.MaxPacketsPerPacketSet;
                if (endIndex >= eventPacketSet.Count)
                {
                    endIndex = eventPacketSet.Count;
                    loop = false;
                }

                lastEventPacketInList = new EventPacketSet();
                lastEventPacketInList.AddRange(eventPacketSet.GetRange(startIndex, endIndex - startIndex));
                eventPacketSetList.Add(lastEventPacketInList);
            }

            // Records the last set's key for IsRetryPacketToGoBackIntoTxQueue.
            m_lastEventPacketSetAddedToTxQueue = lastEventPacketInList.EventPacketSetKey;

            int queueSize = 0;

            lock(m_txQueue.SyncRoot)
            {
                foreach (EventPacketSet newEventPacketSet in eventPacketSetList)
                {
                    m_txQueue.Enqueue(new EventServerTransportPacket(EventServerTransportPacket.MessageType.SubmitEventSet, newEventPacketSet));
                }

                queueSize = m_txQueue.Count;
            }

            return queueSize;
        }


        /// <summary>
        /// Queues a synchronise request tagged AUTOSYNCH_TAG. A first sync omits every event held
        /// locally or by the router in the window. A follow-up, recognised by a non-empty
        /// additionalKnownEvents, omits only the keys carried from earlier chunks and goes to the
        /// front of the queue. Parameters are [id, keys, start, end, filter].
        /// </summary>
        private void SubmitSychroniseEventSetRequest(DateTime startDateTime, DateTime endDateTime, Hashtable additionalKnownEvents, EventRequestType eventsToSync)
        {
            try
            {
                // An empty table marks a new sync. A non-empty one marks a follow-up chunk, which
                // ProcessGetEventSetResultPacket always passes with at least one key.
                bool synchOnly = additionalKnownEvents.Count > 0;

                Hashtable eventKeys;
                eventKeys = GetExistingClientEvents(startDateTime, endDateTime);

                MMTrace.TraceInformation("EventServerConnectionManager: Existing events in BM: " + eventKeys.Count.ToString());
                MMTrace.TraceInformation("EventServerConnectionManager: Additional known events (from server): " + additionalKnownEvents.Count.ToString());

                int duplicateAdditionalKeyCount = 0;
                foreach (DictionaryEntry entry in additionalKnownEvents)
                {
                    if (!eventKeys.ContainsKey(entry.Key))
                    {
                        eventKeys.Add(entry.Key, entry.Value);
                    }
                    else
                    {
                        ++duplicateAdditionalKeyCount;
                    }
                }

                MMTrace.TraceInformation("EventServerConnectionManager: Duplicate additional events: " + duplicateAdditionalKeyCount.ToString());
                MMTrace.TraceInformation("EventServerConnectionManager: Total existing events: " + eventKeys.Count.ToString());

                ClientRequestId clientRequestId = new ClientRequestId(m_generalServicesManager.GetClientId());
                clientRequestId.Tag = AUTOSYNCH_TAG;

                if (synchOnly)
                {
                    // replace GetExistingEvents with the keys from earlier chunks
                    eventKeys = additionalKnownEvents;
                }

                EventServerTransportPacket.MessageType messageType = EventServerTransportPacket.MessageType.SynchroniseEventSetRequest;
                object[] messageParams = new object[5];
                messageParams[0] = clientRequestId;
                messageParams[1] = eventKeys;
                messageParams[2] = startDateTime;
                messageParams[3] = endDateTime;
                messageParams[4] = Convert.ToInt32(eventsToSync);

                EventServerTransportPacket transportPacket = new EventServerTransportPacket(messageType, messageParams);
                m_lastSynchroniseStartTime = startDateTime;
                string formatMessage = "--> SYNCHRONISEEVENT -- " + DateTime.Now.ToString() + "  Client " + clientRequestId.ClientId + " Request Id " + clientRequestId.RequestPacketKey.ToString() + " Start Date: " + startDateTime.ToString() + "  End Date: " + endDateTime.ToString() + "  Omitted event count: " + eventKeys.Count;
                MMTrace.TraceInformation("EventServerConnectionManager is queueing a SychroniseEventSetRequest.");
                MMTrace.TraceInformation(formatMessage);

                AddToPendingGetEventsRequests(transportPacket, synchOnly);
                // Sends at once when nothing is in flight and no subscription results are awaited;
                // otherwise the request waits in the queue.
                CheckPendingGetEvents(clientRequestId.Tag);


            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Fills one table through each sync delegate and adds the router keys that are missing
        /// from the local table. For example, local {A, B} and router {B, C} give {A, B, C}, with B
        /// keeping its local value.
        /// </summary>
        private Hashtable GetExistingClientEvents(DateTime startDateTime, DateTime endDateTime)
        {
            Hashtable eventKeys = null;
            GetExistingEventsForSync(out eventKeys, startDateTime, endDateTime);
            Hashtable routerKeys = null;
            GetEventRouterExistingEventsForSync(out routerKeys, startDateTime, endDateTime);
            foreach (DictionaryEntry entry in routerKeys)
            {
                if (!eventKeys.ContainsKey(entry.Key))
                {
                    eventKeys.Add(entry.Key, entry.Value);
                }
            }
            MMTrace.TraceInformation("ROBIN: Number of existing events: " + eventKeys.Count.ToString());

            return eventKeys;
        }

        /// <summary>
        /// Picks the sync window from the application type. One type does not sync at all. Two
        /// others look back a fixed 15 hours or 2 days up to now. Any other type uses the current
        /// shift's start and end, or the current time for both ends when no shift is set.
        /// </summary>
        private void SubmitSychroniseEventSetRequest()
        {
            try
            {
                string applicationType = m_generalServicesManager.ApplicationType;
                if (applicationType == "MDU")
                {
                    return;
                }

                DateTime date = DateTime.Now;
                DateTime dateTime = DateTime.Now;

                if (applicationType == "BUSINESSMODELSERVER")
                {
                    // includes non-shift specific events from DOMEs for last 15 hours
                    date = DateTime.Now.AddHours(-15);
                }
                else if (applicationType == "DOME")
                {
                    // A two-day look-back ending now.
                    date = DateTime.Now.AddDays(-2);
                }
                else if (m_currentShift != null)
                {
                    date = m_currentShift.ShiftStartDateTime;
                    dateTime = m_currentShift.ShiftEndDateTime;
                }

                SubmitSychroniseEventSetRequest(date, dateTime, new Hashtable(), m_eventTypesToAutoSynch);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Arms the repeating timeout and sets the flag under the lock, so readers of
        /// m_isInSynchMode under m_syncLock see both change together.
        /// </summary>
        private void BeginSynchroniseMonitorMode()
        {
            lock (m_syncLock)
            {
                MMTrace.TraceInformation("BeginSynchroniseMonitorMode Mode");
                m_synchModeTimeoutTimer.Change(m_eventServerConfig.SychroniseEventsTimeout, m_eventServerConfig.SychroniseEventsTimeout);
                m_isInSynchMode = true;
            }
        }

        /// <summary>
        /// Disarms the timer with -1, -1 and clears the flag.
        /// </summary>
        private void EndSynchroniseMonitorMode()
        {
            lock (m_syncLock)
            {
                MMTrace.TraceInformation("EndSynchroniseMonitorMode Mode");
                m_synchModeTimeoutTimer.Change(-1, -1);
                m_isInSynchMode = false;
            }
        }

        /// <summary>
        /// Runs on a timer thread each timeout period. It leaves if disconnected, if the lock is
        /// busy (TryEnter skips this tick instead of waiting) or if the last send is younger than
        /// the timeout. Otherwise it resends the in-flight packet, or, with nothing in flight, ends
        /// synch mode and reports the finished tags plus "Timedout". For example, with a 60000 ms
        /// timeout and a send 40 s ago, this tick does nothing.
        /// </summary>
        private void SynchModeTimeoutTimerHandler(object state)
        {
            bool aquiredLock = false;

            try
            {
                if (!IsConnected())
                {
                    return;
                }

                aquiredLock = System.Threading.Monitor.TryEnter(m_syncLock);
                if(aquiredLock == false)
                {
                    return;
                }

                // resend the same packet - they are idempotent
                if((DateTime.Now - m_timeLastGetEventsRequestSent).TotalMilliseconds < m_eventServerConfig.SychroniseEventsTimeout)
                {
                    return;
                }
                
                MMTrace.TraceWarning("EventServerConnectionManager: SynchModeTimeoutTimerHandler Has Fired!");
                WriteErrorToLog("CCM_0007", "");

                if (m_pendingGetEventsRequest != null)
                {
                    // The in-flight id is restored from the packet before the resend, so
                    // CheckPendingGetEvents keeps waiting for its result.
                    m_sentGetEventsRequestId = ((object[]) m_pendingGetEventsRequest.Parameters)[0] as ClientRequestId;
                    MMTrace.TraceWarning("EventServerConnectionManager: Resending Pending Synch/GetEvents request! Tag = " + m_sentGetEventsRequestId.Tag);
                    SendTransportPacketNow(m_pendingGetEventsRequest);
                }
                else
                {
                    MMTrace.TraceError("EventServerConnectionManager: SynchModeTimeoutTimerHandler fired, but we have no Pending requests! So what are we waiting for? - Sending up received GetEventKeys now!");
                    EndSynchroniseMonitorMode();
                    if (OnGetEventServerEventsComplete != null)
                    {
                        if(!m_receivedGetEventResultsTags.ContainsKey("Timedout"))
                            m_receivedGetEventResultsTags.Add("Timedout", "");

                        var finishedRequestTags = CopyDictKeys(m_receivedGetEventResultsTags);
                        m_receivedGetEventResultsTags.Clear();

                        OnGetEventServerEventsComplete(finishedRequestTags);
                    }
                    m_sentGetEventsRequestId = null;
                }

            }
            catch (Exception ex)
            {
                MMTrace.TraceError(ex.ToString());
            }
            finally
            {
                // The lock is released only if TryEnter took it.
                if(aquiredLock)
                    System.Threading.Monitor.Exit(m_syncLock);
            }
        }

        /// <summary>
        /// Adds a request unless a queued one has the same tag, compared without regard to case;
        /// for example, a queued "Report" blocks a new "report". Parameter 0 of both packets must
        /// be a ClientRequestId, or the cast throws. The list object itself serves as the lock
        /// here.
        /// </summary>
        private void AddToPendingGetEventsRequests(EventServerTransportPacket transportPacket, bool insertAtFront)
        {
            // remove duplicate calls
            lock(m_pendingGetEventsRequests)
            {
                bool duplicateFound = false;
                foreach(EventServerTransportPacket test in m_pendingGetEventsRequests)
                {
                    var newReqId = (ClientRequestId)((object[])transportPacket.Parameters)[0];
                    var oldReqId = (ClientRequestId)((object[])test.Parameters)[0];
                    if (string.Equals(newReqId.Tag, oldReqId.Tag, StringComparison.InvariantCultureIgnoreCase))
                    {
                        MMTrace.TraceInformation("EventServerConnectionManager : Duplicate sync request ignored - " + oldReqId.Tag);
                        duplicateFound = true;
                        break;
                    }
                }

                if(!duplicateFound)
                {
                    // Follow-up chunks and requeued requests go to the front, so the request
                    // already under way finishes before newer ones.
                    if (insertAtFront)
                        m_pendingGetEventsRequests.Insert(0, transportPacket);
                    else
                        m_pendingGetEventsRequests.Add(transportPacket);
                }
            }
        }
    }
}
