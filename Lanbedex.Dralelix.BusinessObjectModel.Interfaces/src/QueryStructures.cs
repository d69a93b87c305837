using System;
using Lanbedex.Dralelix.Common;


namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Use with a strongly typed enum, specify what sort of query you would like to submit.
    /// Certain aspects of queries carry more processing overhead (and by design, if you use
    /// one of them, you must specify a time).
    /// </summary>
    public enum BusinessObjectQueryType
    {
        /// <summary>
        /// Zero is the default, so a query type that was never set reads as undefined.
        /// </summary>
        undefined = 0,                      // nil

        /// <summary>
        /// Needs both a date/time and a token code. This is one of the heavier query types that
        /// must be given a time.
        /// </summary>
        position,                           // Requires that you know the date/time and token code

        totalSummedMeasure,                 // Requires some additional arguments that are found in the enum below

        location,                           // Requires that you know the token code

        totalMaterialMovementsDumped,       // Equipment only - requires some additional arguments to be set before execution

        /// <summary>
        /// The arguments must include start and end times as well as the shift.
        /// </summary>
        equipmentMeasureTransactions,       // Query to be run per equipment - supplied arguments must include start/end times and shift

        /// <summary>
        /// Runs per loader, and the arguments must include start and end times.
        /// </summary>
        primaryAllocation,                  // Query to be run per leoader - supplied arguments must include start/end times

        propertySheet,                      // Query name of the property sheet to return

        statusExclusive,                    // Gets the status of the object based on the supplied date or current time

        statusNonExclusive,                 // Gets the status of the object based on the supplied date or current time

        /// <summary>
        /// If the attribute is modelCeilingDateTime, the result is a DateTime object rather than
        /// text.
        /// </summary>
        attributeValueText,                 // Returns the text version of the attribute. If the attribute is
                                            // modelCeilingDateTime, then the result will return a DateTime object.

        attributeValueNumeric,              // Returna the numeric version of the attribute

        attributeValueDateTime,             // Returns the DateTime version of the attribute

        operatorRole,                       // Equipment only - returns the operator role code of the equipment based on the supplied
                                            // date or current datetime

        assignedDestination,                // Equipment only - returns the assigned destination of the equipment (for an haulage
                                            // equipment, the bin it is dumping at; for a loading equipment, the truck it is loading).

        primaryOperator,                    // Equipment only - returns the primary operator of the equipment

        /// <summary>
        /// Gives the locations the object is in at the current time only.
        /// </summary>
        zoneStatus,                         // Returns all the locations that the object is in at the current time

        shift,                              // Returns the shift that the model is currently processing (for that locaiton). 

        numberOfEvents,                     // For profiling - how many events the BO has processed

        /// <summary>
        /// Looks for hauling equipment that appears in the same position reading event stream as
        /// the given loader.
        /// </summary>
        equipmentBeingLoaded,               // Given a loader token, this handy call will find a truck in the same position reading
                                            // event stream as the loader, and also it is hauling equipment.

        measureOnEquipmentBeingLoaded,      // Query type that combines two other calls.

        /// <summary>
        /// Returns events between the given time window as a list of notifications. It can be
        /// combined with includeDataFromParentObjects.
        /// </summary>
        attributeChangeEvents,              // A query that returns all events between the given time windows as a list of notifications.

        lastDumpLocation,                   // Equipment only - returns the last location where the equipment dumped

        /// <summary>
        /// Uses startDateTime and endDateTime when they are supplied, and otherwise uses the
        /// business object's own interval.
        /// </summary>
        alloctnMeasureTransactions,         // Returns the allocation measure transactions for the queried people (using startDateTime and endDateTime parameters)
                                            // or for the BO interval.

        material,                           // Location only - returns the loading unit of the location based on the supplied date or current datetime

        /// <summary>
        /// Uses startDateTime and endDateTime when they are supplied, and otherwise uses the
        /// business object's interval.
        /// </summary>
        locationMeasureTransactions,        // Returns the location measure transactions for the queried location (using startDateTime and endDateTime parameters)
                                            // or for the BO interval.

        locationStatusTransactions,         // Returns the location status transactions for the queried location (using startDateTime and endDateTime parameters)
                                            // or for the BO interval.

        personMeasureTransactions,           // Returns the person measure transactions for the queried people (using startDateTime and endDateTime parameters)
                                             // or for the BO interval.

        operatorQualificationViolations,      // Returns the current list of persons / equipment matches where the person
                                              // is illegally allocated to the equipment.

        queuedTrucks,                          // Returns a list of locations who currently have queued trucks at them.
    }


    /// <summary>
    /// Use with a strongly typed enum, specify what should be returned in a query
    /// processed by the Business Model.
    /// </summary>
    public enum BusinessObjectQueryReturnFormat
    {
        /// <summary>
        /// Zero is the default, so a return format that was never set reads as undefined.
        /// </summary>
        undefined = 0,          // nil

        /// <summary>
        /// Returns only the last code/description pair.
        /// </summary>
        codeDescription,        // Returns the last Code/Description pair
        
        /// <summary>
        /// Returns the raw data, so the query must be able to produce it.
        /// </summary>
        businessObject          // The query has to be able to return the raw data back.
    }




    /// <summary>
    /// This enum, loaded with a value, helps the Business Model know what sort of query
    /// processing is required, and knowing what values you play into the
    /// query to get data 
    /// </summary>
    public enum BusinessObjectQueryParameters
    {
        /// <summary>
        /// Parameter keys for a query. Each query type needs its own subset of these keys.
        /// </summary>
        undefined = 0,
        startDateTime,
        endDateTime,
        queryDateTime,
        positionSystem,
        numberOfPositions,
        measureCode,
        /// <summary>
        /// When a shift is passed, the BM limits the query to the shift times.
        /// </summary>
        shift,                                  // Pass a shift with the parameters and the BM will limit queries to the
                                                // shift times.
        locationCodes,
        destinationCodes,
        loadingUnitCodes,
        propertySheetName,
        statusClass,
        attributeName,
        queryReturnFormat,
        /// <summary>
        /// Used with the GetCurrentShift() call.
        /// </summary>
        rosterName,                             // Used with the GetCurrentShift() call.
        listOfBusinessObjectReaders,            // Used with the GetOperatorQualificationViolations() call.
        measureCalcType,                        // Used with the attributeValue calc's.
        /// <summary>
        /// Applies to attributeChangeEvents only.
        /// </summary>
        includeDataFromParentObjects,            // Used with attributeChangeEvents only.
    }
}
