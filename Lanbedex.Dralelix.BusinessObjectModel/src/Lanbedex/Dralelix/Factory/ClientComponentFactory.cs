/*
 * Hands out a newly created BusinessModelManager as the package interface when asked for the
 * single interface name it knows, and reports whether it did.
 */
namespace Lanbedex.Dralelix.Factory
{
    /// <summary>
    /// This class manages the instance and processes the new objects using GetPackageInterface
    /// </summary>
    public class ClientComponentFactory : ClientComponentFactoryInterface.IClientComponentFactory
    {
        public bool GetPackageInterface(string interfaceName, ref ClientPackageInterface.IPackageInterface packageInterface)
        {
            bool retValue = false;

            // Exact, case-sensitive string comparison. On a mismatch the ref argument is left
            // untouched and false is returned.
            if (interfaceName == this.GetPackageInterfaceName)
            {
                packageInterface = new BusinessObjectModel.BusinessModelManager();
                retValue = true;
            }

            return (retValue);
        }

        public string GetPackageInterfaceName
        {
            get { return ("Lanbedex.Dralelix.BusinessObjectModel.Interfaces.IBusinessObjectModel"); }
        }
    }
}
