using System;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.EventProcessors.Interfaces;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.EventProcessors.AllocationEvents
{
    /// <summary>
    /// Handles primary allocation of equipment or people to equipment or locations;
    /// GetBusinessObjectTypes maps each event code to the object types.
    /// </summary>
    class EPPrimaryAllocationEvents : EPAbstractBaseClass
    {
        #region Private Methods

        /// <summary>
        /// Runtime check to determine if an event packet should be processed by this event processor
        /// This should be called at start of both Validate and Process.
        /// </summary>
        /// <param name="eventPacket"></param>
        /// <returns></returns>
        private bool ShouldProcessEvent(EventPacket eventPacket)
        {
            if((eventPacket.EventType.EventTypeCode == EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION) ||
               (eventPacket.EventType.EventTypeCode == EventTypeCode.ALLOCATE_EQUIPMENT_TO_EQUIPMENT) ||
               (eventPacket.EventType.EventTypeCode == EventTypeCode.ALLOCATE_PRIMARY_OPERATOR_TO_EQUIPMENT) ||
               (eventPacket.EventType.EventTypeCode == EventTypeCode.ALLOCATE_PERSON_TO_LOCATION) ||
               (eventPacket.EventType.EventTypeCode == EventTypeCode.ALLOCATE_SECONDARY_OPERATOR_TO_EQUIPMENT))
                return true;
            
            return false;
        }
        #endregion

        #region IEventProcessor Members
        public bool ValidateEvent(ref IBusinessModel businessModel, EventPacket eventPacket)
        {
            //If this event is not relevant to this event processor - then just 
            //return true.
            if (!ShouldProcessEvent(eventPacket))
                return true;

            //Check PrimaryToken exists
            BusinessObjectType proposedPrimaryType = BusinessObjectType.location;
            BusinessObjectType proposedAllocationType = BusinessObjectType.location;
            // For example, ALLOCATE_PERSON_TO_LOCATION gives a Person primary and a Location
            // allocation, so the token is read from LOCATION.
            GetBusinessObjectTypes(eventPacket.EventType, ref proposedPrimaryType, ref proposedAllocationType);

            string allocationObjectDataElement = "";
            if (proposedAllocationType == BusinessObjectType.location)
            {
                allocationObjectDataElement = "LOCATION";
            }
            else
            {
                allocationObjectDataElement = "EQUIPMENT";
            }

            //Check allocation object exists
            string allocationObject = "";
            if (!eventPacket.GetDataElementValue(allocationObjectDataElement, ref allocationObject))
            {
                LogMessage(ErrorConstants.BUS_EVENT_PACKET_MISSING_DATA_ELEMENTS, "", ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken);
                return false;
            }

            IBusinessObject proposedPrimary = null;
            IBusinessObject proposedAllocated = null;
            // The primary object must exist first, and only then is the allocation target checked.
            if (!businessModel.GetBusinessObject(proposedPrimaryType, eventPacket.PrimaryToken, ref proposedPrimary))
            {
                //Add To Missing Tokens
                if (businessModel.FlagTokenAsKnownMissingToken(eventPacket.PrimaryToken, proposedPrimaryType))
                {
                    LogMessage(ErrorConstants.BUS_UNABLE_TO_CREATE_BUSINESS_OBJECTS, "", ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken, eventPacket.PrimaryToken);
                }
                return false;
            }
            if (!businessModel.GetBusinessObject(proposedAllocationType, allocationObject, ref proposedAllocated))
            {
                //Add To Missing Tokens
                if (businessModel.FlagTokenAsKnownMissingToken(allocationObject, proposedAllocationType))
                {
                    LogMessage(ErrorConstants.BUS_UNABLE_TO_CREATE_BUSINESS_OBJECTS, "", ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken, allocationObject);
                }
                return false;
            }
            return true;
        }

        public void ProcessEvent(ref IBusinessModel businessModel, EventPacket eventPacket, bool isEditedEvent, ref int numberOfProcessorsThatProcessedEvent)
        {
            try
            {
                //If this event is not relevant to this event processor - then just
                //return without incrementing the numberOfProcessorsThatProcessedEvent
                if (!ShouldProcessEvent(eventPacket))
                    return;

                Exception ex = new Exception("Can't process event " + eventPacket.EventType.EventTypeId.ToString());

                BusinessObjectType proposedPrimaryType = BusinessObjectType.location;
                BusinessObjectType proposedAllocationType = BusinessObjectType.location;
                GetBusinessObjectTypes(eventPacket.EventType, ref proposedPrimaryType, ref proposedAllocationType);

                string allocationObjectDataElement = "";
                if (proposedAllocationType == BusinessObjectType.location)
                {
                    allocationObjectDataElement = "LOCATION";
                }
                else
                {
                    allocationObjectDataElement = "EQUIPMENT";
                }

                string allocationObject = "";
                eventPacket.GetDataElementValue(allocationObjectDataElement, ref allocationObject);

                //Need to find +- Add allocation event to primary in case that shows up after
                //this one.
                IBusinessObject primaryAO = null;
                //Need to find +- Add allocation event to secondary in case that shows up after
                //this one.
                IBusinessObject primaryEQ = null;

                // The target lookup result is not checked, so a missing target causes an exception
                // when primaryEQ.Code is read.
                businessModel.GetBusinessObject(proposedPrimaryType, eventPacket.PrimaryToken, ref primaryAO);
                businessModel.GetBusinessObject(proposedAllocationType, allocationObject, ref primaryEQ);
                // A missing primary object exits quietly with a trace warning, without logging a
                // message or incrementing the count.
                if (primaryAO == null)
                {
                    MMTrace.TraceWarning(TraceCategory.Business, string.Format("Data Error: Attempting to allocate {0} to non existent token {0}", eventPacket.PrimaryToken));
                    return;
                }

                //Add position reading to the object - IF it has one
                PositionReading posReading = eventPacket.PositionReading;
                if (posReading != null)
                {
                    //Need to ensure these attributes are set
                    posReading.EventHashCode = eventPacket.EventKey;
                    posReading.EventTime = eventPacket.EventTime;
                    primaryAO.AddPositionReading(posReading, eventPacket.EditTimestamp, eventPacket.ClientId);
                }

                //Create the allocation
                Allocation alloc = new Allocation(eventPacket.EventTime, (eventPacket.ClientId == businessModel.BMClientId), eventPacket.EventKey, isEditedEvent, primaryEQ.Code, primaryEQ.Type, false, eventPacket.EditTimestamp, eventPacket.ClientId);
                //Create an Operator role event if this object is operator and it is the correct node type.
                if (proposedPrimaryType == BusinessObjectType.person)
                {
                    string role = string.Empty;
                    OperatorRoleEvent roleEvent = null;
                    // ROLE is optional for people; without it, roleEvent stays null and role stays
                    // empty.
                    if (eventPacket.GetDataElementValue("ROLE", ref role))
                    {
                        roleEvent = new OperatorRoleEvent(eventPacket.EventKey, eventPacket.EventTime,
                                                                      (eventPacket.ClientId == businessModel.BMClientId),
                                                                      isEditedEvent, role,
                                                                      eventPacket.EditTimestamp, eventPacket.ClientId);
                    }
                    ((IBusinessObjectPerson)primaryAO).AddPrimaryAllocationEvent(alloc, roleEvent);

                    //Check if this should cause a state change in qualification state on any equipment obejct it is allocated to.
                    if (primaryEQ.Type == BusinessObjectType.haulUnit)
                    {
                        (primaryEQ as IBusinessObjectEquipment).CheckOperatorAllocationIsQualified(eventPacket.EventKey, (eventPacket.ClientId == businessModel.BMClientId),
                                                      eventPacket.EventTime, primaryAO.Code, role);
                    }
                }
                else
                {
                    primaryAO.AddPrimaryAllocationEvent(alloc);
                }

                numberOfProcessorsThatProcessedEvent++; 
            }
            catch(Exception ex)
            {
                MMTrace.TraceError("Error processing PrimaryAllocation event: " + ex.Message);
                // Stops in debug builds, then logs as the other processors do.
                MMDebug.Assert(false);
                this.LogMessage(ErrorConstants.BUS_EXCEPTION_WHILE_PROCESSING_EVENT, ex.ToString(), ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken);
            }
        }


        #endregion

        #region Private Methods
        private void GetBusinessObjectTypes(EventType eventType, ref BusinessObjectType primaryObjectType, ref BusinessObjectType allocationObjectType)
        {
            primaryObjectType = BusinessObjectType.location;
            // Both types are set below on every path, so these defaults are always overwritten.
            allocationObjectType = BusinessObjectType.location; //Note: Location so a fetch ends up at Location/AreaLocation.

            //Primary Type
            if (eventType.EventTypeCode == EventTypeCode.ALLOCATE_EQUIPMENT_TO_EQUIPMENT || eventType.EventTypeCode == EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION)
                primaryObjectType = BusinessObjectType.haulUnit;
            else
                primaryObjectType = BusinessObjectType.person;

            //Allocation Type
            if (eventType.EventTypeCode == EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION || eventType.EventTypeCode == EventTypeCode.ALLOCATE_PERSON_TO_LOCATION)
                allocationObjectType = BusinessObjectType.location;
            else
                allocationObjectType = BusinessObjectType.haulUnit;

        }
        #endregion
    }
}
