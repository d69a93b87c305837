/*
 * Converts an event packet key into a five-slot object array for sending and rebuilds the key from
 * it. The client id travels as a nested ClientIdCommsPacket, and both methods must agree on the
 * slot order.
 */
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [Serializable]
    public class EventPacketKeyCommsPacket
    {
        /// <summary>
        /// Holds CommsPacket Data
        /// </summary>
        public object[] m_data;

        /// <summary>
        /// EventPacketKeyCommsPacket
        /// Constructor
        /// </summary>
        public EventPacketKeyCommsPacket() { }

        /// <summary>
        /// EventPacketKeyCommsPacket
        /// Constructor
        /// </summary>
        /// <param name="eventPacketKey">EventPacketKey</param>
        /// <param name="targetCommsVersion">Version of client to recieve</param>
        public EventPacketKeyCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventPacketKey eventPacketKey,
            int targetCommsVersion)
        {
            // Slots are positional: 0 is the time, 1 the sequence id, 2 the event key, 3 the
            // create-time string and 4 the client id. CreateEventPacketKey reads the same indexes.
            m_data = new object[5];

            // The time goes out as UTC and is turned back to local time on rebuild, so the instant
            // carried does not depend on either side's time zone.
            m_data[0] = eventPacketKey.EventTime.ToUniversalTime();
            m_data[1] = eventPacketKey.EventSequenceId;
            m_data[2] = eventPacketKey.EventKey;
            m_data[3] = eventPacketKey.CreateTimeString;
            m_data[4] = new ClientIdCommsPacket(eventPacketKey.ClientId, targetCommsVersion);
        }

        /// <summary>
        /// CreateEventPacketKey
        /// Create main pkt EventPacketKey from packet
        /// </summary>
        /// <param name="sourceCommsVersion">Version of client sending packet</param>
        /// <returns>EventPacketKey</returns>
        public Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventPacketKey 
            CreateEventPacketKey(int sourceCommsVersion)
        {
            // These casts unbox, so each slot must hold exactly the type cast to (long for slots 1
            // and 2). A change to a property's type must be made on both sides.
            Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventPacketKey eventPacketKey =
                new Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventPacketKey(((DateTime)m_data[0]).ToLocalTime(),
                (long)m_data[1],
                ((ClientIdCommsPacket)m_data[4]).CreateClientId(sourceCommsVersion));
            eventPacketKey.EventKey = (long)m_data[2];
            eventPacketKey.CreateTimeString = (string)m_data[3];
            return eventPacketKey;
        }
    }//class EventPacketKeyCommsPacket
}
