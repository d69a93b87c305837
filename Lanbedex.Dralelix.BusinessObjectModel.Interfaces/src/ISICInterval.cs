using System;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
  // 3/6/09:
  // Used to indicate that the logging has been more exhaustive and now it makes sense
  // to send specific identification to the client component to allow it to 
  // nteract with the offline equipment component when the connection does
  // comeback online. No content required at this level. This code is intended
  // to overcome defects with the 2.0 approach to utilising timestamp data, now
  // that there is considered to be at least two client processes involved in the
  // editing.
  public interface ISICInterval
  {
    /// <summary>
    /// First and last are separate flags, so nothing in this contract stops a single interval from
    /// being both.
    /// </summary>
    bool IsFirstInterval { get; }
    bool IsLastInterval { get; }
    long IntervalIdentifier { get; }
    /// <summary>
    /// Start and end bound the interval, and the contract does not say whether the end time is
    /// inclusive.
    /// </summary>
    DateTime IntervalStartDateTime { get; }
    DateTime IntervalEndDateTime { get; }
  }
}
