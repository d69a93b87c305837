namespace Lanbedex.Dralelix.EventProcessors.Interfaces
{
    /// <summary>
    /// General interface for all Factory classes
    /// </summary>
    public interface IEventProcessorGroupFactory
    {
        /// <summary>
        /// Returns success as a bool and hands the created group back through the ref argument.
        /// </summary>
        bool GetInstance(ref IEventProcessorGroup eventProcessorGroup);
    }
}
