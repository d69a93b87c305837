/*
 * Records calibration events (type 520) for a measure on equipment. ValidateEvent requires
 * MEASURECODE, MEASUREVALUE and ABSOLUTEREADING and requires the primary token to resolve to
 * equipment; ProcessEvent reads the same three elements, attaches any position reading to that
 * equipment and adds a MeasureCalibration built from them. As in the other processors, other event
 * types pass validation and are ignored in processing, and processing exceptions are logged as
 * BUS_0003 and swallowed.
 */
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.EventProcessors.Interfaces;

namespace Lanbedex.Dralelix.EventProcessors.MeasureEvents
{
    /// <summary>
    /// Needs ABSOLUTEREADING alongside the measure code and value, unlike the plain measure events.
    /// </summary>
    internal class EPMeasureSMUCalibrationEvents : EPAbstractBaseClass
    {
        private const int EVENTTYPECODE_SMUCALIBRATIONEVENT = 520;

        /// <summary>
        /// True only for code 520, letting the group hand every event to this processor.
        /// </summary>
        private bool ShouldProcessEvent(EventPacket eventPacket)
        {
            if (((int)eventPacket.EventType.EventTypeCode == EVENTTYPECODE_SMUCALIBRATIONEVENT))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true for other types; for calibration events returns false at the first missing
        /// element, then if the equipment is unknown.
        /// </summary>
        public bool ValidateEvent(ref IBusinessModel businessModel, EventPacket eventPacket)
        {
            if (!ShouldProcessEvent(eventPacket))
            {
                return true;
            }

            // first we want to collect all the pieces of info that are stored in the event
            //---------------------------
            string calibratableMeasureName = "";
            double calibratableMeasureValue = 0.0;
            double absoluteReading = 0.0;
            // Only presence is checked; the values are read again in ProcessEvent. The chain stops
            // at the first missing element.
            if (!eventPacket.GetDataElementValue("MEASURECODE", ref calibratableMeasureName) ||
                !eventPacket.GetDataElementValue("MEASUREVALUE", ref calibratableMeasureValue) ||
                !eventPacket.GetDataElementValue("ABSOLUTEREADING", ref absoluteReading)
                )
            {
                LogMessage("BUS_0002", "", ErrorConstants.ErrorSeverityLevel.Warning, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken);

                MMTrace.TraceWarning("Event '" + eventPacket.EventType + "', '" + eventPacket.EventTime + "', '" + eventPacket.PrimaryToken + "' is missing fields for the event");

                return false;
            }

            IBusinessObjectEquipment businessObjectEquipment = null;
            if (!businessModel.GetBusinessObject(eventPacket.PrimaryToken, ref businessObjectEquipment))
            {
                // The missing token is always flagged as haulUnit; logging happens only when
                // flagging returns true.
                if (businessModel.FlagTokenAsKnownMissingToken(eventPacket.PrimaryToken, BusinessObjectType.haulUnit))
                {
                    // SQL event processors can be re-started lots of times :)
                    LogMessage("BUS_0001", "", ErrorConstants.ErrorSeverityLevel.Warning, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken, eventPacket.PrimaryToken);

                    MMTrace.TraceWarning("Equipment or Location business object doesn't exist for Event '" + eventPacket.EventType + "', '" + eventPacket.EventTime + "', '" + eventPacket.PrimaryToken + "'");
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts one only after the calibration is added; other types return uncounted, and
        /// exceptions are logged without rethrowing.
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
                string measureCode = "";
                double measureValue = 0.0;
                double absoluteReading = 0.0;
                eventPacket.GetDataElementValue("MEASURECODE", ref measureCode);
                eventPacket.GetDataElementValue("MEASUREVALUE", ref measureValue);
                eventPacket.GetDataElementValue("ABSOLUTEREADING", ref absoluteReading);

                IBusinessObjectEquipment businessObjectEquipment = null;
                // Result unchecked; an unresolved equipment makes the calls below throw into the
                // catch.
                businessModel.GetBusinessObject(eventPacket.PrimaryToken, ref businessObjectEquipment);

                PositionReading positionReading = eventPacket.PositionReading;
                // Position is stamped with the event key and time and attached to the equipment
                // before the calibration is added.
                if (positionReading != null)
                {
                    // stamp the position reading with event type and time
                    positionReading.EventHashCode = eventPacket.EventKey;
                    positionReading.EventTime = eventPacket.EventTime;

                    businessObjectEquipment.AddPositionReading(positionReading, eventPacket.EditTimestamp, eventPacket.ClientId);
                }

                // manufacture the event
                MeasureCalibration calibrationEvent = new MeasureCalibration(eventPacket.EventKey,
                                                                            eventPacket.EventTime,
                                                                            eventPacket.ClientId == businessModel.BMClientId,
                                                                            measureCode, measureValue, absoluteReading, isEditedEvent,eventPacket.EditTimestamp, eventPacket.ClientId);

                // The calibration carries the measure code, value and absolute reading; unlike
                // MeasureReading in the measure processor, its time is the raw event time with no
                // source-based shift.
                businessObjectEquipment.AddMeasureCalibration(calibrationEvent);

                numberOfProcessorsThatProcessedEvent++;
            }
            catch (System.Exception exception)
            {
                // trace it and move on
                MMTrace.TraceError("Error processing SMU Cailbration: " + exception.Message);

                // Log details get the full exception text; the trace line has only the message.
                LogMessage("BUS_0003", exception.ToString(), ErrorConstants.ErrorSeverityLevel.Warning, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken);
            }
        }
    }
}
