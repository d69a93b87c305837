/*
 * Turns rule-violation event packets into alarm objects and hands them to the affected equipment
 * or stockpile location. ValidateEvent checks that the object named by the primary token exists,
 * and rejects the packet when it does not. ProcessEvent applies the same code filter and then
 * dispatches to one builder per alarm type. Each builder reads its data elements from the packet
 * and resolves tokens to codes through ConvertCodeToDescriptionAbbreviation. It then creates an
 * alarm with a fixed priority, passes it to the object's ProcessAlarmEvent and adds one to the
 * shared counter. An exception from any builder is caught once in ProcessEvent and logged as
 * BUS_0003.
 */
using System;
using Lanbedex.Dralelix.EventProcessors.Interfaces;

using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.EventProcessors.AlarmEvents
{
    /// <summary>
    /// Raises rule-violation alarms on equipment or stockpile locations. STOCKPILE_DUMPED and
    /// STOCKPILE_MINED have no event code in EventTypeCode, so they are left out of the filter.
    /// </summary>
    class EPEquipmentZoneAlarmRaisedEvents : EPAbstractBaseClass
    {
        /// <summary>
        /// Five codes pass this filter. The group sends every packet to this processor, so this
        /// check is what keeps it off unrelated events.
        /// </summary>
        private bool ShouldProcessEvent(EventPacket eventPacket)
        {
            if (eventPacket.EventType.EventTypeCode == EventTypeCode.ALARM_EQUIPMENT_MATERIAL_ZONE ||
                eventPacket.EventType.EventTypeCode == EventTypeCode.ALARM_EQUIPMENT_NO_PRIMARY_OPERATOR ||
                eventPacket.EventType.EventTypeCode == EventTypeCode.ALARM_EQUIPMENT_MISSED_DUMP_EVENT ||
                eventPacket.EventType.EventTypeCode == EventTypeCode.ALARM_OPERATOR_QUALIFICATION_VIOLATION ||
                //eventPacket.EventType.EventTypeCode == EventTypeCode.STOCKPILE_DUMPED ||
                //eventPacket.EventType.EventTypeCode == EventTypeCode.STOCKPILE_MINED ||
                eventPacket.EventType.EventTypeCode == EventTypeCode.ALARM_STOCKPILE_LEVEL_VIOLATION)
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
            // Packets this processor doesn't handle return true. Otherwise the group, which ANDs
            // both processors' results, would reject every non-alarm event.
            if (!ShouldProcessEvent(eventPacket))
            {
                return true;
            }


            IBusinessObject machine = null;
            // Only the stockpile level violation is looked up as a location; the four equipment
            // alarms are looked up as haul units.
            BusinessObjectType objType = BusinessObjectType.haulUnit;
            if (
                eventPacket.EventType.EventTypeCode == EventTypeCode.ALARM_STOCKPILE_LEVEL_VIOLATION
                )
            {
                objType = BusinessObjectType.location;
            }

            // On a failed lookup the token is flagged as missing, but BUS_0001 is logged only when
            // the flag call returns true. Validation returns false in both cases.
            if (!businessModel.GetBusinessObject(objType, eventPacket.PrimaryToken, ref machine))
            {
                if (businessModel.FlagTokenAsKnownMissingToken(eventPacket.PrimaryToken, objType))
                {
                    // The primary token fills both of the last two message parameters, after the
                    // event type and the event time.
                    LogMessage("BUS_0001", "", ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken, eventPacket.PrimaryToken);
                }
                return false;
            }
            return true;
        }
        public void ProcessEvent(ref IBusinessModel businessModel, EventPacket eventPacket, ref int numberOfProcessorsThatProcessedEvent)
        {
            try
            {
                if (!ShouldProcessEvent(eventPacket))
                {
                    return;
                }
                
                // There is one case for each code that ShouldProcessEvent accepts, so every packet
                // that gets past the filter reaches a builder. Priorities are fixed per builder:
                // High for material zone and operator qualification, Medium for missed dump and
                // stockpile level, Low for no primary operator.
                switch (eventPacket.EventType.EventTypeCode)
                {
                    case EventTypeCode.ALARM_EQUIPMENT_MATERIAL_ZONE:
                        ProcessEquipmentMaterialZoneAlarmEvent(businessModel, eventPacket, ref numberOfProcessorsThatProcessedEvent);
                        break;
                    case EventTypeCode.ALARM_EQUIPMENT_NO_PRIMARY_OPERATOR:
                        ProcessEquipmentNoPrimaryOperatorAlarmEvent(businessModel, eventPacket, ref numberOfProcessorsThatProcessedEvent);
                        break;
                    case EventTypeCode.ALARM_EQUIPMENT_MISSED_DUMP_EVENT:
                        ProcessEquipmentMissedDumpAlarmEvent(businessModel, eventPacket, ref numberOfProcessorsThatProcessedEvent);
                        break;
                    case EventTypeCode.ALARM_OPERATOR_QUALIFICATION_VIOLATION:
                        ProcessEquipmentOperatorQualificationViolationAlarmEvent(businessModel, eventPacket, ref numberOfProcessorsThatProcessedEvent);
                        break;
                    case EventTypeCode.ALARM_STOCKPILE_LEVEL_VIOLATION:
                        ProcessStockpileLevelViolationAlarm(businessModel, eventPacket, ref numberOfProcessorsThatProcessedEvent);
                        break;
                    
                }
            }
            catch (Exception err)
            {
                // Any exception from a builder ends up here. The counter keeps whatever value it
                // held when the exception was thrown.
                MMTrace.TraceError("Error processing Alarm Raised event: " + err.Message);
                string messageId = "BUS_0003";
                string messageDetails = err.ToString();
                ErrorConstants.ErrorSeverityLevel errorSeverity = ErrorConstants.ErrorSeverityLevel.Critical;
                string[] messageParams = new string[3];
                messageParams[0] = eventPacket.EventType.ToString();         // EventTypeCode
                messageParams[1] = eventPacket.EventTime.ToString();         // TimeStamp
                messageParams[2] = eventPacket.PrimaryToken;                  // Token
                LogMessage(messageId, messageDetails, errorSeverity, messageParams);
            }
        }

        #region individual rule-breaking alarm operations

        /// <summary>
        /// Builds a High priority material-zone entry alarm. It reads the ZONE, MATERIAL and
        /// SOURCEEVENTID elements and resolves the equipment, material and zone tokens to codes.
        /// The alarm carries the source event id, the zone token and the three codes.
        /// </summary>
        private void ProcessEquipmentMaterialZoneAlarmEvent(IBusinessModel businessModel, EventPacket eventPacket, ref int numberOfProcessorsThatProcessedEvent)
        {
            Exception e = new Exception("Can't process event " + eventPacket.EventType.EventTypeId.ToString());

            string objectToken = eventPacket.PrimaryToken;
            string objectCode = "";
            string zoneToken = "";
            string zoneCode = "";
            string zoneAbbreviation = "";
            string materialToken = "";
            string materialCode = "";
            string materialAbbreviation;
            Int64 sourceEventId = 0;

            eventPacket.GetDataElementValue("ZONE", ref zoneToken);
            eventPacket.GetDataElementValue("MATERIAL", ref materialToken);
            eventPacket.GetDataElementValue("SOURCEEVENTID", ref sourceEventId);

            // get codes & short descriptions from BOM
            businessModel.ConvertCodeToDescriptionAbbreviation("EQUIPMENT", objectToken, out objectCode, out materialAbbreviation);
            // The same abbreviation variable is written by the equipment conversion and then
            // overwritten here. Only the codes from these three calls are passed to the alarm.
            businessModel.ConvertCodeToDescriptionAbbreviation("MATERIAL", materialToken, out materialCode, out materialAbbreviation);
            businessModel.ConvertCodeToDescriptionAbbreviation("ZONE", zoneToken, out zoneCode, out zoneAbbreviation);

            // log the correct alarm, get a handle to the vehicle and log it to the vehicle
            IBusinessObjectEquipment machine = null;
            
            // This builder checks the lookup result. An unknown equipment token produces no alarm
            // and no count.
            if (businessModel.GetBusinessObject(objectToken, ref machine))
            {
                // The edit timestamp and event key from the packet are stored with the alarm next
                // to its event time.
                BMAlarmAbstract alarm = new BMAlarmMaterialZoneEntry(machine, sourceEventId, zoneToken, objectCode, materialCode, zoneCode, eventPacket.EventTime, BMAlarmPriority.High, 
                                                                     eventPacket.EditTimestamp, eventPacket.EventKey); 
                machine.ProcessAlarmEvent(alarm);
                numberOfProcessorsThatProcessedEvent++;
            }
        }

        /// <summary>
        /// Builds a Medium priority stockpile level alarm on a location. The three levels are read
        /// as doubles that start at 0, and the location token is resolved to its code.
        /// </summary>
        private void ProcessStockpileLevelViolationAlarm(IBusinessModel businessModel, EventPacket eventPacket, ref int numberOfProcessorsThatProcessedEvent)
        {
            Exception e = new Exception("Can't process event " + eventPacket.EventType.EventTypeId.ToString());

            string objectToken = eventPacket.PrimaryToken;
            string objectCode = "";
            string objectAbbreviation;
            Double minLevel = 0;
            Double maxLevel = 0;
            Double currentLevel = 0;

            eventPacket.GetDataElementValue("MIN_LEVEL", ref minLevel);
            eventPacket.GetDataElementValue("MAX_LEVEL", ref maxLevel);
            eventPacket.GetDataElementValue("CURRENT_LEVEL", ref currentLevel);

            // get codes & short descriptions from BOM
            businessModel.ConvertCodeToDescriptionAbbreviation("LOCATION", objectToken, out objectCode, out objectAbbreviation);

            // log the correct alarm, get a handle to the location and log it to the location
            IBusinessObjectLocation machine = null;

            // The alarm is created and counted only when the location lookup succeeds.
            if (businessModel.GetBusinessObject(objectToken, ref machine))
            {
                // No SOURCEEVENTID is read for this alarm. The packet's event key fills the second
                // argument as well as the last one.
                BMAlarmAbstract alarm = new BMAlarmStockpileLevel(machine, eventPacket.EventKey, objectToken, objectCode, minLevel, maxLevel, currentLevel, eventPacket.EventTime, BMAlarmPriority.Medium, 
                                                                  eventPacket.EditTimestamp, eventPacket.EventKey);
                machine.ProcessAlarmEvent(alarm);
                numberOfProcessorsThatProcessedEvent++;
            }
        }


        /// <summary>
        /// Builds a Medium priority missed-dump alarm. It reads the ZONE, DESTINATION and
        /// SOURCEEVENTID elements and resolves the equipment, destination and zone tokens to codes.
        /// </summary>
        private void ProcessEquipmentMissedDumpAlarmEvent(IBusinessModel businessModel, EventPacket eventPacket, ref int numberOfProcessorsThatProcessedEvent)
        {
            Exception e = new Exception("Can't process event " + eventPacket.EventType.EventTypeId.ToString());

            string objectToken = eventPacket.PrimaryToken;
            string objectCode = "";
            string zoneCode = "";
            string zoneToken = "";
            string zoneAbbreviation = "";
            string destinationToken = "";
            string destinationCode = "";
            string destinationAbbreviation;
            Int64 sourceEventId = 0;

            eventPacket.GetDataElementValue("ZONE", ref zoneToken);
            eventPacket.GetDataElementValue("DESTINATION", ref destinationToken);
            eventPacket.GetDataElementValue("SOURCEEVENTID", ref sourceEventId);

            // get codes & short descriptions from BOM
            businessModel.ConvertCodeToDescriptionAbbreviation("EQUIPMENT", objectToken, out objectCode, out destinationAbbreviation);
            // The destination token is resolved in the LOCATION category, so the alarm records the
            // dump destination as a location code.
            businessModel.ConvertCodeToDescriptionAbbreviation("LOCATION", destinationToken, out destinationCode, out destinationAbbreviation);
            businessModel.ConvertCodeToDescriptionAbbreviation("ZONE", zoneToken, out zoneCode, out zoneAbbreviation);

            // log the correct alarm, get a handle to the vehicle and log it to the vehicle
            IBusinessObjectEquipment machine = null;
            businessModel.GetBusinessObject(objectToken, ref machine);
            BMAlarmAbstract alarm = new BMAlarmMissedDumpEvent(machine, sourceEventId, zoneToken, objectCode, destinationCode, zoneCode, eventPacket.EventTime, BMAlarmPriority.Medium, 
                                                               eventPacket.EditTimestamp, eventPacket.EventKey);
            machine.ProcessAlarmEvent(alarm);
            numberOfProcessorsThatProcessedEvent++;            
        }

        /// <summary>
        /// Builds a Low priority alarm for equipment with no primary operator. It needs only
        /// SOURCEEVENTID and the equipment code.
        /// </summary>
        private void ProcessEquipmentNoPrimaryOperatorAlarmEvent(IBusinessModel businessModel, EventPacket eventPacket, ref int numberOfProcessorsThatProcessedEvent)
        {
            Exception e = new Exception("Can't process event " + eventPacket.EventType.EventTypeId.ToString());

            string objectToken = eventPacket.PrimaryToken;
            string objectCode = "";
            string objectAbbreviation;
            Int64 sourceEventId = 0;
            
            eventPacket.GetDataElementValue("SOURCEEVENTID", ref sourceEventId);

            // get codes & short descriptions from BOM
            businessModel.ConvertCodeToDescriptionAbbreviation("EQUIPMENT", objectToken, out objectCode, out objectAbbreviation);

            // log the correct alarm, get a handle to the vehicle and log it to the vehicle
            IBusinessObjectEquipment machine = null;
            businessModel.GetBusinessObject(objectToken, ref machine);
            BMAlarmAbstract alarm = new BMAlarmNoPrimaryOperator(machine, sourceEventId, objectCode, eventPacket.EventTime, BMAlarmPriority.Low, 
                                                                 eventPacket.EditTimestamp, eventPacket.EventKey);
            machine.ProcessAlarmEvent(alarm);
            numberOfProcessorsThatProcessedEvent++; 
        }

        /// <summary>
        /// Builds a High priority operator qualification alarm. It reads the PERSON and ROLE tokens
        /// and resolves them in the PERSON and OPERATORROLE categories. The alarm carries the
        /// operator code and role code together with the source event id.
        /// </summary>
        private void ProcessEquipmentOperatorQualificationViolationAlarmEvent(IBusinessModel businessModel, EventPacket eventPacket, ref int numberOfProcessorsThatProcessedEvent)
        {
            Exception e = new Exception("Can't process event " + eventPacket.EventType.EventTypeId.ToString());

            string objectToken = eventPacket.PrimaryToken;
            string objectCode = "";
            string objectAbbreviation;
            Int64 sourceEventId = 0;
            eventPacket.GetDataElementValue("SOURCEEVENTID", ref sourceEventId);

            string operatorToken = "";
            string operatorCode = "";
            string roleToken = "";
            string roleCode = "";

            eventPacket.GetDataElementValue("PERSON", ref operatorToken);
            eventPacket.GetDataElementValue("ROLE", ref roleToken);

            // get codes & short descriptions from BOM
            businessModel.ConvertCodeToDescriptionAbbreviation("EQUIPMENT", objectToken, out objectCode, out objectAbbreviation);
            // The abbreviation output goes into one variable for all three conversions, each call
            // overwriting the last.
            businessModel.ConvertCodeToDescriptionAbbreviation("OPERATORROLE", roleToken, out roleCode, out objectAbbreviation);
            businessModel.ConvertCodeToDescriptionAbbreviation("PERSON", operatorToken, out operatorCode, out objectAbbreviation);

            // log the correct alarm, get a handle to the vehicle and log it to the vehicle
            IBusinessObjectEquipment machine = null;
            businessModel.GetBusinessObject(objectToken, ref machine);
            BMAlarmAbstract alarm = new BMAlarmOperatorQualification(machine, sourceEventId, operatorCode, roleCode, eventPacket.EventTime, BMAlarmPriority.High, 
                                                                     eventPacket.EditTimestamp, eventPacket.EventKey);
            machine.ProcessAlarmEvent(alarm);
            numberOfProcessorsThatProcessedEvent++; 

        }

        #endregion

    }
}
