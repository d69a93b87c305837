/*
 * Stores one business object's movement events in three dictionaries keyed by measure code: dumps
 * it made, loads placed on it, and readings that set a quantity. Each dictionary maps a code to an
 * EventTimeLookupHashTable of events keyed by event hash code. Add, remove and trim methods lock
 * the dictionary they touch. Cycle queries first pair each dump in range with the loads since the
 * dump before it, then build MaterialMovementCycle records, choose each cycle's reported quantity
 * and apply the caller's filters. Derived measure codes come from the BMGenerateMeasures manager
 * supplied through SetGenerateMeasuresManager. Shift totals and a cached list of current-shift
 * dumps are reset by shift changes, new dumps and removed dumps.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using System.CodeDom.Compiler;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;


namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// Uses runtime serialization. The three event dictionaries, m_currentShift and the seeded
    /// shift totals are written out. Fields marked NonSerialized (owner, parent model, measures
    /// manager and the dump cache) come back unset after deserialization. SetParentBusinessObject
    /// and SetGenerateMeasuresManager must therefore be called again before any query that reads
    /// them.
    /// </summary>
    [Serializable()]
    public class BusinessModelMovementData : BusinessModelDataBase
    {
        /// <summary>
        /// The shift that the current-shift total methods last saw. When the owner's CurrentShift
        /// no longer matches it, those methods clear the seeded totals.
        /// SubmitRTTotalMovementsForShift also sets it.
        /// </summary>
        private Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.Shift m_currentShift = null;
        /// <summary>
        /// The owning object. Shift, material, allocation, assigned-location and equipment lookups
        /// all go through it. It is not serialized, so it is null after deserialization until
        /// SetParentBusinessObject runs.
        /// </summary>
        [NonSerialized()]
        private BusinessObject m_thisBusinessObject = null;

        /// <summary>
        /// Resolves loading-unit codes to equipment when cycles are built, and runs the model-wide
        /// cycle query in the loaded-but-not-dumped totals.
        /// </summary>
        [NonSerialized()]
        private BusinessModel m_parentBusinessModel = null;
        
        /// <summary>
        /// Maps a measure code to the dumps recorded under that code, each stored under its
        /// EventHashCode. The dictionary object is also the lock for every read and write of dump
        /// data.
        /// </summary>
        private Dictionary<string, EventTimeLookupHashTable> m_dumpMovementsDumpedBy;
        /// <summary>
        /// Maps a measure code to the loads placed on this object under that code. The dictionary
        /// is also its own lock.
        /// </summary>
        private Dictionary<string, EventTimeLookupHashTable> m_loadMovementsLoadedOn;
        /// <summary>
        /// Maps a measure code to MeasureReading events that fix a quantity. A reading between two
        /// dumps overrides the cycle quantity in CalculateCorrectQuantityForCycle.
        /// </summary>
        private Dictionary<string, EventTimeLookupHashTable> m_setCurrentQuantityEvents;
        
        /// <summary>
        /// Converts quantities between measure codes. The derived dump, load and set-quantity
        /// lookups return empty tables while it is null. GetPossibleMeasureCodes and GetDumpEvents
        /// call it directly, so they need it set whenever dumps are stored.
        /// </summary>
        [NonSerialized()]
        private BMGenerateMeasures m_generateMeasures;
        
        /// <summary>
        /// The three dictionaries are created here because the Add methods and the property getters
        /// lock on them, and a lock on a null reference throws.
        /// </summary>
        public BusinessModelMovementData()
            : base()
        {
            m_thisBusinessObject = null;
            m_dumpMovementsDumpedBy = new Dictionary<string, EventTimeLookupHashTable>();
            m_loadMovementsLoadedOn = new Dictionary<string, EventTimeLookupHashTable>();
            m_setCurrentQuantityEvents = new Dictionary<string, EventTimeLookupHashTable>();

            
            
            m_generateMeasures = null;
            m_parentBusinessModel = null;
        }

        /// <summary>
        /// Creates the movement data for a business object.
        /// </summary>
        /// <param name="parentBusinessObject">The business object owning this data.</param>
        /// <param name="parentBusinessModel">The business model the object belongs to.</param>
        public BusinessModelMovementData(BusinessObject parentBusinessObject, 
                                         BusinessModel parentBusinessModel)
            : this()
        {
            m_thisBusinessObject = parentBusinessObject;
            m_parentBusinessModel = parentBusinessModel;
        }
        
        /// <summary>
        /// Reattaches the owner and model, for example after deserialization or after use of the
        /// parameterless constructor. Only the object is asserted to be non-null. A null model only
        /// fails later, when ConstructMovementCycleStructure resolves a loading unit or when a
        /// loaded-but-not-dumped total runs.
        /// </summary>
        public void SetParentBusinessObject(BusinessObject bo, BusinessModel parentBusinessModel)
        {
            MMDebug.Assert(bo != null);
            m_thisBusinessObject = bo;
            m_parentBusinessModel = parentBusinessModel;
        }


        /// <summary>
        /// The getter builds a new SerializableDictionary under the lock and gives each entry a new
        /// EventTimeLookupHashTable built from the stored one, so callers iterate a separate
        /// dictionary. The setter stores the caller's dictionary as the live store without copying
        /// it or taking a lock.
        /// </summary>
        public Lanbedex.Dralelix.Common.SerializableDictionary<string, EventTimeLookupHashTable> DumpMovementsDumpedBy
        {
            get
            {
                Lanbedex.Dralelix.Common.SerializableDictionary<string, EventTimeLookupHashTable> returnValue = new Lanbedex.Dralelix.Common.SerializableDictionary<string, EventTimeLookupHashTable>();
                lock (m_dumpMovementsDumpedBy)
                {
                    foreach (KeyValuePair<string, EventTimeLookupHashTable> xyCore in m_dumpMovementsDumpedBy)
                    {
                        returnValue.Add(xyCore.Key, new EventTimeLookupHashTable(xyCore.Value));
                    }
                }
                return returnValue;
            }
            set
            {
                m_dumpMovementsDumpedBy = value;
            }
        }
        
        /// <summary>
        /// Returns a rebuilt snapshot of the load events, the same way DumpMovementsDumpedBy does.
        /// The setter replaces the live dictionary outright.
        /// </summary>
        public Lanbedex.Dralelix.Common.SerializableDictionary<string, EventTimeLookupHashTable> LoadsLoadedOn
        {
            get
            {
                Lanbedex.Dralelix.Common.SerializableDictionary<string, EventTimeLookupHashTable> returnValue = new Lanbedex.Dralelix.Common.SerializableDictionary<string, EventTimeLookupHashTable>();
                lock (m_loadMovementsLoadedOn)
                {
                    foreach (KeyValuePair<string, EventTimeLookupHashTable> xyCore in m_loadMovementsLoadedOn)
                    {
                        returnValue.Add(xyCore.Key, new EventTimeLookupHashTable(xyCore.Value));
                    }
                }
                return returnValue;
            }
            set
            {
                m_loadMovementsLoadedOn = value;
            }
        }
        
        /// <summary>
        /// Returns a rebuilt snapshot of the set-quantity events. The setter installs the given
        /// dictionary as the live store.
        /// </summary>
        public Lanbedex.Dralelix.Common.SerializableDictionary<string, EventTimeLookupHashTable> SetQuantityEvents
        {
            get
            {
                Lanbedex.Dralelix.Common.SerializableDictionary<string, EventTimeLookupHashTable> returnValue = new Lanbedex.Dralelix.Common.SerializableDictionary<string, EventTimeLookupHashTable>();
                lock (m_setCurrentQuantityEvents)
                {
                    foreach (KeyValuePair<string, EventTimeLookupHashTable> xyCore in m_setCurrentQuantityEvents)
                    {
                        returnValue.Add(xyCore.Key, new EventTimeLookupHashTable(xyCore.Value));
                    }
                }
                return returnValue;
            }
            set
            {
                m_setCurrentQuantityEvents = value;
            }
        }

        /// <summary>
        /// Adds up the Quantity of every load since the last dump before queryTime. For example,
        /// loads of 20 and 35 after the prior dump give 55.
        /// </summary>
        public double GetCurrentLoadMass(DateTime queryTime, string measureCode)
        {
            List<MovementLoaded> currentLoad = null;
            GetCurrentLoad(queryTime, measureCode, out currentLoad);
            // GetCurrentLoad leaves the list empty when no dump exists before queryTime, so an
            // object that has never dumped reports 0.
            if (currentLoad == null || currentLoad.Count == 0)
                return 0.0;
            double loadSum = 0.0;
            foreach (MovementLoaded rlItem in currentLoad)
            {
                loadSum += rlItem.Quantity;
            }
            return loadSum;
        }

        /// <summary>
        /// Merges events from every table of all three dictionaries that fall in the date range
        /// into the caller's processedEvents. Each dictionary is locked on its own, one after
        /// another, so the result is not one snapshot taken across all three.
        /// </summary>
        public override void GetProcessedEvents(ref Dictionary<Int64, Int64> processedEvents,
                                                DateTime startDateTime,
                                                DateTime endDateTime)
        {
            lock (m_dumpMovementsDumpedBy)
            {
                foreach (EventTimeLookupHashTable eventsXY in m_dumpMovementsDumpedBy.Values)
                {
                    eventsXY.AppendToProcessedEventsCollection(ref processedEvents, startDateTime, endDateTime);
                }
            }
            lock (m_loadMovementsLoadedOn)
            {
                foreach (EventTimeLookupHashTable eventsXY in m_loadMovementsLoadedOn.Values)
                {
                    eventsXY.AppendToProcessedEventsCollection(ref processedEvents, startDateTime, endDateTime);
                }
            }
            lock (m_setCurrentQuantityEvents)
            {
                foreach (EventTimeLookupHashTable eventsXY in m_setCurrentQuantityEvents.Values)
                {
                    eventsXY.AppendToProcessedEventsCollection(ref processedEvents, startDateTime, endDateTime);
                }
            }
        }

        public void SetGenerateMeasuresManager(BMGenerateMeasures genMeasures)
        {
            m_generateMeasures = genMeasures;
        }

        /// <summary>
        /// Adds up event counts over all measure codes. An event stored under two codes is counted
        /// twice.
        /// </summary>
        public int CountDumps
        {
            get
            {
                int returnValue = 0; 
                foreach (EventTimeLookupHashTable movements in m_dumpMovementsDumpedBy.Values)
                {                                                            
                    returnValue += movements.Count;
                }
                return returnValue;   
            }
        }

        /// <summary>
        /// Puts the dump events of every measure code into one ArrayList, one table after another,
        /// without sorting them by time.
        /// </summary>
        public ArrayList GetMovementsDumpedArray()
        {
            ArrayList returnValue = new ArrayList();
            foreach (EventTimeLookupHashTable movements in m_dumpMovementsDumpedBy.Values)
            {                
                returnValue.AddRange(movements.Values);
            }
            return returnValue;
        }

        /// <summary>
        /// Files the reading under its own MeasureCode and creates that code's table on first use.
        /// Unlike a dump, a reading does not mark the current-shift dump cache dirty.
        /// </summary>
        public void SetCurrentMovementQuantity(MeasureReading quantity)
        {
            lock (m_setCurrentQuantityEvents)
            {
                EventTimeLookupHashTable eventsForMaterial = null;
                if (m_setCurrentQuantityEvents.ContainsKey(quantity.MeasureCode))
                {
                    eventsForMaterial = m_setCurrentQuantityEvents[quantity.MeasureCode];
                }
                else
                {
                    eventsForMaterial = new EventTimeLookupHashTable();
                    m_setCurrentQuantityEvents.Add(quantity.MeasureCode, eventsForMaterial);
                }
                AddItemToHashTable(eventsForMaterial, quantity.EventHashCode, quantity);
            }
        }

        /// <summary>
        /// Stores the dump and then marks the current-shift dump cache dirty from the earliest dump
        /// added since the last rebuild.
        /// </summary>
        public void AddMovementDumpedByHaulUnit(MovementDumped movement)
        {
            EventTimeLookupHashTable movementsForMaterial = null;
            lock (m_dumpMovementsDumpedBy)
            {
                if (m_dumpMovementsDumpedBy.ContainsKey(movement.MeasureCode))
                {
                    movementsForMaterial = m_dumpMovementsDumpedBy[movement.MeasureCode];
                }
                else
                {
                    movementsForMaterial = new EventTimeLookupHashTable();
                    m_dumpMovementsDumpedBy.Add(movement.MeasureCode, movementsForMaterial);
                }
                AddItemToHashTable(movementsForMaterial, movement.EventHashCode, movement);
                // While the cache is already dirty, the dirty-from time only moves earlier.
                // Example: the cache is clean and a dump at 10:05 arrives, so dirty-from becomes
                // 10:05. A dump at 09:50 then moves it to 09:50, and a later one at 10:20 leaves
                // it there. The next rebuild re-reads from 09:50.
                if (m_currentShiftDumpEventsIsDirty)
                {
                    if (movement.EventDateTime < m_currentShiftDumpEventsDirtyFrom)
                    {
                        m_currentShiftDumpEventsDirtyFrom = movement.EventDateTime;
                    }
                }
                else
                {
                    m_currentShiftDumpEventsDirtyFrom = movement.EventDateTime;
                    m_currentShiftDumpEventsIsDirty = true;
                }
            }
        }

        /// <summary>
        /// Stores a load under its measure code and creates the table if needed. Loads do not touch
        /// the dump cache.
        /// </summary>
        public void AddMovementLoadedOnToHaulUnit(MovementLoaded movement)
        {
            lock (m_loadMovementsLoadedOn)
            {
                EventTimeLookupHashTable movementsForMaterial = null;
                if (m_loadMovementsLoadedOn.ContainsKey(movement.MeasureCode))
                {
                    movementsForMaterial = m_loadMovementsLoadedOn[movement.MeasureCode];
                }
                else
                {
                    movementsForMaterial = new EventTimeLookupHashTable();
                    m_loadMovementsLoadedOn.Add(movement.MeasureCode, movementsForMaterial);
                }
                AddItemToHashTable(movementsForMaterial, movement.EventHashCode, movement);
            }
        }
        
        /// <summary>
        /// Tries all three dictionaries even after a match and returns true if any of them held the
        /// event. The result is not stopped at the first hit.
        /// </summary>
        public override bool RemoveEvent(Int64 eventHashCode)
        {
            bool returnValue = false;
            lock (m_dumpMovementsDumpedBy)
            {
                returnValue = RemoveEventFromDictionary(eventHashCode, m_dumpMovementsDumpedBy);
                if (returnValue)
                {
                    // The incremental cache rebuild only adds events it has not seen. It cannot
                    // drop a removed dump, so a dump removal forces a full clear-and-reload by
                    // resetting dirty-from to MinValue.
                    m_currentShiftDumpEventsDirtyFrom = DateTime.MinValue;
                    m_currentShiftDumpEventsIsDirty = true;
                }
            }
            lock(m_loadMovementsLoadedOn)
            {
                if (RemoveEventFromDictionary(eventHashCode, m_loadMovementsLoadedOn))
                {
                    returnValue = true;
                }
            }
            lock (m_setCurrentQuantityEvents)
            {
                if (RemoveEventFromDictionary(eventHashCode, m_setCurrentQuantityEvents))
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// The caller has only the hash code, not the measure code, so every table is searched. The
        /// loop keeps going after a hit, so an event filed under several codes is removed from each
        /// one.
        /// </summary>
        private bool RemoveEventFromDictionary(Int64 eventHashcode, Dictionary<string, EventTimeLookupHashTable> collection)
        {
            bool returnValue = false;
            foreach (EventTimeLookupHashTable movements in collection.Values)
            {
                if (RemoveItemFromHashTable(movements, eventHashcode))
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Records the event's time before it is deleted. If the hash appears in more than one
        /// place, the last match wins, in the order dumps, loads, quantities. If it is not found,
        /// eventDateTime is left as passed in.
        /// </summary>
        public override bool RemoveEvent(Int64 eventHashCode, ref DateTime eventDateTime)
        {
            lock (m_dumpMovementsDumpedBy)
            {
                foreach (EventTimeLookupHashTable movements in m_dumpMovementsDumpedBy.Values)
                {
                    if (movements.ContainsKey(eventHashCode))
                    {
                        eventDateTime = ((MovementDumped)(movements[eventHashCode])).EventDateTime;
                    }
                }
            }
            lock (m_loadMovementsLoadedOn)
            {
                foreach (EventTimeLookupHashTable movements in m_loadMovementsLoadedOn.Values)
                {
                    if (movements.ContainsKey(eventHashCode))
                    {
                        eventDateTime = ((MovementLoaded)(movements[eventHashCode])).EventDateTime;
                    }
                }
            }
            lock (m_setCurrentQuantityEvents)
            {
                foreach (EventTimeLookupHashTable quantities in m_setCurrentQuantityEvents.Values)
                {
                    if (quantities.ContainsKey(eventHashCode))
                    {
                        eventDateTime = quantities[eventHashCode].EventDateTime;
                    }
                }
            }
            return RemoveEvent(eventHashCode);
        }

        // Loads and quantity events are protected back to the last dump before the start time,
        // so that the cycle in progress at the start time keeps its loads.
        public override Int64 TrimEvents(DateTime previousProtectedShiftEnd, DateTime startDateTime)
        {
            // Starts at startDateTime and moves back to the latest pre-start dump of any measure
            // code whose dump is earlier. Example: start 06:00, last pre-start dumps 05:40 for
            // code A and 05:10 for code B, so protectedTime is 05:10.
            DateTime protectedTime = startDateTime;
            IBusinessEvent dumpEvent = null;
            
            //-- get earliest relevant dump time
            lock (m_dumpMovementsDumpedBy)
            {
                foreach (EventTimeLookupHashTable movements in m_dumpMovementsDumpedBy.Values)
                {
                    dumpEvent = movements.GetPreviousElementByTimestamp(startDateTime);
                    if ((dumpEvent != null) && (dumpEvent.EventDateTime < protectedTime))
                        protectedTime = dumpEvent.EventDateTime;
                }
            }

            Int64 returnValue = 0;
            lock (m_dumpMovementsDumpedBy)
            {
                foreach (EventTimeLookupHashTable movements in m_dumpMovementsDumpedBy.Values)
                {
                    // Dump tables are trimmed against startDateTime itself. Only loads and
                    // quantity readings use the earlier protectedTime.
                    returnValue += movements.TrimEvents(previousProtectedShiftEnd, startDateTime, true);
                }
            }
            lock (m_loadMovementsLoadedOn)
            {
                foreach (EventTimeLookupHashTable movements in m_loadMovementsLoadedOn.Values)
                {
                    returnValue += movements.TrimEvents(previousProtectedShiftEnd, protectedTime, true);
                }
            }
            lock (m_setCurrentQuantityEvents)
            {
                foreach (EventTimeLookupHashTable movements in m_setCurrentQuantityEvents.Values)
                {
                    returnValue += movements.TrimEvents(previousProtectedShiftEnd, protectedTime, true);
                }
            }
            // The result is the sum of the values each table's TrimEvents returned.
            return returnValue;
        }

        [NonSerialized()]
        private Shift m_dumpEventCacheCurrentShift = null;
        /// <summary>
        /// Seeded dump totals per measure code for m_currentShift, covering events up to
        /// m_timeOfLastEventOnServer. This dictionary is also the lock for that time value.
        /// </summary>
        private Dictionary<string, double> m_dumpsForCurrentShift = new Dictionary<string, double>();
        /// <summary>
        /// The cutoff for the seeded dump totals. Local cycles after this instant are added on top
        /// of the cached figure.
        /// </summary>
        private DateTime m_timeOfLastEventOnServer = DateTime.MinValue;
        /// <summary>
        /// Seeded load totals per measure code for the current shift.
        /// GetTotalSummedMaterialMovementLoadedCurrentShift returns these as they are.
        /// </summary>
        private Dictionary<string, double> m_loadsForCurrentShift = new Dictionary<string, double>();

        /// <summary>
        /// Returns the seeded dump total for measureCode plus the cycles computed locally after the
        /// server cutoff. When the shift has changed, both caches are cleared and the whole shift
        /// is summed locally. The result is not written back into the cache, so each call
        /// recomputes the local part.
        /// </summary>
        public double GetTotalSummedMaterialMovementDumpedCurrentShift(string measureCode)
        {
            bool currentShiftChanged = false;
            // A shift change is detected by comparing the owner's CurrentShift with the one stored
            // on the last call.
            if (m_thisBusinessObject.CurrentShift != m_currentShift)
            {
                if (m_currentShift != null)
                {
                    MMTrace.TraceInformation("BSYNC Shift Reset " + m_currentShift.ShiftDescription);
                }
                currentShiftChanged = true;
                m_currentShift = m_thisBusinessObject.CurrentShift;
            }
            DateTime rangeStart = DateTime.MinValue;
            double returnValue = 0.0;
            // When the owner has no current shift, the method returns 0 without clearing either
            // cache.
            if (m_currentShift != null)
            {
                if (currentShiftChanged)
                {
                    lock (m_loadsForCurrentShift)
                    {
                        m_loadsForCurrentShift.Clear();
                    }
                }
                lock (m_dumpsForCurrentShift)
                {
                    if (currentShiftChanged)
                    {
                        // After a shift change there is no seeded total. The sum starts at the
                        // shift start, and the cutoff is set there too, so later calls continue
                        // from that point.
                        m_dumpsForCurrentShift.Clear();
                        rangeStart = m_currentShift.ShiftStartDateTime;
                        m_timeOfLastEventOnServer = rangeStart;
                    }
                    else
                    {
                        if (m_dumpsForCurrentShift.ContainsKey(measureCode))
                        {
                            returnValue = m_dumpsForCurrentShift[measureCode];
                        }
                        // Starting 1 ms past the cutoff keeps the instant already covered by the
                        // seeded total out of the local range. Example: seeded A = 500 at cutoff
                        // 10:00:00.000, and local cycles from 10:00:00.001 report 40, so the
                        // method returns 540.
                        rangeStart = m_timeOfLastEventOnServer.AddMilliseconds(1.0);
                        // The cutoff can be earlier than the shift start, for instance MinValue
                        // after the loads method resets it, so the range is clamped to the shift
                        // start.
                        if (rangeStart < m_currentShift.ShiftStartDateTime)
                        {
                            rangeStart = m_currentShift.ShiftStartDateTime;
                        }
                    }
                }
                // The end is DateTime.MaxValue, so every stored dump after the cutoff counts,
                // including any later than the shift end.
                return returnValue + GetTotalSummedMaterialMovementDumped(measureCode, null, null, null, null, rangeStart, DateTime.MaxValue);
            }
            else
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Returns only the seeded load total for measureCode. Nothing is computed from local load
        /// events. A shift change clears both caches and makes this call return 0.
        /// </summary>
        public double GetTotalSummedMaterialMovementLoadedCurrentShift(string measureCode)
        {
            bool currentShiftChanged = false;
            if (m_thisBusinessObject.CurrentShift != m_currentShift)
            {
                MMTrace.TraceInformation("BSYNC Shift Reset");
                currentShiftChanged = true;
                m_currentShift = m_thisBusinessObject.CurrentShift;
            }
            double returnValue = 0.0;
            if (m_currentShift != null)
            {
                if (currentShiftChanged)
                {
                    lock (m_dumpsForCurrentShift)
                    {
                        m_dumpsForCurrentShift.Clear();
                        // Resetting the cutoff to MinValue here makes the next dumps query clamp
                        // its range to the shift start.
                        m_timeOfLastEventOnServer = DateTime.MinValue;
                    }
                }
                lock (m_loadsForCurrentShift)
                {
                    if (currentShiftChanged)
                    {
                        m_loadsForCurrentShift.Clear();
                    }
                    else
                    {
                        if (m_loadsForCurrentShift.ContainsKey(measureCode))
                        {
                            returnValue = m_loadsForCurrentShift[measureCode];
                        }
                    }
                }                
            }
            else
            {
                returnValue = 0.0;
            }
            return returnValue;
        }
 
        /// <summary>
        /// Same as the material-filtered overload, with a null material list meaning no material
        /// filter.
        /// </summary>
        public double GetTotalSummedMaterialMovementDumped(string measureCode, 
                                                           List<string> locationCodes, 
                                                           List<string> destnCodes,
                                                           List<string> loadingEquipmentCodes,
                                                           DateTime startDateTime,
                                                           DateTime endDateTime)
        {
            return GetTotalSummedMaterialMovementDumped(measureCode, locationCodes, destnCodes, loadingEquipmentCodes, null, startDateTime, endDateTime);
        }

        /// <summary>
        /// Copies each ArrayList into a List&lt;string&gt; and keeps null as "no filter". A
        /// non-string item throws InvalidCastException in the foreach.
        /// </summary>
        public double GetTotalSummedMaterialMovementDumped(string measureCode,
                                                           ArrayList locationCodes,
                                                           ArrayList destnCodes,
                                                           ArrayList loadingEquipmentCodes,
                                                           DateTime startDateTime,
                                                           DateTime endDateTime)
        {
            List<string> destCodes = null;
            if (destnCodes != null)
            {
                destCodes = new List<string>();
                foreach (string item in destnCodes)
                {
                    destCodes.Add(item);
                }
            }
            List<string> locCodes = null;
            if (locationCodes != null)
            {
                locCodes = new List<string>();
                foreach (string item in locationCodes)
                {
                    locCodes.Add(item);
                }
            }
            List<string> lECodes = null;
            if (loadingEquipmentCodes != null)
            {
                lECodes = new List<string>();
                foreach (string item in loadingEquipmentCodes)
                {
                    lECodes.Add(item);
                }
            }
            return GetTotalSummedMaterialMovementDumped(measureCode, locCodes, destCodes, lECodes, startDateTime, endDateTime);
        }

        /// <summary>
        /// Collects cycles for every stored measure code and every code derived from them, one list
        /// after another. A single dump can therefore appear once per code it yields.
        /// </summary>
        public void GetCycles(List<string> locationCodes,
                              List<string> destnCodes,
                              List<string> loadingEquipmentCodes,
                              DateTime startDateTime,
                              DateTime endDateTime,
                              out List<MaterialMovementCycle> cycles)
        {
            cycles = new List<MaterialMovementCycle>();

            List<string> possibleMeasureCodes = new List<string>();
            GetPossibleMeasureCodes(out possibleMeasureCodes);
            List<MaterialMovementCycle> tempCycles = null;

            foreach (string measureCode in possibleMeasureCodes)
            {
                GetCycles(measureCode, locationCodes, destnCodes, loadingEquipmentCodes, startDateTime, endDateTime, out tempCycles);
                cycles.AddRange(tempCycles);
                tempCycles = null;
            }
        }

        /// <summary>
        /// Lists every stored dump measure code together with the codes derived from it, without
        /// duplicates, with derived codes ahead of their source. Example: A derives X and Y, giving
        /// [X, Y, A]. Then B, which derives X, gives [X, Y, A, B].
        /// </summary>
        private void GetPossibleMeasureCodes(out List<string> measureCodes)
        {
            measureCodes = new List<string>();
            List<string> dependentCodes = null;

            lock (m_dumpMovementsDumpedBy)
            {
                foreach (string measureCode in m_dumpMovementsDumpedBy.Keys)
                {
                    // m_generateMeasures must be set here. The call is made once for each stored
                    // measure code.
                    m_generateMeasures.GetDerivedMeasureCodes(measureCode, out dependentCodes);
                    foreach (string code in dependentCodes)
                    {
                        if (!(measureCodes.Contains(code)))
                        {
                            measureCodes.Add(code);
                        }
                    }
                    if (!(measureCodes.Contains(measureCode)))
                    {
                        measureCodes.Add(measureCode);
                    }
                }
            }
        }

        public void GetCycles(string measureCode,
                              List<string> locationCodes,
                              List<string> destnCodes,
                              List<string> loadingEquipmentCodes,
                              DateTime startDateTime,
                              DateTime endDateTime,
                              out List<MaterialMovementCycle> cycles)
        {
            GetCycles(measureCode, locationCodes, destnCodes, loadingEquipmentCodes, null, startDateTime, endDateTime, out cycles);
        }

        public void GetCycles(string measureCode,
                              List<string> locationCodes,
                              List<string> destnCodes,
                              List<string> loadingEquipmentCodes,
                              List<string> materialCodes,
                              DateTime startDateTime,
                              DateTime endDateTime,
                              out List<MaterialMovementCycle> cycles)
        {
            cycles = new List<MaterialMovementCycle>();
            // A null code returns an empty list instead of a null one, so callers can iterate the
            // result directly.
            if (measureCode == null)
            {
                return;
            }
            SortedList<MovementDumped, ArrayList> dumpsAndLoads = null;
            // The steps run in a fixed order: pair dumps with loads, build the cycles, then
            // filter. Loading location, material and quantity only exist once the cycles are
            // built, and the filters test them.
            MatchDumpEventsWithLoads(measureCode, startDateTime, endDateTime, ref dumpsAndLoads);
            ConstructMovementCycleStructure(dumpsAndLoads, out cycles);
            ApplyFiltersToMovementCyclesRecords(locationCodes, destnCodes, loadingEquipmentCodes, materialCodes, ref cycles);
        }


        public double GetTotalSummedMaterialMovementDumped(string measureCode,
                                                           List<string> locationCodes,
                                                           List<string> destnCodes,
                                                           List<string> loadingEquipmentCodes,
                                                           List<string> materialCodes,
                                                           DateTime startDateTime,
                                                           DateTime endDateTime)
        {
            List<MaterialMovementCycle> cycles = null;
            // Adds up ReportedQuantity over the cycles that pass the filters. If the filters
            // remove every cycle, the total is 0.
            GetCycles(measureCode, locationCodes, destnCodes, loadingEquipmentCodes, materialCodes, startDateTime, endDateTime, out cycles);
            double returnValue = 0;
            foreach (MaterialMovementCycle cycle in cycles)
            { 
                returnValue += cycle.ReportedQuantity;
            }
            return returnValue;
        }

        public void GetTotalSummedMaterialMovementDumped(List<string> locationCodes,
                                                         List<string> destnCodes,
                                                         List<string> loadingEquipmentCodes,
                                                         List<string> materialCodes,
                                                         DateTime startDateTime,
                                                         DateTime endDateTime, 
                                                         out Dictionary<string, double> totalMovementsByMeasureCode)
        {
            // The dictionary only holds codes that produced at least one cycle after filtering.
            // Codes with nothing left are absent, not zero.
            totalMovementsByMeasureCode = new Dictionary<string, double>();
            List<MaterialMovementCycle> cycles = null;
            // Cycles are gathered for every possible measure code and grouped by each cycle's own
            // MeasureCode.
            List<string> possibleMeasureCodes = null;
            GetPossibleMeasureCodes(out possibleMeasureCodes);
            cycles = new List<MaterialMovementCycle>();
            foreach (string possibleCode in possibleMeasureCodes)
            {
                List<MaterialMovementCycle> tempCycles = null;
                GetCycles(possibleCode, locationCodes, destnCodes, loadingEquipmentCodes, materialCodes, startDateTime, endDateTime, out tempCycles);
                cycles.AddRange(tempCycles);
            }
            foreach (MaterialMovementCycle cycle in cycles)
            {
                if (!(totalMovementsByMeasureCode.ContainsKey(cycle.MeasureCode)))
                {
                    totalMovementsByMeasureCode.Add(cycle.MeasureCode, 0.0);
                }
                // Adds into the running total for the cycle's own MeasureCode. Example: cycles of
                // A = 30, A = 45 and X = 12 give {A: 75, X: 12}.
                totalMovementsByMeasureCode[cycle.MeasureCode] = totalMovementsByMeasureCode[cycle.MeasureCode] + cycle.ReportedQuantity;
            }            
        }

        /// <summary>
        /// Chooses the reported quantity in this order. A set-quantity reading between the previous
        /// dump and this dump comes first. Next is a positive dump quantity. Last is the sum of the
        /// cycle's load quantities.
        /// </summary>
        private void CalculateCorrectQuantityForCycle(MaterialMovementCycle cycle)
        {
            double quantity = 0.0;
            // The reading window runs from 1 s after the previous dump to this dump. Example:
            // previous dump 09:00:00 and dump 09:20:00 give readings from 09:00:01 to 09:20:00.
            // For the first cycle the previous time is MinValue, so the window reaches back to the
            // start.
            if (GetSetQuantityValue(cycle.MeasureCode, cycle.PreviousDumpTime.AddSeconds(1.0), cycle.DumpTime, out quantity))
            {
                // there was an "edit point" setting the quantity that we can use to override the reading
                cycle.ReportedQuantity = quantity;
                return;
            }
            
            if (cycle.DumpQuantity > 0.0)
            {
                //-- the quantity recorded with the dump event is the best weight to use.
                cycle.ReportedQuantity = cycle.DumpQuantity;
                return;
            }
            
            // With no reading and a dump quantity of 0 or less, the loads are summed. Example:
            // loads of 18, 20 and 22 give 60.
            cycle.ReportedQuantity = 0.0;
            foreach (MaterialMovementCycle.CycleLoads load in cycle.Loads)
            {                                                                           
                cycle.ReportedQuantity = cycle.ReportedQuantity + load.LoadQuantity;
            }
        }

        /// <summary>
        /// Returns false when neither actual nor derived readings fall in the range. Otherwise
        /// quantity is taken from the MeasureValue of the entry the table's indexer returns for
        /// Count - 1.
        /// </summary>
        private bool GetSetQuantityValue(string measureCode, DateTime startTime, DateTime endTime, out double quantity)
        {
            quantity = 0.0;
            EventTimeLookupHashTable eventsInRange = null;
            GetSetQuantityValueEvents(measureCode, startTime, endTime, out eventsInRange);
            if (eventsInRange.Count == 0)
            {
                return false;
            }
            quantity = ((MeasureReading)(eventsInRange[eventsInRange.Count - 1])).MeasureValue;
            return true;
        }

        /// <summary>
        /// Builds one MaterialMovementCycle per dump, in the SortedList's key order. Each cycle's
        /// PreviousDumpTime is the preceding key's time, and MinValue for the first. Loads come
        /// from the paired list, or one load is generated when the list is empty.
        /// </summary>
        private void ConstructMovementCycleStructure(SortedList<MovementDumped, ArrayList> dumpsAndLoads, out List<MaterialMovementCycle> cycleRecords)
        {
            cycleRecords = new List<MaterialMovementCycle>();
            ArrayList movementsLoaded = null;
            MaterialMovementCycle newCycle = null;
            MaterialMovementCycle.CycleLoads newLoad = null;
            IBusinessObjectLocation tempLocation = null;
            DateTime priorDumpEventTime = DateTime.MinValue;
            CodeDescriptionPair material = null;
            
            foreach (MovementDumped dump in dumpsAndLoads.Keys)
            {
                newCycle = new MaterialMovementCycle();
                // The dump's destination code becomes the cycle's dump location, which the
                // destination filter checks later.
                newCycle.DumpLocationCode = dump.DestinationObject.Code;
                newCycle.DumpTime = dump.EventDateTime;
                newCycle.DumpQuantity = dump.Quantity;
                newCycle.PreviousDumpTime = priorDumpEventTime;
                newCycle.MeasureCode = dump.MeasureCode;
                
                movementsLoaded = dumpsAndLoads[dump];
                IBusinessObjectEquipment loadingEquipment = null;
                
                foreach (MovementLoaded loads in movementsLoaded)
                {
                    newLoad = new MaterialMovementCycle.CycleLoads();
                    newLoad.LoadTime = loads.EventDateTime;
                    newLoad.LoadQuantity = loads.Quantity;
                    newLoad.LoadingUnit = loads.LoadingUnitObject.Code;
                    // The loading location is the loading unit's assigned location at the load
                    // time. If the unit resolves but has no assignment, LoadingLocation keeps the
                    // CycleLoads default. If the unit does not resolve, it is set to the empty
                    // string.
                    if (m_parentBusinessModel.GetBusinessObject(loads.LoadingUnitObject.Code, ref loadingEquipment))
                    {
                        if (loadingEquipment.GetAssignedLocation(loads.EventDateTime, ref tempLocation))
                        {                            
                            newLoad.LoadingLocation = tempLocation.Code;
                        }
                    }
                    else
                    {
                        newLoad.LoadingLocation = "";
                    }
                    newCycle.Loads.Add(newLoad);
                }
                
                // Every cycle leaves here with at least one load. SourceLocationCode reads
                // Loads[0], and the load filter keeps only cycles with at least one matching load.
                if (newCycle.Loads.Count == 0)
                {
                    // no load events. generate something.
                    newLoad = new MaterialMovementCycle.CycleLoads();
                    newLoad.LoadTime = dump.EventDateTime;

                    // When the owner is equipment and reports a last cycle load strictly before
                    // the dump (the query is 1 ms earlier), that time replaces the dump time as
                    // the generated load time.
                    DateTime lastCycleLoadTime = DateTime.MaxValue;

                    BusinessObjectEquipment equip = this.m_thisBusinessObject as BusinessObjectEquipment;
                    if (equip != null)
                    {
                        //if this is a haul truck, get the time of last cycle load so that we can use that as the load time
                        if (equip.GetLastCycleLoadTime(dump.EventDateTime.AddMilliseconds(-1.0), out lastCycleLoadTime))
                        {
                            //update the load time
                            newLoad.LoadTime = lastCycleLoadTime;
                        }
                    }

                    // The generated load starts with the dump's quantity and an empty loading
                    // unit. The unit becomes the primary allocation's code only when that
                    // allocation is equipment.
                    newLoad.LoadQuantity = dump.Quantity;
                    newLoad.LoadingUnit = "";
                    IBusinessObject primaryAllocation = null;
                    if (this.m_thisBusinessObject.GetPrimaryAllocation(newLoad.LoadTime, ref primaryAllocation))
                    {                        
                        if (primaryAllocation is BusinessObjectEquipment)
                        {
                            newLoad.LoadingUnit = primaryAllocation.Code;
                        }
                    }
                    newLoad.LoadingLocation = "";
                    IBusinessObjectLocation allocatedLocation = null;
                    // Any assigned location at the load time zeroes the generated quantity. The
                    // location code is used only when it is a BusinessObjectLocation. Without an
                    // assignment the load keeps the dump quantity.
                    if (this.m_thisBusinessObject.GetAssignedLocation(newLoad.LoadTime, ref allocatedLocation))
                    {                        
                        if (allocatedLocation is BusinessObjectLocation)
                        {
                            newLoad.LoadingLocation = allocatedLocation.Code;

                        }
                        newLoad.LoadQuantity = 0.0;
                    }
                    newCycle.Loads.Add(newLoad);
                }
                // The prior dump time advances with every dump.
                priorDumpEventTime = newCycle.DumpTime;
                // The source location is the first load's loading location. For a generated load
                // this is the owner's assigned location code, or the empty string.
                newCycle.SourceLocationCode = newCycle.Loads[0].LoadingLocation;

                // The material is looked up at the dump time. When there is none, the placeholder
                // code "--?--" is used, and a material filter only matches it if the list contains
                // that code.
                material = this.m_thisBusinessObject.GetMaterial(newCycle.DumpTime);
                if (material == null)
                {
                    newCycle.MaterialCode = "--?--";
                }
                else
                {
                    newCycle.MaterialCode = material.Code;
                }
                
                // The quantity is set last, once the previous dump time, dump quantity and loads
                // are all in place.
                CalculateCorrectQuantityForCycle(newCycle);
                cycleRecords.Add(newCycle);
            }
        }

        /// <summary>
        /// This method filters the movement cycles according to the passed filter lists.
        /// </summary>
        /// <param name="filterLocationCodes">The locations filter.</param>
        /// <param name="filterDestinationCodes">The destinations filter.</param>
        /// <param name="filterLoadingEquipmentCodes">The loading equipment filter.</param>
        /// <param name="filterSourceMaterialCodes">The materials filter.</param>
        /// <param name="cycleRecords">The cycles to filter on.</param>
        private void ApplyFiltersToMovementCyclesRecords(List<string> filterLocationCodes, 
                List<string> filterDestinationCodes, 
                List<string> filterLoadingEquipmentCodes,
                List<string> filterSourceMaterialCodes,
                ref List<MaterialMovementCycle> cycleRecords)
        {
            bool sourceLocation = true,
                 destination = true,
                 loadingLocation = true,
                 loadingEquipment = true;
            // Runs from the end so that RemoveAt does not move any entry not yet visited. A null
            // filter list means "no restriction". An empty, non-null list rejects every cycle.
            for (int i = cycleRecords.Count - 1;i >= 0 ; i-- )
            {
                MaterialMovementCycle cycle = cycleRecords[i];
                // sourceLocation is the keep flag. It starts true and is narrowed first by the
                // destination code and then by the material code.
                sourceLocation = true;
                if (filterDestinationCodes != null)
                {
                    sourceLocation = filterDestinationCodes.Contains(cycle.DumpLocationCode);
                }
                if (filterSourceMaterialCodes != null)
                {
                    sourceLocation = sourceLocation && filterSourceMaterialCodes.Contains(cycle.MaterialCode);
                }
                if (sourceLocation)
                {
                    // destination here means "some load matches". It becomes true once any load
                    // passes both the loading-equipment filter and the loading-location filter.
                    destination = false;
                    foreach (MaterialMovementCycle.CycleLoads cLoads in cycle.Loads)
                    {
                        loadingEquipment = true;
                        if(filterLoadingEquipmentCodes != null)
                        {
                            loadingEquipment = filterLoadingEquipmentCodes.Contains(cLoads.LoadingUnit);
                        }
                        loadingLocation = true;
                        if(filterLocationCodes != null)
                        {
                            loadingLocation = filterLocationCodes.Contains(cLoads.LoadingLocation);
                        }
                        // && binds tighter than ||, so a single load must pass both filters.
                        // Example: filters P1 and E2 with loads (E1, P1) and (E2, P1). The second
                        // load matches, so the cycle stays.
                        destination = destination || loadingLocation && loadingEquipment;
                    }
                    sourceLocation = sourceLocation && destination;
                }
                if (!(sourceLocation))
                {
                    cycleRecords.RemoveAt(i);
                }
            }                                                                                                                                            
        }

        private void MatchDumpEventsWithLoads(string measureCode, 
                                              DateTime startDateTime, 
                                              DateTime endDateTime, 
                                              ref SortedList<MovementDumped, ArrayList> dumpsAndLoads)
        {
            try
            {
                dumpsAndLoads = new SortedList<MovementDumped, ArrayList>();
                EventTimeLookupHashTable dumps = null;
                // Dumps are fetched from MinValue instead of startDateTime so the dump just before
                // the range can still be found to open the first load window.
                GetMovementsDumped(measureCode, DateTime.MinValue, endDateTime, out dumps);
                ArrayList items = null;
                dumps.GetElementsWithinTimeRange(startDateTime, endDateTime, ref items);
                // The in-range dumps are sorted so that each load window starts at the end of the
                // previous one.
                items.Sort();
                
                DateTime rangeStart = startDateTime;
                // AddMilliseconds(-1) on MinValue would throw ArgumentOutOfRangeException, hence
                // the guard. Backing off 1 ms keeps a dump stamped exactly at startDateTime from
                // being picked as its own predecessor.
                if (rangeStart > DateTime.MinValue)
                {
                    rangeStart = rangeStart.AddMilliseconds(-1.0);
                }
                
                IBusinessEvent previousDump = dumps.GetPreviousElementByTimestamp(rangeStart);
                DateTime loadRangeStartDateTime = DateTime.MinValue;
                // With no earlier dump, the first window opens at MinValue and takes every load up
                // to the first dump.
                if (previousDump != null)
                {
                    loadRangeStartDateTime = previousDump.EventDateTime;
                }  
                
                EventTimeLookupHashTable loadsLoaded = null;
                GetMovementsLoaded(measureCode, 
                                   DateTime.MinValue,
                                   endDateTime, 
                                   out loadsLoaded);
                
                DateTime loadRangeEndDateTime = DateTime.MinValue;
                ArrayList loadsLoadedForDump = null;
                // Each dump gets the loads from the previous dump time up to its own time.
                // Example: prior dump 08:50, dumps at 09:10 and 09:30, loads at 08:55, 09:05 and
                // 09:20. The 09:10 dump gets 08:55 and 09:05, and the 09:30 dump gets 09:20.
                foreach (MovementDumped md in items)
                {
                    if (md.MeasureCode == measureCode)
                    {
                        loadRangeEndDateTime = md.EventDateTime;
                        loadsLoadedForDump = new ArrayList();
                        loadsLoaded.GetElementsWithinTimeRange(loadRangeStartDateTime, loadRangeEndDateTime, ref loadsLoadedForDump);
                        loadsLoadedForDump.Sort();
                        // Walks backwards so RemoveAt can take out loads filed under another
                        // measure code without skipping any.
                        for (int i = loadsLoadedForDump.Count - 1; i >= 0; i-- )
                        {
                            if (((MovementLoaded)loadsLoadedForDump[i]).MeasureCode != measureCode)
                                loadsLoadedForDump.RemoveAt(i);
                        }
                        // SortedList.Add throws ArgumentException when two dumps compare equal
                        // under MovementDumped's ordering. The catch below logs that and rethrows
                        // it.
                        dumpsAndLoads.Add(md, loadsLoadedForDump);
                        loadRangeStartDateTime = loadRangeEndDateTime;
                    }
                }
            }
            catch (Exception e)
            {
                // The error is traced and then rethrown, so callers of GetCycles still see the
                // failure.
                MMTrace.TraceError("Error in BusinessModelMovementData.MatchDumpEventsWithLoads: " + e.ToString());
                throw e;
            }
        }

        private void GetMovementsDumped(string measureCode,
                                        DateTime startDateTime,
                                        DateTime endDateTime,
                                        out EventTimeLookupHashTable movements)
        {
            lock (m_dumpMovementsDumpedBy)
            {
                EventTimeLookupHashTable actuals = null;
                // Both helpers read m_dumpMovementsDumpedBy without locking it themselves. They
                // rely on the lock taken just above.
                GetActualMovementsDumped(measureCode, startDateTime, endDateTime, out actuals);
                EventTimeLookupHashTable derivedMvmts = null;
                GetDerivedMovementsDumped(measureCode, startDateTime, endDateTime, out derivedMvmts);
                // When both tables have entries, an actual entry that shares a hash code with a
                // derived one is replaced in the result by a copy holding both quantities, so the
                // stored event keeps its own quantity.
                if (actuals.Count == 0)
                {
                    // When only one side has entries, that table is returned unchanged, with no
                    // merge pass.
                    movements = derivedMvmts;
                }
                else if (derivedMvmts.Count == 0)
                {
                    movements = actuals;
                }
                else
                {
                    MovementDumped currentMovement = null;
                    movements = actuals;
                    foreach (MovementDumped movementDerived in derivedMvmts.Values)
                    {
                        if (movements.ContainsKey(movementDerived.EventHashCode))
                        {
                            currentMovement = ((MovementDumped)movements[movementDerived.EventHashCode]);
                            // Example: actual dump 7 for A holds 30, and dump 7 derived into A
                            // from code B holds 12, so the result holds a copy with 42.
                            movements[movementDerived.EventHashCode] = new MovementDumped(currentMovement.EventHashCode, currentMovement.EventDateTime, currentMovement.IsLocallyGeneratedEvent, currentMovement.IsEditedEvent, currentMovement.HaulingUnitObject.Code, currentMovement.DestinationObject.Code, currentMovement.MeasureCode, currentMovement.Quantity + movementDerived.Quantity, currentMovement.EditTimeStamp, currentMovement.SubmittingClient);
                        }
                        else
                        {
                            // A derived dump with no actual counterpart is added to the result as
                            // it is.
                            movements.Add(movementDerived.EventHashCode, movementDerived);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the stored dumps for the code that fall in the range into a new table. An unknown
        /// code gives an empty table.
        /// </summary>
        private void GetActualMovementsDumped(string measureCode,
                                              DateTime startDateTime,
                                              DateTime endDateTime,
                                              out EventTimeLookupHashTable movements)
        {
            movements = new EventTimeLookupHashTable();
            if (m_dumpMovementsDumpedBy.ContainsKey(measureCode))
            {
                EventTimeLookupHashTable movementsForMaterial = m_dumpMovementsDumpedBy[measureCode];
                movementsForMaterial.GetElementsWithinTimeRange(startDateTime,
                                                                endDateTime,
                                                                ref movements);
            }
        }

        /// <summary>
        /// Converts dumps stored under each source code relevant to measureCode into measureCode
        /// quantities. The copies keep the source's hash code and time.
        /// </summary>
        private void GetDerivedMovementsDumped(string measureCode,
                                               DateTime startDateTime,
                                               DateTime endDateTime,
                                               out EventTimeLookupHashTable movements)
        {
            movements = new EventTimeLookupHashTable();
            if (m_generateMeasures == null)
            {
                return;
            }
            List<string> relevantCodes = null;
            m_generateMeasures.GetRelevantSourceMeasureCodes(measureCode, out relevantCodes);
            EventTimeLookupHashTable movementsForMaterial = null;
            double derivedQuantity = 0.0;
            MovementDumped derivedMovementDumped = null;
            foreach (string code in relevantCodes)
            {
                GetActualMovementsDumped(code, startDateTime, endDateTime, out movementsForMaterial);
                foreach (MovementDumped movementDumped in movementsForMaterial.Values)
                {
                    // A source dump is included only when CalculateGeneratedMeasure returns true
                    // for it. Otherwise it adds nothing to the derived table.
                    if (this.m_generateMeasures.CalculateGeneratedMeasure(movementDumped.EventDateTime,
                                                                          this.m_thisBusinessObject,
                                                                          code,
                                                                          movementDumped.Quantity,
                                                                          measureCode,
                                                                          out derivedQuantity))
                    {
                        derivedMovementDumped = new MovementDumped(movementDumped.EventHashCode,
                                                                   movementDumped.EventDateTime,
                                                                   movementDumped.IsLocallyGeneratedEvent,
                                                                   movementDumped.IsEditedEvent,
                                                                   movementDumped.HaulingUnitObject.Code,
                                                                   movementDumped.DestinationObject.Code,
                                                                   measureCode,
                                                                   derivedQuantity,
                                                                   movementDumped.EditTimeStamp,
                                                                   movementDumped.SubmittingClient);
                        // The same event can come from several source codes, and their derived
                        // quantities are added. Example: event 7 gives 10 from B and 5 from C, so
                        // the derived total is 15. Only the new copy is changed here.
                        if (movements.ContainsKey(movementDumped.EventHashCode))
                        {
                            ((MovementDumped)movements[movementDumped.EventHashCode]).Quantity += derivedMovementDumped.Quantity;
                        }
                        else
                        {
                            movements.Add(movementDumped.EventHashCode, derivedMovementDumped);
                        }
                    }
                }
            }
        }


        
        /// <summary>
        /// Copies the stored readings for the code that fall in the range into a new table, or
        /// returns an empty table for an unknown code.
        /// </summary>
        private void GetActualSetQuantityValues(string measureCode,
                                                DateTime startDateTime,
                                                DateTime endDateTime,
                                                out EventTimeLookupHashTable quantities)
        {
            quantities = new EventTimeLookupHashTable();
            if (m_setCurrentQuantityEvents.ContainsKey(measureCode))
            {
                EventTimeLookupHashTable movementsForMaterial = m_setCurrentQuantityEvents[measureCode];
                movementsForMaterial.GetElementsWithinTimeRange(startDateTime,
                                                                endDateTime,
                                                                ref quantities);
            }
        }

        /// <summary>
        /// Works like GetDerivedMovementsDumped, but for readings. It calls
        /// GetSetQuantityValueEvents for each source code, so a source code's own derived readings
        /// are included too.
        /// </summary>
        private void GetDerivedSetQuantityValues(string measureCode,
                                                 DateTime startDateTime,
                                                 DateTime endDateTime,
                                                 out EventTimeLookupHashTable quantities)
        {
            quantities = new EventTimeLookupHashTable();
            if (m_generateMeasures == null)
            {
                return;
            }
            List<string> relevantCodes = null;
            m_generateMeasures.GetRelevantSourceMeasureCodes(measureCode, out relevantCodes);
            EventTimeLookupHashTable quantitiesForMaterial = null;
            double derivedQuantity = 0.0;
            MeasureReading derivedMeasureReading = null;
            foreach (string code in relevantCodes)
            {
                // This nested call takes the readings lock again from the same thread. Monitor
                // locks are re-entrant, so it does not block.
                GetSetQuantityValueEvents(code, startDateTime, endDateTime, out quantitiesForMaterial);
                foreach (MeasureReading measureReading in quantitiesForMaterial.Values)
                {
                    if (this.m_generateMeasures.CalculateGeneratedMeasure(measureReading.EventDateTime,
                                                                          this.m_thisBusinessObject,
                                                                          code,
                                                                          measureReading.MeasureValue,
                                                                          measureCode,
                                                                          out derivedQuantity))
                    {
                        derivedMeasureReading = new MeasureReading(measureReading.EventHashCode,
                                                                   measureReading.EventDateTime,
                                                                   measureReading.IsLocallyGeneratedEvent,
                                                                   measureCode,
                                                                   derivedQuantity,
                                                                   measureReading.IsEditedEvent,
                                                                   measureReading.EditTimeStamp,
                                                                   measureReading.SubmittingClient);
                        // Readings with the same hash from several source codes add their
                        // converted values. Only the new copy is changed.
                        if (quantities.ContainsKey(measureReading.EventHashCode))
                        {
                            ((MeasureReading)quantities[measureReading.EventHashCode]).MeasureValue += derivedMeasureReading.MeasureValue;
                        }
                        else
                        {
                            quantities.Add(measureReading.EventHashCode, derivedMeasureReading);
                        }
                    }
                }
            }
        }

        private void GetSetQuantityValueEvents(string measureCode,
                                               DateTime startDateTime,
                                               DateTime endDateTime, 
                                               out EventTimeLookupHashTable quantityEvents)
        {
            quantityEvents = null;
            // The lock covers both the actual and the derived lookups, so both read the same state
            // of the readings dictionary.
            lock (m_setCurrentQuantityEvents)
            {
                EventTimeLookupHashTable actuals = null;
                GetActualSetQuantityValues(measureCode, startDateTime, endDateTime, out actuals);
                
                EventTimeLookupHashTable derivedMvmts = null;
                GetDerivedSetQuantityValues(measureCode, startDateTime, endDateTime, out derivedMvmts);
                
                if (actuals.Count == 0)
                {
                    quantityEvents = derivedMvmts;
                }
                else if (derivedMvmts.Count == 0)
                {
                    quantityEvents = actuals;
                }
                else
                {
                    MeasureReading currentQuantity = null;
                    quantityEvents = actuals;
                    foreach (MeasureReading quantityDerived in derivedMvmts.Values)
                    {
                        if (quantityEvents.ContainsKey(quantityDerived.EventHashCode))
                        {
                            currentQuantity = ((MeasureReading)quantityEvents[quantityDerived.EventHashCode]);
                            // A matching actual reading is replaced by a new MeasureReading
                            // holding the summed value. The stored reading keeps its own value.
                            quantityEvents[quantityDerived.EventHashCode] = new MeasureReading(currentQuantity.EventHashCode, currentQuantity.EventDateTime, currentQuantity.IsLocallyGeneratedEvent, currentQuantity.MeasureCode, currentQuantity.MeasureValue + quantityDerived.MeasureValue, currentQuantity.IsEditedEvent, currentQuantity.EditTimeStamp, currentQuantity.SubmittingClient);
                        }
                        else
                        {
                            // A derived reading with no actual counterpart is added as it is.
                            quantityEvents.Add(quantityDerived.EventHashCode, quantityDerived);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The cached dump events for the current shift. They are handed out by reference, so
        /// callers see later rebuilds in the same list.
        /// </summary>
        [NonSerialized]
        private List<MovementDumped> m_dumpEventsForCurrentShift = new List<MovementDumped>();
        /// <summary>
        /// Starts true so that the first call builds the cache. Adding or removing a dump and a
        /// shift change set it again.
        /// </summary>
        [NonSerialized]
        private bool m_currentShiftDumpEventsIsDirty = true;
        /// <summary>
        /// The earliest time the next rebuild has to re-read from. MinValue means clear the cache
        /// and reload from the shift start.
        /// </summary>
        [NonSerialized]
        private DateTime m_currentShiftDumpEventsDirtyFrom = DateTime.MinValue;
        /// <summary>
        /// Guards the cache list. Readers share it, and a rebuild takes it exclusively.
        /// </summary>
        [NonSerialized]
        private ReaderWriterLock m_dumpsForCurrentShiftLock = new ReaderWriterLock();

        /// <summary>
        /// When the cache is clean, returns the cached list under the reader lock. When it is
        /// dirty, takes the writer lock, reloads from dirty-from or the shift start, and returns
        /// the whole cache. If a lock is not acquired within 60 s, the timeout exception is
        /// swallowed and dumpEvents stays null, so callers must handle null.
        /// </summary>
        public void GetDumpEventsForCurrentShift(Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.Shift currentShift, out List<MovementDumped> dumpEvents)
        {
            dumpEvents = null;

            // A formatter-deserialized instance skips constructors and field initializers. The
            // lock and the list can therefore be null and are recreated here.
            if (m_dumpsForCurrentShiftLock == null)
            {
                m_dumpsForCurrentShiftLock = new ReaderWriterLock();
            }

            if (this.m_dumpEventsForCurrentShift == null)
            {
                this.m_dumpEventsForCurrentShift = new List<MovementDumped>();
            }

            bool refreshCache = false;

            try
            {
                if (this.m_currentShiftDumpEventsIsDirty)
                {
                    refreshCache = true;
                }
                else
                {
                    // Read lock cache;                    
                    m_dumpsForCurrentShiftLock.AcquireReaderLock(60000);
                    // The shared list itself is returned, not a copy.
                    dumpEvents = this.m_dumpEventsForCurrentShift;
                    m_dumpsForCurrentShiftLock.ReleaseReaderLock();

                }
            }
            catch (ApplicationException)     // This is the timeout on failing to get the lock.
            {
            }
            catch (Exception)
            {

            }

            if (refreshCache)
            {
                try
                {
                    // Write lock cache
                    m_dumpsForCurrentShiftLock.AcquireWriterLock(60000);

                    // Rebuild cache.
                    bool rebuildFailed = false;
                    try
                    {
                        // Do a complete rebuild when no incremental start is known.
                        if (this.m_currentShiftDumpEventsDirtyFrom == DateTime.MinValue)
                        {
                            // A full rebuild empties the list. An incremental one keeps it and
                            // adds only newer events.
                            this.m_dumpEventsForCurrentShift.Clear();
                        }

                        // With no shift, dumpEvents stays null, and the cache is still marked
                        // clean afterwards unless an exception occurred.
                        if (currentShift != null)
                        {
                            DateTime startTime = currentShift.ShiftStartDateTime;
                            // An incremental rebuild reads from dirty-from up to the shift end. A
                            // full one reads from the shift start.
                            if (this.m_currentShiftDumpEventsDirtyFrom != DateTime.MinValue)
                            {
                                startTime = this.m_currentShiftDumpEventsDirtyFrom;
                            }

                            // The events fetched in this pass are merged into the cache, and the
                            // whole cache is returned.
                            GetDumpEvents(startTime, currentShift.ShiftEndDateTime, out dumpEvents);

                            foreach (MovementDumped md in dumpEvents)
                            {
                                // Only events the list does not already contain are added, so
                                // re-reading an overlapping range adds no duplicates by Equals.
                                if (!(this.m_dumpEventsForCurrentShift.Contains(md)))
                                {
                                    this.m_dumpEventsForCurrentShift.Add(md);
                                }
                            }
                            dumpEvents = this.m_dumpEventsForCurrentShift;
                        }
                    }
                    catch(Exception e)
                    {
                        MMTrace.TraceError("Error in BusinessModelMovementData.GetDumpEventsForCurrentShift: " + e.ToString());
                        // A failed rebuild keeps the dirty flag set so the next call tries again.
                        // The inner catch ensures the writer lock is still released below.
                        rebuildFailed = true;
                    }

                    MMTrace.TraceInformation("Dump cache rebuilt");
                    // The flag stays set when the rebuild threw, so the next call rebuilds again.
                    m_currentShiftDumpEventsIsDirty = rebuildFailed; // Next time we go in, will find all available data.

                    this.m_dumpsForCurrentShiftLock.ReleaseWriterLock();
                }
                catch (ApplicationException)     // This is the timeout on failing to get the lock.
                {
                    
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// DirtyFrom is reset here, so the next rebuild clears the cache and reloads from the new
        /// shift's start.
        /// </summary>
        public void NotifyCurrentShiftChanged()
        {
            // Called when the shift changes, so the next cache rebuild clears the old shift's
            // dumps.
            this.m_currentShiftDumpEventsDirtyFrom = DateTime.MinValue;
            this.m_currentShiftDumpEventsIsDirty = true;
        }


        /// <summary>
        /// Lists the stored dumps of every measure code in the range. For each dump, the derived
        /// copies for each code the manager yields come first, followed by the dump itself.
        /// Example: dump A = 100 deriving X = 40 gives X 40, then A 100. m_generateMeasures must be
        /// set.
        /// </summary>
        public void GetDumpEvents(DateTime startTime, DateTime endTime, out List<MovementDumped> dumpEvents)
        {
            dumpEvents = new List<MovementDumped>();
            lock (m_dumpMovementsDumpedBy)
            {
                ArrayList items = null;
                MovementDumped mdItem = null;
                List<string> codes = null;
                double derivedQuantity = 0.0;
                MovementDumped derivedMovementDumped = null;

                foreach (EventTimeLookupHashTable movements in m_dumpMovementsDumpedBy.Values)
                {
                    items = new ArrayList();
                    movements.GetElementsWithinTimeRange(startTime, endTime, ref items);
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i] is MovementDumped)
                        {
                            mdItem = items[i] as MovementDumped;
                            this.m_generateMeasures.GetDerivedMeasureCodes(mdItem.MeasureCode, out codes);
                            foreach (string code in codes)
                            {
                                // A derived copy is added only when the conversion succeeds. It
                                // keeps the source dump's hash code and time.
                                if (this.m_generateMeasures.CalculateGeneratedMeasure(mdItem.EventDateTime,
                                                                                      this.m_thisBusinessObject,
                                                                                      mdItem.MeasureCode,
                                                                                      mdItem.Quantity,
                                                                                      code,
                                                                                      out derivedQuantity))
                                {
                                    derivedMovementDumped = new MovementDumped(mdItem.EventHashCode,
                                                                               mdItem.EventDateTime,
                                                                               mdItem.IsLocallyGeneratedEvent,
                                                                               mdItem.IsEditedEvent,
                                                                               mdItem.HaulUnit.Code,
                                                                               mdItem.DestinationObject.Code,
                                                                               code,
                                                                               derivedQuantity,
                                                                               mdItem.EditTimeStamp,
                                                                               mdItem.SubmittingClient);
                                    dumpEvents.Add(derivedMovementDumped);
                                }
                            }

                            dumpEvents.Add(items[i] as MovementDumped); 
                        }
                    }
                }
            }                                               
        }

        /// <summary>
        /// Collects the dumps made by each piece of equipment allocated to this object, each
        /// restricted to that allocation's own start and end. Allocations to anything other than
        /// BusinessObjectEquipment are skipped.
        /// </summary>
        public void GetDumpsLoadedByMe(DateTime startTime, 
                                       DateTime endTime,
                                       out List<MovementDumped> loadedDumpEvents)
        {
            loadedDumpEvents = new List<MovementDumped>();
            try
            {
                List<AllocationElement> allocations = null;
                m_thisBusinessObject.GetAllocationsToMe(startTime, endTime, out allocations);
                BusinessObjectEquipment tempEquipment = null;
                List<MovementDumped> tempMovements = null;
                foreach (AllocationElement alloc in allocations)
                {
                    if (alloc.AllocatedObject is BusinessObjectEquipment)
                    {
                        tempEquipment = alloc.AllocatedObject as BusinessObjectEquipment;
                        // AddSeconds(0.0) leaves the allocation end time unchanged.
                        tempEquipment.GetMovementsDumped(alloc.StartDateTime, alloc.EndDateTime.AddSeconds(0.0), out tempMovements);
                        loadedDumpEvents.AddRange(tempMovements);
                    }
                }
            }
            catch (Exception e)
            {
                // The error is traced and asserted, not rethrown. The caller gets whatever dumps
                // were collected before the failure.
                string message = String.Format("BusinessModelMovementData.GetDumpsLoadedByMe(): error getting dumps loaded by me. {0}: {1}", e.GetType(), e.ToString());
                MMTrace.TraceError(message, TraceCategory.Application);
                MMDebug.Assert(false, message);
            }
        }

        /// <summary>
        /// Returns the latest dump time before queryTime over all measure codes, or MinValue when
        /// none exists. Example: A's last is 09:10 and B's is 09:25, so the result is 09:25.
        /// </summary>
        public DateTime GetPriorDumpEventTime(DateTime queryTime)
        {
            lock (m_dumpMovementsDumpedBy)
            {
                DateTime returnResult = DateTime.MinValue;
                MovementDumped movement = null;

                foreach (EventTimeLookupHashTable movements in m_dumpMovementsDumpedBy.Values)
                {                    
                    movement = (MovementDumped)(movements.GetPreviousElementByTimestamp(queryTime));
                    if ((movement != null) && (movement.EventDateTime > returnResult))
                    {
                        returnResult = movement.EventDateTime;
                    }
                }
                return returnResult;
            }
        }

        /// <summary>
        /// Gets prior dump event closest to the query time
        /// </summary>        
        public MovementDumped GetLastDumpEvent(DateTime queryTime)
        {
            MovementDumped result = null;
            DateTime latestTimestamp = DateTime.MinValue;
            MovementDumped mdTemp = null;

            foreach (EventTimeLookupHashTable movements in this.m_dumpMovementsDumpedBy.Values)
            {
                result = (MovementDumped)(movements.GetPreviousElementByTimestamp(queryTime));
                if ((result != null) && (result.EventDateTime > latestTimestamp))
                {
                    latestTimestamp = result.EventDateTime;
                    mdTemp = result;
                }
            }
            return mdTemp;
        }

        /// <summary>
        /// Adds up the Quantity of dumps made by allocated equipment whose MeasureCode equals
        /// measureCode. Dumps under other codes are skipped, not converted.
        /// </summary>
        public double GetTotalQuantityOfDumpsLoadedByMe(string measureCode,
                                                        DateTime startDateTime,
                                                        DateTime endDateTime,
                                                        bool filterMovementsHauled)
        {
            List<MovementDumped> dumpsLoadedByMe = null;
            GetDumpsLoadedByMe(startDateTime, endDateTime, out dumpsLoadedByMe);
            double returnValue = 0.0;
            foreach (MovementDumped md in dumpsLoadedByMe)
            {
                if (md.MeasureCode == measureCode)
                {
                    returnValue += md.Quantity;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Asks the parent model for cycles in the range with this object's code as the only entry
        /// in the last code list. It then sums the cycles whose hauling unit is not this object,
        /// leaving out cycles this object hauled itself.
        /// </summary>
        public double GetTotalQuantityOfDumpsLoadedButNotDumpedByMe(string measureCode,
                                                                    ArrayList locationCodes,
                                                                    ArrayList destnCodes,
                                                                    DateTime startDateTime,
                                                                    DateTime endDateTime)
        {
            List<string> locCodes = null;
            List<string> destCodes = null;
            if (locationCodes != null)
            {                
                locCodes = new List<string>();
                foreach (string item in locationCodes)
                {
                    locCodes.Add(item);
                }
            }
            if (destnCodes != null)
            {                
                destCodes = new List<string>();
                foreach (string item in destnCodes)
                {
                    destCodes.Add(item);
                }
            }
            List<string> codes = new List<string>();
            codes.Add(this.m_thisBusinessObject.Code);
            List<MaterialMovementCycle> cycles = null;
            this.m_parentBusinessModel.GetMaterialMovementsCycles(startDateTime, 
                                                                    endDateTime, 
                                                                    measureCode, 
                                                                    locCodes,
                                                                    destCodes, 
                                                                    codes, 
                                                                    out cycles);
            double returnvalue = 0.0;
            foreach (MaterialMovementCycle mmc in cycles)
            {
                if (mmc.HaulingUnitCode != this.m_thisBusinessObject.Code)
                {
                    returnvalue += mmc.ReportedQuantity;
                }
            }
            return returnvalue;
        }

        /// <summary>
        /// Same selection as the summing overload, with totals grouped by each cycle's MeasureCode.
        /// Codes with no qualifying cycle are absent from the dictionary.
        /// </summary>
        public void GetTotalQuantityOfDumpsLoadedButNotDumpedByMe(string measureCode,
                                                                    ArrayList locationCodes,
                                                                    ArrayList destnCodes,
                                                                    DateTime startDateTime,
                                                                    DateTime endDateTime,
                                                                    out Dictionary<string, double> totalValuesByMeasureCode)
        {
            totalValuesByMeasureCode = new Dictionary<string,double>();
            List<string> locCodes = null;
            List<string> destCodes = null;
            if (locationCodes != null)
            {                
                locCodes = new List<string>();
                foreach (string item in locationCodes)
                {
                    locCodes.Add(item);
                }
            }
            if (destnCodes != null)
            {                
                destCodes = new List<string>();
                foreach (string item in destnCodes)
                {
                    destCodes.Add(item);
                }
            }
            List<string> codes = new List<string>();
            codes.Add(this.m_thisBusinessObject.Code);
            List<MaterialMovementCycle> cycles = null;
            this.m_parentBusinessModel.GetMaterialMovementsCycles(startDateTime, 
                                                                    endDateTime,
                                                                    measureCode, 
                                                                    locCodes,
                                                                    destCodes, 
                                                                    codes, 
                                                                    out cycles);
            foreach (MaterialMovementCycle mmc in cycles)
            {
                if (mmc.HaulingUnitCode != this.m_thisBusinessObject.Code)
                {
                    if (!(totalValuesByMeasureCode.ContainsKey(mmc.MeasureCode)))
                    {
                        totalValuesByMeasureCode.Add(mmc.MeasureCode, 0.0);
                    }
                    totalValuesByMeasureCode[mmc.MeasureCode] = totalValuesByMeasureCode[mmc.MeasureCode] + mmc.ReportedQuantity;
                }
            }
        }

        /// <summary>
        /// Merges actual loads with derived ones. Unlike the dump merge, a matching actual entry
        /// has the derived quantity added to its own Quantity instead of being replaced by a copy.
        /// </summary>
        private void GetMovementsLoaded(string measureCode,
                                        DateTime startDateTime,
                                        DateTime endDateTime,
                                        out EventTimeLookupHashTable movements)
        {
            EventTimeLookupHashTable actuals = null;
            GetActualMovementsLoaded(measureCode, startDateTime, endDateTime, out actuals);

            EventTimeLookupHashTable derivedMvmts = null;
            GetDerivedMovementsLoaded(measureCode, startDateTime, endDateTime, out derivedMvmts);

            if (actuals.Count == 0)
            {
                movements = derivedMvmts;
                return;
            }
            // When only one side has entries, that table is returned as it is.
            if (derivedMvmts.Count == 0)
            {
                movements = actuals;
                return;
            }
            MovementLoaded currentMovement = null;
            movements = actuals;
            foreach (MovementLoaded movementDerived in derivedMvmts.Values)
            {
                if (movements.ContainsKey(movementDerived.EventHashCode))
                {
                    currentMovement = ((MovementLoaded)movements[movementDerived.EventHashCode]);
                    currentMovement.Quantity += movementDerived.Quantity;
                }
                else
                {
                    movements.Add(movementDerived.EventHashCode, movementDerived);
                }
            }
        }

        /// <summary>
        /// Takes the loads lock itself, unlike GetActualMovementsDumped, which relies on its
        /// caller's lock.
        /// </summary>
        private void GetActualMovementsLoaded(string measureCode,
                                              DateTime startDateTime,
                                              DateTime endDateTime,
                                              out EventTimeLookupHashTable movements)
        {
            lock (m_loadMovementsLoadedOn)
            {
                movements = new EventTimeLookupHashTable();
                if (m_loadMovementsLoadedOn.ContainsKey(measureCode))
                {
                    EventTimeLookupHashTable movementsForMaterial = m_loadMovementsLoadedOn[measureCode];
                    movementsForMaterial.GetElementsWithinTimeRange(startDateTime,
                                                                    endDateTime,
                                                                    ref movements);
                }
            }
        }

        private void GetDerivedMovementsLoaded(string measureCode,
                                               DateTime startDateTime,
                                               DateTime endDateTime,
                                               out EventTimeLookupHashTable movements)
        {
            movements = new EventTimeLookupHashTable();
            
        }

        /// <summary>
        /// Returns the loads from the latest dump before queryTime up to queryTime. Dumps include
        /// derived ones, so a derived dump under measureCode also ends the previous load cycle.
        /// </summary>
        public void GetCurrentLoad(DateTime queryTime,string measureCode, out List<MovementLoaded> loads)
        {
            loads = new List<MovementLoaded>();
            EventTimeLookupHashTable dumps = null;
            GetMovementsDumped(measureCode, DateTime.MinValue, queryTime, out dumps);
            // Without a prior dump the list stays empty, even if loads exist.
            MovementDumped priorDump = (MovementDumped)dumps.GetPreviousElementByTimestamp(queryTime);
            if (priorDump != null)
            {
                // we only care about loads after the prior dump
                DateTime startOfLoadSearch = priorDump.EventDateTime;
                EventTimeLookupHashTable loadedMovements = null;
                // Actual and derived loads after the prior dump are queried here.
                GetMovementsLoaded(measureCode, startOfLoadSearch, queryTime, out loadedMovements);
                foreach (MovementLoaded m in loadedMovements.Values)
                {
                    loads.Add(m);
                }
            }                        
        }

        /// <summary>
        /// Returns the stored dumps of every measure code in the range, without adding derived
        /// copies as GetDumpEvents does.
        /// </summary>
        public void GetAllMovementsDumpedForThisShift(DateTime startTime, DateTime endTime, out List<MovementDumped> movementsDumped)
        {
            movementsDumped = new List<MovementDumped>();
            lock (m_dumpMovementsDumpedBy)
            {
                List<IBusinessEvent> items = null;
                foreach (EventTimeLookupHashTable movements in m_dumpMovementsDumpedBy.Values)
                {
                    movements.GetElementsWithinTimeRange(startTime, endTime, out items);
                    foreach (IBusinessEvent item in items)
                    {
                        movementsDumped.Add(item as MovementDumped);
                    }
                }
            }        
        }

        /// <summary>
        /// Seeds the current-shift totals from outside values. Later total queries use these
        /// figures as long as the owner's CurrentShift still matches the given shift, and clear
        /// them once it differs.
        /// </summary>
        public void SubmitRTTotalMovementsForShift(Shift shift,
                                                   Dictionary<string, double> dumpsForCurrentShift,
                                                   DateTime timeOfLastEventOnServer,
                                                   Dictionary<string, double> loadsForCurrentShift)
        {
            m_currentShift = shift;
            // The entries are copied into the existing dictionaries instead of replacing them, so
            // the objects used as locks stay the same.
            lock (m_dumpsForCurrentShift)
            {
                m_dumpsForCurrentShift.Clear();
                foreach (KeyValuePair<string, double> kvp in dumpsForCurrentShift)
                {
                    m_dumpsForCurrentShift.Add(kvp.Key, kvp.Value);
                }
                // The cutoff is set under the dump lock, together with the dump totals it applies
                // to.
                m_timeOfLastEventOnServer = timeOfLastEventOnServer;
            }   
            lock(m_loadsForCurrentShift)
            {
                m_loadsForCurrentShift.Clear();
                foreach(KeyValuePair<string,double> kvp in loadsForCurrentShift)
                {
                    m_loadsForCurrentShift.Add(kvp.Key,kvp.Value);
                }
            }
        }
    }
}
