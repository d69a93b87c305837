/*
 * A serializable message record that carries a command byte, client and command IDs, text and a
 * parameter array.
 */
using System;

namespace LorbeRio
{
	[Serializable]
	public class CommunicationObject
	{
		public string Message = "not set";
		public byte Command;
		public int ClientID;
		public int CommandID;
		public string CodeMessage;
		public object[] Params;
	}
}
