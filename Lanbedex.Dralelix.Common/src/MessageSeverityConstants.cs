namespace Lanbedex.Dralelix.Common
{
  public class MessageSeverityConstants
  {
    /// <summary>
    /// Lower values are more severe, with Critical at 0.
    /// </summary>
    public enum MessageSeverity
    {
      Critical = 0,

      Warning = 1,

      Information = 2
    }

    //private constructor so no instances of the class can be created
    private MessageSeverityConstants()
    {
    }
  }
}
