/*
 * Packs an event packet result as the packet set key plus an array of failed event keys, each
 * wrapped as a comms packet. A null failed-key collection is sent as a null slot and comes back as
 * a null list. An empty collection comes back as an empty list, so the receiver can tell the two
 * apart.
 */
using System;
using System.Collections.Generic;

using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
	[ System.Serializable ]
	public class EventPacketResultCommsPacket
	{
		public object[] m_data;


		public EventPacketResultCommsPacket()
		{
		}


		public EventPacketResultCommsPacket(EventPacketResult eventPacketResult, int targetCommsVersion)
		{
			m_data = new object[2];
			
			m_data[0] = new EventPacketKeyCommsPacket(eventPacketResult.EventPacketSetKey, targetCommsVersion);

			if(eventPacketResult.FailedEventKeys == null)
			{
				m_data[1] = null;
				// Returning early leaves slot 1 null, which CreateEventPacketResults reads as no
				// failed-key list at all.
				return;
			}

			EventPacketKeyCommsPacket[] failedEventKeysCommsPacket = new EventPacketKeyCommsPacket[eventPacketResult.FailedEventKeys.Count];
			m_data[1] = failedEventKeysCommsPacket;

			EventPacketKeyCommsPacket epks = null;
			int count = 0;
	
			foreach(EventPacketKey epk in eventPacketResult.FailedEventKeys)
			{
				epks = new EventPacketKeyCommsPacket( epk, targetCommsVersion );
				// count walks the array in enumeration order, so the keys arrive in the order
				// FailedEventKeys yields them.
				failedEventKeysCommsPacket[count++] = epks;
			}
		}

		public EventPacketResult CreateEventPacketResults(int sourceCommsVersion)
		{
			// Handle the failed keys
			List<EventPacketKey> returningFailedEventKeys = null;
			EventPacketKeyCommsPacket[] failedEventKeyPackets = (EventPacketKeyCommsPacket[])m_data[ 1 ];

			if(failedEventKeyPackets != null)
			{
				returningFailedEventKeys = new List<EventPacketKey>();

				for (int index = 0; index < failedEventKeyPackets.GetLength(0); index++)
				{
					returningFailedEventKeys.Add(failedEventKeyPackets[ index ].CreateEventPacketKey(sourceCommsVersion));
				}
			}


			// Return a constructed object.
			EventPacketResult returnValue = new EventPacketResult(((EventPacketKeyCommsPacket)m_data[ 0 ]).CreateEventPacketKey(sourceCommsVersion), returningFailedEventKeys);

			return returnValue;
		}
	}
}
