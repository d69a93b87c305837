/*
 * Routes status-related event packets to three processors. Each processor claims a fixed set of
 * event type codes, looks up the business object named by the packet's PrimaryToken, and records a
 * status change or continuous-loading marker on it. EventProcessorGroupStatus owns the three
 * processors and forwards their log messages through its own OnLogMessage event. It offers two
 * phases: ValidateEvent checks that the target object exists, then ProcessEvent applies the event.
 * Initialise must run first, because it creates the processors. A processor ignores any code it
 * does not claim, so the group can hand every packet to all three.
 */
using System;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.EventProcessors.Interfaces;

namespace Lanbedex.Dralelix.EventProcessor.StatusEvents
{
    /// <summary>
    /// Handles non-exclusive status record and remove events for equipment, locations and persons,
    /// mapping each to the business object kind whose token the packet carries.
    /// </summary>
    class EPNonExclusiveStatusEvents : EPAbstractBaseClass
    {
        //***********************************************************************
        private bool ShouldProcessEvent(EventPacket eventPacket)
        {
            // Claims the six non-exclusive record and remove codes. Every other code is left to
            // the sibling processors.
            if ((eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_NONEXCLUSIVE_STATUS_AGAINST_EQUIPMENT) || 
                (eventPacket.EventType.EventTypeCode == EventTypeCode.REMOVE_NONEXCLUSIVE_STATUS_FROM_EQUIPMENT) ||
                        (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_NONEXCLUSIVE_STATUS_AGAINST_LOCATION) ||
                        (eventPacket.EventType.EventTypeCode == EventTypeCode.REMOVE_NONEXCLUSIVE_STATUS_FROM_LOCATION) ||
            (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_NONEXCLUSIVE_STATUS_AGAINST_PERSON) ||
                        (eventPacket.EventType.EventTypeCode == EventTypeCode.REMOVE_NONEXCLUSIVE_STATUS_FROM_PERSON))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //***********************************************************************
        public bool ValidateEvent(ref IBusinessModel businessModel, EventPacket eventPacket)
        {
            // Unclaimed codes pass validation. This way the group's chained && in its own
            // ValidateEvent is decided only by the processor that owns the code.
            if (!ShouldProcessEvent(eventPacket))
            {
                return true;
            }

            // The person default is kept only for person codes. The filter above guarantees that
            // one of the three branches below matches; for example,
            // REMOVE_NONEXCLUSIVE_STATUS_FROM_LOCATION ends as location.
            BusinessObjectType businessObjectType = BusinessObjectType.person;

            if ((eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_NONEXCLUSIVE_STATUS_AGAINST_EQUIPMENT) ||
            (eventPacket.EventType.EventTypeCode == EventTypeCode.REMOVE_NONEXCLUSIVE_STATUS_FROM_EQUIPMENT))
            {
                businessObjectType = BusinessObjectType.haulUnit;
            }
            else if ((eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_NONEXCLUSIVE_STATUS_AGAINST_LOCATION) ||
                (eventPacket.EventType.EventTypeCode == EventTypeCode.REMOVE_NONEXCLUSIVE_STATUS_FROM_LOCATION))
            {
                businessObjectType = BusinessObjectType.location;
            }
            else if ((eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_NONEXCLUSIVE_STATUS_AGAINST_PERSON) ||
                (eventPacket.EventType.EventTypeCode == EventTypeCode.REMOVE_NONEXCLUSIVE_STATUS_FROM_PERSON))
            {
                businessObjectType = BusinessObjectType.person;
            }

            IBusinessObject businessObject = null;

            // A failed lookup rejects the event, so it should not go on to be processed. The
            // rejection happens whether or not the warning below is logged.
            if (!businessModel.GetBusinessObject(businessObjectType, eventPacket.PrimaryToken, ref businessObject))
            {
                // The BUS_0001 warning is written only when FlagTokenAsKnownMissingToken returns
                // true for this token and object type.
                if (businessModel.FlagTokenAsKnownMissingToken(eventPacket.PrimaryToken, businessObjectType))
                {
                    string messageCode = "BUS_0001";
                    string messageDetails = "";
                    ErrorConstants.ErrorSeverityLevel severity = ErrorConstants.ErrorSeverityLevel.Warning;

                    string[] messageParams =
				    {
					    eventPacket.EventType.ToString(),
					    eventPacket.EventTime.ToString(),
					    eventPacket.PrimaryToken,
					    eventPacket.PrimaryToken,
				    };

                    LogMessage(messageCode, messageDetails, severity, messageParams);

                }

                return false;
            }

            return true;
        }

        //***********************************************************************
        public void ProcessEvent(ref IBusinessModel businessMode, EventPacket eventPacket, bool isEditedEvent, ref int numberOfProcessorsThatProcessedEvent)
        {
            // The try keeps a failure on one packet from reaching the group: it is traced and
            // logged as BUS_0003 instead. Because the counter increment is the last step, a failed
            // packet is not counted.
            try
            {
                if (!ShouldProcessEvent(eventPacket))
                {
                    return;
                }

                BusinessObjectType businessObjectType = BusinessObjectType.person;

                if ((eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_NONEXCLUSIVE_STATUS_AGAINST_EQUIPMENT) ||
                (eventPacket.EventType.EventTypeCode == EventTypeCode.REMOVE_NONEXCLUSIVE_STATUS_FROM_EQUIPMENT))
                {
                    businessObjectType = BusinessObjectType.haulUnit;
                }
                else if ((eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_NONEXCLUSIVE_STATUS_AGAINST_LOCATION) ||
                (eventPacket.EventType.EventTypeCode == EventTypeCode.REMOVE_NONEXCLUSIVE_STATUS_FROM_LOCATION))
                {
                    businessObjectType = BusinessObjectType.location;
                }
                else if ((eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_NONEXCLUSIVE_STATUS_AGAINST_PERSON) ||
                (eventPacket.EventType.EventTypeCode == EventTypeCode.REMOVE_NONEXCLUSIVE_STATUS_FROM_PERSON))
                {
                    businessObjectType = BusinessObjectType.person;
                }

                IBusinessObject businessObject = null;

                // The lookup result is ignored here, so this path expects the object that
                // ValidateEvent found. If businessObject is still null, the calls on it below
                // throw and end in the catch block.
                businessMode.GetBusinessObject(businessObjectType, eventPacket.PrimaryToken, ref businessObject);

                PositionReading positionReading = eventPacket.PositionReading;

                // A packet without a position reading still records its status. When a reading is
                // present, it is stamped with this event's key and time before it is attached to
                // the object.
                if (positionReading != null)
                {
                    positionReading.EventHashCode = eventPacket.EventKey;
                    positionReading.EventTime = eventPacket.EventTime;

                    businessObject.AddPositionReading(positionReading, eventPacket.EditTimestamp, eventPacket.ClientId);
                }

                string statusName = "";
                string statusClass = "";
                // Both STATUS and STATUSCLASS come from the packet's data elements here. The
                // exclusive processor instead fixes the class itself for primary and cycle codes.
                eventPacket.GetDataElementValue("STATUS", ref statusName);
                eventPacket.GetDataElementValue("STATUSCLASS", ref statusClass);

                // The RECORD_* codes set the status and pass true; the REMOVE_* codes clear it and
                // pass false.
                bool cycleStart = ((eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_NONEXCLUSIVE_STATUS_AGAINST_EQUIPMENT) ||
                    (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_NONEXCLUSIVE_STATUS_AGAINST_PERSON) ||
                    (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_NONEXCLUSIVE_STATUS_AGAINST_LOCATION));
                // The third argument is true when the packet's ClientId equals the model's
                // BMClientId. The edit timestamp and client id are passed through unchanged.
                StatusChangeEvent statusChangeEvent = new StatusChangeEvent(eventPacket.EventKey, eventPacket.EventTime, (eventPacket.ClientId == businessMode.BMClientId),
                    isEditedEvent, statusName, statusClass, cycleStart, eventPacket.EditTimestamp, eventPacket.ClientId);

                // The status change is added after any position reading, so both are attached for
                // a successful packet.
                businessObject.AddStatusChange(statusChangeEvent);

                // Incremented only after the status change is added, so the caller's count
                // reflects completed work.
                numberOfProcessorsThatProcessedEvent++;
            }
            catch (Exception e)
            {
                // The exception is swallowed after tracing and logging. The caller sees no failure
                // except that the counter does not move.
                MMTrace.TraceError("Error processing Status Change event: " + e.Message);

                string messageCode = "BUS_0003";
                string messageDetails = e.ToString();
                ErrorConstants.ErrorSeverityLevel severity = ErrorConstants.ErrorSeverityLevel.Warning;

                string[] messageParams =
				{

					eventPacket.EventType.ToString(),
					eventPacket.EventTime.ToString(),
					eventPacket.PrimaryToken,
				};

                LogMessage(messageCode, messageDetails, severity, messageParams);
            }
        }

    }

