using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// ConnectionTransportPacket
    /// The root packet for a connection transport packing
    /// </summary>
    [Serializable]
    public class ConnectionTransportPacketCommsPacket
    {
        /// <summary>
        /// Holds CommsPacket Data
        /// </summary>
        public object[] m_data;

        /// <summary>
        /// ConnectionTransportPacket
        /// Constructor
        /// </summary>
        public ConnectionTransportPacketCommsPacket() { }

        /// <summary>
        /// ConnectionTransportPacket
        /// Constructor
        /// </summary>
        /// <param name="packet">ConnectionTransportPacket</param>
        /// <param name="commsVersion">Version of client to recieve</param>
        public ConnectionTransportPacketCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ConnectionTransportPacket packet,
            int commsVersion)
        {
            // Layout is fixed: 0 nested client id packet, 1 ack flag, 2 version.
            // CreateConnectionTransportPacket reads the same slots, so both sides must change
            // together.
            m_data = new object[3];
            m_data[0] = new ClientIdCommsPacket(packet.ClientId, commsVersion);
            m_data[1] = packet.Ack;
            m_data[2] = packet.Version;
        }

        /// <summary>
        /// CreateConnectionTransportPacket
        /// Creates main packet ConnectionTransportPacket from CommsPacket version 
        /// of the packet
        /// </summary>
        /// <param name="commsVersion">Version of client sending packet</param>
        /// <returns>ConnectionTransportPacket Created from packet data</returns>
        public Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ConnectionTransportPacket
            CreateConnectionTransportPacket(int commsVersion)
        {
            Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ConnectionTransportPacket packet;
            //The first object is the client ID packet
            ClientIdCommsPacket clientId = m_data[0] as ClientIdCommsPacket;
            // The comms version passed here overrides nothing read from the packet; slot 2 is
            // applied afterwards and sets Version explicitly.
            packet = new Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ConnectionTransportPacket(clientId.CreateClientId(commsVersion), commsVersion);
            packet.Ack = (bool)m_data[1];
            // Version is taken from the data, so the restored packet reports the sender's value
            // rather than the commsVersion argument.
            packet.Version = (int)m_data[2];
            return packet;
        }
    }//class ConnectionTransportPacket
}
