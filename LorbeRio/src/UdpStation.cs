using System;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace LorbeRio {
    public class UdpStation: BaseCommunication {

		UdpClient UdpObject;
		int		Port;
		IPAddress GroupAddress;
		IPEndPoint RemoteEP;
		int PacketNum;
		bool stop;
        private int _SenderId;
        private bool _SuppressEcho = true;

        protected ISerializer      _ISerializer;       
        public  StatusMessage      _CurrStatMess;
        protected System.Windows.Forms.Control ParentControlRef;

        public event EventHandler DataReceivedHandler;
        public event EventHandler StatsHandler;

        /// <summary>
        /// Passing -1 as StationID makes the other constructor pick a random sender id.
        /// </summary>
        public UdpStation(System.Windows.Forms.Control ctl, int port, ISerializer ser) : this(ctl,-1, ser, port) {}

        public UdpStation(System.Windows.Forms.Control ctl, int StationID, ISerializer ser, int port) {
            ParentControlRef = ctl;
            _ISerializer = ser;
			Port = port;
            if(StationID==-1) {
                Random rnd = new Random();
                _SenderId = rnd.Next();
            }
            else
                _SenderId = StationID;
			UdpObject = new UdpClient(Port);
			PacketNum = 0;
            GroupAddress = IPAddress.Parse("224.0.0.1");

			try {
			// The second argument is the multicast time-to-live. A failed join is reported and the
			// constructor returns early, so no listener thread is started.
			UdpObject.JoinMulticastGroup(GroupAddress, 100);
			} catch (Exception) {
                AddStatusMessage(status.error, "Unable to join multicast group", "unable_to_join_multicast");
                return;
			}
			RemoteEP = new IPEndPoint(GroupAddress,Port);
            Thread newThread = new Thread(new ThreadStart(Listener));
            newThread.IsBackground = true;
            newThread.Start();
        }

        protected override void DeliverStatusMess(StatusMessage sm) {
            _CurrStatMess = sm;
            if (ParentControlRef != null)
                ParentControlRef.Invoke(StatsHandler);
            else StatsHandler(null, null);
        }
        public int StationID {
            set { _SenderId = value; }
            get { return _SenderId;  }
        }
        public bool SuppressEcho {
            set { _SuppressEcho = value; }
            get { return _SuppressEcho; }
        }
		public void Close()
        {
			stop = true;
			Thread.Sleep(100);
			UdpObject.Close();

		}

		private void Listener()
        {
			Thread.Sleep(1000);

			while (!stop) {
			try {
				IPEndPoint ep = null;
						
				byte[] recieved = UdpObject.Receive(ref ep);

				Int16 pamb2 = BitConverter.ToInt16(recieved, 0);
				if (pamb2 != 17383)
					continue;
				byte ByRxEncrypType; byte ByRxSerialType;byte ByHasError; int PreambLen;
				int i; int BytesRecieved; int PacketNumRef;
				SockUtil.GetPacketParams(recieved, out PacketNumRef, out i, out BytesRecieved,
					out ByRxSerialType, out ByRxEncrypType, out ByHasError, out PreambLen);

                // With SuppressEcho on, datagrams whose header id equals _SenderId are skipped;
                // Send passes _SenderId when building each packet.
                if (this._SuppressEcho)
				    if(_SenderId==PacketNumRef) continue; 			
	
                // Records the sender id in CurrSockID before the object is delivered.
                CurrSockID = PacketNumRef;

				//Conversion from Byte[] to Object
				byte[] recievedData = new byte[recieved.Length-PreambLen];
				// The payload is everything after the first PreambLen bytes of the datagram.
				Array.Copy(recieved, PreambLen, recievedData, 0, recieved.Length-PreambLen);
				System.IO.MemoryStream MemStream = new MemoryStream(recievedData);
				Object recievedObject = _ISerializer.DeSerialize(MemStream);

                _SessionBytesReceived += (int)recieved.Length;

                DataReceived(recievedObject);

                //Invoking the Eventhandler
                if (ParentControlRef != null) {
					ParentControlRef.Invoke(DataReceivedHandler);
				}
				else 
					DataReceivedHandler(null, null);
			} catch(Exception e) {
                // Errors are reported per datagram and the loop continues. After Close, Receive
                // fails and the loop ends once it sees stop.
                AddStatusMessage(status.error, "Listener error,"+e.Message, "listener_error");
			}
			}
		}

		
		public void Send(Object Obj) {

			try {
				MemoryStream MemStream = new MemoryStream();
				_ISerializer.Serialize(MemStream, Obj);

                byte ByHasError = 0xFF;
                // Counts the serialized payload size, before the header is added; the receive side
                // counts whole datagrams.
                _SessionBytesSend += MemStream.Position;

                byte TxSerialType = (byte)0;

                // Every packet carries serializer type 0, the error byte 0xFF and PacketNum, which
                // grows by one only after a send succeeds.
                byte[] SendingArray = SockUtil.PrepareArrayBeforeSend(MemStream.ToArray(), _SenderId, PacketNum, TxSerialType, ByHasError, 0);

				//Sending the Object in a Secluded Manner to the Address and the Port initialised for the UdpClient				
                 UdpObject.Send(SendingArray, SendingArray.Length, RemoteEP);

				PacketNum++;
			} catch(Exception e) {
                base.AddStatusMessage(status.error, "Listener error,"+e.Message, "listener_error");
			}
		}
	}
}
