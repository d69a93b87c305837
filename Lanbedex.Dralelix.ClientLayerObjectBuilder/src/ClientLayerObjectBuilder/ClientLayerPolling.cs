using System;
using System.Linq;
using System.Threading;
using Lanbedex.Dralelix.CommunicationsManager.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.ClientLayerObjectBuilder
{
    /// <summary>
    /// Runs the communications manager's polling tasks on one background thread. Start and Stop are
    /// not synchronised with each other, so they are expected to be called from a single
    /// controlling thread.
    /// </summary>
    public class ClientLayerPolling
    {
        Thread m_clientLayerPollThread;
        ICommunicationsManager m_communicationsManager;
        TimeSpan m_sleepTime = new TimeSpan(0,0,5);

        /// <summary>
        /// Constructor of ClientLayerPolling class.
        /// </summary>
        /// <param name="communicationsManager">Communication Manager Instance</param>
        public ClientLayerPolling(ICommunicationsManager communicationsManager)
        {
            m_communicationsManager = communicationsManager;
        }

        /// <summary>
        /// This method create a polling thead
        /// </summary>
        public void Start()
        {
            // A second Start while a thread exists does nothing, so only one polling thread runs
            // at a time.
            if (m_clientLayerPollThread == null)
            {
                m_clientLayerPollThread = new Thread(ClientLayerPollHandler);
                // As a background thread it never keeps the process alive on shutdown, even if
                // Stop is never called.
                m_clientLayerPollThread.IsBackground = true;
                m_clientLayerPollThread.Name = "ClientLayerPollingThread";
                m_clientLayerPollThread.Start();
            }
        }

        /// <summary>
        /// This method interrupts the polling thread
        /// </summary>
        public void Stop()
        {
            if (m_clientLayerPollThread != null)
            {
                // Interrupt wakes the thread out of Thread.Sleep with ThreadInterruptedException,
                // which ends the loop without waiting out the rest of the five seconds.
                m_clientLayerPollThread.Interrupt();

                // If the poll call itself takes longer than five seconds, the thread is aborted
                // rather than left running.
                if (!m_clientLayerPollThread.Join(TimeSpan.FromSeconds(5)))
                {
                    m_clientLayerPollThread.Abort();
                }

                // Clearing the field lets a later Start create a new thread.
                m_clientLayerPollThread = null;
            }
        }

        /// <summary>
        /// This is the main thread function for Polling. Every polling cycle it
        /// runs the polling tasks of the communications manager.
        /// </summary>
        private void ClientLayerPollHandler()
        {
            // The loop only ends through the interrupt break or an abort, because IsAlive is true
            // for the thread that is running this code.
            while (m_clientLayerPollThread.IsAlive)
            {
                try
                {
                    // The inner catch logs failures from one poll and keeps polling; the outer
                    // catch only sees the interrupt raised during the sleep.
                    try
                    {
                        // Send any pending events that need to be transmitted to the server.
                        m_communicationsManager.OnPollingTasks();
                    }
                    catch(Exception ex)
                    {
                        MMTrace.TraceError("Error in ClientLayerPollHandler : " + ex.ToString());
                    }
                    
                    // Give plenty of time to other threads to process stuff.
                    Thread.Sleep(m_sleepTime);
                }
                catch(ThreadInterruptedException)
                {
                    break;
                }
            }
        }
    }
}
