namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    using System;

    /// <summary>
    /// The parameteres of the log message packet
    /// </summary>
    [Serializable]
    public class LogMessageParameters
    {
        #region Global Variables
        private string m_moduleId;
        private string m_userName;
        /// <summary>
        /// One field backs both LoggedTime and RequestTime, so setting either one changes the value
        /// the other returns.
        /// </summary>
        private DateTime m_clientTime;
        /// <summary>
        /// Kept as the array passed in, so later edits to that array by the caller change these
        /// parameters too.
        /// </summary>
        private string[] m_messageParams;
        private string m_severity;
        private string m_messageCode;
        private string m_messageDetails;
        /// <summary>
        /// Equals reads Identifier from this field, so it must be set on both sides before two
        /// parameter objects are compared.
        /// </summary>
        private ClientId m_clientId;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the time at which the log message is logged
        /// </summary>
        public DateTime LoggedTime
        {
            get
            {
                return m_clientTime;
            }

            set
            {
                m_clientTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the local cultue module ID of the application raising the event   
        /// </summary>
        public string ModuleId
        {
            get
            {
                return m_moduleId;
            }

            set
            {
                m_moduleId = value;
            }
        }

        /// <summary>
        /// Gets or sets the user name
        /// </summary>
        public string UserName
        {
            get
            {
                return m_userName;
            }

            set
            {
                m_userName = value;
            }
        }

        /// <summary>
        /// Gets or sets the time the event occured
        /// </summary>
        public DateTime RequestTime
        {
            get
            {
                return m_clientTime;
            }

            set
            {
                m_clientTime = value;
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
                return m_messageParams;
            }

            set
            {
                m_messageParams = value;
            }
        }

        /// <summary>
        /// Gets or sets the severity
        /// </summary>
        public string Severity
        {
            get
            {
                return m_severity;
            }

            set
            {
                m_severity = value;
            }
        }

        /// <summary>
        /// Gets or sets the message code
        /// </summary>
        public string MessageCode
        {
            get
            {
                return m_messageCode;
            }

            set
            {
                m_messageCode = value;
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
                return m_messageDetails;
            }

            set
            {
                m_messageDetails = value;
            }
        }

        /// <summary>
        /// Gets or sets the client identifier
        /// </summary>
        public ClientId ClientId
        {
            get
            {
                return m_clientId;
            }

            set
            {
                m_clientId = value;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the LogMessageParameters class.
        /// </summary>
        public LogMessageParameters()
        {
        }

        /// <summary>
        /// Initializes a new instance of the LogMessageParameters class.
        /// </summary>
        /// <param name="moduleId">The module id</param>
        /// <param name="userName">The user name</param>
        /// <param name="clientMessageDateTime">The time that the message was logged</param>
        /// <param name="messageParams">The message parameters</param>
        /// <param name="severity">The severity of the message</param>
        /// <param name="messageCode">The code for the message</param>
        /// <param name="messageDetails">Details for the message</param>
        /// <param name="clientId">The id of the client that transmitted the logged message.</param>
        public LogMessageParameters(string moduleId, string userName, DateTime clientMessageDateTime, string[] messageParams, string severity, string messageCode, string messageDetails, ClientId clientId)
        {
            m_moduleId = moduleId;
            m_userName = userName;
            m_clientTime = clientMessageDateTime;
            m_messageParams = messageParams;
            m_severity = severity;
            m_messageCode = messageCode;
            m_messageDetails = messageDetails;
            m_clientId = clientId;
        }
        #endregion

        #region Overriden Methods
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object being tested against the current object</param>
        /// <returns>True if equal, else false</returns>
        public override bool Equals(object obj)
        {
            // Two parameter sets count as equal when their client identifiers match; time, code
            // and the other fields play no part in this test. The argument is cast directly to
            // LogMessageParameters.
            return m_clientId.Identifier == ((LogMessageParameters)obj).m_clientId.Identifier;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>Hash code for current object</returns>
        public override int GetHashCode()
        {
            // The hash is built from the client identifier, the same value that Equals compares.
            return m_clientId.Identifier.GetHashCode();
        }
        #endregion
    }
}
