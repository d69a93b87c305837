/*
 * Flattens a NotificationPacketKey into five slots, nesting the client id in its own packet, and
 * rebuilds the key with CreateKeyObject. The notification time travels in UTC and is turned back
 * into local time on read, so peers in different time zones agree on the instant.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [Serializable]
    public class NotificationPacketKeyCommsPacket
    {
        private enum Item
        {
            Key = 0,
            ClientId = 1,
            CreateTimeString = 2,
            NotificationTime = 3,
            SequenceId = 4
        }

        public object[] m_data;

        public NotificationPacketKeyCommsPacket()
        {
        }

        public NotificationPacketKeyCommsPacket(NotificationPacketKey notificationKey, int targetCommsVersion)
        {
            m_data = new object[5];

            m_data[(int) Item.Key] = notificationKey.Key;
            m_data[(int) Item.ClientId] = new ClientIdCommsPacket(notificationKey.ClientId, targetCommsVersion);
            m_data[(int) Item.CreateTimeString] = notificationKey.CreateTimeString;
            // ToUniversalTime treats a time whose Kind is Unspecified as local, so such a value is
            // shifted by the sender's offset.
            m_data[(int)Item.NotificationTime] = notificationKey.NotificationTime.ToUniversalTime();
            m_data[(int) Item.SequenceId] = notificationKey.SequenceId;
        }

        public NotificationPacketKey CreateKeyObject(int sourceCommsVersion)
        {
            var key = new NotificationPacketKey();

            key.ClientId = ((ClientIdCommsPacket) m_data[(int) Item.ClientId]).CreateClientId(sourceCommsVersion);
            key.CreateTimeString = (string) m_data[(int) Item.CreateTimeString];
            key.Key = (long) m_data[(int)Item.Key];
            // Converts the time to the receiver's local zone, and the result's Kind is Local.
            key.NotificationTime = ((DateTime) m_data[(int) Item.NotificationTime]).ToLocalTime();
            key.SequenceId = (long)m_data[(int) Item.SequenceId];

            return key;
        }
    }
}
