namespace Lanbedex.Dralelix.EventPacketFactory.Interfaces
{
    /// <summary>
    /// Describes the method to be called to retrieve the current "next" event id.
    /// </summary>
    public delegate long EventIdDelegate();
}
