namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Identifies the various states that the business model can be in.
    /// </summary>
    public enum BusinessModelState
    {
        /// <summary>
        /// The model moves from initialising through the batch states to processingRealTime, then
        /// to closingDown.
        /// </summary>
        initialising,
        processingBatchOfEvents,
        processingBatchOfPositionEvents,
        processingRealTime,
        closingDown
    }
}
