using Lanbedex.Dralelix.EventGenerator.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.EventGenerator
{
    /// <summary>
    /// Creates the generator uninitialised. The host must call Initialise before sending it any
    /// packets.
    /// </summary>
    public class EventGeneratorFactory : IEventGeneratorFactory
    {
        /// <summary>
        /// Gets a new instance of the generator class.
        /// </summary>
        /// <param name="eventGeneratorInstance">The new instance</param>
        /// <returns>True on success</returns>
        public bool GetInstance(out IEventGenerator eventGeneratorInstance)
        {
            // Instantiate a new instance wth default constructor
            eventGeneratorInstance = new AssignLoadingLocation.AssignLoadingLocation();

            // Always succeeds, and every call returns a new instance.
            return true;
        }
    }
}
