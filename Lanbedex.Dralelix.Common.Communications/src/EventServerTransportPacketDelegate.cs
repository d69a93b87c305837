using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.Communications
{
    /// <summary>
    /// This delegate is used as a part of the remoting communications to inform a client of an event that has occured on the server-side. 
    /// This is used for live messaging from the
    /// server to the client to inform the client that some event has happend on the server. The alternative to this is for clients to 
    /// use polling where this will be waiting for them in the awaiting queue of comms messages.
    /// </summary>
    public delegate void EventServerTransportPacketDelegate(EventServerTransportPacket packet);
}
