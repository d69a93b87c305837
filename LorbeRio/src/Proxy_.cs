using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Services;
using System.Runtime.Remoting.Activation;

using System.Windows.Forms;

namespace LorbeRio
{
	/// <summary>
	/// RealProxy that turns each call on the proxied type into a remote call through
	/// RemoteObjectPrc.
	/// </summary>
	public class Proxy_ : RealProxy
	{
		/// <summary>
		/// Stays -1 until set, and is sent as the ClientID of every request.
		/// </summary>
		private int _ClientID = -1;
		private RemoteObjectPrc _RemoteObjectPrc;
		private bool _IgnoreReturn = false;

		//Property to set the ClientID
		public int ClientID_To_Send
		{
			set { _ClientID = value; } 
			get { return _ClientID; } 
		}

		//Property to Set or Get the RPC Timeout
		public int RPCTimeOut
		{
			set { _RemoteObjectPrc.TimeOut = value; }
			get { return _RemoteObjectPrc.TimeOut; }
		}

		//To Ignore the Return Result of the Method Call and to return immediately after calling the Method
		public bool IgnoreReturn
		{
			set { _IgnoreReturn = value; }
			get { return _IgnoreReturn; }
		}

		public Proxy_(Type t, RemoteObjectPrc rop):base(t)  
		{
			//calling RealProxy constructor with the proxied type which is Type t
			_RemoteObjectPrc = rop;
		}

		//Overloaded Constructor to create the instance of Proxy_ with a User Defined Timeout value
		public Proxy_(Type t, RemoteObjectPrc rop, int Timeout):base(t)  
		{
			//calling RealProxy constructor with the proxied type which is Type t
			_RemoteObjectPrc = rop;
			_RemoteObjectPrc.TimeOut = Timeout;
		}

		public override IMessage Invoke(IMessage msg)
		{

			IMethodCallMessage call_msg = (IMethodCallMessage) msg;
			// Construction is answered locally with the transparent proxy; only method calls reach
			// the remote side.
			IConstructionCallMessage ctor = msg as IConstructionCallMessage;
			if(ctor != null)
				return EnterpriseServicesHelper.CreateConstructionReturnMessage(ctor, (MarshalByRefObject)GetTransparentProxy() );

			// Step 6: Cloning the arguments

			//We are cloning it since if any array type is passed for processing it
			//on the server, we should not be making changes to the clients array
			//Cloning is used so that any changes done by the server on the arrays
			//do not effect the clients array
			object[] argsclone = (object [])call_msg.Args.Clone();

			// Step 7: Making the actual remote call
			try {
				// The server receives the declaring type, which for an inherited member is the
				// base type rather than the proxied type.
				Type type_to_invoke = call_msg.MethodBase.DeclaringType; 
				string method_name = call_msg.MethodName;
				bool IsTimeOut;

				// Get the result of the call
				object result = this._RemoteObjectPrc.SendAndWaitForResponse(type_to_invoke, method_name, ref argsclone, _ClientID, this._IgnoreReturn, out IsTimeOut);

				// This exception is not caught by the handler below, so it is thrown out of Invoke
				// itself.
				if (IsTimeOut)
				{
					throw new Exception("RPC timeout.Method:" + method_name);
				}

				// The cast holds here because construction messages have already returned above.
				Type ReturnType = ((MethodInfo)call_msg.MethodBase).ReturnType;

				//This block of code is used just to return immediately if the result
				//of the call to the RPC Method is to be Ignored
				if (this._IgnoreReturn == true)
				{
					//Validation to Validate the return type of the method to "void" which is 
					//mandatory when the result is to ignored.
					if(ReturnType.ToString() != "System.Void")
					{
						// The request has already been sent when this check runs; the caller gets
						// the exception at the call site.
						return new ReturnMessage((new Exception("Proxy_, Method : " + method_name + "() ," + "return type 'void' should be used for the method where return result is ignored")), call_msg);
					}
					//A void method has no return value
					result = null;
				}

				// The array returned contains all the output + input/output parameters
				object [] results = argsclone;

				// Wrapping the return result in a ReturnMessage,.Net Framework takes care 
				// of placing the output parameters in correct order
				// Step 8: The return message. MS.Net Framework associates the returned message with the corresponding proxy instance.
				return new ReturnMessage(result, results, results.Length,call_msg.LogicalCallContext, call_msg);
			}
			catch(TargetInvocationException tie) {
				// Unwrapping lets the caller see the exception raised by the remote method rather
				// than the reflection wrapper.
				return new ReturnMessage(tie.InnerException, call_msg);
			}
		}
	}
}
