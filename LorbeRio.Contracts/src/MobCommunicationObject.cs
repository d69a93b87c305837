/*
 * A serializable message with a user name, a password, a command as both a byte and a string,
 * client and command IDs, and one parameter.
 */
using System;

namespace LorbeRio
{
	[Serializable]
	public class MobCommunicationObject
	{
		public string UserName;
		public string Password;
		public byte Command;
		public string CommandString;
		public int ClientID;
		public int CommandID;
		public object Param;

		/// <summary>
		/// The copy is shallow, so Param and the strings are shared with the original rather than
		/// duplicated.
		/// </summary>
		public MobCommunicationObject Clone()
		{
			return (MobCommunicationObject)MemberwiseClone();
		}
	}
}
