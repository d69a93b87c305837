using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// EventTypeCommsPacket
    /// Contains the persistable type for a given event. 
    /// </summary>
    [Serializable]
    public class EventTypeCommsPacket : IComparable
    {
        /// <summary>
        /// Holds CommsPacket Data
        /// </summary>
        public object[] m_data;

        /// <summary>
        /// EventTypeCommsPacket
        /// Constructor
        /// </summary>
        public EventTypeCommsPacket() { }

        /// <summary>
        /// EventTypeCommsPacket
        /// Constructor
        /// </summary>
        /// <param name="eventType">EventType</param>>
        /// <param name="targetCommsVersion">Version of client to recieve</param>
        public EventTypeCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventType eventType, int targetCommsVersion)
        {
            // One slot holding the event type id, which CompareTo and CreateEventType unbox with
            // an exact (int) cast.
            m_data = new object[1];

            m_data[0] = eventType.EventTypeId;
        }

        /// <summary>
        /// CreateEventType
        /// creates main packet EventType from XmlSerialiser version 
        /// of the packet
        /// </summary>
        /// <param name="sourceCommsVersion">Version of client sending packet</param>
        /// <returns>EventType Created from packet data</returns>
        public Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventType CreateEventType(int sourceCommsVersion)
        {
            // The id must have been boxed as an int; a long or short in slot 0 makes this cast
            // throw.
            Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventType eventType =
                new Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventType((int)m_data[0]);
            return eventType;
        }

        /// <summary>
        /// CompareTo
        /// Comparison Function
        /// </summary>
        /// <param name="obj">Packet to compare to</param>
        /// <returns>Comparison value, -1, 0, 1</returns>
        public int CompareTo(object obj)
        {
            // obj must be an EventTypeCommsPacket; any other type gives null from the as-cast and
            // the next read throws NullReferenceException.
            int thisObj = (int)m_data[0];
            EventTypeCommsPacket objectToCompare = obj as EventTypeCommsPacket;
            int compareObj = (int)objectToCompare.m_data[0];
            if (thisObj == compareObj)
            {
                return 0;
            }
            else if (thisObj > compareObj)
            {
                return 1;
            }
            return -1;
        }
    }//class EventTypeCommsPacket
}
