/*
 * Contract for packets that record work plans, task status, variance reasons, actions taken and
 * comments against a plan id and a task id. No method here takes a PositionReading. Initialise
 * supplies the shared services manager, shift id and event id delegate.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;


using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.EventPacketFactory.Interfaces
{
    public interface ISICEventFactory
    {

        void Initialise(IGeneralServicesManager IgeneralServicesManager, string shiftId, EventIdDelegate getNextEventIdDelegate);
       
        EventPacket CreateSICEventRecordTaskWorkPlan(string planId, long taskId, string shiftKey, double planValue, string eventSource, DateTime eventTime);
        /// <summary>
        /// The interval form adds an intervalId to the task form; both take a shiftKey string
        /// besides the shift id given to Initialise.
        /// </summary>
        EventPacket CreateSICEventRecordIntervalWorkPlan(string planId, long taskId, string shiftKey, double planValue, int intervalId, string eventSource, DateTime eventTime);
        EventPacket CreateSICEventRecordTaskStatus(String planId, long taskId, String taskStatus ,string eventSource, DateTime eventTime);
        /// <summary>
        /// Add and remove for reasons and for actions share one signature each, so the method
        /// chosen decides whether the text is added or removed.
        /// </summary>
        EventPacket CreateSICEventAddReasonForVariance(string planId, long taskId, string shiftKey, int intervalId, string reason, string eventSource, DateTime eventTime);
        EventPacket CreateSICEventAddActionTakenForVariance(string planId, long taskId, string shiftKey, int intervalId, string actionTaken, string eventSource, DateTime eventTime);
        EventPacket CreateSICEventRemoveReasonForVariance(string planId, long taskId, string shiftKey, int intervalId, string reason, string eventSource, DateTime eventTime);
        EventPacket CreateSICEventRemoveActionTakenForVariance(string planId, long taskId, string shiftKey, int intervalId, string actionTaken, string eventSource, DateTime eventTime);
        /// <summary>
        /// comments is a params array, so callers may pass any number of strings after the event
        /// time, including none.
        /// </summary>
        EventPacket CreateSICEventAddComment(string planId, long taskId, string shiftKey, string eventSource, DateTime eventTime, params string[] comments);
        EventPacket CreateSICEventClearComment(string planId, long taskId, string eventSource, DateTime eventTime);
        bool GetRequiredDataElements(EventType eventType, ref List<string> requiredDataElements);
    }
}
