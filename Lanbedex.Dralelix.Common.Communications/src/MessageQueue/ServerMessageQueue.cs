using System.Collections.Generic;
using System.Collections.Specialized;
using Lanbedex.Dralelix.Common.Communications.MessageQueue;

namespace Lanbedex.Dralelix.Common.Communications.MessageQueue
{
    /// <summary>
    /// Keeps pending, awaiting and expired messages per client id. A client's three queues and its
    /// lock object are created together on that client's first LockClientQueue call and are never
    /// removed.
    /// </summary>
    public class ServerMessageQueue : MessageQueue
    {
        /// <summary>
        /// Guards only the four dictionaries. It is never held while waiting on a client's own
        /// lock.
        /// </summary>
        private object m_syncLock;
        private Dictionary<uint, object> m_clientLocks;

        private Dictionary<uint, OrderedDictionary> m_pendingQueue;
        private Dictionary<uint, OrderedDictionary> m_awatingQueue;
        private Dictionary<uint, OrderedDictionary> m_expiredQueue;

        public ServerMessageQueue(string name) : base(name)
        {
           m_syncLock = new object();
           m_clientLocks = new Dictionary<uint, object>();

           m_pendingQueue = new Dictionary<uint, OrderedDictionary>();
           m_awatingQueue = new Dictionary<uint, OrderedDictionary>();
           m_expiredQueue = new Dictionary<uint, OrderedDictionary>();
        }


        /// <summary>
        /// This method is used to retrieve the pending queue for the client.
        /// The pending queue is the dictionary that stores the messages that clients that are yet to be sent to the 
        /// client. 
        /// </summary>
        /// <param name="clientId">The client identifier.</param>
        /// <returns>The pending queue for the client with the given id.</returns>
        protected override System.Collections.Specialized.OrderedDictionary GetPendingQueue(uint clientId)
        {
            // Indexing throws KeyNotFoundException for a client that has never been locked.
            // Callers must call LockClientQueue first, which also creates the queue. The same
            // applies to the two getters below.
            lock (m_syncLock)
            {
                return m_pendingQueue[clientId];
            }
        }

        /// <summary>
        /// This method is used to retrieve the awaiting queue for the client. The 
        /// awaiting queue is the dictionary where messages are transferred to once the response has been received.  This 
        /// is for messages where there is a request and response function. For clients that are remoting, this is whenever 
        /// a remote method has been triggered for this client. For clients that are polling, the response is not stored in 
        /// this queue - the response is sent back directly to the client when the polling method is called.
        /// </summary>
        /// <param name="clientId">The client identifier.</param>
        /// <returns>The awaiting queue for the client with the given id.</returns>
        protected override System.Collections.Specialized.OrderedDictionary GetAwaitingQueue(uint clientId)
        {
            lock (m_syncLock)
            {
                return m_awatingQueue[clientId];
            }
        }

        /// <summary>
        /// This method is used to retrieve the expired queue for the client. The expired queue
        /// is the dictionary into which messages in the awaiting queue will be transferred for clients
        /// that have crashed or not responded to the message being sent to them within a certain time. 
        /// This can happen if the client has ended un-gracefully. 
        /// The expired queue is used for clients that have yet to return an ExchangeMessages remoting or polling call, but have
        /// been requested to do so.
        /// It eventually clears out the expired messages after a configured time period.
        /// </summary>
        /// <param name="clientId">The client identifier.</param>
        /// <returns>The expired queue for the client with the given id.</returns>
        protected override System.Collections.Specialized.OrderedDictionary GetExpiredQueue(uint clientId)
        {
            lock (m_syncLock)
            {
                return m_expiredQueue[clientId];
            }
        }


        /// <summary>
        /// This method is used to lock the client-specific queue - 
        /// and should only be locked with the UnlockClientQueue method.
        /// It is used to make the
        /// queue operations thread-safe.
        /// </summary>
        /// <param name="clientId">The client identifier.</param>
        protected override void LockClientQueue(uint clientId)
        {
            {
                object clientLockObject;
                lock (m_syncLock)
                {
                    // The first lock for an id creates its lock object and all three queues under
                    // m_syncLock. This keeps the four dictionaries holding the same set of ids.
                    if (!m_clientLocks.TryGetValue(clientId, out clientLockObject))
                    {
                        clientLockObject = new object();
                        m_clientLocks.Add(clientId, clientLockObject);
                        m_pendingQueue.Add(clientId, new OrderedDictionary());
                        m_awatingQueue.Add(clientId, new OrderedDictionary());
                        m_expiredQueue.Add(clientId, new OrderedDictionary());
                    }
                }

                // The client lock is entered after m_syncLock is released. A thread waiting on one
                // busy client therefore never blocks other clients. It also avoids a deadlock,
                // because UnlockClientQueue needs m_syncLock to find the lock object. Monitor is
                // reentrant, so a thread that locks twice must unlock twice.
                System.Threading.Monitor.Enter(clientLockObject);
            }
        }


        
        /// <summary>
        /// This method is used to unlock the client-specific queue - and should only be unlocked
        /// after a call to <see cref="LockClientQueue"/> has first been made.
        /// </summary>
        /// <param name="clientId">The client identifier.</param>
        protected override void UnlockClientQueue(uint clientId)
        {
            {
                object clientLockObject;
                lock (m_syncLock)
                {
                    // An id that was never locked is skipped silently.
                    if (m_clientLocks.TryGetValue(clientId, out clientLockObject))
                    {
                        // Monitor.Exit throws SynchronizationLockException unless the calling
                        // thread holds this client's lock. Lock and unlock must therefore run on
                        // the same thread.
                        System.Threading.Monitor.Exit(clientLockObject);
                    }
                }
            }
        }

    }
}
