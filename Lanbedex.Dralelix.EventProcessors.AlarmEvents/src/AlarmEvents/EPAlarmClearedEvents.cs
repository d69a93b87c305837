/*
 * Handles the clearing of equipment and location alarms. ProcessEvent ignores every other event
 * code. For a clear event it looks up the haul unit or location named by the packet's primary
 * token and passes it the ALARMID value and the event time. Any exception is traced and logged as
 * a critical BUS_0003 message with the event type, time and token. Validation never rejects a
 * packet.
 */
using System;
using Lanbedex.Dralelix.EventProcessors.Interfaces;

using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.EventProcessors.AlarmEvents
{
    class EPAlarmClearedEvents : EPAbstractBaseClass
    {
        /// <summary>
        /// Only the two clear codes return true, so this processor leaves raised alarms and all
        /// unrelated events alone.
        /// </summary>
        private bool ShouldProcessEvent(EventPacket eventPacket)
        {
            if (eventPacket.EventType.EventTypeCode == EventTypeCode.ALARM_CLEAR_EQUIPMENT_ALARM ||
                eventPacket.EventType.EventTypeCode == EventTypeCode.ALARM_CLEAR_LOCATION_ALARM)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool ValidateEvent(ref IBusinessModel businessModel, EventPacket eventPacket)
        {
            // The "|| true" makes the result true for every packet, so this processor can never
            // cause the group's validation to fail.
            return ShouldProcessEvent(eventPacket) || true;
        }

        public void ProcessEvent(ref IBusinessModel businessModel, EventPacket eventPacket, ref int numberOfProcessorsThatProcessedEvent)
        {
            try
            {
                // Packets of other types return before the counter is touched, which lets the
                // group pass every packet to this processor.
                if (!ShouldProcessEvent(eventPacket))
                {
                    return;
                }
                Exception e = new Exception("Can't process event " + eventPacket.EventType.EventTypeId.ToString());

                string objectToken = eventPacket.PrimaryToken;
                string alarmId = "";
                eventPacket.GetDataElementValue("ALARMID", ref alarmId);

                IBusinessObject businessObject = null;
                BusinessObjectType objType = BusinessObjectType.haulUnit;
                // Equipment clears default to the haulUnit lookup; only the location-clear code
                // switches to location objects.
                if (eventPacket.EventType.EventTypeCode == EventTypeCode.ALARM_CLEAR_LOCATION_ALARM)
                {
                    objType = BusinessObjectType.location;
                }
                businessModel.GetBusinessObject(objType, objectToken, ref businessObject);
                // A token with no matching object is skipped without an error and is not counted
                // as processed.
                if (null != businessObject)
                {
                    businessObject.ProcessClearAlarmEvent(alarmId, eventPacket.EventTime);
                    numberOfProcessorsThatProcessedEvent++;
                }
            }
            catch (Exception err)
            {
                MMTrace.TraceError("Error processing Alarm Raised event: " + err.Message);
                string messageId = "BUS_0003";
                string messageDetails = err.ToString();
                ErrorConstants.ErrorSeverityLevel errorSeverity = ErrorConstants.ErrorSeverityLevel.Critical;
                // The three parameters always follow this order: event type, event time, then
                // primary token.
                string[] messageParams = new string[3];
                messageParams[0] = eventPacket.EventType.ToString();         // EventTypeCode
                messageParams[1] = eventPacket.EventTime.ToString();         // TimeStamp
                messageParams[2] = eventPacket.PrimaryToken;                  // Token
                LogMessage(messageId, messageDetails, errorSeverity, messageParams);
            }
        }
    }
}
