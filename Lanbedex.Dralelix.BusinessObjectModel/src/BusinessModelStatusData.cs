/*
 * Keeps a machine's status change events grouped by status category, each category in its own
 * time-indexed table keyed by event hash code. It also keeps four side tables that hold only the
 * CYCLE events whose codes are QUEUEING, LOADING, HAULING or TRAVELLING_EMPTY, so the last such
 * event can be found quickly. An added event goes to its category table and, for those cycle
 * codes, to the matching side table; removal and trimming act on every table. Queries lock the
 * category dictionary and answer several questions: the status in effect at a time, the next
 * change, the active non-exclusive states, the time spent in operating PRIMARY states, and the
 * last occurrence of a code. A PRIMARY status can be replaced by an override found in the events
 * that follow it, which needs the parent model set through SetParentBusinessModel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	/// <summary>
	/// Only the category dictionary, the lightweight flag and the build lock are serialized. After
	/// deserialization the side tables and the parent model are null until SetParentBusinessModel
	/// is called.
	/// </summary>
	[Serializable]
	public class BusinessModelStatusData : BusinessModelDataBase
	{
		#region Member Vars
		/// <summary>
		/// Maps each status category, such as "PRIMARY" or "CYCLE", to its event table. The
		/// dictionary object is also the lock taken around every read and write of the category
		/// tables.
		/// </summary>
		private SerializableDictionary<string, EventTimeLookupHashTable> m_statusReadings;
		/// <summary>
		/// The side tables hold the same event objects as the CYCLE table, filtered by status code.
		/// Each one is locked on itself, never while the dictionary lock is held.
		/// </summary>
		[NonSerialized]
		private EventTimeLookupHashTable m_cycleLoadStatusEvents;
		[NonSerialized]
		private EventTimeLookupHashTable m_cycleHaulStatusEvents;
		[NonSerialized]
		private EventTimeLookupHashTable m_cycleQueueStatusEvents;
		[NonSerialized]
		private EventTimeLookupHashTable m_cycleTravelEmptyStatusEvents;
		/// <summary>
		/// Supplies the parent-status, primary-category and operating-status rules used by the
		/// override check and by GetOperatingTime, so those methods need it set.
		/// </summary>
		[NonSerialized]
		private BusinessModel m_parentBusinessModel;
		/// <summary>
		/// In lightweight mode each category table keeps only its latest event, and trimming uses
		/// the current time as the cut-off.
		/// </summary>
		private bool m_isLightweight;

		/// <summary>
		/// Guards only the one-time building of the side tables.
		/// </summary>
		private object m_buildCycleStatusLock = new Object();
		
		#endregion

		/// <summary>
		/// The side tables stay null here. SetParentBusinessModel must run before events are added,
		/// removed or trimmed, because those paths lock the side tables.
		/// </summary>
		public BusinessModelStatusData()
		{
			m_statusReadings = new SerializableDictionary<string, EventTimeLookupHashTable>();
			m_parentBusinessModel = null;
		}

		/// <summary>
		/// Sets the parent model and the mode, then fills the side tables from the current CYCLE
		/// events. If the tables already exist, the build returns without changing them.
		/// </summary>
		public void SetParentBusinessModel(BusinessModel bm, bool isLightweight)
		{
			m_parentBusinessModel = bm;
			m_isLightweight = isLightweight;
			BuildCycleStatusEvents();
		}

		/// <summary>
		/// The getter hands back a new dictionary holding a new table per category, each built from
		/// the stored one under the lock, so callers never hold the live tables. The setter turns
		/// null into an empty dictionary and does not rebuild the side tables.
		/// </summary>
		public SerializableDictionary<string, EventTimeLookupHashTable> Stat
		{
			get
			{
				SerializableDictionary<string, EventTimeLookupHashTable> clone = new SerializableDictionary<string, EventTimeLookupHashTable>();
				lock (m_statusReadings)
				{
					foreach (KeyValuePair<string, EventTimeLookupHashTable> kvp in m_statusReadings)
					{
						clone.Add(kvp.Key, new EventTimeLookupHashTable(kvp.Value));
					}
				}
				return clone;
			}
			set
			{
				if (value == null)
				{
					m_statusReadings = new SerializableDictionary<string, EventTimeLookupHashTable>();
				}
				else
				{
					m_statusReadings = new SerializableDictionary<string, EventTimeLookupHashTable>(value);
				}
			}
		}

		/// <summary>
		/// Collects the StatusChangeEvent entries of one category within the time range; entries of
		/// other types are skipped. An unknown category yields an empty list.
		/// </summary>
		public void GetAllStatusChangeEvents(string statusClass, DateTime startTime, DateTime endTime, out List<StatusChangeEvent> statusEvents)
		{
			statusEvents = new List<StatusChangeEvent>();
			List<IBusinessEvent> events = null;

			lock(m_statusReadings)
			{
				if (m_statusReadings.ContainsKey(statusClass) == true)
				{
					events = new List<IBusinessEvent>();
					m_statusReadings[statusClass].GetElementsWithinTimeRange(startTime, endTime, out events);

					string statusCode = "";
					StatusChangeEvent status = null;

					foreach (IBusinessEvent businessEvent in events)
					{
						if (businessEvent is StatusChangeEvent == true)
						{
							status = businessEvent as StatusChangeEvent;
							// The override check reads m_statusReadings without taking its own
							// lock. It relies on this caller already holding that lock. An
							// overridden event is returned as a copy carrying the new StatusCode,
							// so the stored event keeps its own.
							if (CheckForStatusOverride(new List<string>(), status, out statusCode) == true)
							{
								status = new StatusChangeEvent(status.EventHashCode, status.EventDateTime, status.IsLocallyGeneratedEvent, status.IsEditedEvent,
									statusCode, status.StatusCategory, status.SettingStatus, status.EditTimeStamp, status.SubmittingClient) { Comment = status.Comment };
							}
							statusEvents.Add(status);
						}
					}
				}
			}
		}
	
		/// <summary>
		/// Only the category tables are visited. Every side-table event is also in the CYCLE table,
		/// so visiting them as well would add nothing new.
		/// </summary>
		public override void GetProcessedEvents(ref Dictionary<long, long> processedEvents , DateTime startDateTime , DateTime endDateTime)
		{
			lock(m_statusReadings)
			{
				foreach(EventTimeLookupHashTable hashTable in m_statusReadings.Values)
				{
					hashTable.AppendToProcessedEventsCollection(ref processedEvents , startDateTime , endDateTime);
				}
			}

		}

		/// <summary>
		/// Creates the category table on first use, then stores the event under its hash code.
		/// </summary>
		public void AddStatusChangeEvent(StatusChangeEvent status)
		{
			EventTimeLookupHashTable tableForThisStatus = null;
			lock (m_statusReadings)
			{
				tableForThisStatus = null;

				if (m_statusReadings.ContainsKey(status.StatusCategory) == true)
				{
					tableForThisStatus = m_statusReadings[status.StatusCategory];
				}
				else
				{
					tableForThisStatus = new EventTimeLookupHashTable();
					m_statusReadings.Add(status.StatusCategory, tableForThisStatus);
				}

				AddItemToHashTable(tableForThisStatus, status.EventHashCode, status);

				// Lightweight mode cuts the category table down to its newest event right after
				// the add, so the table never grows past one entry.
				if (m_isLightweight == true)
				{
					tableForThisStatus.RemoveAllButLatest();
				}

				m_statusReadings[status.StatusCategory] = tableForThisStatus;
			}

			// The side tables are updated after the dictionary lock is released, each under its
			// own lock. Lightweight mode does not cut them down here.
			if (status.StatusCategory == "CYCLE")
			{
				if (status.StatusCode == "QUEUEING")
				{
					lock (m_cycleQueueStatusEvents)
					{
						AddItemToHashTable(m_cycleQueueStatusEvents, status.EventHashCode, status);
					}
				}

				if (status.StatusCode == "LOADING")
				{
					lock (m_cycleLoadStatusEvents)
					{
						AddItemToHashTable(m_cycleLoadStatusEvents, status.EventHashCode, status);
					}
				}

				if (status.StatusCode == "HAULING")
				{
					lock (m_cycleHaulStatusEvents)
					{
						AddItemToHashTable(m_cycleHaulStatusEvents, status.EventHashCode, status);
					}
				}
				
				if (status.StatusCode == "TRAVELLING_EMPTY")
				{
					lock (m_cycleTravelEmptyStatusEvents)
					{
						AddItemToHashTable(m_cycleTravelEmptyStatusEvents, status.EventHashCode, status);
					}
				}
			}
		}

		/// <summary>
		/// Removes the hash code from every category table and every side table. Returns true if
		/// any table held it. Each lock is taken and released in turn, never nested.
		/// </summary>
		public override bool RemoveEvent(long eventHashCode)
		{
			bool rv = false;
			
			lock(m_statusReadings)
			{
                foreach (EventTimeLookupHashTable hashTable in m_statusReadings.Values)
                {
                    if (RemoveItemFromHashTable(hashTable, eventHashCode) == true)
                        rv = true;
                }
			}
           
			lock(m_cycleQueueStatusEvents)
			{
				if ( RemoveItemFromHashTable( m_cycleQueueStatusEvents , eventHashCode ) == true)
				{
					rv = true;
				}
			}

			lock(m_cycleLoadStatusEvents)
			{
				if ( RemoveItemFromHashTable( m_cycleLoadStatusEvents , eventHashCode ) == true)
				{
					rv = true;
				}
			}

			lock(m_cycleHaulStatusEvents)
			{
				if ( RemoveItemFromHashTable( m_cycleHaulStatusEvents , eventHashCode ) == true)
				{
					rv = true;
				}
			}

			lock(m_cycleTravelEmptyStatusEvents)
			{
				if ( RemoveItemFromHashTable( m_cycleTravelEmptyStatusEvents , eventHashCode ) == true)
				{
					rv = true;
				}
			}
            return rv;
		}

        /// <summary>
        /// Reads the event's time before delegating to RemoveEvent. A later table overwrites an
        /// earlier match, but all of them hold the same event object. If no table holds the code,
        /// eventDateTime keeps the caller's value.
        /// </summary>
        public override bool RemoveEvent(long eventHashCode, ref DateTime eventDateTime)
        {
			lock(m_statusReadings)
			{
				foreach(EventTimeLookupHashTable hashTable in m_statusReadings.Values)
				{
					if(hashTable.ContainsKey(eventHashCode) == true)
                    {
						StatusChangeEvent statusChangeEvent = hashTable[eventHashCode] as StatusChangeEvent;
                        eventDateTime = statusChangeEvent.EventDateTime;
                    }
                }
			}
           
			lock(m_cycleQueueStatusEvents)
			{
				if (m_cycleQueueStatusEvents.ContainsKey(eventHashCode) == true)
				{
					StatusChangeEvent cycEvent = m_cycleQueueStatusEvents[eventHashCode] as StatusChangeEvent;
					eventDateTime = cycEvent.EventDateTime;
				}
			}

			lock(m_cycleLoadStatusEvents)
			{
				if (m_cycleLoadStatusEvents.ContainsKey(eventHashCode) == true)
				{
					StatusChangeEvent cycEvent = m_cycleLoadStatusEvents[eventHashCode] as StatusChangeEvent;
					eventDateTime = cycEvent.EventDateTime;
				}
			}

			lock(m_cycleHaulStatusEvents)
			{
				if (m_cycleHaulStatusEvents.ContainsKey(eventHashCode) == true)
				{
					StatusChangeEvent cycEvent = m_cycleHaulStatusEvents[eventHashCode] as StatusChangeEvent;
					eventDateTime = cycEvent.EventDateTime;
				}
			}

			lock(m_cycleTravelEmptyStatusEvents)
			{
				if (m_cycleTravelEmptyStatusEvents.ContainsKey(eventHashCode) == true)
				{
					StatusChangeEvent cycEvent = m_cycleTravelEmptyStatusEvents[eventHashCode] as StatusChangeEvent;
					eventDateTime = cycEvent.EventDateTime;
				}
			}


			return RemoveEvent(eventHashCode); 
        }

		
		/// <summary>
		/// Returns false when the category is empty or unknown, or when no event precedes the
		/// query. Otherwise statusCode is the code in effect, after any PRIMARY override, and
		/// actualEventTime is when that event was logged.
		/// </summary>
		public bool GetExclusiveStatus(DateTime queryTime, string statusCategory, ref string statusCode, out DateTime actualEventTime)
		{
			statusCode = "";
			actualEventTime = DateTime.MinValue;
			if (string.IsNullOrEmpty(statusCategory) )
				return false;

			try
			{

				lock (m_statusReadings)
				{

					if (m_statusReadings.ContainsKey(statusCategory) == true)
					{
						EventTimeLookupHashTable tableForThisStatus = m_statusReadings[statusCategory];

						DateTime queryTimeToUse = queryTime;
						// Widens the lookup to one second past the query, so a query at 10:00:00
						// searches up to 10:00:01. The MaxValue guard avoids the
						// ArgumentOutOfRangeException that AddSeconds would throw there.
						if (queryTimeToUse < DateTime.MaxValue)
						{
							queryTimeToUse = queryTimeToUse.AddSeconds(1.0);
						}

						StatusChangeEvent latestStatus = tableForThisStatus.GetPreviousElementByTimestamp(queryTimeToUse) as StatusChangeEvent;
						if (latestStatus == null)
						{
							return false; // we must have a status change event before this time..
						}
						else
						{
							statusCode = latestStatus.StatusCode;
							string statusOverride = "";
							// This call holds the dictionary lock, which the override check relies
							// on.
							if (CheckForStatusOverride(new List<string>(), latestStatus, out statusOverride) == true)
							{
								statusCode = statusOverride;
							}
							actualEventTime = latestStatus.EventDateTime;
						}

					}
					else
					{
						return false;
					}

				}
			}
			catch(Exception ex)
			{
				MMTrace.TraceError(TraceCategory.BusinessModel, "Exception while getting current status: " + ex.ToString());
				MMDebug.Assert(false);
				throw;
			}
			return true;
		}

        /// <summary>
        /// Returns the first event the category table gives after startTime, or false when the
        /// category is unknown or has no later event.
        /// </summary>
        public bool GetNextStatusChangeEvent(DateTime startTime, string statusClassification, out StatusChangeEvent statusEvent)										   
        {
            statusEvent = null;
			EventTimeLookupHashTable tableForThisStatus = null;

			lock (m_statusReadings)
			{
				tableForThisStatus = null;

				if (m_statusReadings.ContainsKey(statusClassification) == true)
				{
					tableForThisStatus = m_statusReadings[statusClassification];
					statusEvent = tableForThisStatus.GetNextElementByTimestamp(startTime) as StatusChangeEvent;
				}
			}

			return (statusEvent == null) ? false : true;
        }

		/// <summary>
		/// Applies only to PRIMARY events. It looks at the next PRIMARY event; if that code has a
		/// parent status and the same primary category as the current code, its code becomes the
		/// override. The check then repeats from that next event. For example, A followed by B
		/// followed by C, where B and C both have parents and share A's category, yields C.
		/// Returning false means no override, and callers then ignore newStatusCode.
		/// </summary>
		private bool CheckForStatusOverride(List<string> visitedCodes, StatusChangeEvent statusEvent, out string newStatusCode)
		{
			newStatusCode = "--?--"; // Unknown

			if( statusEvent.StatusCategory != "PRIMARY" )
				return false;

			if( !m_statusReadings.ContainsKey( statusEvent.StatusCategory ) )
				return false; // nothing logged

			EventTimeLookupHashTable tableForThisStatus = m_statusReadings[ statusEvent.StatusCategory ];

			// Starting one tick later keeps the lookup from finding the event itself.
			DateTime startDateTime = statusEvent.EventDateTime.AddTicks( 1 ); // 100 nanoseconds
			
			StatusChangeEvent nextChange = tableForThisStatus.GetNextElementByTimestamp( startDateTime ) as StatusChangeEvent;

			if( nextChange == null )
				return false;

			if( visitedCodes.Contains( nextChange.StatusCode ) )
				return false; // prevent infinite loops when overrides are mis-configured

			string parentStatusCode = "";
			if( !m_parentBusinessModel.GetParentStatusForPrimaryStatus( nextChange.StatusCode , out parentStatusCode ) )
				return false;

			// Set before the category check; if that check fails, the method returns false and the
			// value goes unused.
			newStatusCode = nextChange.StatusCode; // Overrides

			if( m_parentBusinessModel.GetPrimaryStatusCategory( newStatusCode ) != m_parentBusinessModel.GetPrimaryStatusCategory( statusEvent.StatusCode ) )
				return false;

			string newerStatusCode = "";

			// Recording each code already taken lets the check above stop a chain that comes back
			// to a code it has seen.
			visitedCodes.Add( newStatusCode );
			if( CheckForStatusOverride( visitedCodes , nextChange , out newerStatusCode ) == true )
				newStatusCode = newerStatusCode;				

			return true;
        }

        /// <summary>
        /// Replays every event up to queryTime in sorted order: a setting event adds its code, and
        /// a clearing event removes it. For example, set A, set B, clear A gives [B]. An unknown
        /// category gives an empty list, and the result is still true.
        /// </summary>
        public bool GetActiveNonExclusiveStates(DateTime queryTime, string statusCategory, out List<string> statusCodes)
        {
            statusCodes = new List<string>();

	        lock(m_statusReadings)
			{
                if (m_statusReadings.ContainsKey(statusCategory) == true)
                {
                    EventTimeLookupHashTable hashTable = m_statusReadings[statusCategory];
         
                    ArrayList events = new ArrayList();
					hashTable.GetElementsWithinTimeRange(DateTime.MinValue, queryTime, ref events);

                    events.Sort();
					foreach (StatusChangeEvent status in events)
                    {
                        if (status.SettingStatus == true)
                        {
                            if (statusCodes.Contains(status.StatusCode) == false)
                                statusCodes.Add(status.StatusCode);
                        }
                        else
                        {
                            if (statusCodes.Contains(status.StatusCode) == true)
                                statusCodes.Remove(status.StatusCode);
                        }
                    }
                }
			}

            return true;
        }

		/// <summary>
		/// Adds up the time spent in operating PRIMARY statuses between the two times; with no
		/// PRIMARY table the result is zero.
		/// </summary>
		public TimeSpan GetOperatingTime(DateTime startDateTime, DateTime endDateTime)
		{
			TimeSpan totalTime = new TimeSpan(0);

			// An open-ended range is measured up to the local current time.
			if (endDateTime == DateTime.MaxValue)
			{
				endDateTime = DateTime.Now;
			}

			List<IBusinessEvent> scEvents = null;
			StatusChangeEvent nextChangeEvent = null;
			lock (m_statusReadings)
			{

				if (m_statusReadings.ContainsKey("PRIMARY") == false)
				{
					return totalTime; // no events in database yet.
				}

				m_statusReadings["PRIMARY"].GetElementsWithinTimeRange(startDateTime, endDateTime, out scEvents);

				// The status in effect at the start, looked up to one second past it, decides
				// whether counting begins as operating.
				IBusinessEvent businessEvent = m_statusReadings["PRIMARY"].GetPreviousElementByTimestamp(startDateTime.AddSeconds(1.0));
				nextChangeEvent = businessEvent as StatusChangeEvent;
			}

			TimeSpan eventDuration = new TimeSpan(0);

			StatusChangeEvent scEvent = null;
			bool lastStateWasOperating = false;
			DateTime previousTimestamp = startDateTime;

			if (nextChangeEvent != null)
			{
				lastStateWasOperating = m_parentBusinessModel.IsOperatingPrimaryStatus(nextChangeEvent.StatusCode);
			}

			// Each event closes the interval that began at the previous timestamp. For example,
			// start 08:00 with an operating status set at 07:50, a non-operating event at 08:30
			// and end at 09:00 gives 30 minutes.
			foreach (IBusinessEvent bbusinessEvent in scEvents)
			{
				scEvent = bbusinessEvent as StatusChangeEvent;
				if (lastStateWasOperating == true)
				{
					eventDuration = scEvent.EventDateTime - previousTimestamp;
					totalTime = totalTime.Add(eventDuration);
				}

				lastStateWasOperating = m_parentBusinessModel.IsOperatingPrimaryStatus(scEvent.StatusCode);
				previousTimestamp = scEvent.EventDateTime;
			}

			// An operating status still in effect at the end counts up to endDateTime.
			if (lastStateWasOperating == true)
			{
				eventDuration = endDateTime - previousTimestamp;
				totalTime = totalTime.Add(eventDuration);
			}

			return totalTime;
		}

		/// <summary>
		/// Trims every category table and side table with the same cut-off and returns the total
		/// number of events removed.
		/// </summary>
		public override long TrimEvents(DateTime previousProtectedShiftEnd, DateTime startDateTime)
		{
			DateTime startTimeToUse = startDateTime;
			if (m_isLightweight == true)
				startTimeToUse = DateTime.Now; // clearing it all out..

			long eventsRemoved = 0;
			lock (m_statusReadings)
			{
				foreach (EventTimeLookupHashTable hashTable in m_statusReadings.Values)
				{
					eventsRemoved += hashTable.TrimEvents(previousProtectedShiftEnd, startTimeToUse, true);
				}
			}


			lock (m_cycleHaulStatusEvents)
			{
				eventsRemoved += m_cycleHaulStatusEvents.TrimEvents(previousProtectedShiftEnd, startTimeToUse, true);
			}

			lock (m_cycleQueueStatusEvents)
			{
				eventsRemoved += m_cycleQueueStatusEvents.TrimEvents(previousProtectedShiftEnd, startTimeToUse, true);
			}

			lock (m_cycleLoadStatusEvents)
			{
				eventsRemoved += m_cycleLoadStatusEvents.TrimEvents(previousProtectedShiftEnd, startTimeToUse, true);
			}

			lock (m_cycleTravelEmptyStatusEvents)
			{
				eventsRemoved += m_cycleTravelEmptyStatusEvents.TrimEvents(previousProtectedShiftEnd, startTimeToUse, true);
			}
			return eventsRemoved;
		}

		/// <summary>
		/// Returns the latest side-table event at or before queryTime for one of the four cycle
		/// codes, or null for any other code. The side tables are built first if they are missing,
		/// as after deserialization.
		/// </summary>
		private IBusinessEvent GetLastCycleEvent(string statusCode, DateTime queryTime)
		{
			if (m_cycleQueueStatusEvents == null)
			{
				BuildCycleStatusEvents();
			}
			IBusinessEvent businessEvent = null;
			if (statusCode == "QUEUEING")
			{
				lock (m_cycleQueueStatusEvents)
				{
					businessEvent = m_cycleQueueStatusEvents.GetPreviousElementByTimestamp(queryTime);
				}
			}
			else if (statusCode == "LOADING")
			{
				lock (m_cycleLoadStatusEvents)
				{
					businessEvent = m_cycleLoadStatusEvents.GetPreviousElementByTimestamp(queryTime);
				}
			}
			else if (statusCode == "HAULING")
			{
				lock (m_cycleHaulStatusEvents)
				{
					businessEvent = m_cycleHaulStatusEvents.GetPreviousElementByTimestamp(queryTime);
				}
			}
			else if (statusCode == "TRAVELLING_EMPTY")
			{
				lock (m_cycleTravelEmptyStatusEvents)
				{
					businessEvent = m_cycleTravelEmptyStatusEvents.GetPreviousElementByTimestamp(queryTime);
				}
			}
			else
			{
				return null;
			}
			return businessEvent;
		}

		/// <summary>
		/// For CYCLE, the side tables give the last event of each code up to maxTime, and
		/// minutesToLookBack is not used. The main code counts only when it is newer than the
		/// bail-out code. For other classifications, events in the look-back window are scanned
		/// newest first. The scan stops with success at statusCode, or without a result at
		/// bailOutStatusCode. The result is true only when lastOccurrence was set.
		/// </summary>
		public bool GetLastOccurrenceOfStatus( string classification, string statusCode, string bailOutStatusCode, DateTime maxTime, int minutesToLookBack, out DateTime lastOccurrence)
		{
			lastOccurrence = DateTime.MinValue;
			if (classification == "CYCLE")
			{
				IBusinessEvent mainStatus = GetLastCycleEvent(statusCode, maxTime);
				IBusinessEvent bailOutStatus = GetLastCycleEvent(bailOutStatusCode, maxTime);

				if (mainStatus != null)
				{
					if (bailOutStatus == null || bailOutStatus.EventDateTime < mainStatus.EventDateTime)
					{
						lastOccurrence = mainStatus.EventDateTime;
					}
				}
			}
			else
			{
				lock (m_statusReadings)
				{
					if (m_statusReadings.ContainsKey(classification) == false)
					{
						return false;
					}

					List<IBusinessEvent> events = new List<IBusinessEvent>();
					// The window runs from maxTime minus minutesToLookBack up to maxTime; for
					// example, 30 minutes back from 12:00 covers 11:30 to 12:00.
					m_statusReadings[classification].GetElementsWithinTimeRange(maxTime.AddMinutes(-1 *minutesToLookBack), maxTime, out events);

					events.Sort();

					int i = events.Count - 1;
					StatusChangeEvent latestStatus = null;
					if (i >= 0)
					{
						latestStatus = events[i] as StatusChangeEvent;
					}

					while (latestStatus != null)
					{
						if (latestStatus.StatusCode == statusCode)
						{
							lastOccurrence = latestStatus.EventDateTime;
							break;
						}

						if (latestStatus.StatusCode == bailOutStatusCode)
						{
							break;
						}
						
						i--;
						if (i >= 0)
						{
							latestStatus = events[i] as StatusChangeEvent;
						}
						else
						{
							latestStatus = null;
						}
					}

				}
			}

			return (lastOccurrence != DateTime.MinValue) ? true : false;
		}

		/// <summary>
		/// Gives, per category, the newest event at or before DateTime.MaxValue. Categories whose
		/// newest entry is not a StatusChangeEvent are left out.
		/// </summary>
		public void GetLatestEventForAllStatusClasses(out Dictionary<string, StatusChangeEvent> changeEvents)
		{
			changeEvents = new Dictionary<string,StatusChangeEvent>();

			// This loop runs under the m_statusReadings lock, so it is protected against
			// concurrent adds.
			lock (m_statusReadings)
			{
			foreach (KeyValuePair<string, EventTimeLookupHashTable> statusCategory in m_statusReadings)
			{
				IBusinessEvent businessEvent = statusCategory.Value.GetPreviousElementByTimestamp(DateTime.MaxValue);
				StatusChangeEvent status = businessEvent as StatusChangeEvent;
				if (status != null)
				{
					changeEvents.Add(statusCategory.Key, status);
				}
			}
			}
		}

		/// <summary>
		/// Fills the side tables once from the CYCLE table. Later additions reach them through
		/// AddStatusChangeEvent.
		/// </summary>
		private void BuildCycleStatusEvents()
		{
            try
            {
                lock (m_buildCycleStatusLock)
                {
                    // Any existing side table means the build already happened.
                    if (m_cycleLoadStatusEvents != null || m_cycleHaulStatusEvents != null || m_cycleQueueStatusEvents != null || m_cycleTravelEmptyStatusEvents != null)
                    {
                        // they were being built by another thread. Simply exit - the caller shouldn't care
                        return;
                    }

                    m_cycleLoadStatusEvents = new EventTimeLookupHashTable();
                    m_cycleHaulStatusEvents = new EventTimeLookupHashTable();
                    m_cycleQueueStatusEvents = new EventTimeLookupHashTable();
                    m_cycleTravelEmptyStatusEvents = new EventTimeLookupHashTable();

                    List<IBusinessEvent> cycleEvents = null;
                    lock (m_statusReadings)
                    {
						if (m_statusReadings.ContainsKey("CYCLE") == true)
						{
							m_statusReadings["CYCLE"].GetElementsWithinTimeRange(DateTime.MinValue, DateTime.MaxValue, out cycleEvents);
						}
                    }

                    if (cycleEvents != null)
                    {
                        string code = "";
                        foreach (IBusinessEvent e in cycleEvents)
                        {
                            // The direct cast means a CYCLE entry of another type throws. The
                            // catch below then logs it, leaving the side tables partly filled.
                            code = ((StatusChangeEvent)e).StatusCode;
                            if (code == "QUEUEING")
                            {
                                m_cycleQueueStatusEvents.Add(e.EventHashCode, e);
                            }
                            if (code == "LOADING")
                            {
                                m_cycleLoadStatusEvents.Add(e.EventHashCode, e);
                            }
                            if (code == "HAULING")
                            {
                                m_cycleHaulStatusEvents.Add(e.EventHashCode, e);
                            }
                            if (code == "TRAVELLING_EMPTY")
                            {
                                m_cycleTravelEmptyStatusEvents.Add(e.EventHashCode, e);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Build failures are logged at information level and not rethrown, so callers
                // continue with whatever the side tables hold.
                MMTrace.TraceInformation("Status error: " + ex.ToString());
                return;
            }
		}
	}
}
