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
            if(eventPacket.EventType.EventTypeCode == EventTypeCodes.CodeEquipmentAloctnLoc)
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
            if (!eventPacket.GetDataElementValue("DESTINATION", out sourceObject))
            {
                LogMessage(ErrorConstants.MessageCodes.MissingRequiredDataElement, "", ErrorConstants.ErrorSeverityLevel.Error, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken);
                return false;
            }

            IBusinessObject proposedAllocation = null;
            IBusinessObject proposedDeallocated = null;
            // The primary token must name equipment.
            if (!businessModel.GetBusinessObject(BusinessObjectType.Equipment, eventPacket.PrimaryToken, out proposedAllocation))
            {
                //Add To Missing Tokens
                if (businessModel.FlagTokenAsKnownMissingToken(eventPacket.PrimaryToken, BusinessObjectType.Equipment))
                {
                    LogMessage(ErrorConstants.MessageCodes.AllocationMissingResource, "", ErrorConstants.ErrorSeverityLevel.Error, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken, eventPacket.PrimaryToken);
                }
                return false;
            }

            // With "--?--" the event passes without a location check, and the marker itself is
            // stored as the destination code.
            if (sourceObject != "--?--")
            {
                if (!businessModel.GetBusinessObject(BusinessObjectType.Location, sourceObject, out proposedDeallocated))
                {
                    //Add To Missing Tokens
                    if (businessModel.FlagTokenAsKnownMissingToken(sourceObject, BusinessObjectType.Location))
                    {
                        LogMessage(ErrorConstants.MessageCodes.AllocationMissingResource, "", ErrorConstants.ErrorSeverityLevel.Error, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken, sourceObject);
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
                eventPacket.GetDataElementValue("DESTINATION", out sourceObject);

                IBusinessObject businessObject = null;
                // The lookup result is not checked; a missing object causes an exception that the
                // catch block logs.
                businessModel.GetBusinessObject(BusinessObjectType.Equipment, eventPacket.PrimaryToken, out businessObject);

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
                Allocation alloc = new Allocation(eventPacket.EventTime, (eventPacket.ClientId == businessModel.BMClientId), eventPacket.EventKey, isEditedEvent, sourceObject, BusinessObjectType.Location, false, eventPacket.EditTimestamp, eventPacket.ClientId);
                businessObject.AddDestinationAllocationEvent(alloc);
                numberOfProcessorsThatProcessedEvent++; 
            }
            catch(Exception ex)
            {
                MMTrace.TraceError("Error processing Destination Allocation event: " + ex.Message);

                this.LogMessage(ErrorConstants.MessageCodes.EventProcessorError, ex.ToString(), ErrorConstants.ErrorSeverityLevel.Error, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken);
            }
        }
        #endregion
    }
}
