using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using CompactFormatter.Attributes;
using Lanbedex.Dralelix.Common.ErrorCodes;
using System.Drawing;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    public partial class BusinessObjectEquipment : BusinessObject, IBusinessObjectEquipment
    {
        /// <summary>
        /// Get the time of the previous allocation transaction
        /// </summary>
        private IBusinessEvent GetPreviousAlloctnTransactionEvent(IBusinessEvent queryBusinessEvent)
        {
            try
            {
                // Start by getting the relevant primary allocation at this time
                IBusinessEvent latestEvent = new Allocation(DateTime.MinValue, false, 0, false, "", BusinessObjectType.unknownType, false, 0, m_parentBusinessModel.BMClientId);

                // Look for primary allocations
                Allocation queryAlloc = null;
                // GetAllocationObject writes through the ref argument, so queryAlloc holds the
                // primary allocation in force at the event time, or stays null if there is none.
                m_primaryAllocations.GetAllocationObject(queryBusinessEvent.EventDateTime, ref queryAlloc);
                if (queryAlloc != null)
                {
                    latestEvent = queryAlloc;

                    IBusinessObject alloctedObject = null;
                    BusinessObjectEquipment allocatedEquip = null;
                    if (m_parentBusinessModel.GetBusinessObject(queryAlloc.AllocType, queryAlloc.AllocCode, ref alloctedObject))
                    {
                        allocatedEquip = alloctedObject as BusinessObjectEquipment;
                        if (allocatedEquip != null)
                        {
                            // The allocated equipment's own primary allocation at the same time
                            // may be newer. It only replaces latestEvent when it is strictly
                            // later.
                            allocatedEquip.m_primaryAllocations.GetAllocationObject(queryBusinessEvent.EventDateTime, ref queryAlloc);
                            if (queryAlloc != null)
                            {
                                if (queryAlloc.EventDateTime > latestEvent.EventDateTime)
                                {
                                    latestEvent = queryAlloc;
                                }
                            }
                        }
                    }
                }

                // Then get the last status change event
                // Look for primary status events
                List<StatusChangeEvent> statusChanges = null;
                // Each later search only looks from the current latestEvent up to the query time.
                // The result therefore moves forward step by step, and every source is tested only
                // against events newer than the best found so far.
                m_statusData.GetAllStatusChangeEvents("PRIMARY", latestEvent.EventDateTime, queryBusinessEvent.EventDateTime, out statusChanges);
                if (statusChanges.Count > 0)
                {
                    foreach (StatusChangeEvent statusChange in statusChanges)
                    {
                        if (statusChange.EventDateTime > latestEvent.EventDateTime)
                        {
                            // When any status change in the window is newer, the last element of
                            // the list is the one kept.
                            latestEvent = statusChanges[statusChanges.Count - 1];
                        }
                    }
                }


                // Now check for changes to allocations through other operators and other secondary machines
                List<Allocation> allocationChanges = new List<Allocation>();
                List<BusinessObject> allocatedObjects;

                // Add this objects allocations to the list
                GetRegisteredAllocatedObjects(out allocatedObjects);
                m_parentBusinessModel.GetPrimaryAllocationObjects(allocatedObjects, latestEvent.EventDateTime, queryBusinessEvent.EventDateTime, Code, Type, out allocationChanges);

                foreach (Allocation allocationChange in allocationChanges)
                {
                    if (allocationChange.EventDateTime > latestEvent.EventDateTime)
                    {
                        latestEvent = allocationChange;
                    }
                }

                // Now check for changes to attributes (Material type)
                List<AttributeValueEvent> attrChanges = null;
                m_attributeData.GetAllAttributeEvents(latestEvent.EventDateTime, queryBusinessEvent.EventDateTime, out attrChanges);
                foreach (AttributeValueEvent attrChange in attrChanges)
                {
                    if (attrChange.AttributeName == "Material" &&
                        attrChange.EventDateTime > latestEvent.EventDateTime)
                    {
                        latestEvent = attrChange;
                    }
                }

                // Now check for changes to allocation-destination
                m_destinationAllocations.GetAllAllocationObjects(latestEvent.EventDateTime, queryBusinessEvent.EventDateTime, out allocationChanges);
                foreach (Allocation allocationChange in allocationChanges)
                {
                    if (allocationChange.EventDateTime > latestEvent.EventDateTime)
                    {
                        latestEvent = allocationChange;
                    }
                }

                // Now check for changes to movements dumped
                List<MovementDumped> movementChanges = null;
                m_movementData.GetDumpEvents(latestEvent.EventDateTime, queryBusinessEvent.EventDateTime, out movementChanges);
                if (movementChanges.Count > 0)
                {
                    // The dumps are sorted so that consecutive entries with the same destination
                    // code sit together. Only a change of destination then moves latestEvent, and
                    // repeat dumps to one destination are passed over.
                    movementChanges.Sort();

                    // Now take only the most recent edit per cycle
                    string lastDestCode = "";
                    foreach (MovementDumped movementChange in movementChanges)
                    {
                        if (movementChange.EventDateTime > latestEvent.EventDateTime)
                        {
                            if (lastDestCode != movementChange.Destn.Code)
                                latestEvent = movementChange;
                        }
                        // lastDestCode is updated for every dump, including those not newer than
                        // latestEvent, so a run of one destination is tracked from its first
                        // entry.
                        lastDestCode = movementChange.Destn.Code;
                    }
                }

                // Now check for changes to shifts
                List<ShiftStartBusinessEvent> shiftStarts = null;
                List<ShiftEndBusinessEvent> shiftEnds = null;
                m_parentBusinessModel.GetShiftEvents(latestEvent.EventDateTime, queryBusinessEvent.EventDateTime, out shiftStarts, out shiftEnds);

                foreach (ShiftStartBusinessEvent shiftStart in shiftStarts)
                {
                    if (shiftStart.EventDateTime > latestEvent.EventDateTime)
                    {
                        latestEvent = shiftStart;
                    }
                }
                foreach (ShiftEndBusinessEvent shiftEnd in shiftEnds)
                {
                    if (shiftEnd.EventDateTime > latestEvent.EventDateTime)
                    {
                        latestEvent = shiftEnd;
                    }
                }
                // If no source gave a later event, the query event itself is returned rather than
                // the MinValue seed.
                if (latestEvent.EventDateTime == DateTime.MinValue)
                {
                    latestEvent = queryBusinessEvent;
                }
                return latestEvent;
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, e.ToString());
                MMTrace.TraceError("Prev");
                // The exception is rethrown after tracing, so callers still see the failure.
                throw;
            }
        }

        /// <summary>
        /// Fills eventTimes with every event that can change how a measurement is allocated over
        /// the period: allocations, status changes, material changes, destinations, dumps, loads,
        /// readings and shift boundaries. The caller owns the list, and events are appended to what
        /// it already holds.
        /// </summary>
        private void AlloctnMeasureTransactionGetPossibleEventTimes(DateTime originalStartDateTime, DateTime endDateTime, List<IBusinessEvent> eventTimes)
        {
            // Work out event change boundaries within the period
            // Measurements are tied to allocations, material type, status changes, shift movements
            try
            {
                DateTime startDateTime = originalStartDateTime;
                // The start is widened back to the start of the shift that contains it, so events
                // from earlier in that shift are included. If no shift is found, the original
                // start is kept.
                string shiftKey = GetShiftKey(startDateTime);
                // Make sure this object falls within the shift times of the start shift
                Shift shift = null;
                if (GetShift(shiftKey, out shift))
                    startDateTime = shift.ShiftStartDateTime;


                // Get utilisation and attribute histories
                // - Get primary and secondary allocation history times
                List<Allocation> allocations = null;
               
                // Get all allocations for this equipment
                m_primaryAllocations.GetAllAllocationObjects(startDateTime, endDateTime, out allocations);

                // iterate over operators to get all secondary allocations for each allocation
                DateTime nextDateTime = startDateTime;
                IBusinessObject linkedBusinessObject = null;
                BusinessObject dependentObject = null;


                List<Allocation> dependentAllocs = null;
                foreach (Allocation primaryAllocation in allocations)
                {
                    if (m_parentBusinessModel.GetBusinessObject(primaryAllocation.AllocType, primaryAllocation.AllocCode, ref linkedBusinessObject))
                    {
                        // Only handle transactions for operators - (only machines that primary allocate to this equipment count)
                        dependentObject = linkedBusinessObject as BusinessObject;
                        // Allocations of the linked object are collected only between the previous
                        // primary allocation time and this one. Each later allocation therefore
                        // covers a fresh window starting where the last one ended.
                        dependentObject.GetPrimaryAllocations(nextDateTime, primaryAllocation.EventDateTime, out dependentAllocs);

                        // These are event times - we want the measure readings adjacent to these times
                        foreach (Allocation dependentAlloc in dependentAllocs)
                        {
                            // Rather than add a reading based upon the dependent alloc time, we need readings
                            // adjacent to the allocation time
                            eventTimes.Add(dependentAlloc);
                        }
                    }
                    // The primary allocation is added whether or not its linked object was found.
                    eventTimes.Add(primaryAllocation);

                    nextDateTime = primaryAllocation.EventDateTime;
                }

                // for timespans between allocations, get all attribute events
                {
                    // Get all status change events
                    List<StatusChangeEvent> statusChanges = null;
                    m_statusData.GetAllStatusChangeEvents("PRIMARY", startDateTime, endDateTime, out statusChanges);
                    foreach (StatusChangeEvent statusChange in statusChanges)
                    {
                        eventTimes.Add(statusChange);
                    }
                    m_parentBusinessModel.GetPrimaryAllocationObjectsOperatorsOnly(startDateTime, endDateTime, Code, Type, out allocations);
                    foreach (Allocation operatorAllocation in allocations)
                    {
                        eventTimes.Add(operatorAllocation);
                    }

                    {
                        // Get material events and allocation destinations 
                        // these would affect knowing when an existing measure is now a dependent one
                        List<AttributeValueEvent> attributeEvent = null;
                        this.m_attributeData.GetAllAttributeEvents(startDateTime, endDateTime, out attributeEvent);
                        foreach (AttributeValueEvent attributeChange in attributeEvent)
                        {
                            if (attributeChange.AttributeName == "Material")
                            {
                                eventTimes.Add(attributeChange);
                            }
                        }
                        m_destinationAllocations.GetAllAllocationObjects(startDateTime, endDateTime, out allocations);
                        foreach (Allocation operatorAllocation in allocations)
                        {
                            eventTimes.Add(operatorAllocation);
                        }

                        {
                            List<MovementDumped> dump = null;
                            m_movementData.GetDumpEvents(startDateTime, endDateTime, out dump);
                            foreach (MovementDumped dumpEvent in dump)
                            {
                                eventTimes.Add((dumpEvent));
                            }
                            // Get all movements loaded - as they will include measure readings
                            dump = null;
                            m_movementData.GetDumpsLoadedByMe(startDateTime, endDateTime, out dump);
                            foreach (MovementDumped dumpEvent in dump)
                            {
                                eventTimes.Add((dumpEvent));
                            }
                            // Get measured quantities
                            {
                                List<MeasureReading> measures = null;
                                m_measureData.GetMeasureReadings(startDateTime, endDateTime, out measures);
                                foreach (MeasureReading measure in measures)
                                {
                                    eventTimes.Add(measure);
                                }

                                {
                                    // Get shift change events
                                    List<ShiftStartBusinessEvent> shiftStarts = null;
                                    {
                                        List<ShiftEndBusinessEvent> shiftEnds = null;
                                        m_parentBusinessModel.GetShiftEvents(startDateTime, endDateTime, out shiftStarts, out shiftEnds);
                                        foreach (ShiftStartBusinessEvent shiftStart in shiftStarts)
                                        {
                                            eventTimes.Add(shiftStart);
                                        }
                                        foreach (ShiftEndBusinessEvent shiftEnd in shiftEnds)
                                        {
                                            eventTimes.Add(shiftEnd);
                                        }

                                        // The list is sorted before the insert, so eventTimes[0]
                                        // is the earliest event in the period.
                                        eventTimes.Sort();

                                        // Insert the latest event before the time we're quereying
                                        {
                                            IBusinessEvent previousEvent;
                                            if (eventTimes.Count > 0)
                                            {
                                                // The event that governs the time before the
                                                // earliest event is inserted at the front, so that a
                                                // reading at the start of the period can be tied to
                                                // whatever was in force when it was taken. Nothing
                                                // is inserted when the list is empty.
                                                previousEvent = GetPreviousAlloctnTransactionEvent(eventTimes[0]);
                                                eventTimes.Insert(0, previousEvent);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, e.ToString());
                MMTrace.TraceError("Possible event times.");
                throw;
            }
        }

        public double GetTotalQuantityOfDumpMovementsLoadedByMe(DateTime startDateTime, DateTime endDateTime, string measureCode)
        {
            // Passing null source and dump lists means no location filter is applied.
            return GetTotalQuantityOfDumpMovementsLoadedByMe(measureCode, startDateTime, endDateTime, null, null);
        }

        /// <summary>
        /// The total is this equipment's own dumps plus the dumps of every object primarily
        /// allocated to it in the window. For those objects the count is filtered to loads made by
        /// this equipment's code. For example, 40 of its own plus 25 and 30 from two linked trucks
        /// gives 95.
        /// </summary>
        public double GetTotalQuantityOfDumpMovementsLoadedByMe(string measureCode, DateTime startTime, DateTime endTime, List<string> sourceLocations, List<string> dumpLocations)
        {

            double result = 0;
            try
            {
                result = GetTotalQuantityOfMovementsDumpedByMe(measureCode, startTime, endTime, sourceLocations, dumpLocations, null);

                // Now get any secondary allocation operators for times within that allocation
                List<IBusinessObject> linkedBusinessObject = null;
                List<BusinessObject> allocatedObjects;

                // Add this objects allocations to the list
                GetRegisteredAllocatedObjects(out allocatedObjects);

                m_parentBusinessModel.GetPrimaryAllocationObjects(allocatedObjects, startTime, endTime, Code, Type, out linkedBusinessObject);
                
                // Add this object to the list of loading equipment
                List<string> loadingEquipment = new List<string>();
                // This single-code list is the loading equipment filter passed to each linked
                // object, so only their dumps loaded by this equipment are counted.
                loadingEquipment.Add(Code);
                
                 // Now check each linked object
                foreach (IBusinessObject boLink in linkedBusinessObject)
                {
                    // Linked objects that are not equipment add nothing to the total.
                    if (boLink is BusinessObjectEquipment)
                    {
                        // propagate through calls to loaded type objects, using this as a query filter
                        result += (boLink as BusinessObjectEquipment).GetTotalQuantityOfMovementsDumpedByMe(measureCode, startTime, endTime, sourceLocations, dumpLocations, loadingEquipment);
                    }
                }
                
            }
            catch (Exception e)
            {
                MMDebug.Assert(false);
                MMTrace.TraceError("Error querying movements dumped by " + this.Code + ": " + e.ToString());
                throw;
            }
            return result;
        }

        public double GetTotalQuantityOfMovementsDumpedByMe(string measureCode, Shift shift)
        {
            return GetTotalQuantityOfMovementsDumpedByMe(measureCode, shift.ShiftStartDateTime, shift.ShiftEndDateTime);
        }

        public double GetTotalQuantityOfMovementsDumpedByMe(string measureCode, DateTime startTime, DateTime endTime)
        {
            return GetTotalQuantityOfMovementsDumpedByMe(measureCode, startTime, endTime, null, null, null);
        }

        public double GetTotalQuantityOfMovementsDumpedByMe(string measureCode, Shift shift, string dumpLocation)
        {
            return GetTotalQuantityOfMovementsDumpedByMe(measureCode, shift.ShiftStartDateTime, shift.ShiftEndDateTime, dumpLocation);
        }

        public double GetTotalQuantityOfMovementsDumpedByMe(string measureCode, DateTime startTime, DateTime endTime, string dumpLocation)
        {
            List<string> dumpLocations = new List<string>();
            // A single dump location is wrapped as a one-element filter. A null location still
            // yields a list of one entry, not a null filter.
            dumpLocations.Add(dumpLocation);
            return GetTotalQuantityOfMovementsDumpedByMe(measureCode, startTime, endTime, null, dumpLocations, null);
        }

        public override TimeSpan GetOperatingTime(DateTime startDateTime, DateTime endDateTime)
        {
            try
            {
                return m_statusData.GetOperatingTime(startDateTime, endDateTime);
            }
            catch (Exception e)
            {
                string strError = "Error getting operating hours: " + e.ToString();
                MMDebug.Assert(false, strError);
                MMTrace.TraceError(TraceCategory.BusinessModel, strError);
                throw;
            }
        }

        public double GetTotalQuantityOfMovementsDumpedByMe(string measureCode, DateTime startTime, DateTime endTime, List<string> sourceLocations, List<string> dumpLocations, List<string> loadingEquipment)
        {
            double result = 0;
            // Lock to ensure the thread that is accessing movements also waits for the 
            // movement data object to be read-only (otherwise, a threadlocked exception could occur)
            object tLock;
            // The lock is taken on the movement data object itself, so this query waits for any
            // other holder of that same monitor before reading movements. The lock is released in
            // finally even when the query throws.
            System.Threading.Monitor.Enter(tLock = m_movementData);
            try
            {
                result = m_movementData.GetTotalSummedMaterialMovementDumped(measureCode, sourceLocations, dumpLocations, loadingEquipment, startTime, endTime);
            }
            catch (Exception e)
            {
                MMDebug.Assert(false);
                MMTrace.TraceError("Error querying movements dumped by " + this.Code + ": " + e.ToString());
                throw;
            }
            finally
            {
                System.Threading.Monitor.Exit(tLock);
            }
            return result;
        }

        public double GetTotalQuantityOfMovementsDumpedByMe(string measureCode, DateTime startTime, DateTime endTime, List<string> sourceLocations, List<string> dumpLocations, List<string> loadingEquipment, List<string> materialCodes)
        {
            double result = 0;
            // Lock to ensure the thread that is accessing movements also waits for the 
            // movement data object to be read-only (otherwise, a threadlocked exception could occur)
            object tLock;
            // This uses the same monitor as the overload without material codes, so both overloads
            // wait on one lock.
            System.Threading.Monitor.Enter(tLock = m_movementData);
            try
            {
                result = m_movementData.GetTotalSummedMaterialMovementDumped(measureCode, sourceLocations, dumpLocations, loadingEquipment, materialCodes, startTime, endTime);
            }
            catch (Exception e)
            {
                MMDebug.Assert(false);
                MMTrace.TraceError("Error querying movements dumped by " + this.Code + ": " + e.ToString());
                throw;
            }
            finally
            {
                System.Threading.Monitor.Exit(tLock);
            }
            return result;
        }

        public override System.Drawing.Image GetDisplayImage()
        {
            System.Drawing.Image image = null;
            try
            {
                image = null;
                object icon;
                // DateTime.MaxValue asks for the latest value of the attribute. Anything that is
                // not a Bitmap leaves the image null.
                if (GetAttributeValue(DateTime.MaxValue, "DisplayImage", out icon))
                {
                    if (icon is System.Drawing.Bitmap)
                    {
                        image = icon as System.Drawing.Bitmap;
                    }
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Error retrieving equipment display image: " + e.Message);
                MMTrace.TraceWarning("Error retrieving equipment display image: " + e.Message);
            }
            return image;
        }

        public override bool GetDisplayedMeasureCode(out CodeDescriptionPair measure)
        {
            measure = null;
            string queryMeasureCode = "";
            if (GetAttributeValue(DateTime.MaxValue, "DisplayMeasure", out queryMeasureCode))
            {
                ConvertCodeToDescriptionAbbreviation("MEASURE", queryMeasureCode, out measure);
                return true;
            }
            return false;
        }

        public override void GetValidPrimaryEquipment(out List<CodeDescriptionPair> primaryEquipment)
        {
            primaryEquipment = new List<CodeDescriptionPair>();

            try
            {
                // A loading unit gets an empty list, since it cannot primary allocate.
                if (IsLoadingUnit())
                {
                    // Loading unit types cannot primary allocate
                    return;
                }

                // Get all loading equipment
                m_parentBusinessModel.GetLoadingEquipment(out primaryEquipment);
            }
            catch (Exception e)
            {
               
                MMTrace.TraceError(TraceCategory.BusinessModel, "Error obtaining valid states: " + e.ToString());
                MMDebug.Assert(false, "Error obtaining valid states: " + e.ToString());
                throw;
            }
        }

        public override Color GetPrimaryStatusColour(DateTime queryTime)
        {
            Color colour = Color.Transparent;
            try
            {
                string queryStatus = this.GetPrimaryStatus(queryTime).Code;
                // Colour falls back to Transparent when the status has no DisplayColour, and also
                // when an exception is caught.
                if (!m_parentBusinessModel.GetStatusAttributeValue(queryStatus, "DisplayColour", out colour))
                    colour = Color.Transparent;
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Error retrieving primary status colour: " + e.Message);
                MMTrace.TraceWarning("Error retrieving primary status colour: " + e.Message);
            }
            return colour;
        }

        public bool IsEquipmentOperating(DateTime eventDateTime)
        {
            // Operating means the primary status group code at that time is OPERATING.
            return (GetPrimaryStatusGroup(eventDateTime).Code == "OPERATING");
        }

        /// <summary>
        /// Left empty on purpose, so no alarm is raised for this equipment.
        /// </summary>
        protected override void CheckForNoPrimaryOperatorAlarm(long sourceEventKey, DateTime sourceEventTime)
        {
            // Do nothing - this only applies to primarily allocated equipment
        }

        public override CodeDescriptionPair GetMaterial(DateTime queryTime)
        {
            CodeDescriptionPair codeDescription = null;
            try
            {
                // Propagate 'down' to the material carried by the current loading unit that might be loaded
                // and follow any associated transactions back to other 'leaf' equipment
                codeDescription = GetMaterialRecursive(queryTime, new List<BusinessObject>());
            }
            catch (Exception e)
            {
                MMDebug.Assert(false);
                MMTrace.TraceError("Error determining material type for equipment: " + e.ToString());
                throw;
            }
            return codeDescription;
        }
        
        private CodeDescriptionPair GetMaterialRecursive(DateTime queryTime, List<BusinessObject> visitedObjects)
        {
            CodeDescriptionPair codeDescription = null;
            try
            {
                // Stop queries at already visited objects to prevent loops
                if (visitedObjects.Contains(this))
                {
                    return null;
                }
                visitedObjects.Add(this);

                // Get this equipment attribute or return empty
                string materialTypeCode = "";
                DateTime attributeTime = DateTime.MinValue;
                // Doesn't make sense to query 'type of material' materials before something has actually dumped & returns no results
                if (GetAttributeValue(queryTime, "Material", out attributeTime, out materialTypeCode))
                {
                    DateTime priorDumpTime = this.m_movementData.GetPriorDumpEventTime(queryTime);
                    // The stored material only counts if it was set after the most recent dump
                    // before the query time; a dump since then means the load changed, so the code
                    // falls through to asking the loading unit instead.
                    if (priorDumpTime < attributeTime)
                    {
                        if (materialTypeCode != "")
                        {
                            string materialDesc = "";
                            string materialAbrev = "";
                            ConvertCodeToDescriptionAbbreviation("MATERIAL", materialTypeCode, out materialDesc, out materialAbrev);

                            codeDescription = new CodeDescriptionPair(materialTypeCode, materialDesc, materialAbrev);
                            return codeDescription;
                        }
                    }
                }

                // Else get the material for the carried asset. Note that some attributes ('material type of...') can get this
                // attribute from different times - we require the most recent loading to have occurred for that loading unit
                // relative to ours, and that our status is HAULING
                List<MovementLoaded> movementsLoaded = null;
                // Only the first returned load is used. With no load found, the primary allocation
                // and the cycle status history stand in for it.
                this.m_movementData.GetCurrentLoad(queryTime, "???", out movementsLoaded);
                DateTime movementLoadedTime = DateTime.MinValue;
                IBusinessObject linkedBusinessObject = null;
                if (movementsLoaded.Count > 0)
                {
                    MovementLoaded tempMovementLoaded = movementsLoaded[0];
                    movementLoadedTime = tempMovementLoaded.EventDateTime;
                    m_parentBusinessModel.GetBusinessObject(tempMovementLoaded.LoadingUnitObject.Type, tempMovementLoaded.LoadingUnitObject.Code, ref linkedBusinessObject);
                }
                else
                {
                    // no movement load found - start from when this equipment started its last cycle load
                    GetPrimaryAllocation(queryTime, ref linkedBusinessObject);
                    
                    // find last cycle load time
                    DateTime cycleLoadTime = DateTime.MinValue;
                    GetLastCycleLoadTime(queryTime, out cycleLoadTime);

                    DateTime cycleHaulTime = DateTime.MinValue;
                    GetLastCycleHaulTime(queryTime, out cycleHaulTime);

                    // Whichever of the last LOADING and last HAULING cycle times is later is used
                    // as the time at which to ask the loading unit for its material. If both are
                    // MinValue, the query time is used instead.
                    if (cycleLoadTime > cycleHaulTime)
                    {
                        movementLoadedTime = cycleLoadTime;
                    }
                    else
                    {
                        // Haul time is current status, load time is old status - use haul time
                        movementLoadedTime = cycleHaulTime;
                    }
                    // MinValue means neither cycle status was found, so the loading unit is asked
                    // about the query time itself.
                    if (movementLoadedTime == DateTime.MinValue)
                    {
                        movementLoadedTime = queryTime;
                    }
                }

                // now query the linked loading unit for the 'actual' material
                if (linkedBusinessObject != null)
                {
                    // Still use recursive if its an equipment- this prevents loops that are resulting from movements being queried where loading units
                    // are non-loadables/loadables at different times
                    if (linkedBusinessObject is BusinessObjectEquipment)
                    {
                        // Equipment is queried through the recursive form so the same visited list
                        // is passed on. Calling GetMaterial here would start a fresh list and
                        // could loop between units that load each other at different times.
                        codeDescription = (linkedBusinessObject as BusinessObjectEquipment).GetMaterialRecursive(movementLoadedTime, visitedObjects);
                    }
                    else
                    {
                        codeDescription = linkedBusinessObject.GetMaterial(movementLoadedTime);
                    }
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false);
                MMTrace.TraceError("Error determining material type for equipment: " + e.ToString());
                throw e;
            }
            return codeDescription;
        }

        public bool GetLastCycleLoadTime(DateTime queryTime, out DateTime loadTime)
        {
            // Both cycle lookups search the CYCLE status class with the same TRAVELLING_EMPTY
            // argument and the value 120, and differ only in the target status.
            return m_statusData.GetLastOccurrenceOfStatus("CYCLE", "LOADING", "TRAVELLING_EMPTY", queryTime, 120, out loadTime);
        }

        private bool GetLastCycleHaulTime(DateTime queryTime, out DateTime loadTime)
        {
            return m_statusData.GetLastOccurrenceOfStatus("CYCLE", "HAULING", "TRAVELLING_EMPTY", queryTime, 120, out loadTime);
        }

        public override void GetValidMaterialTypes(out List<CodeDescriptionPair> materialTypes)
        {
            IBusinessObject primaryEquip = null;
            
            try
            {
                materialTypes = new List<CodeDescriptionPair>();

                // Get allocated material type
                if (!GetPrimaryAllocation(DateTime.MaxValue, ref primaryEquip))
                {
                    return;
                }
                primaryEquip.GetValidMaterialTypes(out materialTypes);
            }
            catch (Exception e)
            {
                string strError = "Error getting valid material types: " + e.ToString();
                MMTrace.TraceError(TraceCategory.BusinessModel, strError);
                throw;
            }
        }

        public void GetValidDestinations(out List<CodeDescriptionPair> validDestinations)
        {
            GetValidDestinations(DateTime.MaxValue, out validDestinations);
        }

        public void GetValidDestinations(DateTime queryTime, out List<CodeDescriptionPair> validDestinations)
        {
            validDestinations = null;

            try
            {
                
                // Defer to the equipments secondary allocation for valid destinations
                IBusinessObjectLocation locationBo = null;
                // Destinations come from the assigned location. With no location, the method ends
                // with an empty list, never null.
                if (GetAssignedLocation(queryTime, ref locationBo))
                {
                    // Query the location for valid destinations
                    List<CodeDescriptionPair> allDestinations = null;
                    locationBo.GetValidDestinations(out allDestinations);

                    // If there exists a material, then filter those destinations for only ones that exist for this material
                    CodeDescriptionPair materialType = GetMaterial(queryTime);
                    // With no material, every destination of the location is valid. With a
                    // material, only destinations whose location accepts that material code are
                    // kept.
                    if (materialType == null)
                    {
                        validDestinations = new List<CodeDescriptionPair>(allDestinations);
                    }
                    else
                    {
                        validDestinations = new List<CodeDescriptionPair>();
                        IBusinessObjectLocation tempLoc = null;
                        foreach (CodeDescriptionPair destCodeDesc in allDestinations)
                        {
                            if (m_parentBusinessModel.GetBusinessObject(destCodeDesc.Code, ref tempLoc) && tempLoc.IsValidMaterial(materialType.Code))
                            {
                                validDestinations.Add(destCodeDesc);
                            }
                        }
                    }
                }
                if (validDestinations == null)
                {
                    // All other cases is there are no valid destinations
                    validDestinations = new List<CodeDescriptionPair>();
                }
            }
            catch (Exception e)
            {
                string strError = "Error getting valid destinations: " + e.ToString();
                MMTrace.TraceError(TraceCategory.BusinessModel, strError);
                throw;
            }
        }

        public override void GetValidCycleStates(out List<CodeDescriptionPair> cycleStates)
        {
            try
            {
                cycleStates = new List<CodeDescriptionPair>();
                // Only equipment whose function is HAULING has cycle states. All other equipment
                // gets an empty list.
                if (GetEquipmentFunction().Code == "HAULING")
                {
                    // Get allocation cycle types
                    m_parentBusinessModel.GetAllCyclesStates(out cycleStates);
                }
            }
            catch (Exception e)
            {
                string strError = "Error getting valid cycle states: " + e.ToString();
                MMTrace.TraceError(TraceCategory.BusinessModel, strError);
                throw;
            }
        }

        public bool IsCarryingLoad()
        {
            return IsCarryingLoad(DateTime.MaxValue);
        }

        public bool IsCarryingLoad(DateTime queryDateTime)
        {
            CodeDescriptionPair cyclestatuscode = GetExclusiveStatus("CYCLE", queryDateTime);
            // No cycle status counts as not carrying a load.
            if (cyclestatuscode == null)
            {
                return false;
            }
            // QUEUE_AT_DUMP counts as loaded along with HAULING, since the load is still on board
            // while queueing.
            return (cyclestatuscode.Code == "HAULING" || 
                    cyclestatuscode.Code == "QUEUE_AT_DUMP");
        }


        public string GetCycleStatusDescription(string statusCode)
        {
            try
            {
                CodeDescriptionPair abrevDesc = null;
                
                // Get the datatoken for CYCLE status class
                string tokenName = m_parentBusinessModel.GetDataTokenNameForStatusClass("CYCLE");
                
                // Get mapping of token to description
                m_parentBusinessModel.ConvertCodeToDescriptionAbbreviation(tokenName, statusCode, out abrevDesc);

                if (abrevDesc != null)
                {
                    return abrevDesc.Description;
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, e.ToString());
            }
            // The raw code is returned when no description is found or the lookup fails.
            return statusCode;
        }

        public CodeDescriptionPair GetCycleStatus()
        {
            return GetExclusiveStatus("CYCLE", DateTime.MaxValue);
        }

        public CodeDescriptionPair GetCycleStatus(DateTime queryTime)
        {
            // Most of the system treats queueing/waiting to load and waiting to dump as the same thing HAULING (mainly due to legacy system constraints)
            // if the  machine is connected to a HAULER, otherwise the system uses reports this as the cycle status
            // We're trying to combine the 2 applications together - hauler app. does the datasourcing, but we need the realtime app to display queueing statuses
            // so we need to hack this here
            bool isQueueingNow = CheckInferredQueueingStatus(queryTime);

            // An inferred queueing state overrides the stored cycle status. Every such query also
            // raises a CYCLE_STATUS change notification before QUEUEING is returned.
            if (isQueueingNow)
            {
                string abrev;
                string descrip;
                ConvertCodeToDescriptionAbbreviation("CYCLESTATUS", "QUEUEING", out  abrev, out descrip);
                BusinessModelChangeNotification notification = new BusinessModelChangeNotification(BusinessModelDataElement.status, queryTime, false, false, false, 555L);
                RaiseBusinessObjectChangedEvent(notification);
                return new CodeDescriptionPair("QUEUEING", abrev, descrip);
            }
            return GetExclusiveStatus("CYCLE", queryTime);
        }
    }
}
