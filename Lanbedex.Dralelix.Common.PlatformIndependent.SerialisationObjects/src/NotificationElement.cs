namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    /// <summary>
    /// Represents data elements of a notification that can be reused in different ways depending on the event type.
    /// </summary>
    public class NotificationElement
    {
        /// <summary>
        /// Notification message
        /// </summary>
        public const string MESSAGE = "MESSAGE";
        /// <summary>
        /// Key naming the notification field that carries a reboot time. Like MESSAGE, its value is
        /// the literal key string, so renaming it changes the data written.
        /// </summary>
        public const string REBOOTTIME = "REBOOTTIME";
    }
}
