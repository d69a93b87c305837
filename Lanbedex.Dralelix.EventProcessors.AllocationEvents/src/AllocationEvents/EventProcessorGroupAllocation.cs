using Lanbedex.Dralelix.EventProcessors.Interfaces;
using System.Runtime.CompilerServices;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.EventProcessors.AllocationEvents
{
    /// <summary>
    /// Runs the four allocation processors over each event; each one ignores event types it does
    /// not own.
    /// </summary>
    public class EventProcessorGroupAllocation : IEventProcessorGroup
    {
        #region Private Members
        EPPrimaryAllocationEvents m_allocationEventProcessor;
        EPPrimaryDeallocationEvents m_deallocationEventProcessor;
        EPDestinationAllocationEvents m_destnAllocationEventProcessor;
        EPOperatorRoleEvents m_operatorRoleEventProcessor;
        #endregion

        #region IEventProcessorGroup Implementation
        public event EPLogMessageDelegate OnLogMessage;

        /// <summary>
        /// Called after all properties are set.
        /// </summary>
        public void Initialise()
        {
            //Allocation
            m_allocationEventProcessor = new EPPrimaryAllocationEvents();
            // Each processor's log messages are forwarded through this group's public OnLogMessage
            // event.
            m_allocationEventProcessor.OnLogMessage += new EPLogMessageDelegate(OnEPLoggedMessage);

            //DeAllocation
            m_deallocationEventProcessor = new EPPrimaryDeallocationEvents();
            m_deallocationEventProcessor.OnLogMessage += new EPLogMessageDelegate(OnEPLoggedMessage);

            //Destination Allocation
            m_destnAllocationEventProcessor = new EPDestinationAllocationEvents();
            m_destnAllocationEventProcessor.OnLogMessage += new EPLogMessageDelegate(OnEPLoggedMessage);

            //Operator Role Events
            m_operatorRoleEventProcessor = new EPOperatorRoleEvents();
            m_operatorRoleEventProcessor.OnLogMessage += new EPLogMessageDelegate(OnEPLoggedMessage);
        }

        /// <summary>
        /// If no handler is attached to OnLogMessage, processor messages are dropped without an
        /// error.
        /// </summary>
        private void OnEPLoggedMessage(string messageCode, string messageDetails, ErrorConstants.ErrorSeverityLevel severity, params string[] messageParams)
        {
            //Just fire the group event - only the group level events are public.
            //Not sure why - but creating an event publisher in all the EP's no longer works in .net4.0
            //as the delegates are no longer public. The EPGroup level events are public, so derive the EP event args again and pass them on to the group level event.
            //The net result is the same, although there are more hops now for EP event.
            if (OnLogMessage != null)
                OnLogMessage(messageCode, messageDetails, severity, messageParams);
        }
        public bool ValidateEvent(ref IBusinessModel businessObjectPool, EventPacket eventPacket)
        {
            // The && operators short-circuit, so after the first failure the later processors are
            // not validated and log nothing for this event.
            bool allValid = m_allocationEventProcessor.ValidateEvent(ref businessObjectPool, eventPacket);

            allValid = allValid && m_deallocationEventProcessor.ValidateEvent(ref businessObjectPool, eventPacket);

            allValid = allValid && m_destnAllocationEventProcessor.ValidateEvent(ref businessObjectPool, eventPacket);

            allValid = allValid && m_operatorRoleEventProcessor.ValidateEvent(ref businessObjectPool, eventPacket);
             
           return allValid;
        }

        public void ProcessEvent(ref IBusinessModel businessObjectPool, EventPacket eventPacket, bool isAnEditedEvent, ref int numberOfProcessorsThatProcessedEvent)
        {
            // Every processor is called, and each filters by event type itself, so usually at most
            // one increments the counter.
            m_allocationEventProcessor.ProcessEvent(ref businessObjectPool, eventPacket, isAnEditedEvent, ref numberOfProcessorsThatProcessedEvent);

            m_deallocationEventProcessor.ProcessEvent(ref businessObjectPool, eventPacket, isAnEditedEvent, ref numberOfProcessorsThatProcessedEvent);

            m_destnAllocationEventProcessor.ProcessEvent(ref businessObjectPool, eventPacket, isAnEditedEvent, ref numberOfProcessorsThatProcessedEvent);

            m_operatorRoleEventProcessor.ProcessEvent(ref businessObjectPool, eventPacket, isAnEditedEvent, ref numberOfProcessorsThatProcessedEvent);
 
        }
        #endregion
    }
}
