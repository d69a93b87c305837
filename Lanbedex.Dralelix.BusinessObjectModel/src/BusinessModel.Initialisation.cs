/*
 * Initialises the partial BusinessModel and handles the notifications it raises afterwards.
 * Initialise stores the injected services, creates any working collections still missing, starts
 * the shift threads, refreshes reference data, loads saved state, subscribes to reference-data
 * events, and then starts processor threads, notification threads and timers, in that order. Shift
 * changes, async enquiry results and reference-group changes reach subscribers through
 * BeginInvoke, one call per delegate in the invocation list, so callers are not held up by
 * subscribers. Reference-group changes are queued under a lock by the store's handler and later
 * drained in one batch by ProcessPendingRefGroupUpdates.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.EventProcessors.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    public partial class BusinessModel : IBusinessModel, IBusinessModelReader, IBusinessModelAsyncQueryStore, IComparable
    {
        /// <summary>
        /// Initialise the business model
        /// </summary>
        public void Initialise(DateTime ceilingDateTime, ref IReferenceDataStore referenceDataStore, ref EventProcessorGroupManager processorGroupManager, IEventPacketFactory eventPacketFactory, bool isLightWeightBusinessModel, ClientId localClientId, string applicationId, IGeneralServicesManager genServices, string serialisationPath, bool shouldSerialisationBeCompressed, string serialisationBackupPath)
        {
            // The matching "Finishing" trace is written only when the try block completes, so a
            // start trace without its finish marks a failed initialisation.
            MMTrace.TraceInformation("Beginning business object pool initialisation");
            try
            {
                // Initialise internals.
                m_applicationID = applicationId;
                // Only the BUSINESSMODELSERVER and DOME applications keep notifications inside the
                // model; every other applicationId, including unknown ones, gets true. The
                // comparison is exact and case-sensitive.
                if (applicationId == "BUSINESSMODELSERVER" || applicationId == "DOME")
                    m_raiseNotificationsOutOfBusinessModel = false;
                else
                    m_raiseNotificationsOutOfBusinessModel = true;

                m_localClientId = localClientId;
                m_isLightWeightBusinessModel = isLightWeightBusinessModel;
                m_ceilingDateTime = ceilingDateTime;
                m_referenceDataStore = referenceDataStore;
                // These five fields are replaced on every call, so a repeated Initialise discards
                // their earlier contents. The null-guarded collections below survive a repeated
                // call.
                m_missingDataTokenGroups = new List<string>();
                m_operatorQualificationManager = new BMOperatorQualificationManager();
                m_registeredShifts = new Dictionary<Shift, ShiftRegistrationDetails>();
                m_currentShiftMovementsCache = new BMCurrentTotalShiftMovements(this);
                m_genServices = genServices;
                m_eventProcessorGroupManager = processorGroupManager;
                m_eventPacketFactory = eventPacketFactory;

                // Each working collection is created only if it is still null, so contents already
                // present when Initialise is called are kept rather than reset.
                if (m_processedEventsCollection == null)
                    m_processedEventsCollection = new Dictionary<long, long>();
                if (m_eventProcessingLockObjects == null)
                    m_eventProcessingLockObjects = new Dictionary<long, object>();
                if (m_locationBusinessObjects == null)
                    m_locationBusinessObjects = new SortedList<string, IBusinessObject>();
                if (m_personBusinessObjects == null)
                    m_personBusinessObjects = new SortedList<string, IBusinessObject>();
                if (m_equipmentBusinessObjects == null)
                    m_equipmentBusinessObjects = new SortedList<string, IBusinessObject>();
                if (m_currentValidationMessages == null)
                    m_currentValidationMessages = new BusinessModelValidationMessageManager();
                if (m_pendingAsynchronousQueries == null)
                    m_pendingAsynchronousQueries = new SortedList<Int64, IAsyncBusinessModelQuery>();
                if (m_pendingAsynchronousEnquiries == null)
                    m_pendingAsynchronousEnquiries = new SortedList<Int64, IAsyncBusinessModelEnquiry>();
                if (m_pendingEventsWaitingForReferenceData == null)
                    m_pendingEventsWaitingForReferenceData = new System.Collections.ArrayList();
                if (m_generateMeasureDefintionManager == null)
                    m_generateMeasureDefintionManager = new BMGenerateMeasures();
                if (m_zoneHandler == null)
                    m_zoneHandler = new BMZoneManager();
                if (m_shiftRosterManager == null)
                    m_shiftRosterManager = new BMShiftRosterManager();
                if (m_haulDistanceManager == null)
                    m_haulDistanceManager = new BMHaulDistanceData();
                if (m_currentActiveShiftKey == null)
                    m_currentActiveShiftKey = new SortedList<string, string>();
                if (m_eventProcessingQueue == null)
                    m_eventProcessingQueue = new Dictionary<long, EventPacket>();
                if (m_eventsCurrentlyBeingProcessed == null)
                    m_eventsCurrentlyBeingProcessed = new Dictionary<long, long>();
                if (m_eventProcessingQueuePositionEvents == null)
                    m_eventProcessingQueuePositionEvents = new Dictionary<long, EventPacket>();
                if (m_eventProcessingQueueLocalEvents == null)
                    m_eventProcessingQueueLocalEvents = new Dictionary<long, EventPacket>();
                if (m_eventsCurrentlyBeingProcessedIntoBusinessModelQueues == null)
                    m_eventsCurrentlyBeingProcessedIntoBusinessModelQueues = new Dictionary<long, EventPacket>();
                if (m_duplicateEventPacketQueue == null)
                    m_duplicateEventPacketQueue = new Dictionary<long, EventPacket>();

                // Only the server starts shifts automatically.
                if (applicationId == "BUSINESSMODELSERVER")
                    StartAutomatedShiftStartThread();

                // The attribute data is initialised with the lightweight flag stored just above,
                // so m_isLightWeightBusinessModel must be assigned before this block runs.
                if (m_systemLevelAttributes == null)
                {
                    m_systemLevelAttributes = new BusinessModelAttributeData();
                    m_systemLevelAttributes.Initialise(m_isLightWeightBusinessModel);
                }

                // The code/description cache is keyed first by an outer string and then by an
                // inner string, each leaf holding a CodeDescriptionPair.
                if (m_cdpCache == null)
                    m_cdpCache = new Dictionary<string, Dictionary<string, CodeDescriptionPair>>();

                // The shift-change monitor starts for every applicationId, while the automated
                // shift-start thread above starts only on the server. Both start before saved
                // state is loaded.
                StartCurrentShiftChangeMonitorThread();
                // Reference data is refreshed before saved state is read in. The backup path is
                // tried only when the primary load returns false, and the backup's own result is
                // not checked, so initialisation carries on even if both loads fail.
                RefreshReferenceData();

                // Load last known state of business model, falling back to the backup.
                if (!SerialiseModelIn(serialisationPath, shouldSerialisationBeCompressed))
                    SerialiseModelIn(serialisationBackupPath, shouldSerialisationBeCompressed);

                // Load the components.
                InitialiseBusinessObjects();

                // Subscribe to ref major version and object published events.
                ((IReferenceDataReader)m_referenceDataStore).OnReferenceGroupMajorVersionPublished += OnReferenceGroupMajorVersionPublished;
                ((IReferenceDataReader)m_referenceDataStore).OnReferenceGroupObjectChanged += OnReferenceGroupObjectChanged;

                // Initialise the event processor manager.
                m_eventProcessorGroupManager.OnLogMessage += LogMessage;
                // Processor threads start only after the business objects are loaded and the
                // reference-data and log handlers are attached, so events processed from here on
                // find those objects and handlers in place.
                StartProcessorThreads();

                // Notification threads for the client.
                if (applicationId != "DOME" &&
                   applicationId != "DATAACQUISITION" &&
                    applicationId != "MDU" &&
                        applicationId != "BUSINESSMODELSERVER")
                {
                    // Clients outside the four named applications get notification threads now.
                    // Others can start them later through StartChangeNotifications, and the guard
                    // in StartNotificationThreads makes a second start return at once.
                    StartNotificationThreads();
                }

                // Ready async queries.
                if (!isLightWeightBusinessModel)
                {
                    // The timer starts right away and then fires every 1000 ms. The TKPH timer
                    // fires every TKPH_INTERVAL ms.
                    m_asynchronousQueryTimer = new System.Threading.Timer(OnAsyncTimerFired);
                    // A due time of 0 makes the first OnAsyncTimerFired run straight away on a
                    // thread-pool thread. Later runs follow every 1000 ms and can overlap if a
                    // callback runs longer than that.
                    m_asynchronousQueryTimer.Change(0, 1000);
                    m_TKPHUpdateTimer = new System.Threading.Timer(CalculateTKPH);
                    // Both the due time and the period are TKPH_INTERVAL, so the first
                    // CalculateTKPH run waits one full interval.
                    m_TKPHUpdateTimer.Change(TKPH_INTERVAL, TKPH_INTERVAL);
                }

                // The pulse timer is created for every model, lightweight or not, and fires first
                // with no delay.
                m_pulseTimer = new System.Threading.Timer(OnPulse);
                m_pulseTimer.Change(0, PULSETIMERINTERVAL);
            }
            catch (Exception ex)
            {
                // Only the message goes to the trace. The full exception text goes to the debug
                // assert on the next line, and the exception is then thrown on to the caller.
                MMTrace.TraceError("Exception thrown during BusinessObjectPool initialisation: " + ex.Message);
                MMDebug.Assert(false, ex.ToString());
                throw ex;
            }

            MMTrace.TraceInformation("Finishing business object pool initialisation");
        }

        /// <summary>
        /// This is invoked to actually raise the shift changed event
        /// The set current shift vars are called from the event packet processor thread
        /// so we cant raise them there as an application will evaluate the new shift
        /// and may load data that has not yet been processed triggering a load from server etc.
        /// </summary>
        /// <param name="newShift"></param>
        /// <param name="prevShift"></param>
        public void NotifyThatCurrentShiftHasChanged(Shift newShift, Shift prevShift)
        {
            try
            {
                // Started events are raised only when a new shift is supplied. Each subscriber is
                // invoked separately with BeginInvoke, so a slow subscriber does not delay the
                // others or this thread.
                if (m_onCurrentShiftStarted != null && newShift != null)
                {
                    foreach (Delegate del in m_onCurrentShiftStarted.GetInvocationList())
                    {
                        OnShiftChangedDelegate cb = (OnShiftChangedDelegate)del;
                        cb.BeginInvoke(newShift, null, null);
                    }
                }

                // For the ended event, the shift passed in is used only for its key. Subscribers
                // receive the model's own Shift for that key, looked up under the roster manager
                // lock, and if the key is not found, no ended event is raised.
                if (m_onCurrentShiftEnded != null && prevShift != null)
                {
                    Shift prevShiftFromModel = null;
                    lock (m_shiftRosterManager)
                    {
                        m_shiftRosterManager.GetInfoForGivenShiftKey(prevShift.GetShiftKey(), out prevShiftFromModel);
                    }

                    if (prevShiftFromModel != null)
                    {
                        foreach (Delegate del in m_onCurrentShiftEnded.GetInvocationList())
                        {
                            OnShiftChangedDelegate cb = (OnShiftChangedDelegate)del;
                            cb.BeginInvoke(prevShiftFromModel, null, null);
                        }
                    }
                }

                // The shift-information event is raised whenever it has subscribers, even when
                // both shifts are null.
                if (m_onShiftInformationChanged != null)
                {
                    foreach (Delegate del in m_onShiftInformationChanged.GetInvocationList())
                    {
                        EventVoidDelegate cb = (EventVoidDelegate)del;
                        cb.BeginInvoke(null, null);
                    }
                }

                // Business objects are told of the change only for a new shift, using its start
                // time and roster code. The three trailing false arguments are passed unchanged.
                if (newShift != null)
                {
                    NotifyBusinessObjectsThatShiftHasChanged(newShift.ShiftStartDateTime, 
                        newShift.RosterCode, 
                        false,
                        false,
                        false);
                }
            }
            catch (System.Exception ex)
            {
                // Failures are asserted in debug and otherwise swallowed, so a caller never sees
                // an exception from this method, and notifications after the failing step are
                // skipped.
                MMDebug.Assert(false, ex.ToString());
            }
        }

        /// <summary>
        /// Runs AutomatedShiftStartThread.StartPolling on its own thread. IsBackground is left at
        /// its default of false, so this thread is a foreground thread.
        /// </summary>
        private void StartAutomatedShiftStartThread()
        {
            try
            {
                AutomatedShiftStartThread asstObject = new AutomatedShiftStartThread(m_eventPacketFactory, this);

                ThreadStart threadD = new ThreadStart(asstObject.StartPolling);
                Thread thread = new Thread(threadD);
                thread.Name = "AutomaticShiftStart";
                thread.Priority = ThreadPriority.BelowNormal;
                // The thread is stored together with its polling object so both can be reached
                // later through one field.
                m_automatedShiftStartThread = new KeyValuePair<Thread, AutomatedShiftStartThread>(thread, asstObject);
                thread.Start();
            }
            catch (System.Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                // Unlike the shift notification method, a failure here is thrown on, so it ends
                // Initialise through its catch block.
                throw;
            }
        }

        /// <summary>
        /// Same pattern as the automated shift-start thread, but it runs
        /// ShiftChangeMonitorThread.StartPolling, gets only the model, and starts for every
        /// application.
        /// </summary>
        private void StartCurrentShiftChangeMonitorThread()
        {
            try
            {
                ShiftChangeMonitorThread scmtObject = new ShiftChangeMonitorThread(this);

                ThreadStart threadD = new ThreadStart(scmtObject.StartPolling);
                Thread thread = new Thread(threadD);
                thread.Name = "ShiftChangeMonitor";
                thread.Priority = ThreadPriority.BelowNormal;
                // A repeated call replaces this field, and the earlier thread keeps running.
                m_shiftChangeMonitorThread = new KeyValuePair<Thread, ShiftChangeMonitorThread>(thread, scmtObject);
                thread.Start();
            }
            catch (System.Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// loads the config object
        /// </summary>
        /// <param name="configObject"></param>
        private void LoadProcessorThreadConfiguration(out BusinessModelProcessorThreadConfiguration configObject)
        {
            // Callers always get a value assigned. If GetMachineConfiguration throws, the
            // default-constructed object stays as the result. If it returns an object of another
            // type, the `as` cast gives null.
            configObject = null;
            try
            {
                configObject = new BusinessModelProcessorThreadConfiguration();
                // The empty string is passed as the second argument. The returned object replaces
                // the default instance.
                configObject = ConfigurationManager.GetMachineConfiguration(configObject, "") as BusinessModelProcessorThreadConfiguration;
            }
            catch (System.Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
            }
        }

        /// <summary>
        /// Begin polling for items to process
        /// </summary>
        private void StartProcessorThreads()
        {
            // The thread counts come from machine configuration, and conf is dereferenced without
            // a null check in the loop below.
            BusinessModelProcessorThreadConfiguration conf = null;
            LoadProcessorThreadConfiguration(out conf);

            // The lists are created anew on each call, so the model tracks only the threads from
            // the latest start.
            m_eventProcessingWorkerThreadObjects = new List<BusinessModelProcessThread>();
            m_eventProcessingWorkerThreads = new List<Thread>();
            BusinessModelProcessThread bmptObject = null;
            Thread thread = null;
            ThreadStart threadD = null;

            // Threads take roles by index: the first TotalLocalEventProcessingThreads are local,
            // the next TotalPositionEventProcessingThreads are position, and the rest are neither.
            // With 10 total, 2 local and 5 position, threads 7 to 9 have both flags false.
            for (int i = 0; i < conf.TotalProcessingThreads; i++)
            {
                // A thread is local when its index is below the local count. With a local count of
                // 0, no thread is local.
                bool isLocalEventProcessingThread = (i < conf.TotalLocalEventProcessingThreads);
                // A thread takes position events only when it is not a local thread and i is below
                // the local plus position thread count. With 2 local and 5 position threads,
                // i = 2 to 6 qualify.
                bool isPositionEventProcessingThread = (!isLocalEventProcessingThread && i < conf.TotalLocalEventProcessingThreads + conf.TotalPositionEventProcessingThreads);

                // The fourth argument is always true. The fifth is true for local and position
                // threads and false for the rest. The last is true only for thread 0, so exactly
                // one processor object gets that flag when TotalProcessingThreads is positive.
                bmptObject = new BusinessModelProcessThread(this, isPositionEventProcessingThread, isLocalEventProcessingThread,
                    true, (isLocalEventProcessingThread ? true : isPositionEventProcessingThread),
                    i == 0);
                threadD = new ThreadStart(bmptObject.StartPolling);
                thread = new Thread(threadD);
                thread.Name = "BMProcessThread" + i.ToString();
                thread.Priority = ThreadPriority.Normal;
                // Background threads do not keep the process alive once all foreground threads
                // have ended.
                thread.IsBackground = true;
                thread.Start();

                // Each thread and its polling object are added at the same index, so position i in
                // both lists refers to the same worker.
                m_eventProcessingWorkerThreads.Add(thread);
                m_eventProcessingWorkerThreadObjects.Add(bmptObject);
            }
        }

        /// <summary>
        /// loads the config object
        /// </summary>
        /// <param name="configObject"></param>
        private void LoadNotificationThreadConfiguration(out BusinessModelNotificationThreadConfiguration configObject)
        {
            // Works like LoadProcessorThreadConfiguration: on an exception the default instance is
            // returned, and on a wrong type from the lookup, null.
            configObject = null;
            try
            {
                configObject = new BusinessModelNotificationThreadConfiguration();
                configObject = ConfigurationManager.GetMachineConfiguration(configObject, "") as BusinessModelNotificationThreadConfiguration;
            }
            catch (System.Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
            }
        }

        /// <summary>
        /// Begin notifications
        /// </summary>
        public void StartChangeNotifications()
        {
            try
            {
                // A second call returns without starting more threads because of the null guard on
                // m_notificationThreadObjects.
                StartNotificationThreads();
            }
            catch (System.Exception ex)
            {
                // Unlike SwitchBusinessObjectNotificationState, failures here are thrown on to the
                // caller after the debug assert.
                MMDebug.Assert(false, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Switch item notifications on or off for all business objects
        /// </summary>
        private void SwitchBusinessObjectNotificationState(bool raiseNotifications)
        {
            // AllBusinessObjects is walked in order. Any exception, including a failed cast to
            // BusinessObject, ends the loop silently, so objects after that point keep their
            // previous setting.
            try
            {
                foreach (IBusinessObject bo in AllBusinessObjects)
                {
                    ((BusinessObject)bo).RaiseNotificationsOutOfBusinessModel = raiseNotifications;
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Begin polling for items to process
        /// </summary>
        private void StartNotificationThreads()
        {
            // The object list doubles as the started flag, and it is assigned before the threads
            // are created.
            if (m_notificationThreadObjects != null)
                return;

            // Switch notification state.
            SwitchBusinessObjectNotificationState(true);

            // Load configuration.
            BusinessModelNotificationThreadConfiguration conf = null;
            // Business objects are switched to raise notifications before the configuration is
            // read and before any notification thread starts.
            LoadNotificationThreadConfiguration(out conf);

            // Create out threads.
            m_notificationThreadObjects = new List<BusinessModelNotificationThread>();
            m_notificationWorkerThreads = new List<Thread>();
            BusinessModelNotificationThread bmptObject = null;
            Thread thread = null;
            ThreadStart threadD = null;

            // Create threads for notifaction.
            for (int i = 0; i < conf.TotalProcessingThreads; i++)
            {
                // Only thread 0 is constructed with true, mirroring the processor threads. With
                // TotalProcessingThreads at 0 the lists stay empty, yet the guard above still
                // counts notifications as started.
                bmptObject = new BusinessModelNotificationThread(this, i == 0);
                threadD = new ThreadStart(bmptObject.StartPolling);
                thread = new Thread(threadD);
                thread.Name = "BMNotificationThread" + i.ToString();
                // These are background threads, so they do not keep the process alive.
                thread.IsBackground = true;
                thread.Priority = ThreadPriority.Normal;
                thread.Start();

                m_notificationWorkerThreads.Add(thread);
                m_notificationThreadObjects.Add(bmptObject);
            }
        }

        /// <summary>
        /// Place the results of an async query into the result pool
        /// </summary>
        /// <param name="asyncQuery"></param>
        public void SubmitAsyncQueryResult(IAsyncBusinessModelQuery asyncQuery)
        {
            // asyncQuery is dereferenced here before any check, so it must not be null.
            MMTrace.TraceInformation("BMQuery: SubmitAsyncQueryResult called for " + asyncQuery.QueryIdentifier.ToString());
            // Unlike the other events in this file, the query result is delivered synchronously on
            // the caller's thread to all subscribers through one delegate call, and an exception
            // from a subscriber reaches the caller.
            if (m_onQueryResultReturned != null)
                m_onQueryResultReturned(asyncQuery.SubmissionTime, asyncQuery.QueryIdentifier, asyncQuery.QueryObject);
        }

        /// <summary>
        /// Places the async enquiry result into the result pool
        /// </summary>
        /// <param name="asyncEnquiry"></param>
        public void SumbitAsyncEnquiryResult(IAsyncBusinessModelEnquiry asyncEnquiry)
        {
            // The planned-personnel enquiry type is handled synchronously first. Other enquiry
            // types go straight to the general broadcast below.
            switch (asyncEnquiry.EnquiryObject.BusinessModelEnquiryType)
            {
                case EnquiryType.requestPlannedPersonnelAllocation:
                    ProcessPlannedPersonAllocationResult(asyncEnquiry);
                    break;
            }

            // Every enquiry, including one already handled above, is then sent to each subscriber
            // with BeginInvoke.
            if (m_onBusinessModelEnquiryResultReturned != null)
                foreach (Delegate del in m_onBusinessModelEnquiryResultReturned.GetInvocationList())
                {
                    BusinessModelAsyncEnquiryResultDelegate cb = (BusinessModelAsyncEnquiryResultDelegate)del;
                    cb.BeginInvoke(asyncEnquiry, null, null);
                }
        }

        private void ProcessPlannedPersonAllocationResult(IAsyncBusinessModelEnquiry asyncEnquiry)
        {
            try
            {
                if (m_onPlannedPersonAllocationRequestReturn != null)
                {
                    // The allocation list is read from the enquiry's parameters. The three
                    // reference groups are fetched from the cache once per result, not once per
                    // task.
                    List<PlannedPersonAllocationTask> lst = null;
                    asyncEnquiry.EnquiryObject.GetParameter(EnquiryParameters.allocationList, out lst);

                    IDataTokenReferenceGroup eqrg = GetCachedDataTokenGroup("EQUIPMENT");
                    IDataTokenReferenceGroup psrg = GetCachedDataTokenGroup("PERSON");
                    IDataTokenReferenceGroup orrg = GetCachedDataTokenGroup("OPERATORROLE");

                    string desc;
                    string abb;

                    // A task is kept only if its person, equipment and role codes all resolve. For
                    // example, if the person and equipment are found but the role is not, the task
                    // still gets its person and equipment descriptions set but is left out of the
                    // list.
                    List<PlannedPersonAllocationTask> completedAllocations = new List<PlannedPersonAllocationTask>();
                    foreach (PlannedPersonAllocationTask aloctask in lst)
                    {
                        bool success1 = false;
                        bool success2 = false;
                        bool success3 = false;
                        IDataToken personToken;
                        IDataToken eqpToken;
                        IDataToken roleToken;

                        // Description and abbreviation are read in the local machine's current
                        // culture, and the same two variables are reused for each token.
                        if (psrg.GetTokenObject(aloctask.PersonTokenCode, out personToken))
                        {
                            personToken.GetTokenDescription(LocalMachineInformation.CurrentCulture, out desc);
                            aloctask.PersonTokenDescription = desc;
                            personToken.GetTokenAbbreviation(LocalMachineInformation.CurrentCulture, out abb);
                            aloctask.PersonTokenAbbreviation = abb;
                            success1 = true;
                        }

                        if (eqrg.GetTokenObject(aloctask.EquipmentTokenCode, out eqpToken))
                        {
                            eqpToken.GetTokenDescription(LocalMachineInformation.CurrentCulture, out desc);
                            aloctask.EquipmentTokenDescription = desc;
                            eqpToken.GetTokenAbbreviation(LocalMachineInformation.CurrentCulture, out abb);
                            aloctask.EquipmentTokenAbbreviation = abb;
                            success2 = true;
                        }

                        if (orrg.GetTokenObject(aloctask.RoleTokenCode, out roleToken))
                        {
                            roleToken.GetTokenDescription(LocalMachineInformation.CurrentCulture, out desc);
                            aloctask.RoleTokenDescription = desc;
                            roleToken.GetTokenAbbreviation(LocalMachineInformation.CurrentCulture, out abb);
                            aloctask.RoleTokenAbbreviation = abb;
                            success3 = true;
                        }

                        if (success1 && success2 && success3)
                        {
                            completedAllocations.Add(aloctask);
                        }
                    }

                    // The callback gets a new list holding only the completed tasks, possibly
                    // empty, and runs synchronously on this thread.
                    m_onPlannedPersonAllocationRequestReturn(completedAllocations);
                }
            }
            catch (System.Exception ex)
            {
                // Errors are written both to the trace under the task scheduler category and to
                // the log as BUS_0021 with critical severity.
                MMTrace.TraceError("An error occurred while trying to process a planned allocation result. Error : " + ex.ToString(), TraceCategory.TaskScheduler);
                LogMessage("BUS_0021", ex.ToString(), ErrorConstants.ErrorSeverityLevel.Critical);

                // Make sure we are not waiting for this query to post a result
                if (m_onPlannedPersonAllocationRequestReturn != null)
                    m_onPlannedPersonAllocationRequestReturn(null);
            }
        }

        /// <summary>
        /// The ref version has changed
        /// </summary>
        /// <param name="referenceGroupName"></param>
        /// <param name="referenceGroupType"></param>
        /// <param name="referenceGroupVersion"></param>
        private void OnReferenceGroupObjectChanged(string referenceGroupName, string referenceGroupType, long referenceGroupVersion)
        {
            // Runs on whatever thread the reference data store raises the event. It only queues
            // the change, and ProcessPendingRefGroupUpdates does the work later.
            try
            {
                // Simple append to collection - this collection is consumed in another thread on a regular basis
                RefGroupDetails currentEvent = new RefGroupDetails();
                // The version passed to the handler is stored as the group's major version.
                currentEvent.RefGroupMajorVersion = referenceGroupVersion;
                currentEvent.RefGroupName = referenceGroupName;
                currentEvent.RefGroupType = referenceGroupType;

                // The queue itself is the lock object, and the drain in
                // ProcessPendingRefGroupUpdates uses the same lock.
                lock (m_onDataTokenReferenceGroupChangedQueue)
                {
                    m_onDataTokenReferenceGroupChangedQueue.Add(currentEvent);
                }
            }
            catch (System.Exception)
            {
                // Not dramafying for now, as we dont want to reject events that happen. more important that we didnt miss one of those.
            }
        }

        /// <summary>
        /// Process any ref group updates that occurred
        /// </summary>
        public void ProcessPendingRefGroupUpdates()
        {
            try
            {
                List<RefGroupDetails> queue = null;

                // Copy the items from our queue into a temporary collection for processing
                // Ensure that the collection is emptied
                lock (m_onDataTokenReferenceGroupChangedQueue)
                {
                    // A snapshot is taken and the queue cleared in one locked step, so changes
                    // arriving during processing wait for the next call instead of being lost or
                    // processed twice.
                    queue = new List<RefGroupDetails>(m_onDataTokenReferenceGroupChangedQueue);
                    m_onDataTokenReferenceGroupChangedQueue.Clear();
                }

                // For this particular set, the events need to be invoked in the same order that we got the ref group updates
                // in, however, the ref group server delivers them as a set on its own set of threads, so there are occasions
                // when the event could end up in this queue out of order

                // first, find the highest version number in our set of events
                long highestVersion = -1;
                // With an empty snapshot, highestVersion stays -1, no refresh runs and nothing is
                // raised.
                bool dataTokenGroupFound = false;
                foreach (RefGroupDetails gdResult in queue)
                {
                    if (gdResult.RefGroupMajorVersion > highestVersion)
                        highestVersion = gdResult.RefGroupMajorVersion;
                    // The type match is exact. One DataTokenGroup entry at any version is enough
                    // to trigger the refresh.
                    if (gdResult.RefGroupType == "DataTokenGroup")
                        dataTokenGroupFound = true;
                }

                // The refresh runs once per batch, synchronously and before any subscriber is
                // invoked.
                if (dataTokenGroupFound)
                    RefreshLoadedBusinessObjectsReferenceData();

                // Now process all
                foreach (RefGroupDetails gdResult in queue)
                {
                    // Only raise with this highest version number, all other events are irrelevent -
                    // they will all be picked up and sent off for the processor to update itself
                    // with the reference information from the resultant major version.
                    if (gdResult.RefGroupMajorVersion == highestVersion)
                        if (m_onBMReferenceGroupObjectChanged != null)
                            foreach (Delegate del in m_onBMReferenceGroupObjectChanged.GetInvocationList())
                            {
                                // Every entry carrying the highest version is raised, so several
                                // groups sharing that version each produce an event. For versions
                                // 5, 7 and 7, only the two version-7 entries reach subscribers.
                                OnReferenceGroupObjectChangedDelegate cb = (OnReferenceGroupObjectChangedDelegate)del;
                                cb.BeginInvoke(gdResult.RefGroupName, gdResult.RefGroupType, gdResult.RefGroupMajorVersion, null, null);
                            }
                }
            }
            catch (System.Exception ex)
            {
                // A failure is asserted in debug and swallowed. The snapshot has already been
                // taken out of the queue, so unprocessed entries from this batch are not retried.
                MMDebug.Assert(false, ex.ToString());
            }
        }
    }
}
