namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    //**************************************
    // The kind of value a data token holds for an attribute
    // (IDataTokenReferenceGroup.GetAttributeDataType returns it as an int).
    //**************************************
    public enum DataTokenAttributeDataType
    {
        TypeText,
        TypeNumeric,
        TypeColour,
        TypeDate,
        TypeImage,
        TypePoint,
        TypeRelatedActiveList
    }
}
