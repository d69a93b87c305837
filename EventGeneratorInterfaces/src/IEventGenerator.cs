using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;

namespace Lanbedex.Dralelix.EventGenerator.Interfaces
{
    /// <summary>
    /// A plug-in that derives new event packets from each event the router handles.
    /// </summary>
    public interface IEventGenerator
    {
        string Name { get; }

        void Initialise(IEventPacketFactory eventPacketFactory, IBusinessModel businessModel, string applicationId, IGeneralServicesManager generalServicesManager);

        void GenerateEvents(EventPacket packetToGenerateFrom, ref EventPacketSet generatedEvents);
    }

    /// <summary>
    /// Found by the router as Lanbedex.Dralelix.EventGenerator.EventGeneratorFactory in each generator DLL.
    /// </summary>
    public interface IEventGeneratorFactory
    {
        bool GetInstance(out IEventGenerator eventGeneratorInstance);
    }
}
