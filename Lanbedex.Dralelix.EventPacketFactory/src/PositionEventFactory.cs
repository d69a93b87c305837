/*
 * Builds position event packets for a piece of equipment or a person. Each Create method picks a
 * fixed event type code and packs at most one named data element. It labels the primary token with
 * the group "EQUIPMENT" or "PERSON", then hands everything to EventPacketCreator along with the id
 * delegate and services manager stored by Initialise, so Initialise has to run first. Exceptions
 * are traced and thrown again. GetRequiredDataElements lists, for each type, the same keys that
 * the Create methods write, so the two have to change together.
 */
using System;
using System.Collections.Generic;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
namespace Lanbedex.Dralelix.EventPacketFactory
{
    public class PositionEventFactory : IPositionEventFactory
    {
        /// <summary>
        /// Set only by Initialise and passed on so that the creator can read the sender's client
        /// id.
        /// </summary>
        IGeneralServicesManager m_IGeneralServicesManager;
        string m_shiftId;
        /// <summary>
        /// Passed to EventPacketCreator, which calls it once per packet to get the event id. If
        /// Create is called before Initialise it is null, and the creator throws.
        /// </summary>
        EventIdDelegate m_GetNextEventId;

        /// <summary>
        /// Overwrites all three stored values, so calling it again sends every later packet through
        /// the new services and id source.
        /// </summary>
        public void Initialise(IGeneralServicesManager IgeneralServicesManager, string shiftId, EventIdDelegate getNextEventIdDelegate)
        {
            this.m_IGeneralServicesManager = IgeneralServicesManager;
            this.m_shiftId = shiftId;
            this.m_GetNextEventId = getNextEventIdDelegate;
        }

        /// <summary>
        /// The equipment name becomes the packet's primary token, and the waypoint travels as its
        /// single data element. A null pr gets the creator's placeholder reading, while a supplied
        /// pr has its EventTime set to eventTime.
        /// </summary>
        public EventPacket CreatePositionEventEquipmentAtWaypoint(string equipment, string waypoint,
                                                            string eventSource, DateTime eventTime,
                                                            PositionReading pr)
        {
            EventPacket retEvent = null;
            try
            {
                int EventTypeId = (int)EventTypeCode.RECORD_EQUIPMENT_AT_WAYPOINT;
                DataElement[] dataElement = new DataElement[1];
                // The key "WAYPOINT" must match what GetRequiredDataElements lists for both
                // waypoint event codes.
                dataElement[0] = new DataElement("WAYPOINT", waypoint);
                retEvent = EventPacketCreator.CreateEventPacket(equipment, EventTypeId,
                    eventSource, "EQUIPMENT", eventTime, pr, dataElement, m_GetNextEventId, m_IGeneralServicesManager);
            }
            catch (Exception exp)
            {
                // The exception's full text, including the stack, is traced before it goes back to
                // the caller, so a failure never yields a packet.
                MMTrace.TraceError("Creating equipment at waypoint event. " + exp.ToString());
                throw exp;
            }
            return retEvent;
        }

        /// <summary>
        /// Differs from the equipment variant only in the event code and the "PERSON" group given
        /// with the primary token.
        /// </summary>
        public EventPacket CreatePositionEventPersonAtWaypoint(string person, string waypoint,
                                                            string eventSource, DateTime eventTime,
                                                            PositionReading pr)
        {
            EventPacket retEvent = null;
            try
            {
                int EventTypeId = (int)EventTypeCode.RECORD_PERSON_AT_WAYPOINT;
                DataElement[] dataElement = new DataElement[1];
                dataElement[0] = new DataElement("WAYPOINT", waypoint);
                retEvent = EventPacketCreator.CreateEventPacket(person, EventTypeId,
                    eventSource, "PERSON", eventTime, pr, dataElement, m_GetNextEventId, m_IGeneralServicesManager);
            }
            catch (Exception exp)
            {
                MMTrace.TraceError("Creating person at waypoint event. " + exp.ToString());
                throw exp;
            }
            return retEvent;
        }

