/*
 * Carries an EventPacket as an eleven-slot object array addressed by named index constants. Client
 * id, event type, key, position reading and each data element become nested comms packets built at
 * the same target version. Tokens, reference data version, source, deleted flag and edit timestamp
 * are stored as they are. CreateEventPacket reverses the mapping, calling each nested packet's
 * Create method with the source version. A null data element array stays null, which keeps it
 * distinct from an empty array.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [Serializable()]
    public class EventPacketCommsPacket
    {
        #region Index indicators
        /// <summary>
        /// The writer and the reader both use these constants, so changing one value moves that
        /// field for both sides and changes the layout seen by any other party.
        /// </summary>
        private const int  INDEX_CLIENTID = 0;
        private const int  INDEX_PRIMARYTOKEN = 1;
        private const int  INDEX_PRIMARYTOKENREFERENCEGROUP = 2;
        private const int  INDEX_REFERENCEDATAVERSION = 3;
        private const int  INDEX_EVENTTYPE = 4;
        private const int  INDEX_EVENTSOURCE = 5;
        private const int  INDEX_KEY = 6;
        private const int  INDEX_HASBEENDELETED = 7;
        private const int  INDEX_POSITIONREADING = 8;
        private const int  INDEX_DATAELEMENTS = 9;
		private const int INDEX_EDITTIMESTAMP = 10;
        #endregion 
        
       
        public object[] m_data;

        public EventPacketCommsPacket()
        {

        }

        #region Generation from legacy classes

        public EventPacketCommsPacket(EventPacket eventPacket, int targetCommsVersion)
        {
            // The length must be one more than the highest index, INDEX_EDITTIMESTAMP at 10.
            m_data = new object[11];
            m_data[INDEX_CLIENTID] = new ClientIdCommsPacket(eventPacket.ClientId, targetCommsVersion);
            m_data[INDEX_PRIMARYTOKEN] = eventPacket.PrimaryToken;
            m_data[INDEX_PRIMARYTOKENREFERENCEGROUP] = eventPacket.PrimaryTokenReferenceGroup;
            m_data[INDEX_REFERENCEDATAVERSION] = eventPacket.ReferenceDataVersion;
            m_data[INDEX_EVENTTYPE] = new EventTypeCommsPacket(eventPacket.EventType, targetCommsVersion);
            m_data[INDEX_EVENTSOURCE] = eventPacket.EventSource;
            m_data[INDEX_KEY] = new EventPacketKeyCommsPacket(eventPacket.Key, targetCommsVersion);
            m_data[INDEX_HASBEENDELETED] = eventPacket.HasBeenDeleted;
            m_data[INDEX_POSITIONREADING] = new PositionReadingCommsPacket(eventPacket.PositionReading, targetCommsVersion);
			// The edit timestamp is written before the data elements even though its index is
			// higher. The fixed indexes make the assignment order irrelevant.
			m_data[INDEX_EDITTIMESTAMP] = eventPacket.EditTimestamp;

            // A null DataElement stays null on the wire, while a zero-length array becomes a
            // zero-length DataElementCommsPacket array. CreateEventPacket keeps that difference.
            if (eventPacket.DataElement == null)
            {
                m_data[INDEX_DATAELEMENTS] = null;
            }
            else
            {
                DataElementCommsPacket[] dataElements = new DataElementCommsPacket[eventPacket.DataElement.Length];
                m_data[INDEX_DATAELEMENTS] = dataElements;
                for (int index = 0; index < eventPacket.DataElement.Length; index++)
                {
                    dataElements[index] = new DataElementCommsPacket(eventPacket.DataElement[index], targetCommsVersion);
                }
            }
        }

        #endregion


        ///    
        /// Convert to business object for use with the host/client plumbing
        ///    
        public EventPacket CreateEventPacket(int sourceCommsVersion)
        {
            // These as casts give null when a slot holds another type, and the Create calls
            // further down then throw NullReferenceException.
            ClientIdCommsPacket clientIdCommsPacket = m_data[INDEX_CLIENTID] as ClientIdCommsPacket;
            EventTypeCommsPacket eventTypeCommsPacket = m_data[INDEX_EVENTTYPE] as EventTypeCommsPacket;
            EventPacketKeyCommsPacket eventPacketKeyCommsPacket = m_data[INDEX_KEY] as EventPacketKeyCommsPacket;
            PositionReadingCommsPacket positionReadingCommsPacket = m_data[INDEX_POSITIONREADING] as PositionReadingCommsPacket;



            //initialize
            EventPacket returnEventPacket = new EventPacket();
            // String casts let null through. The long casts further down unbox, so they throw on
            // null or on any other boxed numeric type.
            returnEventPacket.EventSource = (string) m_data[INDEX_EVENTSOURCE];
            returnEventPacket.EventType = eventTypeCommsPacket.CreateEventType(sourceCommsVersion);
            returnEventPacket.HasBeenDeleted = (bool) m_data[INDEX_HASBEENDELETED];
			returnEventPacket.Key = eventPacketKeyCommsPacket.CreateEventPacketKey(sourceCommsVersion);
            returnEventPacket.PositionReading = positionReadingCommsPacket.CreatePositionReading(sourceCommsVersion);
            returnEventPacket.PrimaryToken = (string) m_data[INDEX_PRIMARYTOKEN];
            returnEventPacket.PrimaryTokenReferenceGroup = (string) m_data[INDEX_PRIMARYTOKENREFERENCEGROUP];
            // Slot 3 must hold a boxed long.
            returnEventPacket.ReferenceDataVersion = (long) m_data[INDEX_REFERENCEDATAVERSION];
            returnEventPacket.ClientId = clientIdCommsPacket.CreateClientId(sourceCommsVersion);
            // A null slot means the original had no data elements. Otherwise the array is rebuilt
            // element by element at the same length and in the same order.
            if (m_data[INDEX_DATAELEMENTS] == null)
            {
                returnEventPacket.DataElement = null;
            }
            else
            {
                DataElementCommsPacket[] dataElementCommsPackets = (DataElementCommsPacket[])m_data[INDEX_DATAELEMENTS];
                returnEventPacket.DataElement = new DataElement[dataElementCommsPackets.Length];
                for (int index=0;index<dataElementCommsPackets.Length;index++)
                {
                    returnEventPacket.DataElement[index] = dataElementCommsPackets[index].CreateDataElement(sourceCommsVersion);
                }
            }
			// Slot 10 must hold a boxed long. A packet that lacks it throws here, after every
			// other field has been set.
			returnEventPacket.EditTimestamp = (long)m_data[INDEX_EDITTIMESTAMP];


            return returnEventPacket;
        }
    }
    
}
