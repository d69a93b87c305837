using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;



namespace Lanbedex.Dralelix.EventProcessors.Interfaces
{
    public interface IEventProcessorGroup
    {

        // Events
        event EPLogMessageDelegate OnLogMessage;



        // Methods
        /// <summary>
        /// This method initialise data structures to be used on events. It could be the same data object
        /// used by all the event processor in the group, or a child data object for an especific event.
        /// </summary>
        void Initialise();

        /// <summary>
        /// The business model is passed by ref, so an implementation may replace the caller's model
        /// instance.
        /// </summary>
        bool ValidateEvent(
            ref IBusinessModel businessObjectPool,
            EventPacket eventPacket);

        /// <summary>
        /// The counter is passed by ref so each processor in the group can add to one shared total
        /// for this event.
        /// </summary>
        void ProcessEvent(
            ref IBusinessModel businessObjectPool,
            EventPacket eventPacket,
            bool isAnEditedEvent,
            ref int numberOfProcessorsThatProcessedEvent);

    }
}
