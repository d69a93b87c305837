/*
 * Runs one background thread for accepting and one per connected client, all sharing the
 * synchronized _Clients table keyed by a numeric client id. Each receive thread reads a header,
 * then the payload length it names, and either swaps in a new serializer holder on a handshake or
 * passes the object on under _ReceiveLock. Send looks the client up by id and writes one whole
 * frame under a lock on that connection.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace LorbeRio {
    /// <summary>
    /// Socket server for RPC peers (RPCClient / AsyncSockClient): accepts connections, reads the
    /// 17-byte framed objects, takes each client's SerializerSetObject handshake so that its
    /// serializer indexes are used both ways, and raises RpcHandler for each CommunicationObject
    /// (GetReceivedObject(out id) then gives the client id). Encrypted frames are not accepted.
    /// </summary>
    public class RPCServer : BaseServer, IDisposable
    {
        /// <summary>
        /// The holder is replaced when the client sends its handshake; Send uses whichever holder
        /// is current.
        /// </summary>
        private class ClientConnection {
            public Socket Sock;
            public SerializerHolder SerHolder;
        }

        private TcpListener _Listener;
        private Hashtable _Clients = Hashtable.Synchronized(new Hashtable());
        private int _LastClientID = 0;
        /// <summary>
        /// Shared by all receive threads, so only one received object is handled at a time and
        /// CurrSockID matches the object the handler sees.
        /// </summary>
        private object _ReceiveLock = new object();
        protected System.Windows.Forms.Control ParentControlRef;
        public StatusMessage _CurrStatMess;

        public event EventHandler RpcHandler;
        public event EventHandler StatsHandler;

        public RPCServer(System.Windows.Forms.Control ctl) {
            ParentControlRef = ctl;
            RegisterSerializer(typeof(FSDefault));
        }

        public System.Windows.Forms.Control GetParentWinControl() {
            return ParentControlRef;
        }

        public void Listen(string IP, int Port) {
            _Listener = new TcpListener(IPAddress.Parse(IP), Port);
            _Listener.Start();
            // A background thread does not keep the process alive; a bad address or a busy port
            // throws on the caller's thread.
            Thread acceptThread = new Thread(new ThreadStart(AcceptLoop));
            acceptThread.IsBackground = true;
            acceptThread.Start();
        }

        public void Dispose() {
            if (_Listener != null)
                _Listener.Stop();
            // Values are copied first because receive threads remove entries as their sockets
            // close; closing each socket ends its ReceiveLoop, and stopping the listener ends
            // AcceptLoop.
            foreach (ClientConnection cc in new ArrayList(_Clients.Values))
                cc.Sock.Close();
        }

        private void AcceptLoop() {
            try {
                while (true) {
                    ClientConnection cc = new ClientConnection();
                    cc.Sock = _Listener.AcceptSocket();
                    cc.SerHolder = new SerializerHolder(_RegisteredSerTypes);
                    int ClientID = Interlocked.Increment(ref _LastClientID);
                    _Clients[ClientID] = cc;
                    Thread clientThread = new Thread(new ParameterizedThreadStart(ReceiveLoop));
                    clientThread.IsBackground = true;
                    clientThread.Start(ClientID);
                    AddStatusMessage(ClientID, status.connect, "RPCServer: client connected", "method_Accept");
                }
            }
            catch (Exception e) {
                AddStatusMessage(status.info, "RPCServer: stopped listening " + e.Message, "method_Accept");
            }
        }

        private static bool ReadFully(Socket sock, byte[] buffer) {
            int done = 0;
            while (done < buffer.Length) {
                // Receive may return fewer bytes than asked, so reading goes on at offset done; a
                // 17-byte header arriving as 10 and then 7 bytes takes two calls. Zero means the
                // peer closed.
                int n = sock.Receive(buffer, done, buffer.Length - done, SocketFlags.None);
                if (n <= 0) return false;
                done += n;
            }
            return true;
        }

        private void ReceiveLoop(object state) {
            int ClientID = (int)state;
            ClientConnection cc = (ClientConnection)_Clients[ClientID];
            byte[] header = new byte[SockUtil.HEADER_SIZE];
            try {
                while (ReadFully(cc.Sock, header)) {
                    int SenderId, PacketNumber, ExpectedLen, HeaderLength;
                    byte SerialzationType, EncryptionType, Command;
                    SockUtil.GetPacketParams(header, out SenderId, out PacketNumber, out ExpectedLen,
                        out SerialzationType, out EncryptionType, out Command, out HeaderLength);
                    // The payload is read in full before any check, so a rejected frame still
                    // leaves the stream at the start of the next header.
                    byte[] payload = new byte[ExpectedLen];
                    if (!ReadFully(cc.Sock, payload)) break;
                    // Frames whose encryption byte is anything but 0xff are dropped after their
                    // payload is consumed, and the loop reads the next header.
                    if (EncryptionType != 0xff) {
                        AddStatusMessage(ClientID, status.error, "RPCServer: encrypted data is not accepted", "method_Receive");
                        continue;
                    }
                    // The header's serialization byte picks the receive serializer from this
                    // client's holder, so it depends on the indexes set by the handshake.
                    object obj = cc.SerHolder.GetRxSerializer(SerialzationType).DeSerialize(new MemoryStream(payload));
                    SerializerSetObject sso = obj as SerializerSetObject;
                    if (sso != null) {
                        cc.SerHolder = new SerializerHolder(_RegisteredSerTypes, sso.SerializersNames, sso.SerializersIndexes);
                        AddStatusMessage(ClientID, status.serializerset, "RPCServer: serializerset", "method_Receive");
                        continue;
                    }
                    ProcessReceivedData(ClientID, obj);
                }
            }
            catch (Exception e) {
                AddStatusMessage(ClientID, status.error, "RPCServer.ReceiveLoop: " + GetFullExcepiontMessage(e), "method_Receive");
            }
            // Runs after a clean close, a short read or an exception, removing the client so later
            // Send calls report no such client.
            _Clients.Remove(ClientID);
            cc.Sock.Close();
            AddStatusMessage(ClientID, status.disconnect, "RPCServer: client disconnected", "method_Receive");
        }

        protected override void ProcessReceivedData(int ClientID, object co) {
            lock (_ReceiveLock) {
                CurrSockID = ClientID;
                DataReceived(co);
                if (!(co is CommunicationObject) || RpcHandler == null) return;
                if (ParentControlRef != null)
                    ParentControlRef.Invoke(RpcHandler);
                else RpcHandler(this, EventArgs.Empty);
            }
        }

        public override void Send(int ClientID, object co) {
            ClientConnection cc = (ClientConnection)_Clients[ClientID];
            if (cc == null) {
                AddStatusMessage(ClientID, status.error, "RPCServer.Send: no such client", "Send");
                return;
            }
            try {
                // Locking on the connection keeps frames from two sending threads from
                // interleaving on the same socket.
                lock (cc) {
                    byte[] frame = SerializeObjectFull(cc.SerHolder, null, co);
                    if (frame != null) cc.Sock.Send(frame);
                }
            }
            catch (Exception e) {
                AddStatusMessage(ClientID, status.error, "RPCServer.Send:" + e.Message, "Send");
            }
        }

        protected override void DeliverStatusMess(StatusMessage sm) {
            _CurrStatMess = sm;
            // StatsHandler reads the stored message from _CurrStatMess; with a parent control,
            // Invoke runs it on that control's thread.
            if (StatsHandler == null) return;
            if (ParentControlRef != null)
                ParentControlRef.Invoke(StatsHandler);
            else StatsHandler(this, EventArgs.Empty);
        }
    }
}
