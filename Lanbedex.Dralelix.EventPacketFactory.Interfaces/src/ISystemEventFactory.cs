/*
 * Contract for system-level packets: shift start and end, a default packet for any token and event
 * type, and a haul distance calibration between two locations with a DistanceMeasures value.
 * Initialise supplies the shared services manager, shift id and event id delegate.
 */
using static Lanbedex.Dralelix.Common.DistanceConverter;
using Lanbedex.Dralelix.Common.PlatformIndependent;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;


using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.EventPacketFactory.Interfaces
{
    public interface ISystemEventFactory
    {
        void Initialise(IGeneralServicesManager IgeneralServicesManager, string shiftId, EventIdDelegate eventIdDelegate);
        EventPacket CreateSystemShiftStartEvent(String EventSource, DateTime eventTime, char rosterCode, int shiftNumber, string crewCode); //special event...
        EventPacket CreateSystemShiftEndEvent(String EventSource, DateTime eventTime, char rosterCode, int shiftNumber); //special event..
        /// <summary>
        /// tokenReferenceGroup is a free string; the PRIMARY_TOKEN_REF_GROUP constants hold names
        /// such as EQUIPMENT and PERSON.
        /// </summary>
        EventPacket CreateDefaultEventPacket(string tokenCode, string tokenReferenceGroup, EventType eventType, string eventSource, DateTime eventTime, PositionReading pr);
        EventPacket CreateCalibrateHaulDistanceEvent(string sourceLocation, string destnLocation, DateTime eventTime, DistanceMeasures distanceMeasure, double distance, string eventSource, PositionReading pr);

        bool GetRequiredDataElements(EventType eventType, ref List<string> requiredDataElements);
    }
}
