/*
 * Builds attribute-related EventPackets for equipment, locations, persons and the system itself.
 * Each create method picks one EventTypeCode and packs named values into a DataElement array under
 * fixed keys. It then passes that array to EventPacketCreator.CreateEventPacket, together with the
 * entity name, an entity kind string, the source, the time and the position reading. Initialise
 * must run first, because the services manager and the event-id delegate it stores are forwarded
 * on every create call. GetRequiredDataElements lists, per event type, the same keys the matching
 * create method sends, so the two sides must be changed together. Any failure is traced through
 * MMTrace and rethrown.
 */
using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.EventPacketFactory
{
    /// <summary>
    /// Keeps no per-event state: every create call builds a fresh element array and packet, and the
    /// only values shared between calls are the ones Initialise stores.
    /// </summary>
    public class AttributeEventFactory : IAttributeEventFactory
    {
        #region fields...

        // global
        IGeneralServicesManager m_IGeneralServicesManager;

        private string m_shiftId;
        /// <summary>
        /// This class never invokes the delegate; it is handed unchanged to EventPacketCreator with
        /// each packet request.
        /// </summary>
        private EventIdDelegate m_GetNextEventId;

        #endregion


        #region Initializer...

        /// <summary>
        /// Must be called before any create method, since the manager and delegate it stores go
        /// straight into every CreateEventPacket call and are still null until then. Calling it
        /// again simply overwrites all three fields.
        /// </summary>
        public void Initialise(IGeneralServicesManager IgeneralServicesManager, string shiftId, EventIdDelegate getNextEventIdDelegate)
        {
            m_IGeneralServicesManager = IgeneralServicesManager;
            m_shiftId = shiftId;
            m_GetNextEventId = getNextEventIdDelegate;
        }

        #endregion

        #region Public Methods..

        /// <summary>
        /// Raises the packet against the equipment name with kind "EQUIPMENT". The attribute value
        /// is reduced to text with ToString, so for example an int 42 travels as "42" and a bool
        /// true as "True".
        /// </summary>
        public EventPacket CreateAttributeEventRecordAttributeAgainstEquipment(string equipment, 
            string attributeName, 
            object attributeValue, 
            string eventSource, 
            DateTime eventTime,
            PositionReading pr)
        {
            EventPacket ep = null;
            try
            {
                // Get the event type for event record "Attribute against Equipment"
                int iEt = (int)EventTypeCode.RECORD_ATTRIBUTE_AGAINST_EQUIPMENT;

                // Attribute Event - Assigning an Attribute and Value to Equipment

                // Create an event data collection.
                string sAttributename = attributeName;
                // A null attributeValue throws NullReferenceException here. The catch below traces
                // and rethrows it, so no packet is made.
                string sAttributevalue = attributeValue.ToString();

                // These keys must match the ones GetRequiredDataElements lists for
                // RECORD_ATTRIBUTE_AGAINST_EQUIPMENT. Renaming one side alone makes the
                // required-field list disagree with what is actually sent.
                DataElement[] arrayDe = new DataElement[] {
                    new DataElement("ATTRIBUTENAME", sAttributename),
                    new DataElement("ATTRIBUTEVALUE", sAttributevalue)				    
                };

                // Create the EventPacket
                ep = EventPacketCreator.CreateEventPacket(equipment,
                    iEt, 
                    eventSource, 
                    "EQUIPMENT", 
                    eventTime,
                    pr,
                    arrayDe,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                // Any failure is logged and then rethrown, including one raised inside
                // EventPacketCreator, so the caller sees the exception instead of a returned
                // packet.
                MMTrace.TraceError("Error creating EQUIPMENT ATTRIBUTE event: " + ex.ToString());
                throw ex;
            }
            // Reached only when CreateEventPacket returned without throwing; ep then holds its
            // result.
            return ep;
        }

        /// <summary>
        /// materialType is already a string, so it goes in unchanged under the single MATERIAL key,
        /// which GetRequiredDataElements also lists for this event type.
        /// </summary>
        public EventPacket CreateAttributeEventRecordMaterialTypeAgainstEquipment(string equipment,
           string materialType,
           string eventSource,
           DateTime eventTime,
           PositionReading pr)
        {
            EventPacket ep = null;
            try
            {
                // Get the event type for event record "Material Type against Equipment"
                int iEt = (int)EventTypeCode.RECORD_MATERIAL_TYPE_AGAINST_EQUIPMENT;

                // Attribute Event - Assigning a Material Type to Equipment

                // Create an event data collection.

                DataElement[] arrayDe = new DataElement[] {
                    new DataElement("MATERIAL", materialType)			    
                };

                // Create the EventPacket
                ep = EventPacketCreator.CreateEventPacket(equipment,
                    iEt,
                    eventSource,
                    "EQUIPMENT",
                    eventTime,
                    pr,
                    arrayDe,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Error creating EQUIPMENT ATTRIBUTE event: " + ex.ToString());
                throw ex;
            }
            return ep;
        }

        /// <summary>
        /// Has the same shape as the equipment material-type method, but raises the packet against
        /// a location name with kind "LOCATION".
        /// </summary>
        public EventPacket CreateAttributeEventRecordMaterialTypeAgainstLocation(string location,
           string materialType,
           string eventSource,
           DateTime eventTime,
           PositionReading pr)
        {
            EventPacket ep = null;
            try
            {
                // Get the event type for event record "Material Type against Location"
                int iEt = (int)EventTypeCode.RECORD_MATERIAL_TYPE_AGAINST_LOCATION;

                // Attribute Event - Assigning a Material Type to Location
                DataElement[] arrayDe = new DataElement[] {
                    new DataElement("MATERIAL", materialType)			    
                };

                // Create the EventPacket
                ep = EventPacketCreator.CreateEventPacket(location,
                    iEt,
                    eventSource,
                    "LOCATION",
                    eventTime,
                    pr,
                    arrayDe,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Error creating EQUIPMENT ATTRIBUTE event: " + ex.ToString());
                throw ex;
            }
            return ep;
        }

        /// <summary>
        /// Location counterpart of the equipment attribute method; only the event type code and the
        /// entity kind differ.
        /// </summary>
        public EventPacket CreateAttributeEventRecordAttributeAgainstLocation(string location,
            string attributeName,
            object attributeValue,
            string eventSource,
            DateTime eventTime,
            PositionReading pr)
        {
            EventPacket ep = null;
            try
            {
                // Get the event type for event record "LOCATION - Attribute"
                int iEt = (int)EventTypeCode.RECORD_ATTRIBUTE_AGAINST_LOCATION;

                // Attribute Event - Assigning an Attribute and Value to Location

                // Create an event data collection.
                string sAttributename = attributeName;
                // As with equipment, a null value fails here before any packet is created.
                string sAttributevalue = attributeValue.ToString();

                // Keys ATTRIBUTENAME and ATTRIBUTEVALUE must stay in step with the
                // RECORD_ATTRIBUTE_AGAINST_LOCATION case in GetRequiredDataElements.
                DataElement[] arrayDe = new DataElement[] {
                    new DataElement("ATTRIBUTENAME", sAttributename),
                    new DataElement("ATTRIBUTEVALUE", sAttributevalue)				    
                };

                // Create the EventPacket
                ep = EventPacketCreator.CreateEventPacket(location,
                    iEt,
                    eventSource,
                    "LOCATION",
                    eventTime,
                    pr,
                    arrayDe,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Error creating LOCATION ATTRIBUTE event: " + ex.ToString());
                throw ex;
            }
            return ep;
        }

        /// <summary>
        /// Person counterpart of the equipment attribute method: the value is turned into text the
        /// same way, and a null value fails the same way.
        /// </summary>
        public EventPacket CreateAttributeEventRecordAttributeAgainstPerson(string person,
            string attributeName,
            object attributeValue,
            string eventSource,
            DateTime eventTime,
            PositionReading pr)
        {
            EventPacket ep = null;
            try
            {
                // Get the event type for event record "Attribute against PERSON"
                int iEt = (int)EventTypeCode.RECORD_ATTRIBUTE_AGAINST_PERSON;

                // Attribute Event - Assigning an Attribute and Value to PERSON

                // Create an event data collection.
                string sAttributename = attributeName;
                string sAttributevalue = attributeValue.ToString();

                // ATTRIBUTENAME and ATTRIBUTEVALUE must match the RECORD_ATTRIBUTE_AGAINST_PERSON
                // case in GetRequiredDataElements.
                DataElement[] arrayDe = new DataElement[] {
                    new DataElement("ATTRIBUTENAME", sAttributename),
                    new DataElement("ATTRIBUTEVALUE", sAttributevalue)				    
                };

                // Create the EventPacket
                ep = EventPacketCreator.CreateEventPacket(person,
                    iEt,
                    eventSource,
                    "PERSON",
                    eventTime,
                    pr,
                    arrayDe,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Error creating PERSON ATTRIBUTE event: " + ex.ToString());
                throw ex;
            }
            return ep;
        }

        /// <summary>
        /// Takes no entity and no position. The packet is raised against the fixed entity name
        /// "SYSTEM" with kind "SYSTEM", and a null PositionReading is passed, so a system attribute
        /// never carries a position.
        /// </summary>
        public EventPacket CreateAttributeEventRecordAttributeAgainstSystem(
            string attributeName,
            object attributeValue,
            string eventSource,
            DateTime eventTime)
        {
            EventPacket ep = null;
            try
            {
                // Get the event type for event record "SYSTEM - Attribute"
                int iEt = (int)EventTypeCode.RECORD_ATTRIBUTE_SYSTEM_ATTRIBUTE;

                // Attribute Event - Assigning an Attribute and Value to Client - SYSTEM ATTRIBUTE

                // Create an event data collection.
                string sAttributename = attributeName;
                string sAttributevalue = attributeValue.ToString();

                // These keys must match the RECORD_ATTRIBUTE_SYSTEM_ATTRIBUTE case in
                // GetRequiredDataElements.
                DataElement[] arrayDe = new DataElement[] {
                    new DataElement("ATTRIBUTENAME", sAttributename),
                    new DataElement("ATTRIBUTEVALUE", sAttributevalue)				    
                };

                // Create the EventPacket
                ep = EventPacketCreator.CreateEventPacket("SYSTEM",
                    iEt,
                    eventSource,
                    "SYSTEM",
                    eventTime,
                    null,
                    arrayDe,
                    m_GetNextEventId,
                    m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Error creating SYSTEM ATTRIBUTE event: " + ex.ToString());
                // Rethrows after tracing, so the caller still receives the failure and no packet.
                throw;
            }

            return ep;
        }
        #endregion

        #region IEventFactoryBase Implementation...

        /// <summary>
        /// Appends the keys an event type needs to the caller's list and returns true. For any code
        /// this factory does not build, it adds nothing and returns false. The list is never
        /// cleared, so calling twice for one type adds each key twice, and a null list throws on
        /// the first Add for a handled code.
        /// </summary>
        public bool GetRequiredDataElements(EventType eventType, ref List<string> requiredDataElements)
        {
            switch (eventType.EventTypeCode)
            {
                // Both material-type codes need only MATERIAL, the single key their create methods
                // send.
                case EventTypeCode.RECORD_MATERIAL_TYPE_AGAINST_EQUIPMENT:
                    requiredDataElements.Add("MATERIAL");
                    break;
                case EventTypeCode.RECORD_MATERIAL_TYPE_AGAINST_LOCATION:
                    requiredDataElements.Add("MATERIAL");
                    break;
                // All four attribute codes need the same two keys; adding a key to one create
                // method means adding it to that method's case here too.
                case EventTypeCode.RECORD_ATTRIBUTE_AGAINST_EQUIPMENT:
                    requiredDataElements.Add("ATTRIBUTENAME");
                    requiredDataElements.Add("ATTRIBUTEVALUE");
                    break;
                case EventTypeCode.RECORD_ATTRIBUTE_AGAINST_LOCATION:
                    requiredDataElements.Add("ATTRIBUTENAME");
                    requiredDataElements.Add("ATTRIBUTEVALUE");
                    break;
                case EventTypeCode.RECORD_ATTRIBUTE_AGAINST_PERSON:
                    requiredDataElements.Add("ATTRIBUTENAME");
                    requiredDataElements.Add("ATTRIBUTEVALUE");
                    break;
                case EventTypeCode.RECORD_ATTRIBUTE_SYSTEM_ATTRIBUTE:
                    requiredDataElements.Add("ATTRIBUTENAME");
                    requiredDataElements.Add("ATTRIBUTEVALUE");
                    break;
                // Unknown codes, including the measure ones, leave the list untouched.
                default:
                    return false;
            }

            return true;
        }
        #endregion

    }
}
