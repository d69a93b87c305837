/*
 * Contract for packets that carry numeric measures: material moved, summed and SMU measures
 * against equipment, a location or a person, meter replacement, material loaded and an explicit
 * material quantity. Every Create method names the measure as a string and passes values as
 * doubles, with an event source, event time and PositionReading. Initialise supplies the shared
 * services manager, shift id and event id delegate.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;


using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.EventPacketFactory.Interfaces
{
    public interface IMeasureEventFactory
    {
        void Initialise(IGeneralServicesManager IgeneralServicesManager, string shiftId, EventIdDelegate eventIdDelegate);

        //material moved measures
        EventPacket CreateMeasureEventMaterialMovedAgainstEquipment(string equipment, string destination, string measure, double measureValue, string eventSource, DateTime eventTime, PositionReading pr);

        //summed measures
        EventPacket CreateMeasureEventSummedMeasureAgainstEquipment(string equipment, string measure, double measureValue, string eventSource, DateTime eventTime, PositionReading pr);
        EventPacket CreateMeasureEventSummedMeasureAgainstLocation(string equipment, string measure, double measureValue, string eventSource, DateTime eventTime, PositionReading pr);
        /// <summary>
        /// Summed and SMU forms share one signature per token kind, so only the method chosen tells
        /// the implementation which kind of measure is meant.
        /// </summary>
        EventPacket CreateMeasureEventSummedMeasureAgainstPerson(string person, string measure, double measureValue, string eventSource, DateTime eventTime, PositionReading pr);

        //smu measures
        EventPacket CreateMeasureEventSMUMeasureAgainstEquipment(string equipment, string measure, double measureValue, string eventSource, DateTime eventTime, PositionReading pr);
        /// <summary>
        /// The location and person SMU forms mirror the equipment form, differing only in the token
        /// kind the first string names.
        /// </summary>
        EventPacket CreateMeasureEventSMUMeasureAgainstLocation(string location, string measure, double measureValue, string eventSource, DateTime eventTime, PositionReading pr);
        EventPacket CreateMeasureEventSMUMeasureAgainstPerson(string person, string measure, double measureValue, string eventSource, DateTime eventTime, PositionReading pr);
        /// <summary>
        /// oldReading and newReading are separate doubles under one measure name; both are double,
        /// so the compiler cannot catch them swapped.
        /// </summary>
        EventPacket CreateMeasureEventSMUNewMeterInstalledForEquipment(string equipment, string measure, double oldReading, double newReading, string eventSource, DateTime eventTime, PositionReading pr);
        EventPacket CreateMeasureEventSMUNewMeterInstalledForLocation(string location, string measure, double oldReading, double newReading, string eventSource, DateTime eventTime, PositionReading pr);
        EventPacket CreateMeasureEventSMUNewMeterInstalledForPerson(string person, string measure, double oldReading, double newReading, string eventSource, DateTime eventTime, PositionReading pr);

        //material loading
        EventPacket CreateMeasureEventMaterialLoadedAgainstEquipment(string equipment, string loadingEquipment, string measure, double measureValue, string eventSource, DateTime eventTime, PositionReading pr);

        //explicitly sets the material quantity for an equipment
        EventPacket CreateMeasureEventSetMaterialQuantityForEquipment(string equipment, string measure, double quantity, string eventSource, DateTime eventTime, PositionReading pr);

        bool GetRequiredDataElements(EventType eventType, ref List<string> requiredDataElements);
    }
}
