using System;
using System.Drawing;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    //**************************************
    // The definition of one data token attribute: its type, lookup,
    // defaults and entry rules, as kept by a data token reference group.
    //**************************************
    [Serializable]
    public class DataTokenAttributeDefinition
    {
        public enum DataType
        {
            Text,
            Numeric,
            SetOfPoints,
            Colour,
            DateTime,
            ActiveList,
            Image
        }

        // Stored in the reference data as an integer and cast back.
        public enum LookupType
        {
        }

        public string AttributeName { get; set; }
        public string ReferenceGroupName { get; set; }
        public Int64 ReferenceGroupVersion { get; set; }
        public DataType AttributeDataType { get; set; }
        public LookupType AttributeLookupType { get; set; }
        public string AssociatedDataTokenGroupName { get; set; }
        public string AssociatedActiveListName { get; set; }
        public string TextDefaultValue { get; set; }
        public double NumericMinimum { get; set; }
        public double NumericMaximum { get; set; }
        public int NumericDecimalPlaces { get; set; }
        public double NumericDefaultValue { get; set; }
        public double NumericInterval { get; set; }
        public Color DefaultColourValue { get; set; }
        public DateTime DefaultDateTimeValue { get; set; }
        public bool IsDynamicAttribute { get; set; }
        public bool AllowFreeFormEntry { get; set; }
        public bool ValidateFreeFormEntry { get; set; }
    }
}
