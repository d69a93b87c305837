namespace Lanbedex.Dralelix.Common.Communications
{
    /// <summary>
    /// Defines functionality that a Remoting Client must be capable of exposing from its Server callback mechanism.
    /// </summary>
    public interface IServerToClientRemotingCallback
    {

        /// <summary>
        /// This method is called by the server to pass a packet (typically an <see cref
        /// ="EventServerTransportPacketDelegate"/>
        /// or a <see cref="Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets.MultiTransportPacket"/>) to the client.
        /// </summary>
        /// <param name="packet">The packet passed from the server to the client.</param>
        void ServerToClient(object packet);
    }
}
