/*
 * Wraps one queued packet with its queue id, a lifetime and send-attempt bookkeeping, and decides
 * expiry from the time it was created. Only the id and the packet are serialized. The other fields
 * come back with default values after deserialization, so a received copy has a zero lifetime and
 * never reports Expired.
 */
using System;

namespace Lanbedex.Dralelix.Common.Communications.MessageQueue
{
    [Serializable]
    public class TransportMessage
    {
        long m_Id;
        object m_packet;

        [NonSerialized] long m_packetKey;

        [NonSerialized] DateTime m_timeQueued;
        [NonSerialized] DateTime m_timeLastAttempt;
        [NonSerialized] TimeSpan m_lifeTime;
        [NonSerialized] int m_tryCount;

        public TransportMessage(
            long id,
            long packetKey,
            TimeSpan lifeTime,
            object packet)
        {
            if (packet == null)
            {
                throw new ArgumentNullException("data", "Cannot create a ClientMessage with a null data object.");
            }

            m_Id = id;
            m_packet = packet;
            m_packetKey = packetKey;
            m_lifeTime = lifeTime;

            m_timeQueued = DateTime.Now;
            // MinValue marks that TrySend has not been called yet.
            m_timeLastAttempt = DateTime.MinValue;

            m_tryCount = 0;
        }

        public long Id
        {
            get { return m_Id; }
        }

        public object Packet
        {
            get { return m_packet; }
        }

        public DateTime TimeQueued
        {
            get { return m_timeQueued; }
        }

        public DateTime TimeLastAttempt
        {
            get { return m_timeLastAttempt; }
        }

        public long PacketKey
        {
            get { return m_packetKey; }
        }

        public TimeSpan LifeTime
        {
            get { return m_lifeTime; }
        }

        public int TryCount
        {
            get { return m_tryCount; }
        }

        /// <summary>
        /// Each call counts one attempt and stamps it with the local time.
        /// </summary>
        public void TrySend()
        {
            m_tryCount++;
            m_timeLastAttempt = DateTime.Now;
        }

        public bool Expired
        {
            get
            {
                // A zero lifetime means the message never expires. Otherwise, with a 30 s
                // lifetime, it is expired once more than 30 s have passed since queuing, but not
                // at exactly 30 s, because the comparison is strict.
                if (this.LifeTime == TimeSpan.Zero)
                    return false; // not expired
                else
                    return this.LifeTime < DateTime.Now.Subtract(this.TimeQueued);
            }
        }
    }
}
