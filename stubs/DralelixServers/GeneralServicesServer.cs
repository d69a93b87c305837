// Stand-in for the Dralelix general services server (not in the tree): gives client ids, keeps
// client updates, log messages and notifications, acknowledges them, hands notifications on to the
// clients they are meant for and answers message-log and connected-client requests.
using System;
using System.Collections.Generic;
using System.Data;
using Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace DralelixServers
{
    public class GeneralServicesServer : PollServer
    {
        private readonly List<LogMessagePacket> m_log = new List<LogMessagePacket>();
        private readonly HashSet<LogMessagePacketKey> m_processedLogMessages = new HashSet<LogMessagePacketKey>();

        public GeneralServicesServer(ServerState state) : base("GeneralServicesServer", state)
        {
        }

        public override object RequestClientId(string clientIpAddress, int clientsCommsVersion, out int commsVersionToUse, object commsPacket)
        {
            commsVersionToUse = Math.Min(clientsCommsVersion, CommsVersion.Version);
            GeneralServicesTransportPacket request = CommsPacketsUtils.CreateTransportPacketFromCommsPacket(commsPacket, commsVersionToUse) as GeneralServicesTransportPacket;
            if (request == null || request.MessageType != GeneralServicesTransportPacket.GeneralMessageType.RequestClientId)
            {
                return null;
            }
            ClientIdParameters parameters = ((object[])request.Parameters)[0] as ClientIdParameters;
            if (parameters == null)
            {
                return null;
            }

            ClientId clientId = m_state.Register(parameters, clientIpAddress);
            Log("GS: client id {0} for {1} ({2}, {3})", clientId.Identifier, parameters.MachineName, parameters.ApplicationType, clientIpAddress);
            return CommsPacketsUtils.CreateCommsPacketFromTransportPacket(
                new GeneralServicesTransportPacket(GeneralServicesTransportPacket.GeneralMessageType.ReturnClientId, clientId), commsVersionToUse);
        }

        protected override void Handle(uint clientId, object transportPacket)
        {
            GeneralServicesTransportPacket packet = transportPacket as GeneralServicesTransportPacket;
            if (packet == null)
            {
                return;
            }
            object[] parameters = (object[])packet.Parameters;
            Log("GS: {0} from client {1}", packet.MessageType, clientId);

            switch (packet.MessageType)
            {
                case GeneralServicesTransportPacket.GeneralMessageType.ClientUpdate:
                    m_state.Update(clientId, (ClientIdParameters)parameters[0]);
                    break;

                case GeneralServicesTransportPacket.GeneralMessageType.LogMessage:
                    LogMessagePacketSet logMessages = (LogMessagePacketSet)parameters[0];
                    lock (m_log)
                    {
                        foreach (LogMessagePacket message in logMessages)
                        {
                            m_log.Add(message);
                        }
                    }
                    Send(clientId, new GeneralServicesTransportPacket(GeneralServicesTransportPacket.GeneralMessageType.ReturnMessageLogResult,
                        new LogMessagePacketResult(((LogMessagePacket)logMessages[0]).MessageKey, new List<LogMessagePacketKey>())));
                    break;

                case GeneralServicesTransportPacket.GeneralMessageType.RetrieveMessageLog:
                    Send(clientId, new GeneralServicesTransportPacket(GeneralServicesTransportPacket.GeneralMessageType.ReturnMessageLog,
                        GetMessageLog((RequestMessageLogParameters)parameters[0])));
                    break;

                case GeneralServicesTransportPacket.GeneralMessageType.ConnectedClientInformationRequest:
                    ConnectedClientInformationRequest request = (ConnectedClientInformationRequest)parameters[0];
                    Send(clientId, new GeneralServicesTransportPacket(GeneralServicesTransportPacket.GeneralMessageType.ReturnConnectedClientInformation,
                        m_state.GetConnectedClients(request.EquipmentOnly)));
                    break;

                case GeneralServicesTransportPacket.GeneralMessageType.NotificationPacketSubmit:
                    NotificationPacketSet notifications = (NotificationPacketSet)parameters[1];
                    Send(clientId, new GeneralServicesTransportPacket(GeneralServicesTransportPacket.GeneralMessageType.NotificationPacketBroadcast,
                        new NotificationPacketResult(((NotificationPacket)notifications[0]).Key, new List<NotificationPacketKey>())));
                    foreach (NotificationPacket notification in notifications)
                    {
                        Deliver(notification);
                    }
                    break;
            }
        }

        /// <summary>
        /// A notification goes to every client (the submitter too) whose equipment and application
        /// type match its targets; an empty or "ALL" target matches any.
        /// </summary>
        private void Deliver(NotificationPacket notification)
        {
            if (notification.ExpirationDateTime != DateTime.MinValue && notification.ExpirationDateTime < DateTime.Now)
            {
                return;
            }
            foreach (uint clientId in m_state.GetClientIds())
            {
                ClientIdParameters target = m_state.GetParameters(clientId);
                if (target != null && Matches(notification.TargetEquipment, target.EquipmentCodeRepresenting) &&
                    Matches(notification.TargetAppplicationType, target.ApplicationType))
                {
                    Send(clientId, new GeneralServicesTransportPacket(GeneralServicesTransportPacket.GeneralMessageType.NotificationPacketServerAck, notification));
                }
            }
        }

        private static bool Matches(string wanted, string actual)
        {
            return string.IsNullOrEmpty(wanted) || wanted.ToUpperInvariant() == "ALL" ||
                   string.Equals(wanted, actual, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The log in the shape of the log message packets; a request for unprocessed messages
        /// (or those needing processing) marks what it returns as processed.
        /// </summary>
        private DataTable GetMessageLog(RequestMessageLogParameters request)
        {
            DataTable table = new DataTable("MessageLog");
            table.Columns.Add("ClientId", typeof(string));
            table.Columns.Add("ModuleId", typeof(string));
            table.Columns.Add("UserName", typeof(string));
            table.Columns.Add("RequestTime", typeof(DateTime));
            table.Columns.Add("Severity", typeof(string));
            table.Columns.Add("MessageCode", typeof(string));
            table.Columns.Add("MessageDetails", typeof(string));
            table.Columns.Add("MessageParams", typeof(string));

            lock (m_log)
            {
                foreach (LogMessagePacket message in m_log)
                {
                    bool processed = m_processedLogMessages.Contains(message.MessageKey);
                    if ((request.RequestType == MessageLogRequest.Processed && !processed) ||
                        ((request.RequestType == MessageLogRequest.UnProcessed || request.RequestType == MessageLogRequest.RequireProcessing) && processed))
                    {
                        continue;
                    }
                    table.Rows.Add(message.ClientId == null ? "" : message.ClientId.ToString(), message.ModuleId, message.UserName, message.RequestTime,
                                   message.Severity, message.MessageCode, message.MessageDetails,
                                   message.MessageParams == null ? "" : string.Join(", ", message.MessageParams));
                    if (request.RequestType == MessageLogRequest.UnProcessed || request.RequestType == MessageLogRequest.RequireProcessing)
                    {
                        m_processedLogMessages.Add(message.MessageKey);
                    }
                }
            }
            return table;
        }
    }
}
