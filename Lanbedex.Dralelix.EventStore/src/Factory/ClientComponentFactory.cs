using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.ClientPackageInterface;

namespace Lanbedex.Dralelix.Factory
{
    /// <summary>
    /// Factory class for use with the Event Store
    /// </summary>
    public class ClientComponentFactory : IClientComponentFactory
    {
        #region IClientComponentFactory Members

        /// <summary>
        /// Indicates the name of the interface required, rtehr returns an instance of the
        /// interface, if it is available.
        /// </summary>
        /// <param name="interfaceName">The name of the interface to return an instance of</param>
        /// <param name="packageInterface">Outputs an instance of the requested interface, or null if it is not available</param>
        /// <returns>true indicates that the interface is available, false otherwise.</returns>
        public bool GetPackageInterface(string interfaceName, ref IPackageInterface packageInterface)
        {
            // The result stays false and packageInterface is left untouched for any name other
            // than the one this factory handles.
            bool bRetVal = false;


            // This is an exact, case-sensitive ordinal string match on the full interface name.
            if (interfaceName == GetPackageInterfaceName)
            {
                // Every successful request gets a new EventStoreManager, so callers do not share
                // an instance through this factory.
                packageInterface = new EventStore.EventStoreManager();
                bRetVal = true;
            }


            return bRetVal;
        }

        /// <summary>
        /// Return the name of the interface handled by the factory. For a given factory this value should be constant.
        /// </summary>
        public string GetPackageInterfaceName
        {
            get { return "Lanbedex.Dralelix.EventStore.Interfaces.IEventStoreManager"; }
        }

        #endregion
    }
}
