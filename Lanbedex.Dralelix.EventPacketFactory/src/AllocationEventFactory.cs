/*
 * Builds event packets for allocating, deallocating and assigning equipment and persons to
 * locations, equipment, destinations or roles, and reports which extra data element names each of
 * these event types carries. Initialise must run first, because every Create method passes its
 * stored services manager and event-id delegate to EventPacketCreator.CreateEventPacket. Each
 * Create method picks an EventTypeCode, wraps its target values in named DataElements, and passes
 * them with the subject name, subject kind ("EQUIPMENT" or "PERSON"), source, time and position
 * reading. Any exception is traced through MMTrace and rethrown to the caller.
 * GetRequiredDataElements lists the same element names, in the same order, that the matching
 * Create method builds.
 */
using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;

namespace Lanbedex.Dralelix.EventPacketFactory
{
    /// <summary>
    /// Creation of allocation and role change events.
    /// </summary>
    public class AllocationEventFactory : IAllocationEventFactory
    {
        /// <summary>
        /// Services manager handed to EventPacketCreator on every create call; it stays null until
        /// Initialise has run.
        /// </summary>
        IGeneralServicesManager m_IGeneralServicesManager;

        string m_shiftId;

        /// <summary>
        /// Delegate handed unchanged to EventPacketCreator with each packet, so that the creator
        /// can obtain the event identifier; this class never calls it itself.
        /// </summary>
        EventIdDelegate m_GetNextEventId;

        /// <summary>
        /// Stores the collaborators used by all Create methods, so it must be called before any of
        /// them; calling it again replaces the references for every packet created after that.
        /// </summary>
        public void Initialise(IGeneralServicesManager IgeneralServicesManager, string shiftId, EventIdDelegate getNextEventIdDelegate)
        {
            m_IGeneralServicesManager = IgeneralServicesManager;

            m_shiftId = shiftId;

            m_GetNextEventId = getNextEventIdDelegate;
        }

        #region Allocation events

        /// <summary>
        /// Create an allocation event to allocate equipment to a location.
        /// </summary>
        /// <param name="equipment"></param>
        /// <param name="location"></param>
        /// <param name="eventSource"></param>
        /// <param name="eventTime"></param>
        /// <returns></returns>
        public EventPacket CreateAllocationEventEquipmentToLocation(string equipment, string location, string eventSource, DateTime eventTime, PositionReading pr)
        {
            // Holds whatever CreateEventPacket returns; a failure leaves the method through the
            // rethrow in the catch, not by returning this initial null.
            EventPacket eventPacket = null;

            try
            {
                // The enum member is passed to the creator as its integer value.
                int eventType = (int)EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION;

                // The target location is the only extra element, stored under "LOCATION", which is
                // the name GetRequiredDataElements reports for this event type.
                DataElement[] extraDataElements =
                    {
                        new DataElement("LOCATION", location)
                    };

                // The equipment is the event subject, tagged with the subject kind "EQUIPMENT";
                // the location travels only in the extra elements.
                eventPacket = EventPacketCreator.CreateEventPacket(
                    equipment,
                    eventType,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    extraDataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                    );
            }
            catch (Exception e)
            {
                // e.ToString() includes the exception type, message and stack trace, so the trace
                // keeps the detail before the exception goes back to the caller.
                MMTrace.TraceError("Creating equipment to location allocation event. " + e.ToString());
                throw e;
            }

            return eventPacket;
        }

