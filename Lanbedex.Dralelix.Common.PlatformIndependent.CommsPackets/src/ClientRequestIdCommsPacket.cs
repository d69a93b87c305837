/*
 * Carries a ClientRequestId as a four-slot object array. Slot 0 is a nested ClientIdCommsPacket,
 * slot 1 the request packet key, slot 2 the subscription type key and slot 3 the tag. The
 * constructor fills the slots for a target version, and CreateClientRequestId reads them back in
 * the same order, handing the client id to the nested packet. GetSubscriptionTypeKey returns slot
 * 2 as it is, whatever version is asked for.
 */
using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [Serializable()]
    public class ClientRequestIdCommsPacket
    {
        public object[] m_data;

        public ClientRequestIdCommsPacket()
        {

        }

        public object GetSubscriptionTypeKey(int targetCommsVersion)
        {
            return m_data[2]; //always send as is (never change, same for all comms versions)
        }

        #region Generation from legacy classes

        public ClientRequestIdCommsPacket(ClientRequestId clientRequestId, int targetCommsVersion)
        {
            int commsVersion = targetCommsVersion;

            m_data = new object[4];
            m_data[0] = new ClientIdCommsPacket(clientRequestId.ClientId, targetCommsVersion);
            m_data[1] = clientRequestId.RequestPacketKey;
            m_data[2] = clientRequestId.SubscriptionTypeKey;
            m_data[3] = clientRequestId.Tag;
        }
#endregion

        ///    
        /// Convert to business object for use with the host/client plumbing
        ///    
        public ClientRequestId CreateClientRequestId(int sourceCommsVersion)
        {
            ClientRequestId returnClientId = null;
            ClientIdCommsPacket clientIdCommsPacket;
         
            int commsVersion = sourceCommsVersion;
            
            clientIdCommsPacket = m_data[0] as ClientIdCommsPacket;
            // The as cast gives null when slot 0 holds anything other than a ClientIdCommsPacket,
            // and the CreateClientId call then throws NullReferenceException.
            returnClientId = new ClientRequestId(clientIdCommsPacket.CreateClientId(sourceCommsVersion));             

            // This unboxes, so slot 1 must hold a boxed long. A null slot or a boxed int throws
            // instead of converting.
            returnClientId.RequestPacketKey = (long)m_data[1];
            returnClientId.SubscriptionTypeKey = m_data[2];
            // Unlike the key, the tag uses as, so a non-string value becomes null rather than
            // throwing.
            returnClientId.Tag = m_data[3] as string;
            

            return returnClientId;
        }
    }
    
}
