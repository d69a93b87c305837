namespace Lanbedex.Dralelix.EventStore.Interfaces
{
    /// <summary>
    /// The pass/warning/fail state returned from business logic that processes EventPackets.
    /// </summary>
    public enum BusinessLogicState
    {
        /// <summary>
        /// The event was processed properly.  No issues were detected.
        /// </summary>
        Pass,
        /// <summary>
        /// The event was not processed properly but does not suggest a system malfunction.
        /// </summary>
        Warning,
        /// <summary>
        /// The event was not processed properly and suggests a system malfunction.  Typically
        /// where an exception was thrown.
        /// </summary>
        Fail
    }
}