    /// <summary>
    /// Handles start and end continuous-loading cycle events. These only target equipment, so the
    /// lookup uses the equipment-typed overload instead of choosing a business object type.
    /// </summary>
    class EPContinuousLoadingEvents : EPAbstractBaseClass
    {
        //***********************************************************************
        private bool ShouldProcessEvent(EventPacket eventPacket)
        {
            // Only the two continuous-loading codes are claimed.
            if ((eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_START_CONTINUOUS_LOADING_CYCLE) ||
                 (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_END_CONTINUOUS_LOADING_CYCLE))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //***********************************************************************
        public bool ValidateEvent(ref IBusinessModel businessModel, EventPacket eventPacket)
        {
            if (!ShouldProcessEvent(eventPacket))
            {
                return true;
            }

            IBusinessObjectEquipment businessObject = null;

            // The typed overload fills an IBusinessObjectEquipment. A miss is flagged against
            // haulUnit, the same type the other processors use for equipment codes.
            if (!businessModel.GetBusinessObject(eventPacket.PrimaryToken, ref businessObject))
            {
                // As in the other processors, the warning depends on the flag call returning true,
                // but the event is rejected either way.
                if (businessModel.FlagTokenAsKnownMissingToken(eventPacket.PrimaryToken, BusinessObjectType.haulUnit))
                {
                    string messageCode = "BUS_0001";
                    string messageDetails = "";
                    ErrorConstants.ErrorSeverityLevel severity = ErrorConstants.ErrorSeverityLevel.Warning;

                    string[] messageParams =
				    {
					    eventPacket.EventType.ToString(),
					    eventPacket.EventTime.ToString(),
					    eventPacket.PrimaryToken,
					    eventPacket.PrimaryToken,
				    };

                    LogMessage(messageCode, messageDetails, severity, messageParams);

                }

                return false;
            }

            return true;
        }

        //***********************************************************************
        public void ProcessEvent(ref IBusinessModel businessMode, EventPacket eventPacket, bool isEditedEvent, ref int numberOfProcessorsThatProcessedEvent)
        {
            try
            {
                if (!ShouldProcessEvent(eventPacket))
                {
                    return;
                }

                IBusinessObjectEquipment businessObject = null;

                // The return value is ignored. A null result makes the calls below throw into the
                // catch block, and the counter is left unchanged.
                businessMode.GetBusinessObject(eventPacket.PrimaryToken, ref businessObject);

                PositionReading positionReading = eventPacket.PositionReading;

                // Any non-null reading is attached here, with no check on its PositionSystem.
                if (positionReading != null)
                {
                    positionReading.EventHashCode = eventPacket.EventKey;
                    positionReading.EventTime = eventPacket.EventTime;

                    businessObject.AddPositionReading(positionReading, eventPacket.EditTimestamp, eventPacket.ClientId);
                }

                // Anything that is not START reaching here is END, because ShouldProcessEvent
                // admits only those two codes.
                if (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_START_CONTINUOUS_LOADING_CYCLE)
                {
                    // Both marker types take the same arguments in the same order: event time,
                    // whether the packet came from the model's own client, event key, edit
                    // timestamp and client id.
                    StartContinuousLoadEvent startContinuousLoadEvent = new StartContinuousLoadEvent(
                        eventPacket.EventTime, (eventPacket.ClientId == businessMode.BMClientId),
                        eventPacket.EventKey, eventPacket.EditTimestamp, eventPacket.ClientId);

                    businessObject.AddStartContinousLoadingCycleEvent(startContinuousLoadEvent);
                }
                else
                {
                    EndContinuousLoadEvent endContinuousLoadEvent = new EndContinuousLoadEvent(
                        eventPacket.EventTime, (eventPacket.ClientId == businessMode.BMClientId),
                        eventPacket.EventKey, eventPacket.EditTimestamp, eventPacket.ClientId);

                    businessObject.AddEndContinousLoadingCycleEvent(endContinuousLoadEvent);
                }

                // Counted only when the start or end marker was added without an exception.
                numberOfProcessorsThatProcessedEvent++;
            }
            catch (Exception e)
            {
                // Same swallow-and-log handling as the status processors, with its own trace text.
                MMTrace.TraceError("Error processing continuous loadings event: " + e.Message);

                string messageCode = "BUS_0003";
                string messageDetails = e.ToString();
                ErrorConstants.ErrorSeverityLevel severity = ErrorConstants.ErrorSeverityLevel.Warning;

                string[] messageParams =
				{

					eventPacket.EventType.ToString(),
					eventPacket.EventTime.ToString(),
					eventPacket.PrimaryToken,
				};

                LogMessage(messageCode, messageDetails, severity, messageParams);
            }
        }

    }

