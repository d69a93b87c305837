namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    using System.Collections.Generic;

    /// <summary>
    /// The collection of failed notification transmits
    /// </summary>
    public class NotificationPacketResult
    {
        #region Global Variables
        /// <summary>
        /// List of notification packets that have failed to transmit
        /// </summary>
        private List<NotificationPacketKey> m_failedNotifications;

        /// <summary>
        /// The notification message key
        /// </summary>
        private NotificationPacketKey m_packetSetIndentifier;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the NotificationPacketResult class.
        /// </summary>
        /// <param name="identifyingKey">The notification packet key, this is not the packet key 
        /// but a key to the set of packets</param>
        /// <param name="failedNotifications">The failed notification packets</param>
        public NotificationPacketResult(NotificationPacketKey identifyingKey, List<NotificationPacketKey> failedNotifications)
        {
            // The identifying key names the whole set of packets, not any single packet within it.
            m_packetSetIndentifier = identifyingKey;
            // The list is stored as passed, with no copy, and may be null.
            m_failedNotifications = failedNotifications;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the notification packet key
        /// </summary>
        public NotificationPacketKey Identifier
        {
            get
            {
                return m_packetSetIndentifier;
            }

            set
            {
                // Both properties are writable, so a receiver may replace the set key or the
                // failed list after construction.
                m_packetSetIndentifier = value;
            }
        }

        /// <summary>
        /// Gets or sets the list of failed notifications
        /// </summary>
        public List<NotificationPacketKey> FailedNotifications
        {
            get
            {
                return m_failedNotifications;
            }

            set
            {
                m_failedNotifications = value;
            }
        }
        #endregion
    }
}
