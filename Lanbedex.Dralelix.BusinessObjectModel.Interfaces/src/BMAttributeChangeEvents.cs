using System;

using System.Collections.Generic;


using Lanbedex.Dralelix.Common;



namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces

{
    /// <summary>

    /// Represents a unique attribute definition.  

    /// The unique attribute will be i.e. FuelInLitres of DataTypeDouble

    /// or SourceLocation of DataTypeString 

    /// (where attribute types taken from a int from Lanbedex.Dralelix.Common.BusinessObjectAttributeValue)

    /// </summary>

    public class AttributeDefinition : IComparable

    {

        /// <summary>

        /// COnstructor

        /// </summary>

        /// <param name="name">The name associated with the attribute - typically provided from a resource string</param>

        /// <param name="dataType">

        /// the type of attribute - mapped to int value from Lanbedex.Dralelix.Common.BusinessObjectAttributeValue

        /// </param>

        public AttributeDefinition(string name, int dataType)

        {

            // A null name is allowed here but makes Equals, GetHashCode and CompareTo throw.
            m_name = name;

            m_type = dataType;

        }



        /// <summary>

        /// The name associated with the attribute. Typically will be provided by a resource string

        /// </summary>

        public string Name

        {

            get

            {

                return m_name;

            }

        }



        /// <summary>

        /// The data type associated with this attribute.  This will be based upon 

        /// the enumeration values contained in Lanbedex.Dralelix.Common.BusinessObjectAttributeValue

        /// </summary>

        public int DataType

        {

            get

            {

                return m_type;

            }

        }



        /// <summary>

        /// Override string method.  Returns the attribute name.

        /// </summary>

        /// <returns>String representation of the object</returns>

        public override string ToString()

        {

            return m_name;

        }



        #region IComparable Members



        /// <summary>

        /// IComparable implementation

        /// </summary>

        /// <param name="obj">Reference to Attribute Definition object</param>

        /// <returns>>-1 if less, 0 if equal >1 if greater than</returns>

        public int CompareTo(object obj)

        {

            // Any object that is not an AttributeDefinition, null included, sorts before this one.
            AttributeDefinition def = obj as AttributeDefinition;



            if (def == null)

            {

                return -1;

            }

            // Ordering is by name first and data type second, while Equals and GetHashCode use the
            // name alone. So "Fuel"/1 and "Fuel"/2 are equal as dictionary keys but still order
            // apart.
            if (m_name == def.m_name)

            {

                return m_type.CompareTo(def.m_type);

            }

            return m_name.CompareTo(def.m_name);

        }



        #endregion



        #region Overriden equals and GetHashCode

        /// <summary>

        /// Checks equality by attribute name

        /// </summary>

        /// <param name="obj">Object reference to test for equality</param>

        /// <returns>true if the 2 objects have the same attribute name</returns>

        public override bool Equals(object obj)

        {

            //If the attribute names are equal, then return true

            if (obj is AttributeDefinition)

            {

                // Because equality ignores the data type, the same name with another type matches
                // an existing dictionary entry rather than making a new one.
                return m_name.Equals((obj as AttributeDefinition).m_name);

            }

            else

            {

                return base.Equals(obj);

            }

        }



        /// <summary>

        /// Provides the hash of the object - required because we've overriden equals

        /// </summary>

        /// <returns>Hash of the object relative to this Class's instantiation</returns>

        public override int GetHashCode()

        {

            // The hash uses only the name, to stay consistent with Equals.
            return m_name.GetHashCode();

        }

        #endregion



        private string m_name;

        private int m_type;



    }



    /// <summary>

    /// Class that holds a collection of attribute definitions to attribute value change events.

    /// </summary>

    public class AttributeChangeEvents

    {

        /// <summary>

        /// Constructor

        /// </summary>

        public AttributeChangeEvents()

        {

            // The outer key uses the reader's own Equals and GetHashCode to identify a business
            // object.
            m_attributeEventsPerBusinessObject = new Dictionary<IBusinessObjectReader, ChangeEventsPerAttribute>();

        }



        /// <summary>

        /// Add's a change event for the given business object/attribute value

        /// </summary>

        /// <param name="bo">The business objct</param>

        /// <param name="attributeName">The attribute name</param>

        /// <param name="attributeDataType">The attribute type</param>

        /// <param name="changeEvent">The change event</param>

        public void AddAttributeChangeEvent(IBusinessObjectReader bo, string attributeName, int attributeDataType, AttributeValueEvent changeEvent)

        {

            try

            {

                //Add the business object if it doesn't exist

                if (!m_attributeEventsPerBusinessObject.ContainsKey(bo))

                {

                    // The per-object table and the per-attribute list are created lazily on first
                    // use, so the first event for a new object and attribute creates both levels.
                    m_attributeEventsPerBusinessObject.Add(bo, new ChangeEventsPerAttribute());

                }



                // Lookup matches by name only, so an event with a different data type still joins
                // the list of the first definition stored under that name.
                AttributeDefinition newDef = new AttributeDefinition(attributeName, attributeDataType);



                //Add the attribute def if it doesn't exist

                if (!m_attributeEventsPerBusinessObject[bo].ContainsKey(newDef))

                {

                    m_attributeEventsPerBusinessObject[bo].Add(newDef, new ChangeEvents());

                }



                // Events are appended in call order, and duplicates are kept.
                m_attributeEventsPerBusinessObject[bo][newDef].Add(changeEvent);

            }

            catch (Exception ex)

            {

                MMTrace.TraceError("Eror adding attribute event: " + ex.ToString());

                throw;

            }

        }



        /// <summary>

        /// Gets the business objects that attribute events are being kept for

        /// </summary>

        /// <param name="bos">The business objects</param>

        public void GetBusinessObjects(out List<IBusinessObjectReader> bos)

        {

            // This returns a copy of the keys, so the caller can change the list without touching
            // this collection.
            bos = new List<IBusinessObjectReader>(m_attributeEventsPerBusinessObject.Keys);

        }



        /// <summary>

        /// Gets the attribute definitions for a business object

        /// </summary>

        /// <param name="bo">The business object</param>

        /// <param name="attributeNameAndType">The collection of attribute names and attribute types</param>

        public void GetAttributeDefinitions(IBusinessObjectReader bo, out Dictionary<string, int> attributeNameAndType)

        {

            attributeNameAndType = new Dictionary<string, int>();



            //Only if the business object exists

            if (m_attributeEventsPerBusinessObject.ContainsKey(bo))

            {

                foreach (AttributeDefinition attrDef in m_attributeEventsPerBusinessObject[bo].Keys)

                {

                    // Names are unique among the keys, so this guard never skips an entry.
                    if (!attributeNameAndType.ContainsKey(attrDef.Name))

                    {

                        attributeNameAndType.Add(attrDef.Name, attrDef.DataType);

                    }

                }

            }

        }



        /// <summary>

        /// Gets all the attribute change events associated with the given 
        /// business object attribute definition

        /// </summary>
        /// <param name="bo">The business object</param>

        /// <param name="attributeName">The attribute name</param>

        /// <param name="dataType">The attribute type</param>

        /// <param name="attributeEvents">The collection of change events</param>

        public void GetAttributeChangeEvents(IBusinessObjectReader bo, string attributeName, int dataType, out List<AttributeValueEvent> attributeEvents)

        {

            // An unknown object or attribute yields an empty list, never null.
            attributeEvents = new List<AttributeValueEvent>();



            if (m_attributeEventsPerBusinessObject.ContainsKey(bo))

            {

                AttributeDefinition newDef = new AttributeDefinition(attributeName, dataType);



                if (m_attributeEventsPerBusinessObject[bo].ContainsKey(newDef))

                {

                    // The events are copied into a new list, so the caller cannot alter the stored
                    // events.
                    attributeEvents.AddRange(m_attributeEventsPerBusinessObject[bo][newDef]);

                }

            }

        }



        private class ChangeEvents : List<AttributeValueEvent>

        {

        };



        private class ChangeEventsPerAttribute : Dictionary<AttributeDefinition, ChangeEvents>

        {

        };



        private Dictionary<IBusinessObjectReader, ChangeEventsPerAttribute> m_attributeEventsPerBusinessObject;



    }

}
