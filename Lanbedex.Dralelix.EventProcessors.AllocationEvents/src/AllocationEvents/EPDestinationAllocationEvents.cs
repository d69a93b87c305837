using System;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.EventProcessors.Interfaces;

namespace Lanbedex.Dralelix.EventProcessors.AllocationEvents
{
    /// <summary>
    /// Handles equipment destination assignment events: it records which location the equipment has
    /// been sent to.
    /// </summary>
    class EPDestinationAllocationEvents : EPAbstractBaseClass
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
            if(eventPacket.EventType.EventTypeCode == EventTypeCode.ALLOCATE_EQUIPMENT_TO_DESTINATION)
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
            //Check that source object exists
            string sourceObject = "";
            // DESTINATION holds a location token, or the marker "--?--", for which the location
            // lookup is skipped.
            if (!eventPacket.GetDataElementValue("DESTINATION", ref sourceObject))
            {
                LogMessage(ErrorConstants.BUS_EVENT_PACKET_MISSING_DATA_ELEMENTS, "", ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken);
                return false;
            }

            IBusinessObject proposedAllocation = null;
            IBusinessObject proposedDeallocated = null;
            // The primary token must name equipment.
            if (!businessModel.GetBusinessObject(BusinessObjectType.haulUnit, eventPacket.PrimaryToken, ref proposedAllocation))
            {
                //Add To Missing Tokens
                if (businessModel.FlagTokenAsKnownMissingToken(eventPacket.PrimaryToken, BusinessObjectType.haulUnit))
                {
                    LogMessage(ErrorConstants.BUS_UNABLE_TO_CREATE_BUSINESS_OBJECTS, "", ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken, eventPacket.PrimaryToken);
                }
                return false;
            }

            // With "--?--" the event passes without a location check, and the marker itself is
            // stored as the destination code.
            if (sourceObject != "--?--")
            {
                if (!businessModel.GetBusinessObject(BusinessObjectType.location, sourceObject, ref proposedDeallocated))
                {
                    //Add To Missing Tokens
                    if (businessModel.FlagTokenAsKnownMissingToken(sourceObject, BusinessObjectType.location))
                    {
                        LogMessage(ErrorConstants.BUS_UNABLE_TO_CREATE_BUSINESS_OBJECTS, "", ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken, sourceObject);
                    }
                    return false;
                }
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

                string sourceObject = "";
                eventPacket.GetDataElementValue("DESTINATION", ref sourceObject);

                IBusinessObject businessObject = null;
                // The lookup result is not checked; a missing object causes an exception that the
                // catch block logs.
                businessModel.GetBusinessObject(BusinessObjectType.haulUnit, eventPacket.PrimaryToken, ref businessObject);

                //Add position reading to the object - IF it has one
                PositionReading posReading = eventPacket.PositionReading;
                if (posReading != null)
                {
                    //Need to ensure these attributes are set
                    posReading.EventHashCode = eventPacket.EventKey;
                    posReading.EventTime = eventPacket.EventTime;
                    businessObject.AddPositionReading(posReading, eventPacket.EditTimestamp, eventPacket.ClientId);
                }
                //Allocation boToken attribute is of type BusinessObjectType, but set
                //to Location, as that is who is doing the alloction.
                Allocation alloc = new Allocation(eventPacket.EventTime, (eventPacket.ClientId == businessModel.BMClientId), eventPacket.EventKey, isEditedEvent, sourceObject, BusinessObjectType.location, false, eventPacket.EditTimestamp, eventPacket.ClientId);
                businessObject.AddDestinationAllocationEvent(alloc);
                numberOfProcessorsThatProcessedEvent++; 
            }
            catch(Exception ex)
            {
                MMTrace.TraceError("Error processing Destination Allocation event: " + ex.Message);

                this.LogMessage(ErrorConstants.BUS_EXCEPTION_WHILE_PROCESSING_EVENT, ex.ToString(), ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken);
            }
        }
        #endregion
    }
}
