using System;
using System.Collections;
using System.Collections.Generic;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces ;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using CompactFormatter.Attributes;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    public abstract partial class BusinessObject: IBusinessObject, IBusinessObjectReader, System.IComparable 
    {
        #region Methods

        /// <summary>
        /// Sorts the operator role codes into primary equipment, secondary equipment and location
        /// roles; a code can land in both an equipment table and the location table.
        /// </summary>
        private void ReadValidRoles()
        {
            // The three role tables are rebuilt empty first, so every early return below leaves
            // them empty rather than holding roles from an earlier read.
            m_validEquipmentPrimaryRoles = new Dictionary<string, CodeDescriptionPair>();
            m_validEquipmentSecondaryRoles = new Dictionary<string, CodeDescriptionPair>();
            m_validLocationRoles = new Dictionary<string, CodeDescriptionPair>();
            // read the list of allowable roles
            IDataTokenReferenceGroup roleGroup = m_parentBusinessModel.GetCachedDataTokenGroup("OPERATORROLE");
            if (roleGroup == null)
            {
                MMDebug.Assert(false, "No role reference group defined");
                return;
            }
            if (ThisDataToken == null)
                return;

            // get the list of allowed roles for this equipment type
            string activeListName = "";
            ArrayList roleCodes = null;
            SortedList validRoleActiveList;
            // When the data token names an active list, only that list's codes are used; when
            // there is no such attribute or the list cannot be read, roleCodes stays null and
            // every role code in the group is used instead.
            if (ThisDataToken.GetAttributeValue("ValidRoleActiveList", out activeListName))
            {
                // get the active list of valid roles
                validRoleActiveList = new SortedList();
                if (((IDataTokenReferenceGroupReader)roleGroup).GetActiveListContents(activeListName, ref validRoleActiveList))
                {
                    roleCodes = new ArrayList();
                    roleCodes.AddRange(validRoleActiveList.Keys);
                }
            }

            // no active list of valid roles - use all the roles
            if (roleCodes == null)
                roleGroup.GetAllTokenCodes(out roleCodes);

            if (roleCodes == null)
            {
                MMDebug.Assert(false, "Unable to obtain operator roles.");
                return;
            }

            // determine if each code is used for an equipment or location role
            IDataToken roleToken = null;
            string roleType = "";
            string roleDescription = "";
            string roleAbbreviation = "";
            CodeDescriptionPair rolePair = null;
            double isEquipmentRole = 0;
            double isLocationRole = 0;
            foreach (string roleCode in roleCodes)
            {
                if (roleGroup.GetTokenObject(roleCode, out roleToken))
                {
                    // A missing IsEquipmentRole or IsLocationRole attribute counts as 1, so a role
                    // with neither attribute is valid for both equipment and locations.
                    if (roleToken.GetAttributeValue("IsEquipmentRole", out isEquipmentRole) == false)
                        isEquipmentRole = 1; // default true
                    if (roleToken.GetAttributeValue("IsLocationRole", out isLocationRole) == false)
                        isLocationRole = 1; // default true

                    if (isEquipmentRole == 1)
                    {
                        // roleType is reset so a role without a RoleType attribute is never read
                        // as PRIMARY; anything other than exactly "PRIMARY" goes to the secondary
                        // table.
                        roleType = "";
                        roleToken.GetAttributeValue("RoleType", out roleType);
                        ConvertCodeToDescriptionAbbreviation("OPERATORROLE", roleCode, out roleDescription, out roleAbbreviation);
                        rolePair = new CodeDescriptionPair(roleCode, roleDescription, roleAbbreviation);
                        // Dictionary.Add throws on a duplicate code, so each code must appear only
                        // once in roleCodes.
                        if (roleType == "PRIMARY")
                            m_validEquipmentPrimaryRoles.Add(roleCode, rolePair);
                        else
                            m_validEquipmentSecondaryRoles.Add(roleCode, rolePair);
                    }
                    if (isLocationRole == 1)
                    {
                        ConvertCodeToDescriptionAbbreviation("OPERATORROLE", roleCode, out roleDescription, out roleAbbreviation);
                        rolePair = new CodeDescriptionPair(roleCode, roleDescription, roleAbbreviation);
                        m_validLocationRoles.Add(roleCode, rolePair);
                    }
                }
            }
        }


        public virtual void GetProcessedEvents(ref Dictionary<long, long> processedEvents, DateTime startDateTime, DateTime endDateTime)
        {
            // retrieve the processed events of interest from the the primary allocation event list
            m_primaryAllocations.GetProcessedEvents(ref processedEvents, startDateTime, endDateTime);

            // retrieve the processed events of interest from the the destination allocation event list
            m_destinationAllocations.GetProcessedEvents(ref processedEvents, startDateTime, endDateTime);

            // retrieve the processed events of interest from the the position data
            m_positionData.GetProcessedEvents(ref processedEvents, startDateTime, endDateTime);

            // retrieve the processed events of interest from the the status data
            m_statusData.GetProcessedEvents(ref processedEvents, startDateTime, endDateTime);

            // retrieve the processed events of interest from the the attribute value data
            m_attributeData.GetProcessedEvents(ref processedEvents, startDateTime, endDateTime);

            // retrieve the processed events of interest from the the measure data
            m_measureData.GetProcessedEvents(ref processedEvents, startDateTime, endDateTime);

            // get the data from the movement data engine
            m_movementData.GetProcessedEvents(ref processedEvents, startDateTime, endDateTime);

            // retrieve the processed events of interest from the the alarm data
            lock (m_alarmManager)
            {
                foreach (BMAlarmAbstract alarm in m_alarmManager.Values)
                {
                    // Alarm keys already present from the event lists keep their stored value; an
                    // alarm only adds keys not yet collected.
                    if (!processedEvents.ContainsKey(alarm.AlarmEventKey))
                        processedEvents.Add(alarm.AlarmEventKey, alarm.EditTimeStamp);
                }
            }
        }

        /// <summary>
        /// A maximum of zero or less means no position limit, stored as int.MaxValue; the limit is
        /// set before the position list is trimmed so that trim uses it.
        /// </summary>
        public virtual long TrimEvents(DateTime startOfTrimWindow, DateTime endOfTrimeWindowDateTime, int maximumPositionEventsToStore)
        {
            // trims the information stored to the maximum number of events allowed in the backup file
            //   assume that the latest information is most important, so delete the events first from the beginning of the list
            //   otherwise, events will accumulate at the end of the list and will be trimmed at the front of the list, which is counter intuitive

            if (maximumPositionEventsToStore > 0)
                m_positionData.MaximumPositionsToStore = maximumPositionEventsToStore;
            else
                m_positionData.MaximumPositionsToStore = int.MaxValue;

            // The result is the sum of events removed from every list plus the deleted-event
            // records dropped below.
            long removedEvents = 0;

            // remove any extra allocations
            lock (m_primaryAllocations)
                removedEvents += m_primaryAllocations.TrimEvents(startOfTrimWindow, endOfTrimeWindowDateTime);

            // Each list is trimmed under its own lock, so callers may see some lists trimmed and
            // others not yet trimmed while this runs.
            lock (m_destinationAllocations)
                removedEvents += m_destinationAllocations.TrimEvents(startOfTrimWindow, endOfTrimeWindowDateTime);

            // remove any extra measures
            lock (m_measureData)
                removedEvents += m_measureData.TrimEvents(startOfTrimWindow, endOfTrimeWindowDateTime);

            // remove any extra position
            lock (m_positionData)
                removedEvents += m_positionData.TrimEvents(startOfTrimWindow, endOfTrimeWindowDateTime);

            lock (m_movementData)
                removedEvents += m_movementData.TrimEvents(startOfTrimWindow, endOfTrimeWindowDateTime);

            // remove any extra statuses
            lock (m_statusData)
                removedEvents += m_statusData.TrimEvents(startOfTrimWindow, endOfTrimeWindowDateTime);

            // remove any extra attribute data
            lock (m_attributeData)
                removedEvents += m_attributeData.TrimEvents(startOfTrimWindow, endOfTrimeWindowDateTime);

            // remove any delete events
            lock (m_eventsDeleted)
            {
                // Keys are collected first and removed in a second pass because removing from a
                // Dictionary while enumerating it throws.
                List<long> keysToRemove = new List<long>();
                foreach (KeyValuePair<long, DateTime> kvp in m_eventsDeleted)
                {
                    // The window is half-open: a deletion stamped exactly at the end time is kept,
                    // one stamped exactly at the start time is removed.
                    if ((kvp.Value >= startOfTrimWindow) && (kvp.Value < endOfTrimeWindowDateTime))
                        keysToRemove.Add(kvp.Key);  // do not delete in sub-enumeration
                }
                foreach (long i in keysToRemove)
                {
                    m_eventsDeleted.Remove(i);
                    removedEvents++;
                }
            }
            
            return (removedEvents);
        }

        public CodeDescriptionPair GetCodeDescriptionPair()
        {
            return (new CodeDescriptionPair(Code, Description, Abbreviation));
        }

        public bool GetLocationFromContainingZone(DateTime queryTime, out CodeDescriptionPair location)
        {
            location = null;
            MMDebug.Assert(m_zoneManager != null);
            
            try {

                // Only the position on the MINEGRID system is looked up; with no reading at the
                // query time the result is false and location stays null.
                PositionReading position = GetPosition("MINEGRID", queryTime);
                if (position == null)
                {
                    // could not find a recent position
                    MMTrace.TraceInformation(TraceCategory.All, "Attempting to query current zone when no position readings have been recorded");
                    return (false);
                }            
            
                GetLocationFromContainingZone(position, out location);
            }
            catch(Exception error)
            {
                MMTrace.TraceError(TraceCategory.All, "Error objtaining location from zone: "+ error.ToString());
                MMDebug.Assert(false, "Error objtaining location from zone: "+ error.ToString());
                // The error is traced and asserted and then rethrown, so callers still see the
                // exception.
                throw;
            }

            return (location != null);
        }

        public bool GetDumpFromContainingZone(DateTime queryTime, out CodeDescriptionPair dump)
        {
            dump = null;
            MMDebug.Assert(m_zoneManager != null);
            
            try {

                PositionReading position = GetPosition("MINEGRID", queryTime);
                if (position == null)
                {
                    // could not find a recent position
                    MMTrace.TraceInformation(TraceCategory.All, "Attempting to query current zone when no position readings have been recorded");
                    return (false);
                }            
            
                GetDumpFromContainingZone(position, out dump);
            }
            catch(Exception error)
            {
                MMTrace.TraceError(TraceCategory.All, "Error objtaining dump from zone: "+ error.ToString());
                MMDebug.Assert(false, "Error objtaining dump from zone: "+ error.ToString());
                throw;
            }

            return (dump != null);
        }

        /// <summary>
        /// Takes the position's X and Y as they stand, with no conversion; the dump lookup below
        /// converts to MINEGRID first.
        /// </summary>
        public bool GetLocationFromContainingZone(PositionReading position, out CodeDescriptionPair location)
        {
            location=null;
            try
            {
                // determine possible zones that contain this positions
                List<BMZoneDefinition> zones = null;
                m_zoneManager.GetContainingZones(position.XPosition, position.YPosition, out zones);
                bool locationDefined = false;
                string locationCodeFound="";
                foreach(BMZoneDefinition zone in zones)
                {
                    if (zone.GetAssignedLocation(out locationCodeFound))
                    {
                        // With overlapping zones the last zone in the list that assigns a location
                        // wins; earlier ones are only traced.
                        if (locationDefined)
                            // the location has been pevously defined, a zone overlap
                            MMTrace.TraceInformation("Overlapping ASSIGN LOCATION ZONES for zone "+zone.ZoneCode);

                        ConvertCodeToDescriptionAbbreviation("LOCATION", locationCodeFound, out location);
                        locationDefined = true;
                    }
                }
            }
            catch(Exception error)
            {
                MMTrace.TraceError(TraceCategory.All, "Error objtaining location from zone: "+ error.ToString());
                MMDebug.Assert(false, "Error objtaining location from zone: "+ error.ToString());
                throw;
            }

            return (location != null);

        }

        public bool GetDumpFromContainingZone(PositionReading position, out CodeDescriptionPair location)
        {
            location = null;
            try
            {
                // Convert position to Minegrid 
                PositionReading positionConverted = null;  // Attempt to convert to MineGrid
                // The position is converted to MINEGRID before the zone search, so a reading in
                // another system can be passed in.
                positionConverted = m_positionData.GetConvertedPosition("MINEGRID",position);
    
                // determine possible zones that contain this positions
                List<BMZoneDefinition> zones = null;
                m_zoneManager.GetContainingZones(positionConverted.XPosition, positionConverted.YPosition, out zones);
                bool locationDefined = false;
                string locationCodeFound="";
                // As with locations, the last overlapping dump zone in the list sets the result.
                foreach(BMZoneDefinition zone in zones)
                {
                    if (zone.GetAssignedDump(out locationCodeFound))
                    {
                        if (locationDefined)
                            // the location has been pevously defined, a dump overlap
                            MMTrace.TraceInformation("Overlapping ASSIGN DUMP ZONES for zone "+zone.ZoneCode);

                        ConvertCodeToDescriptionAbbreviation("LOCATION", locationCodeFound, out location);
                        locationDefined = true;
                    }
                }
            }
            catch(Exception error)
            {
                MMTrace.TraceError(TraceCategory.All, "Error objtaining dump from zone: "+ error.ToString());
                MMDebug.Assert(false, "Error objtaining dump from zone: "+ error.ToString());
                throw;
            }

            return (location != null);

        }

        public virtual void GetSupportedEventTypes(out List<EventTypeCode> eventTypeCodes)
        {
            // return a list of event types that have been received by this object
            eventTypeCodes = new List<EventTypeCode>();
            MMDebug.Assert(false, "Should be overriden by sub-class");

        }

        /// <summary>
        /// Defaults if no allocation is found: start MinValue, end MaxValue, NullCDP token and zero
        /// duration.
        /// </summary>
        public void GetCurrentPrimaryAllocationDetails(DateTime queryTime, out DateTime currentAllocationStartTime, out DateTime currentAllocationEndTime, out CodeDescriptionPair currentAllocationToken, out TimeSpan currentAllocationDuration)
        {
            currentAllocationDuration       = new TimeSpan(0);
            currentAllocationStartTime      = DateTime.MinValue;
            currentAllocationEndTime        = DateTime.MaxValue;
            currentAllocationToken          = CodeDescriptionPair.NullCDP;

            try 
            {
                Allocation allocation = null;
                // retrieve the allocation event active since thr_query_time
                m_primaryAllocations.GetAllocationObject(queryTime,  ref allocation);
                // No allocation active at the query time leaves all outputs at their defaults.
                if (allocation == null) 
                {
                    // something is wrong
                    MMDebug.Assert(false);
                    return;
                }

                Allocation nextAllocation;
                // we do not know the end date and time, it will either be the start of the next allocation, or since no further allocation
                // we do not know the end date and time
                if (m_primaryAllocations.GetNextAllocationObject(queryTime, out nextAllocation))
                {
                    // found a later allocations
                    // set end date and time to be the start of this next allocation
                    currentAllocationEndTime = ((IBusinessEvent) nextAllocation).EventDateTime;
                }
                else
                {
                    // no later allocations, set the end date and time NOW, the server has more recent time than other systems
                    currentAllocationEndTime = DateTime.Now;
                }

                // retrieve the allocation token
                if (allocation.IsDeallocation == false)
                {
                    IBusinessObject allocatedItem = null;
                    if (m_parentBusinessModel.GetBusinessObject(allocation.AllocType,allocation.AllocCode,ref allocatedItem))
                        currentAllocationToken = ((IBusinessObjectReader)allocatedItem).GetCodeDescriptionPair();
                }
                // set the start date and time using the current allocation start time
                currentAllocationStartTime  = ((IBusinessEvent)allocation).EventDateTime;
                // durations should be timespans
                currentAllocationDuration   = currentAllocationEndTime - currentAllocationStartTime;
            }
            catch(Exception error)
            {
                MMTrace.TraceError("Error obtaining current allocation duration: " + error.ToString());
                MMDebug.Assert(false,error.ToString());
                throw;
            }
        }

        public void GetPrimaryAllocations(DateTime startDateTime, DateTime endDateTime, out List<Allocation> allocations)
        {
            // retrieve a list of allocation objects between the two times given
            allocations = new List<Allocation>();
            ArrayList allAllocations = new ArrayList();
            m_primaryAllocations.GetAllAllocationObjects(startDateTime, endDateTime, ref allAllocations);
            for (int i = 0; i < allAllocations.Count; i++)
            {
                // Entries that are not Allocation objects are skipped.
                if (allAllocations[i] is Allocation)
                {
                    allocations.Add(allAllocations[i] as Allocation);
                }
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // If this and obj do not refer to the same type, then they are not equal.
            BusinessObject objAsBusinessObject = obj as BusinessObject;
            if (objAsBusinessObject == null)
                return false;

            // check the type 
            return (m_tokenCode.Equals(objAsBusinessObject.m_tokenCode) && Type.Equals(objAsBusinessObject.Type));
            
        }

        public override int GetHashCode()
        {
            // The hash comes from object identity, so two objects that are Equal can still hash
            // differently.
            return base.GetHashCode();
        }

        public virtual void GetValidStatusClasses(out List< CodeDescriptionPair > exclusiveStatusClasses, out List< CodeDescriptionPair > nonExclusiveStatusClasses)
        {
            // returns a list of all the available(valid) exclusive status classes for this object type
            exclusiveStatusClasses      = new List< CodeDescriptionPair >();
            nonExclusiveStatusClasses   = new List< CodeDescriptionPair >();

            // empty
        }

        public virtual void GetStatusCodesForStatusClass(string statusClass,  out List< CodeDescriptionPair > states)
        {
            // empty
            states = new List< CodeDescriptionPair >();
        }


        /// <summary>
        /// The first entry is always the status at the start time, or NullCDP when none is active,
        /// keyed by its change time.
        /// </summary>
        public void GetStatusEvents(string statusClass, DateTime startTime, DateTime endTime, out SortedList< DateTime, CodeDescriptionPair > statusChanges)
        {
            statusChanges = new SortedList< DateTime, CodeDescriptionPair >();
            try 
            {
                // query if there is a valid exclusive status at the start time

                string             exclusiveStatus  = "";
                DateTime           changeTime       = startTime;

                // The status class is mapped to its data token name so codes convert to
                // descriptions in the right reference group.
                string dataTokenName = m_parentBusinessModel.GetDataTokenNameForStatusClass(statusClass);


                CodeDescriptionPair cdp = CodeDescriptionPair.NullCDP;
                if (m_statusData.GetExclusiveStatus(startTime, statusClass,  ref exclusiveStatus, out changeTime))
                {
                    m_parentBusinessModel.ConvertCodeToDescriptionAbbreviation(dataTokenName, exclusiveStatus, out cdp);
                }
                // must add the default anyway
                statusChanges.Add(changeTime, cdp);

                // get all the status change events
                List< StatusChangeEvent > changes = null;
                m_statusData.GetAllStatusChangeEvents(statusClass, startTime, endTime, out changes);

                foreach(StatusChangeEvent statusEvent in changes)
                {
                    cdp = CodeDescriptionPair.NullCDP;
                    m_parentBusinessModel.ConvertCodeToDescriptionAbbreviation(dataTokenName, statusEvent.StatusCode, out cdp);
                        // add the exclusive status to the list
                        if (statusChanges.ContainsKey(statusEvent.EventDateTime) == false)
                            statusChanges.Add(statusEvent.EventDateTime, cdp);
                }

            }
            catch(Exception error)
            {
                MMTrace.TraceError("Error obtaining status change events: " + error.ToString());
                MMDebug.Assert(false,error.ToString());
                throw;
            }

        }

        public void GetAllocationsToMe(DateTime startTime, DateTime endTime, out List<AllocationElement>allocations)
        {
            allocations = new List<AllocationElement>();

            try 
            {

                // get allocations to registered default allocated classes
                List<IBusinessObject> registeredAllocatedObjects = null;
                // Objects registered as allocated at the start time are first treated as allocated
                // for the whole range, then clipped by the change events.
                GetAllocatedObjects(startTime, out registeredAllocatedObjects);

                AllocationElement element = null;
                foreach(IBusinessObject registeredObject in registeredAllocatedObjects)
                {
                    element = new AllocationElement();
                    // NOTE This assumption - which is always true if the roster is accurate and complete - is made 
                    //      because the code below does not take into account whether any object is deallocated at the allocated start time, we view
                    //      this a an anomoly (Reading state events can tell you when an object is shown as allocated when it shouldn't be, and it is planed to 
                    //      update the Allocate Object visualisation so it takes this information into account.
                        element.StartDateTime       = startTime;
                        element.EndDateTime         = endTime;
                        element.AllocatedObject     = registeredObject;
                        element.ObjectAllocatedTo   = this;
                        // This is a default allocation, can be overwritten by secondary allocations.
                        allocations.Add(element);

                }

                // get all the allocation change events
                List< Allocation > allocationChanges = null;
                List<BusinessObject> allocationsToRegisteredObjects = null; // <Not nice, I know, violates encapsulation, but hey>

                GetRegisteredAllocatedObjects(out allocationsToRegisteredObjects);

                m_parentBusinessModel.GetPrimaryAllocationObjects(allocationsToRegisteredObjects, startTime, endTime, Code, Type, out allocationChanges);

                // Changes are sorted so each one clips the segments built by earlier ones.
                allocationChanges.Sort();
                // add event for the allocation
                IBusinessObject allocatedObject = null;
                // Segments must be merged below. 
                foreach (Allocation allocation in allocationChanges)
                {
                    // check if the allocation is to this object
                    if (m_parentBusinessModel.GetBusinessObject(allocation.AllocType, allocation.AllocCode, ref allocatedObject))
                    {
                        foreach (AllocationElement existingElement in allocations)
                            if (existingElement.AllocatedObject == allocatedObject && existingElement.EndDateTime >= allocation.EventDateTime)
                                // End the first event if there is an overlap 
                                existingElement.EndDateTime = allocation.EventDateTime;
                        // A deallocation only closes segments; a new open segment starts only for
                        // an allocation.
                        if (allocation.IsDeallocation == false)
                        {
                            element = new AllocationElement();
                            element.StartDateTime       = allocation.EventDateTime;
                            element.EndDateTime         = endTime;
                            element.AllocatedObject     = allocatedObject;
                            element.ObjectAllocatedTo   = this;
                            allocations.Add(element);
                        }
                    }
                }
            }
            catch(Exception error)
            {
                MMTrace.TraceError("Error obtaining allocation events: " + error.ToString());
                MMDebug.Assert(false,error.ToString());
                throw;
            }

        }

        /// <summary>
        /// Exceptions are traced and asserted but not rethrown, so a failure leaves the real-time
        /// state partly filled.
        /// </summary>
        public virtual void SetRealTimeState(BusinessObjectType objectType)
        {
            //  Called when a server is used as a Real Time Server, sets all real time states
            //      e.g. setting the current position of units.


            lock (m_realTimeServerState)
            {
                try
                {

                    Shift shift = CurrentShift;

                    m_realTimeServerState.ObjectType = objectType;

                    // add the latest statuses
                    Dictionary<string, StatusChangeEvent> latestStatuses;
                    m_statusData.GetLatestEventForAllStatusClasses(out latestStatuses);
                    foreach (KeyValuePair<string, StatusChangeEvent> statusClassType in latestStatuses)
                    {
                        m_realTimeServerState.AddStatusChangeEvent(statusClassType.Key, statusClassType.Value);
                    }

                    // add the latest attribute values
                    Dictionary<string, AttributeValueEvent> latestAttributeValueEvents;
                    m_attributeData.GetLatestEventForAllAttributeTypes(out latestAttributeValueEvents);
                    foreach (KeyValuePair<string, AttributeValueEvent> keyAttributeValue in latestAttributeValueEvents)
                    {
                        m_realTimeServerState.AddAttributeValueChange(keyAttributeValue.Key, keyAttributeValue.Value);
                    }

                    // get the latest allocations
                    Allocation allocationDefault = null;
                    // Asking at DateTime.MaxValue gives the latest allocation on record; the result
                    // may be null.
                    m_primaryAllocations.GetAllocationObject(DateTime.MaxValue, ref allocationDefault);
                    m_realTimeServerState.AddPrimaryAllocationEvent(allocationDefault);

                    // get the latest destination (secondary) allocations
                    Allocation allocationSecondary = null;
                    m_destinationAllocations.GetAllocationObject(DateTime.MaxValue, ref allocationSecondary);
                    m_realTimeServerState.AddDestinationAllocationEvent(allocationSecondary);

                    // get the latest positions
                    Dictionary<string, List<PositionReading>> latestPositions;
                    // At most 20 latest position readings are kept per key.
                    m_positionData.GetLatestPositions(20, out latestPositions);
                    m_realTimeServerState.AddAllPositionReadings(latestPositions);

                    // Only store the satistics for the unit if it has all this data
                    if (m_shiftRosterManager != null && shift != null)
                    {
                        // get the latest measures/measure calibrations
                        // get the latest measures from this shift
                        List< MeasureReading > currentShiftMeasures = null;
                        m_measureData.GetMeasureReadings(shift.ShiftStartDateTime, shift.ShiftEndDateTime, out currentShiftMeasures);

                        foreach (MeasureReading measure in currentShiftMeasures)
                            m_realTimeServerState.AddMeasure(measure);

                        // get the latest measure calibrations from this shift
                        List< MeasureCalibration > currentShiftMeasureCalibrations = null;
                        m_measureData.GetMeasureCalibrations(shift.ShiftStartDateTime, shift.ShiftEndDateTime, out currentShiftMeasureCalibrations);

                        foreach (MeasureCalibration mcal in currentShiftMeasureCalibrations)
                            m_realTimeServerState.AddMeasureCalibration(mcal);
                    }

                    lock (m_eventsDeleted)
                    {
                        // add list of deleted event hashcodes
                        m_realTimeServerState.DeletedHashCodes = new List<long>(m_eventsDeleted.Keys);
                    }
                }
                catch (Exception ex)
                {
                    MMDebug.Assert(false, ex.ToString());
                    MMTrace.TraceError(TraceCategory.All, "Error Setting Real Time State: " + ex.ToString()); 
                }
            }
        }

        #endregion Methods
    }
}
