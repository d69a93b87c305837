namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    /// <summary>
    /// A message processing callback that returns the now completed (or failed) message's unique <see cref="TaskId"/> value.
    /// </summary>
    public delegate void TaskIdDelegate(TaskId taskId);
}
