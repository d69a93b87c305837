/*
 * Carries an opaque byte payload with a request id built from the sending client's id. The
 * parameterless constructor leaves both null, for code that fills them through the setters.
 */
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
	/// <summary>
	/// Summary description for BusinessModelEnquiryPacket.
	/// </summary>
	public class BusinessModelEnquiryPacket
	{
		private byte[] m_byes;
		private ClientRequestId m_requestId;

		public BusinessModelEnquiryPacket()
		{
		}

		public BusinessModelEnquiryPacket( ClientId clientId, byte[] bytes )
		{
			m_requestId = new ClientRequestId( clientId );
			// The array is kept by reference, so later changes the caller makes to it show through
			// Bytes.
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
