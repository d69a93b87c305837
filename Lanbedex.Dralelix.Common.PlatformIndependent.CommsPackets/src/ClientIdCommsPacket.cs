using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// ClientIdCommsPacket
    /// Packet for sending ClientId
    /// </summary>
    [Serializable]
    public class ClientIdCommsPacket : IComparable
    {
        /// <summary>
        /// Holds CommsPacket Data
        /// </summary> 
        public object[] m_data;

        /// <summary>
        /// ClientIdCommsPacket
        /// Constructor
        /// </summary>
        public ClientIdCommsPacket() { }

        /// <summary>
        /// ClientIdCommsPacket
        /// Constructor
        /// </summary>
        /// <param name="ci">ClientId Value</param>
        /// <param name="targetCommsVersion">Version of client to recieve</param>
        public ClientIdCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ClientId ci,
            int targetCommsVersion)
        {
            // The packet is a one-element array holding only the identifier, and CompareTo and
            // CreateClientId both read that slot as a uint.
            m_data = new object[1];

            // The stored value is unboxed with an exact (uint) cast on receipt, so the identifier
            // must arrive as a uint; any other boxed numeric type throws InvalidCastException.
            m_data[0] = ci.Identifier;
        }

        /// <summary>
        /// CreateClientId
        /// creates main packet ClientId from XmlSerialiser version 
        /// of the packet
        /// </summary>
        /// <param name="sourceCommsVersion">Version of client sending packet</param>
        /// <returns>ClientId Created from packet data</returns>
        public Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ClientId CreateClientId(int sourceCommsVersion)
        {
            Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ClientId ci =
                new Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ClientId((uint)m_data[0]);

            return ci;
        }

        /// <summary>
        /// CompareTo
        /// Comparison Function
        /// </summary>
        /// <param name="obj">Packet to compare to</param>
        /// <returns>Comparison value, -1, 0, 1</returns>
        public int CompareTo(object obj)
        {
            // Ordering follows the unsigned identifier, so 4000000000 sorts after 1; obj must be a
            // ClientIdCommsPacket or the as-cast yields null and the next line throws.
            uint thisObj = (uint)m_data[0];
            ClientIdCommsPacket objectToCompare = obj as ClientIdCommsPacket;
            uint compareObj = (uint)objectToCompare.m_data[0];
            if (thisObj == compareObj)
            {
                return 0;
            }
            else if (thisObj > compareObj)
            {
                return 1;
            }
            return -1;
        }
    }//class ClientIdCommsPacket
}
