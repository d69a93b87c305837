/*
 * Hands out the reference data store to a caller that asks for it by interface name.
 * GetPackageInterface compares the requested name with the fixed string from
 * GetPackageInterfaceName. On a match it writes a new ReferenceDataStoreManager into the ref
 * parameter and returns true.
 */
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ClientDatabase;
using Lanbedex.Dralelix.Common.ErrorCodes;

namespace Lanbedex.Dralelix.Factory
{
    public class ClientComponentFactory : Lanbedex.Dralelix.ClientComponentFactoryInterface.IClientComponentFactory
    {
        #region IClientComponentFactory Members

        /// <summary>
        /// GetPackageInterface
        /// </summary>
        /// <param name="interfaceName">interfaceName</param>
        /// <param name="packageInterface">packageInterface</param>
        /// <returns>bool</returns>
        public bool GetPackageInterface(string interfaceName, ref Lanbedex.Dralelix.ClientPackageInterface.IPackageInterface packageInterface)
        {
            bool returnValue = false;

            // String == compares ordinally and case-sensitively, so any other spelling or casing
            // returns false and leaves packageInterface as the caller passed it.
            if (interfaceName == this.GetPackageInterfaceName)
            {
                // Each successful call builds a fresh manager, and no instance is cached or shared
                // between calls.
                packageInterface = new Lanbedex.Dralelix.ReferenceDataStore.ReferenceDataStoreManager();
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// GetPackageInterfaceName
        /// </summary>
        public string GetPackageInterfaceName
        {
            get { return "Lanbedex.Dralelix.ReferenceDataStore.Interfaces.IReferenceDataStore"; }
        }
        #endregion
    }
}
