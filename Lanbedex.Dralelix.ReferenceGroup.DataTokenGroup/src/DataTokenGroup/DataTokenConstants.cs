/*
 * Gathers the names the data token group uses for its storage: an enum of its tables, the column
 * names of each table grouped into nested static classes, the attribute data type codes, and flag
 * values. GetTableName maps a table kind and a group name to a physical table name. The nested key
 * classes reuse the FIELDNAME constants, so a column name is defined in one place.
 * GroupTypeDescription holds the same text ReferenceGroupFactory reports as its supported type.
 */
namespace Lanbedex.Dralelix.ReferenceGroup.DataTokenGroup
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal to its assembly; it holds only
    /// constants, enums, nested classes and one static method.
    /// </summary>
    class DataTokenConstants
    {
        #region Members

        /// <summary>
        /// Each value selects one table in GetTableName, and every table of a group shares the
        /// group name as its stem.
        /// </summary>
        public enum DataTokenGroupTable
        {
            metadataTable,
            masterTable,
            localisedDescription,
            activeListsDefinition,
            activeListContents,
            staticAttributeValue,
            attributeDefinition,
            pointSet,
            imageData
        };

        /// <summary>
        /// Column names; the nested key classes below point back to these, so a column present in
        /// several tables has the same name in each.
        /// </summary>
        public const string FIELDNAME_GROUPVERSION = "ReferenceGroupVersion";
        public const string FIELDNAME_TOKENID = "TokenId";
        public const string FIELDNAME_TOKENCODE = "TokenCode";
        public const string FIELDNAME_DEFAULTDESCRIPTION = "DefaultDescription";
        public const string FIELDNAME_DEFAULTABBRV = "DefaultAbbreviation";
        public const string FIELDNAME_LOCALEID = "Locale";
        public const string FIELDNAME_DESCRIPTION = "Description";
        public const string FIELDNAME_ABBRV = "Abbreviation";
        public const string FIELDNAME_ACTIVELISTNAME = "ActiveListName";
        public const string FIELDNAME_ATTRIBUTENAME = "AttributeName";
        public const string FIELDNAME_NUMERICVALUE = "NumericValue";
        public const string FIELDNAME_TEXTVALUE = "TextValue";
        public const string FIELDNAME_DATATYPE = "DataType";
        public const string FIELDNAME_LOOKUPTYPE = "LookupType";
        public const string FIELDNAME_ASSOCIATEDDATATOKENGROUP = "AssociatedDataTokenGroup";
        public const string FIELDNAME_ASSOCIATEDACTIVELIST = "AssociatedActiveList";
        public const string FIELDNAME_NUMERICMINIMUM = "NumericMinimum";
        public const string FIELDNAME_NUMERICMAXIMUM = "NumericMaximum";
        public const string FIELDNAME_NUMERICDECIMALPLACES = "NumericDecimalPlaces";
        public const string FIELDNAME_NUMERICDEFAULTVALUE = "NumericDefaultValue";
        public const string FIELDNAME_NUMERICINTERVAL = "NumericInterval";
        public const string FIELDNAME_TEXTDEFAULTVALUE = "TextDefaultValue";
        public const string FIELDNAME_ISDYNAMICATTRIBUTE = "IsDynamicAttribute";
        public const string FIELDNAME_ALLOWFREEFORMENTRY = "AllowFreeFormEntry";
        public const string FIELDNAME_VALIDATEFREEFORMENTRY = "ValidateFreeFormEntry";
        public const string FIELDNAME_LASTUPDATEDATETIME = "LastUpdateDateTime";
        public const string FIELDNAME_CREATEDATETIME = "CreateDateTime";
        public const string FIELDNAME_LASTUPDATEUSER = "LasUpdateUser";
        public const string FIELDNAME_LASTUPDATEMACHINE = "LastUpdateMachine";
        public const string FIELDNAME_SEQUENCENUMBER = "Sequence";

        /// <summary>
        /// Coordinate columns listed in DataTokenPointSetTableKey.
        /// </summary>
        public const string FIELDNAME_XCOORDINATE = "XCoord";
        public const string FIELDNAME_YCOORDINATE = "YCoord";
        public const string FIELDNAME_ZCOORDINATE = "ZCoord";

        /// <summary>
        /// The image table name constant and the image data column constant are the same string.
        /// </summary>
        public const string FIELDNAME_IMAGE_TABLENAME = "ImageData";
        public const string FIELDNAME_IMAGE_IMAGEDATA = "ImageData";
        public const string FIELDNAME_IMAGE_IMAGE_HEIGHT = "ImageHeight";
        public const string FIELDNAME_IMAGE_IMAGE_WIDTH = "ImageWidth";
        public const string FIELDNAME_IMAGE_PIXELFORMAT = "PixelFormat";

        public const string PRIMARY_KEY_PREFIX = "PK_";

        /// <summary>
        /// Matches the literal that ReferenceGroupFactory.GetSupportedReferenceGroupType returns,
        /// which uses its own copy rather than this constant.
        /// </summary>
        public const string GroupTypeDescription = "DataTokenGroup";

        /// <summary>
        /// Flag values stored in the Int16 flag columns.
        /// </summary>
        public const int booleanTrue = 1;
        public const int booleanFalse = 0;

        /// <summary>
        /// Codes stored in the DataType column; they equal DataTokenAttributeDataType, which
        /// DataToken compares them with.
        /// </summary>
        public enum DataType
        {
            text = Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypeText,
            numeric = Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypeNumeric,
            activeList = Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypeRelatedActiveList,
            colour = Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypeColour,
            dateTime = Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypeDate,
            setOfPoints = Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypePoint,
            image = Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypeImage
        }

        #region Column names of each table
        /// <summary>
        /// Every key class below lists referenceGroupVersion, so each table has a group version
        /// column.
        /// </summary>
        public static class DataTokenMetadataKey
        {
            public const string referenceGroupVersion = FIELDNAME_GROUPVERSION;
            public const string lastUpdateDateTime = FIELDNAME_LASTUPDATEDATETIME;
        }

        /// <summary>
        /// Columns matching the code, id, version and default texts passed to the DataToken
        /// constructor.
        /// </summary>
        public static class DataTokenMasterTableKey
        {
            public const string referenceGroupVersion = FIELDNAME_GROUPVERSION;
            public const string tokenId = FIELDNAME_TOKENID;
            public const string tokenCode = FIELDNAME_TOKENCODE;
            public const string defaultDescription = FIELDNAME_DEFAULTDESCRIPTION;
            public const string defaultAbbreviation = FIELDNAME_DEFAULTABBRV;
        }

        /// <summary>
        /// Rows name a token id and a locale and carry both the description and the abbreviation
        /// columns.
        /// </summary>
        public static class DataTokenDescriptionKey
        {
            public const string referenceGroupVersion = FIELDNAME_GROUPVERSION;
            public const string tokenId = FIELDNAME_TOKENID;
            public const string locale = FIELDNAME_LOCALEID;
            public const string description = FIELDNAME_DESCRIPTION;
            public const string abbreviation = FIELDNAME_ABBRV;
        }

        /// <summary>
        /// The active list definition table lists only the version and list name; the contents
        /// table below adds a token id to a list name.
        /// </summary>
        public static class DataTokenActiveListKey
        {
            public const string referenceGroupVersion = FIELDNAME_GROUPVERSION;
            public const string activeListName = FIELDNAME_ACTIVELISTNAME;
        }

        public static class DataTokenActiveListContentKey
        {
            public const string referenceGroupVersion = FIELDNAME_GROUPVERSION;
            public const string activeListName = FIELDNAME_ACTIVELISTNAME;
            public const string tokenId = FIELDNAME_TOKENID;
        }

        /// <summary>
        /// Per-attribute settings: the DataType code, lookup type, associated group and list,
        /// numeric limits, decimal places, defaults and interval, the text default, and the dynamic
        /// and free-form entry columns.
        /// </summary>
        public static class DataTokenAttributeDefKey
        {
            public const string referenceGroupVersion = FIELDNAME_GROUPVERSION;
            public const string attributeName = FIELDNAME_ATTRIBUTENAME;
            public const string dataType = FIELDNAME_DATATYPE;
            public const string lookupType = FIELDNAME_LOOKUPTYPE;
            public const string associatedDataTokenGroup = FIELDNAME_ASSOCIATEDDATATOKENGROUP;
            public const string associatedActiveList = FIELDNAME_ASSOCIATEDACTIVELIST;
            public const string numericMinimum = FIELDNAME_NUMERICMINIMUM;
            public const string numericMaximum = FIELDNAME_NUMERICMAXIMUM;
            public const string numericDecimalPlaces = FIELDNAME_NUMERICDECIMALPLACES;
            public const string numericDefaultValue = FIELDNAME_NUMERICDEFAULTVALUE;
            public const string numericInterval = FIELDNAME_NUMERICINTERVAL;
            public const string textDefaultValue = FIELDNAME_TEXTDEFAULTVALUE;
            public const string isDynamicAttribute = FIELDNAME_ISDYNAMICATTRIBUTE;
            public const string allowFreeFormEntry = FIELDNAME_ALLOWFREEFORMENTRY;
            public const string validateFreeFormEntry = FIELDNAME_VALIDATEFREEFORMENTRY;
        }

        /// <summary>
        /// Names only the identifying columns; DataTokenAttributeValueKey repeats them and adds the
        /// numeric, text and image value columns.
        /// </summary>
        public static class DataTokenAttributeKey
        {
            public const string referenceGroupVersion = FIELDNAME_GROUPVERSION;
            public const string tokenId = FIELDNAME_TOKENID;
            public const string attributeName = FIELDNAME_ATTRIBUTENAME;
        }

        public static class DataTokenAttributeValueKey
        {
            public const string referenceGroupVersion = FIELDNAME_GROUPVERSION;
            public const string tokenId = FIELDNAME_TOKENID;
            public const string attributeName = FIELDNAME_ATTRIBUTENAME;
            public const string numericValue = FIELDNAME_NUMERICVALUE;
            public const string textValue = FIELDNAME_TEXTVALUE;
            public const string imageData = FIELDNAME_IMAGE_IMAGEDATA;
            public const string imageHeight = FIELDNAME_IMAGE_IMAGE_HEIGHT;
            public const string imageWidth = FIELDNAME_IMAGE_IMAGE_WIDTH;
            public const string pixelFormat = FIELDNAME_IMAGE_PIXELFORMAT;
        }

        /// <summary>
        /// Extends the attribute key with a sequence number and X, Y and Z coordinate columns.
        /// </summary>
        public static class DataTokenPointSetTableKey
        {
            public const string referenceGroupVersion = FIELDNAME_GROUPVERSION;
            public const string tokenId = FIELDNAME_TOKENID;
            public const string attributeName = FIELDNAME_ATTRIBUTENAME;
            public const string seqNumber = FIELDNAME_SEQUENCENUMBER;
            public const string pointXCoord = FIELDNAME_XCOORDINATE;
            public const string pointYCoord = FIELDNAME_YCOORDINATE;
            public const string pointZCoord = FIELDNAME_ZCOORDINATE;
        }
        #endregion

        #region GetTableName
        /// <summary>
        /// Builds the physical table name as RD_DATATOKEN_ followed by the group name and a suffix
        /// for the table kind; the master table has no suffix. For group name Colours,
        /// metadataTable gives RD_DATATOKEN_Colours_Metadata and masterTable gives
        /// RD_DATATOKEN_Colours. A value outside the enum leaves the name empty, giving just
        /// RD_DATATOKEN_.
        /// </summary>
        public static string GetTableName(DataTokenGroupTable tableType, string refGroupName)
        {
            string tableName = "";
            DataTokenGroupTable targetTable = tableType;
            switch (targetTable)
            {
                case DataTokenGroupTable.metadataTable:

                    tableName = refGroupName + "_Metadata";
                
                    break;

                case DataTokenGroupTable.attributeDefinition:

                    tableName = refGroupName + "_AttributeDefinition";

                    break;

                case DataTokenGroupTable.staticAttributeValue:

                    tableName = refGroupName + "_StaticAttributeValue";

                    break;

                case DataTokenGroupTable.masterTable:

                    tableName = refGroupName;
                
                    break;

                case DataTokenGroupTable.localisedDescription:

                    tableName = refGroupName + "_LocalisedDescription";
                
                    break;

                case DataTokenGroupTable.activeListsDefinition:

                    tableName = refGroupName + "_ActiveList";
                
                    break;

                case DataTokenGroupTable.activeListContents:

                    // The suffix for active list contents is _ActiveListCode, which differs from
                    // the enum member's name.
                    tableName = refGroupName + "_ActiveListCode";
                
                    break;

                case DataTokenGroupTable.pointSet:

                    tableName = refGroupName + "_PointSet";

                    break;

                case DataTokenGroupTable.imageData:

                    tableName = refGroupName + "_ImageData";

                    break;
            }

            // The prefix is applied after the switch, so every branch, the master table included,
            // receives it.
            tableName = "RD_DATATOKEN_" + tableName;

            return tableName;
        }
        #endregion

        #endregion
    }
}
