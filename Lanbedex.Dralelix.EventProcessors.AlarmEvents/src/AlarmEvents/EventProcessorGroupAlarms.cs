/*
 * Bundles the raised-alarm and cleared-alarm processors behind IEventProcessorGroup. Initialise
 * must run before validation or processing, because it creates both processors and wires their log
 * events into this group's OnLogMessage. Every packet is validated by both processors and then
 * processed by raised first, then cleared, with both sharing the caller's counter.
 */
using Lanbedex.Dralelix.EventProcessors.Factory;
using Lanbedex.Dralelix.EventProcessors.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.EventProcessors.AlarmEvents
{
	public class EventProcessorGroupAlarms : IEventProcessorGroup
	{
        //Raised Alarms
        EPEquipmentZoneAlarmRaisedEvents m_raisedAlarmProcessor;

        //Cleared Alarms
        EPAlarmClearedEvents m_clearedAlarmProcessor;

        public event EPLogMessageDelegate OnLogMessage;


        public void Initialise()
        {
            //Raised Alarms
            m_raisedAlarmProcessor = new EPEquipmentZoneAlarmRaisedEvents();
            m_raisedAlarmProcessor.OnLogMessage += new EPLogMessageDelegate(this.OnEPLoggedMessage);

            //Cleared Alarms
            m_clearedAlarmProcessor = new EPAlarmClearedEvents();
            m_clearedAlarmProcessor.OnLogMessage += new EPLogMessageDelegate(this.OnEPLoggedMessage);
        }
        /// <summary>
        /// Messages are forwarded only when something has subscribed to OnLogMessage; with no
        /// subscriber they are dropped.
        /// </summary>
        private void OnEPLoggedMessage(string messageCode, string messageDetails, ErrorConstants.ErrorSeverityLevel severity, params string[] messageParams)
        {
            if (OnLogMessage != null)
            {
                OnLogMessage(messageCode, messageDetails, severity, messageParams);
            }
        }

        public bool ValidateEvent(ref IBusinessModel businessObjectPool, EventPacket eventPacket)
        {
            // The && short-circuits, so the cleared processor isn't asked when raised validation
            // fails. Because the cleared processor always returns true, the result equals the
            // raised processor's answer.
            return m_raisedAlarmProcessor.ValidateEvent(ref businessObjectPool, eventPacket) && m_clearedAlarmProcessor.ValidateEvent(ref businessObjectPool, eventPacket); 
        }


		/// <summary>
		/// Both processors receive every packet and each filters by its own codes. The shared
		/// counter sums whatever each one handled.
		/// </summary>
		public void ProcessEvent(ref IBusinessModel businessObjectPool, EventPacket eventPacket, bool isAnEditedEvent, ref int numberOfProcessorsThatProcessedEvent)
		{
            //Raised Alarms
            m_raisedAlarmProcessor.ProcessEvent(ref businessObjectPool, eventPacket, ref numberOfProcessorsThatProcessedEvent);
            
            //Cleared Alarms
            m_clearedAlarmProcessor.ProcessEvent(ref businessObjectPool, eventPacket, ref numberOfProcessorsThatProcessedEvent);
		}
	}
}
