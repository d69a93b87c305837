using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ErrorCodes;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// Provides a thread-safe collection object containing all EventTime-indexed GPS positions.
    ///
    /// Also provides determinant behaviours for onboard vs offboard, based on constructor string initialisation.
    /// </summary>
    [Serializable()]
    public class BusinessModelPositionData : BusinessModelDataBase
    {
        /// <summary>
        /// Acquire timeout should be set to a safe but not too-long period (default 5 seconds)
        /// </summary>
        private const int ACQUIRELOCKTIMEOUT = 5000;

        /// <summary>
        /// Lightweight object stores a maximum of 20 positions
        /// </summary>
        private const int MAX_POSITIONS_IN_LIGHTWEIGHT = 20;

        private bool m_isLightweight;
        SortedList<string, EventTimeLookupHashTable> m_positionsBySystem;
        SortedList<long, DateTime> m_discardedPositionEvents;
        [NonSerialized()]
        List<KeyValuePair<string, DateTime>> m_existingPositionTimes;
        // Grid transformations from reference data; they convert recorded positions into other position systems.
        [NonSerialized()]
        private IGridTransformationReferenceGroup m_gridTransformations = null;
        [NonSerialized()]
        private Dictionary<string, List<IGridTransformation>> m_gridTransformationsByPosition = null;

        
        private double m_offsetVectorLeft;
        private double m_offsetVectorForwards;
        private double m_offsetVectorDown;
		private bool m_ignoreOldEvents;

        [NonSerialized()]
        private int m_maximumPositionsToStore = Int32.MaxValue;

        #region Constructor
        public BusinessModelPositionData(int maxPositionsToStore)
            : this()
        {
            // Deliberately not using OPS
            m_maximumPositionsToStore = Int32.MaxValue;
            m_gridTransformationsByPosition = new Dictionary<string, List<IGridTransformation>>();
            m_existingPositionTimes = new List<KeyValuePair<string, DateTime>>();
            m_offsetVectorLeft = 0d;
            m_offsetVectorForwards = 0d;
            m_offsetVectorDown = 0d;
        }

        /// <summary>
        /// This is just a self-initialising constructor, where a BusinessModelConfigurationData instance is not yet available.
        ///
        /// Used by the serialisation/deserialisation process; DO NOT DELETE THIS CTOR
        /// </summary>
        public BusinessModelPositionData()
        {
            // Deliberately not using OPS
            m_maximumPositionsToStore = Int32.MaxValue;
            m_positionsBySystem = new SortedList<string, EventTimeLookupHashTable>();
            m_discardedPositionEvents = new SortedList<long, DateTime>();
            m_existingPositionTimes = new List<KeyValuePair<string, DateTime>>();
            m_gridTransformations = null;
            m_gridTransformationsByPosition = new Dictionary<string, List<IGridTransformation>>();
        }
        #endregion

        public override void GetProcessedEvents(ref Dictionary<long, long> processedEvents, DateTime startDateTime, DateTime endDateTime)
        {
            // Locks are always taken in the order positions then discards; keep that order to
            // avoid deadlock with the other methods.
            lock (m_positionsBySystem)
            {
                lock (m_discardedPositionEvents)
                {
                    foreach (EventTimeLookupHashTable positionEvents in m_positionsBySystem.Values)
                    {
                        positionEvents.AppendToProcessedEventsCollection(ref processedEvents, startDateTime, endDateTime);
                    }

                    foreach (long hash in m_discardedPositionEvents.Keys)
                    {
                        // Discarded events in the range are reported with DateTime.MaxValue ticks
                        // so callers see them as processed; stored events already reported keep
                        // their value.
                        if (m_discardedPositionEvents[hash] >= startDateTime && m_discardedPositionEvents[hash] <= endDateTime)
                        {
                            if (!processedEvents.ContainsKey(hash))
                            {
                                processedEvents.Add(hash, DateTime.MaxValue.Ticks);
                            }
                        }
                    }
                }
            }
        }

        #region Public properties
        public SerializableDictionary<string, EventTimeLookupHashTable> PositionsBySystem
        {
            get
            {
                SerializableDictionary<string, EventTimeLookupHashTable> toReturn = new SerializableDictionary<string, EventTimeLookupHashTable>();
                lock (m_positionsBySystem)
                {
                    foreach (KeyValuePair<string, EventTimeLookupHashTable> eventsByPosition in m_positionsBySystem)
                    {
                        // The getter returns copies so serialisation and callers cannot change the
                        // live tables.
                        toReturn.Add(eventsByPosition.Key, new EventTimeLookupHashTable(eventsByPosition.Value));
                    }
                }
                return toReturn;
            }
            set
            {
                if (value == null)
                {
                    m_positionsBySystem = new SortedList<string, EventTimeLookupHashTable>();
                    return;
                }
                // The setter replaces the list without locking and does not rebuild
                // m_existingPositionTimes; Initialise must run afterwards for duplicate detection.
                m_positionsBySystem = new SortedList<string, EventTimeLookupHashTable>(value);
            }
        }

        public SerializableDictionary<long, DateTime> DiscardedEvents
        {
            get
            {
                SerializableDictionary<long, DateTime> discards = new SerializableDictionary<long, DateTime>();
                lock (m_discardedPositionEvents)
                {
                    foreach (KeyValuePair<long, DateTime> discard in m_discardedPositionEvents)
                    {
                        discards.Add(discard.Key, discard.Value);
                    }
                }
                return discards;
            }
            set
            {
                if (value == null)
                {
                    m_discardedPositionEvents = new SortedList<long, DateTime>();
                    return;
                }
                m_discardedPositionEvents = new SortedList<long, DateTime>(value);
            }
        }

        /// <summary>
        /// Do not remove. This is how the serialisation classes find a property when serialising the object.
        ///
        /// Note the value is not actually stored any more.
        /// </summary>
        [XmlIgnore()]
        public int MaximumPositionsToStore
        {
            get
            {
                return Int32.MaxValue;
            }
            set
            {
                m_maximumPositionsToStore = Int32.MaxValue;
            }
        }

        /// <summary>
        /// Rebuilds the set of stored event times of each system, which is not serialised, so
        /// this must run after deserialisation before adding readings.
        /// </summary>
        public void Initialise(bool isLightweight, bool ignoreOldEvents)
        {
            m_isLightweight = isLightweight;
            m_ignoreOldEvents = ignoreOldEvents;
            m_existingPositionTimes = new List<KeyValuePair<string, DateTime>>();
            foreach (string key in m_positionsBySystem.Keys)
            {
                foreach (PositionReadingEvent positionEvent in m_positionsBySystem[key].Values)
                {
                    KeyValuePair<string, DateTime> positionTime = new KeyValuePair<string, DateTime>(key, positionEvent.EventDateTime);
                    if (!m_existingPositionTimes.Contains(positionTime))
                        m_existingPositionTimes.Add(positionTime);
                }
            }
        }
        # endregion

        #region ReferenceData
        public void SetGridTransformationReferenceData(IGridTransformationReferenceGroup gtRefGroup)
        {
            m_gridTransformations = gtRefGroup;
            // Replacing the reference group clears the cached transformation lists so they are
            // looked up again.
            m_gridTransformationsByPosition = new Dictionary<string, List<IGridTransformation>>();
        }
        /// <summary>
        /// Receives a reference datastore IDataToken that represents the group "OffsetVector" and pull out the values from there.
        /// </summary>
        /// <param name="vectorGroup"></param>
        public void SetPositionCorrectionVectorReferenceData(IDataToken vectorGroup)
        {           
            // Offsets reset to zero first, so a null group or a missing attribute leaves that
            // offset at zero.
            m_offsetVectorLeft = 0d;
            m_offsetVectorForwards = 0d;
            m_offsetVectorDown = 0d;

            try
            {
                if (vectorGroup == null)
                    return;

                double val = 0d;
                if (vectorGroup.GetAttributeValue("OffsetLeft", out val))
                    m_offsetVectorLeft = val;
                if (vectorGroup.GetAttributeValue("OffsetForwards", out val))
                    m_offsetVectorForwards = val;
                if (vectorGroup.GetAttributeValue("OffsetDown", out val))
                    m_offsetVectorDown = val;
            }
            catch (Exception e)
            {
                MMTrace.TraceError("Error setting position correction vector details: " + e.ToString());
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Get the latest positions (up to maxPositions) for every position system known to the system
        /// </summary>
        /// <param name="maxPositions"></param>
        /// <param name="allPositionReadings"></param>
        public void GetLatestPositions(int maxPositions, out Dictionary<string, List<PositionReading>> allPositionReadings)
        {
            // Each system walks backwards from DateTime.MaxValue taking the previous reading each
            // time, so readings come newest first.
            int positionsToReturn = maxPositions;
            allPositionReadings = new Dictionary<string, List<PositionReading>>();
            List<PositionReading> positionsForPositionsystem = new List<PositionReading>();
            lock (m_positionsBySystem)
            {
            foreach (KeyValuePair<string, EventTimeLookupHashTable> keyvaluepair in m_positionsBySystem)
            {
                positionsToReturn = maxPositions;
                if (keyvaluepair.Value.Count < positionsToReturn)
                    positionsToReturn = keyvaluepair.Value.Count;
                positionsForPositionsystem = new List<PositionReading>();
                DateTime maxDate = DateTime.MaxValue;
                while (positionsForPositionsystem.Count < positionsToReturn)
                {
                    IBusinessEvent newLatest = keyvaluepair.Value.GetPreviousElementByTimestamp(maxDate);
                    PositionReadingEvent castEvent = newLatest as PositionReadingEvent;
                    if (castEvent == null)
                        break;
                    maxDate = castEvent.EventDateTime;
                    positionsForPositionsystem.Add(castEvent.PositionReading);
                }
                allPositionReadings.Add(keyvaluepair.Key, positionsForPositionsystem);
            }
            }
        }
        
        /// <summary>
        /// Since EventWise v3 this will also return up to 20 "recent snapshots" from recorded grid conversions if MINEGRID position system is requested.
        /// </summary>
        /// <param name="positionSystem">The position system required</param>
        /// <param name="startDate">Time range, start inclusive</param>
        /// <param name="endDate">Time range, end inclusive</param>
        /// <param name="maxPositionsToReturn">Most recent positions only</param>
        /// <param name="positions">list of PositionReading</param>
        public void GetPositions(string positionSystem, DateTime startDate, DateTime endDate, int maxPositionsToReturn, out ArrayList positions)
        {
            int maxPositions = maxPositionsToReturn;
            // MINEGRID always fetches at least 20 candidates so derived snapshots can fill the
            // result; the final trim below still honours maxPositionsToReturn.
            if (positionSystem == "MINEGRID" && maxPositions < MAX_POSITIONS_IN_LIGHTWEIGHT)
            {
                maxPositions = MAX_POSITIONS_IN_LIGHTWEIGHT;
            }

            DateTime startDateToUse = startDate;
            //Extend tiny time ranges to 10 minutes for MINEGRID
            if (positionSystem == "MINEGRID")
            {
                // The MaxValue guard stops AddMinutes(10) from overflowing on an open-ended start;
                // a range shorter than 10 minutes is widened to the 10 minutes before endDate.
                if (startDateToUse < DateTime.MaxValue.AddMinutes(-20) && startDateToUse.AddMinutes(10) > endDate)
                {
                    startDateToUse = endDate.AddMinutes(-10);
                }
            }
            List<PositionReading> mainPositions = new List<PositionReading>();
            List<PositionReading> recordedPositions = null;
            List<PositionReading> derivedPositions = null;

            //Retrieve the post-edited positions
            GetRecordedPositions(positionSystem, startDateToUse, endDate, maxPositions, out recordedPositions);
            mainPositions.AddRange(recordedPositions);
            //Convert positions for any "derived" position systems based on reference data
            GetDerivedPositions(positionSystem, startDateToUse, endDate, maxPositions, recordedPositions, out derivedPositions);
            mainPositions.AddRange(derivedPositions);

            //Re-sorting and re-compacting
            mainPositions.Sort();
            int n = mainPositions.Count;
            // Sorting then keeping the last maxPositions entries keeps the most recent readings,
            // e.g. 25 merged readings with maxPositions 20 gives cutoff 5 and keeps items 5 to 24.
            int cutoff = n - maxPositions;
            if (cutoff < 0)
            {
                cutoff = 0;
            }
            mainPositions = mainPositions.GetRange(cutoff, mainPositions.Count - cutoff);

            //Offset Correction goes here only for Minegrid. Must come after reference data applications becaise it is only relative within the same position system
            List<PositionReading> correctedPositions;
            // The offset is relative to travel direction within one grid, so it is applied only
            // after recorded and derived readings have been merged into MINEGRID and sorted.
            if (positionSystem == "MINEGRID" && (m_offsetVectorLeft != 0d || m_offsetVectorDown != 0d || m_offsetVectorForwards != 0d))
            {
                if (mainPositions.Count > 0)
                {
                    correctedPositions = null;
                    ApplyCorrectionVector(mainPositions, out correctedPositions);
                    mainPositions = new List<PositionReading>(correctedPositions); //sets the list of positions to be corrected
                }
            }

            //Remove out of bounds positions to enforce startDate = startDateTime
            PositionReading position = null;
            for (int i = mainPositions.Count - 1; i >= 0 ; i--)
            {
                position = mainPositions[i];
                // Filtering against the caller's startDate, not the widened startDateToUse, means
                // the extra 10-minute window only feeds bearing and offset calculation and is
                // dropped from the result.
                if (position.EventTime < startDate)
                {
                    mainPositions.RemoveAt(i);
                }
            }

            //Add the list of positions and trim to maxPositionsToReturn
            if (mainPositions.Count > maxPositionsToReturn)
            {
                positions = new ArrayList(mainPositions.GetRange(mainPositions.Count - maxPositionsToReturn, maxPositionsToReturn));
            }
            else
            {
                positions = new ArrayList(mainPositions);
            }

            
            MMTrace.TraceInformation(TraceCategory.PERFORMANCE, positions.Count.ToString() + " positions returned");
        }
        
        /// <summary>
        /// Simple correction using left and forwards corrections. Eliminates double corrections that happen for positions with identical bearings.
        /// </summary>
        /// <param name="sourcePositions"></param>
        /// <param name="adjustedPositions"></param>
        private void ApplyCorrectionVector(List<PositionReading> sourcePositions, out List<PositionReading> adjustedPositions)
        {
            adjustedPositions = new List<PositionReading>();
            if (sourcePositions.Count == 0)
                return;

            double latestValidBearing = double.NegativeInfinity; 
            PositionReading earlierPosition = sourcePositions[0];
            double currentBearing = 0d;

            // Uses the bearing from the first reading to the first later reading that gives a
            // finite bearing; the first pass compares the first reading with itself, which is
            // expected to give negative infinity.
            foreach (PositionReading currentPosition in sourcePositions)
            {
                //This happens in MINEGRID position system, where this is the first point
                //continue with the rest of list till a bearing is found
                currentBearing = earlierPosition.Get2DBearing(currentPosition);

                if (currentBearing > double.NegativeInfinity)
                {
                    latestValidBearing = currentBearing;
                    break;
                }
            }

            //Failing to find a bearing, the positions are copied without a 2D correction
            if (latestValidBearing == double.NegativeInfinity)
            {
                foreach (PositionReading sourcePosition in sourcePositions)
                {
                    adjustedPositions.Add(new PositionReading(sourcePosition));
                }
            }
            else
            {
                //Get first valid bearing as atarting point
                earlierPosition = sourcePositions[0];
                PositionReading correctedPosition = null;
                foreach (PositionReading currentPosition in sourcePositions)
                {
                    //initialise a new correctedposition if bearings are valid
                    currentBearing = earlierPosition.Get2DBearing(currentPosition);
                    // The anchor only moves when a bearing is valid, so readings with no movement
                    // reuse the last good bearing instead of being corrected twice from a
                    // zero-length step.
                    if (currentBearing > double.NegativeInfinity)
                    {
                        latestValidBearing = currentBearing;
                        earlierPosition = currentPosition;
                    }
                    correctedPosition = new PositionReading(currentPosition);
                    correctedPosition.Apply2DCorrection(latestValidBearing, m_offsetVectorLeft, m_offsetVectorForwards);
                    adjustedPositions.Add(correctedPosition);
                }
            }

            //Apply elevation correction last
            foreach (PositionReading adjustedPosition in adjustedPositions)
            {
                // Down offset is subtracted, so a positive OffsetDown lowers ZPosition.
                adjustedPosition.ZPosition -= m_offsetVectorDown;
            }

        }

        
        private void GetRecordedPositions(string positionSystem, DateTime startDate, DateTime endDate, int maxPositionsToReturn, out List<PositionReading> positions)
        {
            try
            {
                positions = new List<PositionReading>();
                EventTimeLookupHashTable positionEvents = null;
                
                //Get the GPS Positions within the time window
                lock (m_positionsBySystem)
                {
                    if (m_positionsBySystem.ContainsKey(positionSystem))
                    {
                        positionEvents = new EventTimeLookupHashTable(m_positionsBySystem[positionSystem]);
                    }
                }

                if (positionEvents != null)
                {
                    List<IBusinessEvent> allPositions;
                    positionEvents.GetElementsWithinTimeRange(startDate, endDate, out allPositions);
                    int totalRecords = allPositions.Count;
                    // Keeps the newest maxPositionsToReturn readings after sorting the range.
                    int start = totalRecords - maxPositionsToReturn;

                    if (start < 0)
                    {
                        start = 0;
                    }
                    allPositions.Sort();
                    List<IBusinessEvent> subset = allPositions.GetRange(start, allPositions.Count - start);
                    positions = new List<PositionReading>();
                    PositionReadingEvent pReading = null;
                    foreach (IBusinessEvent position in subset)
                    {
                        pReading = (PositionReadingEvent)position;
                        positions.Add(pReading.PositionReading);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void GetDerivedPositions(string positionSystem, DateTime startDate, DateTime endDate, int maxPositionsToReturn, List<PositionReading> cachedPositions, out List<PositionReading> positions)
        {
            positions = new List<PositionReading>();
            string errorMessage = "";
            List<PositionReading> toTransform = null;
            try
            {
                if (m_gridTransformations == null)
                    return;
                
                // Retrieve all transformations we can perform.
                List<IGridTransformation> transformations = new List<IGridTransformation>();

                lock (m_gridTransformationsByPosition)
                {
                    if (m_gridTransformationsByPosition.ContainsKey(positionSystem))
                    {
                        transformations = m_gridTransformationsByPosition[positionSystem];
                    }
                    else
                    {
                        // The lookup result is cached even when it is null, so a system with no
                        // transformations is not queried again until reference data is reset.
                        m_gridTransformations.RetreivegridTransformationsByToGridSystem(positionSystem, out transformations);
                        m_gridTransformationsByPosition.Add(positionSystem, transformations);
                    }
                }

                if (transformations == null)
                {
                    // Return nothing, no transformation available.
                    return;
                }

                // Allocate the object we will use to perform transformations.
                IGridTransformationConversionObject conversionObject = new IGridTransformationConversionObject();

                // For each transformation, get the relevant recorded data and transform it.

                // Performance optimisation. Initialise outside of loop.
                errorMessage = "";
                PositionReading transformedPositionReading = null;
                foreach (IGridTransformation currentTransformation in transformations)
                {
                    //Lists won't be distinct until after the transformations
                    toTransform = new List<PositionReading>();
                    GetRecordedPositions(currentTransformation.FromGridSystem, startDate, endDate, maxPositionsToReturn, out toTransform);
                    // Readings already returned as recorded for the target system are removed so
                    // they are not converted and counted a second time.
                    foreach (PositionReading pr in cachedPositions)
                    {
                        toTransform.Remove(pr);
                    }

                    // Allow the transformation to do any setup it has to do.
                    if (!currentTransformation.Initialise(out errorMessage))
                    {
                        MMTrace.TraceInformation("Grid conversion error: " + errorMessage);
                        // Bail on this.
                        continue;
                    }

                    // Transform each recorded point into being in our new coordinate system.
                    foreach (PositionReading toConvert in toTransform)
                    {
                        // Copy and transform the value.
                        transformedPositionReading = new PositionReading(toConvert);

                        // Make it look as if these positions are recorded data already.
                        transformedPositionReading.PositionSystem = positionSystem;


                        // Prepare the conversion object.
                        conversionObject.GPSLong = transformedPositionReading.XPosition;
                        conversionObject.GPSLat = transformedPositionReading.YPosition;
                        conversionObject.GPSHeight = transformedPositionReading.ZPosition;

                        if (currentTransformation.ConvertGridCoordinates(ref conversionObject, out errorMessage))
                        {
                            // Update the values to be set in the data model.
                            transformedPositionReading.XPosition = conversionObject.LocalEasting;
                            transformedPositionReading.YPosition = conversionObject.LocalNorthing;
                            transformedPositionReading.ZPosition = conversionObject.LocalHeight;
                            
                            // Add to positions so we can return.
                            positions.Add(transformedPositionReading);
                        }
                        else
                        {
                            MMTrace.TraceInformation("Grid conversion error: " + errorMessage);
                        }
                    }
                }

                positions.Sort();

                {
                    int n = positions.Count;
                    int cutoff = n - maxPositionsToReturn;
                    if (cutoff < 0)
                    {
                        cutoff = 0;
                    }
                    positions = positions.GetRange(cutoff, positions.Count - cutoff);

                    // The converted readings are stored as recorded readings of the target position system.
                    lock (m_positionsBySystem)
                    {
                        if (!m_positionsBySystem.ContainsKey(positionSystem))
                        {
                            m_positionsBySystem.Add(positionSystem, new EventTimeLookupHashTable());
                        }

                        EventTimeLookupHashTable positionsForSystem = m_positionsBySystem[positionSystem];
                        ClientId id = new ClientId(uint.MaxValue);
                        foreach (PositionReading position in positions)
                        {
                            // AddItemToHashTable is used here rather than AddPositionReading, so
                            // written-back readings skip the stale and duplicate-time checks.
                            AddItemToHashTable(positionsForSystem, position.EventHashCode, new PositionReadingEvent(position, long.MaxValue, id));
                        }
                    }
                    
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

       
        /// <summary>
        /// Creates a new position reading event and adds it to the collection, thread safely.
        ///
        /// If you need to run bulk adds, make sure to wrap all calls to this method in m_positionsBySystem.SyncRoot
        /// </summary>
        /// <param name="position">The PositionReading instance</param>
        /// <param name="editTimestamp">The edit timestamp (usually editWindowBeginDateTime.Ticks)</param>
        public void AddPositionReading(PositionReading position, long editTimestamp, ClientId clientId)
        {
            try
            {
                if (m_ignoreOldEvents)
                {
                    if (position.EventTime.AddMinutes(30) < DateTime.Now)
                    {
                        lock (m_discardedPositionEvents)
                        {
                            if (!m_discardedPositionEvents.ContainsKey(position.EventHashCode))
                                m_discardedPositionEvents.Add(position.EventHashCode, position.EventTime); // Don't log more than once
                        }
                        return;
                    }
                }

                lock (m_positionsBySystem)
                {
                    // Create the collection of positions by position system as required.
                    if (!m_positionsBySystem.ContainsKey(position.PositionSystem))
                    {
                        m_positionsBySystem.Add(position.PositionSystem, new EventTimeLookupHashTable());
                    }

                    // Discard positions with identical times that could not be cleanly inserted into the collection
                    // of their position system
                    KeyValuePair<string, DateTime> positionTime = new KeyValuePair<string, DateTime>(position.PositionSystem, position.EventTime);
                    if (m_existingPositionTimes.Contains(positionTime))
                    {
                        lock (m_discardedPositionEvents)
                        {
                            if (!m_discardedPositionEvents.ContainsKey(position.EventHashCode))
                                m_discardedPositionEvents.Add(position.EventHashCode, position.EventTime);
                            MMTrace.TraceInformation("QRS: Ignored a position, " + m_discardedPositionEvents.Count + " ignored so far for Client Id: " + clientId.Identifier);
                        }
                    }
                    else
                    {
                        m_existingPositionTimes.Add(positionTime);
                        m_positionsBySystem[position.PositionSystem].Add(position.EventHashCode, new PositionReadingEvent(position, editTimestamp, clientId));
                    }


                    // The limit is compared against the number of position systems, not the number
                    // of readings, so trimming only starts once more than 20 systems are held.
                    if (m_isLightweight && m_positionsBySystem.Count > MAX_POSITIONS_IN_LIGHTWEIGHT)
                    {
                        //Trimming lightweightdatastore to purge old data
                        EventTimeLookupHashTable tempsnapshot = new EventTimeLookupHashTable(m_positionsBySystem[position.PositionSystem]);
                        // m_maximumPositionsToStore is always Int32.MaxValue here, so this trim is
                        // given no effective count limit; the DateTime.MinValue arguments leave
                        // the time bounds at their minimum.
                        m_positionsBySystem[position.PositionSystem].TrimEvents(DateTime.MinValue, DateTime.MinValue, false, m_maximumPositionsToStore);
                        foreach (long hashCode in m_positionsBySystem[position.PositionSystem].aEventHashCodes)
                        {
                            if (tempsnapshot.ContainsKey(hashCode))
                            { tempsnapshot.Remove(hashCode); }
                        }

                        lock (m_discardedPositionEvents)
                        {
                            // Every discarded hash is forgotten on each lightweight trim, so a
                            // later stale or duplicate reading with the same hash will be recorded
                            // again.
                            m_discardedPositionEvents.Clear();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError("Exception while adding position reading: " + e.Message);
                throw;
            }
        }
        #endregion

        public override bool RemoveEvent(long eventHashCode)
        {
            bool eventFound = false;
            lock (m_positionsBySystem)
            {
                lock (m_discardedPositionEvents)
                {
                    foreach (EventTimeLookupHashTable positionEvents in m_positionsBySystem.Values)
                    {
                        if (RemoveItemFromHashTable(positionEvents, eventHashCode))
                            eventFound = true;
                    }
                    // Remove also from discarded events
                    if (m_discardedPositionEvents.ContainsKey(eventHashCode))
                    {
                        m_discardedPositionEvents.Remove(eventHashCode);
                        eventFound = true;
                    }
                }
            }
            return eventFound;
        }

        public override bool RemoveEvent(long eventHashCode, ref DateTime eventDateTime)
        {
            lock (m_positionsBySystem)
            {
                lock (m_discardedPositionEvents)
                {
                    foreach (KeyValuePair<string, EventTimeLookupHashTable> positionEvents in m_positionsBySystem)
                    {
                        if (positionEvents.Value.ContainsKey(eventHashCode))
                        {
                            // The event time is looked up before removal so its entry in the set
                            // of stored times of its system can be released for a later reading.
                            eventDateTime = positionEvents.Value[eventHashCode].EventDateTime;
                            m_existingPositionTimes.Remove(new KeyValuePair<string, DateTime>(positionEvents.Key, eventDateTime));
                        }
                    }
                    if (m_discardedPositionEvents.ContainsKey(eventHashCode)) 
                        eventDateTime = m_discardedPositionEvents[eventHashCode];
                }
            }
            return RemoveEvent(eventHashCode);
        }

        /// <summary>
        /// Finds out which source position systems are supported for a give target position system (e.g. MINEGRID)
        /// </summary>
        /// <param name="recordedPositionSystems">List of position systems recorded in the event store</param>
        public void GetSupportedPositionSystems(out List<string> recordedPositionSystems)
        {
            recordedPositionSystems = new List<string>();
            List<IGridTransformation> transformations = null;
            lock (m_positionsBySystem)
            {
                foreach (object position in m_positionsBySystem.Keys)
                {
                    if (!recordedPositionSystems.Contains(position.ToString()))
                    {
                        recordedPositionSystems.Add(position.ToString());
                    }
                    if (m_gridTransformations != null)
                    {
                        // Target systems reachable by a transformation from any recorded system
                        // are reported as supported as well.
                        m_gridTransformations.RetreiveGridTransformationsByFromGridSystem(position.ToString(), out transformations);
                        if (transformations != null)
                        {
                            foreach (IGridTransformation transformation in transformations)
                            {
                                if (!recordedPositionSystems.Contains(transformation.ToGridSystem))
                                {
                                    recordedPositionSystems.Add(transformation.ToGridSystem);
                                }
                            }
                        }
                    }
                }
            }
        }

        public override long TrimEvents(DateTime previousProtectedShiftEnd, DateTime startDateTime)
        {
            long eventsTrimmed = 0;
            try
            {
                lock (m_positionsBySystem)
                {
                    lock (m_discardedPositionEvents)
                    {
                        foreach (EventTimeLookupHashTable positionEvents in m_positionsBySystem.Values)
                        {
                            eventsTrimmed += positionEvents.TrimEvents(previousProtectedShiftEnd, startDateTime, false);
                        }

                        long hashCode = 0L;

                        // Walks backwards so RemoveAt does not shift entries still to be visited;
                        // discards older than startDateTime are removed and counted as trimmed.
                        for (int i = m_discardedPositionEvents.Count - 1; i >= 0; i--)
                        {
                            hashCode = m_discardedPositionEvents.Keys[i];
                            if (m_discardedPositionEvents[hashCode] < startDateTime)
                            {
                                m_discardedPositionEvents.RemoveAt(i);
                                eventsTrimmed++;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return eventsTrimmed;
        }

        /// <summary>
        /// Converts the distance of a point travelled for the period and the specified position system in specified distance units
        /// </summary>
        /// <param name="startDateTime"></param>
        /// <param name="endDateTime"></param>
        /// <param name="positionSystem"></param>
        /// <param name="distanceUnits"></param>
        /// <returns></returns>
        public double GetDistanceTravelled(DateTime startDateTime, DateTime endDateTime, string positionSystem, DistanceConverter.DistanceMeasures distanceUnits)
        {
            double rawDistanceTravelled;
            double convertedDist;
            try
            {
                ArrayList positions = new ArrayList();
                GetPositions(positionSystem, startDateTime, endDateTime, Int32.MaxValue, out positions);
                positions.Sort();

                //Get Distance Travelled
                rawDistanceTravelled = 0d;
                // Cumulative distance is an odometer value; a drop means the counter restarted, so
                // the distance of the previous run is banked and counting restarts from the new
                // value.
                double lastDistanceCheckpoint = double.PositiveInfinity;
                double runningCheckpoint = 0d;
                double finalRecordedDistance = 0d;


                foreach (PositionReading position in positions)
                {
                    //Check for gaps in recorded data to avoid switching back on
                    if (position.CumulativeDistance < lastDistanceCheckpoint)
                    {
                        // Example: values 10, 12, 3, 5 give (12 - 0) banked at the first reading
                        // and a restart at 3, then a final 5 - 3, for 14; starting from zero
                        // rather than the first reading means the first run counts from 0, not
                        // from 10.
                        rawDistanceTravelled += (finalRecordedDistance - runningCheckpoint);
                        runningCheckpoint = position.CumulativeDistance;
                    }

                    finalRecordedDistance = position.CumulativeDistance;
                    lastDistanceCheckpoint = position.CumulativeDistance;
                }
                rawDistanceTravelled += (finalRecordedDistance - runningCheckpoint);
                // Stored cumulative distances are treated as kilometres and converted to the
                // caller's units.
                convertedDist = DistanceConverter.ConvertDistance(DistanceConverter.DistanceMeasures.Kilometres, distanceUnits, rawDistanceTravelled);
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError(TraceCategory.PERFORMANCE, "Error calculating GPS distance");
                // Any failure returns 0 rather than throwing, so callers cannot tell no movement
                // from an error.
                return 0;
            }
            return convertedDist;
        }

        /// <summary>
        /// Gets a position reading that matches the requested position system
        /// </summary>
        /// <param name="currentPos">The positionsystem of currentpos</param>
        public PositionReading GetConvertedPosition(string requiredPositionSystem, PositionReading currentPos)
        {
            if (currentPos == null)
                return currentPos;
            if (requiredPositionSystem == currentPos.PositionSystem)
                return currentPos;

            List<IGridTransformation> transformations = new List<IGridTransformation>();

            if (m_gridTransformations == null)
                return null;

            // Get transformations.
            // Create them if not there already.
            lock (m_gridTransformationsByPosition)
            {
                if (m_gridTransformationsByPosition.ContainsKey(requiredPositionSystem))
                {
                    transformations = m_gridTransformationsByPosition[requiredPositionSystem];
                }
                else
                {
                    // m_gridTransformations has been null-checked above, as in
                    // GetDerivedPositions.
                    m_gridTransformations.RetreivegridTransformationsByToGridSystem(requiredPositionSystem, out transformations);
                    m_gridTransformationsByPosition.Add(requiredPositionSystem, transformations);
                }
            }
            if (transformations == null)
            { return null; }
            

            // Allocate the object we will use to perform transformations.
            IGridTransformationConversionObject conversionObject = new IGridTransformationConversionObject();

            // Perform required transformation.
            PositionReading transformedPositionReading = null;
            string errorMessage = "";

            IGridTransformation selectedTransformation = null;

            // Initialise is attempted on every transformation up to the match; a failed initialise
            // is only traced and does not stop the match being used.
            foreach (IGridTransformation transformation in transformations)
            {
                if (!transformation.Initialise(out errorMessage))
                {
                    MMTrace.TraceInformation("Grid conversion error: " + errorMessage);
                }

                if (transformation.FromGridSystem == currentPos.PositionSystem)
                {
                    selectedTransformation = transformation;
                    break;
                }
            }

            if (selectedTransformation == null)
                return null;

            {

                // Copy and transform the value.
                transformedPositionReading = new PositionReading(currentPos);

                // Make it look as if these positions are recorded data already.
                transformedPositionReading.PositionSystem = requiredPositionSystem;

                // Prepare the conversion object.
                conversionObject.GPSLong = transformedPositionReading.XPosition;
                conversionObject.GPSLat = transformedPositionReading.YPosition;
                conversionObject.GPSHeight = transformedPositionReading.ZPosition;

                // When conversion fails no position is returned.
                if (selectedTransformation.ConvertGridCoordinates(ref conversionObject, out errorMessage))
                {
                    // Update the values to be set in the data model.
                    transformedPositionReading.XPosition = conversionObject.LocalEasting;
                    transformedPositionReading.YPosition = conversionObject.LocalNorthing;
                    transformedPositionReading.ZPosition = conversionObject.LocalHeight;
                }
                else
                {
                    MMTrace.TraceInformation("Grid conversion error: " + errorMessage);
                    return null;
                }
                return transformedPositionReading;
                
            }
        }
                                  
        public void GetPositionReadingArray(DateTime startDate, DateTime endDate, out List<PositionReading> readings)
        {
            readings = new List<PositionReading>();
            List<PositionReading> currentPositions = null;
            try
            {
                // Keys are read under the positions lock; GetRecordedPositions re-enters it per
                // system.
                lock (m_positionsBySystem)
                {
                    foreach (string positionSystem in m_positionsBySystem.Keys)
                    {
                        GetRecordedPositions(positionSystem, startDate, endDate, Int32.MaxValue, out currentPositions);
                        readings.AddRange(currentPositions);
                    }
                }
                
                
            }
            catch (Exception ex) { MMDebug.Assert(false, ex.ToString());  throw; }
        }

    }
}
