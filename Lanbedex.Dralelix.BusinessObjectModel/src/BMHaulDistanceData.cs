using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	/// <summary>
	/// This class is a collection of HaulDistanceCalibration events.  These events are the result of a Travel Cycle ending.
	/// </summary>
	[Serializable]
	public class BMHaulDistanceData : BusinessModelDataBase
	{
		/// <summary>
		/// Key for calibration events; equality and hashing use both codes, and null codes are
		/// allowed.
		/// </summary>
		public class SourceDestnPair
		{
			public SourceDestnPair()
			{
			}
			public SourceDestnPair(string source, string destn)
			{
				m_source = source;
				m_destn = destn;
			}
			public string Destn
			{
				get { return m_destn; }
				set { m_destn = value; }
			}

			public string Source
			{
				get { return m_source; }
				set { m_source = value; }
			}
			string m_source;
			string m_destn;

			public override bool Equals(Object obj)
			{
				SourceDestnPair sdp = obj as SourceDestnPair;
				if (sdp == null)
				{
					return false;
				}
				return (this.m_source == sdp.m_source && this.m_destn == sdp.m_destn);
			}
			public override int GetHashCode()
			{
				int hash = (m_source == null) ? 0 : m_source.GetHashCode();
				// Combines the two hashes so that swapping source and destination normally changes
				// the hash, keeping the two directions distinct.
				return hash * 31 + ((m_destn == null) ? 0 : m_destn.GetHashCode());
			}

		}
		private SerializableDictionary<SourceDestnPair, EventTimeLookupHashTable> m_calibrationEventsBySource;

		public BMHaulDistanceData()
		{
			m_calibrationEventsBySource = new SerializableDictionary<SourceDestnPair,EventTimeLookupHashTable>();
		}

        public SerializableDictionary<SourceDestnPair, EventTimeLookupHashTable> DistEvents
		{
			get
			{
                // Returns a copy with each event table copied, so callers can enumerate it without
                // holding the lock. The setter replaces the map without locking.
                SerializableDictionary<SourceDestnPair, EventTimeLookupHashTable> returnedEvents = new SerializableDictionary<SourceDestnPair, EventTimeLookupHashTable>();
				
				lock (m_calibrationEventsBySource)
				{
					foreach (KeyValuePair<SourceDestnPair, EventTimeLookupHashTable> ksv in m_calibrationEventsBySource)
					{
						returnedEvents.Add (ksv.Key, new EventTimeLookupHashTable(ksv.Value));
					}
				}
				return returnedEvents;
			}
			set
			{
				m_calibrationEventsBySource = value;
			}
		}

        public override void GetProcessedEvents(ref Dictionary<Int64, Int64> processedEvents, DateTime startDateTime, DateTime endDateTime)
		{
            lock (m_calibrationEventsBySource)
            {
                foreach (KeyValuePair<SourceDestnPair, EventTimeLookupHashTable> ksv in m_calibrationEventsBySource)
                {
                    ksv.Value.AppendToProcessedEventsCollection(ref processedEvents, startDateTime, endDateTime);
                }
            }
        }

		/// <summary>
		/// Adds a HaulCalibration event - keyhash, calibration event
		/// </summary>
		/// <param name="distanceEvent"></param>
		public void AddDistanceEvent(HaulCalibration distanceEvent)
		{
			try
			{
                SourceDestnPair sourceDestnPair;
                lock (m_calibrationEventsBySource)
                {
                    // Events are grouped per source and destination direction; the first event for
                    // a pair creates its table.
                    sourceDestnPair = new SourceDestnPair(distanceEvent.SourceCode, distanceEvent.DestinationCode);

                    if (!m_calibrationEventsBySource.ContainsKey(sourceDestnPair))
                    {
                        m_calibrationEventsBySource.Add(sourceDestnPair, new EventTimeLookupHashTable());
                    }
                    AddItemToHashTable(m_calibrationEventsBySource[sourceDestnPair], distanceEvent.EventHashCode, distanceEvent);
                }
			}
			catch (Exception ex)
			{
				// A failure such as a null event is traced and the event is dropped, not thrown.
				MMTrace.TraceError(TraceCategory.BOMBusinessObjectModel, "Error storing HaulDistanceCalibration event: " + ex.ToString());
			}
		}

		/// <summary>
		/// Given the current time, this will search the collection of haul calibration events and return the
		/// distance between two locations
		/// </summary>
		/// <param name="queryTime"></param>
		/// <param name="sourceLocationCode"></param>
		/// <param name="destnLocationCode"></param>
		/// <returns>True - Distance Found, False - No distance between these two locations was calibrated</returns>
		public bool GetDistance(DateTime queryTime, 
					   string sourceLocationCode, 
					   string destnLocationCode, 
					   DistanceConverter.DistanceMeasures requiredDistanceUnits,  
					   out double distance)
		{
			distance = 0;
			bool success = false;
			EventTimeLookupHashTable locEvents = null;
			try
			{
                // Only the pair lookup holds the outer lock; the search then locks just that
                // pair's table.
                lock (m_calibrationEventsBySource)
                {

                    SourceDestnPair sourceDestnPair = new SourceDestnPair(sourceLocationCode, destnLocationCode);
                    if (m_calibrationEventsBySource.ContainsKey(sourceDestnPair))
                    {
                        locEvents = m_calibrationEventsBySource[sourceDestnPair];
                    }
                }
                if (locEvents != null)
                {
                    // a record exists for this source - destination pair
                    // search for the last nearest event that happened before the 'query time'
                    IBusinessEvent distanceEvent = null;

                    lock (locEvents)
                    {
                        distanceEvent = locEvents.GetPreviousElementByTimestamp(queryTime);
                        // if a previous event is not found, check to see if there 
						// is an event that started after this time
                        if (distanceEvent == null)
                        {
                            // With nothing at or before the query time, the earliest calibration
                            // is used instead, so any calibrated pair yields a distance.
                            distanceEvent = locEvents.GetEarliestEvent();
                        }
                        if (distanceEvent != null)
                        {
                            HaulCalibration distanceCalib = distanceEvent as HaulCalibration;
                            // Converts from the unit stored with the calibration to the caller's
                            // unit. If the event is not a HaulCalibration, the exception is caught
                            // and false is returned.
                            distance = DistanceConverter.ConvertDistance(distanceCalib.DistanceEnum, requiredDistanceUnits, distanceCalib.Distance);
                            success = true;
                        }
                    }
                }
			}
			catch (Exception ex)
			{
				MMDebug.Assert(false);
				MMTrace.TraceError("Error retrieving distance between two locations: " + ex.ToString());
			}
			return success;
		}
		/// <summary>
		/// Removes the specified event, and all other events which started 
		/// after that event from the repository
		/// </summary>
		/// <param name="eventHashCode"></param>
		/// <returns>True - Event found, False - Event not found conduct a full scan</returns>
		public override bool RemoveEvent(Int64 eventHashCode)
		{
			bool found = false;
			lock (m_calibrationEventsBySource)
			{
				foreach (EventTimeLookupHashTable distHashtable in m_calibrationEventsBySource.Values)
				{
					// Every table is searched, with no early exit, so an event stored under more
					// than one pair is removed from all of them.
					found |= RemoveItemFromHashTable(distHashtable, eventHashCode);
				}
			}
			return found;
		}

		public override bool RemoveEvent(Int64 eventHashCode, ref DateTime eventDateTime)
		{
			// Records the time of the last matching event found before removing it; eventDateTime
			// is left unchanged when nothing matches.
			lock (m_calibrationEventsBySource)
			{
				foreach (EventTimeLookupHashTable distHashtable in m_calibrationEventsBySource.Values)
				{
					if (distHashtable.ContainsKey(eventHashCode))
					{
						eventDateTime = distHashtable[eventHashCode].EventDateTime;
					}
				}
			}
			return RemoveEvent (eventHashCode);

		}

		public override Int64 TrimEvents(DateTime previousProtectedShiftEnd, DateTime startDateTime)
		{
			Int64 numTrimmed = 0;

			// Sums the counts trimmed from each pair's table; empty tables are kept.
			lock (m_calibrationEventsBySource)
			{
				foreach (EventTimeLookupHashTable calibHashtable in m_calibrationEventsBySource.Values)
				{
					numTrimmed += calibHashtable.TrimEvents(previousProtectedShiftEnd, startDateTime, true);
				}
			}

			return numTrimmed;
		}
	}
}
