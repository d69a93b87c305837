/*
 * Answers typed query objects against one business object and stores each answer on the query
 * itself. SubmitQuery can first replace the query's time window with the current shift's bounds,
 * then picks a handler by QueryType; the handler casts the query to its concrete class, reads the
 * object's position, measure, movement, attribute, status, allocation or shift data, and calls
 * SetResult. CreateQueryObject builds the matching query class and marks it to use the current
 * shift window, so the usual order is: create, fill in parameters, submit. Several handlers are
 * empty virtual methods here and only do work when a subclass overrides them. Location lookups
 * follow primary allocations from object to object until a location is reached, tracking visited
 * objects so that a cycle ends the walk.
 */
#define DEBUG

using System;
using CompactFormatter;
using CompactFormatter.Attributes;
using System.Collections;
using System.Collections.Generic;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    public abstract partial class BusinessObject : IBusinessObject, IBusinessObjectReader, IComparable
    {
        #region IBusinessObjectReader Members
        /// <summary>
        /// Entry point for every query. When UseCurrentShiftTimeRange is set, the start and end
        /// parameters are overwritten with the current shift's bounds before dispatch, so any
        /// window the caller set is discarded. The handler chosen by QueryType casts the query to
        /// the class CreateQueryObject builds for that type. A query of a different class carrying
        /// that type fails the cast, which is caught, traced and rethrown below.
        /// </summary>
        public void SubmitQuery(BusinessObjectQuery queryObject)
        {
            if (queryObject.UseCurrentShiftTimeRange == true)
            {
                DateTime startTime = DateTime.MinValue, endTime = DateTime.MaxValue;
                Shift currentShift = null;
                //Get default roster
                char rosterCode = queryObject.ShiftRosterCode;
                // '@' is the placeholder that CreateQueryObject(queryType) stores. It means the
                // model's current roster, resolved here at submit time; any other code is used as
                // given.
                if( rosterCode == '@' )
                {
                    rosterCode = m_parentBusinessModel.CurrentShiftRosterCode;
                }

                // Looks up the shift in force now for the resolved roster; currentShift stays null
                // when none is found.
                m_shiftRosterManager.GetCurrentShift(rosterCode, out currentShift);
                
                if (currentShift == null)
                {
                    MMTrace.TraceInformation("BMQuery - Shift is null");
                }
                else
                {
                    MMTrace.TraceInformation("BMQuery - Shift is " + currentShift.ShiftDescription);
                }
                // With no shift, both bounds become the current time. That is a zero-length
                // window, so range-based handlers work over an empty span rather than over all
                // time.
                if( currentShift == null )
                {
                    startTime = DateTime.Now;
                    endTime = DateTime.Now;
                }
                else
                {
                    startTime = currentShift.ShiftStartDateTime;
                    endTime = currentShift.ShiftEndDateTime;
                }
                // Both parameters are written before the switch, so they are already on the query
                // when the handler reads it.
                queryObject.SetParameter(BusinessObjectQueryParameters.startDateTime, startTime);
                queryObject.SetParameter(BusinessObjectQueryParameters.endDateTime, endTime);
            }
           
            try
            {
                switch (queryObject.QueryType)
                {
                    case BusinessObjectQueryType.position:
                        GetPosition((BusinessObjectQueryPosition)queryObject);
                        break;
                    case BusinessObjectQueryType.totalSummedMeasure:
                        GetTotalSummedMeasure((BusinessObjectQueryTotalMeasure)queryObject);
                        break;
                    case BusinessObjectQueryType.location:
                        GetAssignedLocation((BusinessObjectQueryAssignedLocation)queryObject);
                        break;
                    case BusinessObjectQueryType.totalMaterialMovementsDumped:
                        // The shift flag is passed on. With UseCurrentShiftTimeRange set, the
                        // total comes from the stored current-shift figures instead of the
                        // filtered date-range query.
                        GetTotalMaterialMovementsDumped((BusinessObjectQueryTotalMaterialMovementDumped)queryObject, queryObject.UseCurrentShiftTimeRange);
                        break;
                    case BusinessObjectQueryType.equipmentMeasureTransactions:
                        GetEquipmentMeasureTransactions((BusinessObjectQueryEquipmentMeasureTransactions)queryObject);
                        break;
                    case BusinessObjectQueryType.alloctnMeasureTransactions:
                        GetAlloctnMeasureTransactions((BusinessObjectQueryAlloctnMeasureTransactions)queryObject);
                        break;
                    case BusinessObjectQueryType.locationMeasureTransactions:
                        GetLocationMeasureTransactions((BusinessObjectQueryLocationMeasureTransactions)queryObject);
                        break;
                    case BusinessObjectQueryType.locationStatusTransactions:
                        GetLocationStatusChangeTransactions((BusinessObjectQueryLocationStatusTransactions)queryObject);
                        break;
                    case BusinessObjectQueryType.personMeasureTransactions:
                        GetPersonAlloctnTransactions((BusinessObjectQueryPersonTransactions)queryObject);
                        break;
                    case BusinessObjectQueryType.operatorQualificationViolations:
                        GetOperatorQualificationViolations((BusinessObjectQueryOpQualViolation)queryObject);
                        break;
                    case BusinessObjectQueryType.primaryAllocation:
                        GetPrimaryAllocation((BusinessObjectQueryPrimaryAllocation)queryObject);
                        break;
                    case BusinessObjectQueryType.propertySheet:
                        GetPropertySheet((BusinessObjectQueryPropertySheet)queryObject);
                        break;
                    case BusinessObjectQueryType.statusExclusive:
                        GetExclusiveStatus((BusinessObjectQueryExclusiveStatus)queryObject);
                        break;
                    case BusinessObjectQueryType.statusNonExclusive:
                        GetNonExclusiveStatus((BusinessObjectQueryNonExclusiveStatus)queryObject);
                        break;
                    case BusinessObjectQueryType.attributeValueText:
                        GetAttributeValue((BusinessObjectQueryAttributeTextValue)queryObject);
                        break;
                    case BusinessObjectQueryType.attributeValueNumeric:
                        GetAttributeValue((BusinessObjectQueryAttributeNumericValue)queryObject);
                        break;
                    case BusinessObjectQueryType.attributeValueDateTime:
                        GetAttributeValue((BusinessObjectQueryAttributeDateTimeValue)queryObject);
                        break;
                    case BusinessObjectQueryType.operatorRole:
                        GetOperatorRole((BusinessObjectQueryOperatorRole)queryObject);
                        break;
                    case BusinessObjectQueryType.assignedDestination:
                        GetAssignedDestination((BusinessObjectQueryAssignedDestination)queryObject);
                        break;
                    case BusinessObjectQueryType.lastDumpLocation:
                        GetLastDumpLocation((BusinessObjectQueryLastDumpLocation)queryObject);
                        break;
                    case BusinessObjectQueryType.material:
                        GetMaterial((BusinessObjectQueryMaterial)queryObject);
                        break;
                    case BusinessObjectQueryType.primaryOperator:
                        GetPrimaryOperator((BusinessObjectQueryPrimaryOperator)queryObject);
                        break;
                    case BusinessObjectQueryType.zoneStatus:
                        GetCurrentZoneStatus((BusinessObjectQueryZoneStatus)queryObject);
                        break;
                    case BusinessObjectQueryType.shift:
                        GetCurrentShiftName((BusinessObjectQueryCurrentShift)queryObject);
                        break;
                    case BusinessObjectQueryType.equipmentBeingLoaded:
                        // Only equipment objects can answer this query. On any other object the
                        // assert fires and no result is set.
                        if ( this is IBusinessObjectEquipment )
                        {
                            ((BusinessObjectEquipment)this).GetEquipmentCurrentlyBeingLoaded((BusinessObjectQueryEquipmentBeingLoaded)queryObject);
                        }
                        else
                        {
                            MMDebug.Assert(false);
                        }
                        break;                        
                    case BusinessObjectQueryType.measureOnEquipmentBeingLoaded:
                        if (this is IBusinessObjectEquipment)
                        {
                            ((BusinessObjectEquipment)this).GetMeasureFromEquipmentCurrentlyBeingLoaded((BusinessObjectQueryMeasureOnEquipmentBeingLoaded)queryObject);
                        }
                        else
                        {
                            MMDebug.Assert(false);
                        }
                        break;
                    case BusinessObjectQueryType.attributeChangeEvents:
                        GetAttributeChangeEvents((BusinessObjectQueryAttributeChangeEvents)queryObject);
                        break;
                    case BusinessObjectQueryType.queuedTrucks:
                        GetQueuedTrucks((BusinessObjectQueryQueuedTrucks)queryObject);
                        break;
                    // An unsupported type is asserted and traced but not thrown, so the caller
                    // gets the query back with no result set.
                    default:
                        MMDebug.Assert( false);
                        MMTrace.TraceError("Unsupported queryType: " + queryObject.QueryType);
                        break;
                }
            }
            catch (Exception e)
            {
                // Any handler failure, including a failed cast of the query, is traced and
                // asserted, then rethrown to the caller.
                MMTrace.TraceError("Exception called in BusinessObject::SubmitQuery: " + e.Message );
                MMDebug.Assert( false );           
                throw e;
            }
        }

        /// <summary>
        /// Wraps the allocation walk below. The result is null when the chain ends at an object
        /// with no allocation.
        /// </summary>
        private void GetAssignedLocation(BusinessObjectQueryAssignedLocation locationQuery)
        {
            IBusinessObjectLocation location = null;

            //Get the first callocation query object and run it
            GetAssignedLocation(locationQuery.QueryDateTime, ref location);

            locationQuery.SetResult(location);
        }


        private void GetAttributeChangeEvents(BusinessObjectQueryAttributeChangeEvents queryObject)
        {
            try
            {

                // A non-empty BusinessObjectsToQuery list that does not contain this object means
                // the query targets other objects, so the method returns without setting a result.
                // An empty list is treated as a request for this object.
                if (queryObject.BusinessObjectsToQuery.Count > 0 && !queryObject.BusinessObjectsToQuery.Contains(this))
                {
                    MMDebug.Assert(false);
                    return;
                }

                Dictionary<string, int> attributeTypeCache;
                // Fills a map from attribute name to an integer, and that integer is passed along
                // with every event added for that name.
                this.m_attributeData.GetAttributes(out attributeTypeCache);

                AttributeChangeEvents attribEvents = new AttributeChangeEvents();
                List<AttributeValueEvent> valueEvents = null;

                // For each cached attribute, the events in the window are fetched and only those
                // whose AttributeName equals the key are kept. Events whose names are not in the
                // cache are never added. Example: cache {A, B} with events A, C, B yields the A
                // event and then the B event.
                foreach (KeyValuePair<string, int> attribKvp in attributeTypeCache)
                {

                    this.m_attributeData.GetAllAttributeEvents(queryObject.StartDateTime, queryObject.EndDateTime, out valueEvents);


                    foreach (AttributeValueEvent attrAttrChgEvent in valueEvents)
                    {
                        if (attrAttrChgEvent.AttributeName == attribKvp.Key)
                        {
                            attribEvents.AddAttributeChangeEvent(this, attribKvp.Key, attribKvp.Value, attrAttrChgEvent);
                        }
                    }
                }

                // The result is set even when nothing matched, as the newly built and empty
                // AttributeChangeEvents.
                queryObject.SetResult(attribEvents);
            }
            catch (System.Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                throw;
            }
        }


        /// <summary>
        /// Unlike the location query, this reads only this object's own destination allocation at
        /// QueryDateTime and does not follow a chain of allocations.
        /// </summary>
        private void GetAssignedDestination(BusinessObjectQueryAssignedDestination destinationQuery)
        {
            IBusinessObjectLocation location = null;

            //Get the first callocation query object and run it
            GetAssignedDestination(destinationQuery.QueryDateTime, ref location);

            destinationQuery.SetResult(location);
        }

        private void GetExclusiveStatus(BusinessObjectQueryExclusiveStatus statusQuery)
        {
            CodeDescriptionPair statusPair = null;

            // Passes the status class and query time to the overload and stores the returned pair
            // unchanged.
            statusPair = GetExclusiveStatus(statusQuery.StatusClass, statusQuery.QueryDateTime);

            statusQuery.SetResult(statusPair);
        }

        private void GetNonExclusiveStatus(BusinessObjectQueryNonExclusiveStatus statusQuery)
        {
            List<CodeDescriptionPair> statusPair = new List<CodeDescriptionPair>();

            // The list created above is replaced by the overload's list for the query's category
            // and time, and that list is what gets stored.
            statusPair = GetNonExclusiveStates(statusQuery.StatusCategory, statusQuery.QueryDateTime);

            statusQuery.SetResult(statusPair);
        }

        /// <summary>
        /// The text, date-time and numeric attribute queries all share one lookup by name and time.
        /// The value is stored as an object, so no type conversion happens here.
        /// </summary>
        private void GetAttributeValue(BusinessObjectQueryAttributeTextValue attributeQuery)
        {
            object attribute = null;

            GetAttributeValue(attributeQuery.QueryDateTime, attributeQuery.AttributeName, out attribute);

            attributeQuery.SetResult(attribute);
        }

        private void GetAttributeValue(BusinessObjectQueryAttributeDateTimeValue attributeQuery)
        {
            object attribute = null;
            GetAttributeValue(attributeQuery.QueryDateTime, attributeQuery.AttributeName, out attribute);
            attributeQuery.SetResult(attribute);
        }

        private void GetAttributeValue(BusinessObjectQueryAttributeNumericValue attributeQuery)
        {
            object attribute = null;
            GetAttributeValue(attributeQuery.QueryDateTime, attributeQuery.AttributeName, out attribute);
            attributeQuery.SetResult(attribute);
        }

        private void GetOperatorRole(BusinessObjectQueryOperatorRole roleQuery)
        {
            // Starts as an empty string, so the result is empty when the overload leaves the role
            // untouched.
            string roleName = "";
            GetOperatorRole(roleQuery.QueryDateTime, ref roleName);
            roleQuery.SetResult(roleName);
        }

        private void GetPosition(BusinessObjectQueryPosition positionQuery)
        {
            // A start later than the end is replaced by the hour up to now. Example: start 10:00
            // and end 09:00, submitted at 14:30, becomes 13:30 to 14:30. Equal start and end times
            // pass through unchanged.
            if (positionQuery.StartDateTime > positionQuery.EndDateTime)
            {
                positionQuery.EndDateTime = DateTime.Now;
                positionQuery.StartDateTime = DateTime.Now.AddHours(-1);
            }

            ArrayList positionList = new ArrayList();
            // MaximumPositionsRequired caps how many readings are returned for the chosen position
            // system within the window.
            m_positionData.GetPositions(
                positionQuery.PositionSystem,
                positionQuery.StartDateTime,
                positionQuery.EndDateTime,
                positionQuery.MaximumPositionsRequired,
                out positionList);
            positionQuery.SetResult(positionList);
        }

        private void GetCurrentZoneStatus(BusinessObjectQueryZoneStatus zoneQuery)
        {
            ZoneStatus zoneStatus = null;
            GetCurrentZoneStatus(zoneQuery.QueryDateTime, out zoneStatus);
            zoneQuery.SetResult(zoneStatus);
        }

        private void GetCurrentShiftName(BusinessObjectQueryCurrentShift shiftQuery)
        {
            char rosterCode = shiftQuery.RosterName; 
            // Here a blank roster code, as well as '@', means the model's current roster.
            if ( rosterCode == '@' || rosterCode == ' ' )
            {
                rosterCode = m_parentBusinessModel.CurrentShiftRosterCode;
            }

            Shift currShift = null;

            // DateTime.MaxValue in QueryDateTime asks for the shift in force now. Any other value
            // looks up the shift covering that moment.
            if ( shiftQuery.QueryDateTime == DateTime.MaxValue )
            {
                m_shiftRosterManager.GetCurrentShift(rosterCode, out currShift);           
            }
            else
            {
                m_shiftRosterManager.GetShift(shiftQuery.QueryDateTime, rosterCode, out currShift);      
            }

            // Fallback values when no shift is found: a key of zeros, and the no-current-shift
            // text for both the description and the abbreviation.
            string shiftKey = "0000000000";
            string shiftDescription = BusinessObjectResources.String_NoCurrentShift;
            string shiftAbbreviation = BusinessObjectResources.String_NoCurrentShift;

            if (currShift != null)
            {
                shiftKey = currShift.GetShiftKey();
                // Description and abbreviation are taken in the local machine's current culture.
                shiftDescription = currShift.GetShiftDescription(LocalMachineInformation.CurrentCulture);
                shiftAbbreviation = currShift.GetShiftAbbreviation(LocalMachineInformation.CurrentCulture);
            }

            shiftQuery.SetResult(new CodeDescriptionPair(shiftKey, shiftDescription, shiftAbbreviation));
        }

        //this functions remains in BusinessObject, as zones can be of many different types
        private void GetCurrentZoneStatus(DateTime queryDateTime, out ZoneStatus zoneStatus)
        {
            // A fresh ZoneStatus for the query time is the answer on every early return below.
            zoneStatus = new ZoneStatus(queryDateTime);
            try
            {
                // Zone status is only worked out while the model processes in real time. In any other state
                // the empty ZoneStatus built above is returned.
                if (this.m_parentBusinessModel.GetCurrentBusinessModelState() != BusinessModelState.processingRealTime)

                    return;

                ArrayList pastPositions = null;
                // The lock on the position store is held only for the read. At most two readings
                // from the MINEGRID system, from the earliest time up to queryDateTime, are
                // fetched.
                lock (this.m_positionData)
                {
                    this.m_positionData.GetPositions(
                    "MINEGRID",
                    DateTime.MinValue,
                    queryDateTime,
                    2,
                    out pastPositions);
                }
                // With no readings there is nothing to evaluate, so the empty status built above
                // is returned.
                if (pastPositions.Count == 0)
                    return;

                ZoneStatus currZoneStatus = null;
                // The last entry in the list is treated as the current reading, and its zone
                // status is worked out at the query time.
                PositionReading currPosReading = (PositionReading)pastPositions[pastPositions.Count - 1];
                GetZoneStatus(queryDateTime, currPosReading, out currZoneStatus);

                ZoneStatus prevZoneStatus = null;
                // With a second reading, the earlier one is evaluated at its own event time. With
                // only one reading, prevZoneStatus stays null and is passed on as null.
                if (pastPositions.Count > 1)
                {
                    PositionReading prevPosReading = (PositionReading)pastPositions[pastPositions.Count - 2];
                    GetZoneStatus(prevPosReading.EventTime, prevPosReading, out prevZoneStatus);
                }

                // The previous status is subtracted from the current one, and the outcome replaces
                // the empty status as the answer.
                currZoneStatus.SubtractPreviousZoneStatus(prevZoneStatus);

                zoneStatus = currZoneStatus;
            }
            catch (Exception ex)
            {
                // Errors are asserted, traced with the full exception text, and rethrown.
                MMDebug.Assert(false, ex.ToString());

                MMTrace.TraceError(TraceCategory.ApplicationTrace, "Error retrieving zone entry details: " + ex.ToString(), new object[0]);

                throw ex;
            }
        }

        private void GetTotalSummedMeasure(BusinessObjectQueryTotalMeasure measureQuery)
        {
            // Sums the measure over the query window. For RATE_PER_OPERATING_HOUR the sum is
            // divided by the operating hours in the same window. Example: 600 over 7200 operating
            // seconds is 600 / 2 = 300 per hour.
            double measureResult = m_measureData.GetTotalSummedMeasure(measureQuery.MeasureCode, measureQuery.StartDateTime, measureQuery.EndDateTime);
            if (measureQuery.MeasureCalculationType == BusinessObjectQuery.MeasureCalcTypes.RATE_PER_OPERATING_HOUR)
            {
                double operatingHrs = this.GetOperatingTime(measureQuery.StartDateTime, measureQuery.EndDateTime).TotalSeconds / (double)(60 * 60);

                // Zero operating hours gives 0 instead of a double division by zero, which would
                // produce infinity or NaN.
                if (operatingHrs == 0)
                {
                    measureResult = 0;
                }
                else
                {

                    measureResult = measureResult / operatingHrs;
                }
            }
            measureQuery.SetResult(measureResult);
        }

        private void GetTotalMaterialMovementsDumped(BusinessObjectQueryTotalMaterialMovementDumped movementQuery)
        {
            // Overload that passes false for forCurrentShift, so it takes the filtered date-range
            // path unless the object is lightweight.
            GetTotalMaterialMovementsDumped(movementQuery, false);
        }

        public double GetTotalMovementsForCurrentShift(string measureCode)
        {
            // Current-shift total for a measure code only, with no location, destination,
            // equipment or date filters.
            return m_movementData.GetTotalSummedMaterialMovementDumpedCurrentShift(measureCode);
        }

        private void GetTotalMaterialMovementsDumped(BusinessObjectQueryTotalMaterialMovementDumped movementQuery, bool forCurrentShift)
        {
            double movementTotal = 0;
            // Lightweight objects and current-shift requests use the stored current-shift totals.
            // These take only the measure code and ignore the query's locations, destinations,
            // loading equipment and dates. Otherwise all of those filters and the start and end
            // times are applied.
            if (m_isLightweight || forCurrentShift)
            {
                movementTotal = m_movementData.GetTotalSummedMaterialMovementDumpedCurrentShift(movementQuery.MeasureCode);
            }
            else
            {
                movementTotal = m_movementData.GetTotalSummedMaterialMovementDumped(movementQuery.MeasureCode, movementQuery.LocationCodes, movementQuery.DestinationCodes, movementQuery.LoadingEquipmentCodes, movementQuery.StartDateTime, movementQuery.EndDateTime);
            }
            // When parent objects are included, material loaded but not yet dumped is added on
            // top. It uses the same current-shift or date-range choice as above, and the
            // loading-equipment filter is not passed on this path.
            if (movementQuery.IncludeParentObjectsInCalculations)
            {
                // if this (an equipment attached to a pit) has exited a dump, but not moved, then add up what it has loaded but not yet dumped
                // (i.e. material still loaded
                if (m_isLightweight || forCurrentShift)
                {
                    movementTotal += m_movementData.GetTotalSummedMaterialMovementLoadedCurrentShift(movementQuery.MeasureCode);
                }
                else
                {
                    movementTotal += m_movementData.GetTotalQuantityOfDumpsLoadedButNotDumpedByMe(movementQuery.MeasureCode, movementQuery.LocationCodes, movementQuery.DestinationCodes, movementQuery.StartDateTime, movementQuery.EndDateTime);
                }
            }
            if (movementQuery.MeasureCalculationType == BusinessObjectQuery.MeasureCalcTypes.RATE_PER_OPERATING_HOUR)
            {
                double operatingHrs;
                TimeSpan opTime;
                opTime = this.GetOperatingTime(movementQuery.StartDateTime, movementQuery.EndDateTime);
                operatingHrs = (opTime.TotalSeconds) / (double)(60 * 60);
                // A negative operating time is clamped to zero hours, which makes the rate 0
                // instead of a negative figure. Example: 900 over 5400 seconds is 900 / 1.5 = 600
                // per hour.
                if (this.GetOperatingTime(movementQuery.StartDateTime, movementQuery.EndDateTime).TotalSeconds < 0)
                {
                    operatingHrs = 0;
                }
                if (operatingHrs == 0)
                {
                    movementTotal = 0;
                }
                else
                {
                    movementTotal = movementTotal / operatingHrs;
                }
            }

            // Caps the total so that positive infinity comes back as Double.MaxValue. NaN and
            // negative values pass through unchanged, because the comparison is false for them.
            if (movementTotal >= Double.MaxValue)
            {
                movementTotal = Double.MaxValue;
            }

            movementQuery.SetResult(movementTotal);
        }

        /// <summary>
        /// Does nothing at this level, so the query's result is left as it was unless a subclass
        /// overrides this method.
        /// </summary>
        protected virtual void GetEquipmentMeasureTransactions(BusinessObjectQueryEquipmentMeasureTransactions allocQuery)
        {
            // This query needs to be implemented in the equipment part of the business object
        }

        public virtual void GetEquipmentMeasureTransactions(DateTime startDate, DateTime endDate,
            List<String> equipmentCodes, out List<EquipmentMeasureTransaction> measureTransactions)
        {
            // The base version asserts and returns an empty list. Equipment subclasses are
            // expected to override it.
            MMDebug.Assert(false, "Should only be called on EQUIPMENT objects");
            measureTransactions = new List<EquipmentMeasureTransaction>();
        }

        public virtual void GetPersonMeasureTransactions(DateTime startDate, DateTime endDate,
            out List<PersonMeasureTransaction> measureTransactions)
        {
            // The base version returns an empty list for any range. A subclass holding person data
            // overrides it to return real entries.
            measureTransactions = new List<PersonMeasureTransaction>();
        }

        public virtual void GetLocationMeasureTransactions(DateTime startDate, DateTime endDate,
            out List<LocationMeasureTransaction> measureTransactions)
        {
            // The base version returns an empty list for any range. A subclass holding location
            // data overrides it to return real entries.
            measureTransactions = new List<LocationMeasureTransaction>();
        }

        /// <summary>
        /// Empty here, so no result is set for allocation measure queries unless a subclass
        /// overrides this method.
        /// </summary>
        protected virtual void GetAlloctnMeasureTransactions(BusinessObjectQueryAlloctnMeasureTransactions queryObject)
        {
            // This query needs to be implemented in the equipment part of the business object
        }

        /// <summary>
        /// Empty here, so qualification-violation queries get no result unless a subclass overrides
        /// this method.
        /// </summary>
        protected virtual void GetOperatorQualificationViolations(BusinessObjectQueryOpQualViolation queryObject)
        {
        }

        /// <summary>
        /// Empty here, so person transaction queries get no result unless a subclass overrides this
        /// method.
        /// </summary>
        protected virtual void GetPersonAlloctnTransactions(BusinessObjectQueryPersonTransactions queryObject)
        {
            // This query needs to be implemented for operator object
        }

        /// <summary>
        /// Empty here, so location measure queries get no result unless a subclass overrides this
        /// method.
        /// </summary>
        protected virtual void GetLocationMeasureTransactions(BusinessObjectQueryLocationMeasureTransactions queryObject)
        {
            // This query needs to be implemented in the location part of the business object
        }

        private void GetLocationStatusChangeTransactions(BusinessObjectQueryLocationStatusTransactions queryObject)
        {
            List<LocationStatusChangeTransaction> changeTransactions;
            GetLocationStatusChangeTransactions(queryObject.StartDateTime, queryObject.EndDateTime, out changeTransactions);
            // Copies the typed list into an ArrayList, the form passed to SetResult here. On a
            // base object the list is empty.
            ArrayList storageList = new ArrayList(changeTransactions);
            queryObject.SetResult(storageList);
        }

        protected virtual void GetLocationStatusChangeTransactions(DateTime startTime, DateTime endTime,
            out List<LocationStatusChangeTransaction> locationStatusChanges)
        {
            // This query needs to be implemented in the location part of the business object
            locationStatusChanges = new List<LocationStatusChangeTransaction>();
        }


        public BusinessObjectQuery CreateQueryObject(BusinessObjectQueryType queryType)
        {
            // The query is first built with the model's current roster, and then the roster is
            // replaced by '@'. This makes SubmitQuery resolve the roster at submit time, so a
            // roster change between creating and submitting the query is picked up.
            BusinessObjectQuery queryObject = CreateQueryObject(queryType, this.m_parentBusinessModel.CurrentShiftRosterCode);

            queryObject.ShiftRosterCode = '@';

            return queryObject;
        }

        public BusinessObjectQuery CreateQueryObject(BusinessObjectQueryType queryType, char shiftRosterCode )
        {
            BusinessObjectQuery queryObject = null;

            // Each type maps to exactly one query class, and it is the same class SubmitQuery
            // casts to for that type.
            switch (queryType)
            {
                case BusinessObjectQueryType.position:
                    queryObject = new BusinessObjectQueryPosition();
                    break;
                case BusinessObjectQueryType.totalSummedMeasure:
                    queryObject = new BusinessObjectQueryTotalMeasure();
                    break;
                case BusinessObjectQueryType.location:
                    queryObject = new BusinessObjectQueryAssignedLocation();
                    break;
                case BusinessObjectQueryType.totalMaterialMovementsDumped:
                    queryObject = new BusinessObjectQueryTotalMaterialMovementDumped();
                    break;
                case BusinessObjectQueryType.equipmentMeasureTransactions:
                    queryObject = new BusinessObjectQueryEquipmentMeasureTransactions();
                    break;
                case BusinessObjectQueryType.alloctnMeasureTransactions:
                    queryObject = new BusinessObjectQueryAlloctnMeasureTransactions();
                    break;
                case BusinessObjectQueryType.operatorQualificationViolations:
                    queryObject = new BusinessObjectQueryOpQualViolation();
                    break;
                case BusinessObjectQueryType.primaryAllocation:
                    queryObject = new BusinessObjectQueryPrimaryAllocation();
                    break;
                case BusinessObjectQueryType.propertySheet:
                    queryObject = new BusinessObjectQueryPropertySheet();
                    break;
                case BusinessObjectQueryType.statusExclusive:
                    queryObject = new BusinessObjectQueryExclusiveStatus();
                    break;
                case BusinessObjectQueryType.statusNonExclusive:
                    queryObject = new BusinessObjectQueryNonExclusiveStatus();
                    break;
                case BusinessObjectQueryType.attributeValueText:
                    queryObject = new BusinessObjectQueryAttributeTextValue();
                    break;
                case BusinessObjectQueryType.attributeValueNumeric:
                    queryObject = new BusinessObjectQueryAttributeNumericValue();
                    break;
                case BusinessObjectQueryType.attributeValueDateTime:
                    queryObject = new BusinessObjectQueryAttributeDateTimeValue();
                    break;
                case BusinessObjectQueryType.operatorRole:
                    queryObject = new BusinessObjectQueryOperatorRole();
                    break;
                case BusinessObjectQueryType.assignedDestination:
                    queryObject = new BusinessObjectQueryAssignedDestination();
                    break;
                case BusinessObjectQueryType.lastDumpLocation:
                    queryObject = new BusinessObjectQueryLastDumpLocation();
                    break;
                case BusinessObjectQueryType.primaryOperator:
                    queryObject = new BusinessObjectQueryPrimaryOperator();
                    break;
                case BusinessObjectQueryType.material:
                    queryObject = new BusinessObjectQueryMaterial();
                    break;
                case BusinessObjectQueryType.zoneStatus:
                    queryObject = new BusinessObjectQueryZoneStatus();
                    break;
                case BusinessObjectQueryType.shift:
                    queryObject = new BusinessObjectQueryCurrentShift();
                    break;
                case BusinessObjectQueryType.equipmentBeingLoaded:
                    queryObject = new BusinessObjectQueryEquipmentBeingLoaded();
                    break;
                case BusinessObjectQueryType.measureOnEquipmentBeingLoaded:
                    queryObject = new BusinessObjectQueryMeasureOnEquipmentBeingLoaded();
                    break;
                case BusinessObjectQueryType.attributeChangeEvents:
                    // Attribute-change queries come scoped to this object, so they pass the
                    // membership check in GetAttributeChangeEvents when submitted here.
                    List<IBusinessObjectReader> bos = new List<IBusinessObjectReader>();
                    bos.Add(this);
                    queryObject = new BusinessObjectQueryAttributeChangeEvents();
                    ((BusinessObjectQueryAttributeChangeEvents)queryObject).BusinessObjectsToQuery = bos;
                    break;
                case BusinessObjectQueryType.locationMeasureTransactions:
                    queryObject = new BusinessObjectQueryLocationMeasureTransactions();
                    break;
                case BusinessObjectQueryType.locationStatusTransactions:
                    queryObject = new BusinessObjectQueryLocationStatusTransactions();
                    break;
                case BusinessObjectQueryType.personMeasureTransactions:
                    queryObject = new BusinessObjectQueryPersonTransactions();
                    break;
                case BusinessObjectQueryType.queuedTrucks:
                    queryObject = new BusinessObjectQueryQueuedTrucks();
                    break;
                // Unlike SubmitQuery, an unsupported type here throws instead of only tracing.
                default:
                    MMDebug.Assert(false);
                    throw new InvalidBusinessObjectQueryType();
            }

            // Every created query defaults to the current shift window. SubmitQuery therefore
            // overwrites its time parameters unless the caller clears this flag before submitting.
            queryObject.UseCurrentShiftTimeRange = true;
            queryObject.ShiftRosterCode = shiftRosterCode;

            return queryObject;
        }

        #endregion

        #region IBusinessObject Members
        public bool GetAssignedLocation(DateTime queryTime, ref IBusinessObjectLocation location)
        {
            // Starts the allocation walk with an empty visited list.
            return this.GetAssignedLocation(queryTime, new List<BusinessObject>(), ref location);
        }

        private bool GetAssignedLocation(DateTime queryTime, List<BusinessObject> visitedObjects, ref IBusinessObjectLocation location)
        {
            bool retVal = false;
            MMDebug.Assert(visitedObjects != null);
            // A location answers with itself; any other object follows its primary allocation at
            // queryTime. Example: truck A is allocated to B and B to location L. A and then B are
            // added to visitedObjects, and L returns itself with true.
            if (this is BusinessObjectLocation)
            {
                location = (IBusinessObjectLocation)this;
                retVal = true;
            }
            else
            {
                BusinessObject assignedObject = null;
                this.m_primaryAllocations.GetAllocationBusinessObject(queryTime, ref assignedObject);

                // An object allocated to itself returns false and leaves location as the caller
                // passed it.
                if (assignedObject == this)
                {
                    // Bad things have happened, a circular loop has been detected. 
                    return false;
                }
                if (assignedObject == null)
                {
                    location = null;
                    retVal = false;
                }
                else
                {
                    // Ensure we don't revisit nodes that are circularly linked.
                    if (visitedObjects.Contains(this))
                    {
                        // A longer loop, such as A to B and back to A, is caught on the second
                        // visit to A. It also returns false and leaves location unchanged.
                        MMTrace.TraceError("Recursive allocation");
                        return false;
                    }
                    visitedObjects.Add(this);

                    retVal = assignedObject.GetAssignedLocation(queryTime, visitedObjects, ref location);
                }
            }
            return retVal;       
        }

        public bool GetAssignedDestination(DateTime queryTime, ref IBusinessObjectLocation destination)
        {
            bool retVal = false;

            // destination is cleared first, so it is null when no allocation exists at queryTime.
            // If the allocated object is not a location, the as-cast yields null, yet the method
            // still returns true.
            destination = null;

            BusinessObject assignedObject = null;
            this.m_destinationAllocations.GetAllocationBusinessObject(queryTime, ref assignedObject);
            if (assignedObject != null)
            {
                MMDebug.Assert(assignedObject is IBusinessObjectLocation);
                destination = assignedObject as IBusinessObjectLocation;
                retVal = true;
            }

            return retVal;
        }

        #endregion
    }
}
