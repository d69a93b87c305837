/*
 * Chooses the general services store implementation. The public overload always asks for the
 * database type, and the private switch maps that type to a new DatabaseGeneralServicesStore.
 */
using Lanbedex.Dralelix.GeneralServices.Interfaces;

namespace Lanbedex.Dralelix.GeneralServices
{
    /// <summary>
    /// Factory for supplying references to messaging stores
    /// </summary>
    class GeneralServicesStoreFactory
    {
        public enum StoreType
        {
            Database
        }

        public static IGeneralServicesStore GetGeneralServicesStore()
        {
            return GetGeneralServicesStore(StoreType.Database);
        }

        private static IGeneralServicesStore GetGeneralServicesStore(StoreType type)
        {
            switch (type)
            {
                case StoreType.Database:
                // The default case shares this branch, so any StoreType value yields a database
                // store.
                default:
                    return new DatabaseGeneralServicesStore();
            }
        }
    }
}
