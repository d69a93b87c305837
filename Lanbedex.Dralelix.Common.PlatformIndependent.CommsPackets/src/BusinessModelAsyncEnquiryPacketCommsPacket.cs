/*
 * Wraps a business model enquiry in a two-slot object array for transport and rebuilds it on
 * arrival. Slot 0 carries the raw bytes and slot 1 carries the client request id, packed as its
 * own comms packet for the given version.
 */
using System;

using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
	[ System.Serializable ]
	public class BusinessModelAsyncEnquiryPacketCommsPacket    
	{
		public object[] m_data;

		public BusinessModelAsyncEnquiryPacketCommsPacket(BusinessModelEnquiryPacket packet, int commsVersion)
        {
			m_data = new object[2];

			m_data[0] = packet.Bytes;
			m_data[1] = new ClientRequestIdCommsPacket( packet.ClientRequestId, commsVersion );
		}

		public BusinessModelAsyncEnquiryPacketCommsPacket()
		{
		}
	
		public BusinessModelEnquiryPacket CreateBusinessModelAsyncEnquiryPacket(int commsVersion)
		{
			BusinessModelEnquiryPacket returnValue = new BusinessModelEnquiryPacket();

			// The same commsVersion goes to the nested packet, so the id is decoded with the rules
			// it was packed with.
			returnValue.ClientRequestId = ( (ClientRequestIdCommsPacket) m_data[ 1 ] ).CreateClientRequestId( commsVersion );
			returnValue.Bytes = (byte[])m_data[ 0 ];
			
			return returnValue;
		}
	}
}
