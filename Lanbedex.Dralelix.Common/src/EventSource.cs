namespace Lanbedex.Dralelix.Common
{
  /// <summary>
  /// Where an event came from; written into EventPacket.EventSource (nvarchar(30) in the event store).
  /// </summary>
  public enum EventSourceEnum
  {
    PIT,
    ReplayMode,
    IMPLIED_SYSTEM,
    BMXMLData
  }

  /// <summary>
  /// Gives the event-source text that generated event packets carry.
  /// </summary>
  public static class EventSource
  {
    public static string GetEventSource(EventSourceEnum eventSource)
    {
      return eventSource.ToString();
    }
  }
}
