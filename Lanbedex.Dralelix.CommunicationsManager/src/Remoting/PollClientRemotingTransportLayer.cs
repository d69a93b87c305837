/*
 * Client-side transport that queues outgoing packets and trades them with a server remote object
 * by polling over a gtcp URL. Start runs a background thread that, each round, waits on
 * m_sleepEvent for the poll interval, makes sure a server proxy exists, and sends queued messages
 * together with the ids of messages it received in the previous round. It then passes received
 * messages to OnIncomingTransportPacket and raises OnNetworkAck for queue entries the server
 * confirmed or that expired. SendTransportPacketNow wakes the thread early, and Stop ends it. A
 * failed exchange calls Disconnect, which drops the proxy so the next round fetches a new one.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Remoting;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Channels;


using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.Communications;
using Lanbedex.Dralelix.Common.Communications.MessageQueue;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets;

using Belikov.GenuineChannels;
using Belikov.GenuineChannels.GenuineExceptions;
using Belikov.GenuineChannels.Connection;
using Belikov.GenuineChannels.TransportContext;
using Belikov.GenuineChannels.DotNetRemotingLayer;

using ConfigurationManager = Lanbedex.Dralelix.Common.ConfigurationManager;

namespace Lanbedex.Dralelix.CommunicationsManager.Remoting
{
    public class PollClientRemotingTransportLayer
        : ICommunicationTranportLayer
    {
        private string m_name;
        private string m_serverRemoteObjectUri;
        private int m_defaultPort;

        /// <summary>
        /// Starts at the library's version and can be overwritten by the server's reply in
        /// RequestClientId; every packet conversion in this class uses the current value.
        /// </summary>
        private int m_commsVersion;

        /// <summary>
        /// Zero until SetClientId is called; each queue call is keyed by the value current at the
        /// time of that call.
        /// </summary>
        private UInt32 m_clientId;

        private ClientConnectionConfigurationRemoting m_config;

        private bool m_isDisposed;

        /// <summary>
        /// Written by callers through SendTransportPacketEx and read by the poll thread, so both
        /// sides share it.
        /// </summary>
        private ClientMessageQueue m_messageQueue;

        /// <summary>
        /// Null until Connect builds a proxy, and set back to null by Disconnect so the next
        /// Connect fetches a new one.
        /// </summary>
        private IPollServerCommunicationsRemoteObject m_serverCommunicationsRemoteObject;

        private bool m_hasConnection;
        
        private Thread     m_pollThread;
        /// <summary>
        /// Auto-reset, so one Set releases a single wait and several Sets made before that wait
        /// count as one wake-up.
        /// </summary>
        private AutoResetEvent m_sleepEvent;                
        /// <summary>
        /// Loop flag for PollThreadMethod; cleared by Stop or by a ThreadInterruptedException.
        /// </summary>
        private bool m_poolThreadAlive;


        /// <summary>
        /// m_defaultPort must be assigned before ReadConfiguration runs, because that method uses
        /// it to fill a zero port.
        /// </summary>
        public PollClientRemotingTransportLayer(string name, string serverRemoteObjectUri, int defaultPort)
        {
            m_name = name;
            m_serverRemoteObjectUri = serverRemoteObjectUri;
            m_commsVersion = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.CommsVersion.Version;

            m_clientId = 0;
            m_isDisposed = false;

            m_defaultPort = defaultPort;
            
            m_messageQueue = new ClientMessageQueue(name);
            
            m_sleepEvent = new AutoResetEvent(false);

            ReadConfiguration();
            // Registers the client channel once, at construction, before any proxy is requested.
            GenuineChannelsUtils.RegisterChannel("ClientLayer", 0);        
        }

        /// <summary>
        /// Loads the machine configuration stored under m_name and fills in values that are
        /// missing.
        /// </summary>
        private void ReadConfiguration()
        {            
            m_config = new ClientConnectionConfigurationRemoting();            
            m_config = ConfigurationManager.GetMachineConfiguration(m_config, m_name) as ClientConnectionConfigurationRemoting;

            // A stored port of 0 is replaced by the constructor's default, e.g. config 0 with
            // default 9000 gives 9000.
            if(m_config.PortNumber == 0)
            {
                m_config.PortNumber = m_defaultPort;
            }

            // An empty server address is taken from the general client configuration under the
            // same name, and the merged settings are saved back, including any port defaulted
            // above.
            if (string.IsNullOrEmpty(m_config.ServerAddress))
            {
                ClientConnectionConfiguration clientConfig = new ClientConnectionConfiguration();
                clientConfig = ConfigurationManager.GetMachineConfiguration(clientConfig, m_name) as ClientConnectionConfiguration;
                m_config.ServerAddress = clientConfig.ServerAddress;
                ConfigurationManager.SetMachineConfiguration(m_config, m_name);
            }
        }

        private string GetIPAddress(string ipAddress)
        {
            string ipaddressResolved = ipAddress;

            if(ipAddress != "0.0.0.0")
            {
                try
                {                
                    IPAddress[] resolved =  System.Net.Dns.GetHostAddresses(ipAddress);                                        
                    // An empty or failed lookup leaves the input string as the result, so a name
                    // that cannot be resolved is still used as written.
                    if(resolved != null && resolved.Length > 0 && resolved[0] != null)
                    {                  
                        ipaddressResolved = resolved[0].ToString();
                    }
                }
                catch (Exception e)
                {
                    MMTrace.TraceWarning("Could not resolve " + ipAddress + "(" +e.Message +")");
                }
            }

            return ipaddressResolved;
        }
        


        private void GetServerRemoteObject()
        {
            String ipAddress = GetIPAddress(m_config.ServerAddress);            

            try
            {
                MMTrace.TraceInformation(m_name + ": getting remote server object: ip = " + ipAddress + ", Server Port = " + m_config.PortNumber.ToString());
                // Activator.GetObject only creates a proxy; the server is first contacted when a
                // method is called on it.
                m_serverCommunicationsRemoteObject =
                  (IPollServerCommunicationsRemoteObject)Activator.GetObject(typeof(IPollServerCommunicationsRemoteObject),
                  "gtcp://" + ipAddress + ":" + m_config.PortNumber.ToString() + "/" + m_serverRemoteObjectUri);
            }
            catch (Exception e)
            {
                // On failure the proxy stays null, so the next exchange throws and the poll loop
                // calls Disconnect.
                MMTrace.TraceError(m_name + " IP Address is " + ipAddress + " " + e.ToString());
            }
        }

        
        #region Event declarations

        public event EventVoidDelegate OnConnect;
        public event EventVoidDelegate OnConnectionNoClientId;
        public event EventVoidDelegate OnDisconnected;
        public event ObjectArgDelegate OnIncomingTransportPacket;
        public event OnErrorLogDelegate OnWriteErrorToLog;
        public event OnNetworkAckDelgate OnNetworkAck; 


        #endregion
        
        #region Poll thread methods

        /// <summary>
        /// One iteration is one round trip: wait, connect, exchange, dispatch received messages,
        /// then report confirmed and expired messages.
        /// </summary>
        private void PollThreadMethod()
        {
            
            int pollInterval = m_config.PollInterval;

            // Used both as the number of queued messages to send and as the number requested from
            // the server; a ServerDidNotReply cuts it to 1 for a single round.
            int totalMessagesToRetrieveFromServer = m_config.MessageBatchSize;

            int messageBatchSize = 0;
            int recievedModeMessageCount = 0;

            // Ids received in the last successful exchange, sent back as confirmations in the next
            // one; starts empty.
            long[] lastBatchClientConfirmedKeys= new long[0];


            while (m_poolThreadAlive)
            {
                try
                {
                    pollInterval = m_config.PollInterval;

                    // Skips the wait when the queue's count or the server's count exceeds the
                    // batch size, so a backlog drains at once; with batch size 50, a server count
                    // of 120 makes the next wait 0.
                    if (messageBatchSize > m_config.MessageBatchSize || recievedModeMessageCount > m_config.MessageBatchSize)
                    {
                        pollInterval = 0;
                    }

                    // The interval is in seconds; the wait ends early when SendTransportPacketNow
                    // or Stop sets the event.
                    m_sleepEvent.WaitOne(TimeSpan.FromSeconds(pollInterval), false);

                    int sendCount, confirmReceiveCount;

                    // These counts are only traced and do not change what the round does.
                    m_messageQueue.GetMessagesCount(m_clientId, out sendCount, out confirmReceiveCount);

                    MMTrace.TraceInformation(TraceCategory.General, "ClientPollThread: {0}, messages pending: {1}, awating confirmation: {2}", 
                                            m_name, sendCount, confirmReceiveCount);

                    

                    // Connect only builds a proxy when none exists, so this step is cheap on every
                    // round after the first.
                    Connect();

                    try
                    {
                        ExchangeEntry messageExchange = new ExchangeEntry();

                        messageExchange.messages = m_messageQueue.GetMessagesToSend(m_clientId, totalMessagesToRetrieveFromServer, out messageBatchSize);
                        // Because this array is only replaced after a successful exchange,
                        // confirmations are sent again if the exchange fails.
                        messageExchange.confirmedKeys = lastBatchClientConfirmedKeys;

                        MMTrace.TraceInformation(TraceCategory.General, "ClientPollThread: {0}, sending  messages: {1}, confirmed keys: {2}", 
                                                   m_name, messageExchange.messages.Length, messageExchange.confirmedKeys.Length);


                        DateTime timeNow = DateTime.Now;

                        try
                        {
                            // messageExchange is replaced by the server's reply, which carries
                            // both incoming messages and the ids of our messages the server has
                            // confirmed.
                            messageExchange = m_serverCommunicationsRemoteObject.ExchangeMessages(m_clientId, m_commsVersion, messageExchange, totalMessagesToRetrieveFromServer, out recievedModeMessageCount);
                        }
                        catch (ServerDidNotReply)
                        {
                            //could not send pacets bacause of serialisation, reduce batch size
                            totalMessagesToRetrieveFromServer = 1;

                            MMTrace.TraceError(TraceCategory.General, "ClientPollThread: {0}, server did not reply, try to reduce batch size: {1}", 
                                                 m_name, totalMessagesToRetrieveFromServer);
                            // The proxy and the connection state are kept; the next round retries
                            // with a batch of 1, and a success restores the configured size.
                            continue;
                        }
                        
                        catch (Exception e)
                        {
                            MMTrace.TraceError(TraceCategory.General, "ClientPollThread: {0}, Exception: {1}", m_name, e);
                            // Drops the proxy and raises OnDisconnected if a connection had been
                            // reported; the next round's Connect fetches a new proxy.
                            Disconnect();
                            continue;
                        }

                        TimeSpan deltaTime = DateTime.Now.Subtract(timeNow);
                        MMTrace.TraceInformation(TraceCategory.General, "ClientPollThread: {0}, received messages: {1}, confirmed keys: {2}, done in: {3:f2} secs", 
                                                   m_name, messageExchange.messages.Length, messageExchange.confirmedKeys.Length, deltaTime.TotalSeconds);
                        
                        totalMessagesToRetrieveFromServer = m_config.MessageBatchSize;

                        // OnConnect fires once per connection span, because Disconnect resets
                        // m_hasConnection.
                        if (!m_hasConnection && OnConnect != null)
                        {
                            m_hasConnection = true;

                            OnConnect();
                        }

                        timeNow = DateTime.Now;
                        List<long> keys = new List<long>();

                        foreach (TransportMessage message in messageExchange.messages)
                        {
                            if (OnIncomingTransportPacket != null)
                            {
                                try
                                {
                                    MMTrace.TraceInformation(TraceCategory.General, "ClientPollThread: {0}, recived message: {1}", m_name, message.Id);
                                    object transportPacket = CommsPacketsUtils.CreateTransportPacketFromCommsPacket(message.Packet, m_commsVersion);
                                    OnIncomingTransportPacket(transportPacket);
                                }
                                catch (Exception e)
                                {
                                    MMTrace.TraceError(e.ToString());
                                }
                            }

                            // Each received id is confirmed, even when no handler is attached or
                            // the handler throws, so the server does not resend it.
                            keys.Add(message.Id);
                        }

                        // Held until the next round, where it goes out as the confirmedKeys of the
                        // request.
                        lastBatchClientConfirmedKeys = keys.ToArray();

                        deltaTime = DateTime.Now.Subtract(timeNow);
                        MMTrace.TraceInformation(TraceCategory.General, "ClientPollThread: {0}, message processing done in: {1:f2} secs", m_name, deltaTime.TotalSeconds);

                        //Messages that have been confirmed
                        TransportMessage[] confirmedMessages = m_messageQueue.GetConfirmedMessagesByIds(m_clientId, messageExchange.confirmedKeys);
                        // Confirmed and expired messages are fetched from the queue even when no
                        // OnNetworkAck handler is attached.
                        if (OnNetworkAck != null)
                        {
                            foreach (TransportMessage message in confirmedMessages)
                            {
                                try
                                {
                                    MMTrace.TraceInformation(TraceCategory.General, "ClientPollThread: {0}, server confirmed delivery for message: {1}", m_name, message.Id);
                                    object transportPacket = CommsPacketsUtils.CreateTransportPacketFromCommsPacket(message.Packet, m_commsVersion);
                                    // true marks delivery that the server confirmed; the expired
                                    // loop below reports false for the same event.
                                    OnNetworkAck(true, transportPacket);                                    
                                }
                                catch (Exception e)
                                {
                                    MMTrace.TraceError(e.ToString());
                                }
                            }
                        }

                        //Messages that have expired
                        TransportMessage[] expiredMessages = m_messageQueue.GetExpiredMessages(m_clientId);
                        if (OnNetworkAck != null)
                        {
                            foreach (TransportMessage message in expiredMessages)
                            {
                                try
                                {
                                    MMTrace.TraceInformation(TraceCategory.General, "ClientPollThread: {0}, message has been expired: {1}", m_name, message.Id);
                                    object transportPacket = CommsPacketsUtils.CreateTransportPacketFromCommsPacket(message.Packet, m_commsVersion);
                                    OnNetworkAck(false, transportPacket);
                                }
                                catch (Exception e)
                                {
                                    MMTrace.TraceError(e.ToString());
                                }
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        // Catches errors in queue access or dispatch after the exchange; the loop
                        // keeps running.
                        MMTrace.TraceError(TraceCategory.General, "ClientPollThread: {0}, Exception: {1}", m_name, e);
                    }
                }
                catch (ThreadInterruptedException)
                {
                    // An interrupt ends the loop after this iteration instead of being traced as
                    // an error.
                    m_poolThreadAlive = false;
                }
                catch (Exception e)
                {
                    MMTrace.TraceError(TraceCategory.General, "ClientPollThread: {0}, Exception: {1}", m_name, e);
                }
            }
        }

        #endregion

        #region ICommunicationTranportLayer implementation

        public int CommsVersion
        {
            get { return m_commsVersion; }
        }

        /// <summary>
        /// Starts the thread only if none exists, so calling Start again while it runs does
        /// nothing.
        /// </summary>
        public void Start()
        {
            try
            {                
                if (m_pollThread == null)
                {
                    m_poolThreadAlive = true;

                    // Clears any Set left from before, so the first wait is not skipped.
                    m_sleepEvent.Reset();
                    m_pollThread = new Thread(PollThreadMethod);
                    // A background thread does not keep the process alive on exit.
                    m_pollThread.IsBackground = true;
                    m_pollThread.Name = string.Format("{0}: - ClientPollThread", m_name);
                    m_pollThread.Start();
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError(e.ToString());
            }
        }

        public void Stop()
        {
            try
            {                                
                if (m_pollThread != null)
                {
                    // The flag is cleared before the event is set, so the woken loop sees it and
                    // exits.
                    m_poolThreadAlive = false;

                    m_sleepEvent.Set();
                    // Waits up to 10 seconds for the round in progress, then aborts the thread.
                    if (!m_pollThread.Join(TimeSpan.FromSeconds(10)))
                    {
                        m_pollThread.Abort();
                    }

                    // Clearing the field lets a later Start create a new thread.
                    m_pollThread = null;
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError(e.ToString());
            }
        }

        /// <summary>
        /// Returns the poll interval, which the poll loop uses as seconds.
        /// </summary>
        public int TotalPingTimeout
        {
            get { return m_config.PollInterval; }
        }

        public void SetClientId(ClientId clientId)
        {
            m_clientId = clientId.Identifier;
        }

        /// <summary>
        /// Returns true even when building the proxy fails; IsConnected reflects the real state.
        /// </summary>
        public bool Connect()
        {
            if (m_serverCommunicationsRemoteObject == null)
            {
                GetServerRemoteObject();
            }

            return true;
        }

        /// <summary>
        /// OnDisconnected is raised only if a connection had been reported, so repeated calls raise
        /// it at most once.
        /// </summary>
        public bool Disconnect()
        {   
            m_serverCommunicationsRemoteObject = null;

            if (m_hasConnection && OnDisconnected != null)
            {
                OnDisconnected();
            }

            m_hasConnection = false;

            return true;
        }

        /// <summary>
        /// Needs both a successful exchange since the last Disconnect and a current proxy.
        /// </summary>
        public bool IsConnected()
        {
            bool hasServerObject = m_serverCommunicationsRemoteObject != null;
            
            return m_hasConnection && hasServerObject;
        }

        /// <summary>
        /// Queues a packet for the poll thread; nothing is sent on the caller's thread.
        /// </summary>
        protected void SendTransportPacketEx(bool now, object packet)
        {                              
            // this method redirects the data to the server
            //

            object commsPacket = CommsPacketsUtils.CreateCommsPacketFromTransportPacket(packet, m_commsVersion);
            
            //Default life time of the message - 3600 seconds
            //
            long uniqueMessageId = 0;
            // A packet without ICommonPacket, or one whose LifeTime is zero, gets one hour; its id
            // stays 0 unless the packet supplies a Key.
            TimeSpan messageLifeTime = TimeSpan.FromHours(1);
            if (packet is ICommonPacket)
            {
                if (((ICommonPacket)packet).LifeTime != TimeSpan.Zero)
                {
                    messageLifeTime = ((ICommonPacket)packet).LifeTime;
                }

                uniqueMessageId = ((ICommonPacket)packet).Key;
            }

            
            m_messageQueue.Add(now, m_clientId, uniqueMessageId, messageLifeTime, commsPacket);
            
            //Wake the poll thread so this packet is sent immediately
            if (now)
            {
                // Wakes the poll thread so this round runs now; the packet is sent with the other
                // queued messages.
                m_sleepEvent.Set();
            }
        }

        public void SendTransportPacket(object packet)
        {
            SendTransportPacketEx(false, packet);
        }
        
        public void SendTransportPacketNow(object packet)
        {
            SendTransportPacketEx(true, packet);
        }


        /// <summary>
        /// Makes a direct, synchronous call to the server that bypasses the message queue and the
        /// poll thread.
        /// </summary>
        public ClientId RequestClientId(ClientIdParameters clientIdParameters)
        {
            ClientId clientId = null;

            try
            {
                Connect();

                GeneralServicesTransportPacket transportPacket = new GeneralServicesTransportPacket(
                    GeneralServicesTransportPacket.GeneralMessageType.RequestClientId,
                    new object[] { clientIdParameters });

                //then serialise it
                object commsPacket = CommsPacketsUtils.CreateCommsPacketFromTransportPacket(transportPacket, m_commsVersion);


                //Now obtain a proper client id from the server
                //
                IPAddress[] iPAddresses = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName());
                // An empty string is sent when the local host has no addresses.
                string hostAddress = "";
                if (iPAddresses.Length > 0)
                {
                    hostAddress = iPAddresses[0].ToString();
                }

                // The out argument writes the server's comms version into m_commsVersion; the
                // reply below and all later traffic use that value.
                commsPacket = m_serverCommunicationsRemoteObject.RequestClientId(hostAddress, m_commsVersion, out m_commsVersion, commsPacket);

                //Did the server responded with something
                //
                if (commsPacket != null)
                {
                    //builds transport packet out of it
                    transportPacket = (GeneralServicesTransportPacket)CommsPacketsUtils.CreateTransportPacketFromCommsPacket(commsPacket, m_commsVersion);
                    //get the first parameter of the packet
                    if (transportPacket.Parameters[0] != null)
                    {
                        // Stays null when the first parameter is not a ClientId; null is also
                        // returned on any exception, such as a missing proxy.
                        clientId = transportPacket.Parameters[0] as ClientId;
                    }

                }
            }
            catch(Exception e)
            {
                MMTrace.TraceError(e.ToString());
            }

            return clientId;
        }        
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Stops the poll thread before dropping the proxy; m_isDisposed is only set if both steps
        /// succeed, so a failed dispose can be tried again.
        /// </summary>
        public void Dispose()
        {
            if (m_isDisposed == false)
            {
                try
                {
                    Stop();
                    Disconnect();
                    m_isDisposed = true;
                }
                catch (Exception e)
                {
                    MMTrace.TraceError(e.ToString());
                }
            }
        }

        #endregion
    }
}
