/*
 * Holds one interval's identifier, its start and end times, and whether it is the first or last
 * interval of its shift. All are fixed at construction and exposed read-only through ISICInterval.
 */
using System;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    public class SICInterval : ISICInterval
    {
        bool m_isFirstInterval;
        bool m_isLastInterval;
        long m_intervalId;

        /// <summary>
        /// The MinValue initializers are overwritten by the only constructor, so every instance
        /// carries the times passed in.
        /// </summary>
        DateTime m_startDateTime = DateTime.MinValue;
        DateTime m_endDateTime = DateTime.MinValue;

        /// <summary>
        /// The two flags are independent, so an interval can be marked first and last at once.
        /// </summary>
        public SICInterval(long intervalId, bool isFirstIntervalInShift, bool isLastIntervalInShift,
            DateTime startTime, DateTime endTime)
        {
            m_isFirstInterval = isFirstIntervalInShift;
            m_isLastInterval = isLastIntervalInShift;
            m_startDateTime = startTime;
            m_endDateTime = endTime;
            m_intervalId = intervalId;
        }

        #region ISICInterval
        public long IntervalIdentifier
        {
            get { return m_intervalId; }
        }

        public bool IsFirstInterval
        {
            get { return m_isFirstInterval; }
        }

        public bool IsLastInterval
        {
            get { return m_isLastInterval; }
        }
        
        public DateTime IntervalStartDateTime
        {
            get { return m_startDateTime; }
        }

        public DateTime IntervalEndDateTime
        {
            get { return m_endDateTime; }
        }
        #endregion ISICInterval

    }
}
