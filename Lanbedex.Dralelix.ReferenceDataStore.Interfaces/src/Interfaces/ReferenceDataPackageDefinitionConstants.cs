using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;

namespace Lanbedex.Dralelix.ReferenceDataStore.Interfaces
{
    /// <summary>
    /// Package definition constansts for the reference data store.
    /// </summary>
    public class ReferenceDataPackageDefinitionConstants
    {
        /// <summary>
        /// Package name for the reference data store
        /// </summary>
        public const string
            PACKAGE_NAME = "ReferenceDataStore";

        /// <summary>
        /// Interface name for the reference data store that reference data store implementations
        /// use to interface with the reference data store
        /// </summary>
        public const string
            INTERFACE_NAME = "Lanbedex.Dralelix.ReferenceDataStore.Interfaces.IReferenceDataStore";
    }
}
