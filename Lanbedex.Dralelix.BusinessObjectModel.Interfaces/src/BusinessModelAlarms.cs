using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Defines a delegate to be used when an alarm has been passed along to third parties.
    /// </summary>
    /// <param name="eventTime">Not needed, but here just in case. Within alarm contained in <c>Timestamp</c>.</param>
    public delegate void AlarmEventHandlerDelegate(BMAlarmAbstract alarm, DateTime eventTime);

    /// <summary>
    /// Declares what priority (High, Medium, Low) each alarm type carries.
    /// </summary>
    public enum BMAlarmPriority : int
    {
        /// <summary>
        /// High is 0, so a lower numeric value means a higher priority.
        /// </summary>
        High,
        Medium,
        Low
    }

    /// <summary>
    /// Indicate the type of alarm that to generate.
    /// </summary>
    public enum BMAlarmType
    {
        /// <summary>
        /// Values are explicit and start at 100. Adding or reordering members must not renumber
        /// existing alarm types.
        /// </summary>
        materialZoneAlarm = 100,
        zoneExclusionAlarm = 101,
        noPrimaryOperator = 102,
        missedDumpEvent = 103,
        destinationZoneAlarm = 104,
        excludedEquipmentZoneAlarm = 105,
        operatorQualificationViolation = 106,
        stockpileLevelViolation = 107
    }
}
