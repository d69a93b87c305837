/*
 * Moves a business object's real-time and historic state in and out of sync and persistence forms.
 * GetRealTimeState reads the server-side real-time state and the current shift's measure and
 * movement data into a transport for one client, leaving out events that client submitted itself
 * unless forced. SubmitRealTimeStatus applies a received transport back onto the object through
 * its add and delete methods. GetHistoricChangeNotifications turns stored position and status
 * events within a time window into one sorted notification list. PopulateSerialisationContainer
 * and SerialiseBusinessObject move the data-store fields out to a BOSerCon container and back into
 * the object.
 */
using System;
using System.Collections.Generic;


using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

using CompactFormatter.Attributes;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    public abstract partial class BusinessObject : IBusinessObject, IBusinessObjectReader, IComparable
    {
        /// <summary>
        /// Serialisable holder for the object's data stores plus its token code and abbreviation.
        /// Each data-store field starts as a new, empty instance, so a freshly built container
        /// never carries null stores; EventsDeleted and the string fields start as null.
        /// </summary>
        [System.Serializable]
        public class BOSerCon
        {
            //Members
            public Dictionary<long, DateTime> EventsDeleted = null;
            public string TokenCode = null;
            public BusinessObjectType TokenType;
            protected string DisplayName = null;
            public string Abbreviation = null;

            public BusinessModelAllocationData PrimaryAllocations = new BusinessModelAllocationData();

            public BusinessModelAllocationData DestinationAllocations = new BusinessModelAllocationData();

            public BusinessModelPositionData PositionData = new BusinessModelPositionData();

            public BusinessModelStatusData StatusData = new BusinessModelStatusData();

            public BusinessModelAttributeData AttributeData = new BusinessModelAttributeData();

            public BusinessModelMeasureData MeasureData = new BusinessModelMeasureData();

            public BusinessModelMovementData MovementData = new BusinessModelMovementData();

            public BusinessObjectRealTimeState RealTimeServerState = new BusinessObjectRealTimeState();
        } // End of class BOSerCon

        #region Update Methods

        /// <summary>
        /// Builds the transport field by field from m_realTimeServerState and the measure and
        /// movement stores. Allocation, role, status and attribute events whose SubmittingClient
        /// equals requestingClientId are left out unless forceUpdateRegardlessOfEventTime is true,
        /// so a client is not sent back its own changes. Any exception is caught and asserted, not
        /// rethrown, so the caller may get a partly filled transport.
        /// </summary>
        public BusinessModelRealTimeSyncTransport GetRealTimeState(bool isRequestingEquipmentUnit,
            bool forceUpdateRegardlessOfEventTime, ClientId requestingClientId)
        {
            BusinessModelRealTimeSyncTransport realTimeServerState = new BusinessModelRealTimeSyncTransport();
            try
            {
                realTimeServerState.Id = m_realTimeServerState.GetBusinessObjectId();
                // Identity, last-update time and the dirty flag are copied before anything that
                // can throw, so even a partial transport identifies its object.
                realTimeServerState.DateLastUpdated = m_realTimeServerState.DateLastUpdated;    // always populate this info
                realTimeServerState.RealMobileStateIsDirty = m_realTimeServerState.RealMobileStateIsDirty;

                MMTrace.TraceInformation("BSYNC-PK-" + realTimeServerState.Id.Code + " DateLastUpdated = " + realTimeServerState.DateLastUpdated.ToShortTimeString());

                // Unlike the role, destination and event data below, the primary allocation is
                // sent whatever client submitted it.
                Allocation primaryAllocation = (Allocation)m_realTimeServerState.PrimaryAllocation;
                if (primaryAllocation != null) {
                    realTimeServerState.PrimaryAllocation = primaryAllocation;
                    MMTrace.TraceInformation("BSYNC-PK-" + realTimeServerState.Id.Code + " Primary Alloc Changed");
                }

                OperatorRoleEvent roleChangeEvent = m_realTimeServerState.OperatorRoleEvent;
                if (roleChangeEvent != null)
                {
                    if (roleChangeEvent.SubmittingClient != requestingClientId || forceUpdateRegardlessOfEventTime)
                    {
                        realTimeServerState.OperatorRole = roleChangeEvent;
                        MMTrace.TraceInformation("BSYNC-PK-" + realTimeServerState.Id.Code + " Role Changed");
                    }
                }
                Allocation destnAllocation = m_realTimeServerState.DestnAllocation;
                if (destnAllocation != null)
                {
                    if (destnAllocation.SubmittingClient != requestingClientId || forceUpdateRegardlessOfEventTime)
                    {
                        realTimeServerState.DestinationAllocation = destnAllocation;
                        MMTrace.TraceInformation("BSYNC-PK-" + realTimeServerState.Id.Code + " Destn Alloc Changed");
                    }
                }

                // The loop walks a copy of the status events, not the live dictionary. An event is
                // kept when another client sent it; for example, with events from clients A and B
                // and requester A, only B's event is sent, unless the force flag is set.
                Dictionary<string, StatusChangeEvent> cSec = new Dictionary<string, StatusChangeEvent>(
                    m_realTimeServerState.StatusChangeEvents);
                List<StatusChangeEvent> events = new List<StatusChangeEvent>();
                foreach (KeyValuePair<string, StatusChangeEvent> kv in cSec)
                {
                    if (kv.Value.SubmittingClient != requestingClientId || forceUpdateRegardlessOfEventTime)
                    {
                        events.Add(kv.Value);
                    }
                }

                // StatusEvents is set only when at least one event passes the filter; otherwise
                // the transport keeps whatever value it was built with.
                if (events.Count > 0)
                {
                    realTimeServerState.StatusEvents = events;
                    MMTrace.TraceInformation("BSYNC-PK-" + realTimeServerState.Id.Code + " Status Changed");
                }

                MMTrace.TraceInformation("BSYNC-PK-" + realTimeServerState.Id.Code + " Attributes");
                // Same copy-then-filter rule as the status events, applied to attribute value
                // events.
                Dictionary<string, AttributeValueEvent> attrSec = new Dictionary<string, AttributeValueEvent>(
                    m_realTimeServerState.AttributeEvents);
                List<AttributeValueEvent> attrEvents = new List<AttributeValueEvent>();
                foreach (KeyValuePair<string, AttributeValueEvent> kv in attrSec)
                {
                    if (kv.Value.SubmittingClient != requestingClientId || forceUpdateRegardlessOfEventTime)
                    {
                        attrEvents.Add(kv.Value);
                    }
                }

                if (attrEvents.Count > 0)
                {
                    realTimeServerState.AttributeEvents = attrEvents;
                    MMTrace.TraceInformation("BSYNC-PK-" + realTimeServerState.Id.Code + " Attributes Changed");
                }

                MMTrace.TraceInformation("BSYNC-PK-" + realTimeServerState.Id.Code + " Deleted");
                // Deleted hash codes are always copied in full, with no filtering by submitting
                // client.
                realTimeServerState.DeletedHashcodes = new List<long>(m_realTimeServerState.DeletedHashCodes);

                MMTrace.TraceInformation("BSYNC-PK-" + realTimeServerState.Id.Code + " Shift");
                // With no current shift the start stays at DateTime.MaxValue, so the measure query
                // below asks for the range from MaxValue to MaxValue.
                DateTime shiftStartTime = DateTime.MaxValue;
                Shift curShift = this.CurrentShift;
                if (curShift != null)
                    shiftStartTime = curShift.ShiftStartDateTime;
                List<MeasureReading> readings = null;

                MMTrace.TraceInformation("BSYNC-PK-" + realTimeServerState.Id.Code + " Measures");
                m_measureData.GetMeasureReadingArrayWithDerived(shiftStartTime, DateTime.MaxValue, out readings);
                MMTrace.TraceInformation("BSYNC-PK-" + realTimeServerState.Id.Code + " After MeasureArray");
                Dictionary<string, double> total = new Dictionary<string, double>();
                // Sums readings per measure code and tracks the latest reading time. For example,
                // readings A=2, A=3 and B=1 give totals {A:5, B:1}.
                // LastMeasureEventTimeFromCallingClient ends at the latest event time among the
                // readings, and only moves forward from its starting value.
                foreach (MeasureReading r in readings)
                {
                    if (r.EventDateTime > realTimeServerState.LastMeasureEventTimeFromCallingClient)
                        realTimeServerState.LastMeasureEventTimeFromCallingClient = r.EventDateTime;
                    if (total.ContainsKey(r.MeasureCode) == false)
                    {
                        total.Add(r.MeasureCode, 0);
                    }

                    total[r.MeasureCode] += r.MeasureValue;
                }

                realTimeServerState.TotalMeasures = total;
                MMTrace.TraceInformation("BSYNC-PK-" + realTimeServerState.Id.Code + " Movements");
                Dictionary<string, double> totalDumped = new Dictionary<string, double>();

                List<MovementDumped> movementDumpedList;
                (this.m_movementData).GetDumpEventsForCurrentShift(curShift, out movementDumpedList);

                MMTrace.TraceInformation("BSYNC-PK-" + realTimeServerState.Id.Code + " After movements grab");
                // Dump totals need both a current shift and a dump list. Events before the shift
                // start are skipped even if returned, and the rest are summed per measure code the
                // same way as the measures above.
                if (curShift != null && movementDumpedList != null)
                {
                    foreach (MovementDumped md in movementDumpedList)
                    {
                        if (md.EventDateTime >= curShift.ShiftStartDateTime)
                        {
                            if (md.EventDateTime > realTimeServerState.LastMovementDumpedEventTimeFromCallingClient)
                                realTimeServerState.LastMovementDumpedEventTimeFromCallingClient = md.EventDateTime;

                            if (totalDumped.ContainsKey(md.MeasureCode) == false)
                            {
                                totalDumped.Add(md.MeasureCode, 0);
                            }
                            totalDumped[md.MeasureCode] += md.Quantity;
                        }
                    } // End of iterate through all dump events
                }

                realTimeServerState.TotalMovementsDumped = totalDumped;

                // Starts as an empty dictionary, so non-loading objects still send a non-null
                // total; it is replaced only when this object is equipment that reports itself as
                // a loading unit.
                realTimeServerState.TotalMovementsLoaded
                    = new Dictionary<string, double>();

                // Only if this object is actually a mobile...
                IBusinessObjectEquipment equipInterface = this as IBusinessObjectEquipment;
                if (equipInterface != null && equipInterface.IsLoadingUnit() == true)
                {
                    Dictionary<string, double> totalLoaded = null;

                    MMTrace.TraceInformation("BSYNC-PK-" + realTimeServerState.Id.Code + " Total Load");
                    m_currentShiftsLoadedByMe.GetTotal(curShift, out totalLoaded);
                    realTimeServerState.TotalMovementsLoaded = totalLoaded;
                }

                MMTrace.TraceInformation("BSYNC-PK-" + realTimeServerState.Id.Code + " Calibrations");
                // Calibrations are sent as a new list holding the same items, whatever client
                // submitted them.
                realTimeServerState.MeasureCalibrations = new List<MeasureCalibration>(m_realTimeServerState.MeasureCalibrations);
                MMTrace.TraceInformation("BSYNC-PK-" + realTimeServerState.Id.Code + " End");
            }
            catch (Exception ex)
            {
                // Failures are reported through the assert only; execution continues to return
                // whatever was filled in before the failure.
                MMDebug.Assert(false, ex.ToString());
            }
            return realTimeServerState;
        }

        /// <summary>
        /// Collects this object and the objects tied to it at the moment of the call: primary
        /// allocation, assigned location, assigned destination and primary operator. Each lookup
        /// reads DateTime.Now separately. Location, destination and operator are added only if not
        /// already in the list. On an exception the error is logged and the list gathered so far is
        /// still returned, always starting with this object.
        /// </summary>
        public void GetRelatedObjects(out List<IBusinessObject> allRelatedObjects)
        {
            allRelatedObjects = new List<IBusinessObject>();

            allRelatedObjects.Add(this);

            try
            {
                IBusinessObject primaryAlloc = null;
                GetPrimaryAllocation(DateTime.Now, ref primaryAlloc);
                if (primaryAlloc != null)
                {
                    allRelatedObjects.Add(primaryAlloc);
                }

                IBusinessObjectLocation assignedLocation = null;
                GetAssignedLocation(DateTime.Now, ref assignedLocation);
                // Location results are interfaces that may not also be IBusinessObject; the cast
                // yields null in that case and the object is skipped.
                IBusinessObject ioAssignedLocation = assignedLocation as IBusinessObject;
                if (ioAssignedLocation != null && allRelatedObjects.Contains(ioAssignedLocation) == false)
                {
                    allRelatedObjects.Add(ioAssignedLocation);
                }

                IBusinessObjectLocation assignedDestination = null;
                GetAssignedDestination(DateTime.Now, ref assignedDestination);
                IBusinessObject ioAssignedDestination = assignedDestination as IBusinessObject;
                if (ioAssignedDestination != null && allRelatedObjects.Contains(ioAssignedDestination) == false)
                {
                    allRelatedObjects.Add(ioAssignedDestination);
                }

                IBusinessObjectPerson primaryOperator = null;
                GetPrimaryOperator(DateTime.Now, ref primaryOperator);
                IBusinessObject ioPrimaryOperator = primaryOperator as IBusinessObject;
                if (ioPrimaryOperator != null && allRelatedObjects.Contains(ioPrimaryOperator) == false)
                {
                    allRelatedObjects.Add(ioPrimaryOperator);
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                MMTrace.TraceError(TraceCategory.AppError, "Error Getting business objects related to this business object: " + ex.ToString());
            }

            return;
        }

        #endregion                  

        #region Clear Data
        public void ClearAllAllocations()
        {
            // Locks the allocation store itself, so clearing waits for any other code holding a
            // lock on the same instance.
            lock (m_primaryAllocations)
            {
                m_primaryAllocations.ClearAll();
            }
        }

        #endregion

        #region Change Notifications

        // Gets all events between the given times
        // for all event types that the client requires.
        public void GetHistoricChangeNotifications(DateTime startDateTime, DateTime endDateTime,
            BusinessModelDataElement requiredElements,
            out List<BusinessModelChangeNotification> notifications)
        {
            // The out list is assigned before the try, so it is never left unassigned even when an
            // exception is rethrown.
            notifications = new List<BusinessModelChangeNotification>();
            try
            {
                // requiredElements is a flag set; each element type is gathered only when its bit
                // is present, and both can be gathered in one call.
                if ((requiredElements & BusinessModelDataElement.position) > 0)
                {
                    GetHistoricPositionNotifications(startDateTime, endDateTime, ref notifications);
                }

                if ((requiredElements & BusinessModelDataElement.status) > 0)
                {
                    GetHistoricStatusNotifications(startDateTime, endDateTime, ref notifications);
                }

                // Sort remaining notifications in time order
                notifications.Sort();
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Error obtaining historic change notifications: " + ex.ToString());
                MMDebug.Assert(false, ex.ToString());
                // Unlike GetRealTimeState, errors here are logged and then rethrown to the caller.
                throw;
            }
        }

        /// <summary>
        /// Adds one notification per stored position reading in the window. Each carries the
        /// reading's time, its locally-generated flag and its event hash code, with both other
        /// flags false. Appends to the caller's list without clearing it.
        /// </summary>
        private void GetHistoricPositionNotifications(DateTime startDateTime, DateTime endDateTime,
            ref List<BusinessModelChangeNotification> notifications)
        {
            try
            {
                MMDebug.Assert(notifications != null);

                List<PositionReading> positionReadings = null;
                m_positionData.GetPositionReadingArray(startDateTime, endDateTime, out positionReadings);
                MMDebug.Assert(positionReadings != null);

                foreach (PositionReading positionReading in positionReadings)
                {
                    notifications.Add(new BusinessModelChangeNotification(
                        BusinessModelDataElement.position, positionReading.EventTime,
                        false, false, positionReading.IsLocallyGeneratedEvent, positionReading.EventHashCode));
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Appends status notifications for only the PRIMARY and CYCLE categories, PRIMARY first;
        /// other status categories are never included. Each notification also carries the event's
        /// status category as a parameter. Final time order comes from the caller's sort, not from
        /// this method.
        /// </summary>
        private void GetHistoricStatusNotifications(DateTime startDateTime, DateTime endDateTime,
            ref List<BusinessModelChangeNotification> notifications)
        {
            try
            {
                MMDebug.Assert(notifications != null);

                List<StatusChangeEvent> statusChangeEvents = null;
                BusinessModelChangeNotification notification = null;

                // Primary status
                m_statusData.GetAllStatusChangeEvents("PRIMARY",
                    startDateTime, endDateTime, out statusChangeEvents);
                MMDebug.Assert(statusChangeEvents != null);

                foreach (StatusChangeEvent statusChangeEvent in statusChangeEvents)
                {
                    notification = new BusinessModelChangeNotification(
                        BusinessModelDataElement.status, statusChangeEvent.EventDateTime, false, false,
                        statusChangeEvent.IsLocallyGeneratedEvent, statusChangeEvent.EventHashCode);
                    notification.SetParameter(BusinessModelChangeNotification.ParameterName.statusCategory,
                        statusChangeEvent.StatusCategory);
                    notifications.Add(notification);
                }

                // Cycle status
                m_statusData.GetAllStatusChangeEvents("CYCLE",
                    startDateTime, endDateTime, out statusChangeEvents);
                // The same out variable is reused for the second query, so the first category's
                // list is no longer reachable after this call.
                MMDebug.Assert(statusChangeEvents != null);

                foreach (StatusChangeEvent statusChangeEvent in statusChangeEvents)
                {
                    notification = new BusinessModelChangeNotification(
                        BusinessModelDataElement.status, statusChangeEvent.EventDateTime, false,
                        false, statusChangeEvent.IsLocallyGeneratedEvent, statusChangeEvent.EventHashCode);
                    notification.SetParameter(BusinessModelChangeNotification.ParameterName.statusCategory,
                        statusChangeEvent.StatusCategory);
                    notifications.Add(notification);
                }
            }
            catch (Exception ex)
            {
                MMDebug.Assert(false, ex.ToString());
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Applies a received transport in a fixed order: status events, attribute events, primary
        /// allocation, destination allocation, calibrations, and deletions last. Every part is
        /// optional and skipped when null. There is no rollback: if one step throws, parts applied
        /// before it stay applied and the exception goes to the caller.
        /// </summary>
        public virtual void SubmitRealTimeStatus(Shift currentShift,
            BusinessModelRealTimeSyncTransport realTimeState)
        {
            try
            {
                if (realTimeState.StatusEvents != null)
                {
                    foreach (StatusChangeEvent statusChange in realTimeState.StatusEvents)
                    {
                        AddStatusChange(statusChange);
                    }
                }

                if (realTimeState.AttributeEvents != null)
                {
                    foreach (AttributeValueEvent attrEvent in realTimeState.AttributeEvents)
                    {
                        AddAttributeValueChange(attrEvent);
                    }
                }

                if (realTimeState.PrimaryAllocation != null)
                {
                    AddPrimaryAllocationEvent(realTimeState.PrimaryAllocation);
                }

                if (realTimeState.DestinationAllocation != null)
                {
                    AddDestinationAllocationEvent(realTimeState.DestinationAllocation);
                }

                if (realTimeState.MeasureCalibrations != null)
                {
                    foreach (MeasureCalibration measCalibration in realTimeState.MeasureCalibrations)
                    {
                        AddMeasureCalibration(measCalibration);
                    }
                }

                // Deletions run after all additions from the same transport have been applied.
                if (realTimeState.DeletedHashcodes != null)
                {
                    foreach (long hashcode in realTimeState.DeletedHashcodes)
                    {
                        DeleteEvent(hashcode);
                    }
                }
            }
            catch (Exception ex)
            {
                // Error!
                throw;
            }
            return;
        }

        #region Class Closure Methods

        /// <summary>
        /// Despite its name, this reads from the container: it assigns the container's nine data
        /// stores to this object's fields. TokenCode and Abbreviation are written by
        /// PopulateSerialisationContainer but are not read back here. Because m_primaryAllocations
        /// is replaced, code locking on the old instance no longer shares a lock with code locking
        /// the new one.
        /// </summary>
        public virtual void SerialiseBusinessObject(BOSerCon container)
        {
            m_attributeData = container.AttributeData;
            m_destinationAllocations = container.DestinationAllocations;
            m_eventsDeleted = container.EventsDeleted;
            m_measureData = container.MeasureData;
            m_positionData = container.PositionData;
            m_primaryAllocations = container.PrimaryAllocations;
            m_realTimeServerState = container.RealTimeServerState;
            m_statusData = container.StatusData;
            m_movementData = container.MovementData;

            return;
        }

        /// <summary>
        /// Writes the same nine data stores into the container, plus the abbreviation and token
        /// code. Overridable so derived types can add their own state.
        /// </summary>
        protected virtual void PopulateSerialisationContainer(BOSerCon container)
        {
            container.Abbreviation = Abbreviation;
            container.AttributeData = m_attributeData;
            container.DestinationAllocations = m_destinationAllocations;
            container.EventsDeleted = m_eventsDeleted;
            container.MeasureData = m_measureData;
            container.PositionData = m_positionData;
            container.PrimaryAllocations = m_primaryAllocations;
            container.RealTimeServerState = m_realTimeServerState;
            container.StatusData = m_statusData;
            container.TokenCode = m_tokenCode;
            container.MovementData = m_movementData;

            return;
        }
        #endregion
    } // End of public class BusinessObject : IBusinessObject
}
