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
	public class EventProcessorGroupPosition : IEventProcessorGroup
	{

		#region Private member data
		/// <summary>The EP that will process all of the Position events</summary>
		private EPPositionEvents m_positionProcessor;
		#endregion

		#region Event declarations etc
		public event EPLogMessageDelegate OnLogMessage;
		#endregion

		#region Public methods
		/// <summary>
		/// Must run before ValidateEvent or ProcessEvent, which use the contained processor without
		/// a null check.
		/// </summary>
		public void Initialise( )
		{
			this.m_positionProcessor = new EPPositionEvents();
			this.m_positionProcessor.OnLogMessage += new EPLogMessageDelegate( this.OnEPLoggedMessage );
		}

        /// <summary>
        /// Relays messages from the contained processor unchanged, so listeners attached to this
        /// group see them with the same code, severity and parameters.
        /// </summary>
        private void OnEPLoggedMessage( string messageCode, string messageDetails, ErrorConstants.ErrorSeverityLevel severity, params string[] messageParams )
		{
			// We just want to resend the event that comes out of our contained EP
			if( OnLogMessage != null )
			{
				OnLogMessage( messageCode, messageDetails, severity, messageParams );
			}
		}

		public bool ValidateEvent( ref IBusinessModel businessObjectPool, EventPacket eventPacket )
		{
			return this.m_positionProcessor.ValidateEvent( ref businessObjectPool, eventPacket );
		}

		/// <summary>
		/// ProcessEvent passes the event to the contained position processor.
		/// </summary>
		/// <param name="businessObjectPool"></param>
		/// <param name="eventPacket"></param>
		/// <param name="isAnEditedEvent"></param>
		/// <param name="numberOfProcessorsThatProcessedEvent"></param>
		public void ProcessEvent( ref IBusinessModel businessObjectPool, EventPacket eventPacket, bool isAnEditedEvent, ref int numberOfProcessorsThatProcessedEvent )
		{
			try
			{
				this.m_positionProcessor.ProcessEvent( ref businessObjectPool, eventPacket, ref numberOfProcessorsThatProcessedEvent );
			}
			catch( Exception ex )
			{
				MMTrace.TraceError( "Error processing POSITION events: " + ex.Message );
				// Rethrowing with "throw ex" restarts the stack trace here, so callers see this
				// method as the origin.
				throw ex;
			}
		}
		#endregion
	}
}
