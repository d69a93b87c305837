/*
 * Names a reference group by name, type and version, and records which client asks for it. The
 * four-argument constructor fills all four fields. The parameterless one leaves the strings and
 * ClientId null and the version at 0.
 */
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
	/// <summary>
	/// Summary description for RequestReferenceGroup.
	/// </summary>
	[Serializable]
	public class RequestReferenceGroup
	{
		private string m_referenceGroupName;
		private string m_referenceGroupType;
		private long m_referenceGroupVersion;
		private ClientId m_clientIdentifier;

		public string ReferenceGroupName
		{
			get
			{
				return m_referenceGroupName;
			}
			set
			{
				m_referenceGroupName = value;
			}
		}

		public string ReferenceGroupType
		{
			get
			{
				return m_referenceGroupType;
			}
			set
			{
				m_referenceGroupType = value;
			}
		}

		public long ReferenceGroupVersion
		{
			get
			{
				return m_referenceGroupVersion;
			}
			set
			{
				m_referenceGroupVersion = value;
			}
		}

		public ClientId ClientIdentifier
		{
			get
			{
				return m_clientIdentifier;
			}
			set
			{
				m_clientIdentifier = value;
			}
		}

		public RequestReferenceGroup()
		{
		}

		public RequestReferenceGroup (string groupName, string groupType, long versionNumber, ClientId clientId)
		{
			m_referenceGroupName = groupName;
			m_referenceGroupType = groupType;
			m_referenceGroupVersion = versionNumber;
			// The ClientId reference is stored as given, not copied.
			m_clientIdentifier = clientId;
		}
	}
}
