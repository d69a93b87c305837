/*
 * Packs a reference group request as name, type, version and requesting client id, the last as a
 * nested packet for the target version. The request is rebuilt in one constructor call.
 */
using System;

using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
	[ System.Serializable ]
	public class RequestReferenceGroupCommsPacket
	{
		public object[] m_data;

		public RequestReferenceGroupCommsPacket()
		{

		}

		public RequestReferenceGroupCommsPacket(RequestReferenceGroup refGroupRequest, int targetCommsVersion)
		{
			m_data = new object[4];

			m_data[0] = refGroupRequest.ReferenceGroupName;
			m_data[1] = refGroupRequest.ReferenceGroupType;
			m_data[2] = refGroupRequest.ReferenceGroupVersion;
			m_data[3] = new ClientIdCommsPacket(refGroupRequest.ClientIdentifier, targetCommsVersion);
		}

		public RequestReferenceGroup CreateRequestReferenceGroups(int sourceCommsVersion)
		{
			// The (long) unboxing of slot 2 requires the version to have been stored as a boxed
			// long.
			return new RequestReferenceGroup((string)m_data[0], (string)m_data[1], (long)m_data[2], ((ClientIdCommsPacket)m_data[3]).CreateClientId(sourceCommsVersion));
		}
	}
}
