using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

namespace Lanbedex.Dralelix.ReferenceGroup.MainMenuGroup
{
    /// <summary>
    /// A fixed value supplied to a menu item's event, identified by menu name, display sequence and
    /// element name, holding either a numeric or a text value.
    /// </summary>
    public class FixedDataElement : IFixedDataElement
    {
       private long m_displaySequence;
       private string m_menuName;
       private string m_dataElement;
       /// <summary>
       /// Holds the data type id, which decides whether the numeric or the text value applies; both
       /// are kept independently.
       /// </summary>
       private int m_dataElementType;
       private double m_dataElementValueNumeric;
       private string m_dataElementValueText;

       /// <summary>
       /// Gets and sets the menu display sequence
       /// </summary>
       public long DisplaySequence
       {
           get
           {
               return m_displaySequence;
           }
           set
           {
               m_displaySequence = value;
           }
       }

       /// <summary>
       /// Gets and sets the main menu name
       /// </summary>
       public string MenuName
       {
           get
           {
               return m_menuName;
           }
           set
           {
               m_menuName = value;
           }
       }

       /// <summary>
       /// Gets and sets the Fixed Data Element name
       /// </summary>
       public string DataElement
       {
           get
           {
               return m_dataElement;
           }
           set
           {
               m_dataElement = value;
           }
       }


       /// <summary>
       /// Gets the data type for the Data Element
       /// </summary>
       /// <returns>int The DataList id number for the correct datatyp</returns>
      public int DataElementType
       {
           set
           {
               m_dataElementType = value;
           }
           get
           {
               return m_dataElementType;
           }
       }


       /// <summary>
       /// Gets the numeric return
       /// </summary>
       public double DataElementNumeric
       {
           set
           {
               m_dataElementValueNumeric = value;
           }
           get
           {
               return m_dataElementValueNumeric;
           }
       }


       /// <summary>
       /// Gets the string return
       /// </summary>
       public string DataElementText
       {
           set
           {
               m_dataElementValueText = value;
           }
           get
           {
               return m_dataElementValueText ;
           }
       }
    }
}
