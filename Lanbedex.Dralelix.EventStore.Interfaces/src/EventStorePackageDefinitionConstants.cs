namespace Lanbedex.Dralelix.EventStore.Interfaces
{
    /// <summary>
    /// Constants used for the definition of the package name and interface name of IEventStoreManager
    /// </summary>
    public class EventStorePackageDefinitionConstants
    {
        /// <summary>
        /// the package name
        /// </summary>
        public const string PACKAGE_NAME = "EventStoreManager";
        /// <summary>
        /// the interface name
        /// </summary>
        public const string INTERFACE_NAME = "Lanbedex.Dralelix.EventStore.Interfaces.IEventStoreManager";
    }
}
