using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.CommunicationsManager
{
    /// <summary>
    /// Retry queue settings (machine configuration, tag ""): minutes before an unacknowledged
    /// packet is retried, minutes before it is resent whatever its state, and how many sends it
    /// gets before it is marked failed. The comms version the settings were last used with is kept
    /// so that the timeouts go back to their defaults when the comms version changes.
    /// </summary>
    public class RetryQueueConfiguration
    {
        private const int DEFAULT_TIMEOUT_MINUTES = 2;
        private const int DEFAULT_FORCE_RESEND_TIMEOUT_MINUTES = 10;
        private const int DEFAULT_MAXIMUM_ATTEMPTS = 5;

        private int m_timeoutMinutes = DEFAULT_TIMEOUT_MINUTES;
        private int m_forceResendTimeoutMinutes = DEFAULT_FORCE_RESEND_TIMEOUT_MINUTES;
        private int m_maximumAttempts = DEFAULT_MAXIMUM_ATTEMPTS;
        private int m_commsVersionLastUsed = 0;

        public int TimeoutMinutes
        {
            get { return m_timeoutMinutes; }
            set { m_timeoutMinutes = value; }
        }

        public int ForceResendTimeoutMinutes
        {
            get { return m_forceResendTimeoutMinutes; }
            set { m_forceResendTimeoutMinutes = value; }
        }

        public int MaximumAttempts
        {
            get { return m_maximumAttempts; }
            set { m_maximumAttempts = value; }
        }

        public int CommsVersionLastUsed
        {
            get { return m_commsVersionLastUsed; }
            set { m_commsVersionLastUsed = value; }
        }

        /// <summary>
        /// Puts the timeouts back to their defaults when the settings were last used with another
        /// comms version. Returns true when it did, so the caller records the version and saves.
        /// </summary>
        public bool ResetTimeouts()
        {
            if (m_commsVersionLastUsed == CommsVersion.Version)
            {
                return false;
            }

            m_timeoutMinutes = DEFAULT_TIMEOUT_MINUTES;
            m_forceResendTimeoutMinutes = DEFAULT_FORCE_RESEND_TIMEOUT_MINUTES;
            m_maximumAttempts = DEFAULT_MAXIMUM_ATTEMPTS;
            return true;
        }
    }
}
