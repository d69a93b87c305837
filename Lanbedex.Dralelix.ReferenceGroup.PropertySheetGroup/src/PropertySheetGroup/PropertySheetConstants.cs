/*
 * Maps each table of a property sheet group to the fixed name that the serialiser uses both for
 * the DataTable in a dataset and for the database table in its SQL. Every member gets its own
 * name, all with the same RD_PROPERTYSHEET_ prefix, so no two tables collide in a dataset or in a
 * list keyed by table name.
 */
namespace Lanbedex.Dralelix.ReferenceGroup.PropertySheetGroup
{
    /// <summary>
    /// The tables of a property sheet definition group and their dataset and database names.
    /// </summary>
    internal class PropertySheetConstants
    {
        /// <summary>
        /// Adding a member also needs a case in GetTableName and an entry in the serialiser's table
        /// array before its table is defined, queried or deleted.
        /// </summary>
        internal enum PropertySheetGroupTable
        {
            metadataTable,
            sheetDefinition,
            sheetApplications,
            localisedSheetName,
            detailRows,
            detailLocalisedNames,
            detailQueryParameters,
            boxDefinition
        };

        internal static string GetTableName(PropertySheetGroupTable table)
        {
            // A value outside the enum matches no case and returns this empty initial value.
            string tableName = "";
            switch (table)
            {
                case PropertySheetGroupTable.metadataTable:
                    tableName = "RD_PROPERTYSHEET_Metadata";
                    break;
                case PropertySheetGroupTable.sheetDefinition:
                    tableName = "RD_PROPERTYSHEET_SheetDefinition";
                    break;
                case PropertySheetGroupTable.sheetApplications:
                    tableName = "RD_PROPERTYSHEET_SheetApplication";
                    break;
                case PropertySheetGroupTable.localisedSheetName:
                    tableName = "RD_PROPERTYSHEET_LocalisedSheetName";
                    break;
                case PropertySheetGroupTable.detailRows:
                    tableName = "RD_PROPERTYSHEET_DetailRow";
                    break;
                case PropertySheetGroupTable.detailLocalisedNames:
                    tableName = "RD_PROPERTYSHEET_DetailLocalisedName";
                    break;
                case PropertySheetGroupTable.detailQueryParameters:
                    tableName = "RD_PROPERTYSHEET_DetailQueryParameter";
                    break;
                case PropertySheetGroupTable.boxDefinition:
                    tableName = "RD_PROPERTYSHEET_BoxDefinition";
                    break;
            }
            return tableName;
        }
    }
}
