/*
 * Records person deallocations, from equipment or from a location, as entries in the person's
 * primary allocation history. ValidateEvent and ProcessEvent both filter on event type, then
 * resolve the same two tokens: the person from the primary token and the equipment or location
 * from the LOCATION or EQUIPMENT data element. Validation reports and flags missing data.
 * Processing rechecks both lookups and logs failures instead of throwing, incrementing the
 * caller's counter only once the deallocation is recorded.
 */
using System;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.EventProcessors.Interfaces;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;


namespace Lanbedex.Dralelix.EventProcessors.AllocationEvents
{
    /// <summary>
    /// The group calls ValidateEvent and then ProcessEvent on every processor for each packet, so
    /// both methods must pass over event types this class does not handle.
    /// </summary>
    class EPPrimaryDeallocationEvents : EPAbstractBaseClass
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
            // Only the two person deallocation codes match; allocation events for the same person
            // are left to the other processors.
            if( (eventPacket.EventType.EventTypeCode == EventTypeCode.DEALLOCATE_PERSON_FROM_EQUIPMENT) || (eventPacket.EventType.EventTypeCode == EventTypeCode.DEALLOCATE_PERSON_FROM_LOCATION) )
                return true;
            
            return false;
        }
        #endregion

        #region IEventProcessor
        public bool ValidateEvent(ref IBusinessModel businessModel, EventPacket eventPacket)
        {
            //If this event is not relevant to this event processor - then just 
            //return true.
            if (!ShouldProcessEvent(eventPacket))
                return true;

            //Get the type of business object being de-allocated
            string boChildToken = "";
            // The default is always overwritten: after the filter, any code other than
            // DEALLOCATE_PERSON_FROM_LOCATION is DEALLOCATE_PERSON_FROM_EQUIPMENT and is looked up
            // as a haulUnit.
            BusinessObjectType boType = BusinessObjectType.location; 
            if(eventPacket.EventType.EventTypeCode == EventTypeCode.DEALLOCATE_PERSON_FROM_LOCATION)
            {
                boChildToken = "LOCATION";
                boType = BusinessObjectType.location;
            }
            else
            {
                boChildToken = "EQUIPMENT";
                boType = BusinessObjectType.haulUnit;
            }

            string boToken = "";
            // A packet without the selected element is rejected before any lookup, so no token
            // gets flagged for it.
            if(!eventPacket.GetDataElementValue(boChildToken, ref boToken))
            {
                LogMessage(ErrorConstants.BUS_EVENT_PACKET_MISSING_DATA_ELEMENTS, "", ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken);
                return false;
            }

            IBusinessObject proposedPrimary = null;
            IBusinessObject proposedDeallocated = null;
            // The person is checked first; if it is missing, the equipment or location token is
            // neither checked nor flagged.
            if(!businessModel.GetBusinessObject(BusinessObjectType.person, eventPacket.PrimaryToken, ref proposedPrimary))
            {
                //Add To Missing Tokens
                if (businessModel.FlagTokenAsKnownMissingToken(eventPacket.PrimaryToken, BusinessObjectType.person))
                {
                    // Validation fails whatever the flag call returns; only this log entry depends
                    // on it.
                    LogMessage(ErrorConstants.BUS_UNABLE_TO_CREATE_BUSINESS_OBJECTS, "", ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken, eventPacket.PrimaryToken);
                }
                return false;
            }

            // The object found is not kept; this lookup only proves that the equipment or location
            // exists.
            if(!businessModel.GetBusinessObject(boType, boToken, ref proposedDeallocated))
            {
                //Add To Missing Tokens
                if (businessModel.FlagTokenAsKnownMissingToken(boToken, boType))
                {
                    LogMessage(ErrorConstants.BUS_UNABLE_TO_CREATE_BUSINESS_OBJECTS, "", ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken, boToken);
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

                // Thrown below if either lookup fails, so an unvalidated packet ends in the catch
                // block with this message rather than a null reference.
                Exception ex = new Exception("Can't process event " + eventPacket.EventType.EventTypeId.ToString());

                BusinessObjectType boType = BusinessObjectType.location;
                string boParendDataElement = "";
                if (eventPacket.EventType.EventTypeCode == EventTypeCode.DEALLOCATE_PERSON_FROM_LOCATION)
                {
                    boType = BusinessObjectType.location;
                    eventPacket.GetDataElementValue("LOCATION", ref boParendDataElement);
                }
                else
                {
                    eventPacket.GetDataElementValue("EQUIPMENT", ref boParendDataElement);
                    boType = BusinessObjectType.haulUnit;
                }

                IBusinessObject boPrimary = null, boChild = null;
                // The second lookup is skipped if the person lookup fails; either failure skips
                // the counter increment.
                if (!businessModel.GetBusinessObject(BusinessObjectType.person, eventPacket.PrimaryToken, ref boPrimary) || !businessModel.GetBusinessObject(boType, boParendDataElement, ref boChild))
                    throw ex;

                //Add the deallocation event to the business object
                Allocation alloc = new Allocation(eventPacket.EventTime, (eventPacket.ClientId == businessModel.BMClientId), eventPacket.EventKey, isEditedEvent, "", BusinessObjectType.location, true, eventPacket.EditTimestamp, eventPacket.ClientId);
                // The entry carries an empty code and the location type, and passes true where the
                // allocation processors pass false.
                boPrimary.AddPrimaryAllocationEvent(alloc);
                numberOfProcessorsThatProcessedEvent++; 
            }
            catch(Exception ex)
            {
                // Exceptions stop here, so the group still runs its remaining processors for this
                // packet.
                MMTrace.TraceError("Error processing PrimaryAllocation event: " + ex.Message);

                this.LogMessage(ErrorConstants.BUS_EXCEPTION_WHILE_PROCESSING_EVENT, ex.ToString(), ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken);
            }
        }
        #endregion
    }
}
