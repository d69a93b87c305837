namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    using System;

    /// <summary>
    /// This class is the general purpose transport packet for the 
    /// General Services transport packet queue.
    /// </summary>
    [Serializable]
    public class GeneralServicesTransportPacket : ICommonPacket
    {
        /// <summary>
        /// List of message types that are embedded into this packet for 
        /// distribution.
        /// </summary>
        public enum GeneralMessageType
        {
            /// <summary>
            /// Indicates request for client id - client to server
            /// </summary>
            RequestClientId = 0,

            /// <summary>
            /// Indicates request that a client id is to be returned - server to client
            /// </summary>
            ReturnClientId = 1,

            /// <summary>
            /// Request to log a message - client to server
            /// </summary>
            LogMessage = 2,

            /// <summary>
            /// Request to return the message log - client to server
            /// </summary>
            RetrieveMessageLog = 3,

            /// <summary>
            /// Request to return log to be returned - server to client
            /// </summary>
            ReturnMessageLog = 4,

            /// <summary>
            /// Request to return result of log to be returned - server to client
            /// </summary>
            ReturnMessageLogResult = 5,

            /// <summary>
            /// Client update
            /// </summary>
            ClientUpdate = 6,

            /// <summary>
            /// Notification packet submission from a server
            /// </summary>
            NotificationPacketSubmit = 7,

            /// <summary>
            /// Request connected client informtion from server
            /// </summary>
            ConnectedClientInformationRequest = 8, 

            /// <summary>
            /// Notification packet broadcasting from server to clients
            /// </summary>
            NotificationPacketBroadcast = 9,

            /// <summary>
            /// Notification packet transmiting result from clients to server
            /// </summary>
            NotificationPacketServerAck = 10,

            /// <summary>
            /// Return the connected client information
            /// </summary>
            ReturnConnectedClientInformation = 11
        }
        
        #region Global Variables
        /// <summary>
        /// Embedded message type
        /// </summary>
        private GeneralMessageType m_mesageType;

        /// <summary>
        /// Embedded parameter array
        /// </summary>
        private object[] m_parameterArray;

        /// <summary>
        /// Key
        /// </summary>
        private long m_key;

        /// <summary>
        /// Gets or sets the transport packet key.
        /// </summary>
        public long Key
        {
            // The key is not set by either constructor and stays 0 until it is assigned.
            get
            {
                return m_key;
            }

            set
            {
                m_key = value;
            }
        }

        /// <summary>
        /// Lifetime of the packet
        /// </summary>
        private TimeSpan m_lifeTime = TimeSpan.Zero;
        #endregion

        #region Constructors & Methods
        /// <summary>
        /// Initializes a new instance of the GeneralServicesTransportPacket class.
        /// </summary>
        public GeneralServicesTransportPacket()
        {
        }

        /// <summary>
        /// Initializes a new instance of the GeneralServicesTransportPacket class.
        /// </summary>
        /// <param name="messageType">General message type</param>
        /// <param name="parameterArray">Array of parameters</param>
        public GeneralServicesTransportPacket(GeneralMessageType messageType, params object[] parameterArray)
        {
            // The message type and parameters have no setters, so a packet's content is fixed once
            // it has been built.
            m_mesageType = messageType;
            
            // A null or empty parameter list leaves Parameters null; readers must check for null
            // before indexing.
            if (parameterArray != null && parameterArray.GetLength(0) > 0)
            {
                m_parameterArray = new object[parameterArray.GetLength(0)];
                // This is a shallow copy, so the parameter objects themselves stay shared with the
                // caller.
                parameterArray.CopyTo(m_parameterArray, 0);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the embedded message type.
        /// </summary>
        public GeneralMessageType MessageType
        {
            get
            {
                return m_mesageType;
            }
        }

        /// <summary>
        /// Gets the array of parameters
        /// </summary>
        public object[] Parameters
        {
            get
            {
                return m_parameterArray;
            }
        }

        /// <summary>
        /// Gets or sets the lifetime of this packet.  A value of 0 implies that the
        /// transport packet never expires.
        /// </summary>
        public TimeSpan LifeTime
        {
            get
            {
                // The default is TimeSpan.Zero, which by the property's contract means the packet
                // never expires.
                return m_lifeTime;
            }

            set
            {
                m_lifeTime = value;
            }
        }
        #endregion
    }
}
