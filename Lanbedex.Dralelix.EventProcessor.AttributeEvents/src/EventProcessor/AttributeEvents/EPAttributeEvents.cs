/*
 * Handles three kinds of attribute events: attributes recorded against equipment, material types
 * recorded against equipment, and system attributes. ValidateEvent and ProcessEvent both first
 * filter through ShouldProcessEvent, so events of any other type pass validation and are left
 * untouched by processing. For equipment events, validation looks up the haul unit by the packet's
 * primary token and fails if it is absent. Processing reads the attribute name and value from the
 * packet's data elements and builds an AttributeValueEvent. It attaches that event to the model as
 * a system change or to the haul unit, then increments the caller's processor counter.
 */
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventProcessors.Interfaces;
using ErrorCodes = Lanbedex.Dralelix.Common.ErrorCodes;
using System;

namespace Lanbedex.Dralelix.EventProcessor.AttributeEvents
{
    class EPAttributeEvents : EPAbstractBaseClass
    {
        /// <summary>
        /// Returns true only for the three event type codes this processor handles; for any other
        /// code both public methods return early.
        /// </summary>
        private bool ShouldProcessEvent(EventPacket eventPacket)
        {
            if (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_ATTRIBUTE_AGAINST_EQUIPMENT || eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_ATTRIBUTE_AGAINST_EQUIPMENT ||
                eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_ATTRIBUTE_AGAINST_EQUIPMENT || eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_MATERIAL_TYPE_AGAINST_EQUIPMENT ||
                eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_MATERIAL_TYPE_AGAINST_EQUIPMENT || eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_ATTRIBUTE_SYSTEM_ATTRIBUTE)
                return true;
            return false;
        }


