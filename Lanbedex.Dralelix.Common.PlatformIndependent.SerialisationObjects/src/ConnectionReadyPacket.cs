namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
	/// <summary>
	/// Summary description for ConnectionReadyPacket.
	/// </summary>
	public class ConnectionReadyPacket
	{
		/// <summary>
		/// Carries no data; only its type tells the receiver that the connection is ready.
		/// </summary>
		public ConnectionReadyPacket()
		{
			
		}
	}
}