        /// <summary>
        /// A plain position record carries no data elements, so the reading is its only position
        /// content; a null pr leaves only the placeholder reading.
        /// </summary>
        public EventPacket CreatePositionEventEquipmentPosition(string equipment,
                                                            string eventSource, DateTime eventTime,
                                                            PositionReading pr)
        {
            EventPacket retEvent = null;
            try
            {
                int EventTypeId = (int)EventTypeCode.RECORD_EQUIPMENT_POSITION;
                // An empty array, not null, is passed on, and GetRequiredDataElements likewise
                // returns true for this type without adding a key.
                DataElement[] dataElement = new DataElement[0];
                retEvent = EventPacketCreator.CreateEventPacket(equipment, EventTypeId,
                    eventSource, "EQUIPMENT", eventTime, pr, dataElement, m_GetNextEventId, m_IGeneralServicesManager);
            }
            catch (Exception exp)
            {
                MMTrace.TraceError("Creating a record equipment position event. " + exp.ToString());
                throw exp;
            }
            return retEvent;
        }

        /// <summary>
        /// Person counterpart of the equipment position record; besides the event code, only the
        /// "PERSON" group differs.
        /// </summary>
        public EventPacket CreatePositionEventPersonPosition(string person,
                                                            string eventSource, DateTime eventTime,
                                                            PositionReading pr)
        {
            EventPacket retEvent = null;
            try
            {
                int EventTypeId = (int)EventTypeCode.RECORD_PERSON_POSITION;
                DataElement[] dataElement = new DataElement[0];
                retEvent = EventPacketCreator.CreateEventPacket(person, EventTypeId,
                    eventSource, "PERSON", eventTime, pr, dataElement, m_GetNextEventId, m_IGeneralServicesManager);
            }
            catch (Exception exp)
            {
                MMTrace.TraceError("Creating a record person position event. " + exp.ToString());
                throw exp;
            }
            return retEvent;
        }
       
        /// <summary>
        /// The requested position system is carried under the key "POSITIONSYSTEM". A null pr is
        /// allowed and produces the placeholder reading.
        /// </summary>
        public EventPacket CreatePositionEventRequestPingForEquipment(string equipment, string positionSystem, 
                                                                string eventSource, DateTime eventTime, 
                                                                PositionReading pr)
        {
            EventPacket retEvent = null;
            try
            {
                int EventTypeId = (int)EventTypeCode.REQUEST_PING_FOR_EQUIPMENT;
                DataElement[] dataElement = new DataElement[1];
                // The value is stored as given; nothing here checks positionSystem for null or
                // empty text.
                dataElement[0] = new DataElement("POSITIONSYSTEM", positionSystem);
                retEvent = EventPacketCreator.CreateEventPacket(equipment, EventTypeId,
                    eventSource, "EQUIPMENT", eventTime, pr, dataElement, m_GetNextEventId, m_IGeneralServicesManager);
            }
            catch (Exception exp)
            {
                MMTrace.TraceError("Creating request ping for equipment event. " + exp.ToString());
                throw exp;
            }
            return retEvent;
        }

        public EventPacket CreatePositionEventRequestPingForPerson(string person, string positionSystem, 
                                                                string eventSource, DateTime eventTime, 
                                                                PositionReading pr)
        {
            EventPacket retEvent = null;
            try
            {
                int EventTypeId = (int)EventTypeCode.REQUEST_PING_FOR_PERSON;
                DataElement[] dataElement = new DataElement[1];
                dataElement[0] = new DataElement("POSITIONSYSTEM", positionSystem);
                retEvent = EventPacketCreator.CreateEventPacket(person, EventTypeId,
                    eventSource, "PERSON", eventTime, pr, dataElement, m_GetNextEventId, m_IGeneralServicesManager);
            }
            catch (Exception exp)
            {
                MMTrace.TraceError("Creating request ping for person event. " + exp.ToString());
                throw exp;
            }
            return retEvent;
        }

