/*
 * Has the same shape as the enquiry packet, a byte payload plus a request id built from a client
 * id. It is marked [Serializable] so runtime serialisation can write its fields.
 */
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
	/// <summary>
	/// Summary description for BusinessModelSynchronisationPacket.
	/// </summary>
	[Serializable]
	public class BusinessModelSynchronisationPacket
	{
		private byte[] m_byes;
		private ClientRequestId m_requestId;

		public BusinessModelSynchronisationPacket()
		{
		}

		public BusinessModelSynchronisationPacket( ClientId clientId, byte[] bytes )
		{
			m_requestId = new ClientRequestId( clientId );
			// The byte array is stored by reference and is not copied.
			m_byes = bytes;
		}

		public Byte[] Bytes
		{
			get
			{
				return m_byes;
			}
			set
			{
				m_byes = value;
			}
		}

		public ClientRequestId ClientRequestId
		{
			get
			{
				return m_requestId;
			}
			set
			{
				m_requestId = value;
			}
		}
	}
}
