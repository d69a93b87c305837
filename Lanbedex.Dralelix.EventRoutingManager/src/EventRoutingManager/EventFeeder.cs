using System;
using System.Net.Sockets;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.CommunicationsManager.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.EventGenerator.Interfaces;
using Lanbedex.Dralelix.EventStore.Interfaces;
using Lanbedex.Dralelix.EventRoutingManager.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;


namespace Lanbedex.Dralelix.EventRoutingManager
{
    /// <summary>
    /// Feeds event packet batches to every registered business model. In real-time mode batches
    /// pass straight through; in any other mode events dated before CurrentEventDateTime go through
    /// and the rest wait in m_pendingEvents, keyed and ordered by event time.
    /// </summary>
    [Serializable]
    class EventFeeder : IEventFeeder
    {
        
        #region private constants

        /// <summary>
        /// Modes are Int64 so they can be read and swapped atomically with Interlocked from the
        /// submitting thread and the timer thread.
        /// </summary>
        private const Int64 MODE_REALTIME = 0;
        private const Int64 MODE_PAUSE = 1;
        private const Int64 MODE_PLAYBACK = 2;
        private const int PLAYBACK_INTERVAL_TIMER_SECONDS = 1;

        #endregion private constants

        #region public delegates

        /// <summary>
        /// Backing field for the OnRaiseEventPacket event; add and remove are synchronized on this
        /// instance so concurrent subscribers do not lose each other's handlers.
        /// </summary>
        private OnEventPacketRaisedDelegate m_delegateOnRaiseEventPacket;

