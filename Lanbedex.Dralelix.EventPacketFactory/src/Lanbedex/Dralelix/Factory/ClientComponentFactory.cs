/*
 * Exposes the event packet factory package to a client that asks for it by interface name.
 * GetPackageInterface compares the requested name with GetPackageInterfaceName and, on a match,
 * hands back a new EventPacketFactoryInstanceManager.
 */
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.EventPacketFactory;

namespace Lanbedex.Dralelix.Factory
{
    /// <summary>
    /// The class used to Get the Package Interface that was built. 
    /// </summary>
    public class ClientComponentFactory : IClientComponentFactory
    {
        public bool GetPackageInterface(string interfaceName, ref IPackageInterface packageInterface)
        {
            bool retValue = false;

            // Ordinal, case-sensitive string equality; on a mismatch the ref argument keeps its
            // incoming value and false is returned.
            if (interfaceName == GetPackageInterfaceName)
            {
                // Each matching call creates a new instance rather than reusing one.
                packageInterface = new EventPacketFactoryInstanceManager();
                retValue = true;
            }

            return retValue;
        }

        public string GetPackageInterfaceName
        {
	        get 
	        { 
		        return "Lanbedex.Dralelix.EventPacketFactory.Interfaces.IEventPacketFactoryInstanceManager";
	        }
        }
    }
}
