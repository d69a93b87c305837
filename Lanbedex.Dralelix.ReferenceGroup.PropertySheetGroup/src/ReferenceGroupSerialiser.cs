/*
 * Converts a property sheet group between its object form and a dataset of eight tables, and
 * produces the SQL text that loads or deletes one version of the group. The object-to-dataset work
 * is done by the group's RetrieveObjectDataSet and SubmitObjectDataSet; this class only fills in
 * missing versions afterwards. GetTableDefinition lays out the columns and keys of the eight
 * tables, and the query and delete builders both walk the shared m_tables array through
 * GetTableName, filtering each table on ReferenceGroupVersion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Lanbedex.Dralelix.ReferenceGroup.PropertySheetGroup;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common;


namespace Lanbedex.Dralelix.ReferenceGroup
{
    /// <summary>
    /// Serialiser that moves a property sheet definition group to and from datasets and builds the
    /// SQL that loads and deletes it.
    /// </summary>
    public class ReferenceGroupSerialiser : IReferenceGroupSerialiser
    {
        /// <summary>
        /// Every table of the group, listed once so that the select and delete builders cover the
        /// same set; a table left out here is neither loaded nor deleted.
        /// </summary>
        private static readonly PropertySheetConstants.PropertySheetGroupTable[] m_tables = new PropertySheetConstants.PropertySheetGroupTable[]
        {
            PropertySheetConstants.PropertySheetGroupTable.metadataTable,
            PropertySheetConstants.PropertySheetGroupTable.sheetDefinition,
            PropertySheetConstants.PropertySheetGroupTable.sheetApplications,
            PropertySheetConstants.PropertySheetGroupTable.localisedSheetName,
            PropertySheetConstants.PropertySheetGroupTable.detailRows,
            PropertySheetConstants.PropertySheetGroupTable.detailLocalisedNames,
            PropertySheetConstants.PropertySheetGroupTable.detailQueryParameters,
            PropertySheetConstants.PropertySheetGroupTable.boxDefinition
        };

        /// <summary>
        /// The group writes sheet names and applications without the version, so the version of
        /// the group is filled in here before the rows are stored.
        /// </summary>
        public void SerialiseReferenceGroupToDataset(IReferenceGroup refGroup, ref DataSet ds)
        {
            // The cast throws InvalidCastException for any other group type, so only property
            // sheet groups can be passed in.
            PropertySheetReferenceGroup propertySheetGroup = (PropertySheetReferenceGroup)refGroup;
            propertySheetGroup.RetrieveObjectDataSet(ref ds);
            foreach (DataTable table in ds.Tables)
            {
                // Only tables with a version column are touched; each row whose version is DBNull
                // gets the group's version, and rows that already carry one keep it.
                if (table.Columns.Contains("ReferenceGroupVersion"))
                {
                    foreach (DataRow row in table.Rows)
                    {
                        // The deleted-row test comes first because reading a column of a deleted
                        // row throws DeletedRowInaccessibleException, and the && stops before that
                        // read.
                        if (row.RowState != DataRowState.Deleted && row["ReferenceGroupVersion"] == DBNull.Value)
                        {
                            // For a group at version 5, a sheet application row written with no
                            // version ends up with 5 here.
                            row["ReferenceGroupVersion"] = refGroup.ReferenceGroupVersion;
                        }
                    }
                }
            }
        }

        public string GetSupportedReferenceGroupType()
        {
            return "PropertySheetDefinitionGroup";
        }

        public void GetQueryStatements(string refGroupName, long refGroupVersion, ref TableNameSQLStatementPair queryStatements)
        {
            // Clearing first means the pair holds only this call's eight statements, whatever the
            // caller had put in it.
            queryStatements.Clear();
            foreach (PropertySheetConstants.PropertySheetGroupTable table in m_tables)
            {
                string tableName = PropertySheetConstants.GetTableName(table);
                // The version is appended as a number, for example version 7 gives " SELECT * FROM
                // [RD_PROPERTYSHEET_Metadata] WHERE ReferenceGroupVersion = 7", with the table
                // name in brackets.
                queryStatements.Add(tableName, " SELECT * FROM [" + tableName + "] WHERE ReferenceGroupVersion = " + refGroupVersion);
            }
        }

        /// <summary>
        /// Builds the eight selects through the other overload and joins them into one script, each
        /// statement on its own line between Begin Transaction and Commit.
        /// </summary>
        public void GetQueryStatements(string refGroupName, long refGroupVersion, ref string querySQL)
        {
            TableNameSQLStatementPair queryStatements = new TableNameSQLStatementPair();
            this.GetQueryStatements(refGroupName, refGroupVersion, ref queryStatements);

            querySQL = "Begin Transaction\n";
            foreach (string SQLStatement in queryStatements.Values)
            {
                querySQL += SQLStatement + "\n";
            }
            querySQL += "Commit;\n";
        }

        public void SerialiseDatasetToReferenceGroup(DataSet ds, ref IReferenceGroup refGroup)
        {
            try
            {
                // SubmitObjectDataSet rebuilds the group from the tables; the same object is then
                // assigned back to refGroup, so the caller's reference still points at it.
                PropertySheetReferenceGroup propertySheetGroup = (PropertySheetReferenceGroup)refGroup;
                propertySheetGroup.SubmitObjectDataSet(ds);
                refGroup = propertySheetGroup;
            }
            catch (Exception theExc)
            {
                // The message is traced and the exception rethrown with its original stack,
                // including the InvalidCastException of a wrong group type.
                MMTrace.TraceError("Error serialising property sheet definition data into reference group: " + theExc.Message);
                throw;
            }
        }

        public void GetTableDefinition(string refGroupName, ref DataSet ds)
        {
            // Existing tables are dropped first; otherwise adding a table with a name already in
            // the dataset would throw DuplicateNameException.
            ds.Tables.Clear();

            // The metadata table is keyed by ReferenceGroupVersion alone, so it holds one row per
            // version.
            DataTable dt = NewTable(ds, PropertySheetConstants.PropertySheetGroupTable.metadataTable);
            DataColumn[] keyColumns = new DataColumn[1];
            // Overloads that take the key array and an index put the column in that slot; the
            // filled array becomes the primary key at the Constraints.Add call.
            DatasetCreatorHelper.AddColumn(dt, "ReferenceGroupVersion", "System.Int64", keyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, "LastUpdateDateTime", "System.DateTime", false);
            DatasetCreatorHelper.AddColumn(dt, "LasUpdateUser", "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(dt, "LastUpdateMachine", "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(dt, "CreateDateTime", "System.DateTime", true);
            // Constraints.Add with true creates a unique constraint and makes it the table's
            // primary key, so adding a second row with the same key throws ConstraintException.
            dt.Constraints.Add("PK_" + dt.TableName, keyColumns, true);

            dt = NewTable(ds, PropertySheetConstants.PropertySheetGroupTable.sheetDefinition);
            keyColumns = new DataColumn[2];
            DatasetCreatorHelper.AddColumn(dt, "ReferenceGroupVersion", "System.Int64", keyColumns, 0);
            // Keyed by version and sheet name, so a sheet name appears once per version.
            DatasetCreatorHelper.AddColumn(dt, "SheetName", "System.String", DatabaseFieldLengths.CodeFieldLength, keyColumns, 1);
            dt.Constraints.Add("PK_" + dt.TableName, keyColumns, true);

            // Sheet names and applications are written by the group without a version, so these two
            // tables have no key and take the version when the group is serialised.
            dt = NewTable(ds, PropertySheetConstants.PropertySheetGroupTable.sheetApplications);
            DatasetCreatorHelper.AddColumn(dt, "ReferenceGroupVersion", "System.Int64", true);
            DatasetCreatorHelper.AddColumn(dt, "SheetName", "System.String", DatabaseFieldLengths.CodeFieldLength, false);
            DatasetCreatorHelper.AddColumn(dt, "Application", "System.String", DatabaseFieldLengths.CodeFieldLength, false);

            dt = NewTable(ds, PropertySheetConstants.PropertySheetGroupTable.localisedSheetName);
            DatasetCreatorHelper.AddColumn(dt, "ReferenceGroupVersion", "System.Int64", true);
            DatasetCreatorHelper.AddColumn(dt, "SheetName", "System.String", DatabaseFieldLengths.CodeFieldLength, false);
            DatasetCreatorHelper.AddColumn(dt, "Locale", "System.String", DatabaseFieldLengths.LocaleFieldLength, false);
            DatasetCreatorHelper.AddColumn(dt, "LocalisedName", "System.String", DatabaseFieldLengths.DescriptionFieldLength, false);

            dt = NewTable(ds, PropertySheetConstants.PropertySheetGroupTable.detailRows);
            // Detail rows are keyed by version, sheet and detail name, so a detail name is unique
            // within a sheet but may repeat across sheets.
            keyColumns = new DataColumn[3];
            DatasetCreatorHelper.AddColumn(dt, "ReferenceGroupVersion", "System.Int64", keyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, "SheetName", "System.String", DatabaseFieldLengths.CodeFieldLength, keyColumns, 1);
            DatasetCreatorHelper.AddColumn(dt, "DetailName", "System.String", DatabaseFieldLengths.CodeFieldLength, keyColumns, 2);
            DatasetCreatorHelper.AddColumn(dt, "DefaultDisplayName", "System.String", DatabaseFieldLengths.DescriptionFieldLength, true);
            DatasetCreatorHelper.AddColumn(dt, "DisplaySequence", "System.Int32", false);
            DatasetCreatorHelper.AddColumn(dt, "BusinessQueryObjectType", "System.String", DatabaseFieldLengths.DescriptionFieldLength, true);
            DatasetCreatorHelper.AddColumn(dt, "BusinessModelDataElement", "System.String", DatabaseFieldLengths.DescriptionFieldLength, true);
            DatasetCreatorHelper.AddColumn(dt, "NumericFormat", "System.String", DatabaseFieldLengths.CodeFieldLength, true);
            DatasetCreatorHelper.AddColumn(dt, "QuerySource", "System.Int32", false);
            DatasetCreatorHelper.AddColumn(dt, "ObjectToQuery", "System.Int32", true);
            // Adds six layout columns for each of the two parts, twelve in all, named by prefix,
            // for example RowLabelFontSize and RowValueHeight.
            foreach (string part in new string[] { "RowLabel", "RowValue" })
            {
                DatasetCreatorHelper.AddColumn(dt, part + "FontName", "System.String", DatabaseFieldLengths.CodeFieldLength, true);
                DatasetCreatorHelper.AddColumn(dt, part + "FontSize", "System.Int32", true);
                DatasetCreatorHelper.AddColumn(dt, part + "LeftPosition", "System.Int32", true);
                DatasetCreatorHelper.AddColumn(dt, part + "TopPosition", "System.Int32", true);
                DatasetCreatorHelper.AddColumn(dt, part + "Width", "System.Int32", true);
                DatasetCreatorHelper.AddColumn(dt, part + "Height", "System.Int32", true);
            }
            // The key is set after the loop, from the three columns that filled keyColumns at the
            // top.
            dt.Constraints.Add("PK_" + dt.TableName, keyColumns, true);

            dt = NewTable(ds, PropertySheetConstants.PropertySheetGroupTable.detailLocalisedNames);
            // Localised detail names add Locale to the detail row key, giving at most one name per
            // locale for each detail.
            keyColumns = new DataColumn[4];
            DatasetCreatorHelper.AddColumn(dt, "ReferenceGroupVersion", "System.Int64", keyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, "SheetName", "System.String", DatabaseFieldLengths.CodeFieldLength, keyColumns, 1);
            DatasetCreatorHelper.AddColumn(dt, "DetailName", "System.String", DatabaseFieldLengths.CodeFieldLength, keyColumns, 2);
            DatasetCreatorHelper.AddColumn(dt, "Locale", "System.String", DatabaseFieldLengths.LocaleFieldLength, keyColumns, 3);
            DatasetCreatorHelper.AddColumn(dt, "LocalisedDisplayName", "System.String", DatabaseFieldLengths.DescriptionFieldLength, false);
            dt.Constraints.Add("PK_" + dt.TableName, keyColumns, true);

            dt = NewTable(ds, PropertySheetConstants.PropertySheetGroupTable.detailQueryParameters);
            // Query parameters add the parameter name to the detail key; the value has a text
            // column and a double column, with its data type kept as an integer.
            keyColumns = new DataColumn[4];
            DatasetCreatorHelper.AddColumn(dt, "ReferenceGroupVersion", "System.Int64", keyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, "SheetName", "System.String", DatabaseFieldLengths.CodeFieldLength, keyColumns, 1);
            DatasetCreatorHelper.AddColumn(dt, "DetailName", "System.String", DatabaseFieldLengths.CodeFieldLength, keyColumns, 2);
            DatasetCreatorHelper.AddColumn(dt, "BusinessObjectQueryParameterName", "System.String", DatabaseFieldLengths.CodeFieldLength, keyColumns, 3);
            DatasetCreatorHelper.AddColumn(dt, "BusinessObjectQueryParameterDataType", "System.Int32", true);
            DatasetCreatorHelper.AddColumn(dt, "BusinessObjectQueryParameterTextValue", "System.String", DatabaseFieldLengths.AttributeValueLength, true);
            DatasetCreatorHelper.AddColumn(dt, "BusinessObjectQueryParameterNumericValue", "System.Double", true);
            dt.Constraints.Add("PK_" + dt.TableName, keyColumns, true);

            dt = NewTable(ds, PropertySheetConstants.PropertySheetGroupTable.boxDefinition);
            // Version, sheet and BoxNumber form the key, so box numbers are unique within a sheet.
            keyColumns = new DataColumn[3];
            DatasetCreatorHelper.AddColumn(dt, "ReferenceGroupVersion", "System.Int64", keyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, "SheetName", "System.String", DatabaseFieldLengths.CodeFieldLength, keyColumns, 1);
            DatasetCreatorHelper.AddColumn(dt, "BoxNumber", "System.Int32", keyColumns, 2);
            DatasetCreatorHelper.AddColumn(dt, "BoxLeft", "System.Int32", true);
            DatasetCreatorHelper.AddColumn(dt, "BoxTop", "System.Int32", true);
            DatasetCreatorHelper.AddColumn(dt, "BoxRight", "System.Int32", true);
            DatasetCreatorHelper.AddColumn(dt, "BoxBottom", "System.Int32", true);
            // Colours are ARGB integers, as the group reads them back with Color.FromArgb.
            DatasetCreatorHelper.AddColumn(dt, "ColourDay", "System.Int32", true);
            DatasetCreatorHelper.AddColumn(dt, "ColourNight", "System.Int32", true);
            DatasetCreatorHelper.AddColumn(dt, "FillMode", "System.Int16", true);
            dt.Constraints.Add("PK_" + dt.TableName, keyColumns, true);
        }

        public void GetDeleteQueryStrings(string refGroupName, long referenceVersion, out SortedList deleteStatements)
        {
            // A non-generic SortedList orders its entries by table name with the default comparer,
            // so the statements come out alphabetically, from BoxDefinition to SheetDefinition,
            // not in m_tables order.
            deleteStatements = new SortedList();
            foreach (PropertySheetConstants.PropertySheetGroupTable table in m_tables)
            {
                string tableName = PropertySheetConstants.GetTableName(table);
                // For version 12 this gives " Delete FROM RD_PROPERTYSHEET_DetailRow WHERE
                // ReferenceGroupVersion = 12"; the table names are distinct, so Add never meets a
                // duplicate key.
                deleteStatements.Add(tableName, " Delete FROM " + tableName + " WHERE ReferenceGroupVersion = " + referenceVersion);
            }
        }

        /// <summary>
        /// No property sheets are seeded.
        /// </summary>
        public void GetDefaultRefDataStatements(out List<string> insertStatements)
        {
            // Callers get an empty list rather than null, so a loop over it simply does nothing.
            insertStatements = new List<string>();
        }

        private static DataTable NewTable(DataSet ds, PropertySheetConstants.PropertySheetGroupTable table)
        {
            // The DataTable is named with the database table name, which ties each dataset table
            // to the name used in the SELECT and DELETE text.
            DataTable dt = new DataTable(PropertySheetConstants.GetTableName(table));
            ds.Tables.Add(dt);
            return dt;
        }
    }
}