        public event OnEventPacketRaisedDelegate OnRaiseEventPacket
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.m_delegateOnRaiseEventPacket += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.m_delegateOnRaiseEventPacket -= value; }
        }

        #endregion public delegates


        #region private data

        /// <summary>
        /// The playback speed multiple
        /// </summary>
        private Int64 m_playbackSpeed;
        /// <summary>
        /// DateTime.MinValue means the timer has not fired yet, so the first tick advances by a
        /// single second.
        /// </summary>
        private DateTime m_timeLastTimerFired;

        /// <summary>
        /// The current mode of the event feeder
        /// </summary>
        private Int64 m_mode;

        /// <summary>
        /// The general services interface
        /// </summary>
        IGeneralServicesManager m_generalServices;

        /// <summary>
        /// Is this a real time feeder?
        /// </summary>
        private bool m_isRealTimeFeeder;

        /// <summary>
        /// Registered business model classes
        /// </summary>
        private List<BusinessModelEventFeeder> m_registeredBusinessModelFeeders;

        /// <summary>
        /// Current event time. This is the time of the current event being fed. All events prior to this time should have already
        /// been fed.
        /// </summary>
        private DateTime m_currentEventTime;

        #endregion private data
        
        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="isRealTimeFeeder">Set true for real time feeder or false for standard feeder</param>
        /// <param name="genServices">General serfvices interface</param>
        public EventFeeder( bool isRealTimeFeeder, IGeneralServicesManager genServices )
        {
            // Created with due time and period of -1, so the timer is disabled until Change is
            // called with real values.
            m_playbackTimer = new Timer( OnTimerCallback, null, -1, -1 );
            m_playbackSpeed = 1;
            m_timeLastTimerFired = DateTime.MinValue;
            m_isRealTimeFeeder = isRealTimeFeeder;
            m_registeredBusinessModelFeeders = new List<BusinessModelEventFeeder>();
            m_currentEventTime = DateTime.MinValue;
            m_pendingEvents = new SortedList<DateTime, EventPacketSet>();
            m_processedEvents = new SortedList<DateTime, EventPacketSet>();
            m_generalServices = genServices;
            // Starts in real time, so submitted events go straight to the business models until
            // PauseEvents is called.
            m_mode = MODE_REALTIME;
        }

        #endregion constructor

        #region IEventFeeder implementation

        public bool IsRealTimeFeeder
        {
            get { return m_isRealTimeFeeder; }
            set { m_isRealTimeFeeder = value; }
        }

        /// <summary>
        /// Equality of the wrapper decides duplicates, so registering the same model twice adds no
        /// second set of log and event handlers.
        /// </summary>
        public void RegisterBusinessModel( IBusinessModel businessModel )
        {
            BusinessModelEventFeeder newEventFeeder = new BusinessModelEventFeeder(businessModel);
            if (m_registeredBusinessModelFeeders.Contains(newEventFeeder))
            {
                // already registered
                return;
            }

            // register the business model with the event feeder
            businessModel.OnLogMessage += new BMLogMessageDelegate(OnBusinessModelLoggedMessage);
            businessModel.OnRaiseEventPacket += new OnEventPacketRaisedDelegate(OnBusinessModelRaiseEventPacket);
            
            m_registeredBusinessModelFeeders.Add(newEventFeeder);
        }

        /// <summary>
        /// Re-raises packets from any registered model to this feeder's own subscribers; nothing
        /// happens when there are none.
        /// </summary>
        private void OnBusinessModelRaiseEventPacket(EventPacket ep)
        {
            if (this.m_delegateOnRaiseEventPacket != null)
            {
                this.m_delegateOnRaiseEventPacket(ep);
            }
        }

        /// <summary>
        /// Only the wrapper is removed from the list; the log and event handlers attached at
        /// registration stay subscribed on the model.
        /// </summary>
        public void DeregisterBusinessModel( IBusinessModel businessModel )
        {
            BusinessModelEventFeeder feederToRemove = new BusinessModelEventFeeder(businessModel);
            if (!m_registeredBusinessModelFeeders.Contains(feederToRemove))
            {
                // not already registered
                return;
            }
            m_registeredBusinessModelFeeders.Remove(feederToRemove);
        }

        public bool SubmitEventPacket( EventPacket ep )
        {
            // assemble a single entry eventpacket set followed by a call to the
            // the existing event packet set submission handler
            EventPacketSet epSet = new EventPacketSet();
            epSet.Add(ep);
            return SubmitEventPacketBatch(epSet);
        }

        /// <summary>
        /// Always returns true; the mode is read once, so a switch during the call does not change
        /// how this batch is routed.
        /// </summary>
        public bool SubmitEventPacketBatch( EventPacketSet epSet )
        {
            bool retVal = true;

            Int64 currentMode = Interlocked.Read(ref m_mode);
            if (currentMode == MODE_REALTIME)
            {
                // send all events to the business models for processing
                SendEventsToBusinessModels(epSet);
            }
            else
            {
                // split the event packet set in to two sets - events that should be fed immediately
                // and ones that are scheduled to happen in the future
                EventPacketSet eventsToFeedImmediately = new EventPacketSet();
                // Locked because the timer thread and ProcessRealTime also take and remove pending
                // entries.
                lock (m_pendingEvents)
                {
                    foreach (EventPacket ep in epSet)
                    {
                        // Strictly earlier than the current event time goes through now; an event
                        // at exactly that time is queued instead. With the time at 10:00:00, one
                        // at 09:59:59 is fed and one at 10:00:00 waits.
                        if (ep.EventTime < this.CurrentEventDateTime)
                        {
                            eventsToFeedImmediately.Add(ep);
                            continue;
                        }
                        // add an entry in the pending events for this event time if not existing
                        if (!m_pendingEvents.ContainsKey(ep.EventTime))
                        {
                            m_pendingEvents.Add(ep.EventTime, new EventPacketSet());
                        }
                        m_pendingEvents[ep.EventTime].Add(ep);
                    }
                }

                // Sent outside the lock so slow business model processing does not hold up other
                // callers of the pending queue.
                if (eventsToFeedImmediately.Count > 0)
                {
                    SendEventsToBusinessModels(eventsToFeedImmediately);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Merges each model's queue; an event queued by several models appears once, keyed by
        /// EventKey. Any error is traced and the dictionary holds whatever was collected before it.
        /// </summary>
        public void GetQueuedEvents(out Dictionary<Int64, EventPacket> queuedEvents)
        {
            queuedEvents = new Dictionary<Int64, EventPacket>();
            try
            {
                EventPacketSet currentEvents = null;
                foreach (BusinessModelEventFeeder feeder in m_registeredBusinessModelFeeders)
                {
                    feeder.GetQueuedEvents(out currentEvents);
                    if (currentEvents == null)
                    {
                        continue;
                    }

                    foreach (EventPacket ep in currentEvents)
                    {
                        if (!queuedEvents.ContainsKey(ep.EventKey))
                        {
                            queuedEvents.Add( ep.EventKey, ep );
                        }
                    }
                }

                MMTrace.TraceInformation("SAM: Number of event feeder queue events: " + queuedEvents.Count.ToString());
            }
            catch ( System.Exception excep )
            {
                MMTrace.TraceError("Error retrieveing queued events from event feeder: " + excep.ToString());
            }
        }

        private void SendEventsToBusinessModels(EventPacketSet epSet)
        {
            foreach (BusinessModelEventFeeder feeder in m_registeredBusinessModelFeeders)
            {
                feeder.SubmitEventPacketBatch(epSet);
            }
        }

        /// <summary>
        /// Sums each model's count, so an event queued in several models is counted once per model,
        /// unlike GetQueuedEvents.
        /// </summary>
        public Int64 GetNumberOfQueuedEvents()
        {
            Int64 numberQueued = 0;
            foreach (BusinessModelEventFeeder feeder in m_registeredBusinessModelFeeders)
            {
                numberQueued += feeder.GetNumberOfQueuedEvents();
            }
            return numberQueued;
        }

        /// <summary>
        /// Remove the events from the registered business models
        /// </summary>
        /// <param name="eventsToRemove">Events to be removed</param>
        private void RemoveEventsFromBusinessModel(EventPacketSet eventsToRemove)
        {
            foreach (BusinessModelEventFeeder feeder in m_registeredBusinessModelFeeders)
            {
                feeder.RemoveEventsFromBusinessModel(eventsToRemove);
            }
        }

        #region Forward business model logging messages

        private void OnBusinessModelLoggedMessage(IBusinessModel bm, string moduleId, string messageCode, string messageDetails, ErrorConstants.ErrorSeverityLevel severity, params string[] messageParams)
        {
            // just forward the logged message to the underlying
            // logging service
            m_generalServices.LogMessage(moduleId, severity, messageCode, messageDetails, messageParams);
        }

        #endregion Forward business model logging messages
        #endregion IEventFeeder implementation

        #region IDisposable implementation

        /// <summary>
        /// Disposes every model feeder; any exception is swallowed, so one failing feeder stops the
        /// rest from being disposed without notice.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // stop all business model instances
                if (m_registeredBusinessModelFeeders != null)
                {
                    foreach (BusinessModelEventFeeder feeder in m_registeredBusinessModelFeeders)
                    {
                        feeder.Dispose();
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        #endregion IDisposable implementation

        #region Playback related functionality

        private SortedList<DateTime, EventPacketSet> m_pendingEvents;
        private SortedList<DateTime, EventPacketSet> m_processedEvents;
        
        private Timer m_playbackTimer;
        private DateTime m_playbackStopTime = DateTime.MaxValue;
        private object m_timerLock = new object();

        public DateTime CurrentEventDateTime
        {
            get { return m_currentEventTime; }
            set { m_currentEventTime = value; }
        }

        public void PlayEvents(int speedMultiple)
        {
            PlayEvents(speedMultiple, DateTime.MaxValue);
        }

        /// <summary>
        /// Switches to playback: from CurrentEventDateTime the timer moves event time on by the
        /// speed multiple each second and feeds the pending events up to it, pausing at
        /// stopDateTime.
        /// </summary>
        public void PlayEvents(int speedMultiple, DateTime stopDateTime)
        {
            Interlocked.Exchange(ref m_playbackSpeed, speedMultiple);
            m_playbackStopTime = stopDateTime;
            m_timeLastTimerFired = DateTime.MinValue;
            Interlocked.Exchange(ref m_mode, MODE_PLAYBACK);
            m_playbackTimer.Change(PLAYBACK_INTERVAL_TIMER_SECONDS * 1000, PLAYBACK_INTERVAL_TIMER_SECONDS * 1000);
        }

        /// <summary>
        /// Only changes the mode; events already pending stay queued until real time resumes.
        /// </summary>
        public void PauseEvents()
        {
            try
            {
                Interlocked.Exchange(ref m_mode, MODE_PAUSE);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// The mode is set before draining, so new submissions go straight through while the
        /// backlog of every pending time is sent out. Processed history is cleared and the timer
        /// stopped.
        /// </summary>
        public void ProcessRealTime()
        {
            // switch to real time and stop any playback timer
            try
            {
                Interlocked.Exchange(ref m_mode, MODE_REALTIME);
                ProcessPendingEventsUpToTime(DateTime.MaxValue);
                lock (m_processedEvents)
                {
                    m_processedEvents.Clear();
                }
                
                m_playbackTimer.Change(-1, -1);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Reverse events that have occurred after eventTime and remove from processed events
        /// to be re-processed later
        /// </summary>
        /// <param name="eventTime"></param>
        private void ReverseEvents(DateTime eventTime)
        {
            try
            {
                EventPacketSet reversedPackets = new EventPacketSet();
                List<DateTime> eventTimesToRemove = new List<DateTime>();
                lock (m_processedEvents)
                {
                    foreach (DateTime et in m_processedEvents.Keys)
                    {
                        if (et > eventTime)
                        {
                            eventTimesToRemove.Add(et);
                            reversedPackets.AddRange(m_processedEvents[et]);
                        }
                    }
                    // now remove the events from the processed list
                    foreach (DateTime et in eventTimesToRemove)
                    {
                        m_processedEvents.Remove(et);
                    }
                }
                // now add the reversed events to the pending events to be queued up again
                lock (m_pendingEvents)
                {
                    foreach (EventPacket ep in reversedPackets)
                    {
                        // add an entry in the pending events for this event time if not existing
                        if (!m_pendingEvents.ContainsKey(ep.EventTime))
                        {
                            m_pendingEvents.Add(ep.EventTime, new EventPacketSet());
                        }
                        m_pendingEvents[ep.EventTime].Add(ep);
                    }
                }
                // now reverse the events in the business models
                RemoveEventsFromBusinessModel(reversedPackets);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Process all pending events up to and including the specified event time
        /// </summary>
        /// <param name="eventTime"></param>
        private void ProcessPendingEventsUpToTime(DateTime eventTime)
        {
            try
            {
                EventPacketSet packetsToProcess = new EventPacketSet();
                List<DateTime> eventTimesToProcess;

                lock (m_pendingEvents)
                {
                     eventTimesToProcess = new List<DateTime>();
                    foreach (DateTime et in m_pendingEvents.Keys)
                    {
                        if (et > eventTime)
                        {
                            break;
                        }
                        packetsToProcess.AddRange(m_pendingEvents[et]);
                        eventTimesToProcess.Add(et);
                    }
                    // now move the events from the pending list to the processed list
                    lock (m_processedEvents)
                    {
                        foreach (DateTime et in eventTimesToProcess)
                        {
                            if (!m_processedEvents.ContainsKey(et))
                            {
                                m_processedEvents.Add(et, new EventPacketSet());
                            }
                            m_processedEvents[et].AddRange(m_pendingEvents[et]);
                            m_pendingEvents.Remove(et);
                        }
                    }
                }
                
                SendEventsToBusinessModels(packetsToProcess);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// OnTimerCallback will ensure the events are processed at the appropriate speed based on the m_playbackSpeed
        /// 
        /// </summary>
        /// <param name="obj"></param>
        private void OnTimerCallback(object obj)
        {
            try
            {
                if (Monitor.TryEnter(m_timerLock))
                {
                    try
                    {
                        Int64 currentMode = Interlocked.Read(ref m_mode);
                        if (currentMode == EventFeeder.MODE_PLAYBACK)

                        {
                            // Elapsed real seconds times the speed sets how far event time moves.
                            // Fired 3 s after the last tick at speed 4, the time advances 12 s.
                            // The cast to Int32 drops fractions, so 1.9 s counts as 1.
                            Int64 totalSecs = 1;
                            if (m_timeLastTimerFired > DateTime.MinValue)
                            {
                                // calculate the interval as to how far the timer actually
                                // fired in the past - this will be used to calculate the
                                // correct playback interval
                                DateTime now = DateTime.Now;
                                totalSecs = (Int32)now.Subtract(m_timeLastTimerFired).TotalSeconds;
                            }

                            Int64 currentSpeed = Interlocked.Read(ref m_playbackSpeed);
                            totalSecs *= currentSpeed;
                            this.CurrentEventDateTime = this.CurrentEventDateTime.AddSeconds(totalSecs);
                            if (this.CurrentEventDateTime >= m_playbackStopTime)
                            {
                                this.CurrentEventDateTime = m_playbackStopTime;
                                Interlocked.Exchange(ref m_mode, MODE_PAUSE);
                            }

                            m_timeLastTimerFired = DateTime.Now;
                            // A negative step means playing backwards, so later events are
                            // reversed before the pending ones up to the new time are fed.
                            if (totalSecs < 0)
                            {
                                ReverseEvents(this.CurrentEventDateTime);
                            }
                            ProcessPendingEventsUpToTime(this.CurrentEventDateTime);
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                    finally
                    {
                        Monitor.Exit(m_timerLock);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        #endregion Playback related functionality
    }
}
