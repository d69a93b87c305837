namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    using System;

    /// <summary>
    /// Event packet class, for transportation of messages
    /// </summary>
    [Serializable]
    public class LogMessagePacket : IComparable
    {
        #region Global Variables
        /// <summary>
        /// Log message parameters for the packet
        /// </summary>
        private LogMessageParameters m_messageParameters;

        /// <summary>
        /// Shift ID
        /// </summary>
        private ShiftId m_shiftId;

        /// <summary>
        /// Key
        /// </summary>
        private LogMessagePacketKey m_messageKey;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the local cultue module ID of the application raising the event   
        /// </summary>
        public string ModuleId
        {
            get
            {
                return m_messageParameters.ModuleId;
            }
            
            set
            {
                m_messageParameters.ModuleId = value;
            }
        }

        /// <summary>
        /// Gets or sets the user name
        /// </summary>
        public string UserName
        {
            get
            {
                return m_messageParameters.UserName;
            }

            set
            {
                m_messageParameters.UserName = value;
            }
        }

        /// <summary>
        /// Gets or sets the time the event occured
        /// </summary>
        public DateTime RequestTime
        {
            get
            {
                return m_messageParameters.RequestTime;
            }
            
            set
            {
                m_messageParameters.RequestTime = value;
            }
        }

        /// <summary>
        /// Gets or sets upto four parameters the the event message. Set to empty array if there 
        /// are no parameters.
        /// </summary>
        public string[] MessageParams
        {
            get
            {
                return m_messageParameters.MessageParams;
            }

            set
            {
                m_messageParameters.MessageParams = value;
            }
        }

        /// <summary>
        /// Gets or sets the severity
        /// </summary>
        public string Severity
        {
            get
            {
                return m_messageParameters.Severity;
            }

            set
            {
                m_messageParameters.Severity = value;
            }
        }

        /// <summary>
        /// Gets or sets the message code
        /// </summary>
        public string MessageCode
        {
            get
            {
                return m_messageParameters.MessageCode;
            }
            
            set
            {
                m_messageParameters.MessageCode = value;
            }
        }

        /// <summary>
        /// Gets or sets a secondary culture neutral code that the is stored in the database and 
        /// can be used to identify the specific event type logged. This code will be translated in 
        /// the EventTable supported by the UX Service class against the named module ID.
        /// </summary>
        public string MessageDetails
        {
            get
            {
                return m_messageParameters.MessageDetails;
            }
            
            set
            {
                m_messageParameters.MessageDetails = value;
            }
        }

        /// <summary>
        /// Gets or sets the client identifier
        /// </summary>
        public ClientId ClientId
        {
            get
            {
                return m_messageParameters.ClientId;
            }
            
            set
            {
                m_messageParameters.ClientId = value;
            }
        }

        /// <summary>
        /// Gets or sets the short of the shift
        /// </summary>
        public ShiftId ShiftId
        {
            get
            {
                return m_shiftId;
            }

            set
            {
                m_shiftId = value;
            }
        }

        /// <summary>
        /// Gets or sets the log message packet key
        /// </summary>
        public LogMessagePacketKey MessageKey
        {
            get
            {
                return m_messageKey;
            }

            set
            {
                m_messageKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the log message parameter
        /// </summary>
        public LogMessageParameters Parameters
        {
            get
            {
                return m_messageParameters;
            }

            set
            {
                // Every forwarding property depends on this object, so assigning null here makes
                // them throw when used.
                m_messageParameters = value;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the LogMessagePacket class.
        /// </summary>
        /// <param name="moduleId">The module id</param>
        /// <param name="userName">The user name</param>
        /// <param name="logTime">The time that the message was logged</param>
        /// <param name="messageParams">The message parameters</param>
        /// <param name="severity">The severity of the message</param>
        /// <param name="messageCode">The code for the message</param>
        /// <param name="messageDetails">Details for the message</param>
        /// <param name="clientId">The id of the client that transmitted the logged message.</param>
        /// <param name="shiftId">Current shift id</param>
        /// <param name="messageId">Message Id</param>
        public LogMessagePacket(string moduleId, string userName, DateTime logTime, string[] messageParams, string severity, string messageCode, string messageDetails, ClientId clientId, ShiftId shiftId, long messageId)
        {
            // The parameters object must exist before any of the forwarding properties below are
            // used, since they all read or write through it.
            m_messageParameters = new LogMessageParameters();
                        
            m_messageParameters.ClientId = clientId;
            m_messageParameters.RequestTime = logTime;
            m_messageParameters.MessageCode = messageCode;
            m_messageParameters.MessageDetails = messageDetails;
            m_messageParameters.MessageParams = messageParams;
            m_messageParameters.ModuleId = moduleId;
            m_messageParameters.Severity = severity;
            m_shiftId = shiftId;
            m_messageParameters.UserName = userName;

            // Each new packet gets a fresh key, which stamps its own create time string; the key
            // shares the client id given for the parameters.
            m_messageKey = new LogMessagePacketKey();
            m_messageKey.MessageId = messageId;
            m_messageKey.ClientId = clientId;
        }

        /// <summary>
        /// Initializes a new instance of the LogMessagePacket class.
        /// </summary>
        public LogMessagePacket()
        {
            // This constructor creates only the parameters; MessageKey and ShiftId stay null until
            // they are set.
            m_messageParameters = new LogMessageParameters();
        }
        #endregion
        
        #region IComparable Members
        /// <summary>
        /// Comparer method
        /// </summary>
        /// <param name="obj">The other log message packet object</param>
        /// <returns> less than zero - This instance is less than object 
        /// zero - This instance is equal to object
        /// greater than zero - This instance is greater than object 
        /// </returns>
        public int CompareTo(object obj)
        {
            // A null argument returns -1, which sorts this packet ahead of it.
            if (obj == null)
            {
                return -1;
            }

            // Objects that are not LogMessagePacket also return -1 and sort after this packet.
            LogMessagePacket other = obj as LogMessagePacket;
            if (other == null)
            {
                return -1;
            }

            // Packets are ordered by request time only, so packets with the same time compare as
            // equal whatever their keys.
            return m_messageParameters.RequestTime.CompareTo(other.m_messageParameters.RequestTime);
        }
        #endregion
    }
}
