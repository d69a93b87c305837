using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
  /// <summary>
  /// A delegate used to signify when events arrive to allow anything that has to 
  /// react to them to do so.
  /// </summary>
  /// <param name="ep"></param>
  public delegate void OnEventPacketRaisedDelegate(EventPacket ep);
}
