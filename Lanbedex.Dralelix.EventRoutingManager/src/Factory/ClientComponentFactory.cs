/*
 * Hands out an event routing manager to a caller that asks by interface name: GetPackageInterface
 * checks the request against GetPackageInterfaceName and only on a match fills packageInterface.
 */
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.EventRoutingManager;

namespace Lanbedex.Dralelix.Factory
{
    public class ClientComponentFactory : IClientComponentFactory
    {
        #region IClientComponentFactory Members

        public bool GetPackageInterface(string interfaceName, 
                                        ref IPackageInterface packageInterface)
        {
            bool retVal = false;

            // The == comparison is ordinal and case-sensitive, so a null or differently cased name
            // returns false and leaves packageInterface untouched.
            if ( interfaceName == GetPackageInterfaceName )
            {
                // Each matching call builds a new instance; none is cached or shared.
                packageInterface = new EventRoutingManager.EventRoutingManager();
                retVal = true;
            }

            return retVal;
        }

        public string GetPackageInterfaceName
        {
            get
            {
                return "Lanbedex.Dralelix.EventRoutingManager.Interfaces.IEventRoutingManager";
            }
        }

        #endregion
    }
}
