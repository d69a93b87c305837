// Stand-in for the Dralelix event server (not in the tree): keeps every event clients submit (in
// memory), acknowledges each submitted set, keeps each client's subscriptions, sends new events on
// to the other subscribed clients and answers history and synchronisation requests in chunks.
// Submitted events also go to the business model server's model.
using System;
using System.Collections;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace DralelixServers
{
    public class EventServer : PollServer
    {
        /// <summary>
        /// Events returned per GetEventSetResult; the client asks again for the rest.
        /// </summary>
        public const int ChunkSize = 500;

        private readonly SortedList<long, EventPacket> m_events = new SortedList<long, EventPacket>();
        private readonly Dictionary<uint, Dictionary<string, ClientSubscribedItem>> m_subscriptions = new Dictionary<uint, Dictionary<string, ClientSubscribedItem>>();

        public EventServer(ServerState state) : base("EventServer", state)
        {
        }

        /// <summary>
        /// Raised with each submitted event set once it is kept, before it is acknowledged.
        /// </summary>
        public event Action<EventPacketSet> OnEventSetSubmitted;

        protected override void Handle(uint clientId, object transportPacket)
        {
            EventServerTransportPacket packet = transportPacket as EventServerTransportPacket;
            if (packet == null)
            {
                return;
            }
            object[] parameters = packet.Parameters;
            Log("ES: {0} from client {1}", packet.Message, clientId);

            switch (packet.Message)
            {
                case EventServerTransportPacket.MessageType.SubmitEventSet:
                    EventPacketSet submitted = (EventPacketSet)parameters[0];
                    lock (m_events)
                    {
                        foreach (EventPacket eventPacket in submitted)
                        {
                            m_events[eventPacket.EventKey] = eventPacket;
                        }
                    }
                    Action<EventPacketSet> submittedHandler = OnEventSetSubmitted;
                    if (submittedHandler != null)
                    {
                        submittedHandler(submitted);
                    }
                    Send(clientId, new EventServerTransportPacket(EventServerTransportPacket.MessageType.SubmitEventAck,
                        new EventPacketResult(((EventPacket)submitted[0]).Key, new List<EventPacketKey>())));
                    foreach (EventPacket eventPacket in submitted)
                    {
                        Publish(clientId, eventPacket);
                    }
                    break;

                case EventServerTransportPacket.MessageType.SubscribeClient:
                case EventServerTransportPacket.MessageType.UnsubscribeClient:
                    ClientSubscribedItem item = parameters[0] as ClientSubscribedItem;
                    ClientRequestId requestId;
                    if (item != null)
                    {
                        requestId = item.ClientRequestId;
                    }
                    else
                    {
                        // The all-events form: a request id and an event category.
                        requestId = (ClientRequestId)parameters[0];
                        item = new ClientSubscribedItem(requestId.ClientId, (EventCategory)parameters[1], new EventType(EventTypeCode.ALL_EVENTS), "ALL", "ALL", "");
                    }
                    Subscribe(clientId, item, packet.Message == EventServerTransportPacket.MessageType.SubscribeClient);
                    Send(clientId, new EventServerTransportPacket(EventServerTransportPacket.MessageType.SubscribeClientResult,
                        new ClientRequestResult(requestId, false, true)));
                    break;

                case EventServerTransportPacket.MessageType.GetEventSetRequest:
                    // [request id, start, end, event request type, keys to leave out, subscriptions or null]
                    ClientSubscribedItemSet alternate = parameters.Length > 5 ? parameters[5] as ClientSubscribedItemSet : null;
                    SendEvents(clientId, (ClientRequestId)parameters[0], Convert.ToDateTime(parameters[1]), Convert.ToDateTime(parameters[2]),
                               parameters[4] as Hashtable, alternate);
                    break;

                case EventServerTransportPacket.MessageType.SynchroniseEventSetRequest:
                    // [request id, keys to leave out, start, end, event request type]
                    SendEvents(clientId, (ClientRequestId)parameters[0], Convert.ToDateTime(parameters[2]), Convert.ToDateTime(parameters[3]),
                               parameters[1] as Hashtable, null);
                    break;
            }
        }

        private void Subscribe(uint clientId, ClientSubscribedItem item, bool subscribe)
        {
            string key = SubscriptionKey(item);
            lock (m_subscriptions)
            {
                Dictionary<string, ClientSubscribedItem> items;
                if (!m_subscriptions.TryGetValue(clientId, out items))
                {
                    items = new Dictionary<string, ClientSubscribedItem>();
                    m_subscriptions.Add(clientId, items);
                }
                if (subscribe)
                {
                    items[key] = item;
                }
                else
                {
                    items.Remove(key);
                }
            }
        }

        /// <summary>
        /// Sends a new event to every other client with a subscription it matches.
        /// </summary>
        private void Publish(uint fromClientId, EventPacket eventPacket)
        {
            List<uint> receivers = new List<uint>();
            lock (m_subscriptions)
            {
                foreach (KeyValuePair<uint, Dictionary<string, ClientSubscribedItem>> client in m_subscriptions)
                {
                    if (client.Key != fromClientId && MatchesAny(client.Value.Values, eventPacket))
                    {
                        receivers.Add(client.Key);
                    }
                }
            }
            foreach (uint clientId in receivers)
            {
                Send(clientId, new EventServerTransportPacket(EventServerTransportPacket.MessageType.EventToClient, eventPacket));
            }
        }

        /// <summary>
        /// Answers a history or synchronisation request with the next chunk of the matching events
        /// in the time range that the client does not have yet, and how many are still to come.
        /// </summary>
        private void SendEvents(uint clientId, ClientRequestId requestId, DateTime start, DateTime end, Hashtable leaveOut, ClientSubscribedItemSet alternate)
        {
            ICollection<ClientSubscribedItem> subscriptions;
            if (alternate != null)
            {
                subscriptions = new List<ClientSubscribedItem>();
                foreach (ClientSubscribedItem item in alternate)
                {
                    subscriptions.Add(item);
                }
            }
            else
            {
                lock (m_subscriptions)
                {
                    Dictionary<string, ClientSubscribedItem> items;
                    subscriptions = m_subscriptions.TryGetValue(clientId, out items)
                        ? new List<ClientSubscribedItem>(items.Values) : new List<ClientSubscribedItem>();
                }
            }

            List<EventPacket> matching = new List<EventPacket>();
            lock (m_events)
            {
                foreach (EventPacket eventPacket in m_events.Values)
                {
                    if (Utc(eventPacket.EventTime) >= Utc(start) && Utc(eventPacket.EventTime) <= Utc(end) &&
                        (leaveOut == null || !leaveOut.ContainsKey(eventPacket.EventKey)) &&
                        MatchesAny(subscriptions, eventPacket))
                    {
                        matching.Add(eventPacket);
                    }
                }
            }

            EventPacketSet chunk = new EventPacketSet(matching.GetRange(0, Math.Min(ChunkSize, matching.Count)));
            long remaining = matching.Count - chunk.Count;
            Send(clientId, new EventServerTransportPacket(EventServerTransportPacket.MessageType.GetEventSetResult, chunk, remaining, requestId));
        }

        private static DateTime Utc(DateTime time)
        {
            return time.Kind == DateTimeKind.Utc ? time : time.ToUniversalTime();
        }

        private static bool MatchesAny(IEnumerable<ClientSubscribedItem> subscriptions, EventPacket eventPacket)
        {
            foreach (ClientSubscribedItem item in subscriptions)
            {
                if (Matches(item, eventPacket))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Category ALL, event type ALL_EVENTS (or none) and token "ALL" match anything.
        /// </summary>
        private static bool Matches(ClientSubscribedItem item, EventPacket eventPacket)
        {
            EventType eventType = eventPacket.EventType ?? new EventType(EventTypeCode.UNKNOWN);
            bool category = item.EventCategory == null || item.EventCategory.Category == (int)EventCategoryCode.ALL ||
                            item.EventCategory.Category == eventType.EventCategory.Category;
            bool type = item.EventType == null || item.EventType.EventTypeCode == EventTypeCode.ALL_EVENTS ||
                        item.EventType.EventTypeCode == EventTypeCode.UNKNOWN || item.EventType.EventTypeCode == eventType.EventTypeCode;
            bool token = string.IsNullOrEmpty(item.PrimaryToken) || item.PrimaryToken.ToUpperInvariant() == "ALL" ||
                         item.PrimaryToken == eventPacket.PrimaryToken;
            return category && type && token;
        }

        private static string SubscriptionKey(ClientSubscribedItem item)
        {
            return (item.EventCategory == null ? "" : item.EventCategory.Category.ToString()) + "|" +
                   (item.EventType == null ? "" : item.EventType.EventTypeId.ToString()) + "|" + item.PrimaryToken + "|" + item.PrimaryTokenReferenceGroup;
        }
    }
}
