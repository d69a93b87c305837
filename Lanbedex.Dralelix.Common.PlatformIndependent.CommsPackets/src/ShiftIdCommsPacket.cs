/*
 * Stores a ShiftId's name in a one-slot array and rebuilds a ShiftId from that name. The comms
 * version arguments do not change the layout.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [Serializable]
    public class ShiftIdCommsPacket
    {
        private enum Item
        {
            Name = 0
        }

        public object[] m_data;

        public ShiftIdCommsPacket()
        {
            
        }

        public ShiftIdCommsPacket(ShiftId shiftId, int targetCommsVersion)
        {
            m_data = new object[1];

            m_data[(int)Item.Name] = shiftId.Name;
        }

        public ShiftId CreateShiftId(int sourceCommsVersion)
        {
            // The slot must hold a string or null. Any other type throws InvalidCastException.
            var packet = new ShiftId((string)m_data[(int) Item.Name]);

            return packet;
        }
    }
}
