/*
 * Converts a ConnectedClientInformationSet into a one-slot object array and back again. Slot 0
 * holds one ConnectedClientInformationCommsPacket per entry, and every entry uses the same
 * version-dependent layout. CreateInformationSetObject reads them in order and rebuilds each entry
 * at the source version.
 */
using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [Serializable()]
    public class ConnectedClientInformationSetCommsPacket
    {
        public object[] m_data;

        public ConnectedClientInformationSetCommsPacket()
        {

        }

        public ConnectedClientInformationSetCommsPacket(ConnectedClientInformationSet connectedClientInformationset, int targetCommsVersion)
        {
            // Every element is built with the same targetCommsVersion, so all of them have the
            // same slot count. The reader must pass a matching version.
            ConnectedClientInformationCommsPacket[] subscribedItems = new ConnectedClientInformationCommsPacket[connectedClientInformationset.Count];
            m_data = new object[1];
            m_data[0] = subscribedItems;
            for (int index = 0; index < connectedClientInformationset.Count; index++)
            {
                // The as cast gives null for an entry of another type, and the element constructor
                // then throws when it reads ClientId.
                subscribedItems[index] = new ConnectedClientInformationCommsPacket(connectedClientInformationset[index] as ConnectedClientInformation, targetCommsVersion);
            }
        }

        public ConnectedClientInformationSet CreateInformationSetObject(int sourceCommsVersion)
        {
            ConnectedClientInformationSet returnSet = new ConnectedClientInformationSet();
            
            //get ConnectedClientInformationCommsPacket list from DATA array
            ConnectedClientInformationCommsPacket[] subscribedItems = (ConnectedClientInformationCommsPacket[])m_data[0];

            //for each ConnectedClientInformationCommsPacket
            foreach (ConnectedClientInformationCommsPacket subscribedItem in subscribedItems)
            {
                //convert to legacy object and add to return set
                returnSet.Add(subscribedItem.CreateInformationObject(sourceCommsVersion));
            }

            // An empty stored array gives an empty set. After the parameterless constructor m_data
            // is null, and the cast above throws.
            return returnSet;
        }
    }
    
}
