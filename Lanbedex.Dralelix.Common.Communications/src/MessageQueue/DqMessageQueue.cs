using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;

namespace Lanbedex.Dralelix.Common.Communications.MessageQueue
{
    /// <summary>
    /// Per-client message store with three queues. Pending holds messages to send, awaiting holds
    /// messages sent but not confirmed, and expired holds messages waiting to be collected. Derived
    /// classes map clientId to queues and locks. Each public method holds the client's lock for its
    /// whole body and releases it in finally.
    /// </summary>
    public abstract class MessageQueue
    {
        private long m_messageId;
        private string m_name;

        public MessageQueue(string name)
        {
            m_name = name;
            m_messageId = 0;
        }

        // Derived classes must override these.

        protected abstract OrderedDictionary GetPendingQueue(uint clientId);
        protected abstract OrderedDictionary GetAwaitingQueue(uint clientId);
        protected abstract OrderedDictionary GetExpiredQueue(uint clientId);
        protected abstract void LockClientQueue(uint clientId);
        protected abstract void UnlockClientQueue(uint clientId);

        // Helper class methods.
        //

        private void TraceMessage(string format, params object[] args)
        {
            MMTrace.TraceInformation(String.Format("{0}: MessageQueue: ", m_name) + String.Format(format, args));
        }

        /// <summary>
        /// Ids start at 0 and rise by one per message. They stay unique within this instance until
        /// the counter wraps to 0.
        /// </summary>
        private long GenerateNextId()
        {
            if (m_messageId >= Int64.MaxValue)
            {
                TraceMessage("reached max value for a long; starting over again.");
                m_messageId = 0;
            }

            // The reset above keeps checked from firing: the largest value ever incremented is
            // Int64.MaxValue - 1.
            return checked((m_messageId++));
        }

        // clientId is used to find a queue.
        // This method does not do LockClientQueue, UnlockClientQueue.
        protected long AddPacket(
            bool injectionMode, // If true, the message is inserted at the front of the pending queue.
            uint clientId,
            long packetKey,
            TimeSpan packetLifeTime,
            Object packet)
        {
            // Messages are keyed by the generated Id, not by packetKey. A null packet throws
            // ArgumentNullException here, before anything is queued.
            TransportMessage clientMessage = new TransportMessage(GenerateNextId(), packetKey, packetLifeTime, packet);

            OrderedDictionary pendingQueue = GetPendingQueue(clientId);
            OrderedDictionary awaitingQueue = GetAwaitingQueue(clientId);

            // Fresh ids collide only after a wrap. The message is then dropped, but its Id is
            // still returned.
            if (pendingQueue.Contains(clientMessage.Id) == false &&
                awaitingQueue.Contains(clientMessage.Id) == false)
            {
                // An injected message goes ahead of everything already pending, so the next
                // GetMessagesToSend sends it first.
                if (injectionMode == true)
                    pendingQueue.Insert(0, clientMessage.Id, clientMessage);
                else
                    pendingQueue.Add(clientMessage.Id, clientMessage);

                TraceMessage("AddPacket: Client: {0}, Message Id: {1}, Inject: {2}", clientId, clientMessage.Id,
                             injectionMode);
            }
            else
            {
                TraceMessage("AddPacket: Client: {0}, Message Id: {1} failed, key already in the queue", clientId,
                             clientMessage.Id);
            }

            return clientMessage.Id;
        }

        // Public methods
        //

        public long Add(
            bool injectMode,
            // If true, we try to inject the message into a queue
            uint clientId,
            long packetKey,
            TimeSpan packetLifeTime,
            Object packet)
        {
            LockClientQueue(clientId);
            try
            {
                return AddPacket(injectMode, clientId, packetKey, packetLifeTime, packet);
            }
            finally
            {
                UnlockClientQueue(clientId);
            }
        }

