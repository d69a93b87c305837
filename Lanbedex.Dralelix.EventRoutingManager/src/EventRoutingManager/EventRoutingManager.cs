/*
 * Routes event packets between local clients, the server and event feeders. Locally raised packets
 * go through SubmitEvent into ProcessEventPacket on the caller's thread. Server packets are
 * gathered into sets, queued, and drained by EventQueueProcessorThread workers through
 * ProcessServerEventQueue into ProcessEventPacketBatch. Both paths may run the event generators,
 * notify OnEventReceived and OnEventBatchReceived subscribers asynchronously, store packets and
 * forward them to every feeder; packets a feeder raises come back in through SubmitEvent.
 * Initialise must run first because it creates the feeder list, queues and locks and starts the
 * workers, and Dispose stops and joins them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.CommunicationsManager.Interfaces;
using Lanbedex.Dralelix.ClientSubscriptionManager.Interfaces;
using Lanbedex.Dralelix.EventStore.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.EventGenerator.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.EventRoutingManager.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using System.Threading;
using System.Reflection;

namespace Lanbedex.Dralelix.EventRoutingManager
{
    /// <summary>
    /// This is an implementation of the Event Router Manager interface.
    /// It is responsible for routing events around the system
    /// </summary>
    internal class EventRoutingManager : IEventRoutingManager, IPackageInterface
    {
        #region Instance Variables

        /// <summary>
        /// The real-time feeder is always element 0. CreateCustomEventFeeder swaps in a new list
        /// instead of adding to this one, so a foreach already running over the old list keeps
        /// enumerating an unchanged collection.
        /// </summary>
        private List<EventFeeder> m_eventFeeders;

        /// <summary>
        /// Parallel to m_eventProcessingWorkerThreadObjects: index i in both lists is the same
        /// worker, and Dispose relies on that pairing to stop and then join each one.
        /// </summary>
        private List<Thread> m_eventProcessingWorkerThreads;
        private List<EventQueueProcessorThread> m_eventProcessingWorkerThreadObjects;

        /// <summary>
        /// Holds whole packet sets from the server. Every access locks the queue object itself;
        /// SubmitServerBatchEvent fills it and ProcessServerEventQueue drains it from the worker
        /// threads.
        /// </summary>
        private Queue<EventPacketSet> m_serverEventPacketQueue;

        private EventFeeder m_realTimeEventFeeder;

        private IGeneralServicesManager m_genServices;
        private IEventStoreManager m_eventStoreManager;
        private IBusinessModelManager m_businessModelManager;
        private ICommunicationsManager m_commsManager;

        /// <summary>
        /// The most recent local packets, kept to at most 100 by SubmitEvent and read only by
        /// GetLatestEvent.
        /// </summary>
        private List<EventPacket> m_localEvents = new List<EventPacket>();
        private EventGeneratorManager m_eventGeneratorManager;

        /// <summary>
        /// Coalesces server packets arriving on different threads so that one flush moves several
        /// of them into the queue as a single set; m_submitPendingEventLock keeps flushes one at a
        /// time.
        /// </summary>
        private EventPacketSet m_pendingEventsFromServer;
        private object m_submitPendingEventLock;

        /// <summary>
        /// Number of packets taken off the server queue whose batch has not finished processing. It
        /// is changed with Interlocked because several workers update it and
        /// GetEventRouterServerQueueSize reads it from other threads.
        /// </summary>
        private long m_eventsCurrentlyProcessing;

        //Delegate methods
        private GetExistingEventsDelegate m_existingBMEventsMethod;

        #endregion //Instance Variables

        #region Events
        public event OnEventsReceivedDelegate OnEventReceived;
        public event OnEventBatchReceivedDelegate OnEventBatchReceived;
        #endregion

        #region Public Methods

        /// <summary>
        /// Leaves every collaborator null; nothing here is usable until Initialise has run.
        /// </summary>
        public EventRoutingManager()
        {
            m_eventFeeders = null;
            m_realTimeEventFeeder = null;
            m_eventStoreManager = null;
            m_genServices = null;
            m_eventGeneratorManager = null;
        }

        /// <summary>
        /// Order matters here: m_genServices must be set before StartEventProcessorThreads, which
        /// reads ApplicationType, and the feeder list must exist before workers can reach
        /// SendEventBatchToEventFeeders. The ref parameters are only read, never reassigned.
        /// </summary>
        public void Initialise(ref ICommunicationsManager commsManager, IGeneralServicesManager genServices, ref IClientSubscriptionManager subscriptionManager, ref IEventStoreManager eventStoreManager, ref IBusinessModelManager businessModelManager, IEventPacketFactory eventPacketFactory, GetExistingEventsDelegate existingEventsMethod)
        {
            m_eventFeeders = new List<EventFeeder>();

            m_pendingEventsFromServer = new EventPacketSet();
            m_submitPendingEventLock = new object();

            // The true flag marks this as the real-time feeder, unlike the custom feeders built
            // with false. Subscribing routes any packet it raises back into SubmitEvent as a local
            // event.
            m_realTimeEventFeeder = new EventFeeder(true, genServices);
            m_realTimeEventFeeder.OnRaiseEventPacket += new OnEventPacketRaisedDelegate(OnEventFeederRaiseEventPacket);
            m_eventFeeders.Add(m_realTimeEventFeeder);

            m_genServices = genServices;
            m_eventStoreManager = eventStoreManager;
            m_businessModelManager = businessModelManager;
            m_commsManager = commsManager;
            
            //Initialise Event Generation Manager
            m_eventGeneratorManager = new EventGeneratorManager();

            //Initialise Server-side event queues
            m_existingBMEventsMethod = existingEventsMethod;
            m_serverEventPacketQueue = new Queue<EventPacketSet>();

            // The generators are bound to the real-time business model, so generated events are
            // based on that model's state.
            m_eventGeneratorManager.Initialise(eventPacketFactory, m_businessModelManager.GetRealTimeBusinessModel(), m_genServices.ApplicationType, m_genServices);

            //Start the worker threads
            StartEventProcessorThreads();
        }

        /// <summary>
        /// Builds one worker by default, or four for the listed server-side application types. The
        /// threads are background threads, so they do not keep the process alive. Any exception is
        /// swallowed, which can leave only some workers started.
        /// </summary>
        public void StartEventProcessorThreads()
        {
            try
            {
                m_eventProcessingWorkerThreadObjects = new List<EventQueueProcessorThread>();
                m_eventProcessingWorkerThreads = new List<Thread>();

                EventQueueProcessorThread epc = null;
                Thread thread = null;
                ThreadStart threadStart = null;


                // Example: with ApplicationType "DOME" four threads start, named EventFeeder0 to
                // EventFeeder3; any other type gets just EventFeeder0.
                int numberOfThreadsToStart = 1;
                if (m_genServices.ApplicationType == "BUSINESSMODELSERVER" ||
                    m_genServices.ApplicationType == "DOME" ||
                    m_genServices.ApplicationType == "DATAACQUISITION" ||
                    m_genServices.ApplicationType == "EVENTEDITOR")
                {
                    numberOfThreadsToStart = 4;
                }

                for (int i = 0; i < numberOfThreadsToStart; i++)
                {
                    // Only the first worker gets neverSleep true, so it rechecks an empty queue
                    // every 100 ms instead of every 2000 ms.
                    epc = new EventQueueProcessorThread(this, i == 0);
                    threadStart = new ThreadStart(epc.StartPolling);
                    thread = new Thread(threadStart);
                    thread.Name = "EventFeeder" + i.ToString();
                    thread.IsBackground = true;
                    thread.Start();
                    m_eventProcessingWorkerThreads.Add(thread);
                    m_eventProcessingWorkerThreadObjects.Add(epc);
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Sorts with EventPacket's own ordering and then reverses, so element 0 is the greatest
        /// packet; the list is left in descending order. Returns null when the list is empty.
        /// </summary>
        public EventPacket GetLatestEvent()
        {
            if (m_localEvents.Count > 0)
            {
                m_localEvents.Sort();
                m_localEvents.Reverse();
                return m_localEvents[0];
            }
            return null;
        }

        /// <summary>
        /// The list is sorted ascending first, so index 0 is the least packet. When 100 or more are
        /// held, that one is dropped and the method calls itself again until fewer than 100 remain.
        /// Example: with 100 held, one is removed, the call repeats with 99, and the new packet
        /// brings it back to 100.
        /// </summary>
        public void SubmitEvent(EventPacket eventPacket)
        {
            m_localEvents.Sort();
            if (m_localEvents.Count >= 100)
            {
                m_localEvents.RemoveAt(0);
                SubmitEvent(eventPacket);
                return; 
            }

            // A packet flagged as deleted is taken out of the list (matched by Equals) rather than
            // added, but it is still processed below.
            if (!eventPacket.HasBeenDeleted)
            {
                m_localEvents.Add(eventPacket);
            }
            else
            {
                m_localEvents.Remove(eventPacket);
            }
            // Passing true makes the generators run and stores every resulting packet in the event
            // store.
            ProcessEventPacket(eventPacket, true);
        }

        /// <summary>
        /// Whichever caller adds to an empty pending set becomes the flusher, and callers that find
        /// other packets already waiting just leave theirs for that flush. Example: A adds (count
        /// 1), B adds (count 2) and returns, then A flushes both. A packet added after A's Clear
        /// sees count 1 and flushes itself.
        /// </summary>
        public void SubmitServerEvent(EventPacket eventPacket)
        {

            lock (m_pendingEventsFromServer)
            {
                m_pendingEventsFromServer.Add(eventPacket);

                if (m_pendingEventsFromServer.Count > 1)
                {
                    return;
                }
            }

            lock (m_submitPendingEventLock)
            {
                EventPacketSet epSet = null;
                lock (m_pendingEventsFromServer)
                {
                    // The copy and Clear happen together under the pending-set lock, so a
                    // concurrent add lands either in this copy or in the fresh empty set, never in
                    // neither.
                    epSet = new EventPacketSet(m_pendingEventsFromServer);
                    m_pendingEventsFromServer.Clear();
                }

                SubmitServerBatchEvent(epSet);
            }

        }

        /// <summary>
        /// Only enqueues the set; processing happens later on a worker thread. The traced count
        /// includes the set just added.
        /// </summary>
        public void SubmitServerBatchEvent(EventPacketSet epSet)
        {
            int count = 0;

            lock (m_serverEventPacketQueue)
            {
                m_serverEventPacketQueue.Enqueue(epSet);
                count = m_serverEventPacketQueue.Count;
            }


            // Report the total number of event sets awaiting processing, including the current one being added
            MMTrace.TraceInformation("ADDED TO ER QUEUE - total packet sets: " + count.ToString());
        }


        public void IntialiseEventGenerators(IEventPacketFactory eventPacketFactory, IReferenceDataStore referenceDataStore)
        {
        }


        #endregion //Public Methods

        #region Private Methods

        /// <summary>
        /// Generators run only for local events or on a BUSINESSMODELSERVER, and the thread yields
        /// for 1 ms after every 50 packets. Only generated packets are stored here, all with state
        /// Pass. The originals are then placed ahead of them, each subscriber is notified per
        /// packet and once for the whole batch, and the combined set is sent to the feeders. The
        /// bool SendEventBatchToEventFeeders returns is not used. Exceptions are traced and
        /// rethrown.
        /// </summary>
        private void ProcessEventPacketBatch(EventPacketSet epSet, bool isLocalClientEvent, bool skipStoringToLocalDatabase)
        {
            try
            {
                BusinessLogicState processingState = BusinessLogicState.Pass;

                EventPacketSet epGeneratedEvents = new EventPacketSet();

                int ii = 0;

                if (isLocalClientEvent || m_genServices.ApplicationType == "BUSINESSMODELSERVER")
                {
                    //Task: if this is a client event, allow the client-side event generators to create new events based on this one..
                    foreach (EventPacket ep in epSet)
                    {
                        // Also, keep track of genrated events for raising of OnEventReceived/OnEventBatchReceived
                        m_eventGeneratorManager.GenerateEvents(ep, ref epGeneratedEvents);
                        ii++;
                        if (ii >= 50)
                        {
                            Thread.Sleep(1);
                            ii = 0;
                        }
                    }
                }

                ClientId localClientId = m_genServices.GetClientId();

                foreach (EventPacket ep in epGeneratedEvents)
                {
                    // The server-queue path passes skip true, so a generated packet whose ClientId
                    // differs from the local one is not stored; with skip false every generated
                    // packet is stored.
                    if (!skipStoringToLocalDatabase || ep.ClientId == localClientId)
                    {
                        m_eventStoreManager.AddEventPacket(ep, processingState);
                    }
                }

                //insert it at the start to ensure it is sent later in the list
                epGeneratedEvents.InsertRange(0, epSet);

                if (epGeneratedEvents.Count > 0)
                {
                    //notify any subscribers of each event
                    try
                    {
                        if (OnEventReceived != null)
                        {
                            foreach (EventPacket ep in epGeneratedEvents)
                            {
                                foreach (OnEventsReceivedDelegate dlg in OnEventReceived.GetInvocationList())
                                {
                                    // BeginInvoke runs each handler asynchronously so this loop
                                    // does not wait on subscribers. The flag is true when that
                                    // packet's own ClientId is the local one. Example: 3 packets
                                    // and 2 handlers give 6 calls.
                                    dlg.BeginInvoke(ep.ClientId == localClientId, ep, null, null);
                                }
                            }
                        }
                    }
                    catch (Exception oere)
                    {
                        string errorText = string.Format("EventRoutingManager.ProcessEventPacketBatch: exception while trying to raise the OnEventReceived event asynchronously: {0}", oere);
                        MMTrace.TraceError(TraceCategory.System, errorText);
                        MMDebug.Assert(false, errorText);
                        throw;
                    }

                    //notify any subscribers of each batch
                    try
                    {
                        if (OnEventBatchReceived != null)
                        {
                            foreach (OnEventBatchReceivedDelegate dlg in OnEventBatchReceived.GetInvocationList())
                            {
                                // Every batch handler receives the same set object that is then
                                // handed to the feeders below.
                                dlg.BeginInvoke(epGeneratedEvents, null, null);
                            }
                        }
                    }
                    catch (Exception oebre)
                    {
                        string errorText = string.Format("EventRoutingManager.ProcessEventPacketBatch: exception while trying to raise the OnEventBatchReceived event asynchronously: {0}", oebre);
                        MMTrace.TraceError(TraceCategory.System, errorText);
                        MMDebug.Assert(false, errorText);
                        throw;
                    }
                }
                

                SendEventBatchToEventFeeders(epGeneratedEvents);

            }
            catch (Exception e)
            {
                string errorMessage = "EventRoutingManager.ProcessEventPacketBatch: exception: " + e.Message;
                MMTrace.TraceError(TraceCategory.System, errorMessage);
                throw;
            }
        }

        /// <summary>
        /// Adds the packets currently in flight to the number of queued sets, which are counted as
        /// sets, not packets. Example: 250 packets processing and 3 sets queued give 253. Any
        /// exception yields 0.
        /// </summary>
        public long GetEventRouterServerQueueSize()
        {
            long count = 0;
            try
            {
                // Number currently being processed
                count = Interlocked.Read(ref m_eventsCurrentlyProcessing);

                lock (m_serverEventPacketQueue)
                {
                    MMTrace.TraceInformation("Number of ER Processing events: " + count.ToString());
                    count += m_serverEventPacketQueue.Count;
                }
                
            }
            catch (Exception)
            {
                count = 0;
            }
            return count;
        }

        /// <summary>
        /// Uses the full DateTime range, so every queued event qualifies.
        /// </summary>
        public void GetEventsCurentlyInEventRouterServerQueue(out Hashtable eventKeys)
        {
            GetEventsCurentlyInEventRouterServerQueueForSync(out eventKeys, DateTime.MinValue, DateTime.MaxValue);
        }
            
        /// <summary>
        /// Maps EventKey to EditTimestamp for packets whose EventTime lies in the inclusive window,
        /// first from a copy of the server queue taken under its lock and then from each feeder's
        /// queued events. When a key appears more than once, the first entry found is kept.
        /// Exceptions are swallowed, leaving whatever was collected so far.
        /// </summary>
        public void GetEventsCurentlyInEventRouterServerQueueForSync(out Hashtable eventKeys, DateTime startDateTime, DateTime endDateTime)
        {
            eventKeys = new Hashtable();

            try
            {
                lock (m_serverEventPacketQueue)
                {
                    EventPacketSet[] eventPacketSetArray = new EventPacketSet[m_serverEventPacketQueue.Count];                                        
                    m_serverEventPacketQueue.CopyTo(eventPacketSetArray, 0);

                    foreach (EventPacketSet eventPacketSet in eventPacketSetArray)
                    {
                        foreach (EventPacket eventPacket in eventPacketSet)
                        {
                            if ((eventPacket.EventTime >= startDateTime) && (eventPacket.EventTime <= endDateTime) && !eventKeys.ContainsKey(eventPacket.EventKey))
                            {
                                eventKeys.Add(eventPacket.EventKey, eventPacket.EditTimestamp);
                            }
                        }
                    }
                }

                Dictionary<long, EventPacket> eventDictionary = null;

                foreach (EventFeeder ef in m_eventFeeders)
                {
                    ef.GetQueuedEvents(out eventDictionary);

                    foreach (EventPacket ep in eventDictionary.Values)
                    {
                        if ((ep.EventTime >= startDateTime) && (ep.EventTime <= endDateTime) && !eventKeys.Contains(ep.EventKey))
                        {
                            eventKeys.Add(ep.EventKey, ep.EditTimestamp);
                        }
                    }
                }

               
            }
            catch (Exception)
            {
                
            }
        }


        /// <summary>
        /// Several workers call this at once. Each one dequeues whole sets under the lock, so no
        /// set is processed twice, but batches from different workers may run in parallel and
        /// finish out of order.
        /// </summary>
        public long ProcessServerEventQueue()
        {
            // Function returns the number of events processed during this call (could be zero).
            long totalEventsProcessed = 0;
          
            try
            {
                EventPacketSet epSet = new EventPacketSet();

                
                List<EventPacketSet> packetSetList = new List<EventPacketSet>();

                lock (m_serverEventPacketQueue)
                {
                    long totalEventsAvailableToProcess = 0;
                    EventPacketSet _epSet = null;

                    // Sets are never split, so a batch can go over 1000. Example: queued sets of
                    // 600, 600 and 300 give a batch of 1200, and the 300 stay queued. A null entry
                    // ends the dequeue and is dropped.
                    while (m_serverEventPacketQueue.Count > 0 && totalEventsAvailableToProcess < 1000)
                    {
                        _epSet = m_serverEventPacketQueue.Dequeue();
                        if (_epSet == null)
                        {
                            break;
                        }

                        totalEventsAvailableToProcess += _epSet.Count;

                        packetSetList.Add(_epSet);
                    }

                    if (m_serverEventPacketQueue.Count > 0)
                    {
                        MMTrace.TraceInformation("REMOVE FROM ER QUEUE - total packet sets: " + m_serverEventPacketQueue.Count);
                    }
                }

                foreach (EventPacketSet _epSet in packetSetList)
                {
                    epSet.AddRange(_epSet);
                }

                //Process this event set
                if (epSet != null)
                {

                    if (epSet.Count > 0)
                    {
                        // Raised before processing and lowered after it, so
                        // GetEventRouterServerQueueSize still counts these packets after they have
                        // left the queue.
                        Interlocked.Add(ref m_eventsCurrentlyProcessing, epSet.Count);
                    }

                    totalEventsProcessed = epSet.Count;

                    // Server packets are not local (false) and are not stored unless generated for
                    // this client (true).
                    ProcessEventPacketBatch(epSet, false, true);

                    if (epSet.Count > 0)
                    {
                        Interlocked.Add(ref m_eventsCurrentlyProcessing, epSet.Count * -1);
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }
            // Zero tells the polling worker to wait before trying again.
            return totalEventsProcessed;
        }

        /// <summary>
        /// Handles one packet and whatever the generators derive from it, with the original first.
        /// Each packet is announced to OnEventReceived and also as a one-packet batch, then sent to
        /// the feeders, and it is stored only for local events. The local flag given to handlers
        /// compares the original packet's ClientId, so generated packets get the same flag.
        /// </summary>
        private void ProcessEventPacket(EventPacket eventPacket, bool isLocalClientEvent)
        {


            try
            {
                ClientId clientId = eventPacket.ClientId;
                
                ClientId localClientId = m_genServices.GetClientId();

                BusinessLogicState processingState = BusinessLogicState.Pass;

                EventPacketSet epSetAllEvents = new EventPacketSet();
                epSetAllEvents.Add(eventPacket);

                if (isLocalClientEvent || m_genServices.ApplicationType == "BUSINESSMODELSERVER")
                {
                    //Task:  if this is the client, then allow the event generators to create
                    //new events based on this one....
                    m_eventGeneratorManager.GenerateEvents(eventPacket, ref epSetAllEvents);
                }

                //notify those who want to know!!
                foreach (EventPacket epAll in epSetAllEvents)
                {
                    if (OnEventReceived != null)
                    {
                        foreach (OnEventsReceivedDelegate dlg in OnEventReceived.GetInvocationList())
                        {
                            dlg.BeginInvoke(clientId == localClientId, epAll, null, null);
                        }
                    }

                    if (OnEventBatchReceived != null)
                    {
                        EventPacketSet epSetSingle = new EventPacketSet();
                        epSetSingle.Add(epAll);

                        foreach (OnEventBatchReceivedDelegate dlg2 in OnEventBatchReceived.GetInvocationList())
                        {
                            dlg2.BeginInvoke(epSetSingle, null, null);
                        }
                    }

                    // The stored state depends on whether every feeder accepted the event. A
                    // single refusal marks it Warning (awaiting external sync).
                    if (SendEventToEventFeeders(epAll))
                    {
                        processingState = BusinessLogicState.Pass;
                    }
                    else
                    {
                        processingState = BusinessLogicState.Warning;
                    }

                    if (isLocalClientEvent)
                    {
                        m_eventStoreManager.AddEventPacket(epAll, processingState);
                    }
                }



            }
            catch (Exception err)
            {
                MMTrace.TraceError("Exception thrown in EventRoutingManager.SendEventToBusinessModel: " + err.Message);
                throw err;
            }

        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so after one feeder returns false the later feeders are
        /// not called. Example: with feeders A, B and C, if B refuses, C never receives the packet
        /// and the result is false.
        /// </summary>
        private bool SendEventToEventFeeders(EventPacket eventPacket)
        {
            bool isOK = true;

            foreach (EventFeeder ef in m_eventFeeders)
            {
                isOK = isOK && ef.SubmitEventPacket(eventPacket);
            }

            return isOK;
        }

        /// <summary>
        /// Same short-circuit rule as SendEventToEventFeeders, applied to a whole set.
        /// </summary>
        private bool SendEventBatchToEventFeeders(EventPacketSet epSet)
        {
            bool isOK = true;

            foreach (EventFeeder ef in m_eventFeeders)
            {
                isOK = isOK && ef.SubmitEventPacketBatch(epSet);
            }

            return isOK;
        }
        #endregion //Private Methods

        #region Synchronisation

        /// <summary>
        /// Any failure is traced and rethrown to the caller.
        /// </summary>
        public void SynchroniseEventsFromServer(DateTime startDateTime, DateTime endDateTime)
        {
            try
            {
                Hashtable processedSet = null;

                IBusinessModel businessModel = m_businessModelManager.GetRealTimeBusinessModel();
                businessModel.GetProcessedEvents(out processedSet);

                // The server sends the events of the period that the model has not processed;
                // they come back in through SubmitServerBatchEvent.
                m_commsManager.GetEventServerEvents("SynchroniseEventsFromServer", EventRequestType.REALTIME, startDateTime, endDateTime, true);
            }
            catch (Exception e)
            {
                MMTrace.TraceError("Error synchronising event set with server: " + e.ToString());
                throw e;
            }
        }

        public IEventFeeder GetRealTimeEventFeeder()
        {
            return m_realTimeEventFeeder;
        }

        /// <summary>
        /// The new feeder is built with false, so it is not real-time. It gets every packet routed
        /// after this call, and its own raised packets flow into SubmitEvent; Dispose disposes it
        /// along with the others.
        /// </summary>
        public IEventFeeder CreateCustomEventFeeder()
        {
            EventFeeder customEventFeeder = new EventFeeder(false, m_genServices);
            List<EventFeeder> eventFeeders = new List<EventFeeder>(m_eventFeeders);
            eventFeeders.Add(customEventFeeder);
            m_eventFeeders = eventFeeders;

            customEventFeeder.OnRaiseEventPacket += new OnEventPacketRaisedDelegate(OnEventFeederRaiseEventPacket);
            
            return customEventFeeder;
        }

        /// <summary>
        /// Feeder-raised packets re-enter routing as local events, so generators run on them and
        /// they are stored.
        /// </summary>
        private void OnEventFeederRaiseEventPacket(EventPacket ep)
        {
            SubmitEvent(ep);
        }


        #endregion

        #region Properties

        /// <summary>
        /// Fixed package identifier, independent of the assembly name.
        /// </summary>
        public string PackageName
        {
            get
            {
                return "EventRoutingManager";
            }
        }

        /// <summary>
        /// Read from the assembly that contains this class at the time of the call.
        /// </summary>
        public Version PackageVersion
        {
            get
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            }
        }

        /// <summary>
        /// Replays stored events that the business model has not processed yet. Example: if the
        /// store holds keys 1, 2 and 3 and the delegate reports 2 as processed, only 1 and 3 are
        /// routed. It needs the delegate given to Initialise, and errors are traced and rethrown.
        /// </summary>
        public void SynchroniseEventsFromLocalStore()
        {
            try
            {
                EventPacketSet epSet = m_eventStoreManager.GetEvents(false);
                Hashtable processedSet = null;
                m_existingBMEventsMethod(out processedSet);

                //ok, just locally process them 
                EventPacketSet epSetToProcess = new EventPacketSet();

                foreach (EventPacket ep in epSet)
                {
                    if (!processedSet.ContainsKey(ep.EventKey))
                    {
                        epSetToProcess.Add(ep);
                    }
                }

                if (epSetToProcess.Count > 0)
                {
                    // Marked local so generators run on them, with skip true so that only
                    // generated packets belonging to this client are written back to the store.
                    ProcessEventPacketBatch(epSetToProcess, true, true);
                }
            }
            catch (Exception err)
            {
                MMTrace.TraceError("Error synchronising local events with business model: " + err.ToString());
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Feeders are disposed first; then every worker is told to stop before any is joined, so
        /// the workers wind down in parallel. Join blocks until each worker's current
        /// ProcessServerEventQueue call returns. Exceptions are swallowed.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (m_eventFeeders != null)
                {
                    foreach (EventFeeder ef in m_eventFeeders)
                    {
                        ef.Dispose();
                    }
                }

                if (m_eventProcessingWorkerThreadObjects != null)
                {
                    foreach (EventQueueProcessorThread ep in m_eventProcessingWorkerThreadObjects)
                    {
                        ep.StopPolling();
                    }
                    foreach (Thread thread in m_eventProcessingWorkerThreads)
                    {
                        thread.Join();
                    }
                }
                
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Runs one worker's polling loop: it keeps draining the router's server queue and waits only
    /// when a call finds nothing to process.
    /// </summary>
    internal class EventQueueProcessorThread
    {
        #region Instance Variables
        /// <summary>
        /// Back reference used only to call ProcessServerEventQueue.
        /// </summary>
        private EventRoutingManager m_eventRoutingManager;
        private bool m_isPolling;
        private bool m_threadHasFinished;

        // There is a lot of thread activity. Busy waits throttle performance, but thread sleeps also raise activity. Wait on a manual reset event with a timeout...

        private ManualResetEvent m_threadYield;
        /// <summary>
        /// True only for the first worker; it picks a 100 ms idle wait instead of 2000 ms.
        /// </summary>
        private bool m_neverSleep;

        #endregion //Instance Variables

        #region Constructor

        public EventQueueProcessorThread(EventRoutingManager er, bool neverSleep)
        {
            m_threadYield = new ManualResetEvent(false);
            m_eventRoutingManager = er;
            m_isPolling = false;
            m_threadHasFinished = false;
            m_neverSleep = neverSleep;
        }
        #endregion //Constructor

        #region Public Methods
        /// <summary>
        /// Runs on the worker thread until StopPolling. While work keeps arriving it loops with no
        /// wait. An exception is traced and leaves eventsProcessed at 0, so the worker then waits
        /// before it retries.
        /// </summary>
        public void StartPolling()
        {
            m_threadHasFinished = false;
            m_isPolling = true;
            while (m_isPolling)
            {
                // Keep looking (and working) until the queue is empty...
                long eventsProcessed = 0;
                try
                {
                    eventsProcessed = m_eventRoutingManager.ProcessServerEventQueue();
                }
                catch (Exception e)
                {
                    MMTrace.TraceError("Exception thrown in EventQueueProcessorThread.StartPolling: " + e.ToString());
                }
                if (eventsProcessed == 0)
                {
                    // Wait for an event to add to the queue, or the finish event, or timeout after two seconds

                    if (!m_neverSleep)
                    {
                        m_threadYield.WaitOne(2000, false);
                    }
                    else
                    {
                        m_threadYield.WaitOne(100, false);
                    }
                }
            }
            m_threadHasFinished = true;
        }

        /// <summary>
        /// Clears the flag before Set so that the woken loop sees false and exits at once instead
        /// of waiting out its timeout.
        /// </summary>
        public void StopPolling()
        {
            m_isPolling = false;
            m_threadYield.Set();
        }

        #endregion //Public Methods

        #region Properties
        /// <summary>
        /// Returns the flag indicating whether this thread has finished polling for events
        /// </summary>
        public bool HasThreadFinished
        {
            get
            {
                return m_threadHasFinished;
            }
        }

        #endregion //Properties
    }
}
