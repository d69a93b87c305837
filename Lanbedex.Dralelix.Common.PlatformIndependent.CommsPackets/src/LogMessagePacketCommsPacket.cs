/*
 * Wraps a LogMessagePacket for transport as a three-slot array. Its parameters, shift id and
 * message key are each nested comms packets built for the target version. CreateLogMessagePacket
 * casts each slot back to its wrapper and asks it to rebuild the value for the source version.
 * Both sides must therefore agree on the slot layout and the wrapper types.
 */
using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [Serializable]
    public class LogMessagePacketCommsPacket
    {
        private enum Item
        {
            Parameters = 0,
            ShiftId = 1,
            MesssageKey = 2
        }

        public object[] m_data;

        public LogMessagePacketCommsPacket()
        {
        }

        public LogMessagePacketCommsPacket(LogMessagePacket logMessagePacket, int targetCommsVersion)
        {
            m_data = new object[3];

            m_data[(int)Item.Parameters] = new LogMessageParametersCommsPacket(logMessagePacket.Parameters,
                targetCommsVersion);
            m_data[(int)Item.ShiftId] = new ShiftIdCommsPacket(logMessagePacket.ShiftId, targetCommsVersion);
            m_data[(int)Item.MesssageKey] = new LogMessagePacketKeyCommsPacket(logMessagePacket.MessageKey,
                targetCommsVersion);
        }

        public LogMessagePacket CreateLogMessagePacket(int sourceCommsVersion)
        {
            var packet = new LogMessagePacket();

            // These are direct casts, so a slot holding any other type throws
            // InvalidCastException. A null m_data throws before any field is set.
            packet.MessageKey = ((LogMessagePacketKeyCommsPacket)m_data[(int)Item.MesssageKey]).CreateLogMessagePacketKey(sourceCommsVersion);
            packet.Parameters = ((LogMessageParametersCommsPacket)m_data[(int)Item.Parameters]).CreateLogMessageParameters(sourceCommsVersion);
            packet.ShiftId = ((ShiftIdCommsPacket)m_data[(int)Item.ShiftId]).CreateShiftId(sourceCommsVersion);

            return packet;
        }
    }
}