    /// <summary>
    /// Handles exclusive status records for equipment, locations and persons, plus the
    /// equipment-only primary and cycle status codes. It has no remove codes, so every event it
    /// handles records a status.
    /// </summary>
    class EPExclusiveStatusEvents : EPAbstractBaseClass
    {
        //***********************************************************************
        private bool ShouldProcessEvent(EventPacket eventPacket)
        {
            // Five codes are claimed; three of them target equipment.
            if ((eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT) ||
                (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_LOCATION) ||
                (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_PERSON) ||
                (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_PRIMARY_STATUS_AGAINST_EQUIPMENT) ||
                (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_CYCLE_STATUS_AGAINST_EQUIPMENT))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        //***********************************************************************
        public bool ValidateEvent(ref IBusinessModel businessModel, EventPacket eventPacket)
        {
            if (!ShouldProcessEvent(eventPacket))
            {
                return true;
            }

            BusinessObjectType businessObjectType = BusinessObjectType.person;

            // PRIMARY and CYCLE codes resolve to haulUnit, alongside the exclusive equipment code.
            if ((eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT) ||
                (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_PRIMARY_STATUS_AGAINST_EQUIPMENT) ||
                (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_CYCLE_STATUS_AGAINST_EQUIPMENT))
            {
                businessObjectType = BusinessObjectType.haulUnit;
            }
            else if (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_LOCATION)
            {
                businessObjectType = BusinessObjectType.location;
            }
            else if (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_PERSON)
            {
                businessObjectType = BusinessObjectType.person;
            }

            IBusinessObject businessObject = null;

            // Same missing-object handling as the non-exclusive processor: fail validation, and
            // log BUS_0001 only when the flag call returns true.
            if (!businessModel.GetBusinessObject(businessObjectType, eventPacket.PrimaryToken, ref businessObject))
            {
                if (businessModel.FlagTokenAsKnownMissingToken(eventPacket.PrimaryToken, businessObjectType))
                {
                    string messageCode = "BUS_0001";
                    string messageDetails = "";
                    ErrorConstants.ErrorSeverityLevel severity = ErrorConstants.ErrorSeverityLevel.Warning;

                    string[] messageParams =
				    {
					    eventPacket.EventType.ToString(),
					    eventPacket.EventTime.ToString(),
					    eventPacket.PrimaryToken,
					    eventPacket.PrimaryToken,
				    };

                    LogMessage(messageCode, messageDetails, severity, messageParams);

                }

                return false;
            }

            return true;
        }

        //***********************************************************************
        public void ProcessEvent(ref IBusinessModel businessMode, EventPacket eventPacket, bool isEditedEvent, ref int numberOfProcessorsThatProcessedEvent)
        {
            try
            {
                if (!ShouldProcessEvent(eventPacket))
                {
                    return;
                }

                BusinessObjectType businessObjectType = BusinessObjectType.person;

                if ((eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT) ||
                    (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_PRIMARY_STATUS_AGAINST_EQUIPMENT) ||
                (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_CYCLE_STATUS_AGAINST_EQUIPMENT))
                {
                    businessObjectType = BusinessObjectType.haulUnit;
                }
                else if (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_LOCATION)
                {
                    businessObjectType = BusinessObjectType.location;
                }
                else if (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_PERSON)
                {
                    businessObjectType = BusinessObjectType.person;
                }

                IBusinessObject businessObject = null;

                // The return value is ignored. A missing object leaves businessObject null, and
                // the first call on it throws into the catch block.
                businessMode.GetBusinessObject(businessObjectType, eventPacket.PrimaryToken, ref businessObject);

                PositionReading positionReading = eventPacket.PositionReading;

                // Unlike the other two processors, this one skips a reading whose PositionSystem
                // is "NotApplicable". The status is still recorded, just without that reading.
                if (positionReading != null && eventPacket.PositionReading.PositionSystem != "NotApplicable")
                {
                    positionReading.EventHashCode = eventPacket.EventKey;
                    positionReading.EventTime = eventPacket.EventTime;

                    businessObject.AddPositionReading(positionReading, eventPacket.EditTimestamp, eventPacket.ClientId);
                }

                string statusName = "";
                string statusClass = "";
                // STATUS is always read from the packet; only the class depends on the event code.
                eventPacket.GetDataElementValue("STATUS", ref statusName);

                // For primary and cycle codes the class is set by the code, and any STATUSCLASS
                // element in the packet is ignored. For example,
                // RECORD_CYCLE_STATUS_AGAINST_EQUIPMENT always yields class "CYCLE".
                if (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_PRIMARY_STATUS_AGAINST_EQUIPMENT)
                {
                    statusClass = "PRIMARY";
                }
                else if (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_CYCLE_STATUS_AGAINST_EQUIPMENT)
                {
                    statusClass = "CYCLE";
                }
                else
                {
                    eventPacket.GetDataElementValue("STATUSCLASS", ref statusClass);
                }


                // cycleStart is always true here, because every claimed code records a status. In
                // the non-exclusive processor, REMOVE codes pass false.
                StatusChangeEvent statusChangeEvent = new StatusChangeEvent(eventPacket.EventKey, eventPacket.EventTime,
                    (eventPacket.ClientId == businessMode.BMClientId), isEditedEvent, statusName, statusClass, true, eventPacket.EditTimestamp, eventPacket.ClientId);

                businessObject.AddStatusChange(statusChangeEvent);

                // Reached only after AddStatusChange returns, so failed packets are not counted.
                numberOfProcessorsThatProcessedEvent++;
            }
            catch (Exception e)
            {
                // Swallows the exception after tracing it and logging BUS_0003 with the event
                // type, time and token.
                MMTrace.TraceError("Error processing Status Change event: " + e.Message);

                string messageCode = "BUS_0003";
                string messageDetails = e.ToString();
                ErrorConstants.ErrorSeverityLevel severity = ErrorConstants.ErrorSeverityLevel.Warning;

                string[] messageParams =
				{

					eventPacket.EventType.ToString(),
					eventPacket.EventTime.ToString(),
					eventPacket.PrimaryToken,
				};

                LogMessage(messageCode, messageDetails, severity, messageParams);
            }
        }
    }

