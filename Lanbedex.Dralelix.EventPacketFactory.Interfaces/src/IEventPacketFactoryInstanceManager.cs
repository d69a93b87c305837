/*
 * Package entry point that hands out an IEventPacketFactory for a given shift, taking the same
 * services manager, ShiftId and reference data version delegate that the factory's Initialise
 * expects.
 */
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;


namespace Lanbedex.Dralelix.EventPacketFactory.Interfaces
{
    public interface IEventPacketFactoryInstanceManager : IPackageInterface
    {
        IEventPacketFactory GetEventPacketFactoryForShift(IGeneralServicesManager genServicesManager, ShiftId shift, GetReferenceDataVersionDelegate refVersionMethod);
    }
}
