using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    public class EventServerTransportPacket : ICommonPacket
    {
        /// <summary>
        /// Types of Messages from EventServer to EventGenerator
        /// And the Response types
        /// </summary>
        public enum MessageType
        {
            // - Query messages:          
            SubmitEventSet,                     //to Server
            SynchroniseEventSetRequest,         //to Server
            GetEventSetRequest,                 //to Server

            // - Client subscription messages
            SubscribeClient,                    //to Server
            SubscribeClientToPrimaryToken,      //to Server
            UnsubscribeClient,                  //to Server
            UnsubscribeClientToPrimaryToken,    //to Server
            ClearClientSubscriptions,           //to Server

            // - Server response messages to Client:
            EventToClient,                      //to Client
            SubmitEventAck,                     //to Client
            GetEventSetResult,                  //to Client
            SubscribeClientResult               //to Client
        }

        public long Key
        {
            get { return m_key; }
            set { m_key = value; }
        }

        private MessageType m_messageType;
        private object[] m_data;
        private long m_key;
        private TimeSpan m_lifeTime = TimeSpan.Zero;

        /// <summary>
        /// Constructor for the transport packet, which specifies a message, and contents
        /// </summary>
        /// <param name="message"></param>
        /// <param name="array">array of objects</param>
        public EventServerTransportPacket(MessageType messageType, params object[] array)
        {
            m_messageType = messageType;

            // Unlike the business model packet, null or empty input leaves m_data null, so readers
            // of Parameters must check for null.
            if ((array != null) && (array.GetLength(0) > 0))
            {
                m_data = new object[array.GetLength(0)];
                array.CopyTo(m_data, 0);
            }
        }


        /// <summary>
        /// Accessor. Gets the message type ...
        /// </summary>
        public MessageType Message
        {
            get { return m_messageType; }
        }

        /// <summary>
        /// Accessor. Gets the parameters for that message
        /// </summary>
        public Object[] Parameters
        {
            get { return m_data; }
        }

        #region ICommonPacket Members


        public TimeSpan LifeTime
        {
            get { return m_lifeTime; }
            set { m_lifeTime = value; }
        }

        #endregion
    }
}
