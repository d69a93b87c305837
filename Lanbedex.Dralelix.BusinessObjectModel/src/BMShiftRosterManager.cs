/*
 * Keeps the shift rosters of a business model together with the logged shift start and end events
 * for each roster code, and works out which shift was running at a given time. GetShift does the
 * core work: it pairs the latest start before a time with the surrounding end events and the next
 * start of a different shift. GetShifts, GetLastEndedShift, GetAllShifts,
 * GetCurrentActiveShiftKeys and GetInfoForGivenShiftKey all call it repeatedly. Each of the three
 * dictionaries is guarded by a lock on the dictionary object itself. The current-shift cache used
 * by GetCurrentShift has its own reader-writer lock and is marked dirty when recent events arrive.
 */
using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common;
using System.Threading;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// Serialization keeps the roster and event dictionaries and the next future event time; the
    /// fields marked NonSerialized are recreated by OnDeserialized.
    /// </summary>
    [Serializable]
    public class BMShiftRosterManager : BusinessModelDataBase
    {
        /// <summary>
        /// Roster definitions keyed by roster code; AddRoster upserts one roster,
        /// RefreshShiftReferenceGroup replaces them all, and GetShift reads shift definitions from
        /// here.
        /// </summary>
        private SerializableDictionary<char, ShiftRoster> m_rosters;

        /// <summary>
        /// Shift start events per roster code, each table keyed by EventHashCode and searched by
        /// timestamp; code locks on this dictionary object before touching it or its tables.
        /// </summary>
        SerializableDictionary<char, EventTimeLookupHashTable> m_shiftStartEvents;

        /// <summary>
        /// Shift end events with the same layout and locking as the start events; in GetShift, an
        /// end later than the latest start means the shift has ended.
        /// </summary>
        SerializableDictionary<char, EventTimeLookupHashTable> m_shiftEndEvents;

        [NonSerialized]
        private SortedList<char, Shift> m_currentShiftPerRoster;
        [NonSerialized]
        private ReaderWriterLock m_currentShiftLock;
        [NonSerialized]
        private Shift m_currentShiftForDefaultRoster;
        [NonSerialized]
        private bool m_currentShiftCacheIsDirty = true;
        /// <summary>
        /// Earliest start event that lay ahead of now when it was added, or MaxValue when none is
        /// pending; unlike the cache fields it is serialized. Only AddShiftStartEvent lowers it,
        /// and GetCurrentShift resets it to MaxValue once the current shift started at or after it.
        /// </summary>
        private DateTime m_timeOfNextFutureShiftEvent = DateTime.MaxValue;

        public BMShiftRosterManager()
        {
            m_rosters = new SerializableDictionary<char, ShiftRoster>();
            m_shiftStartEvents = new SerializableDictionary<char, EventTimeLookupHashTable>();
            m_shiftEndEvents = new SerializableDictionary<char, EventTimeLookupHashTable>();
            // The lock and cache are created here as well as in OnDeserialized, because
            // NonSerialized fields come back as null after deserialization.
            m_currentShiftLock = new ReaderWriterLock();
            m_currentShiftPerRoster = new SortedList<char, Shift>();
            m_currentShiftCacheIsDirty = true;
            m_currentShiftForDefaultRoster = null;
        }

        //Deserialization callback
        [System.Runtime.Serialization.OnDeserialized]
        protected void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            //Create anything that wasn't serialized
            m_currentShiftLock = new ReaderWriterLock();
            m_currentShiftPerRoster = new SortedList<char, Shift>();
            // Forces the first GetCurrentShift after loading to rebuild the cache; field
            // initializers do not run during deserialization, so this assignment is needed.
            m_currentShiftCacheIsDirty = true;
            m_currentShiftForDefaultRoster = null;
        }


        /// <summary>
        /// Builds a fresh roster from the given definitions and stores it under rosterName,
        /// overwriting any roster with the same code; events and the current-shift cache are left
        /// untouched.
        /// </summary>
        public void AddRoster(char rosterName, string rosterDescription, List<ShiftDefinition> shifts)
        {
            lock (m_rosters)
            {                
                ShiftRoster roster = new ShiftRoster(rosterName, rosterDescription);

                // Definitions are added in list order; a null list throws here, before the roster
                // dictionary is changed.
                foreach (ShiftDefinition shift in shifts)
                {
                    roster.AddShift(shift);
                }

                if (m_rosters.ContainsKey(rosterName))
                {
                    m_rosters[rosterName] = roster;
                }
                else
                {
                    m_rosters.Add(rosterName, roster);
                }
            }
        }


        /// <summary>
        /// Replaces every roster with the definitions supplied by the reference group. The clear
        /// happens before the read, so if GetRosterDefinitions or an Add fails the dictionary is
        /// left empty or partly filled; the error is traced and rethrown.
        /// </summary>
        public void RefreshShiftReferenceGroup(IShiftDefinitionReferenceGroup refGroup)
        {
            try
            {
                lock (m_rosters)
                {
                    m_rosters.Clear();
                    List<ShiftRoster> rosters = null;
                    refGroup.GetRosterDefinitions(out rosters);

                    foreach (ShiftRoster roster in rosters)
                    {
                        // Rosters are keyed by their own RosterCode; the event tables stored under
                        // the same codes are not rebuilt.
                        m_rosters.Add(roster.RosterCode, roster);
                    }
                }
            }
            catch(Exception ex)
            {
                MMTrace.TraceError("Error reading SHIFT data token group: " + ex.ToString());

                throw ex;
            }
        }


        /// <summary>
        /// Lists the shifts that overlap startTime to endTime, newest first: the shift running at
        /// endTime, then each earlier shift found through its end event. Stepping back stops once a
        /// shift ended before startTime or no earlier shift is found. Any exception is swallowed
        /// and the shifts found so far are returned.
        /// </summary>
        public void GetShifts(char roster, DateTime startTime, DateTime endTime, out List<Shift> shifts)
        {
            
            shifts = new List<Shift>();
            try
            {
                
                Shift shift = null;
                DateTime loopEndTime = endTime;
                
                // The shift still running at endTime has no end event before endTime, so it is
                // added separately from the loop below.
                GetShift(endTime, roster, out shift);

                if (shift != null)
                {
                    shifts.Add(shift);
                }

                bool loopExitFlag = true;
                while (loopExitFlag)
                {
                    // Only shifts with a logged end event are reached this way; a shift that ends
                    // only because the next one started is passed over by this step.
                    GetLastEndedShift(loopEndTime, roster, out shift);

                    if (shift == null)
                    {
                        loopExitFlag = false;
                    }
                    else if (shift.ShiftEndDateTime >= startTime)
                    {
                        shifts.Add(shift);
                        // Continuing from 1 ms before this shift's start moves the search past its
                        // own end event. Example: a shift from 06:00 to 14:00 sends the next
                        // search to 05:59:59.999, which finds the end of the shift before it.
                        loopEndTime = shift.ShiftStartDateTime.AddMilliseconds(-1);
                    }
                    else
                    {
                        loopExitFlag = false;
                    }
                }
            }
            catch (Exception)
            {}
        }


        /// <summary>
        /// Finds the shift running at queryDateTime for one roster, or null when no start precedes
        /// it or a later end event closed it. Example with starts at 06:00 (shift 1) and 14:00
        /// (shift 2) and no end events: a query at 10:00 takes the 06:00 start and finds no end.
        /// The 14:00 start of a different number then cuts endTime, giving shift 1 from 06:00 to
        /// 14:00.
        /// </summary>
        public void GetShift(DateTime queryDateTime, char rosterName, out Shift shift)
        {
            shift = null;

            ShiftStartBusinessEvent previousShiftStart = null;
            lock (m_shiftStartEvents)
            {
                if (m_shiftStartEvents.ContainsKey(rosterName))
                {
                    // Probing one second later lets a start stamped at the query instant count as
                    // the previous start; MaxValue is passed as is because adding to it throws
                    // ArgumentOutOfRangeException.
                    if(queryDateTime == DateTime.MaxValue)
                        previousShiftStart = m_shiftStartEvents[rosterName].GetPreviousElementByTimestamp(queryDateTime) as ShiftStartBusinessEvent;
                    else
                        previousShiftStart = m_shiftStartEvents[rosterName].GetPreviousElementByTimestamp(queryDateTime.AddSeconds(1)) as ShiftStartBusinessEvent;
                }
            }

            if (previousShiftStart == null)
            {
                MMTrace.TraceInformation("Shift is null");
                return;
            }

            ShiftEndBusinessEvent previousShiftEnd = null;
            lock (m_shiftEndEvents)
            {
                if (m_shiftEndEvents.ContainsKey(rosterName))
                {
                    // The end probe sits 1 ms before the query, so an end at exactly the query
                    // time does not yet close the shift; MinValue is guarded because subtracting
                    // from it throws.
                    if(queryDateTime == DateTime.MinValue)
                        previousShiftEnd = m_shiftEndEvents[rosterName].GetPreviousElementByTimestamp(queryDateTime) as ShiftEndBusinessEvent;
                    else
                        previousShiftEnd = m_shiftEndEvents[rosterName].GetPreviousElementByTimestamp(queryDateTime.AddMilliseconds(-1)) as ShiftEndBusinessEvent;
                }
            }

            // The comparison is strict, so an end stamped at the same instant as the start does
            // not mark the shift as ended.
            if (previousShiftEnd != null && previousShiftStart.EventDateTime < previousShiftEnd.EventDateTime)
            {

                MMTrace.TraceInformation("Shift current shift ended");
                return; //Current shift is ended
            }

            
            

            // shiftEvent may move to an earlier duplicate start below, while previousShiftStart
            // keeps the shift number that every later match in this method uses.
            ShiftStartBusinessEvent shiftEvent = previousShiftStart;

            //This loop is required to find the corresponding shift definition day. E.g the shift start defintion
            //may be at 23:45 although the shift is logged as 00:30 the following day
            lock (m_shiftStartEvents)
            {
                if (m_shiftStartEvents.ContainsKey(rosterName))
                {
                    List<IBusinessEvent> shiftEvents = null;
                    // Searches from midnight of the start's day up to the start itself, walking
                    // backwards so the earliest start with the same shift number wins, stopping
                    // at the nearest start of a different shift. For
                    // example, with starts at 00:10 and 00:30 for shift 3, the shift is reported
                    // as starting at 00:10. The search never reaches into the previous day.
                    m_shiftStartEvents[rosterName].GetElementsWithinTimeRange(shiftEvent.EventDateTime.Date, shiftEvent.EventDateTime, out shiftEvents);

                    ShiftStartBusinessEvent tmpEvent = null;
                    for (int i = shiftEvents.Count - 1; i >= 0; i--)
                    {
                        tmpEvent = shiftEvents[i] as ShiftStartBusinessEvent;
                        if (tmpEvent.ShiftNumber == previousShiftStart.ShiftNumber)
                            shiftEvent = tmpEvent;
                        else
                            break;
                    }
                }
            }

            //Get shift crew from shift definition
            List<ShiftDefinition> shiftDefinitions = null;
            ShiftDefinition shiftDefinition = null;


            lock (m_rosters)
            {
                if (m_rosters.ContainsKey(rosterName))
                {
                    m_rosters[rosterName].GetShiftDefinitions(out shiftDefinitions);
                }
            }
            // The first definition with a matching shift number wins; with no roster or no match,
            // the Shift constructor receives a null definition.
            if (shiftDefinitions != null)
            {
                foreach (ShiftDefinition definition in shiftDefinitions)
                {
                    if (definition.ShiftNumber == previousShiftStart.ShiftNumber)
                    {
                        shiftDefinition = definition;
                        break;
                    }
                }

            }

            // MaxValue stands for an open-ended shift when no later end event exists.
            DateTime endTime = DateTime.MaxValue;

            lock (m_shiftEndEvents)
            {
                if (m_shiftEndEvents.ContainsKey(rosterName))
                {
                    IBusinessEvent tmpEvent = null;

                    // The next end event after 1 ms before the query becomes the provisional end,
                    // so an end exactly at the query time is picked up here.
                    if (queryDateTime == DateTime.MinValue)
                        tmpEvent = m_shiftEndEvents[rosterName].GetNextElementByTimestamp(queryDateTime) as ShiftEndBusinessEvent;
                    else
                        tmpEvent = m_shiftEndEvents[rosterName].GetNextElementByTimestamp(queryDateTime.AddMilliseconds(-1)) as ShiftEndBusinessEvent;
                    
                    if (tmpEvent != null)
                    {
                        endTime = tmpEvent.EventDateTime;
                    }

                }
            }


            lock (m_shiftStartEvents)
            {
                if (m_shiftStartEvents.ContainsKey(rosterName))
                {
                    List<IBusinessEvent> shiftEvents = new List<IBusinessEvent>();
                    // Scans starts from the query time up to the provisional end; starts repeating
                    // the same shift number are skipped, and the first start of another shift cuts
                    // endTime short.
                    m_shiftStartEvents[rosterName].GetElementsWithinTimeRange(queryDateTime, endTime, out shiftEvents);

                    ShiftStartBusinessEvent tmpEvent = null;
                    foreach (IBusinessEvent evt in shiftEvents)
                    {
                        tmpEvent = evt as ShiftStartBusinessEvent;
                        if (tmpEvent.ShiftNumber != previousShiftStart.ShiftNumber)
                        {
                            endTime = tmpEvent.EventDateTime;
                            break;
                        }
                    }
                }
            }
                       
            // Start time, number and crew come from the earliest duplicate start found above, not
            // necessarily from the latest start before the query.
            shift = new Shift(shiftEvent.EventDateTime, endTime, rosterName, shiftEvent.ShiftNumber, shiftDefinition, shiftEvent.ShiftCrew);
            
        }
        

        /// <summary>
        /// Builds one Shift for every logged start event in every roster, then keeps one per shift
        /// key. Start events are copied under the lock first, so GetShift, which takes the locks
        /// itself, runs after the lock is released. Errors are traced and asserted, and the list
        /// may then be incomplete.
        /// </summary>
        public void GetAllShifts(out List<Shift> shifts)
        {

            shifts = new List<Shift>();

            try
            {
                List<ShiftStartBusinessEvent> events = new List<ShiftStartBusinessEvent>();
                lock (m_shiftStartEvents)
                {
                    foreach (KeyValuePair<char, EventTimeLookupHashTable> kvp in m_shiftStartEvents)
                    {
                        foreach (IBusinessEvent evt in kvp.Value.Values)
                        {
                            events.Add(evt as ShiftStartBusinessEvent);
                        }
                    }
                }
                Shift shft = null;
                string key = "";
                // Only return unique shifts (distinguished by shift key).
                // If there are multiple shifts with the same key keep the one with the earliest start time
                Dictionary<string, Shift> shiftsList = new Dictionary<string, Shift>();
                foreach (ShiftStartBusinessEvent evt in events)
                {
                    // GetShift is called once per logged event, so several events can yield shifts
                    // with the same key.
                    GetShift(evt.EventDateTime, evt.ShiftRosterCode, out shft);
                    if (shft != null)
                    {
                        key = shft.GetShiftKey();
                        if (shiftsList.ContainsKey(key))
                        {
                            Shift temp = shiftsList[key];
                            // For equal keys the earlier start replaces the stored one, so the
                            // order of events does not decide which shift is kept.
                            if (temp.ShiftStartDateTime > shft.ShiftStartDateTime)
                            {
                                shiftsList[key] = shft;
                            }
                        }
                        else
                            shiftsList.Add(key, shft);
                    }

                }

                foreach (Shift shift in shiftsList.Values)
                {
                    shifts.Add(shift);
                }

                // Ordering is whatever Shift's default comparison defines.
                shifts.Sort();

            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError(TraceCategory.BusinessProcessing, "Error creating list of shifts: " + ex.ToString());
            }
        }

        /// <summary>
        /// Takes the roster's previous end event by timestamp and returns the shift that was
        /// running 1 ms before it, or null. Example: an end at 14:00 queries GetShift at
        /// 13:59:59.999, which still sees the shift that the 14:00 end closes.
        /// </summary>
        public void GetLastEndedShift(DateTime queryDateTime, char rosterName, out Shift shift)
        {
            shift = null;

            ShiftEndBusinessEvent endShiftEvent = null;

            lock (m_shiftEndEvents)
            {
                if (m_shiftEndEvents.ContainsKey(rosterName))
                {
                    endShiftEvent = (ShiftEndBusinessEvent)m_shiftEndEvents[rosterName].GetPreviousElementByTimestamp(queryDateTime);
                }
            }

            if (endShiftEvent == null)
            {
                return;
            }

            GetShift(endShiftEvent.EventDateTime.AddMilliseconds(-1), rosterName, out shift);
            return;
        }

        

        /// <summary>
        /// Maps the shift key of each roster's shift running at eventTime to its roster code;
        /// rosters with no running shift are left out. m_rosters stays locked throughout, and
        /// GetShift re-enters that lock on the same thread, which Monitor allows. If two rosters
        /// produce the same key, SortedList.Add throws ArgumentException.
        /// </summary>
        public void GetCurrentActiveShiftKeys(DateTime eventTime, out SortedList <string, char> activeShifts)
        {
            activeShifts = new SortedList<string,char>();
            lock(m_rosters)
            {
                Shift shift = null;
                foreach (char roster in m_rosters.Keys)
                {
                    GetShift(eventTime, roster, out shift);

                    if (shift != null)
                    {
                        activeShifts.Add(shift.GetShiftKey(), roster);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new list holding the roster objects themselves, so callers can iterate it
        /// without the lock but share the roster instances. Errors are traced, asserted and
        /// rethrown.
        /// </summary>
        public void GetShiftRosters(out List<ShiftRoster> shiftRosters)
        {
            try
            {
                lock (m_rosters)
                {
                    shiftRosters = new List<ShiftRoster>(m_rosters.Values);
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(TraceCategory.BusinessProcessing, "Error obtaining shift rosters: " + ex.ToString());
                MMDebug.Assert(false, ex.ToString());
                throw;
            }

        }

        /// <summary>
        /// An unknown roster code asserts and yields an empty list; otherwise the list comes from
        /// the roster, replacing the empty one created first.
        /// </summary>
        public void GetShiftDefinitions(char shiftRosterCode, out List<ShiftDefinition> shiftDefinitions)
        {
            shiftDefinitions = new List<ShiftDefinition>();

            lock (m_rosters)
            {
                if (!m_rosters.ContainsKey(shiftRosterCode))
                {
                    MMDebug.Assert(false, "Undefined shift roster code.");
                    return;
                }
                else
                {
                    ShiftRoster roster = m_rosters[shiftRosterCode];
                    roster.GetShiftDefinitions(out shiftDefinitions);
                }
            }
        }

        /// <summary>
        /// Resolves every start event of every roster through GetShift and returns the last shift
        /// whose key equals shkey, with true when one was found. There is no early exit, so the
        /// match returned depends on the enumeration order of the tables. The start-events lock is
        /// held for the whole scan and is re-entered by each GetShift call.
        /// </summary>
        public bool GetInfoForGivenShiftKey(string shkey, out Shift shift)
        {
            shift = null;
            
            lock (m_shiftStartEvents)
            {
                Shift shft = null;
                foreach (KeyValuePair<char, EventTimeLookupHashTable> kvp in m_shiftStartEvents)
                {
                    foreach (IBusinessEvent evt in kvp.Value.Values)
                    {
                        GetShift(evt.EventDateTime, kvp.Key, out shft);
                        if (shft != null && shft.GetShiftKey() == shkey)
                        {
                            shift = shft;
                        }
                    }
                }
               
            }

            return (shift != null);
        }

        #region Deprecated trimming methods
        /// <summary>
        /// The base trimming hook is overridden to leave every event in place and report zero
        /// removed.
        /// </summary>
        public override long TrimEvents(DateTime previousProtectedShiftEnd, DateTime startDateTime)
        {
            //ShiftRosterManagers are now ignored by this procedure.
            long eventsTrimmed = 0;

            return eventsTrimmed;
        }
        #endregion



        
        /// <summary>
        /// Adds the matching entries of every start table and then every end table to the caller's
        /// collection; each table applies the startDateTime to endDateTime filter itself.
        /// </summary>
        public override void GetProcessedEvents(ref Dictionary<long, long> processedEvents, DateTime startDateTime, DateTime endDateTime)
        {
            lock (m_shiftStartEvents)
            {
                foreach (EventTimeLookupHashTable table in m_shiftStartEvents.Values)
                {
                    table.AppendToProcessedEventsCollection(ref processedEvents, startDateTime, endDateTime);
                }
            }
            lock (m_shiftEndEvents)
            {
                foreach (EventTimeLookupHashTable table in m_shiftEndEvents.Values)
                {

                    table.AppendToProcessedEventsCollection(ref processedEvents, startDateTime, endDateTime);
                }
            }

        }



        /// <summary>
        /// Tries the hash code against every start and end table instead of stopping at the first
        /// hit, and returns true when any table removed it.
        /// </summary>
        public override bool RemoveEvent(long eventHashCode)
        {
            bool foundItem = false;
            lock (m_shiftStartEvents)
            {
                foreach (EventTimeLookupHashTable table in m_shiftStartEvents.Values)
                {
                    if (RemoveItemFromHashTable(table, eventHashCode))
                        foundItem = true;
                }
            }

            lock (m_shiftEndEvents)
            {
                foreach (EventTimeLookupHashTable table in m_shiftEndEvents.Values)
                {
                    if (RemoveItemFromHashTable(table, eventHashCode))
                        foundItem = true;
                }
                return foundItem;
            }
        }

        /// <summary>
        /// Reports the timestamp of the event with this hash code through eventDateTime, then
        /// removes the event. If both kinds match, the end event's time wins. eventDateTime is left
        /// unchanged when nothing matches, and the return value comes from the plain RemoveEvent.
        /// </summary>
        public override bool RemoveEvent(long eventHashCode, ref DateTime eventDateTime)
        {
            lock (m_shiftStartEvents)
            {
                foreach (EventTimeLookupHashTable table in m_shiftStartEvents.Values)
                {
                    if (table.ContainsKey(eventHashCode))
                        eventDateTime = table[eventHashCode].EventDateTime;
                }
            }

            lock (m_shiftEndEvents)
            {
                foreach (EventTimeLookupHashTable table in m_shiftEndEvents.Values)
                {
                    if (table.ContainsKey(eventHashCode))
                        eventDateTime = table[eventHashCode].EventDateTime;
                }
            }
            // RemoveEvent runs after m_shiftEndEvents is released, so the locks are not taken in
            // the reverse of the order used elsewhere.
            return RemoveEvent(eventHashCode);
        }

        #region Getters
        /// <summary>
        /// Each setter swaps null for an empty dictionary, so the methods above can index the
        /// fields without null checks; each getter returns the live dictionary, not a copy.
        /// </summary>
        public SerializableDictionary<char, ShiftRoster> Rosters
        {
            get
            {
                return m_rosters;
            }
            set
            {
                if (value == null)
                {
                    m_rosters = new SerializableDictionary<char, ShiftRoster>();
                }
                else
                {
                    m_rosters = value;
                }
            }
        }

        /// <summary>
        /// The getter only adds trace output when no roster or roster 'P' has start events; the
        /// same dictionary object is returned either way.
        /// </summary>
        public SerializableDictionary<char, EventTimeLookupHashTable> ShiftStart
        {
            get
            {
                if (m_shiftStartEvents.Count == 0)
                {
                    MMTrace.TraceInformation("No Shifts");
                }
                else
                {
                    // Start events for roster 'P' that are missing or empty are reported as no
                    // shifts.
                    if (!m_shiftStartEvents.ContainsKey('P') || m_shiftStartEvents['P'].Count == 0)
                        MMTrace.TraceInformation("No Shifts");                    
                }

                return m_shiftStartEvents;
            }
            set
            {
                if (value == null)
                {
                    m_shiftStartEvents = new SerializableDictionary<char, EventTimeLookupHashTable>();
                }
                else
                {
                    m_shiftStartEvents = value;
                }
            }
        }

        /// <summary>
        /// Same null handling as the other setters; this getter adds no tracing.
        /// </summary>
        public SerializableDictionary<char, EventTimeLookupHashTable> ShiftEnd
        {
            get
            {
                return m_shiftEndEvents;
            }
            set
            {
                if (value == null)
                {
                    m_shiftEndEvents = new SerializableDictionary<char, EventTimeLookupHashTable>();
                }
                else
                {
                    m_shiftEndEvents = value;
                }
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Stores a start event in its roster's table, replacing an event with the same
        /// EventHashCode and creating the table on the roster's first event. It then marks the
        /// current-shift cache dirty when the event is the roster's newest recent start. It also
        /// records the event as the next future event when it lies ahead of now. Errors are traced,
        /// asserted and rethrown.
        /// </summary>
        public void AddShiftStartEvent(ShiftStartBusinessEvent shiftStart)
        {
            try
            {
                lock (m_shiftStartEvents)
                {
                    MMTrace.TraceInformation("ShiftRosterManager.AddShiftStartEvent: " + shiftStart.EventDateTime.ToLongDateString(), TraceCategory.BusinessProcessing);
                    if (m_shiftStartEvents.ContainsKey(shiftStart.ShiftRosterCode))
                    {
                        if (m_shiftStartEvents[shiftStart.ShiftRosterCode].ContainsKey(shiftStart.EventHashCode))
                        {
                            m_shiftStartEvents[shiftStart.ShiftRosterCode][shiftStart.EventHashCode] = shiftStart;
                        }
                        else
                        {
                            m_shiftStartEvents[shiftStart.ShiftRosterCode].Add(shiftStart.EventHashCode, shiftStart);
                        }
                    }
                    else
                    {
                        EventTimeLookupHashTable hashTable = new EventTimeLookupHashTable();
                        hashTable.Add(shiftStart.EventHashCode, shiftStart);
                        m_shiftStartEvents.Add(shiftStart.ShiftRosterCode, hashTable);
                    }
                }

                // The cache is dirtied only when no start more than a second later exists, that
                // is, when this is the newest start for its roster.
                bool isFutureShiftStart = (m_shiftStartEvents[shiftStart.ShiftRosterCode].GetNextElementByTimestamp(shiftStart.EventDateTime.AddSeconds(1)) != null);
                if (!isFutureShiftStart)
                {
                    // Newest starts older than two days leave the cache alone. Example: with now
                    // at noon, a start two days earlier at 13:00 plus two days is 13:00 today,
                    // later than now, so the cache is dirtied; one at 11:00 is not.
                    if (shiftStart.EventDateTime.AddDays(2) > DateTime.Now)
                    {
                        m_currentShiftCacheIsDirty = true;
                    }
                }

                // Only a start still ahead of now and earlier than the recorded time lowers the
                // next future event time, which GetCurrentShift compares against now to expire its
                // cache.
                if (shiftStart.EventDateTime > DateTime.Now && shiftStart.EventDateTime < m_timeOfNextFutureShiftEvent)
                {
                    m_timeOfNextFutureShiftEvent = shiftStart.EventDateTime;
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(TraceCategory.BusinessProcessing, "Error adding shiftstart event: " + ex.ToString());
                MMDebug.Assert(false);
                throw;
            }

        }

        /// <summary>
        /// Stores an end event in its roster's table through AddItemToHashTable, or in a new table
        /// for the roster's first end event. It then dirties the cache under the same
        /// newest-and-recent rule as start events. End events do not update the next future event
        /// time. Errors are traced, asserted and rethrown.
        /// </summary>
        public void AddShiftEndEvent(ShiftEndBusinessEvent shiftEnd)
        {
            try
            {
                lock (m_shiftEndEvents)
                {
                    if (m_shiftEndEvents.ContainsKey(shiftEnd.ShiftRosterCode))
                    {
                        MMTrace.TraceInformation("Roster Code Exists");
                        AddItemToHashTable(m_shiftEndEvents[shiftEnd.ShiftRosterCode], shiftEnd.EventHashCode, shiftEnd);
                    }
                    else
                    {
                        MMTrace.TraceInformation("No Roster Code");
                        EventTimeLookupHashTable hashTable = new EventTimeLookupHashTable();
                        hashTable.Add(shiftEnd.EventHashCode, shiftEnd);
                        m_shiftEndEvents.Add(shiftEnd.ShiftRosterCode, hashTable);
                    }
                }

                bool isFutureShiftEnd = (m_shiftEndEvents[shiftEnd.ShiftRosterCode].GetNextElementByTimestamp(shiftEnd.EventDateTime.AddSeconds(1)) != null);
                if (!isFutureShiftEnd)
                {
                    if (shiftEnd.EventDateTime.AddDays(2) > DateTime.Now)
                    {
                        m_currentShiftCacheIsDirty = true;
                    }
                }

            }
            catch (Exception ex)
            {
                MMTrace.TraceError(TraceCategory.BusinessProcessing, "Error adding shiftend event: " + ex.ToString());
                MMDebug.Assert(false);
                throw;
            }
        }

        /// <summary>
        /// Reports whether the roster holds a start event at exactly shiftStartTime with the given
        /// shift number. An unknown roster gets an empty table, so the answer is false, and any
        /// exception also yields false.
        /// </summary>
        public bool DoesShiftStartEventExistAtGivenTime(DateTime shiftStartTime, char rosterCode, int shiftNumber)
        {
            bool isExactEventExists = false;

            try
            {
                EventTimeLookupHashTable eventTimeTable = null;

                lock (m_shiftStartEvents)
                {
                    if (m_shiftStartEvents.ContainsKey(rosterCode))
                    {
                        eventTimeTable = m_shiftStartEvents[rosterCode];
                    }
                    else
                    {
                        eventTimeTable = new EventTimeLookupHashTable();
                    }
                }
                List<Interfaces.IBusinessEvent> elements = null;
                // The query spans 1 ms on each side of the time, and the loop then keeps only
                // events whose time matches exactly.
                eventTimeTable.GetElementsWithinTimeRange(shiftStartTime.AddMilliseconds(-1), shiftStartTime.AddMilliseconds(1), out elements);


                foreach (IBusinessEvent be in elements)
                {
                    if (be is ShiftStartBusinessEvent && be.EventDateTime == shiftStartTime &&
                        (be as ShiftStartBusinessEvent).ShiftNumber == shiftNumber)
                    {
                        isExactEventExists = true;
                        break;
                    }
                }
            }
            catch (Exception)
            { return false; }
            return isExactEventExists;
        }

        #endregion

        #region GetAllShiftChangesForGivenTimeRange
        // Return all shift change events that occur within the given time range. 
        // Get shift start events plus shift end events if the existing shift change overlaps 
        // the given time range
        public void GetAllShiftChangeEvents(DateTime startDateTime, DateTime endDateTime, out List<ShiftStartBusinessEvent> shiftStartEvents, out List<ShiftEndBusinessEvent> shiftEndEvents)
        {
            // The same eventsTable variable is passed by ref for every roster in both loops and is
            // read right after each call.
            EventTimeLookupHashTable eventsTable = null;


            shiftStartEvents = new List<ShiftStartBusinessEvent>();
            shiftEndEvents = new List<ShiftEndBusinessEvent>();

            lock (m_shiftStartEvents)
            {
                // Events come out grouped by roster, with starts and ends in separate lists,
                // filtered only by the time range.
                foreach (char rostercode in m_shiftStartEvents.Keys)
                {
                    m_shiftStartEvents[rostercode].GetElementsWithinTimeRange(startDateTime, endDateTime, ref eventsTable);
                    foreach (IBusinessEvent evt in eventsTable.Values)
                    {
                        shiftStartEvents.Add(evt as ShiftStartBusinessEvent);
                    }
                }
            }

            lock (m_shiftEndEvents)
            {
                foreach (char rosterCode in m_shiftEndEvents.Keys)
                {

                    m_shiftEndEvents[rosterCode].GetElementsWithinTimeRange(startDateTime, endDateTime, ref eventsTable);
                    foreach (IBusinessEvent evt in eventsTable.Values)
                    {
                        shiftEndEvents.Add(evt as ShiftEndBusinessEvent);
                    }
                }
            }
        }
        #endregion

        #region GetEventByHashCode
        /// <summary>
        /// Looks up an event by hash code, searching the start tables first and the end tables only
        /// if no start matched; the first table holding it wins. Errors are asserted, and the
        /// method returns whether an event was found.
        /// </summary>
        public bool GetEventByHashCode(long eventHashCode, out IBusinessEvent be)
        {
            be = null;
            try
            {
                lock (m_shiftStartEvents)
                {
                    foreach (EventTimeLookupHashTable table in m_shiftStartEvents.Values)
                    {
                        if (table.ContainsKey(eventHashCode))
                        {
                            be = table[eventHashCode];
                            break;
                        }
                    }
                }

                if (be == null)
                {
                    lock (m_shiftEndEvents)
                    {
                        foreach (EventTimeLookupHashTable table in m_shiftEndEvents.Values)
                        {
                            if (table.ContainsKey(eventHashCode))
                            {
                                be = table[eventHashCode];
                                break;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
            }
            return (be != null);
        }
        #endregion

        /// <summary>
        /// Gets the current shift operating at the present (now-ish) moment in time.
        /// Uses a cache to improve performance.
        /// </summary>
        public void GetCurrentShift(char roster, out Shift shift)
        {
            // Returns the shift running now for the roster from a per-roster cache, which is
            // rebuilt for all rosters at once when dirty. Every exception is swallowed, so a
            // failing lookup leaves shift null.
            shift = null;
            //Use a reader lock initially
            this.m_currentShiftLock.AcquireReaderLock(-1);
            try
            {
                try
                {
                    //The cache is also incorrect if we have moved past the time of next future shift start or end event.
                    if (m_timeOfNextFutureShiftEvent < DateTime.Now)
                        m_currentShiftCacheIsDirty = true;   
                    // Roster 'P' is served straight from its dedicated field while the cache is
                    // clean; a null there falls through to the general cache lookup.
                    if (roster == 'P' && !m_currentShiftCacheIsDirty)
                        shift = this.m_currentShiftForDefaultRoster;

                    if (shift == null)
                    {
                        bool cacheRebuildRequired = true;
                        // A cached null entry still counts as a hit, so a roster with no running
                        // shift returns null without a rebuild until the cache is dirtied.
                        if (!m_currentShiftCacheIsDirty)
                        {
                            //Load from cache
                            cacheRebuildRequired = !m_currentShiftPerRoster.TryGetValue(roster, out shift);
                        }

                        if (cacheRebuildRequired)
                        {
                            //Update cache

                            //Upgrade the lock to allow writing
                            LockCookie writerCookie = m_currentShiftLock.UpgradeToWriterLock(-1);
                            try
                            {
                                // The rebuild recomputes every roster, not only the requested one,
                                // and stores null entries too. Rosters come from the
                                // GetShiftRosters snapshot, so m_rosters is not held while
                                // GetShift runs.
                                m_currentShiftPerRoster.Clear();
                                List<ShiftRoster> rTmp = null;
                                GetShiftRosters(out rTmp);
                                Shift shiftTmp = null;
                                foreach (ShiftRoster roster_ in rTmp)
                                {
                                    // DateTime.Now is read once per roster, so the entries can
                                    // differ by the time the loop takes.
                                    GetShift(DateTime.Now, roster_.RosterCode, out shiftTmp);
                                    m_currentShiftPerRoster.Add(roster_.RosterCode, shiftTmp);
                                    if (roster_.RosterCode == roster)
                                        shift = shiftTmp;

                                    // If the shift started at or after the cached next future event time,
                                    // that event has been reached and the timeout is cleared
                                    if (shift != null && shift.ShiftStartDateTime >= m_timeOfNextFutureShiftEvent)
                                    {
                                        m_timeOfNextFutureShiftEvent = DateTime.MaxValue;
                                    }
                                }
                                if (m_currentShiftPerRoster.ContainsKey('P'))
                                    m_currentShiftForDefaultRoster = m_currentShiftPerRoster['P'];

                                MMTrace.TraceInformation("Shift cache rebuilt:");
                                if (shift != null)
                                    MMTrace.TraceInformation(" Shift is " + shift.ShiftDescription);

                                // The flag is cleared only after every roster has been recomputed;
                                // an exception inside the loop leaves it set, so the next call
                                // rebuilds again.
                                m_currentShiftCacheIsDirty = false;
                            }
                            finally
                            {
                                //Release the writer lock, but keep a reader lock
                                m_currentShiftLock.DowngradeFromWriterLock(ref writerCookie);
                            }

                            // A roster code absent from the rosters, or one with no running shift,
                            // gets a direct GetShift call here whose result is not cached.
                            if (shift == null)
                                this.GetShift(DateTime.Now, roster, out shift);

                        }
                    }

                }
                catch (Exception)
                { }

            }
            finally
            {
                // Releases the reader lock taken on entry, which the downgrade restored after any
                // rebuild.
                this.m_currentShiftLock.ReleaseReaderLock();
            }
        }
    }
}
