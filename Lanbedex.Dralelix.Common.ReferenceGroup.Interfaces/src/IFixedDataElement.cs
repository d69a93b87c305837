/*
 * Describes one fixed data element of a menu item: display order, menu name, element name, a type
 * code, and numeric and text values.
 */
namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
public interface IFixedDataElement
{
    
    long DisplaySequence
    {
        get;
        set;
    }
    
    string MenuName
    {
        get;
        set;
    }
    
    string DataElement
    {
        get;
        set;
    }

    int DataElementType
    {
        get;
        set;
    }

    double DataElementNumeric
    {
        get;
        set;
    }

    string DataElementText
    {
        get;
        set;
    }
}


}
