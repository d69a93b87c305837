/*
 * Provides constant strings naming the request store package and the fully qualified name of its
 * manager interface.
 */
namespace Lanbedex.Dralelix.RequestStore.Interfaces
{
    using Lanbedex.Dralelix.ClientPackageInterface;


public class RequestStorePackageDefinitionConstants
{
    public  const string PACKAGE_NAME = "RequestStoreManager";
    /// <summary>
    /// Kept as a plain namespace-qualified string rather than a type reference.
    /// </summary>
    public  const string INTERFACE_NAME = "Lanbedex.Dralelix.RequestStore.Interfaces.IRequestStoreManager";


}
}
