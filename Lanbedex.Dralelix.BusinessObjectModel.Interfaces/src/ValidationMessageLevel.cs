namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
  #region Enums

  /// <summary>
  /// The validation level of a validation message.
  /// </summary>
  public enum ValidationMessageLevel
  {
    /// <summary>
    /// Values rise with severity, so levels can be compared numerically; zero is not a defined
    /// level.
    /// </summary>
    Information = 1,
    Warning = 2,
    Critical = 3
  };

  #endregion
}
