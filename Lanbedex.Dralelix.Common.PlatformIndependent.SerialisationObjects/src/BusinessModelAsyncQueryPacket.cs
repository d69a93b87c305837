/*
 * Holds a block of bytes together with a ClientRequestId made from the sending client. Equality is
 * decided by the request id alone, so packets with different bytes but equal ids compare as equal.
 */
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    /// <summary>
    /// A packet used by the transaction manager of the serialised message
    /// </summary>
    public class BusinessModelAsyncQueryPacket
    {
        // Data block
        private byte[] m_byes;
        private ClientRequestId m_requestId;

        public BusinessModelAsyncQueryPacket()
        { }

        /// <summary>
        /// Builds a new ClientRequestId from clientId here, so the caller supplies only the client
        /// and not the request id.
        /// </summary>
        public BusinessModelAsyncQueryPacket(ClientId clientId, byte[] bytes)
        {
            m_requestId = new ClientRequestId(clientId);
            m_byes = bytes;
        }
                
        public byte[] Bytes
        {
            get { return m_byes; }
            set { m_byes = value; }
        }

        public ClientRequestId ClientRequestId
        {
            get { return m_requestId; }
            set { m_requestId = value; }
        }

        public override bool Equals(object obj)
        {
            if (obj is BusinessModelAsyncQueryPacket)
            {
                // Only the request ids are compared; the byte blocks are ignored.
                return m_requestId.Equals((obj as BusinessModelAsyncQueryPacket).m_requestId);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
