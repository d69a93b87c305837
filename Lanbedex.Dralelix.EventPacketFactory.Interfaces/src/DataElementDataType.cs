/*
 * Two-value classification of a data element, returned by GetDataElementDataType.
 */
namespace Lanbedex.Dralelix.EventPacketFactory.Interfaces
{
    public enum DataElementDataType
    {
        Lookup,
        NotLookup
    }
}
