/*
 * Turns a BusinessModelEnquiryPacketSet into a serialisable one-slot object array and back again.
 * Slot 0 holds an array with one BusinessModelAsyncEnquiryPacketCommsPacket per entry, each built
 * at the given comms version. CreateBusinessModelAsyncEnquiryPacketSet walks that array in order
 * and passes the same version to each element's own conversion.
 */
using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;


namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [Serializable()]
    public class BusinessModelAsyncEnquiryPacketSetCommsPacket
    {
        public object[] m_data;

        /// <summary>
        /// Leaves m_data null, so CreateBusinessModelAsyncEnquiryPacketSet only works once m_data
        /// has been filled.
        /// </summary>
        public BusinessModelAsyncEnquiryPacketSetCommsPacket()
        {

        }

        public BusinessModelAsyncEnquiryPacketSetCommsPacket(BusinessModelEnquiryPacketSet packetSet, int commsVersion)
        {
            BusinessModelAsyncEnquiryPacketCommsPacket[] packets = new BusinessModelAsyncEnquiryPacketCommsPacket[packetSet.Count];
            // The packets array goes into slot 0 before the loop fills it, so the entries written
            // below are the ones stored in m_data.
            m_data = new object[1];
            m_data[0] = packets;
            for (int index = 0; index < packetSet.Count; index++)
            {
                // Each entry is cast directly, so an entry that is not a
                // BusinessModelEnquiryPacket throws InvalidCastException. An empty set gives a
                // zero-length array.
                packets[index] = new BusinessModelAsyncEnquiryPacketCommsPacket((BusinessModelEnquiryPacket)packetSet[index], commsVersion);
            }
        }

        public BusinessModelEnquiryPacketSet CreateBusinessModelAsyncEnquiryPacketSet(int commsVersion)
        {
            BusinessModelEnquiryPacketSet packetSet = new BusinessModelEnquiryPacketSet();
            BusinessModelAsyncEnquiryPacketCommsPacket[] packets = (BusinessModelAsyncEnquiryPacketCommsPacket[])m_data[0];
            for (int index = 0; index < packets.Length; index++)
            {
                packetSet.Add(packets[index].CreateBusinessModelAsyncEnquiryPacket(commsVersion));
            }
            return packetSet;
        }
    }
}
