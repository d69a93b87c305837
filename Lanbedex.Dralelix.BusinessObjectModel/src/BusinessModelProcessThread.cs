/*
 * Runs one worker loop that takes batches of event packets from the business model's queues and
 * hands each packet back to the model for processing. StartPolling blocks the thread that calls it
 * and loops until StopPolling, called from another thread, clears the polling flag and signals the
 * wait handle so that any pending sleep ends at once. Each pass takes from one queue at most, in
 * the order local, general, position, duplicate, as the constructor flags allow. It runs shift
 * start and end packets before the rest and then marks the batch processed. HasThreadFinished
 * reports when the loop has exited.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    class BusinessModelProcessThread
    {
        bool m_processPositionOnly = false;
        bool m_processLocalEventsOnly = false;
        bool m_allowedToProcessDuplicateQueue = false;
        bool m_polling = false;
        BusinessModel m_businessModel;
        /// <summary>
        /// This is true whenever StartPolling is not running. The constructor sets it, StartPolling
        /// clears it on entry, and it is set again once the loop exits, even when an exception
        /// escapes the loop.
        /// </summary>
        bool m_threadHasFinished = false;
        /// <summary>
        /// Only StopPolling signals this handle, and nothing resets it. It lets the timed waits
        /// between passes end early.
        /// </summary>
        ManualResetEvent m_pollingWaitObject;
        bool m_neverSleep = false;
        bool m_isAdminThread = false;

        long m_numberOfEventsCurrentlyProcessing;

        public BusinessModelProcessThread(BusinessModel bm, bool processPositionOnly,
            bool processLocalEventsOnly, 
            bool allowedToProcessDuplicateQueue, 
            bool neverSleep, 
            bool isAdminThread)
        {
            m_pollingWaitObject = new ManualResetEvent(false);
            m_businessModel = bm;
            m_processPositionOnly = false;
            m_processLocalEventsOnly = processLocalEventsOnly;
            m_polling = false;
            m_threadHasFinished = true;
            m_allowedToProcessDuplicateQueue = allowedToProcessDuplicateQueue;
            m_numberOfEventsCurrentlyProcessing = 0;
            m_neverSleep = neverSleep;
            m_isAdminThread = isAdminThread;
        }

        /// <summary>
        /// The flag is cleared before the handle is set, so when the loop wakes it sees that
        /// polling is off and starts no new pass. A batch in progress stops after its current
        /// packet.
        /// </summary>
        public void StopPolling()
        {
            m_polling = false;
            m_pollingWaitObject.Set();
        }

        public void StartPolling()
        {
			m_threadHasFinished = false;

            m_polling = true;

            try
            {
                List<EventPacket> eventPackets = null;
                List<EventPacket> eventPacketsEdits = null;
                List<EventPacket> eventPacketsDeletes = null;
                List<EventPacket> processedEventPackets = null;

                bool foundEventPackets = false;

                while (m_polling)
                {
                    try
                    {
                        // Load from the pending queues into the events from the high priority queue
                        if (m_processPositionOnly)
                        {
                            foundEventPackets = false;
                        }
                        else
                        {
                            // A true result means eventPackets holds a batch. The later queues are
                            // checked only while this stays false, so one pass never mixes packets
                            // from two queues.
                            foundEventPackets = m_businessModel.GetLocalEventsToProcess(out eventPackets);
                        }

                        // only ever process 1 type of events in this batch
                        if (!m_processPositionOnly && !m_processLocalEventsOnly && !foundEventPackets)
                        {
                            ////If there are no higher priority packets, load the standard packets
                            foundEventPackets = m_businessModel.GetGeneralEventsToProcess(out eventPackets);
                        }

                        // only ever process 1 type of events in this batch
                        if (!foundEventPackets && !m_processLocalEventsOnly)
                        {
                            ////If there are no higher priority packets, load the standard packets
                            foundEventPackets = m_businessModel.GetPositionEventsToProcess(out eventPackets);
                        }

                        //// Check if there's any pending duplicates, only process them if cool
                        if (!foundEventPackets && m_allowedToProcessDuplicateQueue)
                        {
                            // This queue is reached only by threads built with
                            // allowedToProcessDuplicateQueue, and only when every earlier queue
                            // was empty on this pass.
                            foundEventPackets = m_businessModel.GetEventsToProcessFromDuplicateQueue(out eventPackets);
                        }

                        if (foundEventPackets)
                        {
                            eventPacketsEdits = null;
                            eventPacketsDeletes = null;
                            // The model strips or reclassifies superseded packets here. The edits
                            // list decides the edited flag passed with each packet below, and the
                            // deletes list is marked processed along with the batch.
                            m_businessModel.RemoveSuperceededEvents(ref eventPackets, out eventPacketsEdits, out eventPacketsDeletes);

                            // ensure that shift events are processed first.  
                            List<EventPacket> processFirstEvents = new List<EventPacket>();
                            List<EventPacket> processLaterEvents = new List<EventPacket>();

                            foreach (EventPacket ep in eventPackets)
                            {
                                // Packets flagged as deleted are not processed, but they stay in
                                // eventPackets, so they are still marked processed at the end of
                                // the batch.
                                if (!ep.HasBeenDeleted)
                                {
                                    // shift termination and creation events are processed first
                                    if ((ep.EventType.EventTypeCode == EventTypeCode.SHIFT_END) ||
                                        (ep.EventType.EventTypeCode == EventTypeCode.SHIFT_START))
                                    {
                                        processFirstEvents.Add(ep);
                                    }
                                    else
                                    {
                                        processLaterEvents.Add(ep);
                                    }
                                }
                            }

                            // sort process first events to ensure oldest are dealt with first.
                            if (processFirstEvents.Count > 0)
                            {
                                // The list is sorted by EventPacket's own comparison and then
                                // reversed. All shift packets run before any other packet in the
                                // batch.
                                processFirstEvents.Sort();
                                processFirstEvents.Reverse();

                                foreach (EventPacket epFirst in processFirstEvents)
                                {
                                    m_businessModel.ProcessEventPacketInternal(epFirst, eventPacketsEdits.Contains(epFirst));

                                    // if we're stopping polling, please stop
                                    if (!m_polling)
                                        break;
                                }
                            }

                            foreach (EventPacket epSecond in processLaterEvents)
                            {
                                m_businessModel.ProcessEventPacketInternal(epSecond, eventPacketsEdits.Contains(epSecond));

                                // if we're stopping polling, please stop
                                if (!m_polling)
                                    break;
                            }

                            // If StopPolling arrived during the batch, nothing is marked
                            // processed, not even packets that were already handled, and the loop
                            // exits without the 500 ms pause.
                            if (m_polling)
                            {
                                // mark events as complete
                                processedEventPackets = new List<EventPacket>();
                                processedEventPackets.AddRange(eventPackets);
                                processedEventPackets.AddRange(eventPacketsDeletes);
                                m_businessModel.MarkEventsAsProcessed(processedEventPackets);

                                m_pollingWaitObject.WaitOne(500, false);
                            }
                        }
                        else
                        {
                            // A pass that finds nothing sleeps 5 s, or 500 ms on a thread built
                            // with neverSleep. StopPolling ends either wait early.
                            if (!m_neverSleep)
                                m_pollingWaitObject.WaitOne(5000, false);
                            else
                                m_pollingWaitObject.WaitOne(500, false);
                        }

                        // Admin threads also drain the sync result queue and the pending ref group
                        // updates on every pass, whether or not a batch was found.
                        if (m_isAdminThread)
                        {
                            m_businessModel.ProcessBMSyncResultQueue();
                            m_businessModel.ProcessPendingRefGroupUpdates();
                        }

                    }

                    #region ThreadAssertion

                    catch (Exception e)
                    {
                        // An error in one pass is traced and asserted, and the loop goes on to the
                        // next pass.
                        MMTrace.TraceError("Error processing event in business model: " + e.ToString());
                        MMDebug.Assert(false, e.ToString());
                    }

                    #endregion

                }
            }
            #region ThreadDied
            catch (Exception e)
            {
                // Only an exception outside the per-pass handler lands here. The thread then falls
                // through and reports that it has finished.
                MMTrace.TraceError("Error in bm processor thread: " + e.ToString());

            }
            #endregion


            // we're not processing events anymore, anyone waiting should hear about it.
            m_threadHasFinished = true;
        }

        /// <summary>
        /// This is true before StartPolling is first called and again after its loop ends, so a
        /// caller that has called StopPolling can check it to learn when the loop has stopped.
        /// </summary>
        public bool HasThreadFinished
        {
            get
            {
                return m_threadHasFinished;
            }
        }

        static List<long> testDup = new List<long>();
    }
}
