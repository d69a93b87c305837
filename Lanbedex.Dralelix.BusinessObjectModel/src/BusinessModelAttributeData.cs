/*
 * Stores attribute-value events for a business object, keyed by attribute name without regard to
 * case, along with per-attribute default values, integer data-type codes and data-token group
 * names. AddAttributeValueEvent sends each incoming event to one of two places: a per-name
 * EventTimeLookupHashTable, or, for the CPUTemperature attribute, a sorted list of discarded event
 * codes and times. The query methods read those tables to answer point-in-time lookups, range
 * queries and latest-event queries, and a stored default stands in when a table yields no event.
 * Removal, trimming and processed-event reporting cover both the tables and the discarded list.
 * They lock on the event dictionary, which also guards the discarded list.
 */
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// Serializable holder whose Stat, DType and Assoc properties expose copies of three of its
    /// dictionaries and rebuild them when set.
    /// </summary>
    [Serializable]
    public class BusinessModelAttributeData : BusinessModelDataBase
    {
        #region Private Fields

        /// <summary>
        /// Fallback values per attribute name, returned by GetAttributeValue when no event is
        /// found; the case-insensitive comparer makes "Speed" and "SPEED" one key.
        /// </summary>
        private Dictionary<string, object> m_defaultAttributeValues = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);

        /// <summary>
        /// One time-indexed table of events per attribute name; this dictionary is also the lock
        /// object for m_discardedAttributeEvents.
        /// </summary>
        private Dictionary<string, EventTimeLookupHashTable> m_attributeEvents = new Dictionary<string, EventTimeLookupHashTable>(StringComparer.CurrentCultureIgnoreCase);

        /// <summary>
        /// Integer data-type code per attribute name, reported by GetAttributes; names with no
        /// entry report 0.
        /// </summary>
        private Dictionary<string, int> m_dataTypes = new Dictionary<string, int>(StringComparer.CurrentCultureIgnoreCase);

        /// <summary>
        /// Data-token group name per attribute name, read back by GetAssociatedDataTokenGroupName.
        /// </summary>
        private Dictionary<string, string> m_associatedDataTokenGroups = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

        /// <summary>
        /// Maps event hash code to event time for CPUTemperature events, which are kept out of the
        /// event tables; SortedList keeps the keys ordered and throws on a repeated hash code.
        /// </summary>
        private SortedList<long, DateTime> m_discardedAttributeEvents = new SortedList<long, DateTime>();

        /// <summary>
        /// When true, every add prunes that attribute's table with RemoveAllButLatest.
        /// </summary>
        private bool m_isLightweight = false;

        #endregion Private Fields

        #region Public Constructors

        public BusinessModelAttributeData()
            : base()
        {
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Sets lightweight mode; only events added after the call are affected, since tables
        /// already filled are not pruned here.
        /// </summary>
        public void Initialise(bool isLightweight)
        {
            m_isLightweight = isLightweight;
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// The getter builds a new dictionary under the lock, passing each table to the
        /// EventTimeLookupHashTable constructor; the setter replaces the whole dictionary.
        /// </summary>
        public SerializableDictionary<string, EventTimeLookupHashTable> Stat
        {
            get
            {
                var d = new SerializableDictionary<string, EventTimeLookupHashTable>();
                lock (m_attributeEvents)
                {
                    foreach (var kvp in m_attributeEvents)
                        d.Add(kvp.Key, new EventTimeLookupHashTable(kvp.Value));
                }
                return d;
            }
            set
            {
                if (value == null)
                {
                    // A null value clears all event tables instead of throwing.
                    m_attributeEvents = new Dictionary<string, EventTimeLookupHashTable>(StringComparer.CurrentCultureIgnoreCase);
                    return;
                }
                // The copy is rebuilt with the case-insensitive comparer, so keys that differ only
                // in case, such as "Load" and "LOAD", make this constructor throw
                // ArgumentException.
                m_attributeEvents = new Dictionary<string, EventTimeLookupHashTable>(value, StringComparer.CurrentCultureIgnoreCase);
            }
        }

        /// <summary>
        /// Copy of the data-type codes, with the same null and case rules as Stat.
        /// </summary>
        public SerializableDictionary<string, int> DType
        {
            get
            {
                var d = new SerializableDictionary<string, int>();
                lock (m_dataTypes)
                {
                    foreach (var kvp in m_dataTypes)
                        d.Add(kvp.Key, kvp.Value);
                }
                return d;
            }
            set
            {
                if (value == null)
                {
                    m_dataTypes = new Dictionary<string, int>(StringComparer.CurrentCultureIgnoreCase);
                    return;
                }
                m_dataTypes = new Dictionary<string, int>(value, StringComparer.CurrentCultureIgnoreCase);
            }
        }

        /// <summary>
        /// Copy of the data-token group names, with the same null and case rules as Stat.
        /// </summary>
        public SerializableDictionary<string, string> Assoc
        {
            get
            {
                var d = new SerializableDictionary<string, string>();
                lock (m_associatedDataTokenGroups)
                {
                    foreach (var kvp in m_associatedDataTokenGroups)
                        d.Add(kvp.Key, kvp.Value);
                }
                return d;
            }
            set
            {
                if (value == null)
                {
                    m_associatedDataTokenGroups = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
                    return;
                }
                m_associatedDataTokenGroups = new Dictionary<string, string>(value, StringComparer.CurrentCultureIgnoreCase);
            }
        }

        #endregion Public Properties

        /// <summary>
        /// Merges into processedEvents the hash codes of events timed within startDateTime to
        /// endDateTime, both bounds inclusive. Each table appends its own entries first, then
        /// discarded CPUTemperature events in range are added.
        /// </summary>
        public override void GetProcessedEvents(ref Dictionary<long, long> processedEvents, DateTime startDateTime, DateTime endDateTime)
        {
            lock (m_attributeEvents)
            {
                foreach (var ht in m_attributeEvents.Values)
                {
                    ht.AppendToProcessedEventsCollection(ref processedEvents, startDateTime, endDateTime);
                }

                foreach (var de in m_discardedAttributeEvents)
                {
                    // Discarded events get DateTime.MaxValue.Ticks as their value and never
                    // overwrite an entry a table already added; e.g. code 42 at 10:00 with a
                    // 09:00–11:00 range becomes 42 → MaxValue ticks.
                    if (de.Value >= startDateTime && de.Value <= endDateTime && !processedEvents.ContainsKey(de.Key))
                        processedEvents.Add(de.Key, DateTime.MaxValue.Ticks);
                }
            }
        }

        #region Shared Methods - Parameter setters

        /// <summary>
        /// Adds the default for the name or overwrites it; a null attributeName makes the
        /// dictionary throw.
        /// </summary>
        public void SetDefaultAttributeValue(string attributeName, object attributeValue)
        {
            lock (m_defaultAttributeValues)
            {
                if (m_defaultAttributeValues.ContainsKey(attributeName))
                    m_defaultAttributeValues[attributeName] = attributeValue;
                else
                    m_defaultAttributeValues.Add(attributeName, attributeValue);
            }
        }

        /// <summary>
        /// Adds the type code or overwrites it; the upper-cased lookup finds the same key as the
        /// plain name because the comparer ignores case.
        /// </summary>
        public void SetAttributeDataType(string attributeName, int dataType)
        {
            lock (m_dataTypes)
            {
                if (m_dataTypes.ContainsKey(attributeName.ToUpper()))
                    m_dataTypes[attributeName] = dataType;
                else
                    m_dataTypes.Add(attributeName, dataType);
            }
        }

        public void SetAssociatedDataTokenGroup(string attributeName, string dataTokenGroupName)
        {
            lock (m_associatedDataTokenGroups)
            {
                if (m_associatedDataTokenGroups.ContainsKey(attributeName))
                    m_associatedDataTokenGroups[attributeName] = dataTokenGroupName;
                else
                    m_associatedDataTokenGroups.Add(attributeName, dataTokenGroupName);
            }
        }

        #endregion Shared Methods - Parameter setters

        #region Shared Methods - Event sourced methods

        /// <summary>
        /// Adds the specified AttributeValue event to the collection of events in chronological order.
        /// </summary>
        /// <param name="attributeValue">The event to add.</param>
        public void AddAttributeValueEvent(AttributeValueEvent attributeValue)
        {
            lock (m_attributeEvents)
            {
                // Check for temperature event
                if(attributeValue.AttributeName.Equals("CPUTemperature", StringComparison.InvariantCultureIgnoreCase))
                {
                    // CPUTemperature events, matched ignoring case, record only a hash code and
                    // time and never reach a table. Value queries don't see them, but
                    // GetProcessedEvents, RemoveEvent and TrimEvents still handle them. Adding the
                    // same hash code twice throws.
                    m_discardedAttributeEvents.Add(attributeValue.EventHashCode, attributeValue.EventDateTime);
                }
                else
                {
                    // Get the list for this variable
                    EventTimeLookupHashTable events = null;
                    // The first event for a name creates its table, so a table exists for every
                    // name that has had a non-discarded event.
                    if (m_attributeEvents.ContainsKey(attributeValue.AttributeName))
                        events = m_attributeEvents[attributeValue.AttributeName];
                    else
                    {
                        events = new EventTimeLookupHashTable();
                        m_attributeEvents.Add(attributeValue.AttributeName, events);
                    }

                    // The new event goes in before any pruning, so in lightweight mode
                    // RemoveAllButLatest runs with the new event already in the table.
                    AddItemToHashTable(events, attributeValue.EventHashCode, attributeValue);

                    if (m_isLightweight)
                        events.RemoveAllButLatest();

                    m_attributeEvents[attributeValue.AttributeName] = events;
                }
            }
        }

        /// <summary>
        /// Collects one attribute's events in the time range; an unknown name gives an empty list
        /// rather than null, and items that aren't AttributeValueEvent are dropped.
        /// </summary>
        public void GetAllAttributeEvents(string attributeName, DateTime startTime, DateTime endTime, out List<AttributeValueEvent> attributeEvents)
        {
            attributeEvents = new List<AttributeValueEvent>();
            List<IBusinessEvent> retrievedEvents;
            lock (m_attributeEvents)
            {
                if (m_attributeEvents.ContainsKey(attributeName))
                {
                    retrievedEvents = new List<IBusinessEvent>();
                    m_attributeEvents[attributeName].GetElementsWithinTimeRange(startTime, endTime, out retrievedEvents);
                    foreach (var businessEvent in retrievedEvents)
                    {
                        if (businessEvent is AttributeValueEvent)
                            attributeEvents.Add(businessEvent as AttributeValueEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Lists every attribute that has an event table, with its type code. A type set for a name
        /// with no table is not listed, and a table with no type entry reports 0.
        /// </summary>
        public void GetAttributes(out Dictionary<string, int> attributeNameAndType)
        {
            attributeNameAndType = new Dictionary<string, int>();
            int dataType;

            lock (m_attributeEvents)
            {
                dataType = 0;
                foreach (string key in m_attributeEvents.Keys)
                {
                    // Check if the dataType is defined
                    if (m_dataTypes.ContainsKey(key))
                        dataType = m_dataTypes[key];
                    else
                        dataType = 0;

                    attributeNameAndType.Add(key, dataType);
                }
            }
        }

        /// <summary>
        /// Returns true only when the name's table yields an AttributeValueEvent from
        /// GetNextElementByTimestamp(startTime); unknown names and other event types give false
        /// with a null event.
        /// </summary>
        public bool GetNextAttributeChangeEvent(DateTime startTime, string attributeName, out AttributeValueEvent attributeEvent)
        {
            attributeEvent = null;
            EventTimeLookupHashTable events;
            lock (m_attributeEvents)
            {
                events = null;
                if (m_attributeEvents.ContainsKey(attributeName))
                {
                    events = m_attributeEvents[attributeName];
                    attributeEvent = events.GetNextElementByTimestamp(startTime) as AttributeValueEvent;
                }
            }
            return (attributeEvent != null);
        }

        /// <summary>
        /// Applies the same filter as the single-attribute overload to every table in dictionary
        /// order, appending each table's events in turn, so this method does not merge events from
        /// different attributes into time order.
        /// </summary>
        public void GetAllAttributeEvents(DateTime startTime, DateTime endTime, out List<AttributeValueEvent> attributeEvents)
        {
            attributeEvents = new List<AttributeValueEvent>();
            List<IBusinessEvent> retrievedEvents;
            lock (m_attributeEvents)
            {
                retrievedEvents = null;

                // Spool through each attribute Collection
                foreach (EventTimeLookupHashTable events in m_attributeEvents.Values)
                {
                    retrievedEvents = new List<IBusinessEvent>();
                    events.GetElementsWithinTimeRange(startTime, endTime, out retrievedEvents);

                    foreach (var businessEvent in retrievedEvents)
                    {
                        if (businessEvent is AttributeValueEvent)
                            attributeEvents.Add(businessEvent as AttributeValueEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Looks in the discarded list first; if the code is there it is removed, the tables are
        /// not searched, and the method returns false. Otherwise every table is tried, and true
        /// means at least one table held the code.
        /// </summary>
        public override bool RemoveEvent(long eventHashCode)
        {
            bool result = false;

            lock (m_attributeEvents)
            {
                if (m_discardedAttributeEvents.ContainsKey(eventHashCode))
                    m_discardedAttributeEvents.Remove(eventHashCode);
                else
                {
                    foreach (EventTimeLookupHashTable events in m_attributeEvents.Values)
                    {
                        if (RemoveItemFromHashTable(events, eventHashCode))
                            result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the event's time in the tables, then delegates removal to RemoveEvent(long), which
        /// takes the lock again after this one is released. If only the discarded list holds the
        /// code, eventDateTime keeps the caller's value.
        /// </summary>
        public override bool RemoveEvent(long eventHashCode, ref DateTime eventDateTime)
        {
            lock (m_attributeEvents)
            {
                foreach (EventTimeLookupHashTable events in m_attributeEvents.Values)
                {
                    // If several tables hold the code, the last one visited sets the time.
                    if (events.ContainsKey(eventHashCode))
                        eventDateTime = ((AttributeValueEvent)(events[eventHashCode])).EventDateTime;
                }
            }

            var result = RemoveEvent(eventHashCode);
            return result;
        }

        #endregion Shared Methods - Event sourced methods

        #region Shared Methods - Static Query Data

        /// <summary>
        /// Value as text, with the set time dropped; false when neither an event nor a default
        /// exists.
        /// </summary>
        public bool GetAttributeValue(DateTime queryTime, string attributeName, out string attributeValue)
        {
            DateTime dt = DateTime.MinValue;
            return GetAttributeValue(queryTime, attributeName, out dt, out attributeValue);
        }

        /// <summary>
        /// Value as a Color, with the set time dropped; the Color overload below does the
        /// conversion.
        /// </summary>
        public bool GetAttributeValue(DateTime queryTime, string attributeName, out Color attributeValue)
        {
            DateTime dt = DateTime.MinValue;
            return GetAttributeValue(queryTime, attributeName, out dt, out attributeValue);
        }

        /// <summary>
        /// Returns true with the group name when one is set; otherwise returns false with
        /// dataTokenGroupName as an empty string.
        /// </summary>
        public bool GetAssociatedDataTokenGroupName(string attributeName, out string dataTokenGroupName)
        {
            dataTokenGroupName = "";
            lock (m_associatedDataTokenGroups)
            {
                if (m_associatedDataTokenGroups.ContainsKey(attributeName))
                {
                    dataTokenGroupName = m_associatedDataTokenGroups[attributeName];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Value as object, with the set time dropped; the result is the one the four-argument
        /// object overload returns.
        /// </summary>
        public bool GetAttributeValue(DateTime queryTime, string attributeName, out object attributeValue)
        {
            DateTime dt = DateTime.MinValue;
            return GetAttributeValue(queryTime, attributeName, out dt, out attributeValue);
        }

        /// <summary>
        /// Calls the object overload and converts its result with ToString; a null result, meaning
        /// no event and no default, gives false and a null string.
        /// </summary>
        public bool GetAttributeValue(DateTime queryTime, string attributeName, out DateTime timeAttributeSet, out string attributeValue)
        {
            //Setup defaults for the output variables
            attributeValue = null;
            timeAttributeSet = DateTime.MinValue;

            object queryResult = null;
            this.GetAttributeValue(queryTime, attributeName, out timeAttributeSet, out queryResult);

            if (queryResult == null)
                return false;

            attributeValue = queryResult.ToString();
            return true;
        }

        /// <summary>
        /// Calls the object overload and reads the result as a packed 32-bit ARGB value.
        /// </summary>
        public bool GetAttributeValue(DateTime queryTime, string attributeName, out DateTime timeAttributeSet, out Color attributeValue)
        {
            //Setup defaults for the output variables
            attributeValue = Color.Transparent;
            timeAttributeSet = DateTime.MinValue;

            object queryResult = null;
            this.GetAttributeValue(queryTime, attributeName, out timeAttributeSet, out queryResult);

            if (queryResult == null)
                return false;

            int iPrimary = 0;
            try
            {
                // Convert.ToInt32 accepts numbers and numeric strings; a value such as "red"
                // throws, and the method returns false with Transparent, though timeAttributeSet
                // may already hold the event time.
                iPrimary = Convert.ToInt32(queryResult);
            }
            catch
            {
                return false;
            }
            // The integer is read as 0xAARRGGBB, so 0xFF0000FF (-16776961) gives opaque blue and
            // 16711680 (0x00FF0000) gives red with zero alpha.
            attributeValue = Color.FromArgb(iPrimary);
            return true;
        }

        /// <summary>
        /// Starts from the default value, then replaces it with the event
        /// GetPreviousElementByTimestamp returns for queryTime, if any. timeAttributeSet stays
        /// DateTime.MinValue when the default or null is returned. Both paths return true, so only
        /// the string and Color overloads report a missing value as false.
        /// </summary>
        public bool GetAttributeValue(DateTime queryTime, string attributeName, out DateTime timeAttributeSet, out object attributeValue)
        {
            //Setup defaults for the output variables
            attributeValue = null;
            timeAttributeSet = DateTime.MinValue;

            // Check if the default value exits
            attributeValue = GetDefaultAttributeValue(attributeName);

            //Get the attributes event for this time period
            lock (m_attributeEvents)
            {
                if (m_attributeEvents.ContainsKey(attributeName))
                {
                    var events = m_attributeEvents[attributeName];
                    var attributeEvent = events.GetPreviousElementByTimestamp(queryTime) as AttributeValueEvent;
                    if (attributeEvent != null)
                    {
                        attributeValue = attributeEvent.AttributeValue;
                        timeAttributeSet = attributeEvent.EventDateTime;
                    }
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the default under its own lock; returns null when none is set.
        /// </summary>
        private object GetDefaultAttributeValue(string attributeName)
        {
            lock (m_defaultAttributeValues)
            {
                if (m_defaultAttributeValues.ContainsKey(attributeName))
                    return m_defaultAttributeValues[attributeName];
            }
            return null;
        }

        /// <summary>
        /// Adds up the counts that each table's TrimEvents reports, then removes discarded events
        /// older than startDateTime and counts each one. previousProtectedShiftEnd is only passed
        /// on to the tables.
        /// </summary>
        public override long TrimEvents(DateTime previousProtectedShiftEnd, DateTime startDateTime)
        {
            long result = 0;
            lock (m_attributeEvents)
            {
                foreach (var hashTable in m_attributeEvents.Values)
                {
                    result += hashTable.TrimEvents(previousProtectedShiftEnd, startDateTime, true);
                }
            }
            // Prune Discarded events
            lock (m_attributeEvents)
            {
                Int64 key;
                // Walking the indices from the end keeps RemoveAt from shifting entries not yet
                // checked; e.g. with entry times 08:00, 09:00 and 12:00 and startDateTime 10:00,
                // two entries are removed and result grows by 2.
                for (int i = m_discardedAttributeEvents.Count - 1; i >= 0; i--)
                {
                    key = m_discardedAttributeEvents.Keys[i];
                    if (m_discardedAttributeEvents[key] < startDateTime)
                    {
                        m_discardedAttributeEvents.RemoveAt(i);
                        result++;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gives one entry per attribute, the element each table returns when asked for its element
        /// before DateTime.MaxValue, the latest possible time. Attributes whose table yields
        /// nothing, or something other than an AttributeValueEvent, are left out.
        /// </summary>
        public void GetLatestEventForAllAttributeTypes(out Dictionary<string, AttributeValueEvent> changeEvents)
        {
            changeEvents = new Dictionary<string, AttributeValueEvent>();
            lock (m_attributeEvents)
            {
                foreach (var kvp in m_attributeEvents)
                {
                    var ibevent = kvp.Value.GetPreviousElementByTimestamp(DateTime.MaxValue);
                    var aevent = ibevent as AttributeValueEvent;
                    if (aevent != null)
                        changeEvents.Add(kvp.Key, aevent);
                }
            }
        }
        #endregion Shared Methods - Static Query Data
    }
}
