/*
 * Builds alarm event packets and the events that clear them, for equipment, locations and
 * stockpiles, and lists which named data elements some alarm types must carry. Initialise stores a
 * services manager and an event-id delegate. Every create method passes both of these to
 * EventPacketCreator.CreateEventPacket, along with a token code, a numeric type code, the group
 * string EQUIPMENT or LOCATION, the event time, a position reading and a fixed array of named
 * DataElements. On failure each create method writes the exception text through MMTrace.TraceError
 * and rethrows, so the caller still sees the error. For each type it covers,
 * GetRequiredDataElements returns the same element names that the matching create method writes.
 */
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.EventPacketFactory
{
    /// <summary>
    /// Holds no per-call state beyond the three fields set by Initialise, so once initialised one
    /// instance can build any number of packets.
    /// </summary>
    public class AlarmEventFactory : IAlarmEventFactory
    {
        /// <summary>
        /// Passed unchanged to every CreateEventPacket call; this class calls nothing on it
        /// directly.
        /// </summary>
        private IGeneralServicesManager m_IGeneralServicesManager;
        private string m_shiftId;
        /// <summary>
        /// Forwarded as it stands into each CreateEventPacket call; this class never invokes the
        /// delegate itself.
        /// </summary>
        private EventIdDelegate m_GetNextEventId;

        /// <summary>
        /// Must run before any create method, because until then the manager and delegate are null
        /// and would be forwarded as null. Calling it again replaces all three values for later
        /// packets.
        /// </summary>
        public void Initialise(IGeneralServicesManager IgeneralServicesManager, String shiftId, EventIdDelegate getNextEventIdDelegate)
        {
            m_IGeneralServicesManager = IgeneralServicesManager;
            m_shiftId = shiftId;
            m_GetNextEventId = getNextEventIdDelegate;
        }

        /// <summary>
        /// The equipment code becomes the token, the group is EQUIPMENT, and the only element is
        /// ALARMID, the same element name that every raising method here writes.
        /// </summary>
        public EventPacket CreateAlarmClearedEvent(String equipment, DateTime eventTime, String alarmId, string eventSource, PositionReading pr)
        {
            EventPacket result = null;
            try
            {
                // Equipment-scoped alarm clear; the location-scoped clear has its own code, so the
                // token reference group and the code must change together.
                const int eventType = (int)EventTypeCode.ALARM_CLEAR_EQUIPMENT_ALARM;
                DataElement[] dataElements = new DataElement[1];
                dataElements[0] = new DataElement("ALARMID", alarmId);

                result = EventPacketCreator.CreateEventPacket(
                    equipment,
                    eventType,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                // ex.ToString() puts the exception type, message and stack trace into the trace
                // line before the exception is rethrown; no packet is returned on this path.
                MMTrace.TraceError("Creating clear equipment alarm event: " + ex.ToString());
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Location counterpart of CreateAlarmClearedEvent, with a location token under LOCATION.
        /// GetRequiredDataElements lists only ALARMID for ALARM_CLEAR_LOCATION_ALARM, so this
        /// single element meets it.
        /// </summary>
        public EventPacket CreateLocationAlarmClearedEvent(String tokenCode, DateTime eventTime, String alarmId, string eventSource, PositionReading pr)
        {
            EventPacket result = null;
            try
            {
                const int eventType = (int)EventTypeCode.ALARM_CLEAR_LOCATION_ALARM;
                DataElement[] dataElements = new DataElement[1];
                dataElements[0] = new DataElement("ALARMID", alarmId);

                result = EventPacketCreator.CreateEventPacket(
                    tokenCode,
                    eventType,
                    eventSource,
                    "LOCATION",
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating clear alarm event: " + ex.ToString());
                throw;
            }

            return result;
        }

        /// <summary>
        /// Raises a material-zone alarm against the equipment token, writing ZONE, MATERIAL,
        /// SOURCEEVENTID and ALARMID. These are the same names, in the same order, that
        /// GetRequiredDataElements returns for ALARM_EQUIPMENT_MATERIAL_ZONE.
        /// </summary>
        public EventPacket CreateEquipmentMaterialZoneViolationAlarm(string equipment, string zone, String equipmentMaterial, DateTime eventTime, long sourceEventKey, String alarmId, string eventSource, PositionReading pr)
        {
            EventPacket result = null;
            try
            {
                const int eventTypeCode = (int)EventTypeCode.ALARM_EQUIPMENT_MATERIAL_ZONE;
                DataElement[] dataElements = new DataElement[4];
                dataElements[0] = new DataElement("ZONE", zone);
                dataElements[1] = new DataElement("MATERIAL", equipmentMaterial);
                // SOURCEEVENTID is stored as a double, which holds a long exactly only up to 2^53;
                // for example, 9007199254740993 would be stored as 9007199254740992.
                dataElements[2] = new DataElement("SOURCEEVENTID", (double)sourceEventKey);
                dataElements[3] = new DataElement("ALARMID", alarmId);

                result = EventPacketCreator.CreateEventPacket(
                    equipment,
                    eventTypeCode,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(
                        "Creating equipment to equipment material zone alarm event. " + ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Level alarm for a stockpile, keyed by stockpile code under "LOCATION". Like the other
        /// alarms it carries the given alarm id as its ALARMID element; it matches the required
        /// list for ALARM_STOCKPILE_LEVEL_VIOLATION.
        /// </summary>
        public EventPacket CreateStockpileLevelViolationAlarm(string stockpileCode, double minLevel, double maxLevel, double currentLevel, DateTime eventTime, String alarmId, string eventSource, PositionReading pr)
        {
            EventPacket result = null;
            try
            {
                const int eventTypeCode = (int)EventTypeCode.ALARM_STOCKPILE_LEVEL_VIOLATION;
                DataElement[] dataElements = new DataElement[4];
                // Levels are passed on as given doubles. Nothing here checks that currentLevel
                // lies outside minLevel..maxLevel, so the caller is the one that decides a
                // violation occurred.
                dataElements[0] = new DataElement("MIN_LEVEL", minLevel);
                dataElements[1] = new DataElement("MAX_LEVEL", maxLevel);
                dataElements[2] = new DataElement("CURRENT_LEVEL", currentLevel);
                dataElements[3] = new DataElement("ALARMID", alarmId);

                result = EventPacketCreator.CreateEventPacket(
                    stockpileCode,
                    eventTypeCode,
                    eventSource,
                    "LOCATION",
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(
                        "Creating stockpile level validation alarm event. " + ex.ToString());
                throw;
            }
            return result;
        }

        /// <summary>
        /// Same shape as the material-zone alarm, except the second element is DESTINATION and
        /// holds the equipment's destination code. GetRequiredDataElements has no case for this
        /// type and returns false for it.
        /// </summary>
        public EventPacket CreateEquipmentDestinationZoneViolationAlarm(string equipment, string zone, string equipmentDestn, DateTime eventTime, long sourceEventKey, String alarmId, string eventSource, PositionReading pr)
        {
            EventPacket result = null;
            try
            {
                const int eventTypeCode = (int)EventTypeCode.ALARM_EQUIPMENT_DESTINATION_ZONE;
                DataElement[] dataElements = new DataElement[4];
                dataElements[0] = new DataElement("ZONE", zone);
                dataElements[1] = new DataElement("DESTINATION", equipmentDestn);
                dataElements[2] = new DataElement("SOURCEEVENTID", (double)sourceEventKey);
                dataElements[3] = new DataElement("ALARMID", alarmId);

                result = EventPacketCreator.CreateEventPacket(
                    equipment,
                    eventTypeCode,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(
                        "Creating equipment destination zone alarm event. " + ex.ToString());
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Three elements only: ZONE, SOURCEEVENTID and ALARMID, with no material or destination.
        /// </summary>
        public EventPacket CreateEquipmentExclusionZoneViolationAlarm(string equipment, string zone, DateTime eventTime, long sourceEventKey, String alarmId, string eventSource, PositionReading pr)
        {
            EventPacket result = null;
            try
            {
                const int eventTypeCode = (int)EventTypeCode.ALARM_EQUIPMENT_EXCLUSION_ZONE;
                DataElement[] dataElements = new DataElement[3];
                dataElements[0] = new DataElement("ZONE", zone);
                dataElements[1] = new DataElement("SOURCEEVENTID", (double)sourceEventKey);
                dataElements[2] = new DataElement("ALARMID", alarmId);

                result = EventPacketCreator.CreateEventPacket(
                    equipment,
                    eventTypeCode,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(
                        "Creating equipment exclusion zone alarm event. " + ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// The dump location goes into the DESTINATION element, the same name the destination-zone
        /// alarm uses. The two alarms are therefore told apart by event type code, not by element
        /// names.
        /// </summary>
        public EventPacket CreateEquipmentMissedDumpEventAlarm(string equipment, string zone, string dumpLocation, DateTime eventTime, long sourceEventKey, String alarmId, string eventSource, PositionReading pr)
        {
            EventPacket result = null;
            try
            {
                const int eventTypeCode = (int)EventTypeCode.ALARM_EQUIPMENT_MISSED_DUMP_EVENT;
                DataElement[] dataElements = new DataElement[4];
                dataElements[0] = new DataElement("ZONE", zone);
                dataElements[1] = new DataElement("DESTINATION", dumpLocation);
                dataElements[2] = new DataElement("SOURCEEVENTID", (double)sourceEventKey);
                dataElements[3] = new DataElement("ALARMID", alarmId);

                result = EventPacketCreator.CreateEventPacket(
                    equipment,
                    eventTypeCode,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(
                        "Creating equipment missed dump zone alarm event. " + ex.ToString());
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Smallest raising payload, with only SOURCEEVENTID and ALARMID, which matches the
        /// required list for ALARM_EQUIPMENT_NO_PRIMARY_OPERATOR.
        /// </summary>
        public EventPacket CreateEquipmentNoPrimaryOperatornAlarmEvent(string equipment, DateTime eventTime, long sourceEventKey, String alarmId, string eventSource, PositionReading pr)
        {
            EventPacket result = null;
            try
            {
                const int eventTypeCode = (int)EventTypeCode.ALARM_EQUIPMENT_NO_PRIMARY_OPERATOR;
                DataElement[] dataElements = new DataElement[2];
                dataElements[0] = new DataElement("SOURCEEVENTID", (double)sourceEventKey);
                dataElements[1] = new DataElement("ALARMID", alarmId);

                result = EventPacketCreator.CreateEventPacket(
                    equipment,
                    eventTypeCode,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(
                        "Creating equipment no primary operator allocated alarm event. " + ex.ToString());
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Carries the role and person codes as ROLE and PERSON, placed after SOURCEEVENTID and
        /// ALARMID in the element array.
        /// </summary>
        public EventPacket CreateOperatorQualificationViolationAlarmEvent(
                string equipment, 
                DateTime eventTime,
                long sourceEventKey, 
                String alarmId, 
                String roleCode, 
                String personcCode, 
                string eventSource, 
                PositionReading pr)
        {
            EventPacket result = null;
            try
            {
                const int eventTypeCode = (int)EventTypeCode.ALARM_OPERATOR_QUALIFICATION_VIOLATION;
                DataElement[] dataElements = new DataElement[4];
                dataElements[0] = new DataElement("SOURCEEVENTID", (double)sourceEventKey);
                dataElements[1] = new DataElement("ALARMID", alarmId);
                dataElements[2] = new DataElement("ROLE", roleCode);
                dataElements[3] = new DataElement("PERSON", personcCode);

                result = EventPacketCreator.CreateEventPacket(
                    equipment,
                    eventTypeCode,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    dataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(
                        "Creating equipment no primary operator allocated alarm event. " + ex.ToString());
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// Appends the element names a packet of the given type must carry and returns true; for a
        /// type not in the switch it adds nothing and returns false. The list is only added to,
        /// never cleared, so a reused list accumulates names, and a null list throws on the first
        /// Add. Example: an empty list with ALARM_STOCKPILE_LEVEL_VIOLATION ends as MIN_LEVEL,
        /// MAX_LEVEL, CURRENT_LEVEL, ALARMID, and the method returns true.
        /// </summary>
        public bool GetRequiredDataElements(EventType eventType, ref List<String> requiredDataElements)
        {
            switch (eventType.EventTypeCode)
            {
                case EventTypeCode.ALARM_EQUIPMENT_MATERIAL_ZONE:
                    {
                        requiredDataElements.Add("ZONE");
                        requiredDataElements.Add("MATERIAL");
                        requiredDataElements.Add("SOURCEEVENTID");
                        requiredDataElements.Add("ALARMID");
                        break;
                    }
                case EventTypeCode.ALARM_EQUIPMENT_NO_PRIMARY_OPERATOR:
                    {
                        requiredDataElements.Add("SOURCEEVENTID");
                        requiredDataElements.Add("ALARMID");

                        break;
                    }
                case EventTypeCode.ALARM_STOCKPILE_LEVEL_VIOLATION:
                    {
                        requiredDataElements.Add("MIN_LEVEL");
                        requiredDataElements.Add("MAX_LEVEL");
                        requiredDataElements.Add("CURRENT_LEVEL");
                        requiredDataElements.Add("ALARMID");
                        break;
                    }
                case EventTypeCode.ALARM_CLEAR_LOCATION_ALARM:
                    {
                        requiredDataElements.Add("ALARMID");
                        break;
                    }
                // Covers the equipment clear, destination-zone, exclusion-zone, missed-dump and
                // qualification types as well, since the switch has no case for them.
                default: return false;
            }
            return true;
        }
    }
}
