/*
 * Keeps a .NET Remoting client connected to a server object and carries packets both ways. Each
 * connection step re-reads the machine configuration for this instance's name, builds a gtcp proxy
 * to the server object, and lazily creates one callback object that the server uses to push
 * packets back. A thread-pool timer drives the connection. While disconnected or needing
 * registration, each tick sends a connect request and waits on an event that the callback sets
 * when a connection-ready packet arrives. Once connected, the timer switches to the ping period.
 * Send completions surface through the network ack event, and channel-wide network events either
 * force re-registration or trigger a disconnect.
 */
namespace Lanbedex.Dralelix.CommunicationsManager {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Net;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Messaging;
    using System.Threading;
    using Belikov.GenuineChannels.DotNetRemotingLayer;
    using Belikov.GenuineChannels.GenuineExceptions;
    using Lanbedex.Dralelix.Common;
    using Lanbedex.Dralelix.Common.Communications;
    using Lanbedex.Dralelix.Common.ErrorCodes;
    using Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets;
    using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

    public delegate void OnErrorLogDelegate(string messageCode, string messageDetails, params object[] parms);

    /// <summary>
    /// Subscribers receive false if the asynchronous send threw, and also get the AsyncState object
    /// that was passed with that send.
    /// </summary>
    public delegate void OnNetworkAckDelgate(bool success, object objectAcked);

    public delegate void TransportPacketsDelegate(ArrayList transportPackets);

    public delegate void WriteErrorToLogDelegate(string messageCode, string messageDetails, params object[] parms);

    public partial class ClientRemotingTransportLayer : ICommunicationTranportLayer, IDisposable {
        /// <summary>
        /// These private delegate types are used for asynchronous BeginInvoke calls; the completion
        /// callbacks cast AsyncResult.AsyncDelegate back to them in order to call EndInvoke.
        /// </summary>
        private delegate void ClientIdIntDelegate(int clientId);
        private delegate bool ClientPingDelegate(int clientId);
        private delegate void ClientToServerDelegate(int clientId, object packetToServer);

        /// <summary>
        /// This field is reloaded by ReadConfiguration on construction, Start, RequestClientId and
        /// the public ConnectToServer, so configuration edits take effect on the next of those
        /// calls.
        /// </summary>
        private ClientConnectionConfigurationRemoting m_config;
        /// <summary>
        /// The proxy is replaced on every GetServerRemoteObject call; if building the URL or proxy
        /// throws, the previous proxy stays in place.
        /// </summary>
        private IServerCommunicationsRemoteObject m_serverCommunicationsRemoteObject;
        /// <summary>
        /// The callback is created once and then reused for every connection, so its callback port
        /// is fixed at first creation.
        /// </summary>
        private ServerToClientRemotingCallback m_clientCallback;
        private Timer m_connectionTimer;
        /// <summary>
        /// The timer handler takes this lock with TryEnter, so a tick that fires while another is
        /// still blocked in a connect wait returns at once rather than queueing.
        /// </summary>
        private object m_connectionTimerLock;
        /// <summary>
        /// The callback handler sets this event on a ping reply and also on any other
        /// non-connection-ready packet, so any incoming traffic counts as a response.
        /// </summary>
        private ManualResetEvent m_pingResponseWaitEvent;
        /// <summary>
        /// The event is reset before each connect request and set only when a ConnectionReadyPacket
        /// arrives through the callback.
        /// </summary>
        private ManualResetEvent m_connectionWaitEvent;
        /// <summary>
        /// This starts as the library's own version and is then overwritten by the out parameter of
        /// each server call, which makes it the negotiated version.
        /// </summary>
        private int m_commsVersion;
        /// <summary>
        /// A value of -1 means no id has been assigned yet. The timer's connect path casts it to
        /// uint, so -1 becomes 4294967295 in the default unchecked context, and it raises
        /// OnConnectionNoClientId instead of OnConnect.
        /// </summary>
        private int m_clientId;
        private string m_name;
        private int m_defaultPort;
        private string m_serverRemoteObjectUri;
        private string m_clientCallbackObjectUri;
        private bool m_isDisposed;
        private bool m_connected;
        /// <summary>
        /// The flag is true only while Disconnect runs; during that time timer ticks, connect
        /// attempts and incoming packets are all ignored.
        /// </summary>
        private bool m_disconnecting;
        /// <summary>
        /// The flag starts true so the first timer tick takes the connect path even before any
        /// connection has been recorded.
        /// </summary>
        private bool m_clientRegistrationRequired = true;
        private List<IServerCommunicationsRemoteObject> m_retiredConnectionObjects = new List<IServerCommunicationsRemoteObject>();

