// Stand-in for the global connection events of the outside Genuine Channels library
// (GenuineGlobalEventProvider, GenuineEventArgs, GenuineEventType, HostInformation) that CommunicationsManager subscribes to.
// The framework TcpChannel underneath reports no connection events, so none is raised.
using System;
using Belikov.GenuineChannels.TransportContext;

namespace Belikov.GenuineChannels
{
    public delegate void GenuineChannelsGlobalEventHandler(object sender, Belikov.GenuineChannels.DotNetRemotingLayer.GenuineEventArgs e);
}

namespace Belikov.GenuineChannels.DotNetRemotingLayer
{
    public enum GenuineEventType
    {
        ConnectionOpened,
        ConnectionClosed,
        CachedConnectionClosed,
        NetworkLost,
        NetworkRestored
    }

    public class GenuineEventArgs : EventArgs
    {
        private readonly GenuineEventType m_eventType;
        private readonly HostInformation m_hostInformation;

        public GenuineEventArgs(GenuineEventType eventType, HostInformation hostInformation)
        {
            m_eventType = eventType;
            m_hostInformation = hostInformation;
        }

        public GenuineEventType EventType
        {
            get { return m_eventType; }
        }

        public HostInformation HostInformation
        {
            get { return m_hostInformation; }
        }
    }

    public static class GenuineGlobalEventProvider
    {
        /// <summary>
        /// Nothing in this stub raises this event, so subscribers never hear of opened, closed or
        /// lost connections; the Genuine Channels library raises it as its connections change.
        /// </summary>
        public static event GenuineChannelsGlobalEventHandler GenuineChannelsGlobalEvent;
    }
}

namespace Belikov.GenuineChannels.TransportContext
{
    public class HostInformation
    {
        private readonly object m_localPhysicalAddress;
        private readonly object m_physicalAddress;

        public HostInformation(object localPhysicalAddress, object physicalAddress)
        {
            m_localPhysicalAddress = localPhysicalAddress;
            m_physicalAddress = physicalAddress;
        }

        public object LocalPhysicalAddress
        {
            get { return m_localPhysicalAddress; }
        }

        public object PhysicalAddress
        {
            get { return m_physicalAddress; }
        }
    }
}