        /// <summary>
        /// Returns and empties the expired queue, so each expired message is handed out once. An
        /// empty queue gives an empty array.
        /// </summary>
        public TransportMessage[] GetExpiredMessages(uint clientId)
        {
            LockClientQueue(clientId);
            try
            {
                OrderedDictionary expiredQueue = GetExpiredQueue(clientId);

                TransportMessage[] result = (TransportMessage[]) Array.CreateInstance(typeof (TransportMessage),
                                                                                      expiredQueue.Count);
                expiredQueue.Values.CopyTo(result, 0);
                expiredQueue.Clear();

                return result;
            }
            finally
            {
                UnlockClientQueue(clientId);
            }
        }

        /// <summary>
        /// Get confirmed messages by IDs.
        /// The successfully processed messages are removed off the queue.
        /// The messages that failed are kept until they expire.
        /// Messages are normally in the awaiting queue; those queued to be sent again are in the pending queue.
        /// </summary>
        public TransportMessage[] GetConfirmedMessagesByIds(uint clientId, long[] Ids)
        {
            List<TransportMessage> result = new List<TransportMessage>();

            LockClientQueue(clientId);
            try
            {
                OrderedDictionary pendingQueue = GetPendingQueue(clientId);
                OrderedDictionary awaitingQueue = GetAwaitingQueue(clientId);

                // Ids that are not found are traced and skipped; this includes ids already
                // confirmed or expired. A repeated id is returned only once, because the first
                // match removes it.
                foreach (long Id in Ids)
                {
                    if (awaitingQueue.Contains(Id))
                    {
                        result.Add((TransportMessage) awaitingQueue[Id]);
                        awaitingQueue.Remove(Id);

                        TraceMessage("GetConfirmedMessagesByIds: Client: {0}, confirmed message: {1}", clientId, Id);
                    }
                    else if (pendingQueue.Contains(Id))
                    {
                        result.Add((TransportMessage) pendingQueue[Id]);
                        pendingQueue.Remove(Id);

                        TraceMessage("GetConfirmedMessagesByIds: Client: {0}, confirmed message: {1}", clientId, Id);
                    }
                    else
                    {
                        // The messages marked as expired, for example, are no longer in any queue.

                        TraceMessage("GetConfirmedMessagesByIds: Client: {0}, Messsage not found: {1}", clientId, Id);
                    }
                }
            }
            finally
            {
                UnlockClientQueue(clientId);
            }

            return result.ToArray();
        }