        public event EventVoidDelegate OnConnect;
        public event EventVoidDelegate OnConnectionNoClientId;
        public event EventVoidDelegate OnDisconnected;
        public event ObjectArgDelegate OnIncomingTransportPacket;
        public event OnErrorLogDelegate OnWriteErrorToLog;
        public event OnNetworkAckDelgate OnNetworkAck;

        /// <summary>
        /// The value is the sum of the two configured values; for example, PingFrequency 5000 and
        /// PingReplyTimeout 2000 give 7000.
        /// </summary>
        public int TotalPingTimeout {
            get { return m_config.PingFrequency + m_config.PingReplyTimeout; }
        }

        public int CommsVersion {
            get { return m_commsVersion; }
        }

        /// <summary>
        /// The Timer(TimerCallback) constructor leaves the timer dormant, with infinite due time
        /// and period, until Start or Disconnect schedules it. The channel is registered with port
        /// 0, and the handler subscribes to the channel library's global event.
        /// </summary>
        public ClientRemotingTransportLayer(string name, string serverRemoteObjectUri, string clientCallbackObjectUri, int defaultPort) {
            m_name = name;
            m_serverRemoteObjectUri = serverRemoteObjectUri;
            m_clientCallbackObjectUri = clientCallbackObjectUri;
            m_commsVersion = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.CommsVersion.Version;
            m_clientId = -1;
            m_connected = false;
            m_isDisposed = false;
            m_defaultPort = defaultPort;
            m_connectionTimer = new Timer(ConnectionTimerHandler);
            m_connectionTimerLock = new object();
            m_pingResponseWaitEvent = new ManualResetEvent(false);
            m_connectionWaitEvent = new ManualResetEvent(false);
            ReadConfiguration();
            GenuineChannelsUtils.RegisterChannel(m_name, 0);
            GenuineGlobalEventProvider.GenuineChannelsGlobalEvent += GenuineChannelsEventHandler;
        }

