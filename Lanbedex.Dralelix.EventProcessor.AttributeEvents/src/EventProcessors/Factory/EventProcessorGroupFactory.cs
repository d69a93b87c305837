/*
 * GetInstance supplies a new EventProcessorGroupAttribute on every call and always reports
 * success.
 */
using Lanbedex.Dralelix.EventProcessor.AttributeEvents;
using Lanbedex.Dralelix.EventProcessors.Interfaces;

namespace Lanbedex.Dralelix.EventProcessors.Factory
{
    public class EventProcessorGroupFactory : IEventProcessorGroupFactory
    {
        public bool GetInstance(ref IEventProcessorGroup eventProcessorGroup)
        {
            // The caller must call Initialise on the returned group before using it.
            eventProcessorGroup = new EventProcessorGroupAttribute();

            return true;
        }
    }
}
