/*
 * Keeps a business object's listeners informed of changes and builds the lists of related items it
 * may use. When an event is deleted by hash code, each event store is tried in turn. Every store
 * that held the event raises a change notification on this object, and for allocations and
 * movements also on the related parent or allocated objects. Allocation changes then cascade down
 * to objects allocated here, and movement changes travel up the primary allocation chain.
 * AppendAffectedTimeRangeToNotification sets how long a notification's effect lasts, reading the
 * queryEndWindowTime parameter of the kind DeleteEvent attaches. The valid-list methods read
 * active lists from cached reference token groups and fall back to all objects of that kind when
 * no list is configured, while transaction attribute lookups read a token attribute from the
 * reference data version in force at the event time.
 */
namespace Lanbedex.Dralelix.BusinessObjectModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
    using Lanbedex.Dralelix.Common;
    using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
    using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;

    public abstract partial class BusinessObject : IBusinessObject, IBusinessObjectReader, IComparable
    {
        #region Event Management

        /// <summary>
        /// Sets ChangeWindowEndDateTime, the time up to which a change stays in effect. The local
        /// startTime actually holds that end: it starts at the change time and each changed element
        /// may move it. Order matters, because the shift/equipment block overwrites whatever
        /// earlier blocks found, while later blocks can only push it later. Example: an attribute
        /// changed at 10:00, with its next change at 11:30 and a shift ending at 18:00, gives an
        /// end of 11:30.
        /// </summary>
        private void AppendAffectedTimeRangeToNotification(BusinessModelChangeNotification changeNotification)
        {
            try
            {
                // With the flag off, the notification keeps whatever end time it already had.
                if (!CalculateTimeWindowForChangeNotifications)
                    return;

                DateTime startTime = changeNotification.ChangedEventDateTime;

                if (changeNotification.HasDataElementChanged(BusinessModelDataElement.attributeValue))
                {
                    String attribCode = "";
                    AttributeValueEvent av = null;
                    changeNotification.GetParameter(BusinessModelChangeNotification.ParameterName.attributeName, ref attribCode);
                    // Searches from one second after the change time for the next change of the
                    // same attribute, so the window runs until that attribute changes again.
                    if (this.m_attributeData.GetNextAttributeChangeEvent(changeNotification.ChangedEventDateTime.AddSeconds(1), attribCode, out av))
                        if (av.EventDateTime > startTime)
                            startTime = av.EventDateTime;
                }

                if (changeNotification.HasDataElementChanged(BusinessModelDataElement.peopleAllocatedToMe))
                {
                    // Operator role changes exist only on people; for any other object this
                    // element leaves the end time unchanged.
                    BusinessObjectPerson bp = this as BusinessObjectPerson;
                    if (bp != null)
                    {
                        OperatorRoleEvent ore = null;
                        if (bp.OpRoles.GetNextRoleChangeEvent(changeNotification.ChangedEventDateTime.AddSeconds(1), out ore))
                            if (ore.EventDateTime > startTime)
                                startTime = ore.EventDateTime;
                    }
                }

                if (changeNotification.HasDataElementChanged(BusinessModelDataElement.primaryAllocation))
                {
                    Allocation alloc = null;
                    // With no later primary allocation the effect is open-ended, so the end
                    // becomes DateTime.MaxValue and is only cut back by the shift clamp at the
                    // end.
                    if (this.m_primaryAllocations.GetNextAllocationObject(changeNotification.ChangedEventDateTime.AddSeconds(1), out alloc))
                    {
                        if (alloc.EventDateTime > startTime)
                            startTime = alloc.EventDateTime;
                    }
                    else
                        startTime = DateTime.MaxValue;
                }

                if (changeNotification.HasDataElementChanged(BusinessModelDataElement.shift) ||
                    changeNotification.HasDataElementChanged(BusinessModelDataElement.equipmentAllocatedToMe))
                {
                    List<Allocation> primaryAllocations = null;

                    List<BusinessObject> businessObjects = null;
                    GetRegisteredAllocatedObjects(out businessObjects);
                    this.m_parentBusinessModel.GetPrimaryAllocationObjects(businessObjects, changeNotification.ChangedEventDateTime.AddSeconds(1), changeNotification.ChangedEventDateTime.AddDays(2), Code, Type, out primaryAllocations);
                    DateTime soonestEndDateTime = DateTime.MaxValue;
                    DateTime shiftTime = DateTime.MaxValue;
                    // DeleteEvent sets queryEndWindowTime to the time of the next allocation; when
                    // it is present it becomes the limit, otherwise the limit starts open.
                    if (changeNotification.GetParameter(BusinessModelChangeNotification.ParameterName.queryEndWindowTime, ref shiftTime))
                        soonestEndDateTime = shiftTime;

                    // end this notification no later than the end of the shift.
                    Shift nextShift = null;
                    this.m_parentBusinessModel.GetShift(changeNotification.ChangedEventDateTime, out nextShift);
                    if (nextShift != null && soonestEndDateTime > nextShift.ShiftEndDateTime)
                        soonestEndDateTime = nextShift.ShiftEndDateTime;
                    // Unlike the other blocks, this assigns outright and replaces any end found
                    // above. For example, a primary allocation end of DateTime.MaxValue becomes
                    // the shift end or the queried limit.
                    startTime = soonestEndDateTime;

                }

                if (changeNotification.HasDataElementChanged(BusinessModelDataElement.status))
                {
                    String statusClassification = "";
                    StatusChangeEvent av = null;
                    // The status category attached by NotifyParentObjectThatStatusHasChanged
                    // restricts the search to the next change within that same category.
                    changeNotification.GetParameter(BusinessModelChangeNotification.ParameterName.statusCategory, ref statusClassification);
                    if (this.m_statusData.GetNextStatusChangeEvent(changeNotification.ChangedEventDateTime.AddSeconds(1), statusClassification, out av))
                        if (av.EventDateTime > startTime)
                            startTime = av.EventDateTime;
                }

                if (changeNotification.HasDataElementChanged(BusinessModelDataElement.position) ||
                    changeNotification.HasDataElementChanged(BusinessModelDataElement.measure) ||
                    changeNotification.HasDataElementChanged(BusinessModelDataElement.materialMovement))
                {
                    // Position, measure and movement changes only ensure that the window reaches
                    // the change time itself.
                    if (changeNotification.ChangedEventDateTime > startTime)
                        startTime = changeNotification.ChangedEventDateTime;
                }

                Shift s = null;
                // Final clamp: no window runs past the end of the shift containing the window
                // start. If no shift is found the end stays unclamped, possibly at
                // DateTime.MaxValue.
                this.m_parentBusinessModel.GetShift(changeNotification.ChangeWindowStartDateTime, out s);
                if (s != null)
                {
                    if (startTime > s.ShiftEndDateTime)
                        startTime = s.ShiftEndDateTime;
                }

                changeNotification.ChangeWindowEndDateTime = startTime;
            }
            catch (Exception e)
            {
                // The assertion flags the failure in debug builds, and the rethrow still passes it
                // on to the caller.
                MMDebug.Assert(false, e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Raises a primaryAllocation change on this object, then repeats it for each object
        /// allocated here between eventDateTime and this object's next allocation, using the time
        /// each was allocated. recursiontrap counts depth: callers start at 0 and levels 0 to 5
        /// run, so at most six levels including the starting object are notified.
        /// </summary>
        private void NotifyThatPrimaryAllocationTreeHasChanged(DateTime eventDateTime, bool eventWasDeleted, bool eventWasEdited, bool isLocallyGeneratedEvent, long eventKey, int recursiontrap)
        {
            if (recursiontrap > 5)
                return; // there's a recursion loop

            BusinessModelChangeNotification bcm = new BusinessModelChangeNotification(BusinessModelDataElement.primaryAllocation, eventDateTime, eventWasDeleted, eventWasEdited, isLocallyGeneratedEvent, eventKey);
            RaiseBusinessObjectChangedEvent(bcm);

            List<KeyValuePair<IBusinessObject, DateTime>> allocatedObjects = null;

            Allocation next = null;

            DateTime futureStop = DateTime.MaxValue;
            // With no later allocation, futureStop is DateTime.MaxValue, so every object allocated
            // from eventDateTime onwards is visited.
            if (this.m_primaryAllocations.GetNextAllocationObject(eventDateTime.AddSeconds(1), out next))
                futureStop = next.EventDateTime;

            GetAllocatedObjects(eventDateTime, futureStop, out allocatedObjects);

            BusinessObject bo = null;
            foreach (KeyValuePair<IBusinessObject, DateTime> allocatedObject in allocatedObjects)
            {
                bo = allocatedObject.Key as BusinessObject;
                // Each child is called with its own allocation time and a depth one higher, and
                // the check at the top ends the descent.
                bo.NotifyThatPrimaryAllocationTreeHasChanged(allocatedObject.Value, true, false, false, 888, recursiontrap + 1);
            }
        }

        /// <summary>
        /// A material type change is reported to listeners as an attributeValue change on this
        /// object only; nothing is passed to parents or children.
        /// </summary>
        protected void NotifyThatMaterialTypeHasChanged(DateTime eventDateTime, bool eventWasDeleted, bool eventWasEdited, bool isLocallyGeneratedEvent, long eventKey)
        {
            BusinessModelChangeNotification bcm = new BusinessModelChangeNotification(BusinessModelDataElement.attributeValue, 
                eventDateTime, eventWasDeleted, eventWasEdited, isLocallyGeneratedEvent, eventKey);
 
            RaiseBusinessObjectChangedEvent(bcm);
        }

        public void NotifyThatMaterialMovementsTreeHasChanged(DateTime eventDateTime, bool eventWasDeleted, bool eventWasEdited, bool isLocallyGeneratedEvent, long eventKey)
        {
            // Seeds an empty visited list so the recursive walk up the allocation chain can track
            // which parents it has already notified.
            NotifyThatMaterialMovementsTreeHasChanged(new List<BusinessObject>(), eventDateTime, eventWasDeleted, eventWasEdited, isLocallyGeneratedEvent, eventKey);

        }

        /// <summary>
        /// Walks up the primary allocation chain at eventDateTime. The parent is handled first,
        /// recursively, and this object raises its own materialMovement change last, so the topmost
        /// object notifies first. Each parent is added to visitedObjects before the recursion, so a
        /// loop in the chain does not recurse again into a parent already handled.
        /// </summary>
        private void NotifyThatMaterialMovementsTreeHasChanged(List<BusinessObject> visitedObjects, DateTime eventDateTime, bool eventWasDeleted, bool eventWasEdited, bool isLocallyGeneratedEvent, long eventKey)
        {
            MMDebug.Assert(visitedObjects != null);     // this is for setting the original list.
            
            BusinessModelChangeNotification bcm = new BusinessModelChangeNotification(BusinessModelDataElement.materialMovement,
                eventDateTime, eventWasDeleted, eventWasEdited, isLocallyGeneratedEvent, eventKey);

            IBusinessObject allocationBusinessObject = null;
            this.GetPrimaryAllocation(eventDateTime, ref allocationBusinessObject);
            if (allocationBusinessObject != null)
            {
                if (!visitedObjects.Contains(allocationBusinessObject as BusinessObject))
                {
                    visitedObjects.Add(allocationBusinessObject  as BusinessObject);
                    ((allocationBusinessObject as BusinessObject)).NotifyThatMaterialMovementsTreeHasChanged(visitedObjects, eventDateTime, eventWasDeleted, eventWasEdited, isLocallyGeneratedEvent, eventKey);
                }
            }

            RaiseBusinessObjectChangedEvent(bcm);
        }

        /// <summary>
        /// Unlike the other notifiers, this raises the status change on the parent this object is
        /// allocated to at eventTime, not on this object. It carries the status category so the
        /// next change of the same category can be found. Without a parent, nothing is raised.
        /// </summary>
        private void NotifyParentObjectThatStatusHasChanged(String statusClassification, DateTime eventTime, bool wasDeleted, bool wasEdited, bool localEvent, long eventKey)
        {
            BusinessModelChangeNotification bcm = new BusinessModelChangeNotification(
                BusinessModelDataElement.status,
                eventTime,
                wasDeleted,
                wasEdited,
                localEvent,
                eventKey);

            bcm.SetParameter(BusinessModelChangeNotification.ParameterName.statusCategory, statusClassification);

            IBusinessObject parentObject = null;

            this.GetPrimaryAllocation(eventTime, ref parentObject);
            if (parentObject != null)
                (parentObject as BusinessObject).RaiseBusinessObjectChangedEvent(bcm);
        }

        /// <summary>
        /// Delete an event based on its original input (unconverted by calendars etc.)
        /// </summary>
        public virtual bool DeleteEvent(long eventHashCode)
        {
            // Starts with the flag false, so the result is true only if some event store held the
            // hash.
            return DeleteEvent(eventHashCode, false);
        }

        /// <summary>
        /// Delete an event based on its original input (unconverted by calendars etc.)
        /// </summary>
        protected bool DeleteEvent(long eventHashCode, bool eventWasDeleted)
        {
            // The eventWasDeleted argument is only a starting value: passing true makes the method
            // return true and refresh real-time state even when no store matched. The same hash is
            // tried against every store in turn, and each successful RemoveEvent overwrites
            // eventDateTime with the removed event's time, which that block's notifications then
            // use.
            BusinessModelChangeNotification bcm = null;
            DateTime eventDateTime = DateTime.MinValue;

            Allocation deletedAlloc = null;
            // Read before RemoveEvent so that the object the allocation pointed at is still known
            // for the notification below.
            m_primaryAllocations.GetAllocationByEventHashCode(eventHashCode, out deletedAlloc);

            if (m_primaryAllocations.RemoveEvent(eventHashCode, ref eventDateTime))
            {
                IBusinessObject bo = null;
                DateTime nextAllocChanged = DateTime.MaxValue;
                Allocation nextAlloc = null;
                // nextAllocChanged tells listeners how far the removed allocation's effect
                // reached. With no later allocation, it is DateTime.MaxValue, as in AddAllocation.
                if (m_primaryAllocations.GetNextAllocationObject(eventDateTime.AddSeconds(1), out nextAlloc))
                    nextAllocChanged = nextAlloc.EventDateTime;

                // The object this one was allocated to is told it lost equipment.
                // queryEndWindowTime carries nextAllocChanged so that its window can end when the
                // next allocation begins.
                if (deletedAlloc != null && m_parentBusinessModel.GetBusinessObject(deletedAlloc.AllocType, deletedAlloc.AllocCode, ref bo))
                {
                    bcm = new BusinessModelChangeNotification(BusinessModelDataElement.equipmentAllocatedToMe, eventDateTime, true, true, false, eventHashCode);
                    bcm.SetParameter(BusinessModelChangeNotification.ParameterName.queryEndWindowTime, nextAllocChanged);
                    (bo as BusinessObject).RaiseBusinessObjectChangedEvent(bcm);
                }

                bcm = new BusinessModelChangeNotification(BusinessModelDataElement.primaryAllocation, eventDateTime, true, true, false, eventHashCode);
                RaiseBusinessObjectChangedEvent(bcm);
                // Each block that removes an event also records the hash and its time through
                // StoreThatEventWasDeleted.
                StoreThatEventWasDeleted(eventHashCode, eventDateTime);
                eventWasDeleted = true;

                // notify any items allocated to this location that the location on which they're relying has changed
                // this is because potentially the material or status on equipment allocated at this location
                // have also changed.
                NotifyChildAllocationsAboutDeletedEvent(eventDateTime);

                // NotifyChildAllocationsAboutDeletedEvent doesn't notify the primary allocation, because it can't already be deleted.
                // so.... need to notify ourself and parent that this allocation was deleted
                if (GetPrimaryAllocation(eventDateTime, ref bo))
                {
                    // GetPrimaryAllocation runs after the removal, so it sees only the allocations
                    // that remain. The object found is notified with the same window end as the
                    // former parent.
                    bcm = new BusinessModelChangeNotification(BusinessModelDataElement.equipmentAllocatedToMe, eventDateTime, true, true, false, eventHashCode);
                    bcm.SetParameter(BusinessModelChangeNotification.ParameterName.queryEndWindowTime, nextAllocChanged);
                    (bo as BusinessObject).RaiseBusinessObjectChangedEvent(bcm);
                }
            }

            // The hash is tried against every store, so a hash found in several stores raises one
            // notification per store.
            if (m_positionData.RemoveEvent(eventHashCode, ref eventDateTime))
            {
                bcm = new BusinessModelChangeNotification(BusinessModelDataElement.position, eventDateTime, true, true, false, eventHashCode);
                RaiseBusinessObjectChangedEvent(bcm);
                StoreThatEventWasDeleted(eventHashCode, eventDateTime);
                eventWasDeleted = true;
            }

            if (m_measureData.RemoveEvent(eventHashCode, ref eventDateTime))
            {
                bcm = new BusinessModelChangeNotification(BusinessModelDataElement.measure, eventDateTime, true, true, false, eventHashCode);
                RaiseBusinessObjectChangedEvent(bcm);
                StoreThatEventWasDeleted(eventHashCode, eventDateTime);
                eventWasDeleted = true;
            }


            if (m_movementData.RemoveEvent(eventHashCode, ref eventDateTime))
            {
                bcm = new BusinessModelChangeNotification(BusinessModelDataElement.materialMovement, eventDateTime, true, true, false, eventHashCode);
                RaiseBusinessObjectChangedEvent(bcm);
                IBusinessObject parentOfThisObject = null;
                // A removed movement is also raised on the parent this object is allocated to at
                // the event time.
                if (GetPrimaryAllocation(eventDateTime, ref parentOfThisObject))
                    (parentOfThisObject as BusinessObject).RaiseBusinessObjectChangedEvent(bcm);
                StoreThatEventWasDeleted(eventHashCode, eventDateTime);
                eventWasDeleted = true;
            }

            if (m_attributeData.RemoveEvent(eventHashCode, ref eventDateTime))
            {
                bcm = new BusinessModelChangeNotification(BusinessModelDataElement.attributeValue, eventDateTime, true, true, false, eventHashCode);
                RaiseBusinessObjectChangedEvent(bcm);
                StoreThatEventWasDeleted(eventHashCode, eventDateTime);
                eventWasDeleted = true;
            }

            if (m_destinationAllocations.RemoveEvent(eventHashCode, ref eventDateTime))
            {
                bcm = new BusinessModelChangeNotification(BusinessModelDataElement.destinationAllocation, eventDateTime, true, true, false, eventHashCode);
                RaiseBusinessObjectChangedEvent(bcm);
                StoreThatEventWasDeleted(eventHashCode, eventDateTime);
                eventWasDeleted = true;
            }

            if (m_statusData.RemoveEvent(eventHashCode, ref eventDateTime))
            {
                bcm = new BusinessModelChangeNotification(BusinessModelDataElement.status, eventDateTime, true, true, false, eventHashCode);
                RaiseBusinessObjectChangedEvent(bcm);
                StoreThatEventWasDeleted(eventHashCode, eventDateTime);
                eventWasDeleted = true;
            }

            // Lightweight objects skip the real-time state refresh; all others rebuild it for
            // their type after any removal.
            if (eventWasDeleted && !m_isLightweight)
                this.SetRealTimeState(this.Type);

            return eventWasDeleted;
        }

        /// <summary>
        /// Tells each object allocated here between the deleted event's time and this object's next
        /// allocation that its allocation tree changed, starting each cascade at depth 0. Failures
        /// are asserted and then swallowed, unlike in AppendAffectedTimeRangeToNotification, so
        /// DeleteEvent carries on with the remaining stores.
        /// </summary>
        private void NotifyChildAllocationsAboutDeletedEvent(DateTime deletedEventTime)
        {
            try
            {
                Allocation alloc = null;

                DateTime allocFuturePeriod = DateTime.MaxValue;
                if (m_primaryAllocations.GetNextAllocationObject(deletedEventTime.AddSeconds(1), out alloc))
                    allocFuturePeriod = alloc.EventDateTime;

                List<KeyValuePair<IBusinessObject, DateTime>> allocatedObjects = null;
                GetAllocatedObjects(deletedEventTime, allocFuturePeriod, out allocatedObjects);
                BusinessObject bo = null;
                foreach (KeyValuePair<IBusinessObject, DateTime> allocatedObject in allocatedObjects)
                {
                    bo = allocatedObject.Key as BusinessObject;
                    bo.NotifyThatPrimaryAllocationTreeHasChanged(allocatedObject.Value, true, false, false, 888, 0);
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, e.ToString());
            }
        }
        #endregion

        #region Movement Methods
        /// <summary>
        /// Lets derived types read or replace the movement store. DeleteEvent reads the same field,
        /// so a replaced store is the one searched for movement events.
        /// </summary>
        protected BusinessModelMovementData MovementDataManager
        {
            get
            {
                return this.m_movementData;
            }

            set
            {
                this.m_movementData = value;
            }
        }
        #endregion

        /// <summary>
        /// Base behaviour asserts in debug builds and returns an empty list, never null; derived
        /// types can override it.
        /// </summary>
        public virtual void GetValidDestinationAssignments(out List<IBusinessObjectLocation> validDestinations)
        {
            validDestinations = null;

            MMDebug.Assert(false, "Method GetValidDestinationAssignments should only be called on equipment business objects.");

            validDestinations = new List<IBusinessObjectLocation>();
        }
        /// <summary>
        /// Builds the locations this object may use from an active list named by an attribute on
        /// its own data token: LocationsEq for equipment, LocationsPerson otherwise. A missing
        /// LOCATION group or data token gives an empty list. A missing attribute or unknown active
        /// list falls back to all location objects, while a list that exists but resolves no codes
        /// gives an empty list. Codes that do not resolve to a location object are skipped.
        /// </summary>
        public void GetValidLocations(out List<IBusinessObjectLocation> validLocations)
        {
            validLocations = null;
            Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IDataTokenReferenceGroup locationTokenGroup =
                this.m_parentBusinessModel.GetCachedDataTokenGroup("LOCATION");

            if (locationTokenGroup == null)
            {
                MMDebug.Assert(false, "No location reference group defined");
                validLocations = new List<IBusinessObjectLocation>();
                return;
            }

            if (this.ThisDataToken == null)
            {
                validLocations = new List<IBusinessObjectLocation>();
                return;
            }

            String activeListCode = "";
            String attributeName;

            if (this is IBusinessObjectEquipment)
            {
                attributeName = "LocationsEq";
            }
            else
            {
                attributeName = "LocationsPerson";
            }

            if (this.ThisDataToken.GetAttributeValue(attributeName, out activeListCode))
            {
                SortedList locationCodes = new SortedList();
                if (locationTokenGroup.GetActiveListContents(activeListCode, ref locationCodes))
                {
                    validLocations = new List<IBusinessObjectLocation>();
                    IBusinessObjectLocation bol = null;
                    foreach (String locCode in locationCodes.Keys)
                    {
                        if (this.m_parentBusinessModel.GetBusinessObject(locCode, ref bol))
                        {
                            if (bol != null)
                                validLocations.Add(bol);
                        }
                    }
                }
            }

            // validLocations is still null only when the attribute or active list lookup failed,
            // and that is what triggers the fallback.
            if (validLocations == null)
                this.m_parentBusinessModel.GetAllLocationBusinessObjects(out validLocations);
        }

        /// <summary>
        /// The lock covers only the read of the field. The caller receives the same list instance
        /// that ReadValidMeasureDefinitions fills, not a copy.
        /// </summary>
        public void GetValidMeasureDefinitions(out List<BMMeasureDefinition> validMeasureDefinitions)
        {
            lock (this.m_validMeasureDefinitions)
            {
                validMeasureDefinitions = this.m_validMeasureDefinitions;
            }
        }

        /// <summary>
        /// Rebuilds the measure definitions from the MEASURE token group. It uses the list named by
        /// MeasureCodesEq for equipment or MeasureCodesLoc otherwise, read as at DateTime.Now, and
        /// all measure codes when that attribute or list is missing. A missing group or data token
        /// returns early and leaves an empty list.
        /// </summary>
        private void ReadValidMeasureDefinitions()
        {
            this.m_validMeasureDefinitions = new List<BMMeasureDefinition>();

            lock (this.m_validMeasureDefinitions)
            {

                Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IDataTokenReferenceGroup tokenGroup =
                    this.m_parentBusinessModel.GetCachedDataTokenGroup("MEASURE");

                if (tokenGroup == null)
                {
                    MMDebug.Assert(false, "No measure reference group defined");
                    return;
                }

                if (this.ThisDataToken == null)
                    return;

                String activeListCode = "";
                String codeDescription = "";
                String code = "";

                Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IDataToken tokenObject = null;
                String measureType = "";
                double decimalPlaces = 0;
                double minimumValue = 0;
                double maximumValue = 0;
                double multiplier = 1;
                double defaultValue = 0;
                double validateAgainstHours = 0;
                double value = 0;

                List<String> measureCodes = null;

                bool foundAttributeValue = false;

                String attribute = "";

                if (this is IBusinessObjectEquipment)
                {
                    attribute = "MeasureCodesEq";
                }
                else
                {
                    attribute = "MeasureCodesLoc";
                }

                if (this.GetAttributeValue(System.DateTime.Now, attribute, out activeListCode))
                {
                    if (tokenGroup.GetActiveListContents(activeListCode, out measureCodes))
                        foundAttributeValue = true;
                }

                if (!foundAttributeValue)
                    tokenGroup.GetAllTokenCodes(out measureCodes);

                MMDebug.Assert(measureCodes != null);

                foreach (String mcode in measureCodes)
                {
                    this.m_parentBusinessModel.ConvertCodeToDescriptionAbbreviation("MEASURE", mcode, out code, out codeDescription);

                    // measureType, decimalPlaces, the bounds, multiplier and defaultValue are
                    // reset for each code, so a code without a token does not reuse the previous
                    // code's values. An absent maximum or minimum means unbounded.
                    measureType = "";
                    decimalPlaces = 0;
                    maximumValue = double.MaxValue;
                    minimumValue = double.MinValue;
                    multiplier = 1;
                    defaultValue = 0;

                    if (tokenGroup.GetTokenObject(mcode, out tokenObject))
                    {
                        tokenObject.GetAttributeValue("MeasureType", out measureType);
                        tokenObject.GetAttributeValue("DecimalPlaces", out decimalPlaces);
                        // The getter writes 0 for a missing attribute, so these keep their
                        // defaults unless found.
                        if (tokenObject.GetAttributeValue("Multiplier", out value)) multiplier = value;
                        if (tokenObject.GetAttributeValue("MaximumValue", out value)) maximumValue = value;
                        if (tokenObject.GetAttributeValue("MinimumValue", out value)) minimumValue = value;
                        tokenObject.GetAttributeValue("DefaultValue", out defaultValue);
                        tokenObject.GetAttributeValue("ValidateAgainstCalendarHours", out validateAgainstHours);
                    }

                    // Decimal places arrive as a double and are rounded by Convert.ToInt32, so 2.0
                    // gives 2 and 2.5 gives 2 under banker's rounding. Calendar-hour validation is
                    // on only for a value of exactly 1.
                    this.m_validMeasureDefinitions.Add(new BMMeasureDefinition(mcode, code, codeDescription, Convert.ToInt32(decimalPlaces), maximumValue, minimumValue, defaultValue, multiplier, measureType, validateAgainstHours == 1));
                }
            }
        }

        public void GetValidPeople(out List<IBusinessObjectPerson> validPeople)
        {
            GetValidPeople("", out validPeople);
        }

        /// <summary>
        /// Follows the same pattern as GetValidLocations, using the PERSON group and the
        /// ValidPeopleActiveList attribute. A missing group or data token gives an empty list, a
        /// missing attribute or active list gives all people, and otherwise the result is the
        /// people resolved from the list's codes.
        /// </summary>
        public void GetValidPeople(string roleCode, out List<IBusinessObjectPerson> validPeople)
        {
            validPeople = null;

            Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IDataTokenReferenceGroup personTokenGroup = this.m_parentBusinessModel.GetCachedDataTokenGroup("PERSON");

            if (personTokenGroup == null)
            {
                MMDebug.Assert(false, "No person reference group defined");
                validPeople = new List<IBusinessObjectPerson>();
                return;
            }

            if (this.ThisDataToken == null)
            {
                validPeople = new List<IBusinessObjectPerson>();
                return;
            }

            String activeListCode = "";
            if (this.ThisDataToken.GetAttributeValue("ValidPeopleActiveList", out activeListCode))
            {
                SortedList codes = new SortedList();
                if (personTokenGroup.GetActiveListContents(activeListCode, ref codes))
                {
                    validPeople = new List<IBusinessObjectPerson>();
                    IBusinessObjectPerson bop = null;
                    foreach (String code in codes.Keys)
                    {
                        if (this.m_parentBusinessModel.GetBusinessObject(code, ref bop))
                        {
                            if (bop != null)
                                validPeople.Add(bop);
                        }
                    }
                }
            }

            if (validPeople == null)
                this.m_parentBusinessModel.GetAllPersonBusinessObjects(out validPeople);
        }

        public void GetCurrentPrimaryOperator(out KeyValuePair<IBusinessObjectPerson, Lanbedex.Dralelix.Common.CodeDescriptionPair> currentPrimaryOperator)
        {
            try
            {
                currentPrimaryOperator = new KeyValuePair<IBusinessObjectPerson, Lanbedex.Dralelix.Common.CodeDescriptionPair>();

                IBusinessObjectPerson person = null;
                // DateTime.MaxValue asks for the operator and role at the latest time, which is
                // the current state. With no primary operator, the result is a default pair with a
                // null person and role.
                if (this.GetPrimaryOperator(DateTime.MaxValue, ref person))
                {
                    Lanbedex.Dralelix.Common.CodeDescriptionPair opRole = null;
                    person.GetRole(DateTime.MaxValue, out opRole);
                    currentPrimaryOperator = new KeyValuePair<IBusinessObjectPerson, Lanbedex.Dralelix.Common.CodeDescriptionPair>(person, opRole);
                }
            }
            catch (Exception e)
            {
                MMDebug.Assert(false, "Error obtaining current primary operator: " + e);
                // Rethrown after the debug assertion so callers still see the failure.
                throw;  
            }
        }

        /// <summary>
        /// Returns a new dictionary of secondary operators and their roles at the latest time,
        /// empty when there are none. A person appearing twice in the list would make
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        public void GetCurrentSecondaryOperators(out Dictionary<IBusinessObjectPerson, Lanbedex.Dralelix.Common.CodeDescriptionPair> currentSecondaryOperators)
        {
            currentSecondaryOperators = new Dictionary<IBusinessObjectPerson, Lanbedex.Dralelix.Common.CodeDescriptionPair>();

            List<IBusinessObjectPerson> secondaryOperators = null;
            this.GetSecondaryOperators(DateTime.MaxValue, out secondaryOperators);
            if (secondaryOperators != null)
            {
                 Lanbedex.Dralelix.Common.CodeDescriptionPair opRole = null;
                foreach (IBusinessObjectPerson person in secondaryOperators)
                {
                    person.GetRole(DateTime.MaxValue, out opRole);
                    currentSecondaryOperators.Add(person, opRole);
                }
            }
        }

        public void ValidateObject()
        {
        }

        #region Transaction extensions

        /// <summary>
        /// Transaction object codes 5, 6 and 7 read the attribute from reference data tokens for
        /// status, measure and material respectively; any other code reads it from the business
        /// object. The reference-data path returns 1 when its lookups find nothing.
        /// </summary>
        public double GetTransactionObjectAttributeValue(DateTime eventTime, int transactionObject, String measureCode, String attributeName)
        {
            double quantity = 1;

            if (transactionObject == 6 || transactionObject == 5 || transactionObject == 7)
                quantity = GetTransactionObjectAttributeFromReferenceData(eventTime, transactionObject, measureCode, attributeName);
            else
                quantity = GetTransactionObjectAttributeFromBusinessObject(eventTime, transactionObject, attributeName);

            return quantity;
        }

        /// <summary>
        /// Chooses the token code and group by transaction object: 5 uses the PRIMARY exclusive
        /// status at eventTime, 7 the material at eventTime, and 6 the passed measure code. Any
        /// other code asserts and leaves the code and group name empty.
        /// </summary>
        private double GetTransactionObjectAttributeFromReferenceData(DateTime eventTime, int transactionObject, String measureCode, String attributeName)
        {
            double quantity = 1;

            String usedCode = "";

            String RGPrefix = "";

            switch (transactionObject)
            {
                case 5:
                    Lanbedex.Dralelix.Common.CodeDescriptionPair eventStatus = null;
                    eventStatus = GetExclusiveStatus("PRIMARY", eventTime);
                    usedCode = eventStatus.Code;
                    RGPrefix = "STATUS";
                    break;
                case 7:
                    Lanbedex.Dralelix.Common.CodeDescriptionPair eventMaterial = null;
                    eventMaterial = GetMaterial(eventTime);

                    // With no material the placeholder code is used, and unless a token with that
                    // code exists, the token lookup below fails and 1 is returned.
                    if (eventMaterial == null)
                        usedCode = "--?--";
                    else
                        usedCode = eventMaterial.Code;

                    RGPrefix = "MATERIAL";
                    break;
                case 6:
                    RGPrefix = "MEASURE";
                    usedCode = measureCode;
                    break;
                default:
                    MMDebug.Assert(false);
                    break;
            }

            Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroup tmpGroup = null;

            long version = 0;
            // The reference data version in force at eventTime is used, so later edits to a token
            // attribute do not change results for earlier events.
            this.m_referenceDataStore.GetMajorVersion(out version, eventTime);

            if (this.m_referenceDataStore.GetReferenceGroup("DataTokenGroup", RGPrefix, version, out tmpGroup))
            {
                Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IDataTokenReferenceGroup dtgroup =
                    (tmpGroup as Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IDataTokenReferenceGroup);

                Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IDataToken toktemp = null;

                // Example: a token whose attribute holds 0.5 returns 0.5, while a missing group,
                // token or attribute each leave the result at 1.
                if (dtgroup.GetTokenObject(usedCode, out toktemp))
                {
                    if (!toktemp.GetAttributeValue(attributeName, out quantity))
                    {
                        // no extension attribute here. default to 1 to not modify value
                        quantity = 1;
                    }
                }
            }
            else
            {
                // A missing group is only traced as a warning, and the default of 1 is returned.
                MMTrace.TraceWarning("GenerateMeasures: Unable to load reference group " + RGPrefix);
            }
            return quantity;
        }
        #endregion
    }
}
