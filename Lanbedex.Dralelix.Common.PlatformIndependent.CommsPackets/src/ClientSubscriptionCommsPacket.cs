/*
 * Packs a client subscription into six slots: the client id, event category and event type as
 * nested comms packets for the target version, followed by the primary token, its reference group
 * and the subscription time in UTC. Decoding unpacks each nested packet with the source version
 * and restores the time to local.
 */
using System;

using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
	[ System.Serializable ]
	public class ClientSubscriptionCommsPacket
	{
		public object[] m_data;

		public ClientSubscriptionCommsPacket()
		{
		}

		public ClientSubscriptionCommsPacket(ClientSubscription clientSubscription, int targetCommsVersion)
		{
			m_data = new object[6];

			m_data[ 0 ] = new ClientIdCommsPacket(clientSubscription.ClientId, targetCommsVersion);
			m_data[ 1 ] = new EventCategoryCommsPacket(clientSubscription.EventCategory, targetCommsVersion);
			m_data[ 2 ] = new EventTypeCommsPacket(clientSubscription.EventType, targetCommsVersion);

			m_data[ 3 ] = clientSubscription.PrimaryToken;
			m_data[ 4 ] = clientSubscription.PrimaryTokenReferenceGroup;
			m_data[ 5 ] = clientSubscription.TimeOfSubscription.ToUniversalTime();
		}

		public ClientSubscription CreateClientSubscription(int sourceCommsVersion)
		{
			ClientIdCommsPacket clientIdCommsPacket = m_data[ 0 ] as ClientIdCommsPacket;
			EventCategoryCommsPacket eventCategoryCommsPacket = m_data[ 1 ] as EventCategoryCommsPacket;
			EventTypeCommsPacket eventTypeCommsPacket = m_data[ 2 ] as EventTypeCommsPacket;

			// The subscription time is not a constructor argument, so it is set after
			// construction. A slot of the wrong type makes `as` return null, and the Create call
			// on it then throws.
			ClientSubscription returnValue = new ClientSubscription(clientIdCommsPacket.CreateClientId(sourceCommsVersion),
																	eventCategoryCommsPacket.CreateEventCategory(sourceCommsVersion),
																	eventTypeCommsPacket.CreateEventType(sourceCommsVersion),
																	(string)m_data[ 3 ],
																	(string)m_data[ 4 ]);

			returnValue.TimeOfSubscription = ((DateTime)m_data[ 5 ]).ToLocalTime();
			return returnValue;
		}
	}
}
