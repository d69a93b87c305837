using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// This class contains the underlying data used to communicate 
    /// NotificationPacket obects between systems.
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
    public class NotificationPacketCommsPacket
    {
        /// <summary>
        /// Serializable Version!
        /// </summary>
        public object[] m_data; //SubmittingClientId, PacketNotificationType, RaisedDateTime, ExpirationDateTime, 
        //TargetEquipment, TargetAppplicationType, Dictionary <string, object> dataElements, NotificationKeyCommsPacket Key,
        //NotificationId

        private const int INDEX_SUBMITTINGCLIENTID = 0;
        /// <summary>
        /// These positions are the wire layout and are shared with the peers. Moving or reusing an
        /// index breaks exchange with a peer that still uses the current layout. Slot 9 holds
        /// Key.SequenceId.
        /// </summary>
        private const int INDEX_NOTIFICATIONTYPE = 1;
        private const int INDEX_RAISEDDATETIME = 2;
        private const int INDEX_EXPIRATIONDATETIME = 3;
        private const int INDEX_TARGETEQUIPMENT = 4;
        private const int INDEX_APPLICATIONTYPE = 5;
        private const int INDEX_OBJECTDATAKEYS = 6;
        private const int INDEX_OBJECTDATAVALUES = 7;
        private const int INDEX_NOTIFICATIONKEY = 8;
        private const int INDEX_SEQUENCEID = 9;

        public NotificationPacketCommsPacket() { /* Required for serialization */ }

        public NotificationPacketCommsPacket(NotificationPacket notificationPacket, int targetCommsVersion) {
            // Ten slots, one for each of indices 0 to 9.
            m_data = new Object[10];
            m_data[INDEX_SUBMITTINGCLIENTID] = new ClientIdCommsPacket(notificationPacket.SubmittingClientId, targetCommsVersion);
            m_data[INDEX_NOTIFICATIONTYPE] = notificationPacket.PacketNotificationType.ToString();
            // Both dates are sent as UTC and turned back into local time on receipt, so sender and
            // receiver in different time zones agree on the same instant. For example, 10:00 local
            // at UTC+2 goes out as 08:00 UTC.
            m_data[INDEX_RAISEDDATETIME] = notificationPacket.RaisedDateTime.ToUniversalTime();
            m_data[INDEX_EXPIRATIONDATETIME] = notificationPacket.ExpirationDateTime.ToUniversalTime();
            m_data[INDEX_TARGETEQUIPMENT] = notificationPacket.TargetEquipment;
            m_data[INDEX_APPLICATIONTYPE] = notificationPacket.TargetAppplicationType;
            // The data elements are split into two parallel arrays. This relies on Keys and Values
            // enumerating in the same order, so that index i of each array belongs to the same
            // entry.
            string[] keys = new string[notificationPacket.AdditionalDataElements.Keys.Count];
            m_data[INDEX_OBJECTDATAKEYS] = keys;
            notificationPacket.AdditionalDataElements.Keys.CopyTo(keys, 0);
            object[] values = new object[notificationPacket.AdditionalDataElements.Count];
            m_data[INDEX_OBJECTDATAVALUES] = values;
            notificationPacket.AdditionalDataElements.Values.CopyTo(values, 0);
            m_data[INDEX_NOTIFICATIONKEY] = new NotificationPacketKeyCommsPacket(notificationPacket.Key, targetCommsVersion);
            // The sequence id is sent in its own slot as well as inside the key, because the
            // reader passes it to the NotificationPacket constructor. The reader unboxes it with a
            // (long) cast, so it must arrive as a boxed long.
            m_data[INDEX_SEQUENCEID] = notificationPacket.Key.SequenceId;
        }

        public NotificationPacket CreateNotificationPacketObject(int sourceCommsVersion) 
        {
            // The type name is turned back into the enum by ConvertStringToNotificationType. Both
            // dates come back as local time.
            NotificationPacket packet = new NotificationPacket(
                NotificationPacket.ConvertStringToNotificationType((string)m_data[INDEX_NOTIFICATIONTYPE])
                , ((ClientIdCommsPacket)m_data[INDEX_SUBMITTINGCLIENTID]).CreateClientId(sourceCommsVersion)
                , ((DateTime)m_data[INDEX_RAISEDDATETIME]).ToLocalTime()
                , (string)m_data[INDEX_TARGETEQUIPMENT]
                , (string)m_data[INDEX_APPLICATIONTYPE]
                , (long)m_data[INDEX_SEQUENCEID]
                , ((DateTime)m_data[INDEX_EXPIRATIONDATETIME]).ToLocalTime());
            // Key is rebuilt from slot 8 and assigned after construction, replacing any key the
            // constructor set.
            packet.Key = ((NotificationPacketKeyCommsPacket)m_data[INDEX_NOTIFICATIONKEY]).CreateKeyObject(sourceCommsVersion);
            string[] keys = (string[])m_data[INDEX_OBJECTDATAKEYS];
            object[] values = (object[])m_data[INDEX_OBJECTDATAVALUES];
            // Each values[i] is paired with keys[i]. The values array must be at least as long as
            // the keys array, otherwise indexing it throws.
            for (int i = 0; i < keys.Length; i++) {
                packet.AdditionalDataElements.Add(keys[i], values[i]);
            }

            return packet;
        }
    }
}
