using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets;

namespace Lanbedex.Dralelix.Common.Communications
{
    /// <summary>
    /// This interface represents remoting and polling communications from clients and defines all the methods that can 
    /// be called by a remoting client.
    /// </summary>
    public interface IServerCommunicationsRemoteObject
    {

        /// <summary>
        /// This method is used to connect to the server and is called by a remoting client. 
        /// </summary>
        /// <param name="clientIdCommsPacket">A <see cref="ClientIdCommsPacket"/> to be handled or sent to all transports registered at this end 
        /// for this packet type.
        /// Typically this packet will be a request for a client id - or use the <code>ConnectToServer</code> overload.  
        /// If a client has previously been given a client id, it can either use its 
        /// identification - to re-establish connection to the server - or can use its identification to continue connection as normal.
        /// </param>
        /// <param name="userName">The name of the user.</param>
        /// <param name="machineName">The name of the client machine.</param>
        /// <param name="clientCallback">The callback object for the server to use to communicate back to the client.</param>
        /// <param name="clientsCommsVersion">The version of the communications layer known by the client.</param>
        /// <param name="commsVersionToUse">The version of communications layer to use - now known to be the lesser
        /// of the two values passed to this method - i.e of the client and the server.  The client will change
        /// its version locally based on this number to ensure that communications continues smoothly.</param>
        /// <returns>Result of the operation as a boolean.</returns>
        bool ConnectToServer(ClientIdCommsPacket clientIdCommsPacket, string userName, string machineName, IServerToClientRemotingCallback clientCallback, Int32 clientsCommsVersion, out Int32 commsVersionToUse);

        /// <summary>
        /// This method is used to connect to the server and is called by a remoting client.  This method overload exists without a usernanme
        /// and machine name for backwards compatibility.
        /// </summary>
        /// <param name="clientIdCommsPacket">A <see cref="ClientIdCommsPacket"/> to be handled or sent to all transports registered at this end 
        /// for this packet type.
        /// Typically this packet will be a request for a client id - or use the <code>ConnectToServer</code> overload.  
        /// If a client has previously been given a client id, it can either use its 
        /// identification - to re-establish connection to the server - or can use its identification to continue connection as normal.
        /// </param>
        /// <param name="clientCallback">The callback object for the server to use to communicate back to the client.</param>
        /// <param name="clientsCommsVersion">The version of the communications layer known by the client.</param>
        /// <param name="commsVersionToUse">The version of communications layer to use - now known to be the lesser
        /// of the two values passed to this method - i.e of the client and the server.  The client will change
        /// its version locally based on this number to ensure that communications continues smoothly.</param>
        /// <returns>Result of the operation as a boolean.</returns>
        bool ConnectToServer(ClientIdCommsPacket clientIdCommsPacket, IServerToClientRemotingCallback clientCallback, Int32 clientsCommsVersion, out Int32 commsVersionToUse);


        /// <summary>
        /// This method is called to retrieve a client id from the server by a remoting client.
        /// </summary>
        /// <param name="clientIpAddress">The IP Address of the client.</param>
        /// <param name="clientCallback">The callback object for the server to use to communicate back to the client.</param>
        /// <param name="clientsCommsVersion">The version of the communications layer known by the client.</param>
        /// <param name="commsVersionToUse">The version of communications layer to use - now known to be the lesser
        /// of the two values passed to this method - i.e of the client and the server.  The client will change
        /// its version locally based on this number to ensure that communications continues smoothly.</param>
        /// <param name="commsPacket">The comms packet that will be passed to all transports until one of them
        /// gets a result and returns it.  Typically this comms packet will be a client-id comms packet.</param>
        /// <returns>Returns a serialised result from any one of the transports.</returns>
        object RequestClientId(
            string clientIpAddress, 
            IServerToClientRemotingCallback clientCallback, 
            Int32 clientsCommsVersion, 
            out Int32 commsVersionToUse, 
            object commsPacket);

        /// <summary>
        /// This method is called to disconnect a remoting client from the server.
        /// </summary>
        /// <param name="clientId">The client identifier.</param>
        void Disconnect(int clientId);


        /// <summary>
        /// This method is called by the client to align comms version if changed on the client 
        /// (but already connected), or to send a remote method call to the server in the packet stored
        /// in the <paramref name="packet"/> parameter. 
        /// </summary>
        /// <param name="clientId">The client identifier.</param>
        /// <param name="packet">The packet.</param>
        void ClientToServer(int clientId, object packet);


        /// <summary>
        /// Checks that a client is alive at the server.
        /// </summary>
        /// <param name="clientId">The client identifier.</param>
        /// <returns>True if client is alive, false otherwise.</returns>
        bool Ping(int clientId);
    }

}
