using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Describes a business model alarm.
    /// </summary>
    public interface IBMAlarm : IComparable
    {
        /// <summary>
        /// A unique identifier for this alarm type.
        /// </summary>
        string AlarmId { get; }


        /// <summary>
        /// This defines the specific type of alarm.
        /// </summary>
        BMAlarmType AlarmType { get; }


        /// <summary>
        /// Returns the event time associated with the alarm creation.
        /// </summary>
        DateTime AlarmActivatedEventTime { get; }


        /// <summary>
        /// Returns the event time associated with the alarm being cleared in the BM.
        /// </summary>
        DateTime AlarmClearedEventTime { get; }


        /// <summary>
        /// Whether or not the alarm is active.
        /// </summary>
        bool AlarmActive { get; }


        /// <summary>
        /// Text description of the alarm.
        /// </summary>
        string AlarmDescription { get; }


        /// <summary>
        /// Priority of the alarm.
        /// </summary>
        BMAlarmPriority AlarmPriority { get; }


        /// <summary>
        /// If the client has locally acknowledged that they have seen the alarm
        /// they should have called AcknowledgeAlarmLocally(). Can check at a later
        /// time or submit a delegate to be informed when the alarm is acknowledged.
        /// </summary>
        bool AlarmAcknowledgedLocally { get; }


        /// <summary>
        /// Call this method to acknowledge the alarm, rather than clear it forever.
        /// </summary>
        void AcknowledgeAlarmLocally();


        /// <summary>
        /// Call this method to validate an assumed alarm clear out. Determined
        /// by the alarm also being acknowledged locally.
        /// </summary>
        bool CanAlarmBeCleared();
        

        /// <summary>
        /// Explicitly ask the BM to clear the alarm request - with some validation.
        /// Alarm cannot be forced to clear (so verify it has been acknowledged first).
        /// </summary>
        void ClearAlarm();


        /// <summary>
        /// Explicitly ask the BM to clear the alarm request - with some validation.
        /// Alarm cannot be forced to clear (so verify it has been acknowledged first).
        /// </summary>
        void ClearAlarm(DateTime alarmClearDateTime);
        

        /// <summary>
        /// Registers this alarm object with a delegate that will be triggered when the alarm
        /// has been acknowledged locally.
        /// </summary>
        event EventHandler OnAlarmAcknowledgedLocally;



        /// <summary>
        /// If you have acknowledged the alarm locally or not,
        /// register with this delegate to be informed when this alarm is actually
        /// cleared from the BM.
        /// </summary>
        event EventHandler OnAlarmCleared;
    }
}
