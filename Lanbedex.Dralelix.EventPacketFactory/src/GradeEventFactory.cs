using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;

namespace Lanbedex.Dralelix.EventPacketFactory
{
    /// <summary>
    /// Creation of grade events.
    /// </summary>
    public class GradeEventFactory : IGradeEventFactory
    {
        /// <summary>
        /// Shared services handed to EventPacketCreator; it stays null until Initialise is called,
        /// which is the only place it is set.
        /// </summary>
        IGeneralServicesManager m_IGeneralServicesManager;

        string m_shiftId;

        /// <summary>
        /// Source of event ids; no event is built here, so it is only stored.
        /// </summary>
        EventIdDelegate m_GetNextEventId;

        public void Initialise(IGeneralServicesManager IgeneralServicesManager, string shiftId, EventIdDelegate getNextEventIdDelegate)
        {
            m_IGeneralServicesManager = IgeneralServicesManager;

            m_shiftId = shiftId;

            m_GetNextEventId = getNextEventIdDelegate;
        }

        /// <summary>
        /// Get the data elements required for a particular event type.
        /// </summary>
        /// <param name="eventType"></param>
        /// <param name="requiredDataElements">The data elements required for the event.</param>
        /// <returns></returns>
        public bool GetRequiredDataElements(EventType eventType, ref List<string> requiredDataElements)
        {
            // Currently no grade events are supported.

            switch (eventType.EventTypeId)
            {
                // No grade event type is supported, so every type ends here with false and the
                // list is left unchanged.
                default:
                    return false;
            }
        }
    }
}
