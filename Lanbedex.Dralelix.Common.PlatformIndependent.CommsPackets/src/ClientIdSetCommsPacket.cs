using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// ClientIdSetCommsPacket
    /// Contains a set of ClientIds representing devices to which 
    /// tnformation can be sent. 
    /// </summary>
    [Serializable]
    public class ClientIdSetCommsPacket
    {
        /// <summary>
        /// Holds CommsPacket Data
        /// </summary> 
        public object[] m_data;

        /// <summary>
        /// ClientIdSetCommsPacket
        /// Constructor
        /// </summary>
        public ClientIdSetCommsPacket() { }

        /// <summary>
        /// ClientIdSetCommsPacket
        /// Constructor
        /// </summary>
        /// <param name="clientIdSet">ClientIdSet to copy</param>
        /// <param name="targetCommsVersion">Version of client to recieve</param>
        public ClientIdSetCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ClientIdSet clientIdSet,
            int targetCommsVersion)
        {
            // An empty set sends a zero-length array; the array is stored first and filled in
            // place.
            ClientIdCommsPacket[] ci = new ClientIdCommsPacket[clientIdSet.Count];
            m_data = new object[1];
            m_data[0] = ci;
            for (int i = 0; i < clientIdSet.Count; i++)
            {
                // Each element is cast to ClientId; another type in the set throws
                // InvalidCastException.
                ci[i] = new ClientIdCommsPacket(
                    (Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ClientId)clientIdSet[i],
                    targetCommsVersion);
            }
        }

        /// <summary>
        /// CreateClientIdSet
        /// creates main packet ClientIdSet from XmlSerialiser version 
        /// of the packet
        /// </summary>
        /// <param name="sourceCommsVersion">Version of client sending packet</param>
        /// <returns>ClientIdSet Created from packet data</returns>
        public Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ClientIdSet CreateClientIdSet(int sourceCommsVersion)
        {
            Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ClientIdSet set =
                new Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ClientIdSet();

            ClientIdCommsPacket[] ci = (ClientIdCommsPacket[])m_data[0];
            for (int i = 0; i < ci.Length; i++)
            {
                // Ids are added in sending order; duplicates are passed to the set as they arrive.
                set.Add(ci[i].CreateClientId(sourceCommsVersion));
            }
            return set;
        }
    }//class ClientIdSetCommsPacket
}
