/*
 * Holds the times at which equipment entered each standard cycle state, plus a position reading
 * for four of those states, as plain settable properties. MeasureTransaction creates two instances
 * per transaction: one for the equipment's cycle and one for the loader's. Values start at
 * DateTime.MinValue and null until a caller assigns them.
 */
using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    public class StandardCycleStateChangeTimes
    {
        /// <summary>
        /// Times at which the equipment changed cycle state.
        /// </summary>
        private DateTime m_previousDumpTime, m_queueTime, m_loadTime,
            m_haulTime, m_queueAtDumpTime;

        /// <summary>
        /// There are four positions against five times; the previous dump time has no matching
        /// position.
        /// </summary>
        private PositionReading m_queueMinegridPosition,
            m_loadMinegridPosition, m_haulMinegridPosition,
            m_queueAtDumpMinegridPosition;

        /// <summary>
        /// PreviousDumpTime is not assigned here, but its default value equals DateTime.MinValue,
        /// so all five times start equal to MinValue.
        /// </summary>
        public StandardCycleStateChangeTimes()
        {
            m_queueTime = DateTime.MinValue;
            m_loadTime = DateTime.MinValue;
            m_haulTime = DateTime.MinValue;
            m_queueAtDumpTime = DateTime.MinValue;

            m_queueMinegridPosition = null;
            m_loadMinegridPosition = null;
            m_haulMinegridPosition = null;
            m_queueAtDumpMinegridPosition = null;
        }

        /// <summary>
        /// The setters store values as given and do not check order, so QueueTime is not forced to
        /// be before LoadTime.
        /// </summary>
        public DateTime PreviousDumpTime
        {
            get { return m_previousDumpTime; }
            set { m_previousDumpTime = value; }
        }

        public DateTime QueueTime
        {
            get { return m_queueTime; }
            set { m_queueTime = value; }
        }
        public DateTime LoadTime
        {
            get { return m_loadTime; }
            set { m_loadTime = value; }
        }
        public DateTime HaulTime
        {
            get { return m_haulTime; }
            set { m_haulTime = value; }
        }

        public DateTime QueueAtDumpTime
        {
            get { return m_queueAtDumpTime; }
            set { m_queueAtDumpTime = value; }
        }

        /// <summary>
        /// Returns null until a position is assigned, so callers must check for null before using
        /// it.
        /// </summary>
        public PositionReading QueuePosition
        {
            get { return m_queueMinegridPosition; }
            set { m_queueMinegridPosition = value; }
        }

        public PositionReading LoadPosition
        {
            get { return m_loadMinegridPosition; }
            set { m_loadMinegridPosition = value; }
        }
        public PositionReading HaulPosition
        {
            get { return m_haulMinegridPosition; }
            set { m_haulMinegridPosition = value; }
        }

        public PositionReading QueueAtDumpPosition
        {
            get { return m_queueAtDumpMinegridPosition; }
            set { m_queueAtDumpMinegridPosition = value; }
        }

    }
}
