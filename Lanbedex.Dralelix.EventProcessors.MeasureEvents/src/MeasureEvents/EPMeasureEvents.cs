/*
 * Records measure readings from six event types (514 to 519) on equipment, locations or people.
 * GetBusinessObjectClassification maps the event type to the object type, and both ValidateEvent
 * and ProcessEvent use it to look up the primary token. Validation checks that the object exists
 * before checking MEASURECODE and MEASUREVALUE, the reverse order of the movement processors.
 * Processing attaches any position reading, moves the measure time back two minutes for sources
 * starting with PLM, and adds a MeasureReading to the object.
 */
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.EventProcessors.Interfaces;

namespace Lanbedex.Dralelix.EventProcessors.MeasureEvents
{
    /// <summary>
    /// This event processor handles all measure events
    /// </summary>
    internal class EPMeasureEvents : EPAbstractBaseClass
    {
        /// <summary>
        /// Codes 514 and 517 map to equipment, 515 and 518 to location, and 516 and 519 to person
        /// in GetBusinessObjectClassification.
        /// </summary>
        private const int EVENTTYPECODE_EQUIPMENTMEASUREEVENT = 514;
        private const int EVENTTYPECODE_LOCATIONMEASUREEVENT = 515;
        private const int EVENTTYPECODE_PERSONNELMEASUREEVENT = 516;
        private const int EVENTTYPECODE_EQUIPMENTACTUALMEASUREEVENT = 517;
        private const int EVENTTYPECODE_LOCATIONACTUALMEASUREEVENT = 518;
        private const int EVENTTYPECODE_PERSONNELACTUALMEASUREEVENT = 519;

