/*
 * Carries ConnectedClientInformation in an object array whose layout depends on the comms version.
 * The first five slots are the client id packet, application type, connected flag, last assigned
 * equipment code and last-seen time in UTC. Versions 2 and above add version, machine name, IP
 * address and login name in slots 5 to 8. CreateInformationObject reads those four extra slots
 * only when the source version is 2 or more; otherwise it uses empty strings. It also converts the
 * time back to local.
 */
using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [Serializable()]
    public class ConnectedClientInformationCommsPacket
    {
       
        public object[] m_data;

        public ConnectedClientInformationCommsPacket()
        {

        }

        #region Generation from legacy classes

        public ConnectedClientInformationCommsPacket(
            ConnectedClientInformation connectedClientInformation,int targetCommsVersion)
        {
            int commsArrayLength = 5;
            // Any version other than 1 gets nine slots, but slots 5 to 8 are filled only for
            // version 2 or above. Version 1 gives 5 slots, version 2 gives 9 filled slots, and
            // version 0 gives 9 slots with the last four left null.
            if (targetCommsVersion != 1)
            {
                commsArrayLength = 5 + 4; 
            }

            m_data = new object[commsArrayLength];
            m_data[0] = new ClientIdCommsPacket(connectedClientInformation.ClientId, targetCommsVersion);
            m_data[1] = connectedClientInformation.ApplicationType;
            m_data[2] = connectedClientInformation.CurrentlyConnected;
            m_data[3] = connectedClientInformation.LastAssignedEquipmentCode;
            
            // ToUniversalTime leaves a Utc-kind value unchanged and treats Local or Unspecified
            // values as local time.
            m_data[4] = connectedClientInformation.LastTimeSeenConnected.ToUniversalTime();

            if (targetCommsVersion >= 2)
            {
                //send new properties for version 2 and above
                m_data[5] = connectedClientInformation.Version; ;
                m_data[6] = connectedClientInformation.MachineName;
                m_data[7] = connectedClientInformation.IPAddress;
                m_data[8] = connectedClientInformation.LoginName;
            }
        }
        #endregion


        ///    
        /// Convert to business object for use with the host/client plumbing
        ///    
        public ConnectedClientInformation CreateInformationObject(int sourceCommsVersion)
        {
            ClientIdCommsPacket clientIdCommsPacket = m_data[0] as ClientIdCommsPacket;
            String version = "";
            String machineName = "";
            String ipAddress = "";
            String loginName = "";
            // The reader must use a version that matches the writer. A five-slot version 1 packet
            // read as version 2 indexes past the end, and a null extra slot throws on ToString.
            if (sourceCommsVersion >= 2)
            {
                //only create version 2 onwards from the new properties
                version = m_data[5].ToString();
                machineName = m_data[6].ToString();
                ipAddress = m_data[7].ToString();
                loginName = m_data[8].ToString();
            }
            
            // The constructor takes the equipment code from slot 3, the connected flag from slot 2
            // and the application type from slot 1, which is the reverse of the slot order.
            ConnectedClientInformation connectedClientInformation = new ConnectedClientInformation(
                clientIdCommsPacket.CreateClientId(sourceCommsVersion),
                (string)m_data[3],
                (bool)m_data[2],
                (string)m_data[1], version, machineName,ipAddress,loginName);

            //always create from UTC
            connectedClientInformation.LastTimeSeenConnected = ((DateTime)m_data[4]).ToLocalTime();

            return connectedClientInformation;
        }

    }
    
}
