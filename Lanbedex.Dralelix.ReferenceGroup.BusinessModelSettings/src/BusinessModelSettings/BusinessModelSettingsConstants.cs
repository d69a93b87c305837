/*
 * Holds the names the serialiser shares: the five settings tables, the columns they use, and the
 * integer codes stored in AttributeDataType. The serialiser builds its DataTables, primary keys
 * and relations from these strings, and also the table names in its SELECT and DELETE statements.
 * Column names inside those statements and in the default INSERTs are written out directly, so
 * they do not follow a change made here.
 */
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.ReferenceGroup.BusinessModelSettings
{
    internal class BusinessModelSettingsConstants
    {
        #region Prefixes
        
        /// <summary>
        /// Put in front of a table name to name its primary key constraint, so the metadata table's
        /// key is PK_RD_BMSETTINGS_METADATA.
        /// </summary>
        public const string PRIMARY_KEY_PREFIX = "PK_";

        #endregion

        #region Constants for Database tables

        public class TableNames
        {
            public const string METADATA = "RD_BMSETTINGS_METADATA";
            public const string ATTRIBUTEVALUE = "RD_BMSETTINGS_ATTRIBUTEVALUE";
            public const string ATTRIBUTEVALUELIST = "RD_BMSETTINGS_ATTRIBUTEVALUE_LIST";
            public const string EQUIPMENTATTRIBUTEVALUE = "RD_BMSETTINGS_EQUIPMENTATTRIBUTEVALUE";
            public const string EQUIPMENTATTRIBUTEVALUELIST = "RD_BMSETTINGS_EQUIPMENTATTRIBUTEVALUE_LIST";
        }

        public class FieldNames
        {
            public const string FIELDNAME_REFERENCEGROUPVERSION = "ReferenceGroupVersion";
            public const string FIELDNAME_MODULENAME = "ModuleName";
            public const string FIELDNAME_ATTRIBUTENAME = "AttributeName";
            public const string FIELDNAME_EQUIPMENTCODE = "EquipmentCode";
            public const string FIELDNAME_LASTUPDATEDATETIME = "LastUpdateDateTime";
            public const string FIELDNAME_LASTUPDATEUSER = "LastUpdateUser";
            public const string FIELDNAME_LASTUPDATEMACHINE = "LastUpdateMachine";
            public const string FIELDNAME_CREATEDATETIME = "CreateDateTime";
            public const string FIELDNAME_ATTRIBUTEDATATYPE = "AttributeDataType";
            public const string FIELDNAME_ATTRIBUTEVALUETEXT = "AttributeValueText";
            public const string FIELDNAME_ATTRIBUTEVALUENUMERIC = "AttributeValueNumeric";
            public const string FIELDNAME_ATTRIBUTEVALUEBOOLEAN = "AttributeValueBoolean";
            public const string FIELDNAME_ATTRIBUTEVALUEDATETIME = "AttributeValueDateTime"; 
            /// <summary>
            /// Seq orders the entries of a list attribute and is the last primary key column of
            /// both _LIST tables.
            /// </summary>
            public const string FIELDNAME_ARRAYSEQ = "Seq";

        }


        #endregion

        // AttributeDataTypes
        public class DataType
        {
            /// <summary>
            /// Stored in AttributeDataType to say which value column of a row is filled.
            /// DATATYPE_LIST marks an attribute whose entries are rows in the matching _LIST table,
            /// as DigStatusCodes is in the default data.
            /// </summary>
            public const int DATATYPE_TEXT = 0;
            public const int DATATYPE_NUMERIC = 1;
            public const int DATATYPE_BOOLEAN = 2;
            public const int DATATYPE_DATETIME = 3;
            public const int DATATYPE_LIST = 4;
        }

    }
}
