namespace Lanbedex.Dralelix.EventPacketFactory
{
    using System;
    using System.Collections.Generic;
    using Lanbedex.Dralelix.Common;
    using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
    using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
    using Lanbedex.Dralelix.GeneralServices.Interfaces;

    /// <summary>
    /// class to construct SiC event packets.
    /// </summary>
    public class SICEventFactory : ISICEventFactory
    {
        #region Private fields

        /// <summary>
        /// The general services manager.
        /// </summary>
        private IGeneralServicesManager m_IGeneralServicesManager;

        /// <summary>
        /// The shift Id.
        /// </summary>
        private string m_shiftId;

        /// <summary>
        /// The get next event id.
        /// </summary>
        private EventIdDelegate m_GetNextEventId;
        #endregion

        #region Public methods

        /// <summary>
        /// Initialises the Specified general services manager.
        /// </summary>
        /// <param name="IgeneralServicesManager">
        /// The i general services manager.
        /// </param>
        /// <param name="shiftId">
        /// The shift id.
        /// </param>
        /// <param name="getNextEventIdDelegate">
        /// The get next event id delegate.
        /// </param>
        public void Initialise(IGeneralServicesManager IgeneralServicesManager, string shiftId, EventIdDelegate getNextEventIdDelegate)
        {
            // Initialise must run before any Create method. Until then, the services manager and
            // the event id delegate are null and get passed straight on to EventPacketCreator.
            this.m_IGeneralServicesManager = IgeneralServicesManager;
            // The shift id is stored here, but no method shown in this class reads it.
            this.m_shiftId = shiftId;
            // Every packet from this factory takes its event id from this shared delegate, so ids
            // come from whoever supplied it and not from this class.
            this.m_GetNextEventId = getNextEventIdDelegate;
        }

        #region Plann