        /// <summary>
        /// True for any of the six codes; other events pass validation and are skipped in
        /// processing.
        /// </summary>
        private bool ShouldProcessEvent(EventPacket eventPacket)
        {
            if ((((int)eventPacket.EventType.EventTypeCode == EVENTTYPECODE_EQUIPMENTMEASUREEVENT) ||
                ((int)eventPacket.EventType.EventTypeCode == EVENTTYPECODE_LOCATIONMEASUREEVENT) ||
                ((int)eventPacket.EventType.EventTypeCode == EVENTTYPECODE_PERSONNELMEASUREEVENT) ||
                ((int)eventPacket.EventType.EventTypeCode == EVENTTYPECODE_EQUIPMENTACTUALMEASUREEVENT) ||
                ((int)eventPacket.EventType.EventTypeCode == EVENTTYPECODE_LOCATIONACTUALMEASUREEVENT) ||
                ((int)eventPacket.EventType.EventTypeCode == EVENTTYPECODE_PERSONNELACTUALMEASUREEVENT)) )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true for other types; for measure events returns false if the object is not
        /// found under its mapped type, then if either element is missing.
        /// </summary>
        public bool ValidateEvent(ref IBusinessModel businessModel, EventPacket eventPacket)
        {
            if (!ShouldProcessEvent(eventPacket))
            {
                return true;
            }

            // first we want to collect all the pieces of info that are stored in the event
            //---------------------------
            BusinessObjectType businessObjectType = GetBusinessObjectClassification(eventPacket.EventType);

            IBusinessObject businessObject = null;
            if (!businessModel.GetBusinessObject(businessObjectType, eventPacket.PrimaryToken, ref businessObject))
            {
                // The missing token is flagged under the mapped object type, so a type 516 event
                // flags it as person; logging happens only when flagging returns true.
                if (businessModel.FlagTokenAsKnownMissingToken(eventPacket.PrimaryToken, businessObjectType))
                {
                    // SQL event processors can be re-started lots of times :)
                    LogMessage("BUS_0001", "", ErrorConstants.ErrorSeverityLevel.Warning, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken, eventPacket.PrimaryToken);

                    MMTrace.TraceWarning("Equipment or Location business object doesn't exist for Event '" + eventPacket.EventType + "', '" + eventPacket.EventTime + "', '" + eventPacket.PrimaryToken + "'");
                }

                return false;
            }

            // validate data contained in event
            string measureCode = "";
            double measureValue = 0.0;
            // Only presence is checked; the values are read again in ProcessEvent.
            if (!eventPacket.GetDataElementValue("MEASURECODE", ref measureCode) ||
                !eventPacket.GetDataElementValue("MEASUREVALUE", ref measureValue))
            {
                LogMessage("BUS_0002", "", ErrorConstants.ErrorSeverityLevel.Warning, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken);

                MMTrace.TraceWarning("Event '" + eventPacket.EventType + "', '" + eventPacket.EventTime + "', '" + eventPacket.PrimaryToken + "' is missing fields for the event");

                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts one only after the reading is added; other types return uncounted, and exceptions
        /// are traced, logged as BUS_0003 and not rethrown.
        /// </summary>
        public void ProcessEvent(ref IBusinessModel businessModel, EventPacket eventPacket, bool isEditedEvent, ref int numberOfProcessorsThatProcessedEvent)
        {
            try
            {
                if (!ShouldProcessEvent(eventPacket))
                {
                    return;
                }

                // first we want to collect all the pieces of info that are stored in the event
                //---------------------------
                BusinessObjectType businessObjectType = GetBusinessObjectClassification(eventPacket.EventType);

                IBusinessObject businessObject = null;
                // Result unchecked; the lookup matches the one ValidateEvent performs.
                businessModel.GetBusinessObject(businessObjectType, eventPacket.PrimaryToken, ref businessObject);

                PositionReading positionReading = eventPacket.PositionReading;
                if (positionReading != null)
                {
                    // stamp the position reading with event type and time
                    positionReading.EventHashCode = eventPacket.EventKey;
                    positionReading.EventTime = eventPacket.EventTime;

                    // Position goes to whatever object type the event maps to, including locations
                    // and people.
                    businessObject.AddPositionReading(positionReading, eventPacket.EditTimestamp, eventPacket.ClientId);
                }

                string measureCode = "";
                double measureValue = 0.0;
                eventPacket.GetDataElementValue("MEASURECODE", ref measureCode);
                if ((eventPacket.PrimaryToken == "SM001") && (measureCode == "EngHr"))
                {
                    measureCode = "EngHr";
                }
                eventPacket.GetDataElementValue("MEASUREVALUE", ref measureValue);

                // Measure time starts as the event time; only the reading's time is shifted, while
                // the position reading above keeps the unshifted event time.
                System.DateTime measureTime = eventPacket.EventTime;
                // A null source skips the shift, and the prefix test is case-sensitive under the
                // current culture. For example, an event at 10:05:00 from a source starting with
                // PLM is recorded at 10:03:00.
                if (eventPacket.EventSource != null && eventPacket.EventSource.StartsWith("PLM", System.StringComparison.CurrentCulture)) 
                {
                    measureTime = measureTime.AddMinutes(-2.0d);
                }

                // manufacture the event
                MeasureReading measureObject = new MeasureReading(eventPacket.EventKey, measureTime, eventPacket.ClientId == businessModel.BMClientId, measureCode, measureValue, isEditedEvent, eventPacket.EditTimestamp,eventPacket.ClientId);

                // add the event to the pool
                businessObject.AddMeasure(measureObject);

                numberOfProcessorsThatProcessedEvent++;
            }
            catch (System.Exception exception)
            {
                // trace it and move on
                MMTrace.TraceError("Error processing MeasureEvent: " + exception.Message);

                LogMessage("BUS_0003", exception.ToString(), ErrorConstants.ErrorSeverityLevel.Warning, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken);
            }
        }

        /// <summary>
        /// Starts at location and then overrides it: 514 or 517 give haulUnit, 515 or 518 give
        /// location, and every other code falls to person. Callers only pass types that passed
        /// ShouldProcessEvent, so in practice the fallback covers 516 and 519.
        /// </summary>
        private BusinessObjectType GetBusinessObjectClassification(EventType eventType)
        {
            // This initial value is always overwritten by one of the branches below.
            BusinessObjectType businessObjectType = BusinessObjectType.location;

            if (((int)eventType.EventTypeCode == EVENTTYPECODE_EQUIPMENTMEASUREEVENT) ||
                ((int)eventType.EventTypeCode == EVENTTYPECODE_EQUIPMENTACTUALMEASUREEVENT))
            {
                // equipment
                businessObjectType = BusinessObjectType.haulUnit;
            }
            else if (((int)eventType.EventTypeCode == EVENTTYPECODE_LOCATIONMEASUREEVENT) ||
                     ((int)eventType.EventTypeCode == EVENTTYPECODE_LOCATIONACTUALMEASUREEVENT))
            {
                // location
                businessObjectType = BusinessObjectType.location;
            }
            else
            {
                // personnel
                businessObjectType = BusinessObjectType.person;
            }

            return businessObjectType;
        }
    }
}
