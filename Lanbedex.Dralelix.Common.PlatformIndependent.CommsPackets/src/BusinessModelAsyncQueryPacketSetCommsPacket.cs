/*
 * Turns a BusinessModelAsyncQueryPacketSet into a serialisable one-slot object array and back
 * again. Slot 0 holds an array with one BusinessModelAsyncQueryPacketCommsPacket per entry, each
 * built at the given comms version. CreateBusinessModelAsyncQueryPacketSet reads that array in
 * order and passes the same version to each element's own conversion.
 */
using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [Serializable()]
    public class BusinessModelAsyncQueryPacketSetCommsPacket
    {
        public object[] m_data;

        /// <summary>
        /// Leaves m_data null, so CreateBusinessModelAsyncQueryPacketSet only works once m_data has
        /// been filled.
        /// </summary>
        public BusinessModelAsyncQueryPacketSetCommsPacket()
        {

        }

        public BusinessModelAsyncQueryPacketSetCommsPacket(BusinessModelAsyncQueryPacketSet packetSet, int commsVersion)
        {
            BusinessModelAsyncQueryPacketCommsPacket[] packets = new BusinessModelAsyncQueryPacketCommsPacket[packetSet.Count];
            // Slot 0 gets the array before it is filled, and the loop below writes into the same
            // array instance.
            m_data = new object[1];
            m_data[0] = packets;
            for (int index = 0; index < packetSet.Count; index++)
            {
                // A set entry of any other type throws InvalidCastException. Zero entries give an
                // empty array, which converts back to an empty set.
                packets[index] = new BusinessModelAsyncQueryPacketCommsPacket((BusinessModelAsyncQueryPacket)packetSet[index], commsVersion);
            }
        }

        public BusinessModelAsyncQueryPacketSet CreateBusinessModelAsyncQueryPacketSet(int commsVersion)
        {
            BusinessModelAsyncQueryPacketSet packetSet = new BusinessModelAsyncQueryPacketSet();
            BusinessModelAsyncQueryPacketCommsPacket[] packets = (BusinessModelAsyncQueryPacketCommsPacket[])m_data[0];
            for (int index = 0; index < packets.Length; index++)
            {
                packetSet.Add(packets[index].CreateBusinessModelAsyncQueryPacket(commsVersion));
            }
            
            return packetSet;
        }
    }
    
}
