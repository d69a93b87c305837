using Lanbedex.Dralelix.CommunicationsManager.Remoting;

namespace Lanbedex.Dralelix.CommunicationsManager
{
    /// <summary>
    /// Factory for the concrete instance of the transport layer to use
    /// </summary>
    /// <remarks>
    /// athough only one transport mechanism currently implemented it is
    /// so in an abstrac fashion.
    /// </remarks>
    internal class CommunicationTranportLayerFactory
    {
        /// <summary>
        /// Class factory method for creation of the ICommunicationTransportLayer implementor.
        /// </summary>
        /// <param name="name">Name to be assigned to the remoting channel</param>
        /// <returns>Transport layer instantiation of type ICommunicationTransportLayer</returns>
        public static ICommunicationTranportLayer GetInterface( string name)
        {
            // Always returns the .NET Remoting layer. The name only labels the channel.
            return new DotNetRemotingTransportLayer( name);
        }

        public static ICommunicationTranportLayer GetRemotingInterface(string name, string serverRemoteObjectUri, string clientCallbackObjectUri, int defaultPort)
        {
            // clientCallbackObjectUri is not passed on. The poll-based layer gets only the name,
            // server URI and default port.
            return new PollClientRemotingTransportLayer(name, serverRemoteObjectUri, defaultPort);
        }

    }
}
