using System;
using System.Xml.Serialization;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// This class contains the underlying data used to communicate 
    /// NotificationPacketSet obects between systems.
    /// 
    /// This class will be expanded in the future to include any other 
    /// data that may be needed to support differing versions of packets 
    /// being sent to differing targets (who support differing versions)
    /// 
    /// For these reaosns, this class ,and any other classes in this directory,
    /// are still very 'primitive', as far as software design goes, and there is no use of 
    /// polymorphism, etc. 
    /// 
    /// Creating new versions and supporting new functionality is still in its
    /// infancy, and well need to evolve with the needed new requirements as 
    /// more comms versions and packet changes and introduced.
    /// 
    /// Currently, there are no uses of the new commsVersion parameter passed in to the
    /// conversion methods;  in the future, there will be
    /// </summary>
    [Serializable()]
    public class NotificationPacketSetCommsPacket
    {
        /// <summary>
        /// Always holds exactly one slot: an array of NotificationPacketCommsPacket, one per
        /// packet, in set order.
        /// </summary>
        public object[] m_data;
        public NotificationPacketSetCommsPacket()
        {
        }
        public NotificationPacketSetCommsPacket(NotificationPacketSet packetSet, int targetCommsVersion)
        {
            NotificationPacketCommsPacket[] packets = new NotificationPacketCommsPacket[packetSet.Count];
            m_data = new Object[1];
            // The packets array is stored before it is filled. It is the same reference, so the
            // loop's entries end up in m_data[0].
            m_data[0] = packets;

            for (int i = 0; i < packetSet.Count; i++)
            {
                // An element that is not a NotificationPacket becomes null through "as", and the
                // constructor then fails when it reads the packet's first member.
                packets[i] = new NotificationPacketCommsPacket(packetSet[i] as NotificationPacket, targetCommsVersion);
            }
        }

        public NotificationPacketSet CreatePacketSetObject(int sourceCommsVersion)
        {
            NotificationPacketSet packetSet = new NotificationPacketSet();
            // Packets are added back in the order they were sent, so the rebuilt set keeps the
            // sender's order.
            NotificationPacketCommsPacket[] packets = (NotificationPacketCommsPacket[])m_data[0];
            foreach (NotificationPacketCommsPacket packet in packets)
            {
                packetSet.Add(packet.CreateNotificationPacketObject(sourceCommsVersion));
            }

            return packetSet;
        }
    }
}
