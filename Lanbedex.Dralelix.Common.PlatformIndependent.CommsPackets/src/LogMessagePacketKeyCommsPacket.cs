/*
 * Converts a LogMessagePacketKey to a three-slot array holding the message id, the creation time
 * string and a nested client id packet. The key is rebuilt by reading the slots back with the
 * source version.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [Serializable]
    public class LogMessagePacketKeyCommsPacket
    {
        /// <summary>
        /// Slot positions in m_data, shared by the constructor and the factory.
        /// </summary>
        private enum Item
        {
            MessageId = 0,
            CreateTimeString = 1,
            ClientId = 2
        }

        public object[] m_data;

        public LogMessagePacketKeyCommsPacket()
        {
        }

        public LogMessagePacketKeyCommsPacket(LogMessagePacketKey obj, int targetCommsVersion)
        {
            m_data = new object[3];

            m_data[(int) Item.MessageId] = obj.MessageId;
            m_data[(int) Item.CreateTimeString] = obj.CreateTimeString;
            m_data[(int) Item.ClientId] = new ClientIdCommsPacket(obj.ClientId, targetCommsVersion);
        }

        public LogMessagePacketKey CreateLogMessagePacketKey(int sourceCommsVersion)
        {
            var packet = new LogMessagePacketKey();

            packet.ClientId = ((ClientIdCommsPacket) m_data[(int) Item.ClientId]).CreateClientId(sourceCommsVersion);
            packet.CreateTimeString = (string) m_data[(int) Item.CreateTimeString];
            // Unboxing needs the slot to hold exactly a boxed long. A boxed int, for example,
            // throws InvalidCastException.
            packet.MessageId = (long)m_data[(int) Item.MessageId];

            return packet;
        }
    }
}
