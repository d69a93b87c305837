using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;

namespace Lanbedex.Dralelix.Factory
{
    /// <summary>
    /// Hands the client layer a new communications manager when it asks for the connection
    /// manager interface by name; any other name yields nothing.
    /// </summary>
    public class ClientComponentFactory : IClientComponentFactory
    {
        #region IClientComponentFactory Members

        public bool GetPackageInterface(string interfaceName, ref IPackageInterface packageInterface)
        {
            bool result = false;

            if (interfaceName == GetPackageInterfaceName)
            {
                packageInterface = new Lanbedex.Dralelix.CommunicationsManager.CommunicationsManager();
                result = true;
            }
            return result;
        }

        public string GetPackageInterfaceName
        {
            get { return Lanbedex.Dralelix.CommunicationsManager.Interfaces.CommunicationsManagerPackageDefinitionConstants.INTERFACE_NAME; }
        }

        #endregion
    }
}