        /// <summary>
        /// Zone entry acknowledgements carry the zone code under the key "ZONE", the same key
        /// listed for this code in GetRequiredDataElements.
        /// </summary>
        public EventPacket CreatePositionEventEquipmentZoneEntryAcknowledgement(string equipment, string zoneCode,
                                                                string eventSource, DateTime eventTime,
                                                                PositionReading pr)
        {
            EventPacket retEvent = null;
            try
            {
                int EventTypeId = (int)EventTypeCode.RECORD_EQUIPMENT_ZONE_ENTRY_ACKNOWLEDGEMENT;
                DataElement[] dataElement = new DataElement[1];
                dataElement[0] = new DataElement("ZONE", zoneCode);
                retEvent = EventPacketCreator.CreateEventPacket(equipment, EventTypeId,
                    eventSource, "EQUIPMENT", eventTime, pr, dataElement, m_GetNextEventId, m_IGeneralServicesManager);
            }
            catch (Exception exp)
            {
                MMTrace.TraceError("Creating equipment zone entry acknowledgement position event. " + exp.ToString());
                throw exp;
            }
            return retEvent;
        }

        /// <summary>
        /// Same as the equipment acknowledgement apart from the event code and the "PERSON" group.
        /// </summary>
        public EventPacket CreatePositionEventPersonZoneEntryAcknowledgement(string person, string zoneCode,
                                                                string eventSource, DateTime eventTime,
                                                                PositionReading pr)
        {
            EventPacket retEvent = null;
            try
            {
                int EventTypeId = (int)EventTypeCode.RECORD_PERSON_ZONE_ENTRY_ACKNOWLEDGEMENT;
                DataElement[] dataElement = new DataElement[1];
                dataElement[0] = new DataElement("ZONE", zoneCode);
                retEvent = EventPacketCreator.CreateEventPacket(person, EventTypeId,
                    eventSource, "PERSON", eventTime, pr, dataElement, m_GetNextEventId, m_IGeneralServicesManager);
            }
            catch (Exception exp)
            {
                MMTrace.TraceError("Creating person zone entry acknowledgement position event. " + exp.ToString());
                throw exp;
            }
            return retEvent;
        }

        /// <summary>
        /// Appends the data element keys that an event of the given type must carry to the caller's
        /// list. It returns true for the eight position codes this class builds and false for
        /// anything else. Keys are appended, not replaced, so a reused list collects duplicates.
        /// For example, REQUEST_PING_FOR_PERSON turns an empty list into one holding
        /// "POSITIONSYSTEM" and returns true. The list must be non-null for codes that add a key.
        /// </summary>
        public bool GetRequiredDataElements(EventType eventType, ref List<string> requiredDataElements)
        {
            // Switches on the enum code, whereas CommentsEventFactory switches on the numeric
            // EventTypeId.
            switch (eventType.EventTypeCode)
            {
                case EventTypeCode.RECORD_EQUIPMENT_AT_WAYPOINT:
                case EventTypeCode.RECORD_PERSON_AT_WAYPOINT:
                    {
                        requiredDataElements.Add("WAYPOINT");
                        return true;
                    }
                case EventTypeCode.RECORD_EQUIPMENT_POSITION:
                case EventTypeCode.RECORD_PERSON_POSITION:
                    {
                        // Returning true marks a known type that needs no keys, which
                        // distinguishes it from an unknown type even though the list is unchanged.
                        return true;
                    }
                case EventTypeCode.REQUEST_PING_FOR_EQUIPMENT:
                    {
                        requiredDataElements.Add("POSITIONSYSTEM");
                        return true;
                    }
                case EventTypeCode.REQUEST_PING_FOR_PERSON:
                    {
                        requiredDataElements.Add("POSITIONSYSTEM");
                        return true;
                    }
                // Each acknowledgement code needs only the zone key, matching the single element
                // its Create method writes.
                case EventTypeCode.RECORD_EQUIPMENT_ZONE_ENTRY_ACKNOWLEDGEMENT:
                    {
                        requiredDataElements.Add("ZONE");
                        return true;
                    }
                case EventTypeCode.RECORD_PERSON_ZONE_ENTRY_ACKNOWLEDGEMENT:
                    {
                        requiredDataElements.Add("ZONE");
                        return true;
                    }
                // Any unrecognised code returns false and leaves the list as passed, so the caller
                // can tell that this factory does not describe that type.
                default:
                    return false;
            }
        }
       
    }
}
