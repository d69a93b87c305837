/*
 * Holds continuous-loading start events and end events in two separate time-indexed tables keyed
 * by event hash code. Each table is guarded by locking on the table itself. Events are added,
 * looked up by time, removed and trimmed through methods that lock one table at a time, so no
 * method here holds both locks at once. In lightweight mode, set through Initialise, each add
 * keeps only the latest entry in that table. The StartEvents and EndEvents getters hand out copies
 * made under the lock.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using A = Lanbedex.Dralelix.BusinessObjectModel.Interfaces;


#endregion Using Directives

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// Data container class for continuous loading events.
    /// </summary>
    [Serializable()]
    public class BMContinuousLoadingData : BusinessModelDataBase
    {

        public BMContinuousLoadingData()
        {
            m_startLoadingEvents = new EventTimeLookupHashTable();
            m_endLoadingEvents = new EventTimeLookupHashTable();
        }

        /// <summary>
        /// The flag only affects later adds; entries already in the tables are left as they are.
        /// </summary>
        public void Initialise(bool isLightweight)
        {
            m_isLightweight = isLightweight;
        }

        /// <summary>
        /// The getter returns a copy built while holding the table's lock, so the caller can
        /// enumerate it while other threads keep changing the original. The setter installs the
        /// given table as is, without copying it or taking the lock.
        /// </summary>
        public EventTimeLookupHashTable StartEvents
        {
            get 
            {
                EventTimeLookupHashTable returnTable = null;
                lock (m_startLoadingEvents)
                {
                    returnTable = new EventTimeLookupHashTable(m_startLoadingEvents);
                }
                return returnTable;
            }
            set 
            { 
                m_startLoadingEvents = value; 
            }
        }

        public EventTimeLookupHashTable EndEvents
        {
            get 
            {
                EventTimeLookupHashTable returnTable = null;
                lock (m_endLoadingEvents)
                {
                    returnTable = new EventTimeLookupHashTable(m_endLoadingEvents);
                }
                return returnTable;
            }
            set 
            { 
              m_endLoadingEvents = value;
            }
        }

        #region BusinessModelDataBase Implementation

        /// <summary>
        /// Appends entries from both tables within the given time range to the caller's dictionary,
        /// start events first. Each table is locked only for its own pass.
        /// </summary>
        public override void GetProcessedEvents(ref Dictionary<Int64,Int64> processedEvents, DateTime startDateTime, DateTime endDateTime)
        {
            lock (m_startLoadingEvents)
            {
                m_startLoadingEvents.AppendToProcessedEventsCollection(ref processedEvents, startDateTime, endDateTime);
            }
            lock (m_endLoadingEvents)
            {
                m_endLoadingEvents.AppendToProcessedEventsCollection(ref processedEvents, startDateTime, endDateTime);
            }

        }

        #endregion BusinessModelDataBase Implementation

        public void AddStartContinuousLoadingEvent(A.StartContinuousLoadEvent startEvent)
        {
            lock (m_startLoadingEvents)
            {
                //Add the event
                AddItemToHashTable(m_startLoadingEvents, startEvent.EventHashCode, startEvent);

                // If we are lightweight, we only want the latest events in our list
                if (m_isLightweight)
                {
                    // Runs after the add, so the new event takes part in the comparison and only
                    // the latest entry remains in lightweight mode.
                    m_startLoadingEvents.RemoveAllButLatest();
                }
            }            
        }

        public void AddEndContinuousLoadingEvent(A.EndContinuousLoadEvent endEvent)
        {
            lock (m_endLoadingEvents)
            {
                //Add the event
                AddItemToHashTable(m_endLoadingEvents, endEvent.EventHashCode, endEvent);

                // If we are lightweight, we only want the latest events in our list
                if (m_isLightweight)
                {
                    m_endLoadingEvents.RemoveAllButLatest();
                }
            }
        }

        /// <summary>
        /// Leaves the out value null when the table returns no previous element for queryTime. It
        /// is also null when that element is not a StartContinuousLoadEvent, because the as cast
        /// yields null for other types.
        /// </summary>
        public void GetLastStartContinuousLoadingEvent(DateTime queryTime, out A.StartContinuousLoadEvent previousStartContLoadEvent)
        {
            previousStartContLoadEvent = null;
            A.IBusinessEvent tempEvent;
            lock (m_startLoadingEvents)
            {
                tempEvent = m_startLoadingEvents.GetPreviousElementByTimestamp(queryTime);
                if (tempEvent != null)
                {
                    previousStartContLoadEvent = tempEvent as A.StartContinuousLoadEvent;
                }
            }
        }

        /// <summary>
        /// Same lookup as for start events, run against the end-event table and its own lock.
        /// </summary>
        public void GetLastEndContinuousLoadingEvent(DateTime queryTime, out A.EndContinuousLoadEvent previousEndContLoadEvent)
        {
            previousEndContLoadEvent = null;
            A.IBusinessEvent tempEvent;
            lock (m_endLoadingEvents)
            {
                tempEvent = m_endLoadingEvents.GetPreviousElementByTimestamp(queryTime);
                if (tempEvent != null)
                {
                    previousEndContLoadEvent = tempEvent as A.EndContinuousLoadEvent;
                }
            }
        }

        /// <summary>
        /// Tries both tables even after a hit in the first one and returns true if either table
        /// removed the event. A hash code found in neither table returns false.
        /// </summary>
        public override bool RemoveEvent(long eventHashCode)
        {
            bool temp  = false;
            lock (m_startLoadingEvents)
            {
                temp = RemoveItemFromHashTable(m_startLoadingEvents, eventHashCode);

            }
            lock (m_endLoadingEvents)
            {
                if (RemoveItemFromHashTable(m_endLoadingEvents, eventHashCode))
                    temp = true;
            }

            return temp;
        }

        /// <summary>
        /// Reads the event's time before removing it. If the code is in both tables, the end
        /// event's time wins because it is read second. If it is in neither, eventDateTime keeps
        /// the caller's value. Removal then goes through the single-argument overload, which takes
        /// the locks again.
        /// </summary>
        public override bool RemoveEvent(long eventHashCode, ref DateTime eventDateTime)
        {
            lock (m_startLoadingEvents)
            {
                if (m_startLoadingEvents.ContainsKey(eventHashCode))
                {
                    eventDateTime = m_startLoadingEvents[eventHashCode].EventDateTime;
                }
            }

            lock (m_endLoadingEvents)
            {
                if (m_endLoadingEvents.ContainsKey(eventHashCode))
                {
                    eventDateTime = m_endLoadingEvents[eventHashCode].EventDateTime;
                }
            }

            return RemoveEvent(eventHashCode);
        }

        /// <summary>
        /// Returns the total number removed from both tables. Each table's trim is called with true
        /// as its third argument.
        /// </summary>
        public override long TrimEvents(DateTime previousProtectedShiftEnd, DateTime startDateTime)
        {
            long removed = 0;
            lock (m_startLoadingEvents)
            {
                removed = m_startLoadingEvents.TrimEvents(previousProtectedShiftEnd, startDateTime, true);
            }
            lock (m_endLoadingEvents)
            {
                removed += m_endLoadingEvents.TrimEvents(previousProtectedShiftEnd, startDateTime, true);
            }

            return removed;
        }

        private EventTimeLookupHashTable m_startLoadingEvents;
        private EventTimeLookupHashTable m_endLoadingEvents;
        private bool m_isLightweight;
        
    }
}
