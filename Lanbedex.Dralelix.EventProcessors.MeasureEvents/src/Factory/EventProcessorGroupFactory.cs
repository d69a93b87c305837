/*
 * Hands callers the measure-event processor group through the ref parameter, building a new group
 * on every call.
 */
namespace Lanbedex.Dralelix.EventProcessors.Factory
{
    public class EventProcessorGroupFactory : Lanbedex.Dralelix.EventProcessors.Interfaces.IEventProcessorGroupFactory
    {
        public bool GetInstance(ref Lanbedex.Dralelix.EventProcessors.Interfaces.IEventProcessorGroup eventProcessorGroup)
        {
            // instantiate the project specific event processor group
            // *** PROJECT SPECIFIC ***
            eventProcessorGroup = new Lanbedex.Dralelix.EventProcessors.MeasureEvents.EventProcessorGroupMeasure();
            // Always reports success; the group still needs Initialise before it is used.
            return true;
        }
    }
}
