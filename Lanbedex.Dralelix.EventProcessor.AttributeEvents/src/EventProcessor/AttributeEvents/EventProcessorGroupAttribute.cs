/*
 * Wraps a single EPAttributeEvents processor behind the processor-group interface. Initialise must
 * run before ValidateEvent or ProcessEvent, because it creates the processor and subscribes to its
 * log messages. Those messages are relayed through this group's own OnLogMessage event.
 * ProcessEvent traces any exception and rethrows it to the caller.
 */
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventProcessors.Interfaces;
using ErrorCodes = Lanbedex.Dralelix.Common.ErrorCodes;
using System;

namespace Lanbedex.Dralelix.EventProcessor.AttributeEvents
{
    public class EventProcessorGroupAttribute : IEventProcessorGroup
    {
        public event EPLogMessageDelegate OnLogMessage;
        private EPAttributeEvents m_attributeProcessor;

        public void Initialise()
        {
            m_attributeProcessor = new EPAttributeEvents();
            // Without this subscription, messages logged by the processor would not reach this
            // group's subscribers.
            m_attributeProcessor.OnLogMessage += new EPLogMessageDelegate(OnEPLoggedMessage);
        }

        private void OnEPLoggedMessage(string messageCode, string messageDetails, ErrorCodes.ErrorConstants.ErrorSeverityLevel severity, params string[] messageParams)
        {
            // A message is dropped when nothing has subscribed to OnLogMessage.
            if (OnLogMessage != null)
            {
                OnLogMessage(messageCode, messageDetails, severity, messageParams);
            }
        }

        public bool ValidateEvent(ref IBusinessModel businessObjectPool, EventPacket eventPacket)
        {
            return m_attributeProcessor.ValidateEvent(ref businessObjectPool, eventPacket);
        }

        public void ProcessEvent(ref IBusinessModel businessObjectPool, EventPacket eventPacket, bool isAnEditedEvent, ref int numberOfProcessorsThatProcessedEvent)
        {
            try
            {
                m_attributeProcessor.ProcessEvent(ref businessObjectPool, eventPacket, isAnEditedEvent, ref numberOfProcessorsThatProcessedEvent);
            }
            catch (Exception e)
            {
                MMTrace.TraceError("Error processing ATTRIBUTE events: " + e.Message);
                // The exception is traced here and then passed on to the caller.
                throw e;
            }
        }

    }
}
