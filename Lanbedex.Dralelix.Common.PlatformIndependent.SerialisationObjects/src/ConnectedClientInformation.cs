/*
 * Holds a snapshot of one client connection: its client id, last assigned equipment code,
 * connected flag, application type, version, machine name, IP address, login name and last-seen
 * time. Each value sits behind a plain get/set property with no checks, so null strings and a null
 * client id are stored as given. The full constructor stamps the last-seen time from the local
 * clock. The parameterless constructor leaves every field at its default, with the time at
 * DateTime.MinValue, so callers fill it through the setters.
 */
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    public class ConnectedClientInformation
    {

        private ClientId m_clientId;
        private string m_lastAssignedEquipmentCode;
        private bool m_currentlyConnected;
        private string m_applicationType;
        private DateTime m_lastSeenConnectedTime;
        private string m_version;
        private string m_machineName;
        private string m_ipAddress;
        private string m_loginName;

        public string LoginName
        {
            get
            {
                return m_loginName;
            }
            set
            {
                m_loginName = value;
            }
        }

        public string IPAddress
        {
            get
            {
                return m_ipAddress;
            }
            set
            {
                m_ipAddress = value;
            }
        }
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

        public string Version
        {
            get
            {
                return m_version;
            }
            set
            {
                m_version = value;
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


        public string LastAssignedEquipmentCode
        {
            get
            {
                return m_lastAssignedEquipmentCode;
            }
            set
            {
                m_lastAssignedEquipmentCode = value;
            }

        }


        public bool CurrentlyConnected
        {
            get
            {
                return m_currentlyConnected;
            }
            set
            {
                m_currentlyConnected = value;
            }
        }


        public string ApplicationType
        {
            get
            {
                return m_applicationType;
            }
            set
            {
                m_applicationType = value;
            }
        }


        /// <summary>
        /// Backed by m_lastSeenConnectedTime. A value assigned here replaces the time stamped by
        /// the full constructor.
        /// </summary>
        public DateTime LastTimeSeenConnected
        {
            get
            {
                return m_lastSeenConnectedTime;
            }
            set
            {
                m_lastSeenConnectedTime = value;
            }
        }

        public ConnectedClientInformation()
        {
        }

        /// <summary>
        /// Parameters arrive in a different order from the properties (the equipment code comes
        /// second), so positional callers must follow this signature.
        /// </summary>
        public ConnectedClientInformation(
            ClientId clientId,
            string equipmentCode,
            bool connected,
            string applicationType,
            string version,
            string machineName,
            string ipAddress,
            string loginName
            )
        {
            m_clientId = clientId;
            m_currentlyConnected = connected;
            m_lastAssignedEquipmentCode = equipmentCode;
            m_applicationType = applicationType;
            // The time comes from DateTime.Now on the machine that runs this constructor, in local
            // time, not from any argument.
            m_lastSeenConnectedTime = DateTime.Now;
            m_version = version;
            m_machineName = machineName;
            m_ipAddress = ipAddress;
            m_loginName = loginName;
        }

        /// <summary>
        /// Returns the equipment code alone, so lists and controls that display the object show
        /// that code, or nothing when it was never set.
        /// </summary>
        public override string ToString()
        {
            return m_lastAssignedEquipmentCode;
        }
    }
}
