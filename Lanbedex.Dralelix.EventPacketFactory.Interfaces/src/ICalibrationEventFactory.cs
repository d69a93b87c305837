/*
 * Contract for a calibration factory that declares only Initialise and GetRequiredDataElements; no
 * Create method is declared, so no packet is built through this interface.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;


using System.Collections.Generic;

namespace Lanbedex.Dralelix.EventPacketFactory.Interfaces
{
    public interface ICalibrationEventFactory
    {
        void Initialise(IGeneralServicesManager IgeneralServicesManager, string shiftId, EventIdDelegate eventIdDelegate);
        bool GetRequiredDataElements(EventType eventType, ref List<string> requiredDataElements);
    }
}
