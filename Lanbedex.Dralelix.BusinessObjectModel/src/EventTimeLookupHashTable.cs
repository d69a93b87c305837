/*
 * Keeps business events in two linked structures: a dictionary from a long key to the event, and a
 * sorted list from event time to that key, so lookups can go by key or by time. Add and the
 * indexer setter keep at most one event per time. Adding an event at a time already held by
 * another key evicts the older event from both structures. The previous, next, earliest and latest
 * lookups walk the sorted time index, while the range queries and trimming scan the dictionary and
 * rebuild the table through Add. Most methods lock on the instance, and because Monitor locks are
 * reentrant, methods that call Add while holding the lock do not deadlock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// Collection of business events keyed by hash code with lookup by event time.
    /// </summary>
    [Serializable]
    public class EventTimeLookupHashTable
    {
#region Constructors

        /// <summary>
        /// Starts empty, with both the key dictionary and the time index allocated.
        /// </summary>
        public EventTimeLookupHashTable()
            : base()
        {
            m_eventsByDate = new SortedList<System.DateTime, long>();
            m_events = new Dictionary<long, IBusinessEvent>();
        }

        /// <summary>
        /// The SerializationInfo is not read, so a table built this way starts empty.
        /// </summary>
        protected EventTimeLookupHashTable(SerializationInfo info, StreamingContext context)
            : base()
        {
            m_eventsByDate = new SortedList<System.DateTime, long>();
            m_events = new Dictionary<long, IBusinessEvent>();
        }

        /// <summary>
        /// Copies the key-to-event pairs and rebuilds the time index from them. When two copied
        /// events share a time, only the first one enumerated gets an index entry, though both stay
        /// in the dictionary.
        /// </summary>
        public EventTimeLookupHashTable(EventTimeLookupHashTable source)
            : base()
        {
            m_events = new Dictionary<long, IBusinessEvent>(source.m_events);
            m_eventsByDate = new SortedList<System.DateTime, long>();
            foreach (KeyValuePair<long, IBusinessEvent> kvp in m_events)
            {
                if (!m_eventsByDate.ContainsKey(kvp.Value.EventDateTime))
                {
                    m_eventsByDate.Add(kvp.Value.EventDateTime, kvp.Key);
                }
            }
        }
#endregion

#region Variables

        [NonSerialized]
        private object m_latestEventLock = new object();

        // stores the events by hascode
        private Dictionary<long, IBusinessEvent> m_events;

        // stores the hash of the events by time
        private SortedList<DateTime, long> m_eventsByDate;
#endregion Variables

#region Properties

        /// <summary>
        /// Returns the dictionary's live value collection rather than a snapshot, without taking
        /// the lock, so it reflects later changes.
        /// </summary>
        public ICollection Values
        {
            get { return m_events.Values; }
        }

        public int Count
        {
            get { return m_events.Count; }
        }

        public IBusinessEvent this[long key]
        {
            // Throws KeyNotFoundException when the key is absent.
            get { return m_events[key]; }
            // The setter replaces the dictionary entry and moves its time index entry. A different
            // key at the new time is evicted, as in Add.
            set
            {
                lock (this)
                {
                    IBusinessEvent oldEvent;
                    // The old event's time slot is freed only if the index still maps that time to
                    // this key; otherwise another event owns the time and is left alone.
                    if (m_events.TryGetValue(key, out oldEvent) && oldEvent != null &&
                        m_eventsByDate.ContainsKey(oldEvent.EventDateTime) &&
                        m_eventsByDate[oldEvent.EventDateTime] == key)
                    {
                        m_eventsByDate.Remove(oldEvent.EventDateTime);
                    }
                    long cachedEventKey;
                    if (m_eventsByDate.TryGetValue(value.EventDateTime, out cachedEventKey) && cachedEventKey != key)
                    {
                        m_events.Remove(cachedEventKey);
                    }
                    m_events[key] = value;
                    m_eventsByDate[value.EventDateTime] = key;
                }
            }
        }
#endregion Properties

#region Public Functions


        /// <summary>
        /// Adds the specified event to the collection.  Since this method only affects the Collection,
        /// the client is responsible for any other cache addition in LatestEventCache
        /// </summary>
        /// <returns>Returns true if the new event is the latest event in the collection</returns>
        public bool Add(long key, IBusinessEvent value)
        {
            bool latestEvent = false;
            lock (this)
            {
                // Dictionary.Add throws ArgumentException for a key already present, before the
                // time index is touched, so a duplicate key leaves the table unchanged.
                m_events.Add(key, value);

                if (!m_eventsByDate.ContainsKey(value.EventDateTime))
                    m_eventsByDate.Add(value.EventDateTime, key);
                else
                {
                    // search for and remove this event from the cache if it exists
                    // and then add the new one.  In this way the latest editTime will be
                    // put in correctly and the requested event will be fetched (if anything changed)
                    // on the subsequent read in MainScreenDaemon

                    long cachedEventKey = m_eventsByDate[value.EventDateTime];
                    // Example: the index maps 10:00 to key 7; adding key 9 at 10:00 removes event
                    // 7 from the dictionary and points 10:00 at 9, so only one event per time
                    // remains.
                    if (cachedEventKey != key)
                    {
                        m_events.Remove(cachedEventKey);
                        m_eventsByDate[value.EventDateTime] = key;
                    }
                }
                // The new event is the latest when its time is the last key of the sorted index.
                // Example: with 10:00 and 11:00 present, adding 12:00 gives index 2 == 3 - 1,
                // true; adding 10:30 gives index 1, false.
                latestEvent = (m_eventsByDate.IndexOfKey(value.EventDateTime) == m_eventsByDate.Count - 1);
            }
            return latestEvent;
        }


        public void RemoveAllButLatest()
        {
            lock (this)
            {
                if (m_eventsByDate.Count > 0)
                {
                    // The last value of the sorted index is the key of the event with the greatest
                    // time.
                    long key = m_eventsByDate.Values[ m_eventsByDate.Count - 1 ];
                    IBusinessEvent latestEvent = m_events[key];

                    // A null stored event leaves the table untouched.
                    if (null != latestEvent)
                    {
                        m_events.Clear();
                        m_eventsByDate.Clear();
                        // The event is re-added under its EventHashCode, which becomes its key
                        // even if it was stored under another one. Add re-enters the lock, which
                        // Monitor allows.
                        Add(latestEvent.EventHashCode, latestEvent);
                    }
                }

            }
        }

        public List<long> aEventHashCodes
        {
            get
            {
                // A snapshot copy of the keys, taken without the lock.
                return new List<long>(m_events.Keys);
            }
        }

        public void AppendToProcessedEventsCollection(ref Dictionary<long, long> processedEvents, System.DateTime startDateTime, System.DateTime endDateTime)
        {
            try
            {
                lock (this)
                {
                    foreach (KeyValuePair<long, IBusinessEvent> kvp in m_events)
                    {
                        // Both bounds are inclusive. Keys already in processedEvents keep their
                        // existing value, and new ones map to the event's EditTimeStamp.
                        if (kvp.Value.EventDateTime >= startDateTime && kvp.Value.EventDateTime <= endDateTime &&
                            !processedEvents.ContainsKey(kvp.Key))
                        {
                            processedEvents.Add(kvp.Key, kvp.Value.EditTimeStamp);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Errors are logged and swallowed, and entries added before the failure stay in
                // processedEvents.
                MMTrace.TraceInformation(TraceCategory.General, "AppendToProcessedEventsCollection: " + err.ToString());
            }
        }


        /// <summary>
        /// Removes the element from the list.
        /// </summary>
        public bool Remove(long key)
        {
            bool success = false;
            lock (this)
            {
                // An absent key returns false without touching either structure.
                if (m_events.ContainsKey(key))
                {
                    IBusinessEvent eventToRemove = m_events[key];
                    success = m_events.Remove(key);
                    // Drops the index entry at the removed event's time, whichever key that entry
                    // maps to.
                    m_eventsByDate.Remove(eventToRemove.EventDateTime);
                }
            }
            return success;
        }

        public IBusinessEvent GetPreviousElementByTimestamp(System.DateTime timestamp)
        {
            IBusinessEvent returnValue = null;

            try
            {
                lock (this)
                {
                    // The sorted keys are copied so List.BinarySearch can return either the exact
                    // index or the complement of the insertion point.
                    List<DateTime> dateTimeList = new List<DateTime>(m_eventsByDate.Keys);
                    int index = dateTimeList.BinarySearch(timestamp);
                    if (index < 0)
                    {
                        // The insertion point is the first later time, so stepping back lands on
                        // the last earlier time. Example: with times 10:00, 12:00 and 14:00, a
                        // timestamp of 13:00 gives ~2, then 2, then 1, which is the 12:00 event. A
                        // timestamp of 09:00 gives 0, then -1, and the method returns null. An
                        // exact match returns the event at that time.
                        index = ~index;
                        if (index <= m_eventsByDate.Count)
                        {
                            index--;
                        }
                        else
                        {
                            index = -1;
                        }
                    }
                    // An index entry whose key is no longer in the dictionary yields null rather
                    // than an exception.
                    if (index >= 0 && m_events.ContainsKey(m_eventsByDate.Values[index]))
                    {
                        returnValue = m_events[m_eventsByDate.Values[index]];
                    }
                }
            }
            catch (Exception e)
            {
                // Failures trigger a debug assertion and are then rethrown unchanged.
                Lanbedex.Dralelix.Common.MMDebug.Assert(false, e.ToString());
                throw;
            }
            return returnValue;
        }

        public IBusinessEvent GetNextElementByTimestamp(System.DateTime timestamp)
        {
            IBusinessEvent returnValue = null;

            try
            {
                lock (this)
                {
                    List<DateTime> dateTimeList = new List<DateTime>(m_eventsByDate.Keys);
                    int index = dateTimeList.BinarySearch(timestamp);
                    if (index < 0)
                    {
                        // Without an exact match, the insertion point is the first later time.
                        // Example: with times 10:00, 12:00 and 14:00, a timestamp of 13:00 gives
                        // index 2, the 14:00 event. A timestamp of 15:00 gives 3, past the end, so
                        // the result is null.
                        index = ~index;
                        if (index >= m_eventsByDate.Count)
                        {
                            index = -1;
                        }
                    }
                    if (index >= 0)
                    {
                        // Unlike the previous-element lookup, a key missing from the dictionary
                        // throws here, and the catch asserts and rethrows.
                        returnValue = m_events[m_eventsByDate.Values[index]];
                    }
                }
            }
            catch (Exception e)
            {
                Lanbedex.Dralelix.Common.MMDebug.Assert(false, e.ToString());
                throw;
            }
            return returnValue;
        }


        public void GetElementsWithinTimeRange(System.DateTime startDateTime, System.DateTime endDateTime,
            ref System.Collections.ArrayList elements)
        {
            // The caller's list is replaced by a new one, not appended to.
            elements = new ArrayList();

            lock (this)
            {
                // Scans the dictionary rather than the time index, with inclusive bounds, so
                // events without an index entry are still returned.
                foreach (IBusinessEvent businessEvent in m_events.Values)
                {
                    if (businessEvent.EventDateTime >= startDateTime && businessEvent.EventDateTime <= endDateTime)
                    {
                        elements.Add(businessEvent);
                    }
                }
            }
            // The events are handed back as references, not copies, and sorted here by time
            elements.Sort();
        }


        public void GetElementsWithinTimeRange(System.DateTime startDateTime, System.DateTime endDateTime,
            out List<IBusinessEvent> elements)
        {
            // Because elements is an out parameter, any list the caller holds is ignored.
            elements = new List<IBusinessEvent>();

            lock (this)
            {
                foreach (IBusinessEvent businessEvent in m_events.Values)
                {
                    if (businessEvent.EventDateTime >= startDateTime && businessEvent.EventDateTime <= endDateTime)
                    {
                        elements.Add(businessEvent);
                    }
                }
            }
            // The events are handed back as references, not copies, and sorted here by time
            elements.Sort();
        }


        public void GetElementsWithinTimeRange(System.DateTime startDateTime, System.DateTime endDateTime,
            ref EventTimeLookupHashTable elements)
        {
            // Builds a new table through Add, so results are keyed by EventHashCode and events
            // sharing a time collapse to the last one added; a repeated EventHashCode throws from
            // Add.
            elements = new EventTimeLookupHashTable();

            lock (this)
            {
                foreach (IBusinessEvent businessEvent in m_events.Values)
                {
                    if (businessEvent.EventDateTime >= startDateTime && businessEvent.EventDateTime <= endDateTime)
                    {
                        elements.Add(businessEvent.EventHashCode, businessEvent);
                    }
                }
            }
        }

        public long TrimEvents(System.DateTime previousProtectedShiftEnd,
                               System.DateTime startDateTime, bool keepPriorEvent)
        {
            System.DateTime effectiveStartDateTime = startDateTime;
            if (keepPriorEvent)
            {
                IBusinessEvent responseEvent = null;
                // An exact match at startDateTime returns that same event, leaving the start
                // unchanged; otherwise the window start moves back to the nearest earlier event.
                responseEvent = GetPreviousElementByTimestamp(startDateTime);
                if (responseEvent != null)
                {
                    effectiveStartDateTime = responseEvent.EventDateTime;
                }
            }

            EventTimeLookupHashTable eventsToKeep = new EventTimeLookupHashTable();
            // Two windows survive the trim: everything from the effective start onward, and
            // everything up to previousProtectedShiftEnd. Events strictly between the two windows
            // are dropped.
            GetElementsWithinTimeRange(effectiveStartDateTime, System.DateTime.MaxValue, ref eventsToKeep);

            EventTimeLookupHashTable oldEventsToKeep = new EventTimeLookupHashTable();
            GetElementsWithinTimeRange(System.DateTime.MinValue, previousProtectedShiftEnd, ref oldEventsToKeep);

            // oldCount is read before the rebuild, so the return value is the number of events
            // removed. Example: hourly events from 1:00 to 5:00, with a protected end of 1:00, a
            // start of 3:30 and keepPriorEvent set. The start moves back to 3:00, so 1:00, 3:00,
            // 4:00 and 5:00 are kept and 1 is returned.
            int oldCount = m_events.Count;

            lock (this)
            {
                m_events.Clear();
                m_eventsByDate.Clear();

                // The foreach uses the table's non-generic GetEnumerator, whose items are the
                // dictionary's boxed KeyValuePair entries, so the cast in the loop holds.
                foreach (KeyValuePair<long, IBusinessEvent> kvp in oldEventsToKeep)
                {
                    this.Add(kvp.Key, kvp.Value);
                }

                foreach (KeyValuePair<long, IBusinessEvent> kvp in eventsToKeep)
                {
                    // Skips events already kept by the protected window when the two windows
                    // overlap.
                    if (!m_events.ContainsKey(kvp.Key))
                    {
                        this.Add(kvp.Key, kvp.Value);
                    }
                }
            }
            int newCount = m_events.Count;
            return (oldCount - newCount);

        }

        public long TrimEvents(System.DateTime previousProtectedShiftEnd,
                               System.DateTime startDateTime, bool keepPriorEvent, int maxEventsToKeep)
        {
            try
            {
                System.DateTime effectiveStartDateTime = startDateTime;
                if (keepPriorEvent)
                {
                    IBusinessEvent responseEvent = null;
                    responseEvent = GetPreviousElementByTimestamp(startDateTime);
                    if (responseEvent != null)
                    {
                        effectiveStartDateTime = responseEvent.EventDateTime;
                    }
                }

                List<IBusinessEvent> eventsToKeep = new List<IBusinessEvent>();
                // This list comes back sorted by the events' own ordering, so its tail holds the
                // events kept by the cap below.
                GetElementsWithinTimeRange(effectiveStartDateTime, System.DateTime.MaxValue, out eventsToKeep);

                EventTimeLookupHashTable oldEventsToKeep = new EventTimeLookupHashTable();
                GetElementsWithinTimeRange(System.DateTime.MinValue, previousProtectedShiftEnd, ref oldEventsToKeep);

                int oldCount = m_events.Count;

                lock (this)
                {
                    m_events.Clear();
                    m_eventsByDate.Clear();

                    foreach (KeyValuePair<long, IBusinessEvent> kvp in oldEventsToKeep)
                    {
                        this.Add(kvp.Key, kvp.Value);
                    }

                    int numSkipped = 0;
                    // Only the last maxEventsToKeep of the later window are kept, and the
                    // protected events do not count against that limit. Example: 5 later events
                    // and a maximum of 3 give numSkipped 2 and GetRange(2, 3). A maximum of 0
                    // keeps none of them, and a negative one makes GetRange throw, which the catch
                    // asserts and rethrows.
                    numSkipped = eventsToKeep.Count - maxEventsToKeep;
                    if (numSkipped < 0)
                    {
                        numSkipped = 0;
                    }
                    foreach (IBusinessEvent businessEvent in eventsToKeep.GetRange(numSkipped, eventsToKeep.Count - numSkipped))
                    {
                        if (!m_events.ContainsKey(businessEvent.EventHashCode))
                        {
                            this.Add(businessEvent.EventHashCode, businessEvent);
                        }
                    }
                }
                int newCount = m_events.Count;
                return (oldCount - newCount);
            }
            catch (Exception e)
            {
                Lanbedex.Dralelix.Common.MMDebug.Assert(false, e.ToString());
                throw;
            }

        }

        public IBusinessEvent GetEarliestEvent()
        {
            IBusinessEvent returnEvent = null;
            lock (this)
            {
                if (m_events.Count > 0)
                {
                    // Position 0 of the sorted index holds the earliest time; an empty table
                    // returns null.
                    returnEvent = m_events[ m_eventsByDate.Values[ 0 ] ];
                }
            }
            return returnEvent;
        }
#endregion Public Functions

        #region IXmlSerializable

        /// <summary>
        /// No schema is supplied.
        /// </summary>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return(null);
        } 

        public void ReadXml(System.Xml.XmlReader reader) 
        {
            try
            {
                XmlSerializer longSerializer = new XmlSerializer(typeof(Int64));

                XmlSerializer eventSerializer = new XmlSerializer(typeof(IBusinessEvent));

                // An empty wrapper element is consumed and leaves the table unchanged.
                bool wasEmpty = reader.IsEmptyElement; 

                reader.Read();

                if (wasEmpty)
                    return; 

                lock(this)
                {
                    // Each item is read as an item tag, a value tag, the serialized event, then
                    // the two end tags. MoveToContent then skips whitespace before the next item
                    // or the wrapper's end tag.
                    while (reader.NodeType != XmlNodeType.EndElement) 
                    {
                        reader.ReadStartElement("item");
                        reader.ReadStartElement("value");

                        IBusinessEvent newEvent = (IBusinessEvent)eventSerializer.Deserialize(reader);

                        reader.ReadEndElement(); 

                        // The key comes from EventHashCode because WriteXml writes no key. Events
                        // already present are skipped, and existing contents are kept rather than
                        // cleared.
                        long key = newEvent.EventHashCode;
                        if (!m_events.ContainsKey(key))
                        {
                            this.Add(key, newEvent);
                        }

                        reader.ReadEndElement(); 
                        reader.MoveToContent(); 
                    } 
                }
                // Consumes the wrapper's end tag, matching the Read at the start.
                reader.ReadEndElement();
            }	
            catch (System.Exception)
            {
                throw;
            }
            return;
        } 
 
 
        public void WriteXml(XmlWriter writer) 
        {
            XmlSerializer longSerializer = new XmlSerializer(typeof(Int64));

            XmlSerializer eventSerializer = new XmlSerializer(typeof(IBusinessEvent));

            lock(this)
            {
                // Items are written in dictionary order, not time order, and the enclosing element
                // is left to the caller.
                foreach (long key in m_events.Keys)
                {
                    writer.WriteStartElement("item");
                    
                    writer.WriteStartElement("value");
                    Type t = m_events[key].GetType();
                    IBusinessEvent newEvent = (IBusinessEvent)m_events[key];
                    eventSerializer.Serialize(writer, (object)newEvent); 
                    writer.WriteEndElement();
                    
                    writer.WriteEndElement();
                } 
            }
        }
        #endregion

        #region Alternate Enumerator
 
        public bool ContainsKey(long key)
        {
            return m_events.ContainsKey(key);
        }

        public void Clear()
        {
            // Clears both structures without taking the lock.
            m_events.Clear();
            m_eventsByDate.Clear();
        }

        /// <summary>
        /// Hands out the dictionary's enumerator without locking; its items are boxed KeyValuePair
        /// entries, and changing the table during enumeration makes it throw.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_events.GetEnumerator();
        }

        #endregion 

    }
}
