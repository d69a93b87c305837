using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// ConnectionReadyPacketCommsPacket
    /// Root packet for a connection ready packet
    /// </summary>
    [Serializable]
    public class ConnectionReadyPacketCommsPacket
    {

        /// <summary>
        /// ConnectionReadyPacketCommsPacket
        /// Constructor
        /// </summary>
        public ConnectionReadyPacketCommsPacket() { }

        /// <summary>
        /// ConnectionReadyPacketCommsPacket
        /// Constructor
        /// </summary>
        /// <param name="connReady">Main packet ConnectionReadyPacket</param>
        public ConnectionReadyPacketCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ConnectionReadyPacket connReady)
        {
        }

        /// <summary>
        /// CreateConnectionReadyPacket
        /// Create main pkt ConnectionReadyPacket from packet
        /// </summary>
        /// <returns>ConnectionReadyPacket</returns>
        public Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ConnectionReadyPacket
            CreateConnectionReadyPacket()
        {
            // No data travels for this message; the receiver always builds a fresh default
            // ConnectionReadyPacket, whatever was passed to the sending constructor.
            return new Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ConnectionReadyPacket();
        }
    }//class ConnectionReadyPacketCommsPacket
}