        /// <summary>
        /// For this client, get a number of messages (maxCount non-expired pending messages).
        /// Add those message to the awaiting queue, they are still around until the client confirms
        /// it received the messages or until the time expires in which case we will want to try send
        /// again.
        /// </summary>
        public TransportMessage[] GetMessagesToSend(uint clientId, int maxCount, out int messagesLeft)
        {
            messagesLeft = 0;

            List<TransportMessage> result = new List<TransportMessage>();

            LockClientQueue(clientId);

            try
            {
                OrderedDictionary pendingQueue = GetPendingQueue(clientId);
                OrderedDictionary awaitingQueue = GetAwaitingQueue(clientId);
                OrderedDictionary expiredQueue = GetExpiredQueue(clientId);

                // The awaiting queue still contains messages that have been send but the client failed to sent us confirmation
                // that the messages were received. We will choose to try to send those messages again on the asumption that they
                // were lost during transmission.

                int i;
                TransportMessage message;

                // The loop walks backwards so that RemoveAt(i) does not shift entries not yet
                // visited. Every awaiting message leaves the awaiting queue. Unexpired ones go
                // back to pending; expired ones go to the expired queue.
                for (i = awaitingQueue.Count - 1; i >= 0; i--)
                {
                    message = (TransportMessage) awaitingQueue[i];

                    if (message.Expired == false)
                    {
                        if (pendingQueue.Contains(message.Id) == false)
                        {
                            // Re-queued messages are appended after those already pending. Because
                            // of the backward walk, they end up in reverse of their awaiting
                            // order.
                            pendingQueue.Add(message.Id, message);

                            TraceMessage("GetByClientId: Client: {0}, Messsage delivery has not been confirmed, will try to send again: {1}", clientId, message.Id);
                        }
                    }
                    else
                    {
                        if (expiredQueue.Contains(message.Id) == false)
                        {
                            expiredQueue.Add(message.Id, message);

                            TraceMessage("GetByClientId: Client: {0}, Messsage Expired: {1}", clientId, message.Id);
                        }
                    }

                    awaitingQueue.RemoveAt(i);
                }

                // A maxCount of zero or less means no limit. Example: maxCount 0 with 7 pending
                // sends up to 7.
                int localMaxCount = maxCount;

                if (localMaxCount <= 0 || localMaxCount > pendingQueue.Count)
                    localMaxCount = pendingQueue.Count;

                // Expired messages met at the front move to the expired queue and do not count
                // towards the limit.
                while (pendingQueue.Count > 0 && localMaxCount > 0)
                {
                    message = (TransportMessage) pendingQueue[0];

                    if (message.Expired == false)
                    {
                        message.TrySend();

                        TraceMessage("GetByClientId: Client: {0}, Messsage: {1}, Attempt: {2}", clientId, message.Id,
                                     message.TryCount);

                        // A sent message stays in awaiting until it is confirmed. Otherwise the
                        // next call resends it unless it has expired.
                        awaitingQueue.Add(message.Id, message);

                        result.Add(message);
                        localMaxCount--;
                    }
                    else
                    {
                        expiredQueue.Add(message.Id, message);

                        TraceMessage("GetByClientId: Client: {0}, Messsage Expired: {1}", clientId, message.Id);
                    }

                    pendingQueue.RemoveAt(0);
                }

                // Counts pending messages not taken this time; some of them may have expired
                // since.
                messagesLeft = pendingQueue.Count;
            }
            finally
            {
                UnlockClientQueue(clientId);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Expired messages are not included in either count.
        /// </summary>
        public void GetMessagesCount(uint clientId, out int pending, out int awating)
        {
            LockClientQueue(clientId);
            try
            {
                OrderedDictionary pendingQueue = GetPendingQueue(clientId);
                OrderedDictionary awaitingQueue = GetAwaitingQueue(clientId);
                pending = pendingQueue.Count;
                awating = awaitingQueue.Count;
            }
            finally
            {
                UnlockClientQueue(clientId);
            }
        }
    }

    /// <summary>
    /// One set of queues and one lock is shared by all clients. clientId is ignored, so every
    /// client sees the same messages.
    /// </summary>
    public class ClientMessageQueue : MessageQueue
    {
        private object m_queueLock;
        private OrderedDictionary m_pendingMessages; // Not yet send.
        private OrderedDictionary m_awaitingMessages; // Already send but delivery not confirmed.
        private OrderedDictionary m_expiredMessages; // Expired, waiting to be cleared.

        public ClientMessageQueue(string name) : base(name)
        {
            m_queueLock = new object();
            m_pendingMessages = new OrderedDictionary();
            m_awaitingMessages = new OrderedDictionary();
            m_expiredMessages = new OrderedDictionary();
        }

        protected override OrderedDictionary GetPendingQueue(uint clientId)
        {
            return m_pendingMessages;
        }

        protected override OrderedDictionary GetAwaitingQueue(uint clientId)
        {
            return m_awaitingMessages;
        }

        protected override OrderedDictionary GetExpiredQueue(uint clientId)
        {
            return m_expiredMessages;
        }

        protected override void LockClientQueue(uint clientId)
        {
            // Monitor.Exit must run on the thread that entered. Each public method pairs these
            // calls in try/finally on one thread.
            Monitor.Enter(m_queueLock);
        }

        protected override void UnlockClientQueue(uint clientId)
        {
            Monitor.Exit(m_queueLock);
        }
    }
}
