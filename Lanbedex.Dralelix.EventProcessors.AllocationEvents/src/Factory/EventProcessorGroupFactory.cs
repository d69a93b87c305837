using Lanbedex.Dralelix.EventProcessors.AllocationEvents;

namespace Lanbedex.Dralelix.EventProcessors.Factory
{
    /// <summary>
    /// Always produces an allocation group; the caller must set properties and call Initialise
    /// before use.
    /// </summary>
    public class EventProcessorGroupFactory : Interfaces.IEventProcessorGroupFactory
    {
        /// <summary>
        /// Method will return an instance of the allocation events processor group
        /// </summary>
        /// <param name="eventProcessorGroup"></param>
        /// <returns></returns>
        public bool GetInstance(ref Interfaces.IEventProcessorGroup eventProcessorGroup)
        {
            //Return the allocation events processor group
            eventProcessorGroup = new EventProcessorGroupAllocation();
            // Always succeeds.
            return true;
        }
    }
}
