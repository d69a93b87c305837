namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    using System.Collections.Generic;

    /// <summary>
    /// The collection of failed notification transmits
    /// </summary>
    public class LogMessagePacketResult
    {
        #region Global Variables
        /// <summary>
        /// List of notification packets that have failed to transmit
        /// </summary>
        private List<LogMessagePacketKey> m_failedLogMessagePacketKey;

        /// <summary>
        /// The notification message key
        /// </summary>
        private LogMessagePacketKey m_logMessagePacketKey;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the LogMessagePacketResult class.
        /// </summary>
        /// <param name="logMessagePacketKey">The notification packet key</param>
        /// <param name="failedLogMessagePacketKey">The failed notification packets</param>
        public LogMessagePacketResult(LogMessagePacketKey logMessagePacketKey, List<LogMessagePacketKey> failedLogMessagePacketKey)
        {
            // Both values are kept as the references passed in; the list is not copied, so later
            // changes by the caller show through FailedLogMessageKeys.
            m_logMessagePacketKey = logMessagePacketKey;
            // A null list is stored as null; readers of FailedLogMessageKeys must allow for that.
            m_failedLogMessagePacketKey = failedLogMessagePacketKey;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the notification packet key
        /// </summary>
        public LogMessagePacketKey LogMessagePacketKey
        {
            get
            {
                return m_logMessagePacketKey;
            }
        }

        /// <summary>
        /// Gets the list of failed notifications
        /// </summary>
        public List<LogMessagePacketKey> FailedLogMessageKeys
        {
            get
            {
                return m_failedLogMessagePacketKey;
            }
        }
        #endregion
    }
}
