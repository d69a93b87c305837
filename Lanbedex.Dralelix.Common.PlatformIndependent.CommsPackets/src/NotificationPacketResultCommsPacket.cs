using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// This class contains the underlying data used to communicate 
    /// NotificationPacketResult obects between systems.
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
    public class NotificationPacketResultCommsPacket
    {
        /// <summary>
        /// Serializable Version!
        /// </summary>
        public object[] m_data;        // Identifier, FailedNotifications

        /// <summary>
        /// A public parameterless constructor is needed so serializers can create the object before
        /// filling m_data.
        /// </summary>
        public NotificationPacketResultCommsPacket() { /* Required for serialization */ }

        public NotificationPacketResultCommsPacket(NotificationPacketResult result, int targetCommsVersion)
        {
            // Slot 0 is the Identifier key and slot 1 is the array of failed keys. The reading
            // side casts each slot by this position.
            m_data = new Object[2];
            m_data[0] = new NotificationPacketKeyCommsPacket(result.Identifier, targetCommsVersion);
            // The array is sized to the failed count and is always stored, even when empty, so the
            // cast of slot 1 on the reading side never sees null.
            NotificationPacketKeyCommsPacket[] objKeys = new NotificationPacketKeyCommsPacket[result.FailedNotifications.Count];
            m_data[1] = objKeys;
            for (int i = 0; i < result.FailedNotifications.Count; i++)
            {
                objKeys[i] = new NotificationPacketKeyCommsPacket(result.FailedNotifications[i], targetCommsVersion);
            }
        }

        public NotificationPacketResult CreateNotificationResultObject(int sourceCommsVersion)
        {
            List<NotificationPacketKey> failedNotifications = new List<NotificationPacketKey>();
            // Failed keys are rebuilt in the order they were sent.
            NotificationPacketKeyCommsPacket[] keys = (NotificationPacketKeyCommsPacket[])m_data[1];
            for (int i = 0; i < keys.Length; i++)
            {
                failedNotifications.Add(keys[i].CreateKeyObject(sourceCommsVersion));
            }

            // The Identifier is rebuilt from slot 0 only after the failed keys, and both go into
            // the result's constructor.
            return new NotificationPacketResult(((NotificationPacketKeyCommsPacket)m_data[0]).CreateKeyObject(sourceCommsVersion), failedNotifications);
        }
    }
}
