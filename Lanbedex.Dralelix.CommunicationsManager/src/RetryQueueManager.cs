/*
 * Holds transport packets under 64-bit keys until they are removed, and on a timer decides which
 * to hand back for resending and which to drop after too many attempts. Callers add packets with
 * Add, record network acknowledgements with NetworkAck and take packets out with Remove. A
 * System.Threading.Timer started by StartScanning runs CheckRetryQueue at once and then every 30
 * seconds. Each scan asks every element whether its timeout has passed and asks the owner's
 * delegate whether the packet may go back to the transmit queue. Results go out through the resend
 * and failure events, and the timing rules come from a machine configuration that can be replaced
 * while running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.CommunicationsManager
{
    /// <summary>
    /// Manages the retry queue that is used to ensure that no incoming or outgoing transport packet is lost.
    /// </summary>
    class RetryQueueManager : IDisposable
    {
        #region Events
        public event TransportPacketsDelegate OnFailedTransportPackets;
        public event TransportPacketsDelegate OnSuccessTransportPackets;
        public event TransportPacketsDelegate OnResendTransportPackets;
        public event WriteErrorToLogDelegate OnError;
        #endregion

        #region Constants
        /// <summary>
        /// Scan period in milliseconds passed to the timer, so an expired timeout is only noticed
        /// at the next scan, up to about 30 seconds later.
        /// </summary>
        private const int RETRY_TIMER_PERIOD = 30000 ;  //check every 30 seconds
        #endregion
        #region Member variables
        private RetryQueueConfiguration m_retryConfiguration;
        /// <summary>
        /// Guards m_retryList; every read or write of the dictionary in this class takes it.
        /// </summary>
        private object m_listLock;
        /// <summary>
        /// Held only by CheckRetryQueue through TryEnter, so a timer tick that arrives while an
        /// earlier scan is still running is skipped rather than queued.
        /// </summary>
        private object m_processRetryLock;
        private Dictionary<long, RetryQueueElement> m_retryList;
        /// <summary>
        /// Mirrors m_retryList.Count so that Count can be read with Interlocked without taking
        /// m_listLock.
        /// </summary>
        private long m_retryCount;
        private bool m_isDisposed = false;
        private string m_name;
        /// <summary>
        /// Milliseconds; after a failed network ack an element becomes due once more than this plus
        /// one second has passed.
        /// </summary>
        private int m_totalPingTimeout;

        private Timer m_retryTimer;
        /// <summary>
        /// Supplied by the owner; CheckRetryQueue calls it with a packet that is due and resends
        /// the packet when it returns true.
        /// </summary>
        private ObjectArgBoolReturnDelegate IsRetryPacketToGoBackIntoTxQueue;
        #endregion

        #region Constructor
        public RetryQueueManager(ObjectArgBoolReturnDelegate IsRetryPacketToGoBackIntoTxQueueHandler, 
            string name, int totalPingTimeout, int commsVersion)
        {
            IsRetryPacketToGoBackIntoTxQueue = IsRetryPacketToGoBackIntoTxQueueHandler;            
            
            m_name = name;
            m_totalPingTimeout = totalPingTimeout;
            m_listLock = new object();
            m_processRetryLock = new object();
            m_retryList = new Dictionary<long, RetryQueueElement>();
            m_retryConfiguration = new RetryQueueConfiguration();
            // Loads the saved machine configuration, starting from the default-constructed object.
            m_retryConfiguration = ConfigurationManager.GetMachineConfiguration(m_retryConfiguration, "") as RetryQueueConfiguration;
            ConfigurationManager.OnMachineConfigurationChange += OnMachineConfigurationChanged;
            
            // When ResetTimeouts returns true, the configuration is saved back together with the
            // comms version passed in.
            if (m_retryConfiguration.ResetTimeouts())
            {
                m_retryConfiguration.CommsVersionLastUsed = commsVersion;
                ConfigurationManager.SetMachineConfiguration(m_retryConfiguration, "");
            }
            
            // The timer is created stopped, so nothing is scanned until StartScanning is called.
            m_retryTimer = new Timer(new TimerCallback(CheckRetryQueue), null, Timeout.Infinite, Timeout.Infinite);
        }
        #endregion

        #region Destructor
        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~RetryQueueManager()
        {
            Dispose();
        }

        public void Dispose()
        {
            // The flag turns every call after the first, including the one from the finalizer,
            // into a no-op.
            if (!m_isDisposed)
            {
                // Stops further ticks before disposing; a callback that is already running may
                // still finish.
                m_retryTimer.Change(Timeout.Infinite, Timeout.Infinite);
                m_retryTimer.Dispose();
                m_isDisposed = true;
                GC.SuppressFinalize(this);
            }
        }
        #endregion

        #region Public methods
        public void Clear()
        {
            lock (m_listLock)
            {
                m_retryList.Clear();
            }
            m_retryCount = 0;
        }

        public void StartScanning()
        {
            // A due time of 0 runs the first scan at once, then every RETRY_TIMER_PERIOD
            // milliseconds.
            m_retryTimer.Change(0, RETRY_TIMER_PERIOD);
        }

        public void StopScanning()
        {
            // Queued elements are kept, and scanning can be resumed with StartScanning.
            m_retryTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public long Count
        {
            get
            {
                // Interlocked.Read gives an untorn 64-bit read even on 32-bit platforms without
                // taking the list lock.
                return Interlocked.Read(ref m_retryCount);
            }
        }

        /// <summary>
        /// keys and transportPacket are parallel lists: the packet at index n is stored under the
        /// key at index n, so transportPacket needs at least as many entries as keys. A key already
        /// present is logged and skipped, and the older element is kept. New elements take the
        /// configuration that is current at this moment.
        /// </summary>
        public void Add(ArrayList keys, ArrayList transportPacket)
        {
            long key = 0;
            RetryQueueElement qe = null;
            lock (m_listLock)
            {
                for (int n = 0; n < keys.Count; n++)
                {
                    key = Convert.ToInt64(keys[n]);
                    if (m_retryList.ContainsKey(key))
                    {
                        MMTrace.TraceWarning(TraceCategory.TBD, "{0}: RetryQueueManager.Add: The key {1} is already in the retry list!", m_name,  key.ToString());
                        continue;
                    }
                    // Each element starts with one send counted and both of its timeout clocks set
                    // to now.
                    qe = new RetryQueueElement(transportPacket[n], m_retryConfiguration, m_totalPingTimeout, m_name);
                    m_retryList.Add(key, qe);
                }
                m_retryCount = m_retryList.Count;
            }
        }

        /// <summary>
        /// Takes the element out under the lock and returns its packet; eventType is used only in
        /// the log text. An unknown key, such as one already removed by an earlier ack, gives null
        /// and an error trace.
        /// </summary>
        public object Remove(long key, string eventType)
        {
            object transportPacket = null;

            lock (m_listLock)
            {
                if (m_retryList.ContainsKey(key))
                {
                    RetryQueueElement qe = m_retryList[key];
                    transportPacket = qe.TransportPacket;
                    m_retryList.Remove(key);
                    m_retryCount = m_retryList.Count;
                }
            }
          

            if (transportPacket == null)
            {
                MMTrace.TraceError(TraceCategory.TBD, m_name + " " + eventType + " ** Incoming event not in retry queue (RetryQueueManager.cs::Remove() Was it already removed by a duplicate ack? Key = " + key.ToString());
                return null;
            }
            return transportPacket;
        }

        /// <summary>
        /// Records success or failure on each element whose key is still queued and ignores keys
        /// that are not found. The ack removes nothing itself; a failed ack changes how
        /// IsTimeToRetry measures the timeout. Exceptions, such as a key that Convert.ToInt64
        /// cannot convert, are traced rather than thrown.
        /// </summary>
        public void NetworkAck(bool success, ArrayList keys)
        {
            try
            {
                RetryQueueElement qe;
                lock (m_listLock)
                {
                    foreach (object key in keys)
                    {
                        if (m_retryList.TryGetValue(Convert.ToInt64(key), out qe))
                        {
                            qe.SetNetworkAck(success);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(ex.ToString());
            }
        }
        #endregion Public methods

        #region Private methods
        /// <summary>
        /// Timer callback on a thread-pool thread. Elements at their attempt limit are collected
        /// for removal, and other due elements are either resent or have their timeout restarted.
        /// Events are raised after the enumeration but still inside m_listLock, so handlers run
        /// with the lock held and other threads calling Add, Remove or NetworkAck wait until the
        /// handlers return.
        /// </summary>
        private void CheckRetryQueue(object state)
        {
            // If another scan holds the lock, this call returns without doing anything.
            if (Monitor.TryEnter(m_processRetryLock))
            {
                try
                {
                    RetryQueueElement qe;
                    ArrayList retryPackets = new ArrayList();
                    ArrayList removePackets = new ArrayList();
                    ArrayList removeKeys = new ArrayList();
                    Dictionary<long, object> successfulAckPackets = new Dictionary<long, object>();
                    bool isRetry, retryForceTimeout;

                    lock (m_listLock)
                    {
                        foreach (KeyValuePair<long, RetryQueueElement> kvp in m_retryList)
                        {
                            qe = kvp.Value;
                            // Checked first, so an element at the limit is dropped even when it is
                            // also due. With MaximumAttempts 3 the count is 1 on Add and becomes 2
                            // and 3 on two resends, and the next scan removes the element.
                            if (qe.IsSentMaxNumberofAllowedTimes())
                            {
                                // Packets and keys are stored at the same index in two lists so
                                // that the removal loop below can pair them.
                                removePackets.Add(qe.TransportPacket);
                                removeKeys.Add(kvp.Key);
                            }
                            else
                            {
                                if (qe.IsTimeToRetry())
                                {
                                    isRetry = false;
                                    retryForceTimeout = false;
                                    // The owner's delegate is asked first; the forced path is only
                                    // tried when the delegate declines.
                                    if (this.IsRetryPacketToGoBackIntoTxQueue(qe.TransportPacket))
                                    {
                                        isRetry = true;
                                    }
                                    else if (qe.IsTimeToForceRetry())
                                    {
                                        // A forced resend happens once ForceResendTimeoutMinutes
                                        // have passed since the last actual send, and declined
                                        // retries do not reset that clock.
                                        retryForceTimeout = true;
                                        isRetry = true;
                                    }

                                    String cl = " Network Ack = " + qe.NetworkAck.ToString();
                                    
                                    if (isRetry)
                                    {
                                        if (retryForceTimeout)
                                        {
                                            MMTrace.TraceInformation(" ++++++ " + m_name + " CheckRetryQueue: Re-added packet due to FORCED retry timeout " + cl);
                                        }
                                        else
                                        {
                                            MMTrace.TraceInformation(" ++++++ " + m_name + " CheckRetryQueue: Re-added packet! " + cl);                                             
                                        }

                                        retryPackets.Add(qe.TransportPacket);
                                        // Counts the attempt and restarts the send clock and the
                                        // timeout clock.
                                        qe.UpdateSendValues();
                                    }
                                    else
                                    {
                                        // Restarts only the timeout clock used when no failed ack
                                        // is recorded; the force-resend clock keeps running from
                                        // the last send.
                                        qe.UpdateTimeoutTime();
                                        MMTrace.TraceInformation(" ------ " + m_name + " CheckRetryQueue:  Did NOT re-add packet!" + cl);
                                    }
                                }
                            }

                        }

                        // remove the packets whose network acks were successful ...
                        ArrayList removePacketKeys = new ArrayList();
                        foreach (KeyValuePair<long, object> kvp in successfulAckPackets)
                        {
                            this.m_retryList.Remove(kvp.Key);
                            removePacketKeys.Add(kvp.Value);
                        }

                        if (removePacketKeys.Count > 0 && OnSuccessTransportPackets != null )
                        {
                            this.OnSuccessTransportPackets(removePacketKeys);
                        }

                        long key = 0;
                        // Removal happens here rather than inside the foreach because a Dictionary
                        // cannot be changed while it is enumerated.
                        for (int n = 0; n < removePackets.Count; n++)
                        {
                            Lanbedex.Dralelix.Common.MMTrace.TraceInformation(m_name + " CheckRetryQueue: the packet " + removePackets[n].ToString() + " has timed out and is being removed from the retry queue!");
                            key = Convert.ToInt64(removeKeys[n]);
                            this.m_retryList.Remove(key);
                        }

                        if (removePackets.Count > 0)
                        {
                            // Failed packets are reported before resends, and the stored count is
                            // refreshed between the two events.
                            OnFailedTransportPackets(removePackets);
                        }
                        this.m_retryCount = this.m_retryList.Count;  
                        if(retryPackets.Count > 0)
                        {
                             OnResendTransportPackets(retryPackets);
                        }    
                    }
                }

                catch (Exception ex)
                {
                    // Any exception ends the scan early and is reported through OnError with a
                    // fixed code and traced; events not yet raised in this pass are not raised.
                    OnError("CCM_0001", ex.ToString());
                    MMTrace.TraceError(ex.ToString());
                }
                finally
                {
                    // Released in finally so that a failing scan does not block every later tick.
                    Monitor.Exit(m_processRetryLock);
                }
            }
        }

        /// <summary>
        /// Replaces the configuration only when the object passed in is a RetryQueueConfiguration.
        /// Elements already queued keep the object they were created with, so new timing applies
        /// only to packets added afterwards.
        /// </summary>
        private void OnMachineConfigurationChanged(object configObject, string tag)
        {
            RetryQueueConfiguration newConfiguration = configObject as RetryQueueConfiguration;

            if (newConfiguration != null)
            {
                m_retryConfiguration = newConfiguration;
            }

        }
        #endregion

        #region RetryQueueElement class
        /// <summary>
        /// Represents an element in the retry queue and keeps track of the time the event was last
        /// sent and the last time that an attempt was made to remove the element from the retry queue.
        /// </summary>
        protected class RetryQueueElement
        {
            /// <summary>
            /// NONE until SetNetworkAck is first called; after that it holds the latest result.
            /// </summary>
            public enum NETWORK_ACK
            {
                NONE,
                SUCCESS,
                FAILED
            }

            private object m_tranportPacket;
            private int m_NumberTimesSent;
            private DateTime m_lastSentTime;
            private DateTime m_lastTimeOut;
            /// <summary>
            /// Set by SetNetworkAck and read only when the latest ack failed.
            /// </summary>
            private DateTime m_networkAckTime;
            private int m_totalPingTimeout;
            private string m_name;
            private RetryQueueConfiguration m_configInfo;
            private NETWORK_ACK m_networkAck = NETWORK_ACK.NONE;

            public RetryQueueElement(object tranportPacket, RetryQueueConfiguration configInfo, int totalPingTimeout, string name)
            {
                m_configInfo = configInfo;
                m_tranportPacket = tranportPacket;
                m_NumberTimesSent = 1;
                m_totalPingTimeout = totalPingTimeout;
                m_lastTimeOut = DateTime.Now;
                m_lastSentTime = m_lastTimeOut;
                m_name = name;
            }

            public NETWORK_ACK NetworkAck
            {
                get { return this.m_networkAck; }
           }

            public void SetNetworkAck(bool succeeded)
            {
                m_networkAck = succeeded ? NETWORK_ACK.SUCCESS : NETWORK_ACK.FAILED;
                m_networkAckTime = DateTime.Now;
            }

            public object TransportPacket
            {
                get { return m_tranportPacket; }
            }

            /// <summary>
            /// After a failed ack the element is due once more than m_totalPingTimeout plus 1000 ms
            /// have passed since that ack; with 5000 that means more than 6 seconds. Resends clear
            /// neither the failed state nor its time, so the element stays due at every later scan
            /// until another ack is recorded. Otherwise it is due when more than TimeoutMinutes
            /// have passed since the last send or timeout restart.
            /// </summary>
            public bool IsTimeToRetry()
            {
                bool isTimeoutAfterNAck = false;
                if (m_networkAck == NETWORK_ACK.FAILED)
                {
                    TimeSpan span = DateTime.Now - m_networkAckTime;
                    isTimeoutAfterNAck = span.TotalMilliseconds > m_totalPingTimeout + 1000;
                    if (isTimeoutAfterNAck)
                    {
                        MMTrace.TraceWarning(m_name + " IsTimeToRetry returning true - timeout longer than ping after a  network NACK!");
                    }
                }
                else
                {
                    isTimeoutAfterNAck = (DateTime.Now - m_lastTimeOut).TotalMinutes > m_configInfo.TimeoutMinutes;
                }
                return isTimeoutAfterNAck;
            }

            /// <summary>
            /// Measured from the last send only, so UpdateTimeoutTime does not delay it.
            /// </summary>
            public bool IsTimeToForceRetry()
            {
                return(DateTime.Now - m_lastSentTime).TotalMinutes > m_configInfo.ForceResendTimeoutMinutes;
            }

            public void UpdateTimeoutTime()
            {
                m_lastTimeOut = DateTime.Now;
            }

            public void UpdateSendValues()
            {
                m_NumberTimesSent++;
                m_lastSentTime = DateTime.Now;
                m_lastTimeOut = m_lastSentTime;
            }

            public bool IsSentMaxNumberofAllowedTimes()
            {
                // Uses the configuration captured when the element was created, not the manager's
                // current one.
                return (m_NumberTimesSent >= m_configInfo.MaximumAttempts);
            }

            public override int GetHashCode()
            {
                // Hashes by the packet, so elements that hold the same packet get the same hash
                // code.
                return m_tranportPacket.GetHashCode();
            }
        }
        #endregion RetryQueueElement class
    }
}
