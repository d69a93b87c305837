// Stand-in for the client registry the Dralelix general services server keeps (the servers are
// not in the tree): hands out client ids, one per machine, application, user, profile and
// equipment, and remembers what each client told about itself and when it was last seen.
using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace DralelixServers
{
    public class ServerState
    {
        /// <summary>
        /// A client that has not polled any server for this long counts as disconnected.
        /// </summary>
        private static readonly TimeSpan ConnectedTimeout = TimeSpan.FromSeconds(30);

        private readonly object m_lock = new object();
        private readonly Dictionary<string, uint> m_idsByIdentity = new Dictionary<string, uint>();
        private readonly Dictionary<uint, ConnectedClientInformation> m_clients = new Dictionary<uint, ConnectedClientInformation>();
        private readonly Dictionary<uint, ClientIdParameters> m_parameters = new Dictionary<uint, ClientIdParameters>();
        private uint m_lastClientId;

        /// <summary>
        /// Raised when a client has (again) been given its id: it starts counting its messages anew.
        /// </summary>
        public event Action<uint> OnClientRegistered;

        public ClientId Register(ClientIdParameters parameters, string ipAddress)
        {
            uint id;
            lock (m_lock)
            {
                string identity = parameters.MachineName + "|" + parameters.ApplicationType + "|" + parameters.UserName + "|" +
                                  parameters.ProfileName + "|" + parameters.EquipmentCodeRepresenting;
                if (!m_idsByIdentity.TryGetValue(identity, out id))
                {
                    id = ++m_lastClientId;
                    m_idsByIdentity.Add(identity, id);
                }
                parameters.ClientId = new ClientId(id);
                m_parameters[id] = parameters;
                ConnectedClientInformation information = GetInformation(id);
                information.IPAddress = ipAddress;
                Update(information, parameters);
            }

            Action<uint> handler = OnClientRegistered;
            if (handler != null)
            {
                handler(id);
            }
            return new ClientId(id);
        }

        public void Update(uint clientId, ClientIdParameters parameters)
        {
            lock (m_lock)
            {
                m_parameters[clientId] = parameters;
                Update(GetInformation(clientId), parameters);
            }
        }

        public void Seen(uint clientId)
        {
            if (clientId == 0)
            {
                return;
            }
            lock (m_lock)
            {
                GetInformation(clientId).LastTimeSeenConnected = DateTime.Now;
            }
        }

        public ClientIdParameters GetParameters(uint clientId)
        {
            lock (m_lock)
            {
                ClientIdParameters parameters;
                m_parameters.TryGetValue(clientId, out parameters);
                return parameters;
            }
        }

        public List<uint> GetClientIds()
        {
            lock (m_lock)
            {
                return new List<uint>(m_clients.Keys);
            }
        }

        public ConnectedClientInformationSet GetConnectedClients(bool equipmentOnly)
        {
            ConnectedClientInformationSet set = new ConnectedClientInformationSet();
            lock (m_lock)
            {
                foreach (ConnectedClientInformation information in m_clients.Values)
                {
                    information.CurrentlyConnected = DateTime.Now - information.LastTimeSeenConnected < ConnectedTimeout;
                    if (!equipmentOnly || !string.IsNullOrEmpty(information.LastAssignedEquipmentCode))
                    {
                        set.Add(information);
                    }
                }
            }
            return set;
        }

        private ConnectedClientInformation GetInformation(uint clientId)
        {
            ConnectedClientInformation information;
            if (!m_clients.TryGetValue(clientId, out information))
            {
                information = new ConnectedClientInformation();
                information.ClientId = new ClientId(clientId);
                information.LastTimeSeenConnected = DateTime.Now;
                m_clients.Add(clientId, information);
            }
            return information;
        }

        private static void Update(ConnectedClientInformation information, ClientIdParameters parameters)
        {
            information.LoginName = parameters.UserName;
            information.MachineName = parameters.MachineName;
            information.Version = parameters.ApplicationVersion;
            information.ApplicationType = parameters.ApplicationType;
            information.LastAssignedEquipmentCode = parameters.EquipmentCodeRepresenting;
            information.LastTimeSeenConnected = DateTime.Now;
        }
    }
}
