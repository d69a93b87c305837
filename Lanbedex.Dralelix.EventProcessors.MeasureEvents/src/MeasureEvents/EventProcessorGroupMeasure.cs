/*
 * Bundles the five measure and material-movement processors behind one IEventProcessorGroup.
 * Initialise must run first: it creates each processor and routes its log messages through
 * OnEPLoggedMessage to the group's OnLogMessage event. ValidateEvent asks each processor in turn
 * and stops at the first false. ProcessEvent offers the event to all five in the same order, and
 * each one that handles it increments the shared counter.
 */
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventProcessors.Interfaces;

namespace Lanbedex.Dralelix.EventProcessors.MeasureEvents
{
    /// <summary>
    /// Fans each event out to all five processors; each processor ignores event types it does not
    /// own.
    /// </summary>
    public class EventProcessorGroupMeasure : IEventProcessorGroup
    {
        public event EPLogMessageDelegate OnLogMessage;

        /// <summary>
        /// All five fields are null until Initialise runs; ValidateEvent and ProcessEvent
        /// dereference them without checks.
        /// </summary>
        private EPMaterialMovementDumpedEvents m_materialMovementsDumpedProcessor;
        private EPMeasureSMUCalibrationEvents m_SMUCalibrationEventProcessor;
        private EPMaterialMovementLoadedEvents m_materialMovementsLoadedProcessor;
        private EPMeasureEvents m_measureProcessor;
        private EPMaterialMovementSetQuantityEvents m_setQuantityProcessor;

        public void Initialise()
        {
            m_materialMovementsDumpedProcessor = new EPMaterialMovementDumpedEvents();
            // Each processor's log event is routed to OnEPLoggedMessage so the group's subscribers
            // see every processor's messages.
            m_materialMovementsDumpedProcessor.OnLogMessage += new EPLogMessageDelegate(this.OnEPLoggedMessage);

            m_materialMovementsLoadedProcessor = new EPMaterialMovementLoadedEvents();
            m_materialMovementsLoadedProcessor.OnLogMessage += new EPLogMessageDelegate(this.OnEPLoggedMessage);

            m_measureProcessor = new EPMeasureEvents();
            m_measureProcessor.OnLogMessage += new EPLogMessageDelegate(this.OnEPLoggedMessage);

            m_SMUCalibrationEventProcessor = new EPMeasureSMUCalibrationEvents();
            m_SMUCalibrationEventProcessor.OnLogMessage += new EPLogMessageDelegate(this.OnEPLoggedMessage);

            m_setQuantityProcessor = new EPMaterialMovementSetQuantityEvents();
            m_setQuantityProcessor.OnLogMessage += new EPLogMessageDelegate(this.OnEPLoggedMessage);
        }

        /// <summary>
        /// Forwards processor log messages unchanged; with no subscriber attached, the message is
        /// dropped.
        /// </summary>
        private void OnEPLoggedMessage(string messageCode, string messageDetails, ErrorConstants.ErrorSeverityLevel severity, params string[] messageParams)
        {
            if (OnLogMessage != null)
            {
                OnLogMessage(messageCode, messageDetails, severity, messageParams);
            }
        }

        /// <summary>
        /// The &amp;&amp; chain short-circuits, so after one processor returns false the later ones
        /// are not asked. The four processors shown return true for types they do not own, so for
        /// those types the owning processor's answer decides.
        /// </summary>
        public bool ValidateEvent(ref IBusinessModel businessObjectPool, EventPacket eventPacket)
        {
            // validate event operates in the same way so lets get them all to validate
            return m_materialMovementsDumpedProcessor.ValidateEvent(ref businessObjectPool, eventPacket) &&
                m_materialMovementsLoadedProcessor.ValidateEvent(ref businessObjectPool, eventPacket) &&
                m_measureProcessor.ValidateEvent(ref businessObjectPool, eventPacket) &&
                m_SMUCalibrationEventProcessor.ValidateEvent(ref businessObjectPool, eventPacket) &&
                m_setQuantityProcessor.ValidateEvent(ref businessObjectPool, eventPacket);
        }

        /// <summary>
        /// Every processor is called even after one has handled the event; the counter passed by
        /// ref rises by one for each processor that handled it, and the caller reads the total
        /// afterwards.
        /// </summary>
        public void ProcessEvent(ref IBusinessModel businessObjectPool, EventPacket eventPacket, bool isAnEditedEvent, ref int numberOfProcessorsThatProcessedEvent)
        {
            // process events operates in the same way so lets get them all to process the event
            m_materialMovementsDumpedProcessor.ProcessEvent(ref businessObjectPool, eventPacket, isAnEditedEvent, ref numberOfProcessorsThatProcessedEvent);
            m_materialMovementsLoadedProcessor.ProcessEvent(ref businessObjectPool, eventPacket, isAnEditedEvent, ref numberOfProcessorsThatProcessedEvent);
            m_measureProcessor.ProcessEvent(ref businessObjectPool, eventPacket, isAnEditedEvent, ref numberOfProcessorsThatProcessedEvent);
            m_SMUCalibrationEventProcessor.ProcessEvent(ref businessObjectPool, eventPacket, isAnEditedEvent, ref numberOfProcessorsThatProcessedEvent);
            m_setQuantityProcessor.ProcessEvent(ref businessObjectPool, eventPacket, isAnEditedEvent, ref numberOfProcessorsThatProcessedEvent);
        }
    }
}
