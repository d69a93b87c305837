namespace Lanbedex.Dralelix.Common
{
    /// <summary>
    /// The kind of a business object. Equipment of every kind is a haulUnit; unknownType is
    /// used where only a code is known.
    /// </summary>
    public enum BusinessObjectType
    {
        unknownType,
        haulUnit,
        location,
        person,
        destination
    }
}