        /// <summary>
        /// Create an allocation event to allocate equipment to equipment.
        /// </summary>
        /// <param name="equipmentBeingAllocated"></param>
        /// <param name="equipmentBeingAllocatedTo"></param>
        /// <param name="eventSource"></param>
        /// <param name="eventTime"></param>
        /// <returns></returns>
        public EventPacket CreateAllocationEventEquipmentToEquipment(
            string equipmentBeingAllocated, 
            string equipmentBeingAllocatedTo, 
            string eventSource, 
            DateTime eventTime, 
            PositionReading pr)
        {
            EventPacket eventPacket = null;

            try
            {
                // Equipment-to-equipment allocation and the deallocation below use the same
                // subject and element layout and differ only in this code.
                int eventType = (int)EventTypeCode.ALLOCATE_EQUIPMENT_TO_EQUIPMENT;

                // The equipment receiving the allocation is stored under "EQUIPMENT"; the
                // equipment being allocated is the subject of the event.
                DataElement[] extraDataElements =
                    {
                        new DataElement("EQUIPMENT", equipmentBeingAllocatedTo)
                    };

                // Subject kind "EQUIPMENT" holds here even though the extra element is also named
                // "EQUIPMENT": one names the subject, the other names the target.
                eventPacket = EventPacketCreator.CreateEventPacket(
                    equipmentBeingAllocated,
                    eventType,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    extraDataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                    );
            }
            catch (Exception e)
            {
                // The error is traced with context, then rethrown so that the caller sees the
                // failure.
                MMTrace.TraceError("Creating equipment to equipment allocation event. " + e.ToString());
                throw e;
            }

            return eventPacket;
        }

        /// <summary>
        /// Create an allocation event to de-allocate equipment from equipment.
        /// </summary>
        /// <param name="equipmentBeingDeallocated"></param>
        /// <param name="equipmentBeingDeallocatedFrom"></param>
        /// <param name="eventSource"></param>
        /// <param name="eventTime"></param>
        /// <returns></returns>
        public EventPacket CreateAllocationEventDeallocateEquipmentFromEquipment(
            string equipmentBeingDeallocated, 
            string equipmentBeingDeallocatedFrom, 
            string eventSource, 
            DateTime eventTime,
            PositionReading pr)
        {
            EventPacket eventPacket = null;

            try
            {
                // This code sets the packet apart from an allocation, because the data layout
                // matches CreateAllocationEventEquipmentToEquipment exactly.
                int eventType = (int)EventTypeCode.DEALLOCATE_EQUIPMENT_FROM_EQUIPMENT;

                // The equipment being left is stored under "EQUIPMENT"; the equipment being
                // removed is the subject.
                DataElement[] extraDataElements =
                    {
                        new DataElement("EQUIPMENT", equipmentBeingDeallocatedFrom)
                    };

                // The subject is the equipment being deallocated, with subject kind "EQUIPMENT".
                eventPacket = EventPacketCreator.CreateEventPacket(
                    equipmentBeingDeallocated,
                    eventType,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    extraDataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                    );
            }
            catch (Exception e)
            {
                // The error is traced, then rethrown unchanged.
                MMTrace.TraceError("Creating deallocation equipment from equipment event. " + e.ToString());
                throw e;
            }

            return eventPacket;
        }

        /// <summary>
        /// Create an event to allocation change the role of a person allocated to equipment.
        /// </summary>
        /// <param name="person"></param>
        /// <param name="equipment"></param>
        /// <param name="newRole"></param>
        /// <param name="eventSource"></param>
        /// <param name="eventTime"></param>
        /// <returns></returns>
        public EventPacket CreateRoleChangeEventPersonAllocatedToEquipment(string person, string equipment, string newRole, string eventSource, DateTime eventTime, PositionReading pr)
        {
            EventPacket eventPacket = null;

            try
            {
                // The event records a new role for a person who stays allocated to the same
                // equipment.
                int eventType = (int)EventTypeCode.CHANGE_ROLE_PERSON_ALLOCATED_TO_EQUIPMENT;

                // Two elements in the order ROLE then EQUIPMENT; GetRequiredDataElements reports
                // this same order for this code, and the operator allocation methods use the
                // reverse order.
                DataElement[] extraDataElements =
                    {
                        new DataElement("ROLE", newRole),
                        new DataElement("EQUIPMENT", equipment)
                    };

                // The person is the subject, so the subject kind is "PERSON" rather than
                // "EQUIPMENT".
                eventPacket = EventPacketCreator.CreateEventPacket(
                    person,
                    eventType,
                    eventSource,
                    "PERSON",
                    eventTime,
                    pr,
                    extraDataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                    );
            }
            catch (Exception e)
            {
                // The error is traced, then rethrown to the caller.
                MMTrace.TraceError("Creating role change (person allocated to equipment) event. " + e.ToString());
                throw e;
            }

            return eventPacket;
        }

