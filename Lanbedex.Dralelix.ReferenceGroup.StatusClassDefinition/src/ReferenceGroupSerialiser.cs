/*
 * Converts status class definition reference groups between DataSets and SQL text. The schema
 * builder creates the metadata and StatusClassDefinition tables and then links them on
 * ReferenceGroupVersion. The query builders emit one SELECT per table for a given version. The
 * delete builder returns one DELETE per table, ordered children first. The dataset conversions
 * cast the group to StatusClassDefinitionReferenceGroup and pass the work to its internal retrieve
 * and submit methods, so any other IReferenceGroup implementation raises an InvalidCastException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Lanbedex.Dralelix.ReferenceGroup.StatusClassDefinition;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common;


namespace Lanbedex.Dralelix.ReferenceGroup
{
    /// <summary>
    /// Holds no state, so one instance can serve any number of groups.
    /// </summary>
    public class ReferenceGroupSerialiser : IReferenceGroupSerialiser
    {
        /// <summary>
        /// Implementation of <see cref="Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupSerialiser.SerialiseReferenceGroupToDataset"/>
        /// </summary>
        /// <param name="refGroup">The reference group to serialise.</param>
        /// <param name="ds">The dataset to serialise into.</param>
        /// <remarks>
        /// Implementation of <see cref="Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupSerialiser.SerialiseReferenceGroupToDataset"/>
        /// </remarks>
        public void SerialiseReferenceGroupToDataset(IReferenceGroup refGroup, ref DataSet ds)
        {
            // The direct cast throws InvalidCastException for any other group type; there is no
            // fallback.
            StatusClassDefinitionReferenceGroup commentRefGroup = (StatusClassDefinitionReferenceGroup)refGroup;
            // The group replaces ds with a copy of its own dataset, or with a new empty one when
            // it has none. Whatever the caller passed in is discarded, and later edits to ds do
            // not reach the group.
            commentRefGroup.RetrieveObjectDataSet(ref ds);
        }

        /// <summary>
        /// Implementation of <see cref="Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupSerialiser.GetSupportedReferenceGroupType"/>
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// Implementation of <see cref="Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupSerialiser.GetSupportedReferenceGroupType"/>
        /// </remarks>
        public string GetSupportedReferenceGroupType()
        {
            // Same literal as the factory's GetSupportedReferenceGroupType and the group's
            // ReferenceGroupType.
            return "StatusClassDefinition";
        }

        /// <summary>
        /// Implementation of <see cref="Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupSerialiser.GetQueryStatements(String,Int64,List)"/>
        /// </summary>
        /// <param name="refGroupName"></param>
        /// <param name="refGroupVersion"></param>
        /// <param name="queryStatements"></param>
        /// <remarks>
        /// Implementation of <see cref="Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupSerialiser.GetQueryStatements(String,Int64,List)"/>
        /// </remarks>
        public void GetQueryStatements(string refGroupName, long refGroupVersion, ref TableNameSQLStatementPair queryStatements)
        {
            string SQLStatement = "";
            string tableName = "";

            // Clearing first leaves the collection holding only the entries built below, keyed by
            // table name; refGroupName plays no part in the SQL.
            queryStatements.Clear();
            ArrayList tables = new ArrayList();
            tables.Add(StatusClassConstants.StatusClassTables.metadataTable);
            tables.Add(StatusClassConstants.StatusClassTables.statusClassDefinitionTable);

            foreach (StatusClassConstants.StatusClassTables table in tables)
            {
                tableName = StatusClassConstants.GetTableName(table);
                // Example: version 5 and the metadata table give " SELECT * FROM
                // [RD_STATUSCLASSDEFINITION_Metadata] WHERE ReferenceGroupVersion = 5".
                SQLStatement = " SELECT * FROM [" + tableName + "] WHERE ReferenceGroupVersion = " + refGroupVersion;
                queryStatements.Add(tableName, SQLStatement);
            }
        }


        /// <summary>
        /// Builds one script from the per-table statements. For two tables it returns four lines,
        /// each ending in a newline: "Begin Transaction", the two SELECTs in the order the pair
        /// collection's Values yields them, then "Commit;".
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

        /// <summary>
        /// Implementation of <see cref="Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupSerialiser.SerialiseDatasetToReferenceGroup"/>
        /// </summary>
        /// <param name="ds">The dataset to serialise from.</param>
        /// <param name="refGroup">The reference group to serialise into.</param>
        /// <remarks>
        /// Implementation of <see cref="Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupSerialiser.SerialiseDatasetToReferenceGroup"/>
        /// </remarks>
        public void SerialiseDatasetToReferenceGroup(DataSet ds, ref IReferenceGroup refGroup)
        {
            // Any failure, including the cast or a missing metadata table in SubmitObjectDataSet,
            // is traced and then passed on to the caller.
            try
            {
                StatusClassDefinitionReferenceGroup commentRefGroup = (StatusClassDefinitionReferenceGroup)refGroup;
                // The group keeps a copy of ds, so the caller may reuse or change ds afterwards
                // without affecting the group.
                commentRefGroup.SubmitObjectDataSet(ds);
                // Reassigns the same object through the ref parameter, so the caller ends up with
                // the reference it passed in.
                refGroup = commentRefGroup;
            }
            catch (Exception theExc)
            {
                MMTrace.TraceError("Error serialising status class definition data into reference group: " + theExc.Message);
                throw theExc;
            }
        }
        /// <summary>
        /// Builds an empty dataset schema for this group type; refGroupName is passed on but does
        /// not shape the tables.
        /// </summary>
        public void GetTableDefinition(string refGroupName, ref DataSet ds)
        {
            string theTableName = "";

            // Existing tables are dropped first so the two tables added below do not clash by name
            // with ones already present.
            ds.Tables.Clear();
            //
            //  Create the Metadata table
            //
            theTableName = StatusClassConstants.GetTableName(StatusClassConstants.StatusClassTables.metadataTable);
            DataTable theMetadataTable = new DataTable(theTableName);
            // The metadata table is created and added first because it is the parent side of the
            // relation built at the end.
            CreateMetadataTable(ref theMetadataTable);
            ds.Tables.Add(theMetadataTable);
            //
            //  Create the StatusClassDefinition table
            //
            theTableName = StatusClassConstants.GetTableName(StatusClassConstants.StatusClassTables.statusClassDefinitionTable);
            DataTable theStatusClassTable = new DataTable(theTableName);
            CreateStatusClassDefinitionTable(ref theStatusClassTable);
            // Both tables must be in ds before the relation is built, since
            // CreateForeignKeyRelationships looks them up by name and would get a null table
            // otherwise.
            ds.Tables.Add(theStatusClassTable);
            //
            //  Create the foreign key relationships.
            //
            CreateForeignKeyRelationships(refGroupName, ref ds);
        }

        /// <summary>
        /// <see cref="Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupSerialiser.GetDeleteQueryStrings(String,Int64,SortedList)"/>
        /// </summary>
        /// <param name="refGroupName"></param>
        /// <param name="referenceVersion"></param>
        /// <param name="deleteStatements"></param>
        /// <remarks>
        /// <see cref="Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupSerialiser.GetDeleteQueryStrings(String,Int64,SortedList)"/>
        /// </remarks>
        public void GetDeleteQueryStrings(string refGroupName, long referenceVersion, out SortedList deleteStatements)
        {
            deleteStatements = null;

            string deleteSQL = "";
            string tableName = "";

            // The tables are listed parents first; the SortedList gives them back in the reverse
            // order, so StatusClassDefinition is deleted before Metadata.
            ArrayList tableOrder = new ArrayList();
            // The comparer reads tableOrder live, so each table name must be appended to
            // tableOrder before its statement is added to the SortedList.
            deleteStatements = new SortedList(new DeleteOrderComparer(tableOrder));
            ArrayList tables = new ArrayList();
            tables.Add(StatusClassConstants.StatusClassTables.metadataTable);
            tables.Add(StatusClassConstants.StatusClassTables.statusClassDefinitionTable);
            foreach (StatusClassConstants.StatusClassTables table in tables)
            {
                tableName = StatusClassConstants.GetTableName(table);
                // Example: version 5 gives " Delete FROM
                // RD_STATUSCLASSDEFINITION_StatusClassDefinition WHERE ReferenceGroupVersion = 5";
                // here the table name is not bracketed.
                deleteSQL = " Delete FROM " + tableName + " WHERE ReferenceGroupVersion = " + referenceVersion;
                // This must come before the Add below. When the second key goes in, the SortedList
                // compares it with the first, and an unlisted name would give IndexOf -1 and sort
                // after every listed one.
                tableOrder.Add(tableName);
                deleteStatements.Add(tableName, deleteSQL);
            }
        }

        /// <summary>
        /// Relates metadata (parent) and StatusClassDefinition (child) on ReferenceGroupVersion.
        /// The column lookups assume both tables were already added by GetTableDefinition.
        /// </summary>
        private void CreateForeignKeyRelationships(string refGroupName, ref DataSet ds)
        {
            //
            //  Create the relation between the metadata table and the StatusClassDefinition table.
            //
            string intrParentTableName = StatusClassConstants.GetTableName(StatusClassConstants.StatusClassTables.metadataTable);
            string intrChildTableName = StatusClassConstants.GetTableName(StatusClassConstants.StatusClassTables.statusClassDefinitionTable);
            DataColumn[] intrParentCols = new DataColumn[1];
            DataColumn[] intrChildCols = new DataColumn[1];
            intrParentCols[0] = ds.Tables[intrParentTableName].Columns[StatusClassConstants.FIELDNAME_GROUPVERSION];
            intrChildCols[0] = ds.Tables[intrChildTableName].Columns[StatusClassConstants.FIELDNAME_GROUPVERSION];
            // Each column array has one element, so the relation is on ReferenceGroupVersion
            // alone, and several status class rows can share one metadata row.
            DataRelation intrMetaDescriptionRelation = DatasetCreatorHelper.CreateForeignKeyRelation(intrParentTableName, intrChildTableName,
                                                                                                     intrParentCols, intrChildCols);
            ds.Relations.Add(intrMetaDescriptionRelation);
        }


        /// <summary>
        /// Status class rows are keyed by version plus class name, so one version cannot hold two
        /// rows with the same StatusClassName; the length 1000 applies to both string columns.
        /// </summary>
        private void CreateStatusClassDefinitionTable(ref DataTable dt)
        {
            DataColumn[] theKeyColumns = new DataColumn[2];

            DatasetCreatorHelper.AddColumn(dt, StatusClassConstants.FIELDNAME_GROUPVERSION, typeof(Int64).ToString(), theKeyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, StatusClassConstants.MAIN_FIELDNAME_STATUSCLASSNAME, typeof(string).ToString(), 1000, theKeyColumns, 1);
            DatasetCreatorHelper.AddColumn(dt, StatusClassConstants.MAIN_FIELDNAME_ISEXCLUSIVE, typeof(Int16).ToString(), false);
            DatasetCreatorHelper.AddColumn(dt, StatusClassConstants.MAIN_FIELDNAME_DATATOKENGROUPNAME, typeof(string).ToString(), 1000, false);
            // The third argument true makes this unique constraint the table's primary key. It is
            // named PK_ plus the table name and covers the columns collected in theKeyColumns.
            dt.Constraints.Add(StatusClassConstants.PRIMARY_KEY_PREFIX + dt.TableName, theKeyColumns, true);
        }

        /// <summary>
        /// Metadata has one key column, ReferenceGroupVersion, so each version has at most one
        /// metadata row.
        /// </summary>
        private void CreateMetadataTable(ref DataTable dt)
        {
            DataColumn[] theKeyColumns = new DataColumn[1];

            DatasetCreatorHelper.AddColumn(dt, StatusClassConstants.FIELDNAME_GROUPVERSION, typeof(Int64).ToString(), theKeyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, StatusClassConstants.METADATA_FIELDNAME_LASTUPDATEDATETIME, typeof(DateTime).ToString(), false);
            DatasetCreatorHelper.AddColumn(dt, StatusClassConstants.METADATA_FIELDNAME_LASTUPDATEUSER, typeof(string).ToString(), 1000, true);
            DatasetCreatorHelper.AddColumn(dt, StatusClassConstants.METADATA_FIELDNAME_LASTUPDATEMACHINE, typeof(string).ToString(), 1000, true);
            DatasetCreatorHelper.AddColumn(dt, StatusClassConstants.METADATA_FIELDNAME_CREATEDATETIME, typeof(DateTime).ToString(), true);
            dt.Constraints.Add(StatusClassConstants.PRIMARY_KEY_PREFIX + dt.TableName, theKeyColumns, true);
        }

        /// <summary>
        /// <see cref="Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupSerialiser.GetDefaultRefDataStatements(List)"/>
        /// </summary>
        /// <param name="insertStatements"></param>
        /// <remarks>
        /// <see cref="Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupSerialiser.GetDefaultRefDataStatements(List)"/>
        /// </remarks>
        public void GetDefaultRefDataStatements(out List<string> insertStatements)
        {
            // The list is created before the try, so callers receive a list even if adding the
            // statements fails.
            insertStatements = new List<string>();

            try
            {
                // Seeds version 1 with one metadata row and two status classes, PRIMARY and CYCLE.
                // Both are exclusive (IsExclusive 1) and both point at the STATUS data token
                // group. The column names match the StatusClassConstants field names, including
                // LasUpdateUser.
                insertStatements.Add("INSERT INTO RD_STATUSCLASSDEFINITION_Metadata (ReferenceGroupVersion, LastUpdateDateTime, LasUpdateUser, LastUpdateMachine, CreateDateTime) VALUES (1, '1-Jan-07', 'DRALELIX', 'DRALELIX', '1-Jan-07')");
                insertStatements.Add("INSERT INTO RD_STATUSCLASSDEFINITION_StatusClassDefinition(ReferenceGroupVersion, StatusClassName, IsExclusive, DataTokenGroupName) VALUES (1, 'PRIMARY', 1, 'STATUS')");
                insertStatements.Add("INSERT INTO RD_STATUSCLASSDEFINITION_StatusClassDefinition(ReferenceGroupVersion, StatusClassName, IsExclusive, DataTokenGroupName) VALUES (1, 'CYCLE', 1, 'STATUS')");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Orders the delete statements children first: the tables are listed parents first, so
        /// the later a table is listed, the sooner it is deleted.
        /// </summary>
        private class DeleteOrderComparer : IComparer
        {
            /// <summary>
            /// The same list object the caller keeps filling, not a copy, so later additions change
            /// the ordering.
            /// </summary>
            private readonly IList order;

            public DeleteOrderComparer(IList order)
            {
                this.order = order;
            }

            public int Compare(object x, object y)
            {
                // The arguments are swapped to reverse list order. With Metadata at index 0 and
                // StatusClassDefinition at 1, Compare(Metadata, StatusClassDefinition) is
                // 1.CompareTo(0) = 1, so Metadata sorts last.
                return order.IndexOf(y).CompareTo(order.IndexOf(x));
            }
        }
    }
}
