/*
 * Contract for a grade factory offering only Initialise and GetRequiredDataElements; no
 * packet-building method is declared.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;


using System.Collections.Generic;

namespace Lanbedex.Dralelix.EventPacketFactory.Interfaces
{
    public interface IGradeEventFactory
    {
        void Initialise(IGeneralServicesManager IgeneralServicesManager, string shiftId, EventIdDelegate eventIdDelegate);
        bool GetRequiredDataElements(EventType eventType, ref List<string> requiredDataElements); 
    }
}
