namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    using System;

    /// <summary>
    /// The notification packet key object
    /// </summary>
    [Serializable]
    public class NotificationPacketKey : IComparable
    {
        /// <summary>
        /// Initializes a new instance of the NotificationPacketKey class.
        /// </summary>
        public NotificationPacketKey()
        {
            // The create time string is the tick count at construction and forms part of the key's
            // identity, so keys built at different moments differ even with the same id and
            // client.
            m_createTimeString = DateTime.Now.Ticks.ToString();
        }

        #region Global Variables
        /// <summary>
        /// The notification ID
        /// </summary>
        private long m_notificationId;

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
        public long NotificationId
        {
            get
            {
                return m_notificationId;
            }
     
            set
            {
                m_notificationId = value;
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
        /// Implements the Equals interface for NotificationPacketKey object. 
        /// </summary>
        /// <param name="obj">Notification Packet Key object</param>
        /// <returns>True is obj and sent instance are equal, else returns false</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return base.Equals(obj);
            }

            // Equality is decided by comparing the client id text, notification id and create
            // time string of both keys.
            NotificationPacketKey other = obj as NotificationPacketKey;
            if (other == null)
            {
                return false;
            }

            return m_clientId.ToString() == other.m_clientId.ToString()
                && m_notificationId == other.m_notificationId
                && m_createTimeString == other.m_createTimeString;
        }

        /// <summary>
        /// gets the hash code
        /// </summary>
        /// <returns>hash code</returns>
        public override int GetHashCode()
        {
            // For example, client "C", notification 9 and create string "500" give the text
            // "C9500"; m_clientId must be set, since ToString is called on it.
            string key = m_clientId.ToString() + m_notificationId.ToString() + m_createTimeString;
            return key.GetHashCode();
        }
        #endregion

        #region IComparable Members
        /// <summary>
        /// Compair to interface of the key
        /// </summary>
        /// <param name="obj">other notification packet key object</param>
        /// <returns><see cref="System.Int32"/> The comparison result</returns>
        public int CompareTo(object obj)
        {
            NotificationPacketKey notificationPacketKey = (NotificationPacketKey)obj;
            // Ordering compares the create time strings as text first, with the notification id
            // deciding only between equal strings.
            int retVal = m_createTimeString.CompareTo(notificationPacketKey.m_createTimeString);

            if (retVal != 0)
            {
                return retVal;
            }

            return this.NotificationId.CompareTo(notificationPacketKey.NotificationId);
        }
        #endregion
    }
}
