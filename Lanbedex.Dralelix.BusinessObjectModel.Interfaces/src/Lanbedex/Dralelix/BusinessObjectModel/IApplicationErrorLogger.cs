namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// Handed to an event processor so it can report its errors (no members are called).
    /// </summary>
    public interface IApplicationErrorLogger
    {
    }
}
