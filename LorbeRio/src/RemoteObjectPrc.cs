using System;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Services;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net.Sockets;
using System.Windows.Forms;

namespace LorbeRio
{
	/// <summary>
	/// This is the Class from which the Client and Server Side
	/// RPC Objects Inherits
	/// </summary>
	public abstract class RemoteObjectPrc
	{
		//Actual timeout value is = CycleTime x TimeOut
		private const int CycleTime = 1;      //in milliseconds
		private int _TimeOut = 5000;

		protected bool ResponseReceived;
		//CommandID of the call being waited for, and the reply that carried it back
		protected int AwaitedCommandID;
		protected CommunicationObject ReceivedResponse;
		private static int LastCommandID;
		private Control ParentWinControl;
		private int  TimeElapsed;
		
		public RemoteObjectPrc(Control ParentWinControl)
		{
			this.ParentWinControl = ParentWinControl;
		}
	
		//Method to Send Method invocation Parameters to the Serve and to Wait
		//for a Response for the User Defined Time Period
		public object SendAndWaitForResponse(Type ObjType, string MethodName, ref object [] args, int ClientID, 
												bool IgnoreReturn, out bool IsTimeOut)
		{
			IsTimeOut = false;
			AwaitedCommandID = System.Threading.Interlocked.Increment(ref LastCommandID);
			ResponseReceived = false;

			//If the IgnoreReturn Flag is set the method will send a command with IgnoreReturn set
			//i.e Command 1. Hence it will not wait for a response to return
			//However if the IgnoreReturn Flag is Not set the method will send a command to send a 
			//response i.e. Command 3 Hence it will wait for the response
            Send(PrepareData(ObjType, MethodName, args, ClientID, IgnoreReturn));
			TimeElapsed = 0;

			//If IgnoreReturn flag is set we just return Immediately
			if( IgnoreReturn == true )
				return null;
			
			//Wait for a preset amount of time to get a response 
			while(!ResponseReceived)
			{
				System.Threading.Thread.Sleep(CycleTime);
				TimeElapsed ++;
				if(TimeElapsed > TimeOut)
				{
					IsTimeOut = true;
					return null;  
				}

				//if in windows forms darw event is not raised until communication is complete, so
				//Control must process events such as paint during communication
				if (ParentWinControl != null) {
                    Application.DoEvents();
				}
			}

			//Otherwise copy the Arguments and the Return values from te received object
            CommunicationObject tmpCO = ReceivedResponse;
			args = (object[])((object[])tmpCO.Params)[2];
			IsTimeOut= false;
            return ((object[])tmpCO.Params)[3];
		}

		protected abstract  CommunicationObject GetCommsReceivedObject();

		public int TimeOut
		{
			get
			{
				return _TimeOut;
			}
			set
			{
				_TimeOut = value;
			}
		}

		protected abstract void Send(CommunicationObject co);

		//Private member function to Prepare the Data to be Sent to the Server
        protected CommunicationObject PrepareData(Type ObjType, string MethodName, object[] args, int ClientID, bool IgnoreReturn)
		{
			CommunicationObject co = new CommunicationObject();
			co.ClientID = ClientID;
			co.CommandID = AwaitedCommandID;
			
			if (IgnoreReturn == true)
				co.Command = 1;
			else
				co.Command = 3;

			//Storing the name of the Class Type
            object[] param = new object[3];
            param[0] = ObjType.ToString();
			//Storing Name of the Method to be invoked
            param[1] = MethodName;
            
			//Storing the Parameters of the Method to be invoked
            param[2] = args;

            co.Params = param;
			return co;
		}
	}


	public class RemoteClient : RemoteObjectPrc
	{
		RPCClient _Client;

		//Constructor needed to initialise the parent construnctor part and to initialise the BaseConnection Object
		public RemoteClient(RPCClient Client):base(Client.GetParentWinControl())
		{
			_Client = Client;
			_Client.RpcHandler += new EventHandler(Client_RpcHandler);
        }

        protected override CommunicationObject GetCommsReceivedObject()
        {
            return _Client.GetReceivedObject() as CommunicationObject;
        }

        protected override void Send(CommunicationObject co)
        {
            this._Client.Send(co);
        }

		//This Method Gets Executed Once we Receive the response back from the Server in the Communications
		//We retreive the Received Communications object into the variable responseReceived of our type
		//and check whether the Command Issued is a response carrying the CommandID of the call being waited for.
		//If so we keep it and reset the ResponseReceived flag true which exits the Busy Waiting in the SendAndWaitForResponse Method
		private void Client_RpcHandler(object sender, EventArgs e)
		{
			CommunicationObject co = GetCommsReceivedObject();
			if(co == null) return;

			if(co.Command == 2 && co.CommandID == AwaitedCommandID){
                ReceivedResponse = co;
                ResponseReceived = true;
            }
        }
	}

	public class RemoteServer : RemoteObjectPrc
	{
		RPCServer _RPCServer;

		//Constructor needed to initialise the parent construnctor part and to initialise the BaseConnection Object
		public RemoteServer(RPCServer AsyncSockServ):base(AsyncSockServ.GetParentWinControl())
		{
			this._RPCServer = AsyncSockServ;
			_RPCServer.RpcHandler +=new EventHandler(_AsyncSockServer_RpcHandler);
        }

        protected override CommunicationObject GetCommsReceivedObject()
        {
            return _RPCServer.GetReceivedObject() as CommunicationObject;
        }

        protected override void Send(CommunicationObject co)
        {
            this._RPCServer.Send(co.ClientID, co);
        }

		//This Method Gets Executed Once we Receive the response back from the Server in the Communications
		//We retreive the Received Communications object into the variable responseReceived of our type
		//and check whether the Command Issued is a response carrying the CommandID of the call being waited for.
		//If so we keep it and reset the ResponseReceived flag true which exits the Busy Waiting in the SendAndWaitForResponse Method
		private void _AsyncSockServer_RpcHandler(object sender, EventArgs e)
		{

			CommunicationObject co = GetCommsReceivedObject();
			if (co == null) return;

			if(co.Command == 2 && co.CommandID == AwaitedCommandID)
			{
                ReceivedResponse = co;
                ResponseReceived = true;
			}
        }
    }
}
