/*
 * Contract for status packets against equipment, a location or a person. Exclusive statuses are
 * recorded with a status category, while primary, cycle and repair status of equipment have their
 * own methods without one. Non-exclusive statuses can be recorded and removed. Start and end of a
 * continuous loading cycle for a loading unit are separate events. Initialise supplies the shared
 * services manager, shift id and event id delegate.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;


using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.EventPacketFactory.Interfaces
{
    public interface IStatusEventFactory
    {
        void Initialise(IGeneralServicesManager IgeneralServicesManager, string shiftId, EventIdDelegate eventIdDelegate);

        //exclusive status...
        EventPacket CreateStatusEventRecordExclusiveStatusAgainstEquipment(string equipment, string status, string statusCategory, string eventSource, DateTime eventTime, PositionReading pr);
        /// <summary>
        /// The primary, cycle and repair forms take no statusCategory; the method chosen is the
        /// only thing telling them apart.
        /// </summary>
        EventPacket CreateStatusEventRecordPrimaryStatusAgainstEquipment(string equipment, string status, string eventSource, DateTime eventTime, PositionReading pr);
        EventPacket CreateStatusEventRecordCycleStatusAgainstEquipment(string equipment, string status, string eventSource, DateTime eventTime, PositionReading pr);
        EventPacket CreateStatusEventRecordRepairStatusAgainstEquipment(string equipment, string status, string eventSource, DateTime eventTime, PositionReading pr);
        EventPacket CreateStatusEventRecordExclusiveStatusAgainstLocation(string location, string status, string statusCategory, string eventSource, DateTime eventTime, PositionReading pr);
        EventPacket CreateStatusEventRecordExclusiveStatusAgainstPerson(string person, string status, string statusCategory, string eventSource, DateTime eventTime, PositionReading pr);

        //non-exclusive status...
        EventPacket CreateStatusEventRecordNonExclusiveStatusAgainstEquipment(string equipment, string status, string statusCategory, string eventSource, DateTime eventTime, String comment, PositionReading pr);
        EventPacket CreateStatusEventRecordNonExclusiveStatusAgainstLocation(string location, string status, string statusCategory, string eventSource, DateTime eventTime, PositionReading pr);
        EventPacket CreateStatusEventRecordNonExclusiveStatusAgainstPerson(string person, string status, string statusCategory, string eventSource, DateTime eventTime, PositionReading pr);
        /// <summary>
        /// Removal takes status and category but no comment.
        /// </summary>
        EventPacket CreateStatusEventRemoveNonExclusiveStatusFromEquipment(string equipment, string status, string statusCategory, string eventSource, DateTime eventTime, PositionReading pr);
        EventPacket CreateStatusEventRemoveNonExclusiveStatusFromLocation(string location, string status, string statusCategory, string eventSource, DateTime eventTime, PositionReading pr);
        EventPacket CreateStatusEventRemoveNonExclusiveStatusFromPerson(string person, string status, string statusCategory, string eventSource, DateTime eventTime, PositionReading pr);

        //continuous
        EventPacket CreateStartContinuousLoadingCycleEvent(string loadingUnit, string eventSource, DateTime eventTime, PositionReading pr);
        /// <summary>
        /// Start and end are separate calls with no shared key in the signature, so pairing them
        /// rests on the loading unit and the event times.
        /// </summary>
        EventPacket CreateEndContinuousLoadingCycleEvent(string loadingUnit, string eventSource, DateTime eventTime, PositionReading pr);
        bool GetRequiredDataElements(EventType eventType, ref List<string> requiredDataElements);
    }
}
