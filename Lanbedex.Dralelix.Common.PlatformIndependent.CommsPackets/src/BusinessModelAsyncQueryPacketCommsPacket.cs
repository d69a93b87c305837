/*
 * Converts a BusinessModelAsyncQueryPacket to and from a two-slot object array for transport. The
 * constructor stores the raw bytes and a wrapped client request id, and
 * CreateBusinessModelAsyncQueryPacket unpacks them using the same comms version.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [System.Serializable]
    public class BusinessModelAsyncQueryPacketCommsPacket
    {
        /// <summary>
        /// Slot positions in m_data. Both peers must number the slots the same way, so reordering
        /// these values breaks reading arrays written by the other side.
        /// </summary>
        private enum Item
        {
            Bytes = 0,
            ClientRequestId = 1
        }

        public object[] m_data;

        public BusinessModelAsyncQueryPacketCommsPacket(BusinessModelAsyncQueryPacket packet, int commsVersion)
        {
            m_data = new object[2];

            m_data[(int) Item.Bytes] = packet.Bytes;
            m_data[(int) Item.ClientRequestId] = new ClientRequestIdCommsPacket(packet.ClientRequestId, commsVersion);
        }

        public BusinessModelAsyncQueryPacketCommsPacket()
        {

        }

        public BusinessModelAsyncQueryPacket CreateBusinessModelAsyncQueryPacket(int commsVersion)
        {
            var packet = new BusinessModelAsyncQueryPacket();

            packet.ClientRequestId = ((ClientRequestIdCommsPacket) m_data[(int) Item.ClientRequestId]).CreateClientRequestId(commsVersion);
            packet.Bytes = (byte[])m_data[(int)Item.Bytes];

            return packet;

        }
    }
}
