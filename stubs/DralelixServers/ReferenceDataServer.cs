// Stand-in for the Dralelix reference data server (not in the tree): publishes one major version
// of the reference data from the files in its data folder (Mapping.xml: the major version and its
// groups, each with its version, checksum and DataSet file written by the group's own export).
// Answers the latest major version, its mapping, groups and checksum checks; when Mapping.xml
// changes it tells the clients about the new major version. The business model server's model
// reads its reference groups from here too.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace DralelixServers
{
    public class ReferenceDataServer : PollServer
    {
        private class PublishedGroup
        {
            public string Name;
            public string Type;
            public long Version;
            public long Checksum;
            public string File;
        }

        private readonly string m_folder;
        private readonly object m_lock = new object();
        private readonly HashSet<uint> m_clients = new HashSet<uint>();
        private long m_majorVersion = -1;
        private DateTime m_activation;
        private List<PublishedGroup> m_groups = new List<PublishedGroup>();
        private FileSystemWatcher m_watcher;

        public ReferenceDataServer(ServerState state, string folder) : base("ReferenceDataServer", state)
        {
            m_folder = folder;
            Load();
            if (Directory.Exists(folder))
            {
                m_watcher = new FileSystemWatcher(folder, "Mapping.xml");
                m_watcher.Changed += delegate { Reload(); };
                m_watcher.Created += delegate { Reload(); };
                m_watcher.EnableRaisingEvents = true;
            }
        }

        private void Load()
        {
            string mappingFile = Path.Combine(m_folder, "Mapping.xml");
            if (!File.Exists(mappingFile))
            {
                Log("RD: no reference data in {0}", m_folder);
                return;
            }
            XmlDocument document = new XmlDocument();
            document.Load(mappingFile);
            List<PublishedGroup> groups = new List<PublishedGroup>();
            foreach (XmlElement element in document.DocumentElement.SelectNodes("Group"))
            {
                PublishedGroup group = new PublishedGroup();
                group.Name = element.GetAttribute("Name");
                group.Type = element.GetAttribute("Type");
                group.Version = long.Parse(element.GetAttribute("Version"));
                group.Checksum = long.Parse(element.GetAttribute("Checksum"));
                group.File = element.GetAttribute("File");
                groups.Add(group);
            }
            lock (m_lock)
            {
                m_majorVersion = long.Parse(document.DocumentElement.GetAttribute("MajorVersion"));
                m_activation = XmlConvert.ToDateTime(document.DocumentElement.GetAttribute("Activation"), XmlDateTimeSerializationMode.Local);
                m_groups = groups;
            }
            Log("RD: major version {0} with {1} groups", m_majorVersion, groups.Count);
        }

        private void Reload()
        {
            long before = m_majorVersion;
            try
            {
                Load();
            }
            catch (Exception e)
            {
                Log("RD: could not read the mapping: {0}", e.Message);
                return;
            }
            if (m_majorVersion != before)
            {
                List<uint> clients;
                lock (m_lock)
                {
                    clients = new List<uint>(m_clients);
                }
                foreach (uint clientId in clients)
                {
                    Send(clientId, new ReferenceDataServerTransportPacket(ReferenceDataServerTransportPacket.MessageType.MajorVersionPublishedNotification, m_majorVersion));
                }
            }
        }

        protected override void Handle(uint clientId, object transportPacket)
        {
            ReferenceDataServerTransportPacket packet = transportPacket as ReferenceDataServerTransportPacket;
            if (packet == null)
            {
                return;
            }
            object[] parameters = packet.Parameters as object[];
            ClientRequestId requestId = parameters[0] as ClientRequestId;
            Log("RD: {0} from client {1}", packet.Message, clientId);
            lock (m_lock)
            {
                m_clients.Add(clientId);
            }

            switch (packet.Message)
            {
                case ReferenceDataServerTransportPacket.MessageType.GetLastPublishedMajorVersion:
                    Send(clientId, new ReferenceDataServerTransportPacket(ReferenceDataServerTransportPacket.MessageType.SendLastPublishedMajorVersion,
                        new ClientRequestResult(requestId, false, m_majorVersion > -1), m_majorVersion));
                    break;

                case ReferenceDataServerTransportPacket.MessageType.RequestReferenceVersionMapping:
                    ReferenceVersionMapping mapping = GetMapping(Convert.ToInt64(parameters[1]));
                    Send(clientId, new ReferenceDataServerTransportPacket(ReferenceDataServerTransportPacket.MessageType.SendReferenceVersionMapping,
                        new ClientRequestResult(requestId, false, mapping != null), mapping));
                    break;

                case ReferenceDataServerTransportPacket.MessageType.RequestReferenceGroup:
                    ReferenceGroupGenericObject group = GetGroup((RequestReferenceGroup)parameters[1]);
                    Send(clientId, new ReferenceDataServerTransportPacket(ReferenceDataServerTransportPacket.MessageType.SendReferenceGroup,
                        new ClientRequestResult(requestId, group == null, group != null), group));
                    break;

                case ReferenceDataServerTransportPacket.MessageType.RequestReferenceGroupChecksum:
                    Send(clientId, new ReferenceDataServerTransportPacket(ReferenceDataServerTransportPacket.MessageType.SendReferenceGroupChecksum,
                        new ClientRequestResult(requestId, false, true), GetChecksumMismatches(parameters[1] as ReferenceGroupChecksumValidationPacket)));
                    break;
            }
        }

        private ReferenceVersionMapping GetMapping(long majorVersion)
        {
            lock (m_lock)
            {
                if (majorVersion != m_majorVersion)
                {
                    return null;
                }
                ReferenceVersionMapping mapping = new ReferenceVersionMapping(m_majorVersion);
                mapping.ActivationDateTime = m_activation;
                foreach (PublishedGroup published in m_groups)
                {
                    ReferenceVersionMapping.ReferenceGroupDetails details = new ReferenceVersionMapping.ReferenceGroupDetails();
                    details.ReferenceGroupName = published.Name;
                    details.ReferenceGroupType = published.Type;
                    details.ReferenceGroupVersion = published.Version;
                    mapping.Add(details);
                }
                return mapping;
            }
        }

        private PublishedGroup Find(string type, string name, long version)
        {
            lock (m_lock)
            {
                foreach (PublishedGroup published in m_groups)
                {
                    if (string.Equals(published.Type, type, StringComparison.OrdinalIgnoreCase) &&
                        string.Equals(published.Name, name, StringComparison.OrdinalIgnoreCase) && published.Version == version)
                    {
                        return published;
                    }
                }
            }
            return null;
        }

        private ReferenceGroupGenericObject GetGroup(RequestReferenceGroup request)
        {
            return Read(Find(request.ReferenceGroupType, request.ReferenceGroupName, request.ReferenceGroupVersion));
        }

        /// <summary>
        /// The published major version (-1 for none) and its activation time.
        /// </summary>
        public long GetMajorVersion(out DateTime activation)
        {
            lock (m_lock)
            {
                activation = m_activation;
                return m_majorVersion;
            }
        }

        /// <summary>
        /// The group of that type and name in the published major version, or null.
        /// </summary>
        public ReferenceGroupGenericObject GetPublishedGroup(string type, string name)
        {
            lock (m_lock)
            {
                return Read(m_groups.Find(published => string.Equals(published.Type, type, StringComparison.OrdinalIgnoreCase) &&
                                                       string.Equals(published.Name, name, StringComparison.OrdinalIgnoreCase)));
            }
        }

        private ReferenceGroupGenericObject Read(PublishedGroup published)
        {
            if (published == null)
            {
                return null;
            }
            DataSet dataSet = new DataSet();
            dataSet.ReadXml(Path.Combine(m_folder, published.File), XmlReadMode.ReadSchema);
            return new ReferenceGroupGenericObject(dataSet, published.Type);
        }

        /// <summary>
        /// The published groups whose stored copy at the client has another checksum.
        /// </summary>
        private ReferenceGroupChecksumValidationPacket GetChecksumMismatches(ReferenceGroupChecksumValidationPacket clientChecksums)
        {
            ReferenceGroupChecksumValidationPacket mismatches = new ReferenceGroupChecksumValidationPacket();
            for (int i = 0; clientChecksums != null && i < clientChecksums.Count; i++)
            {
                ReferenceGroupChecksumValidationPacket.ReferenceGroupChecksumDetails details = clientChecksums.GetByIndex(i);
                PublishedGroup published = Find(details.ReferenceGroupType, details.ReferenceGroupName, details.ReferenceVersion);
                if (published != null && published.Checksum != details.Checksum)
                {
                    mismatches.Add(new ReferenceGroupChecksumValidationPacket.ReferenceGroupChecksumDetails(published.Name, published.Type, published.Version, published.Checksum));
                }
            }
            return mismatches;
        }
    }
}
