namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    using System;

    /// <summary>
    /// The notification packet key object
    /// </summary>
    [Serializable]
    public class LogMessagePacketKey : IComparable
    {
        /// <summary>
        /// Initializes a new instance of the LogMessagePacketKey class.
        /// </summary>
        public LogMessagePacketKey()
        {
            // The create time string is the local time as text with the tick count appended, read
            // from two separate DateTime.Now calls. It is set once here and later makes up part of
            // the key's identity.
            m_createTimeString = DateTime.Now.ToString() + DateTime.Now.Ticks.ToString();
        }

        #region Global Variables
        /// <summary>
        /// The notification ID
        /// </summary>
        private long m_messageId;

        /// <summary>
        /// The notification key
        /// </summary>
        private ClientId m_clientId;

        /// <summary>
        /// The notification key
        /// </summary>
        private string m_createTimeString;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the noification Id
        /// </summary>
        public long MessageId
        {
            get
            {
                return m_messageId;
            }

            set
            {
                m_messageId = value;
            }
        }

        /// <summary>
        /// Gets or sets the create time string value
        /// </summary>
        public string CreateTimeString
        {
            get
            {
                return m_createTimeString;
            }

            set
            {
                m_createTimeString = value;
            }
        }

        /// <summary>
        /// Gets or sets the client Id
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

        #region Overriden Methods
        /// <summary>
        /// Implements the Equals interface for LogMessagePacketKey object. 
        /// </summary>
        /// <param name="obj">Log Message Packet Key object</param>
        /// <returns>True is obj and sent instance are equal, else returns false</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return base.Equals(obj);
            }

            // Equality is decided by comparing the client id text, message id and create time
            // string of both keys.
            LogMessagePacketKey other = obj as LogMessagePacketKey;
            if (other == null)
            {
                return false;
            }

            return m_clientId.ToString() == other.m_clientId.ToString()
                && m_messageId == other.m_messageId
                && m_createTimeString == other.m_createTimeString;
        }

        /// <summary>
        /// gets the hash code
        /// </summary>
        /// <returns>hash code</returns>
        public override int GetHashCode()
        {
            // The key text joins the client id text, the message id and the create time string,
            // e.g. client "C", id 42 and create string "X" give "C42X". m_clientId must be set,
            // since ToString is called on it.
            string key = m_clientId.ToString() + m_messageId.ToString() + m_createTimeString;
            return key.GetHashCode();
        }
        #endregion

        #region IComparable Members
        /// <summary>
        /// Compair to interface of the key
        /// </summary>
        /// <param name="obj">other log message packet key object</param>
        /// <returns><see cref="System.Int32"/> The comparison result</returns>
        public int CompareTo(object obj)
        {
            LogMessagePacketKey messagePacketKey = (LogMessagePacketKey)obj;
            // Ordering uses the create time string compared as text, not as a time; the message id
            // only decides between keys whose strings are the same.
            int retVal = m_createTimeString.CompareTo(messagePacketKey.m_createTimeString);
            
            if (retVal != 0)
            {
                return retVal;
            }

            return this.MessageId.CompareTo(messagePacketKey.MessageId);
        }
        #endregion
    }
}