        /// <summary>
        /// Create an allocation event to indicate a change of role of a person allocated to a location.
        /// </summary>
        /// <param name="person"></param>
        /// <param name="location"></param>
        /// <param name="newRole"></param>
        /// <param name="eventSource"></param>
        /// <param name="eventTime"></param>
        /// <returns></returns>
        public EventPacket CreateRoleChangeEventPersonAllocatedToLocation(string person, string location, string newRole, string eventSource, DateTime eventTime, PositionReading pr)
        {
            EventPacket eventPacket = null;

            try
            {
                // This is the location counterpart of the equipment role change above.
                int eventType = (int)EventTypeCode.CHANGE_ROLE_PERSON_ALLOCATED_TO_LOCATION;

                // ROLE comes before LOCATION here, matching the order GetRequiredDataElements
                // reports for this code; CreateAllocationEventPersonToLocation uses the reverse
                // order.
                DataElement[] extraDataElements =
                    {
                        new DataElement("ROLE", newRole),
                        new DataElement("LOCATION", location)
                    };

                // The person is the subject, with subject kind "PERSON"; the location appears only
                // in the extra elements.
                eventPacket = EventPacketCreator.CreateEventPacket(
                    person,
                    eventType,
                    eventSource,
                    "PERSON",
                    eventTime,
                    pr,
                    extraDataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                    );
            }
            catch (Exception e)
            {
                // The error is traced, then rethrown.
                MMTrace.TraceError("Creating role change (person allocated to location) event." + e.ToString());
                throw e;
            }

            return eventPacket;
        }

        /// <summary>
        /// Create an allocation event to allocate primary operator to equipment.
        /// </summary>
        /// <param name="primaryOperator"></param>
        /// <param name="equipment"></param>
        /// <param name="role"></param>
        /// <param name="eventSource"></param>
        /// <param name="eventTime"></param>
        /// <returns></returns>
        public EventPacket CreateAllocationEventPrimaryOperatorToEquipment(string primaryOperator, string equipment, string role, string eventSource, DateTime eventTime, PositionReading pr)
        {
            EventPacket eventPacket = null;

            try
            {
                // Primary and secondary operator allocations build identical packets apart from
                // this code.
                int eventType = (int)EventTypeCode.ALLOCATE_PRIMARY_OPERATOR_TO_EQUIPMENT;

                // EQUIPMENT then ROLE, the order GetRequiredDataElements lists for this type.
                DataElement[] extraDataElements =
                    {
                        new DataElement("EQUIPMENT", equipment),
                        new DataElement("ROLE", role)
                    };

                // The operator is passed as a person subject with kind "PERSON".
                eventPacket = EventPacketCreator.CreateEventPacket(
                    primaryOperator,
                    eventType,
                    eventSource,
                    "PERSON",
                    eventTime,
                    pr,
                    extraDataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                    );
            }
            catch (Exception e)
            {
                // The error is traced with context before it is rethrown.
                MMTrace.TraceError("Creating allocation of primary operator to equipment event. " + e.ToString());
                throw e;
            }

            return eventPacket;
        }

        /// <summary>
        /// Create an allocation event to allocate secondary operator to equipment.
        /// </summary>
        /// <param name="secondaryOperator"></param>
        /// <param name="equipment"></param>
        /// <param name="role"></param>
        /// <param name="eventSource"></param>
        /// <param name="eventTime"></param>
        /// <returns></returns>
        public EventPacket CreateAllocationEventSecondaryOperatorToEquipment(string secondaryOperator, string equipment, string role, string eventSource, DateTime eventTime, PositionReading pr)
        {
            EventPacket eventPacket = null;

            try
            {
                // Only this code separates this packet from the primary operator allocation.
                int eventType = (int)EventTypeCode.ALLOCATE_SECONDARY_OPERATOR_TO_EQUIPMENT;

                // Same element names and order as the primary operator allocation.
                DataElement[] extraDataElements =
                    {
                        new DataElement("EQUIPMENT", equipment),
                        new DataElement("ROLE", role)
                    };

                // The secondary operator is the subject, with kind "PERSON".
                eventPacket = EventPacketCreator.CreateEventPacket(
                    secondaryOperator,
                    eventType,
                    eventSource,
                    "PERSON",
                    eventTime,
                    pr,
                    extraDataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                    );
            }
            catch (Exception e)
            {
                // The error is traced, then rethrown.
                MMTrace.TraceError("Creating allocation of secondary operator to equipment event. " + e.ToString());
                throw e;
            }

            return eventPacket;
        }

