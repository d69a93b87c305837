/*
 * Hands back a new position-event processor group through the ref argument; callers must still
 * call Initialise on it before validating or processing events.
 */
namespace Lanbedex.Dralelix.EventProcessors.Factory
{
	using Lanbedex.Dralelix.EventProcessors.Interfaces;
	using Lanbedex.Dralelix.EventProcessors.PositionEvents;

	/// <summary>
	/// Summary description for EventProcessorGroupFactory.
	/// </summary>
	public class EventProcessorGroupFactory : IEventProcessorGroupFactory
	{
		public bool GetInstance( ref IEventProcessorGroup eventProcessorGroup )
		{
			eventProcessorGroup = new EventProcessorGroupPosition();
			// Creation cannot fail here, so success is always reported.
			return true;
		}
	}
}
