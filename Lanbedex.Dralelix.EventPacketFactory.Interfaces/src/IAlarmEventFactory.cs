/*
 * Contract for a factory that turns alarm details into EventPacket objects. Initialise hands over
 * the services manager, shift id and event id delegate, none of which any Create method takes.
 * Every Create method takes an alarm id, event time, event source and PositionReading. Six raise
 * methods also take a long sourceEventKey, which the two cleared methods and the stockpile level
 * method lack.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;


using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.EventPacketFactory.Interfaces
{
    public interface IAlarmEventFactory
    {
        void Initialise(IGeneralServicesManager IgeneralServicesManager, string shiftId, EventIdDelegate eventIdDelegate);
        EventPacket CreateAlarmClearedEvent(String equipment, DateTime eventTime, string alarmId, string eventSource, PositionReading pr);
        /// <summary>
        /// Clears an alarm held against a token code rather than an equipment name; the other
        /// arguments match the equipment form.
        /// </summary>
        EventPacket CreateLocationAlarmClearedEvent(String tokenCode, DateTime eventTime, string alarmId, string eventSource, PositionReading pr); 
        
        EventPacket CreateEquipmentMaterialZoneViolationAlarm(string equipment, string zone, string equipmentMaterial, DateTime eventTime, long sourceEventKey, string alarmId, string eventSource, PositionReading pr);
        EventPacket CreateEquipmentDestinationZoneViolationAlarm(string equipment, string zone, string equipmentDestn, DateTime eventTime, long sourceEventKey, string alarmId, string eventSource, PositionReading pr);
        EventPacket CreateEquipmentExclusionZoneViolationAlarm(string equipment, string zone, DateTime eventTime, long sourceEventKey, string alarmId, string eventSource, PositionReading pr); 
        EventPacket CreateEquipmentNoPrimaryOperatornAlarmEvent(string equipment, DateTime eventTime, long sourceEventKey, string alarmId, string eventSource, PositionReading pr);
        EventPacket CreateEquipmentMissedDumpEventAlarm(string equipment, string zone, string dumpLocation, DateTime eventTime, long sourceEventKey, string alarmId, string eventSource, PositionReading pr);
        EventPacket CreateOperatorQualificationViolationAlarmEvent(string equipment, DateTime eventTime, long sourceEventKey, string alarmId, string roleCode, string personcCode, string eventSource, PositionReading pr);
        /// <summary>
        /// Minimum, maximum and current level arrive as doubles; the signature sets no rule on
        /// their order or range.
        /// </summary>
        EventPacket CreateStockpileLevelViolationAlarm(string stockpileCode, double minLevel, double maxLevel, double currentLevel, DateTime eventTime, string alarmId, string eventSource, PositionReading pr);
        /// <summary>
        /// The list is passed by ref, so the implementation may fill the caller's list or put a new
        /// one in its place.
        /// </summary>
        bool GetRequiredDataElements(EventType eventType, ref List<string> requiredDataElements);
    }
}
