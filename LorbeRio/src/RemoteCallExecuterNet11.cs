using System;

namespace LorbeRio
{
	//This is the base class for the objects at the Client and Server Side
	public abstract class RemoteCallExecuter
	{
		protected object			ObjectWithMethod;

		protected void ResponseReceived(CommunicationObject co, int ClientID)
		{
            object[] receivedParams = (object[])co.Params;

            string TypeToExecuteStr = (string)receivedParams[0];

            if (!IsOfTypeName(ObjectWithMethod.GetType(), TypeToExecuteStr)) return;

            string MethodName = (string)receivedParams[1];

            object[] argValues = (object[])receivedParams[2];

            object ReturnData = Invoker.InvokeMember(ObjectWithMethod, MethodName, argValues);

            if(co.Command != 3) return;

            CommunicationObject resultData = new CommunicationObject();
            resultData.Command = 2;
            resultData.CommandID = co.CommandID;

            object[] resultParams = new object[4];
            resultParams[0] = null;
            resultParams[1] = MethodName;
            resultParams[2] = argValues;
            resultParams[3] = ReturnData;
            resultData.Params = resultParams;

            resultData.ClientID = ClientID;

            SendResultBack(resultData);
        }

		private static bool IsOfTypeName(Type t, string name)
		{
			for (Type b = t; b != null; b = b.BaseType)
				if (b.ToString() == name) return true;
			foreach (Type i in t.GetInterfaces())
				if (i.ToString() == name) return true;
			return false;
		}

		protected abstract void SendResultBack(CommunicationObject co);
	}

	public class ServerRPCexecuter : RemoteCallExecuter
	{
		RPCServer	_RPCServer;
		
		public ServerRPCexecuter(RPCServer AsyncSockServ, object ObjWithMethods)
		{
			this.ObjectWithMethod	= ObjWithMethods;
			this._RPCServer	= AsyncSockServ;
			_RPCServer.RpcHandler +=new EventHandler(Server_RpcHandler);
		}

		protected override void SendResultBack(CommunicationObject co)
		{
			 _RPCServer.Send(co.ClientID, co);
		}

		//This Event will be Fired when we Recieve a RPC Command
		//Retreiving the Recieved Communication Object
		//calling the ResponseReceived to Invoke the Method & Send a Response back
		private void Server_RpcHandler(object sender, EventArgs e)
		{
            int ClientId;
			object receivedObject = _RPCServer.GetReceivedObject(out ClientId);
            CommunicationObject tmpco = receivedObject as CommunicationObject;

			if (tmpco == null) return;

			if( tmpco.Command == 1 ||
				tmpco.Command == 3)
			{
				this.ResponseReceived((CommunicationObject) receivedObject, ClientId);
			}

		}
	}


	public class ClientRPCexecuter : RemoteCallExecuter
	{
		RPCClient _Client;
		
		//Constructor to Initialise the Object to Execute Methods and to Register for a RPC call
		public ClientRPCexecuter(RPCClient AsyncSockClient, object ObjWithMethods)
		{
			this.ObjectWithMethod = ObjWithMethods;
			this._Client = AsyncSockClient;
            _Client.RpcHandler +=new EventHandler(_Client_RpcHandler);
		}

		protected override void SendResultBack(CommunicationObject co)
		{
            _Client.Send(co);
		}

		//This Event will be Fired when we Recieve a RPC Command
		//Retreiving the Recieved Communication Object
		//calling the ResponseReceived to Invoke the Method & Send a Response back
		private void _Client_RpcHandler(object sender, EventArgs e)
		{
			object receivedObject = _Client.GetReceivedObject();
			CommunicationObject tmpco  = receivedObject as CommunicationObject;

			if (tmpco == null) return;

			if( tmpco.Command == 1 ||
				tmpco.Command == 3)
			{
				this.ResponseReceived((CommunicationObject) receivedObject, -1);
			}

        }
    }
}
