/*
 * Creates a new alarm processor group on each call and always reports success; the caller must
 * still call Initialise on it.
 */
using Lanbedex.Dralelix.EventProcessors.AlarmEvents;
using Lanbedex.Dralelix.EventProcessors.Interfaces;


namespace Lanbedex.Dralelix.EventProcessors.Factory
{
    public class EventProcessorGroupFactory : IEventProcessorGroupFactory
    {
        public bool GetInstance(ref IEventProcessorGroup eventProcessorGroup)
        {
            eventProcessorGroup = new EventProcessorGroupAlarms();
            return true;
        }
    }
}
