/*
 * Connects to a TCP server asynchronously and exchanges serialized, optionally encrypted objects,
 * each framed by a header that is read as a 17-byte block. Connect_intern builds the serializer
 * and encryptor holders and starts BeginConnect. OnConnect arms the first receive and sends a
 * SerializerSetObject listing the registered serializers and encryptors. Receiving is a chain:
 * SetupRecieveCallback issues BeginReceive into the shared _Buffer, and OnReceivedData assembles
 * the header, appends payload chunks to RecieveMemStream until ExpectedStreamLength bytes are
 * held, decrypts and deserializes, then re-arms. Results and status messages reach listeners
 * through DataReceivedHandler and StatsHandler, which run on ParentControlRef's thread when a
 * control was given.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

using System.Diagnostics;

namespace LorbeRio {
    public class AsyncSockClient : BaseClient, IDisposable {

        /// <summary>
        /// Largest count a single BeginReceive asks for; longer payloads arrive over several
        /// receives.
        /// </summary>
        private const int BUFFER_SIZE = 2048;
        private const int CONNECT_RETRIES = 4;

        private Socket _Socket;

        public event EventHandler DataReceivedHandler;

        public event EventHandler StatsHandler;

        /// <summary>
        /// Milliseconds allowed between two receive callbacks of one message; a longer gap discards
        /// the partial message in OnReceivedData. Exposed as Timeout.
        /// </summary>
        private int BufferResetTimeOut = 1000;

        /// <summary>
        /// Shared by every receive: header pieces are collected from offset 0, and each payload
        /// chunk is read to offset 0 before being copied into RecieveMemStream.
        /// </summary>
        private byte[] _Buffer = new byte[BUFFER_SIZE];

        /// <summary>
        /// Payload of the message being received; ResetReception replaces it with a fresh stream
        /// after each message or error.
        /// </summary>
        private MemoryStream RecieveMemStream;

        private DateTime ReceptionStarted;
        private DateTime SendStarted;
        public int SentBytesCounter;
        /// <summary>
        /// Bytes of the current message so far, header included; zero means the next bytes belong
        /// to a header.
        /// </summary>
        public int TotalBytesReceived;
        /// <summary>
        /// Payload length taken from the header; the message is complete when
        /// RecieveMemStream.Position reaches it.
        /// </summary>
        private int ExpectedStreamLength;
        /// <summary>
        /// bytes_to_read is the count for the next BeginReceive; HeaderBytes counts header bytes
        /// already held at the front of _Buffer while fewer than 17 have arrived.
        /// </summary>
        private int bytes_to_read;
        private int HeaderBytes;
        private byte _RxSerialType;
        /// <summary>
        /// 255 means the received payload is not encrypted; only lower values select a decryptor.
        /// </summary>
        private byte _RxEncryptType = 255;
        protected string _Url;
        protected int _Port;
        protected SerializerHolder _SerializerHolder;
        public   EncryptorHolder   _EncryptorHolder;
        public  StatusMessage _CurrStatMess;
        protected System.Windows.Forms.Control ParentControlRef;

        public AsyncSockClient(System.Windows.Forms.Control ctl) {

            ParentControlRef = ctl;
            SentBytesCounter = 0;
            // Prepares the receive state, including the first RecieveMemStream, before any
            // connection exists.
            ResetReception();
			RegisterSerializer(typeof(FSDefault));
        }

        public void Dispose() {

            if(_Socket!=null) {
                if (_Socket.Connected) {
                    _Socket.Shutdown(SocketShutdown.Both);
                    System.Threading.Thread.Sleep(100);
                }
                _Socket.Close();
            }
        }

        public override void Send(object co) {

            try {

                if ((_Socket == null) || (_Socket.Connected == false)) {
                    AddStatusMessage(status.error, "AsyncSockClient.Send:", "not connected");
                    return;
                }

                SendArrayToServer(SerializeObjectFull(_SerializerHolder, _EncryptorHolder, co));
            }
            catch (Exception e) {
                AddStatusMessage(status.error, "AsyncSockClient.Send:" + e.Message, "Send");
            }
        }


        public System.Windows.Forms.Control GetParentWinControl() {
            return ParentControlRef;
        }
        /// <summary>
        /// StatsHandler is raised with no message in its arguments, so the message is left in
        /// _CurrStatMess first. With a control, Invoke runs the handler on that control's thread
        /// and waits for it; without one, the handler runs on the calling socket thread.
        /// </summary>
        protected override void DeliverStatusMess(StatusMessage sm) {
            _CurrStatMess = sm;
            if(ParentControlRef!=null)
                ParentControlRef.Invoke(StatsHandler);
            else StatsHandler(null, null);
        }

        /// <summary>
        /// Passes the object to the base DataReceived, then raises DataReceivedHandler the same way
        /// DeliverStatusMess raises StatsHandler. Exceptions from either become an error status, so
        /// OnReceivedData still goes on to re-arm the receive.
        /// </summary>
        protected override void ProcessReceivedData(object obj) {

            try {
                DataReceived(obj);
                if (ParentControlRef != null)
                    ParentControlRef.Invoke(DataReceivedHandler);
                else DataReceivedHandler(null, null);
            }
            catch (Exception e) {
                AddStatusMessage(status.error, "AsyncSockClient.ProcessRecivedData: ," + e.Message, "ProcessRecivedData");
            };
        }

        public int Timeout {
            set {
                BufferResetTimeOut = value;
            }
            get {
                return BufferResetTimeOut;
            }
        }

        public bool IsConnected {
            get {
                if (_Socket == null) return false;
                return _Socket.Connected;
            }
        }
        /// <summary>
        /// If _Socket is null, the exception from reading Connected is reported as an error status.
        /// After Close, Connected reads false, so a successful close ends with a disconnect status.
        /// </summary>
        public void Disconnect() {
            try {
                if (!_Socket.Connected) {
                    AddStatusMessage(status.error, "AsyncSockClient.Disconnect: socket already disconnected", "Disconnect");
                    return;
                }

                _Socket.Shutdown(SocketShutdown.Both);
                System.Threading.Thread.Sleep(100);
                _Socket.Close();

                System.Threading.Thread.Sleep(100);

                if (!_Socket.Connected)
                    AddStatusMessage(status.disconnect, "AsyncSockClient.Disconnect:", "Disconnect");

            }
            catch (Exception e) {
                AddStatusMessage(status.error, "AsyncSockClient.Disconnect:" + e.Message, "Disconnect");
            }
        }
        public virtual void Connect(string URL, int Port)
        {
            Connect_intern(URL, Port);
        }
        /// <summary>
        /// Both holders are rebuilt from the registered types on every call, before the connected
        /// check. An encryptor holder is made only when at least one encryptor type is registered.
        /// </summary>
        protected virtual void Connect_intern(string URL, int Port) {
            _Url = URL;
            _Port = Port;

            _SerializerHolder = new SerializerHolder(_RegisteredSerTypes);

            if (_RegisteredEncryptorTypes.Count > 0)
            {
                _EncryptorHolder = new EncryptorHolder(_RegisteredEncryptorTypes, _Password);
            }

            try {
                if ((_Socket != null) && (_Socket.Connected)) {
                    AddStatusMessage(status.error, "AsyncSockClient.Connect:", "method_Connect");
                    return;
                }

                // URL must be an IP address literal, because IPAddress.Parse does no name lookup;
                // the socket is IPv4. An unparsable string ends in an error status.
                IPEndPoint ipep = new IPEndPoint(IPAddress.Parse(URL), Port);
                _Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                _Socket.Blocking = false;

                AsyncCallback ar = new AsyncCallback(OnConnect);

                _Socket.BeginConnect(ipep, ar, _Socket);
                AddStatusMessage(status.info, "AsyncSockClient.Connect: trying to connect", "method_Connect");
            }
            catch (Exception e) {
                AddStatusMessage(status.error, "AsyncSockClient.Connect:" + e.Message, "method_Connect");
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread when BeginConnect finishes. Success is judged by
        /// sock.Connected rather than EndConnect, and a failed attempt is reported as a disconnect
        /// status, either here or in the catch.
        /// </summary>
        private void OnConnect(IAsyncResult ar) {

            Socket sock = (Socket)ar.AsyncState;
            try {

                if (sock.Connected) {
                    SetupRecieveCallback(sock);
                    AddStatusMessage(status.connect, "AsyncSockClient.OnConnect: connected", "method_OnConnect");
                    SerializerSetObject sso = new SerializerSetObject();
                    sso.SerializersNames = _SerializerHolder.GetSerializersNames();
                    sso.SerializersIndexes = _SerializerHolder.GetSerializersIndexes();
                    if (_EncryptorHolder != null) {
                        sso.EncryptorsNames = _EncryptorHolder.GetEncryptorsNames();
                        sso.EncryptorsIndexes = _EncryptorHolder.GetEncryptorsIndexes();
                    }

                    // Send hands _EncryptorHolder to SerializeObjectFull, so clearing it makes the
                    // SerializerSetObject go out without an encryptor holder. The holder is then
                    // rebuilt from the registered types for later sends.
                    _EncryptorHolder = null;
                    Send((object)sso);
                    if (_RegisteredEncryptorTypes.Count > 0) {
                        _EncryptorHolder = new EncryptorHolder(_RegisteredEncryptorTypes, _Password);
                    }
                    AddStatusMessage(status.info, "AsyncSockClient: serializerset ", "method_Connect");
                }
                else {
                    AddStatusMessage(status.disconnect, "unable to connect to remote machine ", "method_OnConnect");
                }

            }
            catch (Exception e) {
                AddStatusMessage(status.disconnect, "AsyncSockClient.OnConnect:unable to connect to remote machine "+e.Message, "method_OnConnect");
                return;
            };
        }

        /// <summary>
        /// One step of the receive chain, serialized by lock(this). Each call adds BytesReceivedNow
        /// to the header or the payload, delivers a finished object, and ends by arming the next
        /// receive unless the peer closed.
        /// </summary>
        private void OnReceivedData(IAsyncResult ar) {

            int BytesReceivedNow;
            int PacketNumRef, KindOfData;
            byte IsErrorByte;
            int PreambLen;

            try {

                lock (this) {

                    // A fresh message restarts the clock here, so time spent idle between messages
                    // never counts as a timeout.
                    if (this.TotalBytesReceived == 0 && HeaderBytes == 0)
                        this.ResetReception();

                    TimeSpan ts = DateTime.Now - this.ReceptionStarted;
                    // Measures the gap since the previous callback. Example with Timeout 1000: a
                    // 2048-byte chunk arrives, then the next chunk comes 1500 ms later. The held
                    // bytes are dropped with an error status, and the late chunk is treated as the
                    // start of a new message.
                    if (ts.TotalMilliseconds > this.BufferResetTimeOut) {
                        if (this.TotalBytesReceived > 0)
                            AddStatusMessage(status.error, "Recieve timeout - some data lost", "method_OnReceivedData");
                        this.ResetReception();
                    }
                    this.ReceptionStarted = DateTime.Now;

                    Socket sock = (Socket)ar.AsyncState;
                    BytesReceivedNow = sock.EndReceive(ar);

                    // Zero bytes means the peer closed the connection.
                    if (BytesReceivedNow <= 0) {
                        Disconnect();
                        ResetReception();
                        return;
                    }

                    // Header still incomplete. Example: 10 bytes arrive, so HeaderBytes becomes 10
                    // and the next receive asks for 7 more into _Buffer at offset 10.
                    if (this.TotalBytesReceived == 0 && HeaderBytes + BytesReceivedNow < 17) {
                        HeaderBytes += BytesReceivedNow;
                        bytes_to_read = 17 - HeaderBytes;
                        SetupRecieveCallback(sock);
                        return;
                    }

                    // Header complete: BytesReceivedNow now counts everything in _Buffer, and any
                    // bytes past PreambLen are the start of the payload. The next read asks for at
                    // most BUFFER_SIZE.
                    if (this.TotalBytesReceived == 0) {
                        BytesReceivedNow += HeaderBytes;
                        HeaderBytes = 0;
                        SockUtil.GetPacketParams(_Buffer, out PacketNumRef, out KindOfData, out ExpectedStreamLength,
                            out _RxSerialType, out _RxEncryptType, out IsErrorByte, out PreambLen);
                        if (ExpectedStreamLength > BUFFER_SIZE)
                            bytes_to_read = BUFFER_SIZE;
                        else
                            bytes_to_read = ExpectedStreamLength;
                        RecieveMemStream.Write(_Buffer, PreambLen, BytesReceivedNow - PreambLen);
                    }
                    else
                        RecieveMemStream.Write(_Buffer, 0, BytesReceivedNow);

                    this.TotalBytesReceived += BytesReceivedNow;
                    _SessionBytesReceived += BytesReceivedNow;

                    // The whole payload is held. Example: an ExpectedStreamLength of 3000 is read
                    // as 2048 and then 952 bytes. At Position 3000 the stream is rewound,
                    // decrypted if _RxEncryptType is below 255, and deserialized with the
                    // serializer the header chose.
                    if (ExpectedStreamLength == RecieveMemStream.Position) {
                        RecieveMemStream.Position = 0;

                        if (_RxEncryptType < 255) {
                            IEncryptor ie = _EncryptorHolder.GetRxEncryptor(_RxEncryptType);
                            RecieveMemStream = ie.Decrypt(RecieveMemStream);
                        }

                        ISerializer isr = _SerializerHolder.GetRxSerializer(_RxSerialType);
                        this.CurrReceivedObject = isr.DeSerialize(RecieveMemStream);

                        // The reset happens before delivery. Afterwards TotalBytesReceived is 0,
                        // so the step below is skipped and the next receive asks for a 17-byte
                        // header.
                        ResetReception();
                        ProcessReceivedData(this.CurrReceivedObject);
                    }

                    // Mid-message, the next read asks only for what is still missing, capped at
                    // BUFFER_SIZE, so a read never runs into the next message.
                    if (this.TotalBytesReceived != 0)
                        bytes_to_read = Math.Min(ExpectedStreamLength - (int)RecieveMemStream.Position, BUFFER_SIZE);
                    SetupRecieveCallback(sock);
                }

            }
            catch (SocketException se) {
                // 10053 is the Winsock code for a connection aborted on this side. Both codes
                // close the socket and report a disconnect without re-arming the receive.
                if (se.ErrorCode == 10054 || se.ErrorCode == 10053) // Error code for Connection reset by peer
                {
                    try {
                        _Socket.Shutdown(SocketShutdown.Both);
                        System.Threading.Thread.Sleep(100);
                        _Socket.Close();
                        AddStatusMessage(status.disconnect, "AsyncSockClient.OnReceivedData:" + se.Message, "method_OnReceivedData");
                    }
                    catch (Exception ex) { AddStatusMessage(status.disconnect, "AsyncSockClient.OnReceivedData:" + ex.Message, "method_OnReceivedData"); }
                }
                else
                    AddStatusMessage(status.error, "AsyncSockClient.OnReceivedData:" + se.Message, "method_OnReceivedData");
            }
            catch (Exception exc) {
                // Any other failure, such as a deserialization error, drops the partial message
                // and re-arms the receive if the socket is still connected, so one bad message
                // does not stop reception.
                AddStatusMessage(status.error, "AsyncSockClient.OnReceivedData:" + exc.Message, "method_OnReceivedData");
                ResetReception();
                Socket rs = (Socket)ar.AsyncState;
                if (rs != null && rs.Connected)
                    SetupRecieveCallback(rs);
            }
        }


        /// <summary>
        /// Returns the receive state to waiting for a 17-byte header, with no encryption, a new
        /// empty payload stream and a restarted timer.
        /// </summary>
        private void ResetReception() {
            _RxEncryptType = 255;
            _RxSerialType = 0;
            bytes_to_read = 17;
            HeaderBytes = 0;

            ExpectedStreamLength = 0;
            TotalBytesReceived = 0;
            RecieveMemStream = new MemoryStream();
            ReceptionStarted = DateTime.Now;
        }

        /// <summary>
        /// BeginReceive writes into _Buffer at offset HeaderBytes, which is non-zero only while a
        /// split header is being joined. Failures are only reported, with the buffer, count and
        /// socket state, and the receive chain is not re-armed.
        /// </summary>
        private void SetupRecieveCallback(Socket sock) {
            AsyncCallback recieveData = null;
			string ss;
            try {
                recieveData = new AsyncCallback(OnReceivedData);
                sock.BeginReceive(_Buffer, HeaderBytes, bytes_to_read, SocketFlags.None,
                     recieveData, sock);
            }
            catch (SocketException se) {
                ss = "AsyncSockClient.SetupRecieveCallback Callback failed:Socket Exception "
						+ se.ToString() + "(" + se.ErrorCode.ToString() + ")\n" + (_Buffer==null ? " _Buffer is null":"")
						+ " bytes_to_read = " + bytes_to_read.ToString() + (recieveData ==null ? " receiveData is null":"")
						+ "" + (sock ==null ? " sock is null":"");
				AddStatusMessage(status.error,ss, "method_SetupRecieveCallback");
			}
			catch (Exception e) {
                ss = "AsyncSockClient.SetupRecieveCallback Callback failed " + e.ToString() + "\n" 
						+ (_Buffer==null ? " _Buffer is null":"")+
						" bytes_to_read = " + bytes_to_read.ToString() + (recieveData ==null ? " receiveData is null":"")
						+ "" + (sock ==null ? " sock is null":"");
				AddStatusMessage(status.error,ss, "method_SetupRecieveCallback");
			};
        }


        /// <summary>
        /// Bytes are added to _SessionBytesSend when the send is queued; SentBytesCounter is
        /// updated only when SendCallback confirms them.
        /// </summary>
        private void SendArrayToServer(byte[] ar) {
            try {
                AsyncCallback sendComplete = new AsyncCallback(SendCallback);
                this.SendStarted = System.DateTime.Now;
                   
                _SessionBytesSend += ar.Length;

                _Socket.BeginSend(ar, 0, ar.Length, SocketFlags.None,
                   sendComplete, true);
            }
            catch (Exception e) {
                AddStatusMessage(status.error, "AsyncSockClient.SendArrayToServer" + e.Message, " method_SendArrayToServer");
            }
        }


        /// <summary>
        /// Adds the count EndSend reports to SentBytesCounter; errors become status messages.
        /// </summary>
        private void SendCallback(IAsyncResult ar) {
            try {

                int tmp1 = _Socket.EndSend(ar);
                this.SentBytesCounter += tmp1;

                string ll = "False";
                if (ar.IsCompleted)
                    ll = "True";
                Trace.TraceInformation("===> SendCallback: Iscomplete = " + ll);

            }
            catch (Exception e) {
                AddStatusMessage(status.error, "AsyncSockClient.SendCallback:" + e.Message, "method_SendCallback");
            };
        }
    }
}
