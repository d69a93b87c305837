using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.EventStore.Interfaces
{
    /// <summary>
    /// A cap on the number of stored events of one EventType and PrimaryToken.
    /// The PrimaryToken "ALL" stands for every primary token of the EventType.
    /// </summary>
    public class EventStoreFilter
    {
        private EventType m_eventType;
        private string m_primaryToken;
        private int m_maxEvents;

        public EventStoreFilter(EventType eventType, string primaryToken, int maxEvents)
        {
            m_eventType = eventType;
            m_primaryToken = primaryToken;
            m_maxEvents = maxEvents;
        }

        public EventStoreFilter(EventType eventType, int maxEvents)
            : this(eventType, "ALL", maxEvents)
        {
        }

        public EventType EventType
        {
            get { return m_eventType; }
        }

        public string PrimaryToken
        {
            get { return m_primaryToken; }
        }

        public int MaxEvents
        {
            get { return m_maxEvents; }
        }
    }
}
