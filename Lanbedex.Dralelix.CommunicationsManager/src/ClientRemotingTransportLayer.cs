namespace Lanbedex.Dralelix.CommunicationsManager {
    using System;
    using System.Runtime.Remoting;
    using Lanbedex.Dralelix.Common;
    using Lanbedex.Dralelix.Common.Communications;
    using Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets;

    /// <summary>
    /// The sending half of the callback remoting transport: packets and pings go to the server
    /// object, replies come back through the ServerToClientRemotingCallback.
    /// </summary>
    public partial class ClientRemotingTransportLayer {

        public void Stop() {
            try {
                m_connectionTimer.Change(-1, -1);
                if (m_connected && m_serverCommunicationsRemoteObject != null) {
                    ClientIdIntDelegate disconnect = new ClientIdIntDelegate(m_serverCommunicationsRemoteObject.Disconnect);
                    disconnect.BeginInvoke(m_clientId, ClientToServerPingCallback, null);
                }
                m_connected = false;
            } catch (Exception ex) {
                MMTrace.TraceError(ex.ToString());
            }
        }

        public void SendTransportPacket(object transportPacket) {
            try {
                object commsPacket = CommsPacketsUtils.CreateCommsPacketFromTransportPacket(transportPacket, m_commsVersion);
                ClientToServerDelegate send = new ClientToServerDelegate(m_serverCommunicationsRemoteObject.ClientToServer);
                // The transport packet is the async state, so the network ack names it.
                send.BeginInvoke(m_clientId, commsPacket, ClientToServerCallback, transportPacket);
            } catch (Exception ex) {
                MMTrace.TraceError(ex.ToString());
                if (OnNetworkAck != null) {
                    OnNetworkAck(false, transportPacket);
                }
            }
        }

        private bool SendPingToServer() {
            m_pingResponseWaitEvent.Reset();
            return Ping();
        }
    }

    /// <summary>
    /// The object the server calls back with packets for this client; published at the callback
    /// URI on the callback port.
    /// </summary>
    public class ServerToClientRemotingCallback : MarshalByRefObject, IServerToClientRemotingCallback {
        private int m_commsVersionToUse;

        public event ObjectArgDelegate OnIncomingTransportPacket;

        public ServerToClientRemotingCallback(string name, string callbackObjectUri, int port) {
            m_commsVersionToUse = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.CommsVersion.Version;
            GenuineChannelsUtils.RegisterChannel(name + "Callback", port);
            RemotingServices.Marshal(this, callbackObjectUri);
        }

        public int CommsVersionToUse {
            get { return m_commsVersionToUse; }
            set { m_commsVersionToUse = value; }
        }

        public void ServerToClient(object packet) {
            ObjectArgDelegate handler = OnIncomingTransportPacket;
            if (handler != null) {
                handler(packet);
            }
        }

        public override object InitializeLifetimeService() {
            return null;
        }
    }
}
