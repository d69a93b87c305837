/*
 * Sends an event key set as a single slot holding a long array, and rebuilds the set by adding
 * each key back in order.
 */
using System;

using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
	[System.Serializable]
	public class EventKeySetCommsPacket 
	{
		public object[] m_data;

		public EventKeySetCommsPacket()
		{
		}

		public EventKeySetCommsPacket(EventKeySet eventKeySet, int targetCommsVersion)
		{
			long[] eventKeys = new long[eventKeySet.Count];

			// Init the data
			m_data = new object[1];
			// The slot holds a reference to this array, so filling the array afterwards still
			// fills the packet. An empty set sends a zero-length array.
			m_data[0] = eventKeys;

			for(int index = 0; index < eventKeySet.Count; index++)
			{
				eventKeys[ index ] = (long) eventKeySet[ index ];
			}
		}

		public EventKeySet CreateEventKeySet(int targetCommsVersion)
		{
			EventKeySet returnValue = new EventKeySet();

			long[] eventKeys = (long[])m_data[ 0 ];

			for(int index = 0; index < eventKeys.Length; index++)
			{
				returnValue.Add(eventKeys[ index ]);
			}
			
			return returnValue;
		}
	}
}
