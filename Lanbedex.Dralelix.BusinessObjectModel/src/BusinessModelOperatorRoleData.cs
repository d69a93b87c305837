using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// Holds the operator role events of the business model.
    /// </summary>
    [Serializable()]
    public class BusinessModelOperatorRoleData : BusinessModelDataBase
    {
        /// <summary>
        /// Role events keyed by event hash code and looked up by timestamp; all access except
        /// GetLatestRoleEvent goes through a lock on this table.
        /// </summary>
        private EventTimeLookupHashTable m_roleEvents;
        private bool m_isLightweight = false;

        public BusinessModelOperatorRoleData()
        {
            m_roleEvents = new EventTimeLookupHashTable();
        }


        public void Initialise(bool isLightweight)
        {
            m_isLightweight = isLightweight;
        }


        public override void GetProcessedEvents(ref Dictionary<long, long> processedEvents, DateTime startDateTime, DateTime endDateTime)
        {
            lock (m_roleEvents)
            {
                m_roleEvents.AppendToProcessedEventsCollection(ref processedEvents, startDateTime, endDateTime);
            }
        }

        public void AddOperatorRoleEvent(OperatorRoleEvent roleEvent)
        {
            lock (m_roleEvents)
            {
                AddItemToHashTable(m_roleEvents, roleEvent.EventHashCode, roleEvent);
                // Lightweight mode keeps only the most recent role event, so historical role
                // queries then answer with the latest role.
                if (m_isLightweight)
                    m_roleEvents.RemoveAllButLatest();
            }
        }

        public override bool RemoveEvent(long eventHashCode)
        {
            bool found = false;

            lock (m_roleEvents)
            {
                found = RemoveItemFromHashTable(m_roleEvents, eventHashCode);
            }

            return found;
        }

        /// <summary>
        /// Reports the stored event time before removal, because the stored time can differ from
        /// the caller's copy.
        /// </summary>
        public override bool RemoveEvent(long eventHashCode, ref DateTime eventDateTime)
        {
            // okay, RemoveEvent calls RemoveItemFromHashTable.  RemoveItemFromHashTable calls the aotonote module, which might
            // store some events in this business object type, so we need to check if the event time has been updated.

            lock (m_roleEvents)
            {
                if (m_roleEvents.ContainsKey(eventHashCode))
                {
                    eventDateTime = ((OperatorRoleEvent)m_roleEvents[eventHashCode]).EventDateTime;
                }
            }

            return RemoveEvent(eventHashCode);
        }

        public void GetRole(DateTime queryTime, ref string roleName)
        {
            // Empty string means no role event exists at or before queryTime.
            roleName = "";

            IBusinessEvent roleEvent;
            lock (m_roleEvents)
            {
                roleEvent = (IBusinessEvent)m_roleEvents.GetPreviousElementByTimestamp(queryTime);

                if (roleEvent is OperatorRoleEvent)
                    roleName = ((OperatorRoleEvent)roleEvent).RoleName;
            }
        }


		/// <summary>
		/// Removes all events before the first event that occurs before the 
		/// specified dateTime
		/// </summary>
		public override long TrimEvents(DateTime previousProtectedShiftEnd, DateTime startDateTime)
		{
			// The final argument is passed as true to the table's trim.
			lock (m_roleEvents)
			{
				return m_roleEvents.TrimEvents(previousProtectedShiftEnd, startDateTime, true);
			}
		}

        /// <summary>
        /// Gets a copy of the role events, or replaces them.
        /// </summary>
        public EventTimeLookupHashTable RoleEvents
        {
            get
            {
                EventTimeLookupHashTable returnCopy;
                lock (m_roleEvents)
                {
                    // The getter returns a snapshot; the setter replaces the table without
                    // copying, so the caller's table becomes the live one.
                    returnCopy = new EventTimeLookupHashTable(m_roleEvents);
                }

                return returnCopy;
            }
            set
            {
                m_roleEvents = value;
            }
        }

        public bool GetNextRoleChangeEvent(DateTime queryTime, out OperatorRoleEvent roleEvent)
        {
            roleEvent = null;
            lock (m_roleEvents)
            {
                roleEvent = m_roleEvents.GetNextElementByTimestamp(queryTime) as OperatorRoleEvent;
            }

            return roleEvent != null;
        }


        /// <summary>
        /// Gets all role events between startTime and endTime.
        /// </summary>
        /// <param name="startTime">
        /// The start time to look for role events from.
        /// </param>
        /// <param name="endTime">
        /// The end time to look for role events until.
        /// </param> 
        /// <returns>
        /// A List of OperatorRoleEvents, from startTime until but excluding endTime.
        /// Ordered by event time.
        /// </returns>
        public void GetAllRoleEvents(DateTime startTime, DateTime endTime,
            out List<OperatorRoleEvent> roleEvents)
        {
            roleEvents = new List<OperatorRoleEvent>();
            lock (m_roleEvents)
            {
                List<IBusinessEvent> events = new List<IBusinessEvent>();
                m_roleEvents.GetElementsWithinTimeRange(startTime, endTime, out events);

                OperatorRoleEvent evt = null;
                foreach (IBusinessEvent a in events)
                {
                    // Only events that are StatusChangeEvent are added, and the as-cast adds null
                    // for any that are not OperatorRoleEvent.
                    if (a is StatusChangeEvent)
                    {
                        evt = a as OperatorRoleEvent;
                        roleEvents.Add(evt);
                    }
                }
            }
        }


        public void GetLatestRoleEvent(out OperatorRoleEvent roleEvent)
        {
            // DateTime.MaxValue as query time yields the latest event; null if there are none or
            // it is not a role event.
            IBusinessEvent be = m_roleEvents.GetPreviousElementByTimestamp(DateTime.MaxValue);
            roleEvent = be as OperatorRoleEvent;
        }


    }
}
