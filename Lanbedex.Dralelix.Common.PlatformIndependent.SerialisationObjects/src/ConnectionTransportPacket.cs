/*
 * Carries a client id and that client's comms version, plus an acknowledgement flag that starts
 * false. ClientId has no setter, so only the two-argument constructor sets it; the parameterless
 * one leaves it null.
 */
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
	/// <summary>
	/// Summary description for ConnectionTransportPacket.
	/// </summary>
	public class ConnectionTransportPacket
	{
		private ClientId m_clientId;
		private bool m_acknowledged;
		private int m_commsVersion;

		public ConnectionTransportPacket()
		{
		}

		public ConnectionTransportPacket( ClientId clientId, int commsVersionOfClient )
		{
			m_clientId = clientId;
			m_commsVersion = commsVersionOfClient;
		}

		public bool Ack
		{
			get
			{
				return m_acknowledged;
			}
			set
			{
				m_acknowledged = value;
			}
		}

		public ClientId ClientId
		{
			get
			{
				return m_clientId;
			}
		}

		public int Version
		{
			get
			{
				return m_commsVersion;
			}
			set
			{
				m_commsVersion = value;
			}
		}
	}
}
