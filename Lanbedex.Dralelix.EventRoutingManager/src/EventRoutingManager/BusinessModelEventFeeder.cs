/*
 * Feeds event packets into one business model, holding them in a queue while the model reports it
 * cannot accept events. Each submit checks the model's CanAcceptEvents flag. When it is true, up
 * to 1000 queued packets are drained first, then the new packet or batch is validated and handed
 * to the model; when it is false, the packets are appended to the queue under its lock. The
 * model's OnCanAcceptEvents event drains a further batch, so a backlog is worked off one batch per
 * submit or event. Removals reuse the batch path as packets marked deleted.
 */
using System;
using System.Collections.Generic;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.EventRoutingManager
{
    /// <summary>
    /// Equality, hashing and ordering depend only on the wrapped model, not on what is queued.
    /// </summary>
    [Serializable]
    internal class BusinessModelEventFeeder : IComparable
    {
        private IBusinessModel m_businessModel;
        private Queue<EventPacket> m_queuedEvents;
        /// <summary>
        /// Tracks whether the queue held packets when it was last changed, letting
        /// ProcessQueuedEvents return without taking the lock when nothing is waiting.
        /// </summary>
        private bool m_eventsAreQueued;

        public BusinessModelEventFeeder(IBusinessModel businessModel)
        {
            m_businessModel = businessModel;
            // Lets the model trigger draining of the backlog when it becomes able to take events
            // again.
            m_businessModel.OnCanAcceptEvents += OnCanAcceptEvents;

            m_eventsAreQueued = false;
            m_queuedEvents = new Queue<EventPacket>();
        }

        #region Event Raisers

        private void OnCanAcceptEvents()
        {
            try
            {
                // Exceptions are traced, not passed on, so a failure while draining never reaches
                // whatever raised the model's event; queued packets already taken out for that
                // batch are not put back.
                ProcessQueuedEvents();
            }
            catch (Exception exc)
            {
                MMTrace.TraceError("Error processing queued events in event feeder: " + exc.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Deletion is sent as an ordinary batch: each packet is flagged deleted and stamped with
        /// the current local time in ticks, so it is queued or processed like any other submission.
        /// </summary>
        public void RemoveEventsFromBusinessModel(EventPacketSet eventsToRemove)
        {
            foreach (EventPacket ep in eventsToRemove)
            {
                ep.HasBeenDeleted = true;
                ep.EditTimestamp = DateTime.Now.Ticks;
            }

            SubmitEventPacketBatch(eventsToRemove);
        }

        /// <summary>
        /// Returns a snapshot copy of the queue without removing anything; the out value stays null
        /// when the queue is empty or the copy fails, and a failure is only traced.
        /// </summary>
        public void GetQueuedEvents(out EventPacketSet queuedEvents)
        {
            queuedEvents = null;
            try
            {
                EventPacket[] eventPackets = null;
                lock (m_queuedEvents)
                {
                    if (m_queuedEvents.Count > 0)
                    {
                        eventPackets = new EventPacket[m_queuedEvents.Count];
                        m_queuedEvents.CopyTo(eventPackets, 0);
                        queuedEvents = new EventPacketSet(eventPackets);
                    }
                }
            }
            catch (Exception exc)
            {
                MMTrace.TraceError("Error retrieveing queued events from event feeder: " + exc.ToString());
            }
        }



        /// <summary>
        /// When the model can accept events, one queued batch goes first so older packets reach the
        /// model before these; otherwise the whole set is appended under the lock. Exceptions are
        /// rethrown to the caller unchanged.
        /// </summary>
        public void SubmitEventPacketBatch(EventPacketSet epSet)
        {
            try
            {
                if (m_businessModel.CanAcceptEvents)
                {
                    ProcessQueuedEvents();
                    ProcessEventPacketBatch(epSet);
                }
                else
                {
                    lock (m_queuedEvents)
                    {
                        foreach (EventPacket ep in epSet)
                        {
                            m_queuedEvents.Enqueue(ep);
                        }

                        m_eventsAreQueued = (m_queuedEvents.Count > 0);
                    }                    
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Single-packet counterpart of SubmitEventPacketBatch; the packet goes through
        /// ProcessEventPacket rather than the batch path.
        /// </summary>
        public void SubmitEventPacket(EventPacket ep)
        {
            try
            {
                if (m_businessModel.CanAcceptEvents)
                {
                    ProcessQueuedEvents();
                    ProcessEventPacket(ep);
                }
                else
                {
                    lock (m_queuedEvents)
                    {
                        m_queuedEvents.Enqueue(ep);
                        m_eventsAreQueued = (m_queuedEvents.Count > 0);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A packet that fails the model's validation is neither passed on nor recorded.
        /// </summary>
        private void ProcessEventPacket(EventPacket ep)
        {
            if (m_businessModel.ValidateEventPacket(ep))
            {
                m_businessModel.ProcessEventPacket(ep);
            }
        }

        /// <summary>
        /// An empty set returns at once without calling the model. Otherwise each packet is sorted
        /// by the model's validation; for 5 packets of which 2 fail, the model receives 3 in
        /// processList, 2 in errorList and a count of 2.
        /// </summary>
        private void ProcessEventPacketBatch(EventPacketSet epSet)
        {
            if (epSet.Count > 0)
            {
                EventPacketSet processList = new EventPacketSet();
                EventPacketSet errorList = new EventPacketSet();
                long validationErrors = 0;
                foreach (EventPacket ep in epSet)
                {
                    if (m_businessModel.ValidateEventPacket(ep))
                    {
                        processList.Add(ep);
                    }
                    else
                    {
                        errorList.Add(ep);
                        validationErrors++;
                    }
                }

                // give other threads some time to run
                System.Threading.Thread.Sleep(1);
                bool stop = false;
                m_businessModel.ProcessEventPacketBatch(processList, errorList, validationErrors, out stop);
            }
        }

        /// <summary>
        /// The flag and CanAcceptEvents are checked here as well because the event handler calls in
        /// directly. Example: with 2500 queued, the loop takes 1000 and traces 1500 remaining, and
        /// the flag stays true so the next submit or event takes the next 1000.
        /// </summary>
        private void ProcessQueuedEvents()
        {
            if (!m_eventsAreQueued)
            {
                return;
            }

            if (!m_businessModel.CanAcceptEvents)
            {
                return;
            }

            EventPacketSet processList = new EventPacketSet();
            lock (m_queuedEvents)
            {
                // The 1000 cap bounds how many packets one call hands to the model.
                while (m_queuedEvents.Count > 0 && processList.Count < 1000)
                {
                    processList.Add(m_queuedEvents.Dequeue());
                }
                MMTrace.TraceInformation("SAM: " + m_queuedEvents.Count.ToString() + " events remain in event feeder queue");
            }

            ProcessEventPacketBatch(processList);
            m_eventsAreQueued = (m_queuedEvents.Count > 0);
        }

        public long GetNumberOfQueuedEvents()
        {
            long retVal;
            lock (m_queuedEvents)
            {
                retVal = m_queuedEvents.Count;
            }
            return retVal;
        }

        #region Properties

        public IBusinessModel BusinessModel
        {
            get { return m_businessModel; }
        }
        #endregion

        public void Dispose()
        {
        }

        /// <summary>
        /// Two feeders are the same when they feed the same business model, so a model is
        /// registered once and can be deregistered.
        /// </summary>
        public override bool Equals(object obj)
        {
            BusinessModelEventFeeder other = obj as BusinessModelEventFeeder;
            return (other != null) && ReferenceEquals(m_businessModel, other.m_businessModel);
        }

        public override int GetHashCode()
        {
            return m_businessModel.GetHashCode();
        }

        #region Implementation of IComparable


        /// <summary>
        /// The cast requires the model to implement IComparable; if it does not, an
        /// InvalidCastException is thrown.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is BusinessModelEventFeeder)
            {
                // Compares the model with the other feeder's model; any other type of object
                // sorts after this one.
                return ((IComparable)m_businessModel).CompareTo(((BusinessModelEventFeeder)obj).m_businessModel);
            }
            else
            {
                return -1;
            }
        }
        #endregion
    }
}
