/*
 * Creates a new, uninitialised AssignEquipmentToLoading generator on each call, always reporting
 * success.
 */
using Lanbedex.Dralelix.EventGenerator;
using Lanbedex.Dralelix.EventGenerator.Interfaces;


namespace Lanbedex.Dralelix.EventGenerator
{
    public class EventGeneratorFactory : IEventGeneratorFactory
    {
        /// <summary>
        /// The caller must still call Initialise on the returned generator.
        /// </summary>
        public bool GetInstance(out IEventGenerator eventGeneratorInstance)
        {
            //1. instantiate our event generator
            eventGeneratorInstance = new Lanbedex.Dralelix.EventGenerator.AssignEquipmentToLoading.AssignEquipmentToLoading();

            //2. return true
            return (true);
        }
    }
}
