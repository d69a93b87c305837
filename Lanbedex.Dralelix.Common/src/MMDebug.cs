namespace Lanbedex.Dralelix.Common
{
  using System.Diagnostics;

  /// <summary>
  /// Debug assertions of the client layer: a failed assertion is reported through the debug
  /// listeners in a debug build and ignored otherwise.
  /// </summary>
  public static class MMDebug
  {
    public static void Assert(bool condition)
    {
      Debug.Assert(condition);
    }

    public static void Assert(bool condition, string message)
    {
      Debug.Assert(condition, message);
    }
  }
}
