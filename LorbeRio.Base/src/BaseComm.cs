/*
 * Shared base for client and server communication: it records registered serializer and encryptor
 * types, keeps byte counters and the last received object with its socket id, and turns an object
 * into a framed packet. SerializeObjectFull asks a SerializerHolder for a serializer by the
 * object's type, optionally passes the result through an EncryptorHolder's transmit encryptor,
 * then prepends the SockUtil header carrying both indexes. Errors go through the AddStatusMessage
 * overloads to DeliverStatusMess, which each subclass supplies.
 */
using System;
using System.IO;
using System.Collections;

namespace LorbeRio
{
	public delegate void InvokeDelegate();
	public abstract class BaseCommunication
	{
		/// <summary>
		/// Types are kept in registration order and duplicates are not rejected.
		/// </summary>
		public ArrayList _RegisteredSerTypes=new ArrayList();
		public ArrayList _RegisteredEncryptorTypes=new ArrayList();
		
		
		//Session statistics
		protected long _SessionBytesReceived=0;
		protected long _SessionBytesSend=0;
		
		public BaseCommunication()
		{
			_SessionBytesReceived=0;
			_SessionBytesSend=0;
		}

		public void RegisterSerializer(Type t)
		{
			_RegisteredSerTypes.Add(t);
		}
		public void RegisterEncryptor(Type t)
		{
			_RegisteredEncryptorTypes.Add(t);
		}
		
		/// <summary>
		/// Stays -1 until a subclass sets it; SerializeObjectFull writes it into the header as the
		/// sender id.
		/// </summary>
		protected int CurrSockID=-1;
		protected object _CurrReceivedObject=null;
		
		protected object CurrReceivedObject
		{
			set 
			{ 
				_CurrReceivedObject=value;
			}
			get
			{
				return _CurrReceivedObject;
			}
		}

		public long SessionBytesReceived{get{return _SessionBytesReceived;}}
		public long SessionBytesSend{get{return _SessionBytesSend;}}
		/// <summary>
		/// Returns whatever DataReceived last stored, paired with the current socket id; both are
		/// null and -1 before anything arrives.
		/// </summary>
		public object GetReceivedObject(out int SockID)
		{
			SockID=this.CurrSockID;
			return CurrReceivedObject;
		}
		public object GetReceivedObject()
		{
			return CurrReceivedObject;
		}

		/// <summary>
		/// Returns the full packet (17-byte header plus payload), or null when no serializer
		/// matches or any step throws.
		/// </summary>
		public byte[] SerializeObjectFull(SerializerHolder SerHolder,EncryptorHolder EncrHolder,object obj)
		{
			byte [] FullArray=null;
			try
			{
				int nSerializerIndex,nEncryppderIndex=0;
				ISerializer serializer=SerHolder.GetTxSerializer(obj,out nSerializerIndex);
				// GetTxSerializer reports -1 when neither a type-specific nor a generic serializer
				// exists.
				if(nSerializerIndex==-1)
				{
					this.AddStatusMessage(status.error,"BaseCommunication.SerializeObject: serializer index = -1","method SerializeObject");
					return null;
				}
				MemoryStream after;
				MemoryStream befor=new MemoryStream();
				serializer.Serialize(befor,obj);
				if( EncrHolder!=null)
				{
					IEncryptor Encryptor=EncrHolder.GetTxEncryptor(out nEncryppderIndex);
					after=Encryptor.Encrypt(befor);
				}
				else
				{
					// With no encryption, 0xff goes into the header's encryption byte and the
					// serialized stream is sent as is.
					nEncryppderIndex=0xff;
					after=befor;
				}

				byte Command=0;
				// The indexes are cast to byte, so only their low byte reaches the header.
				FullArray=SockUtil.PrepareArrayBeforeSend(after.ToArray(),this.CurrSockID,9,(byte)nSerializerIndex,(byte)nEncryppderIndex,Command);
			}
			catch(Exception Exc)
			{
				// FullArray is still null here, so the caller gets null after the error is
				// reported.
				this.AddStatusMessage(status.error,"SerializeObject: "+Exc.Message,"SerializeObject");
			}
			
			return FullArray;


		}
		protected virtual void DataReceived(object obj)
		{
			CurrReceivedObject=obj;
		}
		
		
		/// <summary>
		/// Overloads with no socket id report -1, and those with no status report info.
		/// </summary>
		public void AddStatusMessage(int SockId,string Message)
		{
			AddStatusMessage(SockId,status.info,Message,null);
		}

		public void AddStatusMessage(int SockId,string Message,string CodeMessage)
		{
			AddStatusMessage(SockId,status.info,Message,CodeMessage);
		}

		public void AddStatusMessage(string Message,string CodeMessage)
		{
			AddStatusMessage(-1,status.info,Message,CodeMessage);
		}

		public void AddStatusMessage(status Stat,string Message,string CodeMessage)
		{
			AddStatusMessage(-1,Stat,Message,CodeMessage);
		}

		/// <summary>
		/// Any exception from building or delivering the message is swallowed so that reporting can
		/// never break the caller.
		/// </summary>
		public void AddStatusMessage(int SockId,status Stat,string Message,string CodeMessage)
		{
			try
			{
				StatusMessage sm=new StatusMessage(SockId,Stat,Message,CodeMessage);
				DeliverStatusMess(sm);
			}
			catch{}
		}
		protected abstract void DeliverStatusMess(StatusMessage sm);
		
		/// <summary>
		/// Walks the InnerException chain; an outer "A" wrapping "B" gives "A|innerEx:B".
		/// </summary>
		protected static string GetFullExcepiontMessage(Exception ex)
		{
			string FullErroMess=ex.Message;
			Exception CurrEx=ex;
			while((CurrEx=CurrEx.InnerException)!=null)
			{
				FullErroMess+="|innerEx:"+CurrEx.Message;
			}
			return FullErroMess;

		}

	}
	/// <summary>
	/// Adds a stored password and abstract send and receive hooks for the client side.
	/// </summary>
	public abstract class BaseClient : BaseCommunication
	{
		protected string _Password;
		
		public abstract void Send(object co);
		public void SetPassword(string Password)
		{
			_Password=Password;
		}
		protected abstract void ProcessReceivedData(object co);
	}

	/// <summary>
	/// Server-side hooks take a client id to pick the peer.
	/// </summary>
	public abstract class BaseServer : BaseCommunication
	{
		public abstract void Send(int ClientID,object co);
		protected abstract void ProcessReceivedData(int ClientID,object co);
	}



}
