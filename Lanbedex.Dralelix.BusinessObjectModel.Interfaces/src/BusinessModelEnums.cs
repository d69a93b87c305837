namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Processing state of an asynchronous query.
    /// </summary>
    public enum AsyncQueryProcessState
    {
        /// <summary>
        /// A query starts unProcessed, is pending while running, and ends in processed or failed.
        /// </summary>
        unProcessed,
        pending,
        processed,
        failed
    }

    /// <summary>
    /// Kind of asynchronous query.
    /// </summary>
    public enum AsyncQueryType
    {
        businessModelQuery,
        businessObjectQuery
    }

    /// <summary>
    /// Result of an acknowledgement.
    /// </summary>
    public enum BMAckResult
    {
        /// <summary>
        /// OK is 0, so a default BMAckResult reads as success.
        /// </summary>
        OK,
        Failed
    }

    /// <summary>
    /// Category of a business model property.
    /// </summary>
    public enum BMPropertyCategory
    {
        /// <summary>
        /// The three status categories keep primary, exclusive secondary and non-exclusive
        /// secondary statuses apart.
        /// </summary>
        general,
        position,
        summedMeasure,
        smuMeasure,
        primaryStatus,
        secondaryExclusiveStatus,
        secondaryNonExclusiveStatus,
        refDataAttribute
    }

    /// <summary>
    /// Data type of a business model value.
    /// </summary>
    public enum BusinessModelDataTypeEnum
    {
        text,
        numeric,
        date,
        businessObject,
        arrayList,
        zoneStatus,
        timeSpan
    }
}
