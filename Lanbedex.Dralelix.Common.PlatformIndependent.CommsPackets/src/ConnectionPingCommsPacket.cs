/*
 * Holds a keep-alive ping. Its first slot records the comms version the packet was built for and
 * its second holds the client id packet, so the receiver can decode the id without being told the
 * version.
 */
using System;

using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
	[ System.Serializable ]
	public class ConnectionPingCommsPacket
	{
		public object[] m_data;

		public ConnectionPingCommsPacket()
		{
		}

		public ClientId ClientId
		{
			get
			{
				try
				{
					// Missing data, a wrong-typed slot or any decoding exception yields null
					// instead of throwing.
					if (m_data != null && m_data.Length >= 2)
					{
						ClientIdCommsPacket cicp = m_data[ 1 ] as ClientIdCommsPacket;
						
						if (cicp == null)
							return null;

						return cicp.CreateClientId( GetCommsVersion() );
					}

					return null;
				}
				catch ( System.Exception )
				{
					return null;
				}
			}
		}

		public int GetCommsVersion()
		{
			try
			{
				if (m_data != null && m_data.Length >= 1)
				{
					return (int)m_data[ 0 ];
				}

				// Defaults to version 1 when the version slot is absent or is not a boxed int.
				return 1;
			}
			catch (System.Exception)
			{
				return 1;
			}
		}

		/// <summary>
		/// Leaves m_data null, so ClientId returns null and GetCommsVersion returns 1.
		/// </summary>
		public ConnectionPingCommsPacket(int targetCommsVersion)
		{
		}

		public ConnectionPingCommsPacket( int targetCommsVersion, ClientId clientId )
		{
			m_data = new object[ 2 ];

			m_data[ 0 ] = targetCommsVersion;
			m_data[ 1 ] = new ClientIdCommsPacket( clientId, targetCommsVersion );
		}
	}
}
