namespace Lanbedex.Dralelix.CommunicationsManager
{
    using Common;
    using Common.PlatformIndependent.SerialisationObjects;
    using System;
    using System.Threading;

    internal class Executor : IDisposable
    {
        #region Fields
        /// <summary>
        /// Run delegate timer (every 1 seconds)
        /// </summary>
        private const int TIMERINTERVAL = 1000;

        /// <summary>
        /// Request delegate timer (every 1 seconds)
        /// </summary>
        private Timer m_Timer;

        /// <summary>
        /// Get next message from communications buffer
        /// </summary>
        private ObjectReturnDelegate GetMessage;

        /// <summary>
        /// Send next message for proessing
        /// </summary>
        private ObjectArgDelegate SendMessage;

        /// <summary>
        /// Check to see if a message is available for sending
        /// </summary>
        private BoolDelegate AreMessagesAvailable;

        private bool m_isDisposed = true;

        private object m_runLock = new object();

        private DateTime m_lastProcessed = DateTime.Now;
        #endregion

        #region Constructor and Finalizer
        /// <summary>
        /// Constructor
        /// </summary>
        public Executor(ObjectReturnDelegate GetNextQueuedMessage, ObjectArgDelegate SendOutGoingMessage, BoolDelegate AreQueuedMessageAvailable)
        {
            GetMessage = GetNextQueuedMessage;
            SendMessage = SendOutGoingMessage;
            AreMessagesAvailable = AreQueuedMessageAvailable;
            // Infinite due time and period keep the timer idle until Start, so no tick fires
            // during construction.
            m_Timer = new Timer(Run, null, Timeout.Infinite, Timeout.Infinite);
            m_isDisposed = false;
        }

        /// <summary>
        /// Dispose and remove objects
        /// </summary>
        ~Executor()
        {
            Dispose();
        }
        #endregion

        #region Interface IDisposable
        public void Dispose()
        {
            if (!m_isDisposed)
            {
                Stop();

                // Stop only blocks new ticks; the timer is disposed only if no Run currently holds
                // the lock.
                if (Monitor.TryEnter(m_runLock))
                {
                    m_Timer.Dispose();
                    Monitor.Exit(m_runLock);
                }

                m_isDisposed = true;
                GC.SuppressFinalize(this);
            }
        }
        #endregion

        #region Control Methods
        /// <summary>
        /// Starts the executor
        /// </summary>
        public void Start()
        {
            try
            {
                // Due time 0 runs the first check at once, then every 1000 ms.
                m_Timer.Change(0, TIMERINTERVAL);
            }
            catch (Exception exc)
            {
                MMTrace.TraceError(exc.Message);
            }
        }

        /// <summary>
        /// Stops the executor
        /// </summary>
        public void Stop()
        {
            try
            {
                // Calling Change on a disposed timer throws; the error is logged, not rethrown.
                m_Timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            catch (Exception exc)
            {
                MMTrace.TraceError(exc.Message);
            }
        }
        #endregion

        #region System events
        /// <summary>
        /// Process queued messages
        /// </summary>
        private void Run(object state)
        {
            if (m_runLock == null) { return; }

            // The stamp is only refreshed when a tick gets the lock, so with one-second ticks this
            // warns each second while one send stays blocked past two minutes.
            if (m_lastProcessed < DateTime.Now.AddMinutes(-2))
            {
                MMTrace.TraceWarning("Executor thread has not been call for over 2 minutes since " + m_lastProcessed.ToString());
            }

            // Check that the lock is free before running
            if (Monitor.TryEnter(m_runLock))
            {
                m_lastProcessed = DateTime.Now;

                // Process messages
                try
                {
                    // At most one message is sent per tick, so at most one per second.
                    if (AreMessagesAvailable())
                    {
                        object msgOutGoing = GetMessage();

                        // Check that the message is valid
                        if (msgOutGoing != null)
                        {
                            MMTrace.TraceInformation("        -> SendMessage " + msgOutGoing.GetType().ToString());

                            if (msgOutGoing is BusinessModelServerTransportPacket)
                                MMTrace.TraceInformation("BusModel Transport sent " + DateTime.Now.Second.ToString());

                            // Send the next message
                            SendMessage(msgOutGoing);
                        }
                    }
                }
                catch (Exception exc)
                {
                    MMTrace.TraceError(exc.Message);
                }
                finally
                {
                    // Release communications objects
                    Monitor.Exit(m_runLock);
                }
            }

        }
        #endregion
    }
}
