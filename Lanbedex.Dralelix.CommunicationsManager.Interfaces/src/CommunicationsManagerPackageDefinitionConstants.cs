namespace Lanbedex.Dralelix.CommunicationsManager.Interfaces
{
    /// <summary>
    /// Defines the ConnectionManager package and interface names
    /// </summary>
    public class CommunicationsManagerPackageDefinitionConstants
    {
        /// <summary>
        /// Package name - for the microkernel
        /// </summary>
        public const string PACKAGE_NAME = "ConnectionManager";

        /// <summary>
        /// Interface name - for the microkernel
        /// </summary>
        public const string INTERFACE_NAME = "Lanbedex.Dralelix.ConnectionManager.Interfaces.IConnectionManager";
    }
}