        /// <summary>
        /// Creates the SIC event record task work plan.
        /// </summary>
        /// <param name="planId">
        /// The plan id.
        /// </param>
        /// <param name="taskId">
        /// The task id.
        /// </param>
        /// <param name="shiftKey">
        /// The shift key.
        /// </param>
        /// <param name="planValue">
        /// The plan value.
        /// </param>
        /// <param name="eventSource">
        /// The event source.
        /// </param>
        /// <param name="eventTime">
        /// The event time.
        /// </param>
        /// <returns>
        /// the event packet.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// throws exception if no general services
        /// </exception>
        /// <exception cref="Exception">
        /// throws exception from sub routines.
        /// </exception>
        public EventPacket CreateSICEventRecordTaskWorkPlan(string planId, long taskId, string shiftKey, double planValue, string eventSource, DateTime eventTime)
        {
            EventPacket eventPacket = null;
            try
            {
                // The event type code on the packet and the data element names below must match
                // the SIC_RECORD_TASK_WORKPLAN case in GetRequiredDataElements.
                int eventType = (int)EventTypeCode.SIC_RECORD_TASK_WORKPLAN;
                DataElement[] dataElementArray = new DataElement[3];
                // The task id goes into a numeric data element, which holds a double, so the long
                // is converted to double precision.
                dataElementArray[0] = new DataElement("SICTaskID", (double)taskId);
                dataElementArray[1] = new DataElement("SHIFTKEY", shiftKey);
                dataElementArray[2] = new DataElement("SICPlanValue", planValue);
                // Every planning event uses the category "PLAN" and passes null for the argument
                // after the time.
                eventPacket = EventPacketCreator.CreateEventPacket(
                    planId,
                    eventType,
                    eventSource,
                    "PLAN",
                    eventTime,
                    null,
                    dataElementArray,
                    this.m_GetNextEventId,
                    this.m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                // The error is traced before rethrowing, so a caller that also logs will record
                // the same failure twice.
                MMTrace.TraceError("Creating SIC Record Task WorkPlan event. " + ex.ToString());
                throw ex;
            }

            return eventPacket;
        }

        /// <summary>
        /// Creates the SIC event record interval work plan.
        /// </summary>
        /// <param name="planId">
        /// The plan id.
        /// </param>
        /// <param name="taskId">
        /// The task id.
        /// </param>
        /// <param name="shiftKey">
        /// The shift key.
        /// </param>
        /// <param name="planValue">
        /// The plan value.
        /// </param>
        /// <param name="intervalId">
        /// The interval id.
        /// </param>
        /// <param name="eventSource">
        /// The event source.
        /// </param>
        /// <param name="eventTime">
        /// The event time.
        /// </param>
        /// <returns>
        /// the event packet.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// throws exception if no general services
        /// </exception>
        /// <exception cref="Exception">
        /// throws exception from sub routines.
        /// </exception>
        public EventPacket CreateSICEventRecordIntervalWorkPlan(string planId, long taskId, string shiftKey, double planValue, int intervalId, string eventSource, DateTime eventTime)
        {
            EventPacket eventPacket = null;
            try
            {
                int eventType = (int)EventTypeCode.SIC_RECORD_INTERVAL_WORKPLAN;
                // The array size must equal the number of elements filled in. An unset slot would
                // reach the creator as null.
                DataElement[] dataElementArray = new DataElement[4];
                dataElementArray[0] = new DataElement("SICTaskID", (double)taskId);
                dataElementArray[1] = new DataElement("SHIFTKEY", shiftKey);
                // The interval id is also sent as a double, like the task id.
                dataElementArray[2] = new DataElement("SICIntervalID", (double)intervalId);
                // The plan value is passed as a double without conversion, unlike the ids.
                dataElementArray[3] = new DataElement("SICPlanValue", planValue);
                eventPacket = EventPacketCreator.CreateEventPacket(
                    planId,
                    eventType,
                    eventSource,
                    "PLAN",
                    eventTime,
                    null,
                    dataElementArray,
                    this.m_GetNextEventId,
                    this.m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating SIC Record Interval WorkPlan event. " + ex.ToString());
                throw ex;
            }

            return eventPacket;
        }

        /// <summary>
        /// Creates the SIC event record task status.
        /// </summary>
        /// <param name="planId">
        /// The plan id.
        /// </param>
        /// <param name="taskId">
        /// The task id.
        /// </param>
        /// <param name="taskStatus">
        /// The task status.
        /// </param>
        /// <param name="eventSource">
        /// The event source.
        /// </param>
        /// <param name="eventTime">
        /// The event time.
        /// </param>
        /// <returns>
        /// the event packet.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// throws exception if no general services
        /// </exception>
        /// <exception cref="Exception">
        /// throws exception from sub routines.
        /// </exception>
        public EventPacket CreateSICEventRecordTaskStatus(string planId, long taskId, string taskStatus, string eventSource, DateTime eventTime)
        {
            EventPacket eventPacket = null;
            try
            {
                int eventType = (int)EventTypeCode.SIC_RECORD_TASK_STATUS;
                // A status event has no shift key or interval. It names only the task and the
                // status text.
                DataElement[] dataElementArray = new DataElement[2];
                dataElementArray[0] = new DataElement("SICTaskID", (double)taskId);
                // The status text is passed through as given, including null or empty.
                dataElementArray[1] = new DataElement("SICTaskStatus", taskStatus);
                eventPacket = EventPacketCreator.CreateEventPacket(
                    planId,
                    eventType,
                    eventSource,
                    "PLAN",
                    eventTime,
                    null,
                    dataElementArray,
                    this.m_GetNextEventId,
                    this.m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating SIC Record Task Status event. " + ex.ToString());
                throw ex;
            }

            return eventPacket;
        }

        /// <summary>
        /// Creates the SIC event add reason for variance.
        /// </summary>
        /// <param name="planId">
        /// The plan id.
        /// </param>
        /// <param name="taskId">
        /// The task id.
        /// </param>
        /// <param name="shiftKey">
        /// The shift key.
        /// </param>
        /// <param name="intervalId">
        /// The interval id.
        /// </param>
        /// <param name="reason">
        /// The reason.
        /// </param>
        /// <param name="eventSource">
        /// The event source.
        /// </param>
        /// <param name="eventTime">
        /// The event time.
        /// </param>
        /// <returns>
        /// the event packet.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// throws exception if no general services
        /// </exception>
        /// <exception cref="Exception">
        /// throws exception from sub routines.
        /// </exception>
        public EventPacket CreateSICEventAddReasonForVariance(string planId, long taskId, string shiftKey, int intervalId, string reason, string eventSource, DateTime eventTime)
        {
            EventPacket eventPacket = null;
            try
            {
                // The add and remove reason events carry the same four fields. Only the event type
                // code tells them apart.
                int eventType = (int)EventTypeCode.SIC_VARIANCE_ADD_REASON;
                DataElement[] dataElementArray = new DataElement[4];
                dataElementArray[0] = new DataElement("SICTaskID", (double)taskId);
                dataElementArray[1] = new DataElement("SHIFTKEY", shiftKey);
                dataElementArray[2] = new DataElement("SICIntervalID", (double)intervalId);
                // The reason text is the payload. The receiver matches it to the reason it is
                // adding or removing.
                dataElementArray[3] = new DataElement("SICReason", reason);
                eventPacket = EventPacketCreator.CreateEventPacket(
                    planId,
                    eventType,
                    eventSource,
                    "PLAN",
                    eventTime,
                    null,
                    dataElementArray,
                    this.m_GetNextEventId,
                    this.m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating SIC Add Reason For Variance event. " + ex.ToString());
                throw ex;
            }

            return eventPacket;
        }

        /// <summary>
        /// Creates the SIC event add action taken for variance.
        /// </summary>
        /// <param name="planId">
        /// The plan id.
        /// </param>
        /// <param name="taskId">
        /// The task id.
        /// </param>
        /// <param name="shiftKey">
        /// The shift key.
        /// </param>
        /// <param name="intervalId">
        /// The interval id.
        /// </param>
        /// <param name="actionTaken">
        /// The action taken.
        /// </param>
        /// <param name="eventSource">
        /// The event source.
        /// </param>
        /// <param name="eventTime">
        /// The event time.
        /// </param>
        /// <returns>
        /// the event packet.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// throws exception if no general services
        /// </exception>
        /// <exception cref="Exception">
        /// throws exception from sub routines.
        /// </exception>
        public EventPacket CreateSICEventAddActionTakenForVariance(string planId, long taskId, string shiftKey, int intervalId, string actionTaken, string eventSource, DateTime eventTime)
        {
            EventPacket eventPacket = null;
            try
            {
                // The add and remove action events carry the same four fields. Only the event type
                // code tells them apart.
                int eventType = (int)EventTypeCode.SIC_VARIANCE_ADD_ACTION;
                DataElement[] dataElementArray = new DataElement[4];
                dataElementArray[0] = new DataElement("SICTaskID", (double)taskId);
                dataElementArray[1] = new DataElement("SHIFTKEY", shiftKey);
                dataElementArray[2] = new DataElement("SICIntervalID", (double)intervalId);
                // The action text uses the name "SICAction", not "SICActionTaken". Receivers look
                // it up by this exact name.
                dataElementArray[3] = new DataElement("SICAction", actionTaken);
                eventPacket = EventPacketCreator.CreateEventPacket(
                    planId,
                    eventType,
                    eventSource,
                    "PLAN",
                    eventTime,
                    null,
                    dataElementArray,
                    this.m_GetNextEventId,
                    this.m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating SIC Add Action Taken For Variance event. " + ex.ToString());
                throw ex;
            }

            return eventPacket;
        }

        /// <summary>
        /// Creates the SIC event remove reason for variance.
        /// </summary>
        /// <param name="planId">
        /// The plan id.
        /// </param>
        /// <param name="taskId">
        /// The task id.
        /// </param>
        /// <param name="shiftKey">
        /// The shift key.
        /// </param>
        /// <param name="intervalId">
        /// The interval id.
        /// </param>
        /// <param name="reason">
        /// The reason.
        /// </param>
        /// <param name="eventSource">
        /// The event source.
        /// </param>
        /// <param name="eventTime">
        /// The event time.
        /// </param>
        /// <returns>
        /// the event packet.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// throws exception if no general services
        /// </exception>
        /// <exception cref="Exception">
        /// throws exception from sub routines.
        /// </exception>
        public EventPacket CreateSICEventRemoveReasonForVariance(string planId, long taskId, string shiftKey, int intervalId, string reason, string eventSource, DateTime eventTime)
        {
            EventPacket eventPacket = null;
            try
            {
                // The same "SICReason" name is used here as in the add event, so one record can be
                // matched against the other.
                int eventType = (int)EventTypeCode.SIC_VARIANCE_REMOVE_REASON;
                DataElement[] dataElementArray = new DataElement[4];
                dataElementArray[0] = new DataElement("SICTaskID", (double)taskId);
                dataElementArray[1] = new DataElement("SHIFTKEY", shiftKey);
                dataElementArray[2] = new DataElement("SICIntervalID", (double)intervalId);
                dataElementArray[3] = new DataElement("SICReason", reason);
                eventPacket = EventPacketCreator.CreateEventPacket(
                    planId,
                    eventType,
                    eventSource,
                    "PLAN",
                    eventTime,
                    null,
                    dataElementArray,
                    this.m_GetNextEventId,
                    this.m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating SIC Remove Reason For Variance event. " + ex.ToString());
                throw ex;
            }

            return eventPacket;
        }

        /// <summary>
        /// Creates the SIC event remove action taken for variance.
        /// </summary>
        /// <param name="planId">
        /// The plan id.
        /// </param>
        /// <param name="taskId">
        /// The task id.
        /// </param>
        /// <param name="shiftKey">
        /// The shift key.
        /// </param>
        /// <param name="intervalId">
        /// The interval id.
        /// </param>
        /// <param name="actionTaken">
        /// The action taken.
        /// </param>
        /// <param name="eventSource">
        /// The event source.
        /// </param>
        /// <param name="eventTime">
        /// The event time.
        /// </param>
        /// <returns>
        /// the event packet.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// throws exception if no general services
        /// </exception>
        /// <exception cref="Exception">
        /// throws exception from sub routines.
        /// </exception>
        public EventPacket CreateSICEventRemoveActionTakenForVariance(string planId, long taskId, string shiftKey, int intervalId, string actionTaken, string eventSource, DateTime eventTime)
        {
            EventPacket eventPacket = null;
            try
            {
                // The element layout matches the add action event. Only the type code differs.
                int eventType = (int)EventTypeCode.SIC_VARIANCE_REMOVE_ACTION;
                DataElement[] dataElementArray = new DataElement[4];
                dataElementArray[0] = new DataElement("SICTaskID", (double)taskId);
                dataElementArray[1] = new DataElement("SHIFTKEY", shiftKey);
                dataElementArray[2] = new DataElement("SICIntervalID", (double)intervalId);
                dataElementArray[3] = new DataElement("SICAction", actionTaken);
                eventPacket = EventPacketCreator.CreateEventPacket(
                    planId,
                    eventType,
                    eventSource,
                    "PLAN",
                    eventTime,
                    null,
                    dataElementArray,
                    this.m_GetNextEventId,
                    this.m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating SIC Remove Action Taken For Variance event. " + ex.ToString());
                throw ex;
            }

            return eventPacket;
        }

        /// <summary>
        /// Creates the SIC event add comment.
        /// </summary>
        /// <param name="planId">
        /// The plan id.
        /// </param>
        /// <param name="taskId">
        /// The task id.
        /// </param>
        /// <param name="shiftKey">
        /// The shift key.
        /// </param>
        /// <param name="eventSource">
        /// The event source.
        /// </param>
        /// <param name="eventTime">
        /// The event time.
        /// </param>
        /// <param name="comments">
        /// The comments.
        /// </param>
        /// <returns>
        /// the event packet.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// throws exception if no general services
        /// </exception>
        /// <exception cref="Exception">
        /// throws exception from sub routines.
        /// </exception>
        public EventPacket CreateSICEventAddComment(string planId, long taskId, string shiftKey, string eventSource, DateTime eventTime, params string[] comments)
        {
            EventPacket eventPacket = null;
            try
            {
                int eventType = (int)EventTypeCode.SIC_ADD_COMMENT;
                // There are always seven slots: task, shift key and five comment lines. Comment
                // lines not supplied stay as empty strings rather than being left out.
                DataElement[] dataElementArray = new DataElement[7];
                dataElementArray[0] = new DataElement("SICTaskID", (double)taskId);
                dataElementArray[1] = new DataElement("SHIFTKEY", shiftKey);
                dataElementArray[2] = new DataElement("SICCommentText1", string.Empty);
                dataElementArray[3] = new DataElement("SICCommentText2", string.Empty);
                dataElementArray[4] = new DataElement("SICCommentText3", string.Empty);
                dataElementArray[5] = new DataElement("SICCommentText4", string.Empty);
                dataElementArray[6] = new DataElement("SICCommentText5", string.Empty);
                // Comment text starts at slot 2, after the task id and the shift key.
                int dataElIndex = 2;
                // At most five comments fit. A sixth goes past the array end, throws
                // IndexOutOfRangeException, and is traced and rethrown below. A null array passed
                // explicitly throws NullReferenceException here.
                foreach (string comment in comments)
                {
                    // Only the text of the preset element changes, so its name stays
                    // SICCommentText1 to SICCommentText5 in the order the comments were given.
                    dataElementArray[dataElIndex].ValueText = comment;
                    dataElIndex++;
                }

                eventPacket = EventPacketCreator.CreateEventPacket(
                    planId,
                    eventType,
                    eventSource,
                    "PLAN",
                    eventTime,
                    null,
                    dataElementArray,
                    this.m_GetNextEventId,
                    this.m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating SIC Add Comment event. " + ex.ToString());
                throw ex;
            }

            return eventPacket;
        }

        /// <summary>
        /// Creates the SIC event clear comment.
        /// </summary>
        /// <param name="planId">
        /// The plan id.
        /// </param>
        /// <param name="taskId">
        /// The task id.
        /// </param>
        /// <param name="eventSource">
        /// The event source.
        /// </param>
        /// <param name="eventTime">
        /// The event time.
        /// </param>
        /// <returns>
        /// the event packet.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// throws exception if no general services
        /// </exception>
        /// <exception cref="Exception">
        /// throws exception from sub routines.
        /// </exception>
        public EventPacket CreateSICEventClearComment(string planId, long taskId, string eventSource, DateTime eventTime)
        {
            EventPacket eventPacket = null;
            try
            {
                // Clearing comments sends the SIC_CLEAR_COMMENT type. Only the task id is
                // needed, so every comment on the task is cleared at once.
                int eventType = (int)EventTypeCode.SIC_CLEAR_COMMENT;
                DataElement[] dataElementArray = new DataElement[1];
                // No shift key is sent, so a clear is not limited to one shift by this packet.
                dataElementArray[0] = new DataElement("SICTaskID", (double)taskId);
                eventPacket = EventPacketCreator.CreateEventPacket(
                    planId,
                    eventType,
                    eventSource,
                    "PLAN",
                    eventTime,
                    null,
                    dataElementArray,
                    this.m_GetNextEventId,
                    this.m_IGeneralServicesManager);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Creating SIC Remove Comment event. " + ex.ToString());
                throw ex;
            }

            return eventPacket;
        }

        /// <summary>
        /// Gets the required data elements for the Plan event.
        /// </summary>
        /// <param name="eventType">
        /// The event type.
        /// </param>
        /// <param name="requiredDataElements">
        /// The required data elements.
        /// </param>
        /// <returns>
        /// success flag.
        /// </returns>
        public bool GetRequiredDataElements(EventType eventType, ref List<string> requiredDataElements)
        {
            // The names listed in each case must stay in step with the names the matching Create
            // method puts into its array. A rename in one place only leaves the required list
            // asking for a field that never arrives.
            switch (eventType.EventTypeCode)
            {
                case EventTypeCode.SIC_RECORD_TASK_WORKPLAN:
                    {
                        // Names are added to the caller's list without clearing it first, so
                        // calling twice with the same list adds duplicates.
                        requiredDataElements.Add("SICTaskID");
                        requiredDataElements.Add("SHIFTKEY");
                        requiredDataElements.Add("SICPlanValue");
                        break;
                    }

                case EventTypeCode.SIC_RECORD_INTERVAL_WORKPLAN:
                    {
                        requiredDataElements.Add("SICTaskID");
                        requiredDataElements.Add("SHIFTKEY");
                        requiredDataElements.Add("SICIntervalID");
                        requiredDataElements.Add("SICPlanValue");
                        break;
                    }

                case EventTypeCode.SIC_RECORD_TASK_STATUS:
                    {
                        requiredDataElements.Add("SICTaskID");
                        requiredDataElements.Add("SICTaskStatus");
                        break;
                    }

                case EventTypeCode.SIC_VARIANCE_ADD_REASON:
                    {
                        requiredDataElements.Add("SICTaskID");
                        requiredDataElements.Add("SHIFTKEY");
                        requiredDataElements.Add("SICIntervalID");
                        requiredDataElements.Add("SICReason");
                        break;
                    }

                case EventTypeCode.SIC_VARIANCE_ADD_ACTION:
                    {
                        requiredDataElements.Add("SICTaskID");
                        requiredDataElements.Add("SHIFTKEY");
                        requiredDataElements.Add("SICIntervalID");
                        requiredDataElements.Add("SICAction");
                        break;
                    }

                case EventTypeCode.SIC_VARIANCE_REMOVE_REASON:
                    {
                        requiredDataElements.Add("SICTaskID");
                        requiredDataElements.Add("SHIFTKEY");
                        requiredDataElements.Add("SICIntervalID");
                        requiredDataElements.Add("SICReason");
                        break;
                    }

                case EventTypeCode.SIC_VARIANCE_REMOVE_ACTION:
                    {
                        requiredDataElements.Add("SICTaskID");
                        requiredDataElements.Add("SHIFTKEY");
                        requiredDataElements.Add("SICIntervalID");
                        requiredDataElements.Add("SICAction");
                        break;
                    }

                case EventTypeCode.SIC_ADD_COMMENT:
                    {
                        requiredDataElements.Add("SICTaskID");
                        requiredDataElements.Add("SHIFTKEY");
                        // All five comment lines count as required, because the add comment packet
                        // always carries all five, empty or not.
                        requiredDataElements.Add("SICCommentText1");
                        requiredDataElements.Add("SICCommentText2");
                        requiredDataElements.Add("SICCommentText3");
                        requiredDataElements.Add("SICCommentText4");
                        requiredDataElements.Add("SICCommentText5");
                        break;
                    }

                case EventTypeCode.SIC_CLEAR_COMMENT:
                    {
                        // A remove comment event needs only the task id, matching
                        // CreateSICEventClearComment.
                        requiredDataElements.Add("SICTaskID");
                        break;
                    }

                default:
                    {
                        // Any event type not listed above gives false and leaves the list
                        // unchanged, so the caller can pass the type on to another factory.
                        return false;
                    }
            }

            return true;
        }

        #endregion

        #endregion
    }
}
