using System;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces {
    /// <summary>
    /// A set of alarm flags that determine what is effectively valid/invalid with a 
    /// supplied measure.
    /// </summary>
    [Flags]
    public enum MeasureValidationFlags : int {
        /// <summary>
        /// Zero means no flag is set, so a measure with nothing wrong reads as noError.
        /// </summary>
        noError = 0,
        exceedsMaximumThreshold = 1,
        lessThanMinimumThreshold = 2,
        smuLessThanPrevious = 4,
        smuHoursExceedsCalendarHours = 8,
    };
}
