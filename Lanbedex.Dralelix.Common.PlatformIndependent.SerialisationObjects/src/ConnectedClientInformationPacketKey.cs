namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    using System;
    
    /// <summary>
    /// The Connected Client Request Packet Key
    /// </summary>
    [Serializable]
    public class ConnectedClientInformationPacketKey : IComparable
    {
        #region Global Variables
        /// <summary>
        /// The Info Request's Create Time String
        /// </summary>
        private string m_createTimeString;

        /// <summary>
        /// The Connected Client Info Request's key
        /// </summary>
        private System.DateTime m_eventTime;

        /// <summary>
        /// The Event sequence id
        /// </summary>
        private long m_eventSequenceId;

        /// <summary>
        /// The client identifier
        /// </summary>
        private ClientId m_clientId;

        /// <summary>
        /// The event key
        /// </summary>
        private long m_eventKey;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the ConnectedClientInformationPacketKey class.
        /// </summary>
        public ConnectedClientInformationPacketKey()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ConnectedClientInformationPacketKey class.
        /// </summary>
        /// <param name="eventTime">The time of the event</param>
        /// <param name="eventSequenceId">The running sequence id of the event for the client</param>
        /// <param name="clientId">The event client id</param>
        public ConnectedClientInformationPacketKey(DateTime eventTime, long eventSequenceId, ClientId clientId)
        {
            m_eventTime = eventTime;
            m_eventSequenceId = eventSequenceId;
            // The create time string is a tick count taken when the key is built, separate from
            // eventTime.
            m_createTimeString = DateTime.Now.Ticks.ToString();
            m_clientId = clientId;

            // Event seconds are counted from this fixed base date to keep the key's digit count
            // down.
            DateTime baseDateTime = new DateTime(2006, 1, 1);
            TimeSpan span = eventTime.Subtract(baseDateTime);

            // The key is a run of decimal digits: client identifier, then whole seconds since the
            // base as 10 digits, then sequence modulo 10000 as 4 digits. For example, client 7, an
            // event 100 seconds after the base and sequence 5 give "700000001000005", which becomes
            // 700000001000005.
            string keyString = this.ClientId.Identifier.ToString()
                + Convert.ToInt32(Math.Floor(span.TotalSeconds)).ToString("0000000000") + (m_eventSequenceId % 10000).ToString("0000");
            // The joined text is parsed as a long; with the fixed widths it fits Int64 for client
            // identifiers up to 92232, and different parts cannot join into the same digits.
            m_eventKey = Convert.ToInt64(keyString);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the event time
        /// </summary>
        public DateTime EventTime
        {
            get
            {
                return m_eventTime;
            }

            set
            {
                m_eventTime = value;
            }
        }

        /// <summary>
        /// Gets or sets the event sequence id
        /// </summary>
        public long EventSequenceId
        {
            get
            {
                return m_eventSequenceId;
            }

            set
            {
                m_eventSequenceId = value;
            }
        }

        /// <summary>
        /// Gets or sets the event key
        /// </summary>
        public long EventKey
        {
            get
            {
                return m_eventKey;
            }

            set
            {
                m_eventKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the event client identifier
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
        #endregion

        /// <summary>
        /// Serialise
        /// </summary>
        /// <returns>string value of event</returns>
        public override string ToString()
        {
            // This text holds the sequence and the create time only; m_createTimeString must be
            // set, since ToString is called on it.
            return m_eventSequenceId.ToString() + "," + m_createTimeString.ToString();
        }

        #region Overriden Methods
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">Object to compare with</param>
        /// <returns>True if object is passed else false</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return base.Equals(obj);
            }

            ConnectedClientInformationPacketKey other = (ConnectedClientInformationPacketKey)obj;
            // Equality needs both the create time string and the event key to match. The argument
            // is cast directly, so it must be a key of this type.
            return this.m_createTimeString == other.m_createTimeString && this.m_eventKey == other.m_eventKey;
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns>Hash code of event</returns>
        public override int GetHashCode()
        {
            // The hash uses the same two fields as Equals, so keys that are equal share a hash
            // code.
            string key = m_eventKey.ToString() + m_createTimeString.ToString();
            return key.GetHashCode();
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// Compair to interface of the key
        /// </summary>
        /// <param name="obj">other connected client request info packet key object</param>
        /// <returns><see cref="System.Int32"/> The comparison result</returns>
        public int CompareTo(object obj)
        {
            ConnectedClientInformationPacketKey connectedClientInfo = (ConnectedClientInformationPacketKey)obj;
            // Keys are ordered first by create time string compared as text, then by event key.
            int retVal = m_createTimeString.CompareTo(connectedClientInfo.m_createTimeString);
            if (retVal != 0)
            {
                return retVal;
            }

            return this.EventKey.CompareTo(connectedClientInfo.EventKey);
        }
        #endregion
    }
}
