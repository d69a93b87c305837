/*
 * Carries a reference group generic parameter as three slots (the parameter value, its identifier
 * and its type name) and rebuilds the object by assigning its properties.
 */
using System;

using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
	[Serializable]
	public class ReferenceGroupGenericParameterCommsPacket
	{
		public object[] m_data;
		
		public ReferenceGroupGenericParameterCommsPacket()
		{
		}
		
		public ReferenceGroupGenericParameterCommsPacket(ReferenceGroupGenericParameter genericParameter, int targetCommsVersion)
		{
			m_data = new object[3];

			m_data[0] = genericParameter.Parameter;
			m_data[1] = genericParameter.Identifier;
			m_data[2] = genericParameter.Type;
		}

		public ReferenceGroupGenericParameter CreateReferenceGroupGenericParameterObject(int sourceCommsVersion)
		{
			ReferenceGroupGenericParameter returnValue = new ReferenceGroupGenericParameter();

			returnValue.Identifier = (string)m_data[1];
			// The value is assigned back as an object with no cast, so any type the sender stored
			// is accepted.
			returnValue.Parameter = m_data[0];
			returnValue.Type = (string)m_data[2];

			return returnValue;
		}
	}
}
