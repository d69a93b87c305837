/*
 * Holds, as a compile-time string constant, the fully qualified type name of the public
 * client-layer factory.
 */
namespace Lanbedex.Dralelix.ClientLayerObjectBuilder.Interfaces
{
    public class ClientLayerFactoryConstants
    {
        public const string PUBLIC_FACTORY_TYPE_NAME = "Lanbedex.Dralelix.Factory.ClientLayerInterfaceFactory";
    }
}