    /// <summary>
    /// The public entry point, which the factory builds. It holds one instance of each processor
    /// and presents them to the caller as a single IEventProcessorGroup.
    /// </summary>
    public class EventProcessorGroupStatus : IEventProcessorGroup
    {
        #region Events
        /// <summary>
        /// Raised for every message any processor logs, once Initialise has wired the processors to
        /// OnEPLoggedMessage.
        /// </summary>
        public event EPLogMessageDelegate OnLogMessage;
        #endregion
        #region Private Members
        /// <summary>
        /// These fields stay null until Initialise runs. ValidateEvent and ProcessEvent call them
        /// without null checks.
        /// </summary>
        private EPExclusiveStatusEvents m_exclusiveStatusProcessor;
        private EPNonExclusiveStatusEvents m_nonExclusiveStatusProcessor;
        private EPContinuousLoadingEvents m_continuousLoadingEvents;
        #endregion
        #region Public Methods
        //*******************************************************************
        public void Initialise()
        {
            // Each processor's OnLogMessage is subscribed to the same forwarding handler, so all
            // three log through this group's event.
            m_exclusiveStatusProcessor = new EPExclusiveStatusEvents();
            m_exclusiveStatusProcessor.OnLogMessage += new EPLogMessageDelegate(OnEPLoggedMessage);

            m_nonExclusiveStatusProcessor = new EPNonExclusiveStatusEvents();
            m_nonExclusiveStatusProcessor.OnLogMessage += new EPLogMessageDelegate(OnEPLoggedMessage);

            m_continuousLoadingEvents = new EPContinuousLoadingEvents();
            m_continuousLoadingEvents.OnLogMessage += new EPLogMessageDelegate(OnEPLoggedMessage);
        }
        #endregion
        #region Private functions
        //***********************************************************************
        private void OnEPLoggedMessage(string messageCode, string messageDetails, ErrorConstants.ErrorSeverityLevel severity, params string[] messageParams)
        {
            // With no subscriber, forwarded messages are dropped silently.
            if (OnLogMessage != null)
            {
                OnLogMessage(messageCode, messageDetails, severity, messageParams);
            }

        }
        #endregion
        #region Public Methods

