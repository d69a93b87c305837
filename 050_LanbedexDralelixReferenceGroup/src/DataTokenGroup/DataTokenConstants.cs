namespace Lanbedex.Dralelix.ReferenceGroup.DataTokenGroup
{
    /// <summary>
    /// Table types and column names for persisting a data token group, with a helper that builds
    /// the table names.
    /// </summary>
    class DataTokenConstants
    {
        #region Members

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
        /// <summary>
        /// The stored column name is spelled "LasUpdateUser" and must match the existing schema, so
        /// do not correct it here alone.
        /// </summary>
        public const string FIELDNAME_LASTUPDATEUSER = "LasUpdateUser";
        public const string FIELDNAME_LASTUPDATEMACHINE = "LastUpdateMachine";
        public const string FIELDNAME_SEQUENCENUMBER = "Sequence";

        public const string FIELDNAME_XCOORDINATE = "XCoord";
        public const string FIELDNAME_YCOORDINATE = "YCoord";
        public const string FIELDNAME_ZCOORDINATE = "ZCoord";

        /// <summary>
        /// The table-name constant and the image data column share the same string value.
        /// </summary>
        public const string FIELDNAME_IMAGE_TABLENAME = "ImageData";
        public const string FIELDNAME_IMAGE_IMAGEDATA = "ImageData";
        public const string FIELDNAME_IMAGE_IMAGE_HEIGHT = "ImageHeight";
        public const string FIELDNAME_IMAGE_IMAGE_WIDTH = "ImageWidth";
        public const string FIELDNAME_IMAGE_PIXELFORMAT = "PixelFormat";

        public const string PRIMARY_KEY_PREFIX = "PK_";

        #region GetTableName
        /// <summary>
        /// Every name is "RD_DATATOKEN_" + group name + suffix. For example, group "Rock" with
        /// activeListContents gives "RD_DATATOKEN_Rock_ActiveListCode", and masterTable gives
        /// "RD_DATATOKEN_Rock".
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

                    tableName = refGroupName + "_ActiveListCode";
                
                    break;

                case DataTokenGroupTable.pointSet:

                    tableName = refGroupName + "_PointSet";

                    break;

                case DataTokenGroupTable.imageData:

                    tableName = refGroupName + "_ImageData";

                    break;
            }

            // A value outside the enum falls through the switch, so this returns just the prefix
            // "RD_DATATOKEN_".
            tableName = "RD_DATATOKEN_" + tableName;

            return tableName;
        }
        #endregion

        #endregion
    }
}
