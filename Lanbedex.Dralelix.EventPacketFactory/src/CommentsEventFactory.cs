/*
 * Stores a services manager, shift id and event id delegate through Initialise, and answers which
 * data elements an event type needs. The switch has only a default branch, so every event type
 * returns false and nothing is added to the list.
 */
using System.Collections.Generic;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
namespace Lanbedex.Dralelix.EventPacketFactory
{
    public class CommentsEventFactory : ICommentsEventFactory
    {
        IGeneralServicesManager m_IGeneralServicesManager;
        string m_shiftId;
        EventIdDelegate m_GetNextEventId;

        public void Initialise(IGeneralServicesManager IgeneralServicesManager, string shiftId, EventIdDelegate getNextEventIdDelegate)
        {
            this.m_IGeneralServicesManager = IgeneralServicesManager;
            this.m_shiftId = shiftId;
            this.m_GetNextEventId = getNextEventIdDelegate;
        }

        /// <summary>
        /// The result depends only on the numeric EventTypeId, and requiredDataElements comes back
        /// exactly as it was passed in.
        /// </summary>
        public bool GetRequiredDataElements(EventType eventType, ref List<string> requiredDataElements)
        {
            int intEventType;
            intEventType = eventType.EventTypeId;
            switch (intEventType)
            {

                default:
                    return false;
            }

        }

    }
}
