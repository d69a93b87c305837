/*
 * Carries a request for connected client information as two slots and rebuilds the request from
 * them. Slot 0 holds the requesting client id as a nested packet and slot 1 holds the
 * equipment-only flag.
 */
using System;

using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
	[Serializable]
	public class ConnectedClientInformationRequestCommsPacket
	{
		public object[] m_data;

		public ConnectedClientInformationRequestCommsPacket()
		{

		}

		public ConnectedClientInformationRequestCommsPacket(ConnectedClientInformationRequest requestObject, int targetCommsVersion)
		{
			m_data = new object[2];
			m_data[0] = new ClientIdCommsPacket(requestObject.RequestingClientId, targetCommsVersion);
			m_data[1] = requestObject.EquipmentOnly;
			
		}

		public ConnectedClientInformationRequest CreateRequestObject(int sourceCommsVersion)
		{
			ClientIdCommsPacket clientIdCommsPacket = (m_data[0] as ClientIdCommsPacket);

			// Unboxing slot 1 with (bool) throws unless it holds a boxed bool. A null or
			// wrong-typed slot 0 makes the CreateClientId call throw.
			ConnectedClientInformationRequest returnValue = new ConnectedClientInformationRequest(clientIdCommsPacket.CreateClientId(sourceCommsVersion), (bool)m_data[1]);
			return returnValue;
		}
	}
}
