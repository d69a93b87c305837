/*
 * Carries a ClientRequestResult as a four-slot object array: a nested request id packet, the
 * resend flag, the return message and the return result. CreateClientRequest rebuilds the id
 * through the nested packet at the source version and casts the other three slots back.
 */
using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [Serializable()]
    public class ClientRequestResultCommsPacket
    {
       
        public object[] m_data;

        public ClientRequestResultCommsPacket()
        {

        }

        #region Generation from legacy classes

        public ClientRequestResultCommsPacket(ClientRequestResult clientRequestResult, int targetCommsVersion)
        {
            m_data = new object[4];
            // The nested packet converts the whole request id, including its client id, at the
            // same target version.
            m_data[0] = new ClientRequestIdCommsPacket(clientRequestResult.ClientRequestId, targetCommsVersion);
            m_data[1] = clientRequestResult.ResendRequest;
            m_data[2] = clientRequestResult.ReturnMessage;
            // Slot 3 holds ReturnResult and slot 2 holds ReturnMessage, but CreateClientRequest
            // passes (bool)slot 3 before (string)slot 2 to the ClientRequestResult constructor.
            // The slot order and the argument order therefore differ.
            m_data[3] = clientRequestResult.ReturnResult;
        }

#endregion

        ///    
        /// Convert to business object for use with the host/client plumbing
        ///    
        public ClientRequestResult CreateClientRequest(int sourceCommsVersion)
        {
            //get an id object
            ClientRequestIdCommsPacket idPacket = m_data[0] as ClientRequestIdCommsPacket;

            //create the result object
            ClientRequestResult result = new ClientRequestResult(
                idPacket.CreateClientRequestId(sourceCommsVersion),
                 (bool)m_data[1], (bool)m_data[3], (string)m_data[2]);

            return result;
        }
    }
    
}
