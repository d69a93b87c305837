/*
 * Creates the subscription manager on request. GetPackageInterface compares the requested name
 * with GetPackageInterfaceName by exact string equality; on a match it sets the ref argument to a
 * new ClientSubscriptionManager and returns true. Any other name leaves the argument unchanged and
 * returns false.
 */
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.ClientSubscriptionManager;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;

namespace Lanbedex.Dralelix.Factory
{
    public class ClientComponentFactory : IClientComponentFactory
    {
        #region IClientComponentFactory Members

        public bool GetPackageInterface(string interfaceName, ref IPackageInterface packageInterface)
        {
            bool result = false;

            if (interfaceName == GetPackageInterfaceName)
            {
                // Each matching call builds a fresh manager with its own empty table.
                packageInterface = new Lanbedex.Dralelix.ClientSubscriptionManager.ClientSubscriptionManager();
                result = true;
            }
            return result;
        }

        #endregion

        #region IClientComponentFactory Members

        public string GetPackageInterfaceName
        {
            get {
                return "Lanbedex.Dralelix.ClientSubscriptionManager.Interfaces.IClientSubscriptionManager";
            }
        }

        #endregion
    }
}
