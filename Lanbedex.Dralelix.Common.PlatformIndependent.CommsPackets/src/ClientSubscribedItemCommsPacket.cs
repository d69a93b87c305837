/*
 * Flattens a ClientSubscribedItem into a six-slot object array and rebuilds it. Event category,
 * client request id and event type are wrapped in their own comms packets, built for the target
 * version. The tokens and active flag are stored directly. CreateClientSubscribedItem unwraps each
 * slot using the source version and passes the values to the item's constructor.
 */
using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [Serializable]
    public class ClientSubscribedItemCommsPacket
    {
        /// <summary>
        /// Slot positions in m_data, shared by the constructor and CreateClientSubscribedItem.
        /// Changing a value moves where that field is read and written.
        /// </summary>
        private enum Item
        {
            EventCategory = 0,
            PrimaryToken = 1,
            PrimaryTokenReferenceGroup = 2,
            IsActive = 3,
            ClientRequestId = 4,
            EventType = 5
        }

        public object[] m_data;

        /// <summary>
        /// Leaves m_data null. The array must be populated before CreateClientSubscribedItem is
        /// called, or indexing it throws.
        /// </summary>
        public ClientSubscribedItemCommsPacket()
        {
        }

        public ClientSubscribedItemCommsPacket(ClientSubscribedItem clientSubscribedItem, int targetCommsVersion)
        {
            m_data = new object[6];

            m_data[(int) Item.EventCategory] = new EventCategoryCommsPacket(clientSubscribedItem.EventCategory,
                targetCommsVersion);
            m_data[(int) Item.PrimaryToken] = clientSubscribedItem.PrimaryToken;
            m_data[(int) Item.PrimaryTokenReferenceGroup] = clientSubscribedItem.PrimaryTokenReferenceGroup;
            m_data[(int) Item.IsActive] = clientSubscribedItem.IsActive;
            m_data[(int) Item.ClientRequestId] = new ClientRequestIdCommsPacket(clientSubscribedItem.ClientRequestId,
                targetCommsVersion);
            m_data[(int) Item.EventType] = new EventTypeCommsPacket(clientSubscribedItem.EventType,
                targetCommsVersion);
        }

        public ClientSubscribedItem CreateClientSubscribedItem(int sourceCommsVersion)
        {
            // These as casts yield null when a slot holds another type. That surfaces as a
            // NullReferenceException when the packet is used below.
            var clientRequestIdPacket = m_data[(int) Item.ClientRequestId] as ClientRequestIdCommsPacket;
            var eventTypeCommsPacket = m_data[(int) Item.EventType] as EventTypeCommsPacket;
            var eventCategoryCommsPacket = m_data[(int) Item.EventCategory] as EventCategoryCommsPacket;

            // The client id and the subscription type key both come from the request id packet.
            // The tokens are unboxed as strings, the active flag as a bool.
            var item = new ClientSubscribedItem(clientRequestIdPacket.CreateClientRequestId(sourceCommsVersion).ClientId,
                eventCategoryCommsPacket.CreateEventCategory(sourceCommsVersion),
                eventTypeCommsPacket.CreateEventType(sourceCommsVersion),
                (string) m_data[(int) Item.PrimaryToken], (string) m_data[(int) Item.PrimaryTokenReferenceGroup],
                (bool) m_data[(int) Item.IsActive], clientRequestIdPacket.GetSubscriptionTypeKey(sourceCommsVersion).ToString());

            // The constructor takes only the client id from the request id, so the complete
            // request id is recreated and assigned separately.
            item.ClientRequestId = clientRequestIdPacket.CreateClientRequestId(sourceCommsVersion);

            return item;
        }
    }
}
