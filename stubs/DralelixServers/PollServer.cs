// Stand-in for the server side of the Dralelix polling remoting transport (the servers are not in
// the tree): one remote object a URI, implementing Common.Communications's IPollServerCommunicationsRemoteObject.
// Each poll confirms what the client received last time, takes the client's new messages (each
// handled once, however often the client resends it), confirms them and hands back the client's
// waiting messages from Common.Communications's ServerMessageQueue.
using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common.Communications;
using Lanbedex.Dralelix.Common.Communications.MessageQueue;
using Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace DralelixServers
{
    public abstract class PollServer : MarshalByRefObject, IPollServerCommunicationsRemoteObject
    {
        private static readonly TimeSpan MessageLifeTime = TimeSpan.FromHours(1);

        private readonly ServerMessageQueue m_queue;
        private readonly Dictionary<uint, HashSet<long>> m_handledMessageIds = new Dictionary<uint, HashSet<long>>();
        protected readonly ServerState m_state;

        protected PollServer(string name, ServerState state)
        {
            m_queue = new ServerMessageQueue(name);
            m_state = state;
            m_state.OnClientRegistered += ForgetHandledMessages;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public virtual object RequestClientId(string clientIpAddress, int clientsCommsVersion, out int commsVersionToUse, object commsPacket)
        {
            commsVersionToUse = Math.Min(clientsCommsVersion, CommsVersion.Version);
            return null;
        }

        public ExchangeEntry ExchangeMessages(uint clientId, int comVersion, ExchangeEntry packet, int maxPacketsToSend, out int packetsLeft)
        {
            m_state.Seen(clientId);
            if (packet.confirmedKeys != null)
            {
                m_queue.GetConfirmedMessagesByIds(clientId, packet.confirmedKeys);
            }

            List<long> accepted = new List<long>();
            foreach (TransportMessage message in packet.messages ?? new TransportMessage[0])
            {
                accepted.Add(message.Id);
                if (!FirstTimeSeen(clientId, message.Id))
                {
                    continue;
                }
                try
                {
                    Handle(clientId, CommsPacketsUtils.CreateTransportPacketFromCommsPacket(message.Packet, comVersion));
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(GetType().Name + ": message " + message.Id + " from client " + clientId + " failed: " + e);
                }
            }

            ExchangeEntry reply = new ExchangeEntry();
            reply.messages = m_queue.GetMessagesToSend(clientId, maxPacketsToSend, out packetsLeft);
            reply.confirmedKeys = accepted.ToArray();
            return reply;
        }

        /// <summary>
        /// Message ids are counted per client queue, so a client without an id yet (0) cannot be
        /// told apart from another and is not de-duplicated. A client's queue counts from 0 again
        /// when its client layer starts again (a host that connects again keeps its client id), so
        /// message 0 starts the client's count anew.
        /// </summary>
        private bool FirstTimeSeen(uint clientId, long messageId)
        {
            if (clientId == 0)
            {
                return true;
            }
            lock (m_handledMessageIds)
            {
                HashSet<long> handled;
                if (!m_handledMessageIds.TryGetValue(clientId, out handled))
                {
                    handled = new HashSet<long>();
                    m_handledMessageIds.Add(clientId, handled);
                }
                if (messageId == 0)
                {
                    handled.Clear();
                }
                return handled.Add(messageId);
            }
        }

        private void ForgetHandledMessages(uint clientId)
        {
            lock (m_handledMessageIds)
            {
                m_handledMessageIds.Remove(clientId);
            }
        }

        /// <summary>
        /// Queues a transport packet for a client; it goes out on the client's next poll.
        /// </summary>
        protected void Send(uint clientId, object transportPacket)
        {
            m_queue.Add(false, clientId, 0, MessageLifeTime, CommsPacketsUtils.CreateCommsPacketFromTransportPacket(transportPacket, CommsVersion.Version));
        }

        protected abstract void Handle(uint clientId, object transportPacket);

        protected static void Log(string format, params object[] args)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + string.Format(format, args));
        }
    }
}
