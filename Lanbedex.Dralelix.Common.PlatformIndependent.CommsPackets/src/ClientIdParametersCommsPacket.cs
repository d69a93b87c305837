/*
 * Flattens a client's identity and machine status into a fourteen-slot object array whose
 * positions are fixed by the INDEX constants, and rebuilds the parameters object from it. The
 * client id travels as a nested ClientIdCommsPacket and the request time travels as UTC; every
 * other value is stored as it is. On the receiving side the sender's comms version chooses between
 * two constructor calls: from version 5 the profile name is read, and below it that slot is
 * ignored. Decoding failures are traced rather than thrown.
 */
using System;

using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
	[System.Serializable]
	public class ClientIdParametersCommsPacket
	{
		/// <summary>
		/// Sender and receiver share these slot positions, so changing a value or inserting a slot
		/// breaks decoding of packets built with the old layout.
		/// </summary>
		private const int INDEX_CLIENTID							= 0;
		private const int INDEX_MACHINE_NAME						= 1;
		private const int INDEX_USERNAME							= 2;
		private const int INDEX_APPLICATIONTYPE						= 3;
		private const int INDEX_CULTURE								= 4;
		private const int INDEX_REQUESTTIME							= 5;
		private const int INDEX_CURRENTDISKSPACE					= 6;
		private const int INDEX_FREEDISKSPACE						= 7;
		private const int INDEX_PERCENTAGEFREEDISKSPACE				= 8;
		private const int INDEX_PERCENTAGEUSEDDISKSPACE				= 9;
		private const int INDEX_APPLICATIONVERSION					= 10;
		private const int INDEX_NUMBEROFEVENTSINLOCALEVENTSTORE     = 11;
        private const int INDEX_EQUIPMENTCODEREPRESENTING           = 12;
        private const int INDEX_PROFILENAME                         = 13;


		public object[] m_data;

		public ClientIdParametersCommsPacket()
		{

		}


		public ClientIdParametersCommsPacket(ClientIdParameters clientIdParams, int targetCommsVersion)
		{
			// All 14 slots are filled whatever targetCommsVersion is; the version only reaches the
			// nested client id packet.
			m_data = new object[ 14 ];

			m_data[ INDEX_CLIENTID ] = new ClientIdCommsPacket(clientIdParams.ClientId, targetCommsVersion);
			m_data[ INDEX_MACHINE_NAME ] = clientIdParams.MachineName;
			m_data[ INDEX_USERNAME ] = clientIdParams.UserName;
			m_data[ INDEX_APPLICATIONTYPE ] = clientIdParams.ApplicationType;
			m_data[ INDEX_CULTURE ] = clientIdParams.Culture;
			// Sent as UTC and turned back to local time on receipt, so a request made at 10:00
			// local on a UTC+2 machine travels as 08:00 UTC and shows in the receiver's local
			// time.
			m_data[ INDEX_REQUESTTIME ] = clientIdParams.RequestTime.ToUniversalTime();
			m_data[ INDEX_CURRENTDISKSPACE ] = clientIdParams.CurrentDiskSpace;
			m_data[ INDEX_FREEDISKSPACE ] = clientIdParams.FreeDiskSpace;
			m_data[ INDEX_PERCENTAGEFREEDISKSPACE ] = clientIdParams.PercentageFreeDiskSpace;
			m_data[ INDEX_PERCENTAGEUSEDDISKSPACE ] = clientIdParams.PercentageUsedDiskSpace;
			m_data[ INDEX_APPLICATIONVERSION ] = clientIdParams.ApplicationVersion;
			m_data[ INDEX_NUMBEROFEVENTSINLOCALEVENTSTORE ] = clientIdParams.NumberOfEventsInLocalEventStore;
            m_data[ INDEX_EQUIPMENTCODEREPRESENTING ] = clientIdParams.EquipmentCodeRepresenting;
            m_data[INDEX_PROFILENAME] = clientIdParams.ProfileName;
		}


		public ClientIdParameters CreateClientIdParameters(int sourceCommsVersion)
		{
			// Stays null if construction fails. If the failure comes later, when the client id is
			// decoded, the object built so far is returned with its ClientId unset.
			ClientIdParameters returnValue = null;
			
			try
			{
                if (sourceCommsVersion >= 5)
                {
                    // The argument order differs from the slot order: free disk space comes before
                    // current, and used percentage before free. Each slot must stay at the same
                    // argument position.
                    returnValue = new ClientIdParameters(	(string)m_data[ INDEX_MACHINE_NAME ],
                                                    (string)m_data[ INDEX_APPLICATIONTYPE ],
                                                    (string)m_data[ INDEX_USERNAME ],
                                                    (string)m_data[ INDEX_CULTURE ],
                                                    ((DateTime)m_data[ INDEX_REQUESTTIME ]).ToLocalTime(),
                                                    (string)m_data[ INDEX_FREEDISKSPACE ],
                                                    (string)m_data[ INDEX_CURRENTDISKSPACE ],
                                                    (int)m_data[ INDEX_PERCENTAGEUSEDDISKSPACE ],
                                                    (int)m_data[ INDEX_PERCENTAGEFREEDISKSPACE ],
                                                    (string)m_data[ INDEX_APPLICATIONVERSION ],
                                                    (int)m_data[ INDEX_NUMBEROFEVENTSINLOCALEVENTSTORE ],
                                                    (string)m_data[INDEX_EQUIPMENTCODEREPRESENTING],
                                                    (string)m_data[ INDEX_PROFILENAME ]);
                }
                else
                {
                    // For source versions below 5 the profile-name slot is not read, even if the
                    // sender filled it.
                    returnValue = new ClientIdParameters((string)m_data[INDEX_MACHINE_NAME],
                                                    (string)m_data[INDEX_APPLICATIONTYPE],
                                                    (string)m_data[INDEX_USERNAME],
                                                    (string)m_data[INDEX_CULTURE],
                                                    ((DateTime)m_data[INDEX_REQUESTTIME]).ToLocalTime(),
                                                    (string)m_data[INDEX_FREEDISKSPACE],
                                                    (string)m_data[INDEX_CURRENTDISKSPACE],
                                                    (int)m_data[INDEX_PERCENTAGEUSEDDISKSPACE],
                                                    (int)m_data[INDEX_PERCENTAGEFREEDISKSPACE],
                                                    (string)m_data[INDEX_APPLICATIONVERSION],
                                                    (int)m_data[INDEX_NUMBEROFEVENTSINLOCALEVENTSTORE],
                                                    (string)m_data[INDEX_EQUIPMENTCODEREPRESENTING] );
                }
				
				// `as` yields null for a missing or wrong-typed slot, and the next call then
				// throws into the catch below.
				ClientIdCommsPacket cicp = m_data[ INDEX_CLIENTID ] as ClientIdCommsPacket;

                returnValue.ClientId = cicp.CreateClientId(sourceCommsVersion);
			}
			catch ( Exception ex )
			{
				// Cast and null failures are only traced here, so callers must check the result
				// for null.
				System.Diagnostics.Trace.WriteLine( "CreateClientIdParameters: " + ex.ToString() );
			}
			
			return returnValue;
		}
	}
}
