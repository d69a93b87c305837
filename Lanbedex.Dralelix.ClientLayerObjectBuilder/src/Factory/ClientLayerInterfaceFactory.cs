/*
 * Hands callers a client layer object builder through a ref parameter, overwriting whatever their
 * variable held before.
 */
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.ClientLayerObjectBuilder;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Interfaces;

namespace Lanbedex.Dralelix.Factory
{
    public class ClientLayerInterfaceFactory : IClientLayerInterfaceFactory
    {
        #region IClientLayerInterfaceFactory Members

        public void GetInterface(ref Lanbedex.Dralelix.ClientLayerObjectBuilder.Interfaces.IClientLayerObjectBuilder clientBuilder)
        {
            // Each call creates a fresh builder, and none is cached or shared between calls.
            clientBuilder = new Lanbedex.Dralelix.ClientLayerObjectBuilder.ClientLayerObjectBuilder();
        }

        #endregion
    }
}
