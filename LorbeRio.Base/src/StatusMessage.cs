/*
 * Holds one status report: socket id, severity, text, a code-location string and the local time it
 * was created. Constructor overloads default to info and id -1.
 */
using System;

namespace LorbeRio
{
	public class StatusMessage
	{
		public status Status;
		public int ID;
		public DateTime TimeStamp;
		public string Mess;
		public string CodeMessage;

		public StatusMessage(int ID,status Stat,string Mess,string CodeMessage)
		{
			Status=Stat;
			TimeStamp=DateTime.Now;
			this.ID=ID;
			this.Mess=Mess;
			this.CodeMessage=CodeMessage;
		}
		public StatusMessage(int ID,string Mess):this(ID,status.info,Mess,null)
		{
		}
		/// <summary>
		/// Takes CodeMessage before Mess, the reverse of the four-argument constructor's order.
		/// </summary>
		public StatusMessage(int ID,string CodeMessage,string Mess):this(ID,status.info,Mess,CodeMessage)
		{
		}
		public StatusMessage(string Mess):this(-1,Mess)
		{
		}
	}
}
