/*
 * Turns material-dumped events (type 513) into movement records on the business model.
 * ValidateEvent checks that DESTINATION, MEASURECODE and MEASUREVALUE are present, that the
 * primary token resolves to equipment and that the destination resolves to a location, with a
 * blank destination replaced by NoDestination. ProcessEvent reads the same elements, attaches any
 * position reading to the equipment, then adds a MovementDumped record to the equipment and a
 * MovementIn notification to the location. ProcessEvent does not check its lookups, so it depends
 * on what ValidateEvent checks; any exception there is logged as BUS_0003 and swallowed.
 */
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.EventProcessors.Interfaces;

namespace Lanbedex.Dralelix.EventProcessors.MeasureEvents
{
    /// <summary>
    /// This event processor handles all MaterialMovementDumpedEvents
    /// </summary>
    internal class EPMaterialMovementDumpedEvents : EPAbstractBaseClass
    {
        /// <summary>
        /// Location code used when DESTINATION is blank or whitespace, so such dumps are booked
        /// against this location; it has to exist in the model or validation rejects the event.
        /// </summary>
        private const string UNKNOWN_DUMP_CODE = "NoDestination";
        private const int EVENTTYPECODE_MATERIALMOVEMENTDUMPEDEVENT = 513;

        /// <summary>
        /// True only for event type 513; every other event passes validation and is skipped by
        /// processing, which lets the group offer every event to every processor.
        /// </summary>
        private bool ShouldProcessEvent(EventPacket eventPacket)
        {
            // reason codes for movement dumps
            if (((int)eventPacket.EventType.EventTypeCode == EVENTTYPECODE_MATERIALMOVEMENTDUMPEDEVENT))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// For events of other types returns true so the group's AND chain is not blocked; for dump
        /// events returns false at the first failed check, in order: missing element, unknown
        /// equipment, unknown location.
        /// </summary>
        public bool ValidateEvent(ref IBusinessModel businessModel, EventPacket eventPacket)
        {
            if (!ShouldProcessEvent(eventPacket))
            {
                return true;
            }

            // first we want to collect all the pieces of info that are stored in the event
            //---------------------------
            string destination = "";
            string materialCode = "";
            double materialWeight = 0.0;
            // The || chain stops at the first missing element; the values read are only checked
            // for presence, while the destination is also used below.
            if (!eventPacket.GetDataElementValue("DESTINATION", ref destination) ||
                !eventPacket.GetDataElementValue("MEASURECODE", ref materialCode) ||
                !eventPacket.GetDataElementValue("MEASUREVALUE", ref materialWeight))
            {
                LogMessage("BUS_0002", "", ErrorConstants.ErrorSeverityLevel.Warning, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken);

                MMTrace.TraceWarning("Event '" + eventPacket.EventType + "', '" + eventPacket.EventTime + "', '" + eventPacket.PrimaryToken + "' is missing fields for the event");

                return false;
            }

            IBusinessObjectEquipment businessObjectEquipment = null;
            if (!businessModel.GetBusinessObject(eventPacket.PrimaryToken, ref businessObjectEquipment))
            {
                // The warning is logged only when FlagTokenAsKnownMissingToken returns true; the
                // event is rejected whether or not it logs.
                if (businessModel.FlagTokenAsKnownMissingToken(eventPacket.PrimaryToken, BusinessObjectType.haulUnit))
                {
                    // SQL event processors can be re-started lots of times :)
                    LogMessage("BUS_0001", "", ErrorConstants.ErrorSeverityLevel.Warning, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken, eventPacket.PrimaryToken);

                    MMTrace.TraceWarning("Equipment or Location business object doesn't exist for Event '" + eventPacket.EventType + "', '" + eventPacket.EventTime + "', '" + eventPacket.PrimaryToken + "'");
                }

                return false;
            }

            // Same substitution as ProcessEvent, so a DESTINATION of "   " is checked here as the
            // NoDestination location.
            if (destination.Trim() == "")
            {
                destination = UNKNOWN_DUMP_CODE;
            }

            IBusinessObject businessObject = null;
            // Checks the location through the typed overload; ProcessEvent later fetches it
            // through the IBusinessObjectLocation overload by code alone.
            if (!businessModel.GetBusinessObject(BusinessObjectType.location, destination, ref businessObject))
            {
                // The missing destination is flagged against the location type, not the equipment
                // type.
                if (businessModel.FlagTokenAsKnownMissingToken(destination, BusinessObjectType.location))
                {
                    // SQL event processors can be re-started lots of times :)
                    LogMessage("BUS_0001", "", ErrorConstants.ErrorSeverityLevel.Warning, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken, destination);

                    MMTrace.TraceWarning("Equipment or Location business object doesn't exist for Event '" + eventPacket.EventType + "', '" + eventPacket.EventTime + "', '" + destination + "'");
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds to the count only after both records are added; events of other types return
        /// without counting, and an exception is traced, logged with its full text and not
        /// rethrown, leaving the count unchanged.
        /// </summary>
        public void ProcessEvent(ref IBusinessModel businessModel, EventPacket eventPacket, bool isEditedEvent, ref int numberOfProcessorsThatProcessedEvent)
        {
            try
            {
                if (!ShouldProcessEvent(eventPacket))
                {
                    return;
                }

                // *** TEMP PERFORMANCE TEST ***
                // ----------------------------
                if (eventPacket.PrimaryToken == "DT103")
                    System.Console.WriteLine("----------------> DT001 - Event " + eventPacket.EventKey.ToString());

                // first we want to collect all the pieces of info that are stored in the event
                //---------------------------
                string destination = "";
                string materialCode = "";
                double materialWeight = 0.0;
                // Return values are not checked here; presence is what ValidateEvent checks.
                eventPacket.GetDataElementValue("DESTINATION", ref destination);
                eventPacket.GetDataElementValue("MEASURECODE", ref materialCode);
                eventPacket.GetDataElementValue("MEASUREVALUE", ref materialWeight);
                if (string.IsNullOrWhiteSpace(destination))
                {
                    // if the destination is blank/no read, sub for an unknown location
                    destination = UNKNOWN_DUMP_CODE;
                }

                IBusinessObjectEquipment businessObjectEquipment = null;
                IBusinessObjectLocation businessObjectLocation = null;
                // Neither lookup result is checked; the Code and Add calls below throw into the
                // catch if either reference is left null.
                businessModel.GetBusinessObject(eventPacket.PrimaryToken, ref businessObjectEquipment);
                businessModel.GetBusinessObject(destination, ref businessObjectLocation);

                PositionReading positionReading = eventPacket.PositionReading;
                // Position is attached only when the packet carries one, and only to the
                // equipment; the reading is stamped with the event key and time first.
                if (positionReading != null)
                {
                    // stamp the position reading with event type and time
                    positionReading.EventHashCode = eventPacket.EventKey;
                    positionReading.EventTime = eventPacket.EventTime;

                    businessObjectEquipment.AddPositionReading(positionReading, eventPacket.EditTimestamp, eventPacket.ClientId);
                }

                // manufacture the event (move in and move out)
                MovementDumped movementDumpedEvent = new MovementDumped(eventPacket.EventKey, 
                                                                        eventPacket.EventTime, 
                                                                        eventPacket.ClientId == businessModel.BMClientId,
                                                                        isEditedEvent,
                                                                        businessObjectEquipment.Code, 
                                                                        businessObjectLocation.Code, 
                                                                        materialCode, 
                                                                        materialWeight,
                                                                        eventPacket.EditTimestamp,
                                                                        eventPacket.ClientId);
                // MovementIn carries the equipment and material code but no weight; as with
                // MovementDumped, the third argument is true only when the packet's ClientId
                // equals the model's BMClientId.
                MovementIn movementInNotificationEvent = new MovementIn(eventPacket.EventKey, eventPacket.EventTime, eventPacket.ClientId == businessModel.BMClientId, isEditedEvent, businessObjectEquipment.Code, materialCode,eventPacket.EditTimestamp, eventPacket.ClientId);

                // add the event to the pool
                businessObjectEquipment.AddMaterialMovementDumpedByMe(movementDumpedEvent);
                businessObjectLocation.AddMovementInNotificationEvent(movementInNotificationEvent);

                numberOfProcessorsThatProcessedEvent++;
            }
            catch (System.Exception exception)
            {
                // trace it and move on
                MMTrace.TraceError("Error processing MaterialMovementDumpedEvent: " + exception.Message);

                LogMessage("BUS_0003", exception.ToString(), ErrorConstants.ErrorSeverityLevel.Warning, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken);
            }
        }
    }
}
