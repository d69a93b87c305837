/*
 * Holds the package name and fully qualified interface name that identify the business object
 * model.
 */
namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    public class BusinessModelPackageDefinitionConstants
    {
        public const string PACKAGE_NAME = "BusinessObjectModel";
        public const string INTERFACE_NAME = "Lanbedex.Dralelix.BusinessObjectModel.Interfaces.IBusinessObjectModel";
    }
}
