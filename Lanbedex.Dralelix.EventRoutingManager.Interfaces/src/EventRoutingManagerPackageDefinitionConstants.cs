/*
 * Holds the package name and the fully qualified name of the IEventRoutingManager interface as
 * string constants.
 */
using Lanbedex.Dralelix.ClientPackageInterface;

namespace Lanbedex.Dralelix.EventRoutingManager.Interfaces
{
    public class EventRoutingManagerPackageDefinitionConstants
    {
        public const string PACKAGE_NAME = "EventRoutingManager";
        public const string INTERFACE_NAME = "Lanbedex.Dralelix.EventRoutingManager.Interfaces.IEventRoutingManager";
    }
}
