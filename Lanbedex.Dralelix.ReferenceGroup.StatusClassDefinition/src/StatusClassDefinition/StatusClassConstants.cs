/*
 * Holds the table and column names shared by the serialiser and the reference group, so the
 * DataSet schema and the generated SQL use the same identifiers. Each table is picked by an enum
 * value, and GetTableName turns that value into its name.
 */
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.ReferenceGroup.StatusClassDefinition
{
    internal class StatusClassConstants
    {
        internal enum StatusClassTables
        {
            metadataTable,
            statusClassDefinitionTable
        };

        /// <summary>
        /// Returns an empty string for any value outside the two enum members, so callers get an
        /// empty name rather than an exception.
        /// </summary>
        internal static string GetTableName(StatusClassTables table)
        {
            string tableName = "";
            switch (table)
            {
                case StatusClassTables.metadataTable:
                    tableName = "RD_STATUSCLASSDEFINITION_Metadata";
                    break;
                case StatusClassTables.statusClassDefinitionTable:
                    tableName = "RD_STATUSCLASSDEFINITION_StatusClassDefinition";
                    break;
                default:
                    break;
            }
            return tableName;
        }

        public const string FIELDNAME_GROUPVERSION = "ReferenceGroupVersion";

        public const string MAIN_FIELDNAME_STATUSCLASSNAME = "StatusClassName";
        public const string MAIN_FIELDNAME_ISEXCLUSIVE = "IsExclusive";
        public const string MAIN_FIELDNAME_DATATOKENGROUPNAME = "DataTokenGroupName";


        public const string METADATA_FIELDNAME_LASTUPDATEDATETIME = "LastUpdateDateTime";
        public const string METADATA_FIELDNAME_CREATEDATETIME = "CreateDateTime";
        public const string METADATA_FIELDNAME_LASTUPDATEUSER = "LasUpdateUser";
        public const string METADATA_FIELDNAME_LASTUPDATEMACHINE = "LastUpdateMachine";

        /// <summary>
        /// Prefixed to the table name to name each primary key constraint, for example
        /// PK_RD_STATUSCLASSDEFINITION_Metadata.
        /// </summary>
        public const string PRIMARY_KEY_PREFIX = "PK_";
    }
}
