using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.CommunicationsManager.Interfaces
{
    /// <summary>
    /// Which events are requested from the event server; sent to the server as an int.
    /// </summary>
    public enum EventRequestType
    {
        REALTIME
    }

    /// <summary>
    /// Delegate for an incoming event packet
    /// </summary>
    public delegate void EventPacketDelegate(EventPacket eventPacket);

    /// <summary>
    /// Delegate for an incoming batch of event packets
    /// </summary>
    public delegate void EventPacketSetDelegate(EventPacketSet eventPacketSet);

    /// <summary>
    /// Delegate for a batch of private events returned for a request
    /// </summary>
    /// <param name="requestTag">Tag of the request the events answer</param>
    /// <param name="eventPacketSet">The events</param>
    /// <param name="numberRemainingEvents">Number of events still to come for the request</param>
    public delegate void GetPrivateEventsResultDelegate(string requestTag, EventPacketSet eventPacketSet, long numberRemainingEvents);
}
