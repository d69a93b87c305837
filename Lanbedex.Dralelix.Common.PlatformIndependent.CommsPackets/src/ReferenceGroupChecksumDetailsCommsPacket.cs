/*
 * Packs reference group checksum details into four slots (checksum, group name, group type,
 * reference version) and rebuilds the details from them.
 */
using System;

using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
	[Serializable]
	public class ReferenceGroupChecksumDetailsCommsPacket
	{
		public object[] m_data;

		public ReferenceGroupChecksumDetailsCommsPacket()
		{

		}

		public ReferenceGroupChecksumDetailsCommsPacket(ReferenceGroupChecksumValidationPacket.ReferenceGroupChecksumDetails checksumDetailsObject, int targetCommsVersion)
		{
			m_data = new object[4];
			m_data[0] = checksumDetailsObject.Checksum;
			m_data[1] = checksumDetailsObject.ReferenceGroupName;
			m_data[2] = checksumDetailsObject.ReferenceGroupType;
			m_data[3] = checksumDetailsObject.ReferenceVersion;

		}

		public ReferenceGroupChecksumValidationPacket.ReferenceGroupChecksumDetails CreateReferenceGroupChecksumDetails(int sourceCommsVersion)
		{
			// The constructor takes name, type, version and then checksum, so the slots are read
			// out of slot order. The (long) unboxing requires slots 0 and 3 to hold boxed longs.
			return new ReferenceGroupChecksumValidationPacket.ReferenceGroupChecksumDetails((string)m_data[1], (string)m_data[2], (long)m_data[3], (long)m_data[0]);
		}
	}
}
