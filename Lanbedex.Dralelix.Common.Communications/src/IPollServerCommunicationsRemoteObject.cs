using System;

namespace Lanbedex.Dralelix.Common.Communications
{
    /// <summary>
    /// This interface exposes all the operations that a Polling Client can call
    /// a server to invoke.
    /// </summary>
    public interface IPollServerCommunicationsRemoteObject
    {

        /// <summary>
        /// This method is called by a polling client to establish an initial connection
        /// to a server and to request a client id.
        /// </summary>
        /// <param name="clientIpAddress">The IP Address of the client.</param>
        /// <param name="clientsCommsVersion">The version of the communications layer known by the client.</param>
        /// <param name="commsVersionToUse">The version of communications layer to use - now known to be the lesser
        /// of the two values passed to this method - i.e of the client and the server.  The client will change
        /// its version locally based on this number to ensure that communications continues smoothly.</param>
        /// <param name="commsPacket">The comms packet that will be passed to all transports until one of them
        /// gets a result and returns it.  Typically this comms packet will be a client-id comms packet.</param>
        /// <returns>Returns a serialised result from any one of the transports.</returns>
        object RequestClientId(
            string clientIpAddress, 
            int clientsCommsVersion, 
            out int commsVersionToUse, 
            object commsPacket);


        /// <summary>
        /// This method is used to exchange messages between a client and the server.  It is called by
        /// a Polling Client at a certain frequency to first send a number of confirmation messages to
        /// the server that the messages that have been sent to it have been received, to specify the number of packets
        /// it would like to receive, and to pass up any messages that need to be sent by sending a list
        /// of <see cref="Lanbedex.Dralelix.Common.Communications.MessageQueue.TransportMessage"/> objects. 
        /// This is part of a polling transport to emulate remoting functionality.
        /// </summary>
        /// <param name="clientId">The id of the client requesting the messages.</param>
        /// <param name="comVersion">The communications version known to the client. Used to identify version reported
        /// by the client compared with the version being used by the server.</param>
        /// <param name="packet">The packet that is constructed to send and receive messages from the server.</param>
        /// <param name="maxPacketsToSend">The maximum number of packets that are to be sent by this method.
        /// This is used to limit the amount of data being sent back and forth and this can be configured in the client.</param>
        /// <param name="packetsLeft">The number of packets that are left on the server-side to send to the client, which is outside
        /// the bounds of the number specified by <paramref name="maxPacketsToSend"/>.</param>
        /// <returns>The packet containing confirmations and messages from the server.</returns>
        ExchangeEntry ExchangeMessages(
            UInt32 clientId, 
            Int32 comVersion, 
            ExchangeEntry packet, 
            Int32 maxPacketsToSend, 
            out Int32 packetsLeft);
    }
}
