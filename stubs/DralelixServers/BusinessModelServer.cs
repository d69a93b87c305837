// Stand-in for the Dralelix business model server (not in the tree): hosts the project's own
// business model (BusinessObjectModel, a full model with the event processor plug-ins, loaded by BusinessObjectModel from
// its DynamicAssemblies\EventProcessorAssemblies\ folder), feeds it every event set the event
// server accepts and answers the clients' async queries and synchronisation requests with what
// the model computes, carrying each request's ClientRequestId back. The model has no processing
// for enquiries, and the plan the real server keeps is not in the tree: enquiries are answered
// from Plan.xml in the data folder (the planned personnel allocations or the short interval
// control tasks whose window meets the enquiry's); other enquiries go back as they came.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml;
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
        private readonly string m_planFile;

        public BusinessModelServer(ServerState state, EventServer eventServer, ReferenceDataServer referenceData, string dataFolder) : base("BusinessModelServer", state)
        {
            m_planFile = Path.Combine(dataFolder, "Plan.xml");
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

                case BusinessModelServerTransportPacket.MessageType.Enquiry:
                    BusinessModelEnquiryPacketSet enquiries = (BusinessModelEnquiryPacketSet)packet.Parameters[0];
                    foreach (BusinessModelEnquiryPacket request in enquiries)
                    {
                        IAsyncBusinessModelEnquiry enquiry = m_model.DeSerializeAsyncBusinessModelEnquiry(request.Bytes);
                        AnswerFromPlan(enquiry.EnquiryObject);
                        request.Bytes = m_model.SerializeAsyncBusinessModelEnquiry(enquiry);
                    }
                    Send(clientId, new BusinessModelServerTransportPacket(BusinessModelServerTransportPacket.MessageType.EnquiryResult, enquiries));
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
        /// Sets the plan's allocations (codes only: the client fills in the descriptions) or short
        /// interval control tasks whose window meets the enquiry's on the enquiry.
        /// </summary>
        private void AnswerFromPlan(BusinessModelEnquiry enquiry)
        {
            DateTime start, end;
            enquiry.GetParameter(EnquiryParameters.startPlanDateTime, out start);
            enquiry.GetParameter(EnquiryParameters.endPlanDateTime, out end);
            XmlDocument plan = new XmlDocument();
            if (File.Exists(m_planFile))
            {
                plan.Load(m_planFile);
            }
            Log("BM: {0} enquiry {1} - {2}", enquiry.BusinessModelEnquiryType, start, end);

            if (enquiry.BusinessModelEnquiryType == EnquiryType.requestPlannedPersonnelAllocation)
            {
                List<PlannedPersonAllocationTask> allocations = new List<PlannedPersonAllocationTask>();
                foreach (XmlElement row in PlanRows(plan, "Allocation", start, end))
                {
                    PlannedPersonAllocationTask allocation = new PlannedPersonAllocationTask();
                    allocation.PersonTokenCode = row.GetAttribute("Person");
                    allocation.EquipmentTokenCode = row.GetAttribute("Equipment");
                    allocation.RoleTokenCode = row.GetAttribute("Role");
                    allocations.Add(allocation);
                }
                enquiry.SetParameter(EnquiryParameters.allocationList, allocations);
            }
            else if (enquiry.BusinessModelEnquiryType == EnquiryType.requestShortIntervalControlTasks)
            {
                DOMESICTaskList tasks = new DOMESICTaskList();
                foreach (XmlElement row in PlanRows(plan, "SICTask", start, end))
                {
                    DOMESICTask task = new DOMESICTask(long.Parse(row.GetAttribute("Id")), row.GetAttribute("Description"), row.GetAttribute("Location"),
                        row.GetAttribute("Destination"), row.GetAttribute("Material"), row.GetAttribute("Measure"), XmlConvert.ToDouble(row.GetAttribute("Target")),
                        PlanTime(row, "Start"), PlanTime(row, "End"));
                    foreach (XmlElement equipment in row.SelectNodes("PrimaryEquipment"))
                    {
                        task.PrimaryEquipmentWithStatus.Add(new SICEquipmentStatusPair(equipment.GetAttribute("Equipment"), equipment.GetAttribute("Status")));
                    }
                    tasks.Add(task);
                }
                enquiry.SetParameter(EnquiryParameters.sicTaskList, tasks);
            }
        }

        private static List<XmlElement> PlanRows(XmlDocument plan, string name, DateTime start, DateTime end)
        {
            List<XmlElement> rows = new List<XmlElement>();
            foreach (XmlElement row in plan.SelectNodes("/Plan/" + name))
            {
                if (PlanTime(row, "Start") <= end && PlanTime(row, "End") >= start)
                {
                    rows.Add(row);
                }
            }
            return rows;
        }

        private static DateTime PlanTime(XmlElement row, string name)
        {
            return XmlConvert.ToDateTime(row.GetAttribute(name), XmlDateTimeSerializationMode.Local);
        }

        /// <summary>
        /// The general services and reference data members the model calls: the server's client
        /// id (0, so no client's events count as its own) and the reference data server's
        /// published major version and groups, built by the data token group plug-in (ReferenceGroup.DataTokenGroup).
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
