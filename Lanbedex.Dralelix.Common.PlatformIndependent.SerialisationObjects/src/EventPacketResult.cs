/*
 * Serializable result that pairs an event packet set key with the keys that failed. Both values
 * are fixed by the constructor and exposed read-only. The list reference is stored as passed, not
 * copied, so later changes by the caller show through FailedEventKeys.
 */
using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    [Serializable]
    public class EventPacketResult
    {
        private EventPacketKey m_eventPacketKey;
        private List<EventPacketKey> m_failedEventKeys;

        /// <summary>
        /// Leaves both the key and the failure list null.
        /// </summary>
        public EventPacketResult() { }

        public EventPacketResult(EventPacketKey eventPacketKey, List<EventPacketKey> failedEventKeys)
        {
            m_eventPacketKey = eventPacketKey;
            m_failedEventKeys = failedEventKeys;
        }

        public EventPacketKey EventPacketSetKey
        {
            get
            {
                return m_eventPacketKey;
            }
        }
        public List<EventPacketKey> FailedEventKeys
        {
            get
            {
                return m_failedEventKeys;
            }
        }

    }
}