        /// <summary>
        /// Create an allocation event to de-allocate a person from an equipment.
        /// </summary>
        /// <param name="person"></param>
        /// <param name="equipment"></param>
        /// <param name="eventSource"></param>
        /// <param name="eventTime"></param>
        /// <returns></returns>
        public EventPacket CreateAllocationEventDeallocatePersonFromEquipment(string person, string equipment, string eventSource, DateTime eventTime, PositionReading pr)
        {
            EventPacket eventPacket = null;

            try
            {
                // A deallocation from equipment carries no ROLE element, unlike the operator
                // allocations that create the link.
                int eventType = (int)EventTypeCode.DEALLOCATE_PERSON_FROM_EQUIPMENT;

                // The equipment being left is the single extra element.
                DataElement[] extraDataElements =
                    {
                        new DataElement("EQUIPMENT", equipment)
                    };

                // The person is the subject, with kind "PERSON".
                eventPacket = EventPacketCreator.CreateEventPacket(
                    person,
                    eventType,
                    eventSource,
                    "PERSON",
                    eventTime,
                    pr,
                    extraDataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                    );
            }
            catch (Exception e)
            {
                // The error is traced, then rethrown to the caller.
                MMTrace.TraceError("Creating daallocation of person from equipment event. " + e.ToString());
                throw e;
            }

            return eventPacket;
        }

        /// <summary>
        /// Create an allocation to allocate a person to a location.
        /// </summary>
        /// <param name="person"></param>
        /// <param name="location"></param>
        /// <param name="role"></param>
        /// <param name="eventSource"></param>
        /// <param name="eventTime"></param>
        /// <returns></returns>
        public EventPacket CreateAllocationEventPersonToLocation(string person, string location, string role, string eventSource, DateTime eventTime, PositionReading pr)
        {
            EventPacket eventPacket = null;

            try
            {
                // Allocating a person to a location carries a role, while the matching
                // deallocation below does not.
                int eventType = (int)EventTypeCode.ALLOCATE_PERSON_TO_LOCATION;

                // LOCATION then ROLE; GetRequiredDataElements reports the same pair in the same
                // order.
                DataElement[] extraDataElements =
                    {
                        new DataElement("LOCATION", location),
                        new DataElement("ROLE", role)
                    };

                // The person is the subject, with kind "PERSON".
                eventPacket = EventPacketCreator.CreateEventPacket(
                    person,
                    eventType,
                    eventSource,
                    "PERSON",
                    eventTime,
                    pr,
                    extraDataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                    );
            }
            catch (Exception e)
            {
                // The error is traced with context, then rethrown.
                MMTrace.TraceError("Creating allocation of person to location event. " + e.ToString());
                throw e;
            }

            return eventPacket;
        }

        /// <summary>
        /// Create an allocation event to de-allocate a person from a location.
        /// </summary>
        /// <param name="person"></param>
        /// <param name="location"></param>
        /// <param name="eventSource"></param>
        /// <param name="eventTime"></param>
        /// <returns></returns>
        public EventPacket CreateAllocationEventDeallocatePersonFromLocation(string person, string location, string eventSource, DateTime eventTime, PositionReading pr)
        {
            EventPacket eventPacket = null;

            try
            {
                // Only the location is needed to undo the allocation, so no role is sent.
                int eventType = (int)EventTypeCode.DEALLOCATE_PERSON_FROM_LOCATION;

                // The location being left is stored under "LOCATION".
                DataElement[] extraDataElements =
                    {
                        new DataElement("LOCATION", location)
                    };

                // The person is the subject, with kind "PERSON".
                eventPacket = EventPacketCreator.CreateEventPacket(
                    person,
                    eventType,
                    eventSource,
                    "PERSON",
                    eventTime,
                    pr,
                    extraDataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                    );
            }
            catch (Exception e)
            {
                // The error is traced, then rethrown.
                MMTrace.TraceError("Creating daallocation of person from location event. " + e.ToString());
                throw e;
            }

            return eventPacket;
        }

