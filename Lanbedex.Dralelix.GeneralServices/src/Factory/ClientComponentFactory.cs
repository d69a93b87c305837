/*
 * Hands out the general services manager for one fixed interface name. GetPackageInterface
 * compares the requested name with GetPackageInterfaceName and, on a match, returns a new
 * GeneralServicesManager through the ref parameter.
 */
using Lanbedex.Dralelix.ClientPackageInterface;


namespace Lanbedex.Dralelix.Factory
{
    public class ClientComponentFactory : Lanbedex.Dralelix.ClientComponentFactoryInterface.IClientComponentFactory
    {
        #region IClientComponentFactory Members

        public bool GetPackageInterface(string interfaceName, ref Lanbedex.Dralelix.ClientPackageInterface.IPackageInterface packageInterface)
        {
            bool foundInterface = false;

            // The comparison is an exact, case-sensitive string match. On a mismatch,
            // packageInterface keeps whatever the caller passed in and false is returned.
            if (interfaceName == this.GetPackageInterfaceName)
            {
                packageInterface = new Lanbedex.Dralelix.GeneralServices.GeneralServicesManager();
                foundInterface = true;
            }

            return foundInterface;
        }

        public string GetPackageInterfaceName
        {
            get { return "Lanbedex.Dralelix.GeneralServices.Interfaces.IGeneralServicesManager"; }
        }

        #endregion
    }
}
