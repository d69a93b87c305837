namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// A business object's position, passed by this interface alone (no members).
    /// </summary>
    public interface IBusinessObjectPosition
    {
    }
}