        /// <summary>
        /// Create an allocation event to assign equipment to a destination to indicate planned movements of the equipment.
        /// </summary>
        /// <param name="equipment"></param>
        /// <param name="destination"></param>
        /// <param name="eventSource"></param>
        /// <param name="eventTime"></param>
        /// <returns></returns>
        public EventPacket CreateAllocationEventAssignEquipmentToDestination(string equipment, string destination, string eventSource, DateTime eventTime, PositionReading pr)
        {
            EventPacket eventPacket = null;

            try
            {
                // The event records where the equipment is planned to go, not where it is
                // allocated now.
                int eventType = (int)EventTypeCode.ALLOCATE_EQUIPMENT_TO_DESTINATION;

                // "DESTINATION" is used only by this event type in this class.
                DataElement[] extraDataElements =
                    {
                        new DataElement("DESTINATION", destination)
                    };

                // The equipment is the subject, with kind "EQUIPMENT".
                eventPacket = EventPacketCreator.CreateEventPacket(
                    equipment,
                    eventType,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    extraDataElements,
                    m_GetNextEventId,
                    m_IGeneralServicesManager
                    );
            }
            catch (Exception e)
            {
                // The error is traced, then rethrown.
                MMTrace.TraceError("Creating assign equipmetn to destination event. " + e.ToString());
                throw e;
            }

            return eventPacket;
        }

        #endregion

        /// <summary>
        /// Get the data elements required for a particular event type.
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="requiredDataElements">The data elements required for the event.</param>
        /// <returns></returns>
        public bool GetRequiredDataElements(EventType eventType, ref List<string> requiredDataElements)
        {
            // Appends the element names for the event code to the caller's list without clearing
            // it, so names already present stay there and may be duplicated. For example,
            // ALLOCATE_PERSON_TO_LOCATION on an empty list yields ["LOCATION", "ROLE"] and returns
            // true.
            switch (eventType.EventTypeCode)
            {
                case EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION:
                    requiredDataElements.Add("LOCATION");
                    break;

                case EventTypeCode.ALLOCATE_EQUIPMENT_TO_EQUIPMENT:
                    requiredDataElements.Add("EQUIPMENT");
                    break;

                case EventTypeCode.DEALLOCATE_EQUIPMENT_FROM_EQUIPMENT:
                    requiredDataElements.Add("EQUIPMENT");
                    break;

                case EventTypeCode.ALLOCATE_PRIMARY_OPERATOR_TO_EQUIPMENT:
                    requiredDataElements.Add("EQUIPMENT");
                    requiredDataElements.Add("ROLE");
                    break;

                case EventTypeCode.ALLOCATE_SECONDARY_OPERATOR_TO_EQUIPMENT:
                    requiredDataElements.Add("EQUIPMENT");
                    requiredDataElements.Add("ROLE");
                    break;

                case EventTypeCode.DEALLOCATE_PERSON_FROM_EQUIPMENT:
                    requiredDataElements.Add("EQUIPMENT");
                    break;

                case EventTypeCode.ALLOCATE_PERSON_TO_LOCATION:
                    requiredDataElements.Add("LOCATION");
                    requiredDataElements.Add("ROLE");
                    break;

                case EventTypeCode.DEALLOCATE_PERSON_FROM_LOCATION:
                    requiredDataElements.Add("LOCATION");
                    break;

                case EventTypeCode.ALLOCATE_EQUIPMENT_TO_DESTINATION:
                    requiredDataElements.Add("DESTINATION");
                    break;

                case EventTypeCode.CHANGE_ROLE_PERSON_ALLOCATED_TO_EQUIPMENT:
                    requiredDataElements.Add("ROLE");
                    requiredDataElements.Add("EQUIPMENT");
                    break;

                case EventTypeCode.CHANGE_ROLE_PERSON_ALLOCATED_TO_LOCATION:
                    requiredDataElements.Add("ROLE");
                    requiredDataElements.Add("LOCATION");
                    break;

                // Codes not created by this class return false and leave the list untouched; a
                // null list only throws for codes that are handled.
                default:
                    return false;
            }

            // Reached only after one of the handled cases has appended its names.
            return true;
        }
    }
}
