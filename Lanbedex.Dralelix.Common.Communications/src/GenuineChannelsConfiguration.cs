/*
 * Holds the timing and retry settings for a Genuine Channels TCP channel as plain read-write
 * integers with defaults. GenuineChannelsUtils.RegisterChannel reads each one and turns the
 * seconds into millisecond strings, except for the try count.
 */
using Belikov.GenuineChannels;
using Belikov.GenuineChannels.Parameters;
using Belikov.GenuineChannels.GenuineTcp;
using System.Runtime.Remoting.Channels;

namespace Lanbedex.Dralelix.Common.Communications
{
    public class GenuineChannelsConfiguration
    {
        /// <summary>
        /// All durations here are whole seconds. For example, the default 20 becomes "20000" when
        /// RegisterChannel passes it on as milliseconds.
        /// </summary>
        private int m_ConnectTimeout = 20; // seconds
        private int m_PersistentConnectionSendPingAfterInactivity = 10; // seconds
        /// <summary>
        /// This is a count, not a duration, so RegisterChannel passes it through without
        /// conversion.
        /// </summary>
        private int m_ReconnectionTries = 10;
        private int m_SleepBetweenReconnections = 1; // seconds
        private int m_MaxTimeSpanToReconnect = 20; // seconds
        /// <summary>
        /// 3 * 60 is 180 seconds, or three minutes; the invocation timeout below uses the same
        /// value.
        /// </summary>
        private int m_ClosePersistentConnectionAfterInactivity = 3 * 60; // seconds
        private int m_InvocationTimeOut = 3 * 60; // seconds

        public int ConnectTimeout
        {
            get { return m_ConnectTimeout; }
            set { m_ConnectTimeout = value; }
        }

        public int InvocationTimeOut
        {
            get { return m_InvocationTimeOut; }
            set { m_InvocationTimeOut = value; }
        }

        public int PersistentConnectionSendPingAfterInactivity
        {
            get { return m_PersistentConnectionSendPingAfterInactivity; }
            set { m_PersistentConnectionSendPingAfterInactivity = value; }
        }

        public int ReconnectionTries
        {
            get { return m_ReconnectionTries; }
            set { m_ReconnectionTries = value; }
        }

        public int SleepBetweenReconnections
        {
            get { return m_SleepBetweenReconnections; }
            set { m_SleepBetweenReconnections = value; }
        }

        public int MaxTimeSpanToReconnect
        {
            get { return m_MaxTimeSpanToReconnect; }
            set { m_MaxTimeSpanToReconnect = value; }
        }

        public int ClosePersistentConnectionAfterInactivity
        {
            get { return m_ClosePersistentConnectionAfterInactivity; }
            set { m_ClosePersistentConnectionAfterInactivity = value; }
        }
    }
}
