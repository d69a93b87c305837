namespace Lanbedex.Dralelix.Common
{
  /// <summary>
  /// Marks a client connection configuration (ClientConnectionConfigurationRemoting); no member
  /// is called through it.
  /// </summary>
  public interface IClientConnectionConfiguration
  {
  }
}
