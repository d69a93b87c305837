using System;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.EventProcessors.Interfaces;
using Lanbedex.Dralelix.Common.ErrorCodes;


namespace Lanbedex.Dralelix.EventProcessors.AllocationEvents
{
    /// <summary>
    /// Handles CHANGE_LEAD_OPERATOR and CHANGE_CREW_OPERATOR events by adding a role event to the
    /// person named by the primary token.
    /// </summary>
    class EPOperatorRoleEvents : EPAbstractBaseClass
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
            if(eventPacket.EventType.EventTypeCode == EventTypeCode.CHANGE_ROLE_PERSON_ALLOCATED_TO_EQUIPMENT || eventPacket.EventType.EventTypeCode == EventTypeCode.CHANGE_ROLE_PERSON_ALLOCATED_TO_LOCATION)
                return true;
            
            return false;
        }
        #endregion

        #region IEventProcessor Implementation
        /// <summary>
        /// Returns true for unrelated events, so the group's combined result depends only on
        /// processors that own the event.
        /// </summary>
        public bool ValidateEvent(ref IBusinessModel businessModel, EventPacket eventPacket)
        {

            /* Event Syntax:
             * ****************************************************************************
             * Time, ClientId, CHANGE_OPERATOR_ROLE,Token=12345,ROLE=LEAD_OPERATOR
             * Time, ClientId, CHANGE_OPERATOR_ROLE,Token=12345,ROLE=CREW_OPERATOR
             * ****************************************************************************
             */

            //If this event is not relevant to this event processor - then just 
            //return true.
            if (!ShouldProcessEvent(eventPacket))
                return true;
            IBusinessObjectPerson person = null;
            string roleStr;//New Role value.
            // A missing person is logged only when FlagTokenAsKnownMissingToken returns true, so
            // the same token is not reported on every event, but the event fails each time.
            if(!businessModel.GetBusinessObject(eventPacket.PrimaryToken, ref person))
            {
                //Add To Missing Tokens
                if (businessModel.FlagTokenAsKnownMissingToken(eventPacket.PrimaryToken, BusinessObjectType.person))
                {
                    LogMessage(ErrorConstants.BUS_UNABLE_TO_CREATE_BUSINESS_OBJECTS, "", ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken, eventPacket.PrimaryToken   );
                }
                return false;
            }

            roleStr = "";
            // The role text is not checked against any list here; only its presence is required.
            if(!eventPacket.GetDataElementValue("ROLE", ref roleStr))
            {
                LogMessage(ErrorConstants.BUS_EVENT_PACKET_MISSING_DATA_ELEMENTS, "", ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken, eventPacket.PrimaryToken);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Relies on ValidateEvent having passed; the person lookup and the ROLE read are not
        /// checked again, and a null person surfaces as an exception caught below.
        /// </summary>
        public void ProcessEvent(ref IBusinessModel businessModel, EventPacket eventPacket, bool isEditedEvent, ref int numberOfProcessorsThatProcessedEvent)
        {
            try
            {
                //If this event is not relevant to this event processor - then just
                //return without incrementing the numberOfProcessorsThatProcessedEvent
                if (!ShouldProcessEvent(eventPacket))
                    return;

                // This exception is built but not thrown on this path.
                Exception ex = new Exception("Can't process event " + eventPacket.EventType.EventTypeId.ToString());

                IBusinessObjectPerson person = null;
                businessModel.GetBusinessObject(eventPacket.PrimaryToken, ref person);

                string roleStr = "";
                eventPacket.GetDataElementValue("ROLE", ref roleStr);//The Role that the person has changed to.

                //Add position reading to the object - IF it has one
                PositionReading posReading = eventPacket.PositionReading;
                if(posReading != null)
                {
                    //Need to ensure these attributes are set
                    posReading.EventHashCode = eventPacket.EventKey;
                    // The reading takes the packet's key and time so it stays linked to this
                    // event.
                    posReading.EventTime = eventPacket.EventTime;
                    ((IBusinessObject)person).AddPositionReading(posReading, eventPacket.EditTimestamp, eventPacket.ClientId);
                }

                // The local flag is true only when the event came from the same client as the
                // business model.
                OperatorRoleEvent oEvent = new OperatorRoleEvent(eventPacket.EventKey, eventPacket.EventTime, eventPacket.ClientId == businessModel.BMClientId, isEditedEvent, roleStr, eventPacket.EditTimestamp, eventPacket.ClientId);
                person.AddRoleEvent(oEvent);
                // Incremented only after the role event is added, so a failure leaves the count
                // unchanged.
                numberOfProcessorsThatProcessedEvent++;
            }
            catch(Exception ex)
            {
                MMTrace.TraceError("Error processing ChangeOperatorRole event: " + ex.Message);

                this.LogMessage(ErrorConstants.BUS_EXCEPTION_WHILE_PROCESSING_EVENT, ex.ToString(), ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken);
            }
        }
        #endregion

    }
}