        /// <summary>
        /// Each event is logged with whatever host addresses are available. NetworkRestored only
        /// marks registration as required, so the next tick reconnects even while m_connected is
        /// true. NetworkLost runs Disconnect, which re-arms the timer at the attempt period.
        /// Exceptions are swallowed so they never propagate into the library's event dispatch.
        /// </summary>
        private void GenuineChannelsEventHandler(object sender, GenuineEventArgs e) {
            try {
                if (e.HostInformation != null && e.HostInformation.LocalPhysicalAddress != null && e.HostInformation.PhysicalAddress != null) {
                    // Index 3 is the remote physical address and index 2 the local one, so the
                    // message reads "to remote using local".
                    MMTrace.TraceInformation(string.Format("{0}: GenuineChannelsGlobalEvent: {1} to: {3} using: {2}", m_name, e.EventType, (e.HostInformation.LocalPhysicalAddress), (e.HostInformation.PhysicalAddress)));
                } else if (e.HostInformation != null && e.HostInformation.LocalPhysicalAddress != null) {
                    MMTrace.TraceInformation(string.Format("{0}: GenuineChannelsGlobalEvent: {1} at: {2}", m_name, e.EventType, (e.HostInformation.LocalPhysicalAddress)));

                } else {
                    MMTrace.TraceInformation(string.Format("{0}: GenuineChannelsGlobalEvent: {1}", m_name, e.EventType));
                }

                switch (e.EventType) {
                    case GenuineEventType.NetworkRestored:
                        m_clientRegistrationRequired = true;
                        break;
                    case GenuineEventType.NetworkLost:
                        Disconnect();
                        break;
                    case GenuineEventType.CachedConnectionClosed:						
                        break;
                    case GenuineEventType.ConnectionClosed:						
                        break;
                    case GenuineEventType.ConnectionOpened:						
                        break;
                }
            } catch (Exception ex) {
                MMTrace.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// This is a synchronous connect used with an explicit id and version. It returns the
        /// server's own result. Unlike the timer path, it neither waits for a ConnectionReadyPacket
        /// nor sets m_connected. It returns false after dispose or on any exception.
        /// </summary>
        public bool ConnectToServer(ClientId clientId, int commsVersion) {
            try {

                if (m_isDisposed) {
                    return false;
                }

                m_clientId = (int)clientId.Identifier;
                m_commsVersion = commsVersion;

                ReadConfiguration();

                GetServerRemoteObject();

                CreateClientCallback();

                m_connectionWaitEvent.Reset();
                var clientIdCommsPacket = new ClientIdCommsPacket(clientId,m_commsVersion);
                // C# evaluates arguments left to right, so the requested version is passed by
                // value before the out parameter overwrites m_commsVersion with the server's
                // choice. The next line gives that choice to the callback so both directions use
                // one version.
                var result = m_serverCommunicationsRemoteObject.ConnectToServer(clientIdCommsPacket, m_clientCallback, m_commsVersion, out m_commsVersion);
                    m_clientCallback.CommsVersionToUse = m_commsVersion;
                    return result;
            } catch (System.Net.Sockets.SocketException) {
                return false;
            } catch (RemotingException) {
                return false;
            } catch (Exception ex) {
                MMTrace.TraceError(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Change(0, period) runs the first tick immediately on a pool thread and then repeats
        /// every ConnectionAttemptsFrequency milliseconds. Failures are only logged.
        /// </summary>
        public void Start() {
            try {
                ReadConfiguration();
                GetServerRemoteObject();
                m_disconnecting = false;
                m_connectionTimer.Change(0, m_config.ConnectionAttemptsFrequency);
            } catch (Exception ex) {
                MMTrace.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// A stored port of 0 falls back to the constructor's default port. An empty server address
        /// is copied from the general client configuration under the same name and saved back, so
        /// later reads find it already set.
        /// </summary>
        private void ReadConfiguration() {
            m_config = ConfigurationManager.GetMachineConfiguration(new ClientConnectionConfigurationRemoting(), m_name) as ClientConnectionConfigurationRemoting;
            if (m_config.PortNumber == 0) {
                m_config.PortNumber = m_defaultPort;
            }
            if (string.IsNullOrEmpty(m_config.ServerAddress)) {
                var config = new ClientConnectionConfiguration();
                config = ConfigurationManager.GetMachineConfiguration(config, m_name) as ClientConnectionConfiguration;
                m_config.ServerAddress = config.ServerAddress;
                ConfigurationManager.SetMachineConfiguration(m_config, m_name);
            }
        }

        /// <summary>
        /// Only the field changes here; the new id is sent on the timer's next connect attempt.
        /// </summary>
        public void SetClientId(ClientId clientId) {
            m_clientId = (int)clientId.Identifier;
        }

        #region IConnection Members

        /// <summary>
        /// The parameters are wrapped in a general-services transport packet and converted to a
        /// comms packet for the current version. The request is sent together with this host's
        /// first address. The reply is converted back using the version the server returned, and
        /// its first parameter is returned if it is a ClientId. The method returns null on a null
        /// reply, a non-ClientId value, or any exception.
        /// </summary>
        public ClientId RequestClientId(ClientIdParameters clientIdParameters) {
            try {
                ReadConfiguration();
                GetServerRemoteObject();
                CreateClientCallback();

                var generalparams = new GeneralServicesTransportPacket(GeneralServicesTransportPacket.GeneralMessageType.RequestClientId, clientIdParameters);
                var param = CommsPacketsUtils.CreateCommsPacketFromTransportPacket(generalparams, m_commsVersion);

                // The address is whichever one the resolver lists first, which may be IPv6. If the
                // host has no addresses, an empty string is sent.
                var hostIpAddresses = Dns.GetHostAddresses(Dns.GetHostName());
                var hostIpAddress = "";
                if (hostIpAddresses.Length > 0) {
                    hostIpAddress = hostIpAddresses[0].ToString();
                }
                param = m_serverCommunicationsRemoteObject.RequestClientId(hostIpAddress, m_clientCallback,m_commsVersion,out m_commsVersion, param);
                if (param == null)
                {
                    return null;
                }
                generalparams = (GeneralServicesTransportPacket)CommsPacketsUtils.CreateTransportPacketFromCommsPacket(param, m_commsVersion);
                ClientId clientId = null;
                if (generalparams.Parameters[0] != null) {
                    clientId = generalparams.Parameters[0] as ClientId;
                }
                return clientId;
            } catch (System.Net.Sockets.SocketException) {
                return null;
            } catch (RemotingException) {
                return null;
            } catch (CanNotConnectToRemoteHost) {
                return null;
            } catch (Exception ex) {
                MMTrace.TraceError(ex.ToString());
                return null;
            }
        }

        public bool Connect() {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// The timer is stopped first (-1 means Infinite) and m_disconnecting is raised, so no tick
        /// or incoming packet interleaves with the OnDisconnected subscribers. The finally block
        /// always clears the flag and re-arms the timer at the attempt period, so reconnection
        /// starts automatically. The method returns false only if a subscriber throws.
        /// </summary>
        public bool Disconnect() {
            try {
                m_connectionTimer.Change(-1, -1);
                m_disconnecting = true;
                m_connected = false;
                m_clientRegistrationRequired = true;
                if (OnDisconnected != null) {
                    OnDisconnected();
                }
                return true;
            } catch (Exception ex) {
                MMTrace.TraceError(ex.ToString());
                return false;
            } finally {
                m_disconnecting = false;
                m_connectionTimer.Change(m_config.ConnectionAttemptsFrequency, m_config.ConnectionAttemptsFrequency);
            }
        }

        public bool IsConnected() {
            return m_connected;
        }

        public void SendTransportPacketNow(object transportPacket) {
            SendTransportPacket(transportPacket);
        }
        #endregion
        /// <summary>
        /// When connected and registered, a tick pings the server, and a failed ping marks
        /// registration as required. In that case the same tick immediately tries to reconnect
        /// instead of waiting a full period.
        /// </summary>
        private void ConnectionTimerHandler(object obj) {
            
            // This check runs before the lock, so ticks after Dispose or during Disconnect do
            // nothing at all.
            if (m_isDisposed || m_disconnecting) {
                return;
            }
            

            if (Monitor.TryEnter(m_connectionTimerLock)) {
                try {
                    
                    if (m_connected && !m_clientRegistrationRequired) {
                        m_clientRegistrationRequired = !SendPingToServer();
                    }
                    if (!m_connected || m_clientRegistrationRequired) {
                        ConnectToServer();
                    }
                } catch (Exception ex) {
                    MMTrace.TraceError(ex.ToString());
                } finally {
                    Monitor.Exit(m_connectionTimerLock);
                }
            }
        }

        /// <summary>
        /// Send a ping to the server
        /// </summary>
        private bool Ping() {
            // Any exception from the proxy clears m_connected and is logged only as information,
            // so the next timer tick takes the reconnect path.
            var success = false;
            try {
                success = m_serverCommunicationsRemoteObject.Ping(m_clientId);
            } catch (Exception ex) {
                m_connected = false;
                MMTrace.TraceInformation(default(TraceCategory), "{0}: Ping: {1}", m_name, ex.Message);
            }
            return success;
        }

        /// <summary>
        /// EndInvoke rethrows any exception raised by the asynchronous call. Socket errors are
        /// ignored silently, remoting errors become warnings, and anything else is logged as an
        /// error.
        /// </summary>
        private void ClientToServerPingCallback(IAsyncResult result) {
            try {
                if (result == null) {
                    MMTrace.TraceError("ClientToServerPingCallback: result is null!");
                    return;
                }

                var testConnectionDelegate = (ClientIdIntDelegate)((AsyncResult)result).AsyncDelegate;
                if (testConnectionDelegate != null) {
                    testConnectionDelegate.EndInvoke(result);
                }
            } catch (System.Net.Sockets.SocketException) {
            } catch (RemotingException re) {
				MMTrace.TraceWarning(m_name + " ClientToServerPingCallback: " + re.Message);
            } catch (Exception ex) {
                MMTrace.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// This is the timer's connect attempt. It refreshes the proxy and callback, sends the id
        /// with the user and machine names, and then blocks up to ConnectionReplyTimeout for the
        /// server's ConnectionReadyPacket. Every exception is logged and swallowed, so a failed
        /// attempt leaves the state unchanged and the timer retries at the attempt period.
        /// </summary>
        private void ConnectToServer() {
            try {
                // Capturing the previous state lets OnConnect fire only on a transition from
                // disconnected to connected, not on every re-registration.
                var previousConnectedState = m_connected;
                GetServerRemoteObject();
                CreateClientCallback();
                var clientId = new ClientId((uint)m_clientId);
                var clientIdCommsPacket = new ClientIdCommsPacket(clientId, m_commsVersion);
                // The flag is checked again after proxy creation because Disconnect may have
                // started on another thread while this tick was setting up.
                if (m_disconnecting) {
                    MMTrace.TraceWarning(m_name + " ConnectToServer - still handling disconnecting, connect cancelled!");
                    return;
                }
                m_connectionWaitEvent.Reset();

                MMTrace.TraceInformation(m_name + " ConnectToServer - attempting to connect to server...");

                m_serverCommunicationsRemoteObject.ConnectToServer(clientIdCommsPacket, Environment.UserName, Environment.MachineName, m_clientCallback, m_commsVersion,out m_commsVersion);

                // On timeout the method returns without touching m_connected, so the next tick at
                // the attempt period tries again.
                if (!m_connectionWaitEvent.WaitOne(m_config.ConnectionReplyTimeout, false)) {
                    MMTrace.TraceInformation(m_name + "ConnectToServer - No connect reply from server");
                    return;
                }

                m_connected = true;
                m_clientRegistrationRequired = false;
				MMTrace.TraceInformation(m_name + "ConnectToServer - connection succeeded!");
                
                // After success, the timer's period switches from the attempt frequency to the
                // ping frequency, so later ticks ping instead of reconnecting.
                m_connectionTimer.Change(m_config.PingFrequency, m_config.PingFrequency);
                m_clientCallback.CommsVersionToUse = m_commsVersion;
                // With no id assigned, OnConnectionNoClientId fires on every successful connect,
                // whereas OnConnect fires only when the previous state was disconnected.
                if (m_clientId == -1) {
                    if (OnConnectionNoClientId != null) {
                        OnConnectionNoClientId();
                    }
                } else if (!previousConnectedState) {
                    if (OnConnect != null) {
                        OnConnect();
                    }
                }
            } catch (System.Net.Sockets.SocketException se) {
                MMTrace.TraceInformation(m_name + " ConnectToServer: " + se.Message);
            } catch (RemotingException re) {
                MMTrace.TraceWarning(m_name + " ConnectToServer: " + re.Message);
            } catch (CanNotConnectToRemoteHost e) {
                MMTrace.TraceInformation(m_name + " ConnectToServer: " + e.Message);
            } catch (ClientDidNotReconnectWithinTimeOut e) {
                MMTrace.TraceInformation(m_name + " ConnectToServer: " + e.Message);
            } catch (Exception ex) {
                MMTrace.TraceInformation(m_name + ": " + ex.Message);
            }
        }

        /// <summary>
        /// The incoming-packet handler is attached only when the callback is first created, so it
        /// is never subscribed twice.
        /// </summary>
        private void CreateClientCallback() {
            if (m_clientCallback == null) {
                m_clientCallback = new ServerToClientRemotingCallback(m_name, m_clientCallbackObjectUri, m_config.PortNumberCallBack);
                m_clientCallback.OnIncomingTransportPacket += OnClientCallback_OnIncomingTransportPacket;
            }
        }

        /// <summary>
        /// Packets are dropped after Dispose and while disconnecting. Each packet is converted with
        /// the current negotiated version. Ping replies and connection-ready packets are consumed
        /// here, and all other packets are passed to subscribers.
        /// </summary>
        private void OnClientCallback_OnIncomingTransportPacket(object obj) {
            try {
                if (m_isDisposed) {
                    return;
                }
                if (m_disconnecting) {
                    return;
                }
                var packet = CommsPacketsUtils.CreateTransportPacketFromCommsPacket(obj, m_commsVersion);
                if (packet is ConnectionPingCommsPacket) {
                    m_pingResponseWaitEvent.Set();
                    return;
                }
                if (packet is ConnectionReadyPacket) {
                    m_connectionWaitEvent.Set();
                    return;
                }

                m_pingResponseWaitEvent.Set();
                if (OnIncomingTransportPacket == null) {
                    return;
                }
                // Multi-packets are split, and each inner packet is dispatched with its own
                // BeginInvoke on the thread pool, so subscribers may handle them concurrently and
                // out of order.
                if (packet is MultiTransportPacket) {
                    var multipacket = packet as MultiTransportPacket;
                    for (var i = 0; i < multipacket.TransportPackets.GetLength(0); i++) {
                        OnIncomingTransportPacket.BeginInvoke(multipacket.TransportPackets[i], null, null);
                    }
                } else {
                    OnIncomingTransportPacket.BeginInvoke(packet, null, null);
                }
            } catch (Exception ex) {
                MMTrace.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// A successful EndInvoke acks with IsCompleted, which is true inside a completion
        /// callback. Every failure acks false, so each send completion produces exactly one ack
        /// attempt.
        /// </summary>
        private void ClientToServerCallback(IAsyncResult result) {
            try {
                if (result == null) {
                    MMTrace.TraceError("ClientToServerCallback: result is null!");
                    return;
                }
                
                var sendDataDelegate = (ClientToServerDelegate)((AsyncResult)result).AsyncDelegate;
                if (sendDataDelegate != null) {
                    sendDataDelegate.EndInvoke(result);
                }
                RaiseNetworkAck(result.IsCompleted, result);
            } catch (System.Net.Sockets.SocketException) {
                MMTrace.TraceInformation(m_name + ": SendTranportPacket socket exception - we may have become disconnected");
                RaiseNetworkAck(false, result);
            } catch (RemotingException re) {
                MMTrace.TraceWarning(m_name + " ClientToServerCallback: " + re.Message);
                RaiseNetworkAck(false, result);
            } catch (Exception ex) {
                MMTrace.TraceError(ex.ToString());
                RaiseNetworkAck(false, result);
            }
        }

        /// <summary>
        /// The event is raised with the send's AsyncState. A missing subscriber or null result
        /// means no ack, and any exception from a subscriber is logged rather than propagated.
        /// </summary>
        private void RaiseNetworkAck(bool success, IAsyncResult result) {
            try {
                if (OnNetworkAck == null || result == null) {
                    return;
                }
                OnNetworkAck(success, result.AsyncState);
            } catch (Exception ex) {
                MMTrace.TraceError(ex.ToString());
            }
        }

        private void GetServerRemoteObject() {
            var ip = "";
            try {
                ip = GetIPAddress(m_config.ServerAddress);
                MMTrace.TraceInformation(m_name + ": getting remote server object: ip = " + ip + ", Server Port = " + m_config.PortNumber);
                m_serverCommunicationsRemoteObject =(IServerCommunicationsRemoteObject)Activator.GetObject(typeof(IServerCommunicationsRemoteObject), "gtcp://" + ip + ":" + m_config.PortNumber + "/" + m_serverRemoteObjectUri);
            } catch (Exception ex) {
                MMTrace.TraceError(m_name + " IP Address is "+ip +" "+ ex.ToString());
            }
        }

        private string GetIPAddress(string ipAddress) {
            try {
                if (ipAddress == "0.0.0.0") {
                    return ipAddress;
                }
                var dnsipAddresses = Dns.GetHostAddresses(ipAddress);
                if (dnsipAddresses != null && dnsipAddresses.Length > 0
                        && dnsipAddresses[0] != null) {
                    ipAddress = dnsipAddresses[0].ToString();
                }
                return ipAddress;
            } catch (Exception ex) {
                MMTrace.TraceWarning("Could not resolve " + ipAddress + "(" + ex.Message + ")");
                return ipAddress;
            }
        }

        /// <summary>
        /// The method is idempotent. The flag is set before Stop so that timer ticks and incoming
        /// packets are ignored from this point on, and Stop is called only if the layer is
        /// currently connected.
        /// </summary>
        public void Dispose() {
            try {
                if (m_isDisposed) {
                    return;
                }
                m_isDisposed = true;
                if (m_connected) {
                    Stop();
                }
            } catch (Exception ex) {
                MMTrace.TraceError(ex.ToString());
            }
        }
    }


    /// <summary>
    /// This is the transport-layer contract implemented by ClientRemotingTransportLayer. It covers
    /// lifecycle, connection state, client-id requests, packet sending and the connection, packet
    /// and ack events.
    /// </summary>
    internal interface ICommunicationTranportLayer : IDisposable {
        event EventVoidDelegate OnConnect;
        event EventVoidDelegate OnConnectionNoClientId;
        event EventVoidDelegate OnDisconnected;
        event ObjectArgDelegate OnIncomingTransportPacket;
        event OnErrorLogDelegate OnWriteErrorToLog;
        event OnNetworkAckDelgate OnNetworkAck;
        int CommsVersion { get; }
        int TotalPingTimeout { get; }
        void Start();
        void Stop();
        void SetClientId(ClientId clientId);
        bool Connect();
        bool Disconnect();
        bool IsConnected();
        void SendTransportPacket(object packet);
        void SendTransportPacketNow(object packet);
        ClientId RequestClientId(ClientIdParameters clientIdParameters);
    }

    /// <summary>
    /// This interface is the connection-manager contract: lifecycle, connection state and client
    /// id, plus a batch-progress event and a polling entry point.
    /// </summary>
    internal interface ICommunicationsConnectionManager : IDisposable {
        event EventVoidDelegate OnConnect;
        event EventVoidDelegate OnDisconnected;
        event Interfaces.BatchEventUpdateProgressDelegate OnBatchEventProcessingProgressUpdate;
        void Start();
        void Stop();
        void SetClientId(ClientId clientId);
        bool Connect();
        bool Disconnect();
        bool IsConnected();
        void OnPollingTasks();
    }
}
