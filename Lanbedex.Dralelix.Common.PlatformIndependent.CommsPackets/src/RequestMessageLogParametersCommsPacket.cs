/*
 * Packs a message log request as three slots: the culture to translate to, the request type as its
 * enum member name, and the client id as a nested packet. On arrival the name is matched back to a
 * MessageLogRequest value.
 */
using System;

using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
	[ System.Serializable ]
	public class RequestMessageLogParametersCommsPacket   
	{
		public object[] m_data;

		public RequestMessageLogParametersCommsPacket()
		{
		}

		public RequestMessageLogParametersCommsPacket(RequestMessageLogParameters packet, int targetCommsVersion)
		{
			m_data = new object[ 3 ];

			m_data[ 0 ] = packet.CultureToTranslateTo;
			// Sent as a name, so it must match one of the case labels in
			// CreateRequestMessageLogParameters exactly, including letter case.
			m_data[ 1 ] = packet.RequestType.ToString();
			m_data[ 2 ] = new ClientIdCommsPacket( packet.ClientId, targetCommsVersion );
		}

		public RequestMessageLogParameters CreateRequestMessageLogParameters(int sourceCommsVersion)
		{
			RequestMessageLogParameters returnValue = new RequestMessageLogParameters();

			returnValue.ClientId = ( ( ClientIdCommsPacket) m_data[ 2 ]).CreateClientId( sourceCommsVersion );
			returnValue.CultureToTranslateTo = (string)m_data[ 0 ];

			// A name with no matching case, such as a new enum member, leaves RequestType at
			// whatever the new RequestMessageLogParameters object holds, and raises no error.
			switch ( (string )m_data[ 1 ])
			{
				case "All":
					returnValue.RequestType = MessageLogRequest.All;
					break;
				case "UnProcessed":
					returnValue.RequestType = MessageLogRequest.UnProcessed;
					break;
				case "Processed":
					returnValue.RequestType = MessageLogRequest.Processed;
					break;
				case "RequireProcessing":
					returnValue.RequestType = MessageLogRequest.RequireProcessing;
					break;
			}


			return returnValue;
		}
	}
}
