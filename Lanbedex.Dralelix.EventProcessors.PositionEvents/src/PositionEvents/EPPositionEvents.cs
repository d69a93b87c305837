namespace Lanbedex.Dralelix.EventProcessors.PositionEvents
{
	using System;
	using Lanbedex.Dralelix.EventProcessors.Interfaces;
	using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
	using Lanbedex.Dralelix.Common;
	using Lanbedex.Dralelix.Common.ErrorCodes;
	using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

	/// <summary>
	/// Summary description for EventProcessorGroup
	/// </summary>
	internal class EPPositionEvents : EPAbstractBaseClass
	{

		#region Private constants
		private const short MachinePositionEventTypeCode = 1283;
		private const short DrillerPositionEventTypeCode = 1284;
		private const string UnknownTokenMessageCode = "BUS_0001";
		private const string ProcessEventExceptionMessageCode = "BUS_0003";
		private const string MissingPositionReadingMessageCode = "BUS_0004";
		#endregion

		#region Private methods
		/// <summary>
		/// Only machine and driller position events are handled; any other event type is ignored by
		/// this processor.
		/// </summary>
		private bool ShouldProcessEvent( EventPacket eventPacket )
		{
			if( (int)eventPacket.EventType.EventTypeCode == MachinePositionEventTypeCode || (int)eventPacket.EventType.EventTypeCode == DrillerPositionEventTypeCode )
			{
				return true;
			}

			return false;
		}
		#endregion

		#region Public methods
		public bool ValidateEvent( ref IBusinessModel businessModel, EventPacket eventPacket )
		{
			// Events of other types are passed as valid so other processors can still accept them.
			if( this.ShouldProcessEvent( eventPacket ) == false )
			{
				return true;
			}

			// If we are processing a Machine position, we need the machine
			// if we are processing a Driller position, we need the driller
            BusinessObjectType businessObjectType = BusinessObjectType.haulUnit;
			if( (int)eventPacket.EventType.EventTypeCode == MachinePositionEventTypeCode )
			{
				businessObjectType = BusinessObjectType.haulUnit;
			}
			else if( (int)eventPacket.EventType.EventTypeCode == DrillerPositionEventTypeCode )
			{
				businessObjectType = BusinessObjectType.person;
			}

			IBusinessObject baseObject = null;
			// The primary token must resolve to a machine for a machine position event, or to a
			// driller for a driller position event.
			if( businessModel.GetBusinessObject( businessObjectType, eventPacket.PrimaryToken, ref baseObject ) == false )
			{
				// Log the fact that the id token was not found. It might be a locked token.
				if( businessModel.FlagTokenAsKnownMissingToken( eventPacket.PrimaryToken, businessObjectType ) )
				{
					this.LogMessage( UnknownTokenMessageCode, "", ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken, eventPacket.PrimaryToken );
				}
				return false;
			}

			// The event packet MUST have a position reading
			if( eventPacket.PositionReading == null )
			{
				this.LogMessage( MissingPositionReadingMessageCode, "", ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken );
				return false;
			}

			return true;
		}

		/// <summary>
		/// Relies on ValidateEvent having passed; the object lookup result is not checked, so an
		/// unknown token throws when the reading is added and is logged below.
		/// </summary>
		public void ProcessEvent( ref IBusinessModel businessMode, EventPacket eventPacket, ref int numberOfProcessorsThatProcessedEvent )
		{
			try
			{
				if( this.ShouldProcessEvent( eventPacket ) == false )
				{
					return;
				}

				// If we are processing a Machine position, we need the machine
				// if we are processing a Driller position, we need the driller
                BusinessObjectType businessObjectType = BusinessObjectType.haulUnit;
				if( (int)eventPacket.EventType.EventTypeCode == MachinePositionEventTypeCode )
				{
					businessObjectType = BusinessObjectType.haulUnit;
				}
				else if( (int)eventPacket.EventType.EventTypeCode == DrillerPositionEventTypeCode )
				{
					businessObjectType = BusinessObjectType.person;
				}

				// Get the object 
				IBusinessObject businessObject = null;
				businessMode.GetBusinessObject( businessObjectType, eventPacket.PrimaryToken, ref businessObject );

				// Set the position arguments on the event
				PositionReading positionReading = eventPacket.PositionReading;
				if( positionReading != null )
				{
					// The reading is stamped with the event's key, time and origin before being
					// stored, so it stays traceable to the event that carried it.
					positionReading.EventHashCode = eventPacket.EventKey;
					positionReading.EventTime = eventPacket.EventTime;
					// True only when the event came from the same client id as the business model.
					positionReading.IsLocallyGeneratedEvent = ( eventPacket.ClientId == businessMode.BMClientId );
					businessObject.AddPositionReading( positionReading, eventPacket.EditTimestamp, eventPacket.ClientId );
				}

				// Counted even when the reading is null, but skipped if an exception is thrown
				// above.
				numberOfProcessorsThatProcessedEvent++;
			}
			catch( Exception ex )
			{
				MMTrace.TraceError( "Error processing Position event: " + ex.Message );
                this.LogMessage(ProcessEventExceptionMessageCode, ex.ToString(), ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(), eventPacket.EventTime.ToString(), eventPacket.PrimaryToken );
			}
		}
		#endregion
	}
}
