/*
 * Turns material-loaded events (type 523) into load records on the hauling equipment.
 * ValidateEvent requires EQUIPMENT, MEASURECODE and MEASUREVALUE, and requires both the primary
 * token and the EQUIPMENT value to resolve as equipment. ProcessEvent attaches any position
 * reading to the primary equipment and adds a MovementLoaded record to it that names the loader
 * from EQUIPMENT. No location is involved, and because ProcessEvent leaves its lookups unchecked,
 * a failure there is logged as BUS_0003 and swallowed.
 */
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.EventProcessors.Interfaces;

namespace Lanbedex.Dralelix.EventProcessors.MeasureEvents
{
    /// <summary>
    /// This event processor handles all MaterialMovementLoadedEvents
    /// </summary>
    internal class EPMaterialMovementLoadedEvents : EPAbstractBaseClass
    {
        private const int EVENTTYPECODE_MATERIALMOVEMENTLOADEDEVENT = 523;

        /// <summary>
        /// True only for type 523, so other events pass validation and are ignored by processing.
        /// </summary>
        private bool ShouldProcessEvent(EventPacket eventPacket)
        {
            if (((int)eventPacket.EventType.EventTypeCode == EVENTTYPECODE_MATERIALMOVEMENTLOADEDEVENT))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true for other event types; for load events returns false at the first failure:
        /// missing element, unknown primary equipment, then unknown loader.
        /// </summary>
        public bool ValidateEvent(ref IBusinessModel businessModel, EventPacket eventPacket)
        {
            if (!ShouldProcessEvent(eventPacket))
            {
                return true;
            }

            // first we want to collect all the pieces of info that are stored in the event
            //---------------------------
            string source = "";
            string materialCode = "";
            double materialWeight = 0.0;
            // EQUIPMENT names the loading equipment, distinct from the primary token; the chain
            // stops at the first missing element.
            if (!eventPacket.GetDataElementValue("EQUIPMENT", ref source) ||
                !eventPacket.GetDataElementValue("MEASURECODE", ref materialCode) ||
                !eventPacket.GetDataElementValue("MEASUREVALUE", ref materialWeight))
            {
                LogMessage("BUS_0002", "", ErrorConstants.ErrorSeverityLevel.Warning, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken);

                MMTrace.TraceWarning("Event '" + eventPacket.EventType + "', '" + eventPacket.EventTime + "', '" + eventPacket.PrimaryToken + "' is missing fields for the event");

                return false;
            }

            IBusinessObjectEquipment businessObjectEquipment = null;
            // The primary token is the equipment being loaded; ProcessEvent adds the load record
            // to it.
            if (!businessModel.GetBusinessObject(eventPacket.PrimaryToken, ref businessObjectEquipment))
            {
                if (businessModel.FlagTokenAsKnownMissingToken(eventPacket.PrimaryToken, BusinessObjectType.haulUnit))
                {
                    // SQL event processors can be re-started lots of times :)
                    LogMessage("BUS_0001", "", ErrorConstants.ErrorSeverityLevel.Warning, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken, eventPacket.PrimaryToken);

                    MMTrace.TraceWarning("Equipment or Location business object doesn't exist for Event '" + eventPacket.EventType + "', '" + eventPacket.EventTime + "', '" + eventPacket.PrimaryToken + "'");
                }

                return false;
            }

            IBusinessObjectEquipment loaderEquipment = null;
            // The loader is looked up with the same equipment overload, so a loader that is not
            // equipment fails here.
            if (!businessModel.GetBusinessObject(source, ref loaderEquipment))
            {
                // A missing loader is flagged as haulUnit, the same type used for the primary
                // equipment; logging happens only when flagging returns true.
                if (businessModel.FlagTokenAsKnownMissingToken(source, BusinessObjectType.haulUnit))
                {
                    // SQL event processors can be re-started lots of times :)
                    LogMessage("BUS_0001", "", ErrorConstants.ErrorSeverityLevel.Warning, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken, source);

                    MMTrace.TraceWarning("Equipment or Location business object doesn't exist for Event '" + eventPacket.EventType + "', '" + eventPacket.EventTime + "', '" + source + "'");
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts one only after the load record is added; other event types return uncounted, and
        /// exceptions are traced, logged as BUS_0003 and not rethrown.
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
                string source = "";
                string materialCode = "";
                double materialWeight = 0.0;
                // Return values are not checked; presence is what ValidateEvent checks.
                eventPacket.GetDataElementValue("EQUIPMENT", ref source);
                eventPacket.GetDataElementValue("MEASURECODE", ref materialCode);
                eventPacket.GetDataElementValue("MEASUREVALUE", ref materialWeight);

                IBusinessObjectEquipment businessObjectEquipment = null;
                IBusinessObjectEquipment loaderEquipment = null;
                // Results are unchecked; a loader or equipment left null makes the Code or Add
                // calls below throw into the catch.
                businessModel.GetBusinessObject(eventPacket.PrimaryToken, ref businessObjectEquipment);
                businessModel.GetBusinessObject(source, ref loaderEquipment);

                PositionReading positionReading = eventPacket.PositionReading;
                // Position readings go to the loaded equipment, not the loader, after being
                // stamped with the event key and time.
                if (positionReading != null)
                {
                    // stamp the position reading with event type and time
                    positionReading.EventHashCode = eventPacket.EventKey;
                    positionReading.EventTime = eventPacket.EventTime;

                    businessObjectEquipment.AddPositionReading(positionReading, eventPacket.EditTimestamp, eventPacket.ClientId);
                }

                // manufacture the event
                MovementLoaded movementLoadedEvent = new MovementLoaded(eventPacket.EventKey, 
                                                                        eventPacket.EventTime, 
                                                                        eventPacket.ClientId == businessModel.BMClientId,
                                                                        isEditedEvent,
                                                                        loaderEquipment.Code, 
                                                                        materialCode, 
                                                                        materialWeight,
                                                                        eventPacket.EditTimestamp,
                                                                        eventPacket.ClientId);

                // The record lives on the loaded equipment only, carrying the loader's code and
                // the weight; nothing is added to the loader itself. The third constructor
                // argument is true when the packet's ClientId matches BMClientId.
                businessObjectEquipment.AddMaterialMovementLoadedOntoMe(movementLoadedEvent);

                numberOfProcessorsThatProcessedEvent++;
            }
            catch (System.Exception exception)
            {
                // trace it and move on
                MMTrace.TraceError("Error processing MaterialMovementLoadedEvent: " + exception.Message);

                LogMessage("BUS_0003", exception.ToString(), ErrorConstants.ErrorSeverityLevel.Warning, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken);
            }
        }
    }
}
