/*
 * Contract for building allocation, deallocation and role change event packets. Initialise
 * supplies the services manager, shift id and event id delegate that no Create method takes. Each
 * Create method returns one EventPacket built from the named tokens, an event source, an event
 * time and a PositionReading. GetRequiredDataElements lists the data elements a given event type
 * needs.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;


using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.EventPacketFactory.Interfaces
{
    public interface IAllocationEventFactory
    {
        void Initialise(IGeneralServicesManager IgeneralServicesManager, string shiftId, EventIdDelegate eventIdDelegate);
        EventPacket CreateAllocationEventEquipmentToLocation(string equipment, string location, string eventSource, DateTime eventTime, PositionReading pr);
        /// <summary>
        /// Both tokens are plain strings, so the compiler cannot catch a swap: the first is the
        /// equipment being allocated, the second the equipment it goes to.
        /// </summary>
        EventPacket CreateAllocationEventEquipmentToEquipment(string equipmentBeingAllocated, string equipmentBeingAllocatedTo, string eventSource, DateTime eventTime, PositionReading pr);
        /// <summary>
        /// Same order rule as the allocation form: the equipment being deallocated comes first, the
        /// equipment it leaves second.
        /// </summary>
        EventPacket CreateAllocationEventDeallocateEquipmentFromEquipment(string equipmentBeingDeallocated, string equipmentBeingDeallocatedFrom, string eventSource, DateTime eventTime, PositionReading pr);
        
        /// <summary>
        /// Primary and secondary operator allocation share one signature, so only the method chosen
        /// tells them apart.
        /// </summary>
        EventPacket CreateAllocationEventPrimaryOperatorToEquipment(string primaryOperator, string equipment, string role, string eventSource, DateTime eventTime, PositionReading pr);
        EventPacket CreateAllocationEventSecondaryOperatorToEquipment(string secondaryOperator, string equipment, string role, string eventSource, DateTime eventTime, PositionReading pr);
        /// <summary>
        /// Deallocation takes no role, unlike the allocation forms for a person.
        /// </summary>
        EventPacket CreateAllocationEventDeallocatePersonFromEquipment(string person, string equipment, string eventSource, DateTime eventTime, PositionReading pr);
        EventPacket CreateAllocationEventPersonToLocation(string person, string location, string role, string eventSource, DateTime eventTime, PositionReading pr);
        EventPacket CreateAllocationEventDeallocatePersonFromLocation(string person, string location, string eventSource, DateTime eventTime, PositionReading pr);

        EventPacket CreateAllocationEventAssignEquipmentToDestination(string equipment, string destination, string eventSource, DateTime eventTime, PositionReading pr);
        
        /// <summary>
        /// Only the new role is passed; the role held before the change is not part of the call.
        /// </summary>
        EventPacket CreateRoleChangeEventPersonAllocatedToEquipment(string person, string equipment, string newRole, string eventSource, DateTime eventTime, PositionReading pr);
        EventPacket CreateRoleChangeEventPersonAllocatedToLocation(string person, string location, string newRole, string eventSource, DateTime eventTime, PositionReading pr);
        bool GetRequiredDataElements(EventType eventType, ref List<string> requiredDataElements);
    }
}
