namespace Lanbedex.Dralelix.Common
{
  /// <summary>
  /// Delegate for an event that carries no data (connected, disconnected, business model pulse ...).
  /// </summary>
  public delegate void EventVoidDelegate();
}
