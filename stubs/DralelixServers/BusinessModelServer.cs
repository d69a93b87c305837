// Stand-in for the Dralelix business model server (not in the tree): hosts the project's own
// business model (017, a full model with the event processor plug-ins 034-040, loaded by 017 from
// its DynamicAssemblies\EventProcessorAssemblies\ folder), feeds it every event set the event
// server accepts and answers the clients' async queries and synchronisation requests with what
// the model computes, carrying each request's ClientRequestId back. The model has no processing
// for enquiries, so they are accepted and not answered.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Lanbedex.Dralelix.BusinessObjectModel;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.ReferenceGroup;

namespace DralelixServers
{
    public class BusinessModelServer : PollServer
    {
        private readonly IBusinessModel m_model;

        public BusinessModelServer(ServerState state, EventServer eventServer, ReferenceDataServer referenceData) : base("BusinessModelServer", state)
        {
            // A fresh folder each run for the model's snapshot and plug-ins, removed once the model
            // has loaded them: the events it is fed are kept in memory only.
            string root = Path.Combine(Path.GetTempPath(), "DralelixServers" + Process.GetCurrentProcess().Id, "BusinessModelServer");
            LocalMachineInformation.ApplicationFolder = LocalMachineInformation.DynamicAssemblyFolder = root;
            string plugInFolder = Directory.CreateDirectory(root + @"\DynamicAssemblies\EventProcessorAssemblies\").FullName;
            foreach (string plugIn in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EventProcessorAssemblies"), "*.dll"))
            {
                File.Copy(plugIn, Path.Combine(plugInFolder, Path.GetFileName(plugIn)), true);
            }

            ModelServices services = new ModelServices(referenceData);
            IGeneralServicesManager generalServices = new CalledMembers<IGeneralServicesManager>(services).Interface;
            IReferenceDataStore store = new CalledMembers<IReferenceDataStore>(services).Interface;
            BusinessModelManager manager = new BusinessModelManager();
            manager.Initialise(ref store, false, new EventPacketFactoryInstanceManager().GetEventPacketFactoryForShift(generalServices, new ShiftId(), store.GetMajorVersion),
                               generalServices, "BUSINESSMODELSERVER");
            m_model = manager.GetRealTimeBusinessModel();
            Directory.Delete(Path.GetDirectoryName(root), true);
            eventServer.OnEventSetSubmitted += ProcessEvents;
        }

        private void ProcessEvents(EventPacketSet events)
        {
            bool referenceDataFound;
            m_model.ProcessEventPacketBatch(new EventPacketSet(events), new EventPacketSet(), 0, out referenceDataFound);
        }

        protected override void Handle(uint clientId, object transportPacket)
        {
            BusinessModelServerTransportPacket packet = transportPacket as BusinessModelServerTransportPacket;
            if (packet == null)
            {
                return;
            }
            Log("BM: {0} from client {1}", packet.Message, clientId);

            switch (packet.Message)
            {
                case BusinessModelServerTransportPacket.MessageType.Query:
                    // Answered once the events received so far are applied.
                    for (int i = 0; i < 100 && m_model.GetTotalPendingEventsCount() > 0; i++)
                    {
                        Thread.Sleep(50);
                    }
                    BusinessModelAsyncQueryPacketSet queries = (BusinessModelAsyncQueryPacketSet)packet.Parameters[0];
                    foreach (BusinessModelAsyncQueryPacket query in queries)
                    {
                        IAsyncBusinessModelQuery asyncQuery = m_model.DeSerializeAsyncBusinessModelQuery(query.Bytes);
                        m_model.SubmitQuery(asyncQuery);
                        query.Bytes = m_model.SerializeAsyncBusinessModelQuery(asyncQuery);
                    }
                    Send(clientId, new BusinessModelServerTransportPacket(BusinessModelServerTransportPacket.MessageType.QueryResult, queries));
                    break;

                case BusinessModelServerTransportPacket.MessageType.Sync:
                    foreach (BusinessModelSynchronisationPacket request in (BusinessModelSynchronisationPacketSet)packet.Parameters[0])
                    {
                        IAsyncBusinessModelSynchronisation synchronisation = m_model.DeSerializeBusinessModelSynchronisationRequest(request.Bytes);
                        BMSyncResult result;
                        m_model.ProcessSyncRequest(synchronisation.SyncRequest, out result);
                        result.ClientRequest = request.ClientRequestId;
                        synchronisation.SyncResult = result;
                        request.Bytes = m_model.SerializeBusinessModelSynchronisationRequest(synchronisation);
                        Send(clientId, new BusinessModelServerTransportPacket(BusinessModelServerTransportPacket.MessageType.SyncResult, request));
                    }
                    break;
            }
        }

        /// <summary>
        /// The general services and reference data members the model calls: the server's client
        /// id (0, so no client's events count as its own) and the reference data server's
        /// published major version and groups, built by the data token group plug-in (050).
        /// </summary>
        public class ModelServices
        {
            private readonly ReferenceDataServer m_referenceData;

            public ModelServices(ReferenceDataServer referenceData)
            {
                m_referenceData = referenceData;
            }

            public event OnReferenceGroupMajorVersionPublishedDelegate OnReferenceGroupMajorVersionPublished;
            public event OnReferenceGroupObjectChangedDelegate OnReferenceGroupObjectChanged;

            public ClientId GetClientId()
            {
                return new ClientId(0);
            }

            public ReferenceGroupRequestResult.RefGroupRequest GetMajorVersion(out long majorVersion)
            {
                DateTime activation;
                majorVersion = m_referenceData.GetMajorVersion(out activation);
                return majorVersion > -1 ? ReferenceGroupRequestResult.RefGroupRequest.Success : ReferenceGroupRequestResult.RefGroupRequest.NoLocalMajorVersion;
            }

            public ReferenceGroupRequestResult.RefGroupRequest GetMajorVersion(out long majorVersion, DateTime eventTime)
            {
                return GetMajorVersion(out majorVersion);
            }

            public DateTime GetActivationDate(long majorVersion)
            {
                DateTime activation;
                m_referenceData.GetMajorVersion(out activation);
                return activation;
            }

            public bool GetReferenceGroup(string referenceType, string groupName, long majorVersion, out IReferenceGroup group)
            {
                group = null;
                ReferenceGroupFactory factory = new ReferenceGroupFactory();
                ReferenceGroupGenericObject published = m_referenceData.GetPublishedGroup(referenceType, groupName);
                return published != null && referenceType == factory.GetSupportedReferenceGroupType() && factory.CreateReferenceGroup(published, out group);
            }
        }
    }
}
