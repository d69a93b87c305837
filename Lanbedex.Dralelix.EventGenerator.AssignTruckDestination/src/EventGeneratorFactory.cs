namespace Lanbedex.Dralelix.EventGenerator
{
    using Lanbedex.Dralelix.EventGenerator.Interfaces;
    using Lanbedex.Dralelix.EventGenerator.AssignTruckDestination;

    /// <summary>
    /// Creates an object that can generate events from event logs.
    /// </summary>
    public class EventGeneratorFactory : IEventGeneratorFactory
    {
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <param name="eventGeneratorInstance">The event generator instance.</param>
        /// <returns></returns>
        public bool GetInstance(out IEventGenerator eventGeneratorInstance)
        {
            // Every call returns a new, uninitialised generator; the caller must call Initialise
            // on it before GenerateEvents. The method always returns true.
            eventGeneratorInstance = new AssignTruckDestination.AssignTruckDestination();
            return true;
        }

    }
}
