using System;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

using Lanbedex.Dralelix.EventProcessors.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.EventProcessors.Factory
{
    /*
     * EventProcessorGroupFactory is a class meeting the IEventProcessorGroupFactory interface and which is used by the host to create instances of this 
     * aggregate Event Processor
     */
    public class EventProcessorGroupFactory : IEventProcessorGroupFactory
    {
        /// <summary>
        /// Always succeeds and returns a new group on each call. Initialise must still be called
        /// before the group is used.
        /// </summary>
        public bool GetInstance(ref IEventProcessorGroup eventProcessorGroup)
        {
            eventProcessorGroup = new global::Lanbedex.Dralelix.EventProcessor.SystemEvents.EventProcessorGroupSystemEvents();
            return true;
        }
    }
}

namespace Lanbedex.Dralelix.EventProcessor.SystemEvents
{
    /// <summary>
    /// EventProcessorGroupSystemEvents performs a group of related Event Processors so that system events
    /// (eg shift events) can be processed en mass
    /// </summary>
    public class EventProcessorGroupSystemEvents : IEventProcessorGroup
    {
        #region "Event Handling"

        /// <summary>
        /// May have no subscribers. OnEPLoggedMessage checks for null before raising it.
        /// </summary>
        public event EPLogMessageDelegate OnLogMessage;

        private EPShiftEvents m_shiftEventsProcessor;
        private EPHaulDistanceEvents m_haulDistanceEventsProcessor;

        //The inner event processors pass messages that need to be logged on to the host app via OnLogMessage.
        #endregion

        /// <summary>
        /// Initialise()
        /// 
        /// This creates the internal event processors and hooks up their log messages
        /// </summary>
        public void Initialise()
        {
            // Initialise must run before ValidateEvent or ProcessEvent. Until then this field is
            // null and both methods throw.
            m_shiftEventsProcessor = new EPShiftEvents();

            // Subscribed once per call. Calling Initialise again replaces the processor but leaves
            // the old processor's handler attached.
            m_shiftEventsProcessor.OnLogMessage += new EPLogMessageDelegate(OnEPLoggedMessage);

            m_haulDistanceEventsProcessor = new EPHaulDistanceEvents();
            m_haulDistanceEventsProcessor.OnLogMessage += new EPLogMessageDelegate(OnEPLoggedMessage);
        }


        /// <summary>
        /// Forwards inner log messages unchanged. With no host subscriber they are dropped
        /// silently.
        /// </summary>
        private void OnEPLoggedMessage(string messageCode, string messageDetails, ErrorConstants.ErrorSeverityLevel severity, params string[] messageParams)
        {
            // The event is read once in the test and raised separately, so a subscriber removed
            // between the two steps is still called.
            if (OnLogMessage != null)
            {
                OnLogMessage(messageCode, messageDetails, severity, messageParams);
            }
        }


        #region "Validate Event"
        /// <summary>
        /// ValidateEvent()
        /// 
        /// Returns true for events this processor is not tasked with, and for shift events whose parameters are valid
        /// </summary>
        public bool ValidateEvent(ref IBusinessModel businessObjectPool, EventPacket eventPacket)
        {
            // Each processor returns true for events it does not handle.
            return m_shiftEventsProcessor.ValidateEvent(ref businessObjectPool, eventPacket) &&
                m_haulDistanceEventsProcessor.ValidateEvent(ref businessObjectPool, eventPacket);
        }

        #endregion

        #region "Process Event"
        public void ProcessEvent(ref IBusinessModel businessObjectPool, EventPacket eventPacket, bool isAnEditedEvent, ref int numberOfProcessorsThatProcessedEvent)
        {
            try
            {
                // The shift processor catches its own exceptions, so this catch only sees failures
                // outside that try block.
                m_shiftEventsProcessor.ProcessEvent(ref businessObjectPool, eventPacket, isAnEditedEvent, ref numberOfProcessorsThatProcessedEvent);
                m_haulDistanceEventsProcessor.ProcessEvent(ref businessObjectPool, eventPacket, ref numberOfProcessorsThatProcessedEvent);
            }
            catch (Exception exc)
            {
                MMTrace.TraceError("Error processing SHIFT events: " + exc.Message);
                // Unlike the inner processor, this rethrows, so the host receives the failure.
                throw exc;
            }

        }
        #endregion
    }
}
