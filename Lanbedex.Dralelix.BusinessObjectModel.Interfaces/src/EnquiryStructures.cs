namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Use with a strongly typed enum, specify what sort of enquiry you would like to submit.
    /// </summary>
    public enum EnquiryType
    {
        /// <summary>
        /// Values are fixed explicitly, starting at 1. This lets serialised enquiries keep their
        /// meaning as long as the numbers stay unchanged.
        /// </summary>
        assignTruckDestinationBasedOnLoadersGPSTrace = 1,
       
        /// <summary>
        /// Finds the personnel that are expected to be anywhere in the given time window.
        /// </summary>
        requestPlannedPersonnelAllocation = 2,          // BM enquiry type designed to look through shift information and find
                                                        // the personnel that should be anywhere in a given time window.

        requestShortIntervalControlTasks = 3,           // BM enquiry that returns all planned SIC tasks. Used for validation workers.

        /// <summary>
        /// The unknown type is set far outside the used range, so new types can be added below it.
        /// </summary>
        unknown = 9999,                                // unknown type
    }


    /// <summary>
    /// Use with a strongly typed enum, specify the parameters passed in an enquiry processed by the Business Model.
    /// </summary>
    public enum EnquiryParameters
    {
        /// <summary>
        /// Numbering starts at 1, and the entries after this one follow on from it. Inserting an
        /// entry shifts every later value.
        /// </summary>
        loadingUnitCode = 1,        // The loading unit code that's in the loader.
        positionTrace,              // The list of truck positions that have passed close to the loader.
        cuttingDepth,               // The estimated cutting depth of the loader.
        cuttingWidth,               // The estimated cutting width of the loader.
        /// <summary>
        /// The final event date/time, which several assignment steps rely on.
        /// </summary>
        eventDateTime,              // The final event date/time that is used in various bits of assignments.
        startPlanDateTime,
        endPlanDateTime,
        allocationList,
        sicTaskList,
    }
}
