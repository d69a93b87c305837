namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    /// <summary>
    /// The possible notification types.
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// Display a Windows MessageBox with a title, a message and the single option "OK". 
        /// (An "X" close button appears in the top right hand corner of a MessageBox too.)
        /// Answer properties not used for this notification type. 
        /// The implementation must not append any more text onto the message or the title.
        /// </summary>
        displayMessage,
        /// <summary>
        /// Exactly the same as <see cref="displayMessage"/>.
        /// </summary>
        displayMessageOK,
        /// <summary>
        /// Display a Windows MessageBox with a title, a message and the 2 options "Yes" and "No".
        /// Answer properties not used for this notification type. 
        /// The implementation must not append any more text onto the message or the title.
        /// </summary>
        displayMessageYesNo,
        /// <summary>
        /// Shutdown and restart Windows on the receiving platform.
        /// </summary>
        rebootPC,
        /// <summary>
        /// These members have no explicit values and take 4, 5 and 6 by position. Inserting or
        /// reordering members changes the numbers every sender and receiver use, so add new members
        /// only at the end.
        /// </summary>
        requestMeasure,
        emptyEventStore,
        pingGPS
    }
}