        public bool ValidateEvent(ref IBusinessModel businessModel, EventPacket eventPacket)
        {
            // Events meant for other processors are reported valid, so this processor never blocks
            // them.
            if (!ShouldProcessEvent(eventPacket))
                return true;

            // System attributes belong to the model rather than to a business object, so no lookup
            // is needed.
            if (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_ATTRIBUTE_SYSTEM_ATTRIBUTE)
                return true;

            // All of the branches below assign haulUnit, so every equipment event is looked up as
            // a haul unit.
            BusinessObjectType businessObjectType = BusinessObjectType.haulUnit;

            if (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_ATTRIBUTE_AGAINST_EQUIPMENT || eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_MATERIAL_TYPE_AGAINST_EQUIPMENT)
                businessObjectType = BusinessObjectType.haulUnit;
            else if (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_ATTRIBUTE_AGAINST_EQUIPMENT)
                businessObjectType = BusinessObjectType.haulUnit;
            else if (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_ATTRIBUTE_AGAINST_EQUIPMENT || eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_MATERIAL_TYPE_AGAINST_EQUIPMENT)
                businessObjectType = BusinessObjectType.haulUnit;

            IBusinessObject temporaryBusinessObject = null;
            // Validation fails when the model has no haul unit for the packet's primary token.
            if (!businessModel.GetBusinessObject(businessObjectType, eventPacket.PrimaryToken, ref temporaryBusinessObject))
            {
                // BUS_0001 is logged only when flagging the token returns true; either way the
                // event fails validation.
                if (((IBusinessModelReader)businessModel).FlagTokenAsKnownMissingToken(eventPacket.PrimaryToken, businessObjectType))
                {
                    //Add ErrorCode
                    this.LogMessage("BUS_0001", eventPacket.PrimaryToken, ErrorCodes.ErrorConstants.ErrorSeverityLevel.Critical, new string[] { eventPacket.EventType + "", eventPacket.EventTime + "", eventPacket.PrimaryToken, eventPacket.PrimaryToken });
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Exceptions are caught and logged as BUS_0003 rather than passed to the caller, and in
        /// that case the counter is not incremented.
        /// </summary>
        public void ProcessEvent(ref IBusinessModel businessModel, EventPacket eventPacket, bool isEditedEvent, ref int numberOfProcessorsThatProcessedEvent)
        {
            try
            {
                if (!ShouldProcessEvent(eventPacket))
                    return;

                BusinessObjectType businessObjectType = BusinessObjectType.haulUnit;

                if (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_ATTRIBUTE_AGAINST_EQUIPMENT || eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_MATERIAL_TYPE_AGAINST_EQUIPMENT)
                    businessObjectType = BusinessObjectType.haulUnit;
                else if (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_ATTRIBUTE_AGAINST_EQUIPMENT)
                    businessObjectType = BusinessObjectType.haulUnit;
                else if (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_ATTRIBUTE_AGAINST_EQUIPMENT || eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_MATERIAL_TYPE_AGAINST_EQUIPMENT)
                    businessObjectType = BusinessObjectType.haulUnit;

                //Extract the attribute details
                string attributeName = "";
                // Both are set to empty strings before the packet's data elements are read.
                Object attributeValue = "";
                if (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_MATERIAL_TYPE_AGAINST_EQUIPMENT || eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_MATERIAL_TYPE_AGAINST_EQUIPMENT)
                {
                    // Material-type events use the fixed name "Material" and take their value from
                    // the MATERIAL element, while other events carry both name and value.
                    attributeName = "Material";
                    eventPacket.GetDataElementValue("MATERIAL", ref attributeValue);
                }
                else
                {
                    eventPacket.GetDataElementValue("ATTRIBUTENAME", ref attributeName);
                    eventPacket.GetDataElementValue("ATTRIBUTEVALUE", ref attributeValue);
                }

                //Get the business object
                IBusinessObject businessObject = null;

                // Copied so the time can be shifted below without changing the packet's own
                // EventTime.
                DateTime eventTime = eventPacket.EventTime;

                if (eventPacket.EventType.EventTypeCode != EventTypeCode.RECORD_ATTRIBUTE_SYSTEM_ATTRIBUTE)
                {
                    // Fetches the haul unit by primary token, the same lookup that ValidateEvent
                    // performs.
                    businessModel.GetBusinessObject(businessObjectType, eventPacket.PrimaryToken, ref businessObject);

                    //Store Event Position Reading
                    PositionReading packetPosition = eventPacket.PositionReading;
                    if (packetPosition != null)
                    {
                        // Stamps the reading with the event's key and time so that it links back
                        // to this event.
                        packetPosition.EventHashCode = eventPacket.EventKey;
                        packetPosition.EventTime = eventPacket.EventTime;
                        businessObject.AddPositionReading(packetPosition, eventPacket.EditTimestamp, eventPacket.ClientId);
                    }

                    // Events whose source starts with "PLM" are recorded two minutes earlier, so
                    // 10:05:00 becomes 10:03:00; the position reading above keeps the unshifted
                    // time.
                    if(eventPacket.EventSource != null && eventPacket.EventSource.StartsWith("PLM"))
                        eventTime = eventTime.AddMinutes(-2);
                }
                // The third argument is true when the packet's ClientId matches the model's
                // BMClientId.
                AttributeValueEvent attributeEvent = new AttributeValueEvent(eventPacket.EventKey, eventTime, eventPacket.ClientId == businessModel.BMClientId, isEditedEvent, attributeName, attributeValue, eventPacket.EditTimestamp, eventPacket.ClientId);

                // System attributes go to the model itself, and all other events go to the haul
                // unit fetched above.
                if (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_ATTRIBUTE_SYSTEM_ATTRIBUTE)
                {
                    businessModel.AddSystemAttributeValueChange(attributeEvent);
                }
                else
                {
                    //Add the Throw Attribute Change Event
                    businessObject.AddAttributeValueChange(attributeEvent);
                }

                // Reached only when no exception occurred, so the caller's count reflects
                // successful processing.
                numberOfProcessorsThatProcessedEvent++;
            }
            catch (Exception e)
            {
                // The error is traced, then logged with the event type, time and token, and then
                // swallowed.
                MMTrace.TraceError("Error processing Attribute Change event: " + e.Message);
                this.LogMessage("BUS_0003", e.ToString(), ErrorCodes.ErrorConstants.ErrorSeverityLevel.Critical, new string[] { eventPacket.EventType + "", eventPacket.EventTime + "", eventPacket.PrimaryToken });
            }
        }
    }
}
