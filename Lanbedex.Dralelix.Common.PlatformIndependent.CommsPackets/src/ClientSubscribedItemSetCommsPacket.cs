/*
 * Converts a ClientSubscribedItemSet into a one-slot object array and back again. Slot 0 holds one
 * ClientSubscribedItemCommsPacket per item, built at the target version.
 * CreateClientSubscribedItemSet reads that array in order and rebuilds each item at the source
 * version.
 */
using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [Serializable()]
    public class ClientSubscribedItemSetCommsPacket
    {
        public object[] m_data;

        public ClientSubscribedItemSetCommsPacket()
        {

        }

        public ClientSubscribedItemSetCommsPacket(ClientSubscribedItemSet clientSubscribedSet, int targetCommsVersion)
        {
            // The array length is fixed from Count, so an empty set stores a zero-length array
            // rather than null.
            ClientSubscribedItemCommsPacket[] subscribedItems = new ClientSubscribedItemCommsPacket[clientSubscribedSet.Count];
            m_data = new object[1];
            m_data[0] = subscribedItems;
            for (int index = 0; index < clientSubscribedSet.Count; index++)
            {
                // The direct cast throws InvalidCastException for an item that is not a
                // ClientSubscribedItem.
                subscribedItems[index] = new ClientSubscribedItemCommsPacket((ClientSubscribedItem)clientSubscribedSet[index], targetCommsVersion);
            }
        }

        public ClientSubscribedItemSet CreateClientSubscribedItemSet(int sourceCommsVersion)
        {
            ClientSubscribedItemSet clientSubscribedSet = new ClientSubscribedItemSet();
            // Slot 0 must hold this exact array type. If m_data is null, as it is after the
            // parameterless constructor, this line throws.
            ClientSubscribedItemCommsPacket[] subscribedItems = (ClientSubscribedItemCommsPacket[])m_data[0];
            foreach (ClientSubscribedItemCommsPacket clientSubscribedItemPacket in subscribedItems)
            {
                clientSubscribedSet.Add(clientSubscribedItemPacket.CreateClientSubscribedItem(sourceCommsVersion));
            }
            
            return clientSubscribedSet;
        }
    }
}