        //***********************************************************************
        public bool ValidateEvent(ref IBusinessModel businessObjectPool, Common.PlatformIndependent.SerialisationObjects.EventPacket eventPacket)
        {
            // && stops at the first false. Each processor returns true for codes it does not
            // claim, and the three claimed code sets do not overlap. So the result is false only
            // when the one owning processor cannot find the target object. A code none of them
            // claims validates as true.
            return m_exclusiveStatusProcessor.ValidateEvent(ref businessObjectPool, eventPacket) &&
                m_nonExclusiveStatusProcessor.ValidateEvent(ref businessObjectPool, eventPacket) &&
                m_continuousLoadingEvents.ValidateEvent(ref businessObjectPool, eventPacket);

        }

        //***********************************************************************
        public void ProcessEvent(ref IBusinessModel businessObjectPool, EventPacket eventPacket, bool isAnEditedEvent, ref int numberOfProcessorsThatProcessedEvent)
        {
            // Each processor catches its own exceptions, so anything reaching this catch escaped
            // them.
            try
            {
                //As only one or the other processor will actually process we don't bother to keep track of which is which, we just
                //allow access to the int reference as its required on the base class.
                m_exclusiveStatusProcessor.ProcessEvent(ref businessObjectPool, eventPacket, isAnEditedEvent,
                    ref numberOfProcessorsThatProcessedEvent);

                // The non-owning processors return at once, so calling all three in a fixed order
                // adds at most one to the counter.
                m_nonExclusiveStatusProcessor.ProcessEvent(ref businessObjectPool, eventPacket, isAnEditedEvent,
                    ref numberOfProcessorsThatProcessedEvent);

                m_continuousLoadingEvents.ProcessEvent(ref businessObjectPool, eventPacket, isAnEditedEvent,
                    ref numberOfProcessorsThatProcessedEvent);
            }
            catch (Exception e)
            {
                // Errors such as calling a processor that Initialise never created end up here.
                // The exception is traced and then rethrown to the caller.
                MMTrace.TraceError("Error processing STATUS events: " + e.Message);
                throw e;
            }
        }
        #endregion
    }
}
