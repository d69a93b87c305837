/*
 * An ArrayList of log message packets whose key is read from its first element.
 */
using System;
using System.Collections;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
	/// <summary>
	/// Summary description for LogMessagePacketSet.
	/// </summary>
	[Serializable]
	public class LogMessagePacketSet : ArrayList
	{
		public LogMessagePacketSet() : base ()
		{
		}

		public LogMessagePacketKey LogMessagePacketKey
		{
			get
			{
				if (this.Count > 0) {
					// The cast throws InvalidCastException when element 0 is some other type.
					return ((LogMessagePacket)this[0]).MessageKey;
				} else {
					return null;
				}
			}
		}
	}
}
