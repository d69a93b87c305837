namespace Lanbedex.Dralelix.Common
{
  /// <summary>
  /// Delegate for a status message to be displayed to the user.
  /// </summary>
  public delegate void StatusMessageDelegate(string message);
}
