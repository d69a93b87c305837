namespace Lanbedex.Dralelix.Common
{
  /// <summary>
  /// Where a configuration object is stored: for the current user, the current profile or the
  /// whole machine (see ConfigurationManager).
  /// </summary>
  public class ConfigurationDefinitions
  {
    public enum ConfigurationLocality
    {
      User,
      Profile,
      Machine
    }
  }
}
