using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    /// <summary>
    /// data structure to go between client and business model server
    /// </summary>
    [Serializable]
    public class BusinessModelServerTransportPacket : ICommonPacket
    {
        /// <summary>
        /// types of Messages from ModelServer to BusinessRules AND return (Result) message
        /// </summary>
        public enum MessageType
        {
            // Used by WinForms to fetch asynchronous results - passed through to business rules
            Query,
            // The transport level response to the Query message. The content is an array of serialised data (and there is no metadata messages)
            QueryResult,
            // Used by WinForms and correspond to enquirySet
            Enquiry,
            // The transport level response to the Enquiry message. The content is an array of serialised data (and there is no metadata messages)
            EnquiryResult,
            // Request to synchronise tables from the winforms
            Sync,
            // The transport level response to the Sync message. The content is an array of serialised data (and there is no metadata messages)
            SyncResult,
            // Subscribing to sync messages
            SyncSubscriptionRequest,
            // Client has successfully subscribed to receive sync messages.
            SyncSubscriptionRequestAck,
            // Unsubscribe 
            SyncUnsubscriptionRequest
        }

        private MessageType m_messageType;
        private object[] m_data;
        private long m_key;
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        /// <param name="array"></param>
        public BusinessModelServerTransportPacket(MessageType messageType, params object[] array)
        {
            m_messageType = messageType;

            // A non-empty array is copied into a new array so that later changes to the caller's
            // array do not affect the packet; the elements themselves are shared.
            if ((array != null) && (array.GetLength(0) > 0))
            {
                m_data = new object[array.GetLength(0)];
                array.CopyTo(m_data, 0);
            }
            else if (array == null)
            {
                // Null and empty input both become an empty array, so Parameters is never null for
                // this packet.
                m_data = new object[0];
            }
            else if (array.Length == 0)
            {
                m_data = new object[0];
            }
        }

        /// <summary>
        /// Accessor
        /// </summary>
        public MessageType Message
        {
            get { return m_messageType; }
        }

        /// <summary>
        /// Getter
        /// </summary>
        public object[] Parameters
        {
            get { return m_data; }
        }

        #region ICommonPacket Members

        /// <summary>
        /// A unique key (for translation)
        /// </summary>
        public long Key
        {
            get { return m_key; }
            set { m_key = value; }
        }

        /// <summary>
        /// Zero is the default; how the server queue treats a zero lifetime is not decided in this
        /// class.
        /// </summary>
        private TimeSpan m_lifeTime = TimeSpan.Zero;
        /// <summary>
        /// Specifies the life time for this packet to live on the server queue.
        /// </summary>
        public TimeSpan LifeTime
        {
            get { return m_lifeTime; }
            set { m_lifeTime = value; }
        } 

        #endregion
    }
}
