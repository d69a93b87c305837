namespace Lanbedex.Dralelix.Common
{
  public class MessageProcessedStateConstants
  {
    /// <summary>
    /// The values are powers of two, so several states can be combined as bit flags.
    /// </summary>
    public enum MessageProcessedState
    {
      Unprocessed = 1,

      Pending = 2,

      Processed = 4,

      /// <summary>
      /// External data (geotech, etc) and as yet unprocessed.
      /// </summary>
      External = 8,

      FailedToBeAcknowledged = 16,

      FailedToProcessAtServer = 32
    }

    //private constructor so no instances of the class can be created
    private MessageProcessedStateConstants()
    {
    }
  }
}
