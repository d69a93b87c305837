/*
 * Contract for packets that record a named attribute value against equipment, a location, a person
 * or the system, and a material type against equipment or a location. Initialise supplies the
 * shared services manager, shift id and event id delegate.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;


using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.EventPacketFactory.Interfaces
{
    public interface IAttributeEventFactory
    {
        void Initialise(IGeneralServicesManager IgeneralServicesManager, string shiftId, EventIdDelegate eventIdDelegate);

        /// <summary>
        /// attributeValue is typed object, so any value, boxed value types included, passes at
        /// compile time; which types a packet can carry is left to the implementation.
        /// </summary>
        EventPacket CreateAttributeEventRecordAttributeAgainstEquipment(string equipment, string attributeName, object attributeValue, string eventSource, DateTime eventTime, PositionReading pr);

        EventPacket CreateAttributeEventRecordAttributeAgainstLocation(string location, string attributeName, object attributeValue, string eventSource, DateTime eventTime, PositionReading pr);

        EventPacket CreateAttributeEventRecordAttributeAgainstPerson(string person, string attributeName, object attributeValue, string eventSource, DateTime eventTime, PositionReading pr);

        /// <summary>
        /// System attributes name no token and take no PositionReading.
        /// </summary>
        EventPacket CreateAttributeEventRecordAttributeAgainstSystem(string attributeName, object attributeValue, string eventSource, DateTime eventTime);

        EventPacket CreateAttributeEventRecordMaterialTypeAgainstEquipment(string equipment, string materialType, string eventSource, DateTime eventTime, PositionReading pr);

        EventPacket CreateAttributeEventRecordMaterialTypeAgainstLocation(string location, string materialType, string eventSource, DateTime eventTime, PositionReading pr);

        bool GetRequiredDataElements(EventType eventType, ref List<string> requiredDataElements); 
    }

}
