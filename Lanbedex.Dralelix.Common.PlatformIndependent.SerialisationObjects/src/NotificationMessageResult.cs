namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    /// <summary>
    /// The allowed values of result properties in the NotificationMessageResponseParameters object.
    /// </summary>
    public enum NotificationMessageResult
    {
        /// <summary>
        /// The equivalent of NotificationMessageResponseParameters.result = OK, or a "Close Box" left mouse click event.
        /// </summary>
        Ok,
        /// <summary>
        /// The equivalent of NotificationMessageResponseParameters.result = YES.
        /// </summary>
        Yes,
        /// <summary>
        /// The equivalent of NotificationMessageResponseParameters.result = NO.
        /// </summary>
        No
    }
}
