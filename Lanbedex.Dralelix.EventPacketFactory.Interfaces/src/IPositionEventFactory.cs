/*
 * Contract for position packets about equipment or a person: arrival at a waypoint, a plain
 * position report, a ping request to a position system and acknowledgement of zone entry. Each
 * kind has an equipment form and a person form that take the same arguments apart from the token.
 * Initialise supplies the shared services manager, shift id and event id delegate.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;


using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.EventPacketFactory.Interfaces
{
    public interface IPositionEventFactory
    {
        void Initialise(IGeneralServicesManager IgeneralServicesManager, string shiftId, EventIdDelegate eventIdDelegate);

        EventPacket CreatePositionEventEquipmentAtWaypoint(string equipment, string waypoint, string eventSource, DateTime eventTime, PositionReading pr);

        EventPacket CreatePositionEventPersonAtWaypoint(string person, string waypoint, string eventSource, DateTime eventTime, PositionReading pr);

        /// <summary>
        /// Only the token and the PositionReading carry the position here; no waypoint or zone is
        /// named.
        /// </summary>
        EventPacket CreatePositionEventEquipmentPosition(string equipment, string eventSource, DateTime eventTime, PositionReading pr);

        EventPacket CreatePositionEventPersonPosition(string person, string eventSource, DateTime eventTime, PositionReading pr);

        //ping Position Event
        EventPacket CreatePositionEventRequestPingForEquipment(string equipment, string positionSystem, string eventSource, DateTime eventTime, PositionReading pr);
        /// <summary>
        /// positionSystem is a free string naming the position system for the ping.
        /// </summary>
        EventPacket CreatePositionEventRequestPingForPerson(string person, string positionSystem, string eventSource, DateTime eventTime, PositionReading pr);

        //acknowledging zone entry..
        EventPacket CreatePositionEventEquipmentZoneEntryAcknowledgement(string equipment, string zoneCode, string eventSource, DateTime eventTime, PositionReading pr);
        EventPacket CreatePositionEventPersonZoneEntryAcknowledgement(string person, string zoneCode, string eventSource, DateTime eventTime, PositionReading pr);
        bool GetRequiredDataElements(EventType eventType, ref List<string> requiredDataElements);
    }
}
