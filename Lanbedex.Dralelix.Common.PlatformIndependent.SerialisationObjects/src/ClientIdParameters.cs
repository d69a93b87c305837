/*
 * Collects what a client reports about its machine, user, disks and application as plain settable
 * fields. Constructors of growing length fill more and more of those fields. Only the
 * parameterless constructor creates a ClientId; the others leave it null until a caller sets
 * ClientId. CreateHashKey joins four of the identity fields into a string key.
 */
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
	/// <summary>
	/// Contains parameters that are used to identify a client and construct a ClientID
	/// </summary>
	[System.Serializable]
	public class ClientIdParameters
	{
		/// <summary>
		/// Only the parameterless constructor assigns this, so objects built with any other
		/// constructor start with a null ClientId.
		/// </summary>
		private ClientId m_clientId;
		private string m_machineName;
		private string m_appType;
		private string m_userName;
		private string m_culture;
		private DateTime m_requestTime;
		/// <summary>
		/// Disk space figures are kept as strings, with no parsing or unit handling here. The two
		/// percentages are separate ints that nothing here checks against each other or against 0
		/// to 100.
		/// </summary>
		private string	m_freeDiskSpace;
		private string	m_currentDiskSpace;
		private int		m_percentageUsed;
		private int		m_percentageFree;
		private string	m_applicationVersion;
		private int		m_eventsInLocalEventStore;
		private string	m_equipmentCode;
		private string	m_profileName;

		public string MachineName
		{
			get
			{
				return m_machineName;
			}
			set
			{
				m_machineName = value;
			}
		}

		public ClientId ClientId
		{
			get
			{
				return m_clientId;
			}
			set
			{
				m_clientId = value;
			}
		}

		public string ApplicationType
		{
			get
			{
				return m_appType;
			}
			set
			{
				m_appType = value;
			}
		}

		public string UserName
		{
			get
			{
				return m_userName;
			}
			set
			{
				m_userName = value;
			}
		}

		public string Culture
		{
			get
			{
				return m_culture;
			}
			set
			{
				m_culture = value;
			}
		}

		public DateTime RequestTime
		{
			get
			{
				return m_requestTime;
			}
			set
			{
				m_requestTime = value;
			}
		}

		public string FreeDiskSpace
		{
			get
			{
				return m_freeDiskSpace;
			}
			set
			{
				m_freeDiskSpace = value;
			}
		}

		public string CurrentDiskSpace
		{
			get
			{
				return m_currentDiskSpace;
			}
			set
			{
				m_currentDiskSpace = value;
			}
		}

		public int PercentageFreeDiskSpace
		{
			get
			{
				return m_percentageFree;
			}
			set
			{
				m_percentageFree = value;
			}
		}

		public int PercentageUsedDiskSpace
		{
			get
			{
				return m_percentageUsed;
			}
			set
			{
				m_percentageUsed = value;
			}
		}

		public string ApplicationVersion
		{
			get
			{
				return m_applicationVersion;
			}
			set
			{
				m_applicationVersion = value;
			}
		}

		public int NumberOfEventsInLocalEventStore
		{
			get
			{	
				return m_eventsInLocalEventStore;
			}
			set
			{
				m_eventsInLocalEventStore = value;
			}
		}
		
		/// <summary>
		/// Concatenates machine name, application type, user name and request time with no
		/// separator. The DateTime part is formatted by ToString under the current culture, and
		/// null strings add nothing. Different field splits can give the same key: "AB" + "C" and
		/// "A" + "BC" both produce "ABC" before the time. Culture, disk figures and profile name
		/// play no part in the key.
		/// </summary>
		public string CreateHashKey()
		{
			return m_machineName + m_appType + m_userName + m_requestTime;
		}

		public ClientIdParameters()
		{
			m_clientId = new ClientId();
		}

		/// <summary>
		/// Sets only the five identity fields. Disk figures, version, event count, equipment code,
		/// profile name and ClientId keep their defaults (null or zero).
		/// </summary>
		public ClientIdParameters( string machineName, string appType, string userName, string culture, DateTime requestTime )
		{
			m_machineName = machineName;
			m_appType = appType;
			m_userName = userName;
			m_culture = culture;
			m_requestTime = requestTime;
		}

		/// <summary>
		/// Fills every field except profile name and ClientId, which stay null.
		/// </summary>
		public ClientIdParameters( string machineName, string appType, string userName, string culture, 
			DateTime requestTime, string freeDiskSpace,
			string currentDiskSpace,
			int percentageUsed,
			int percentageFree,
			string applicationVersion,
			int eventsInLocalEventStore,
			string equipmentCodeRepresented)
		{
			m_machineName = machineName;
			m_appType = appType;
			m_userName = userName;
			m_culture = culture;
			m_requestTime = requestTime;

			m_freeDiskSpace = freeDiskSpace;
			m_currentDiskSpace = currentDiskSpace;
			m_percentageUsed = percentageUsed;
			m_percentageFree = percentageFree;
			m_applicationVersion = applicationVersion;
			m_eventsInLocalEventStore = eventsInLocalEventStore;
			m_equipmentCode = equipmentCodeRepresented;
}
		/// <summary>
		/// Fills every field except ClientId, which stays null.
		/// </summary>
		public ClientIdParameters( string machineName, string appType, string userName, string culture, 
			DateTime requestTime, string freeDiskSpace,
			string currentDiskSpace,
			int percentageUsed,
			int percentageFree,
			string applicationVersion,
			int eventsInLocalEventStore,
			string equipmentCodeRepresented,
			string profileName )
		{
			m_machineName = machineName;
			m_appType = appType;
			m_userName = userName;
			m_culture = culture;
			m_requestTime = requestTime;

			m_freeDiskSpace = freeDiskSpace;
			m_currentDiskSpace = currentDiskSpace;
			m_percentageUsed = percentageUsed;
			m_percentageFree = percentageFree;
			m_applicationVersion = applicationVersion;
			m_eventsInLocalEventStore = eventsInLocalEventStore;
			m_equipmentCode = equipmentCodeRepresented;
			m_profileName = profileName;
		}
		
		/// <summary>
		/// The constructor argument equipmentCodeRepresented and this property both reach the same
		/// field.
		/// </summary>
		public string EquipmentCodeRepresenting
		{
			get
			{
				return m_equipmentCode;
			}
			set
			{
				m_equipmentCode = value;
			}
		}

		public string ProfileName
		{
			get
			{
				return m_profileName;
			}
			set
			{
				m_profileName = value;
			}
		}
	}
}
