/*
 * Creates the status event processor group: each GetInstance call assigns a new
 * EventProcessorGroupStatus to the ref argument and returns true.
 */
using Lanbedex.Dralelix.EventProcessors.Interfaces;
using Lanbedex.Dralelix.EventProcessor.StatusEvents;

namespace Lanbedex.Dralelix.EventProcessors.Factory
{
    public class EventProcessorGroupFactory : IEventProcessorGroupFactory
    {
        //*******************************************************************
        public bool GetInstance(ref IEventProcessorGroup eventProcessorGroup)
        {
            eventProcessorGroup = new EventProcessorGroupStatus();

            return true;
        }

    }
}
