/*
 * Describes the shift definition reference group to the storage layer: the shape of its five
 * tables in a DataSet, the SQL that reads, deletes and seeds one version of them, and the hand-off
 * of DataSets to and from ShiftDefinitionReferenceGroup. The tables form a chain from metadata to
 * roster to shift, with localised text tables under roster and shift. Each table is keyed by
 * ReferenceGroupVersion plus the keys of its parent. GetTableDefinition builds that schema and its
 * relations, and the query methods select every table for one version. The delete method orders
 * its statements so child tables come before parents. Serialising in either direction only casts
 * the group and passes the DataSet to its copy methods, so only ShiftDefinitionReferenceGroup
 * instances are accepted.
 */
using System;
using System.Data;
using System.Collections.Generic;

using Lanbedex.Dralelix.ReferenceGroup.ShiftDefinition;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

namespace Lanbedex.Dralelix.ReferenceGroup
{
    /// <summary>
    /// Serialiser for shift definition reference groups
    /// </summary>
    public class ReferenceGroupSerialiser : IReferenceGroupSerialiser
    {
        /// <summary>
        /// Serialises the ReferenceGroup object into the dataset.
        /// </summary>
        /// <param name="refGroup">Reference Group.</param>
        /// <param name="ds">Data Set to serialise to.</param>
        public void SerialiseReferenceGroupToDataset(IReferenceGroup refGroup, ref DataSet ds)
        {
            // The cast throws InvalidCastException for any other IReferenceGroup implementation; a
            // null group passes the cast and then fails on the next call.
            ShiftDefinitionReferenceGroup grp = (ShiftDefinitionReferenceGroup)refGroup;
            // RetrieveObjectDataSet replaces the caller's ds with a copy of the group's data, or
            // with a new empty DataSet if nothing has been submitted, so the object ds held before
            // is swapped out rather than filled.
            grp.RetrieveObjectDataSet(ref ds);
        }

        /// <summary>
        /// Determines the reference group type supported by this serialiser object.
        /// </summary>
        /// <returns>Returns the reference group type name.</returns>
        public string GetSupportedReferenceGroupType()
        {
            // Same string that ShiftDefinitionReferenceGroup returns as ReferenceGroupType and
            // uses as its default name; keep the two in step.
            return "ShiftDefinition";
        }

        /// <summary>
        /// Gets the query statement to retrieve a specific reference group.
        /// </summary>
        /// <param name="refGroupName">Ref group name.</param>
        /// <param name="refGroupVersion">Ref group version.</param>
        /// <returns>SQL Statement.</returns>
        public void GetQueryStatements(string refGroupName, long refGroupVersion, ref TableNameSQLStatementPair queryStatements)
        {
            string query = "";
            // Clearing first lets the caller pass a reused collection and get back only the five
            // entries added below, keyed by table name.
            queryStatements.Clear();

            // Each SELECT filters on ReferenceGroupVersion; for version 3 this gives " SELECT *
            // FROM [RD_SHIFTDEFINITION_METADATA] WHERE ReferenceGroupVersion = 3". The version is
            // a long, so its text is always a plain integer.
            query = " SELECT * FROM [" + ShiftDefinitionConstants.METADATA_TABLE_NAME + "] WHERE " + ShiftDefinitionConstants.FIELDNAME_GROUPVERSION + " = " + refGroupVersion;
            queryStatements.Add(ShiftDefinitionConstants.METADATA_TABLE_NAME, query);
            
            // Roster, localised roster, shift and localised shift follow the same pattern, each
            // stored under its own table name.
            query = " SELECT * FROM [" + ShiftDefinitionConstants.TABLENAME_SHIFTROSTER + "] WHERE " + ShiftDefinitionConstants.FIELDNAME_GROUPVERSION + " = " + refGroupVersion;
            queryStatements.Add(ShiftDefinitionConstants.TABLENAME_SHIFTROSTER, query);
            
            query = " SELECT * FROM [" + ShiftDefinitionConstants.TABLENAME_SHIFTROSTERLOCALISED + "] WHERE " + ShiftDefinitionConstants.FIELDNAME_GROUPVERSION + " = " + refGroupVersion;
            queryStatements.Add(ShiftDefinitionConstants.TABLENAME_SHIFTROSTERLOCALISED, query);

            query = " SELECT * FROM [" + ShiftDefinitionConstants.TABLENAME_SHIFTDEFINITION + "] WHERE " + ShiftDefinitionConstants.FIELDNAME_GROUPVERSION + " = " + refGroupVersion;
            queryStatements.Add(ShiftDefinitionConstants.TABLENAME_SHIFTDEFINITION, query);
            
            query = " SELECT * FROM [" + ShiftDefinitionConstants.TABLENAME_SHIFTLOCALISEDDESCRIPTION + "] WHERE " + ShiftDefinitionConstants.FIELDNAME_GROUPVERSION + " = " + refGroupVersion;
            queryStatements.Add(ShiftDefinitionConstants.TABLENAME_SHIFTLOCALISEDDESCRIPTION, query);
        }

        /// <summary>
        /// Gets a SQL string that can be executed to return the 
        /// refernece group.
        /// </summary>
        /// <param name="refGroupName"></param>
        /// <param name="refGroupVersion"></param>
        /// <param name="querySQL"></param>
        public void GetQueryStatements(string refGroupName, long refGroupVersion, ref string querySQL)
        {
            TableNameSQLStatementPair queryStatements = new TableNameSQLStatementPair();
            GetQueryStatements(refGroupName, refGroupVersion, ref queryStatements);

            // The batch opens a transaction, puts each SELECT on its own line and ends with
            // "Commit;", so with the five statements the string has seven lines; the SELECTs
            // appear in whatever order queryStatements.Values enumerates them.
            querySQL = "Begin Transaction\n";
            foreach(string query in queryStatements.Values)
            {
                querySQL += query + "\n";
            }
            querySQL += "Commit;\n";
        }


        /// <summary>
        /// Deserialises the dataset to the reference group object.
        /// </summary>
        /// <param name="ds">Source dataset</param>
        /// <param name="refGroup">Return reference group</param>
        public void SerialiseDatasetToReferenceGroup(DataSet ds, ref IReferenceGroup refGroup)
        {
            try
            {
                // Same cast as when serialising, so only a ShiftDefinitionReferenceGroup is
                // accepted.
                ShiftDefinitionReferenceGroup grp = (ShiftDefinitionReferenceGroup)refGroup;
                // SubmitObjectDataSet stores a copy of ds, so later changes to ds do not reach the
                // group. It throws when ds has no RD_SHIFTDEFINITION_METADATA table, and it takes
                // the group's last-update time from the first metadata row when there is one.
                grp.SubmitObjectDataSet(ds);
                // refGroup still points at the same object; this only writes back the cast
                // reference.
                refGroup = grp;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Error serialising shift definition into reference group: " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Gets the type definition and the table definition for the reference group.
        /// </summary>
        /// <param name="refGroupName">Name of reference group</param>
        /// <param name="ds">DS contains the table definition.</param>
        public void GetTableDefinition(string refGroupName, ref DataSet ds)
        {
            // Existing tables are dropped so the DataSet ends up holding only these five
            // definitions.
            ds.Tables.Clear();

            //Create metadata table.
            //
            DataTable dtMeta = new DataTable(ShiftDefinitionConstants.METADATA_TABLE_NAME);
            CreateMetadataTable(ref dtMeta);
            ds.Tables.Add(dtMeta);

            DataTable dtRoster = new DataTable(ShiftDefinitionConstants.TABLENAME_SHIFTROSTER);
            CreateShiftRosterTableDef(ref dtRoster);
            ds.Tables.Add(dtRoster);

            DataTable dtRosterL10N = new DataTable(ShiftDefinitionConstants.TABLENAME_SHIFTROSTERLOCALISED);
            CreateLocalisedShiftRosterTableDef(ref dtRosterL10N);
            ds.Tables.Add(dtRosterL10N);

            DataTable dtShift = new DataTable(ShiftDefinitionConstants.TABLENAME_SHIFTDEFINITION);
            CreateShiftDefinitionTableDef(ref dtShift);
            ds.Tables.Add(dtShift);

            DataTable dtShiftL10N = new DataTable(ShiftDefinitionConstants.TABLENAME_SHIFTLOCALISEDDESCRIPTION);
            CreateShiftLocalisedDescriptionTableDef(ref dtShiftL10N);
            ds.Tables.Add(dtShiftL10N);

            //Create foreign key constraints.
            DataColumn[] parent = new DataColumn[1];
            // All five tables are added before any relation is built, because each relation looks
            // its columns up through ds.Tables. Metadata to roster links on ReferenceGroupVersion
            // alone, which is the whole primary key of the metadata table.
            DataColumn[] child = new DataColumn[1];
            parent[0] = ds.Tables[ShiftDefinitionConstants.METADATA_TABLE_NAME].Columns[ShiftDefinitionConstants.FIELDNAME_GROUPVERSION];
            child[0] = ds.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTROSTER].Columns[ShiftDefinitionConstants.FIELDNAME_GROUPVERSION];
            DataRelation rosterForeignKey = DatasetCreatorHelper.CreateForeignKeyRelation(ShiftDefinitionConstants.METADATA_TABLE_NAME,
                                                                                      ShiftDefinitionConstants.TABLENAME_SHIFTROSTER,
                                                                                      parent, child);
            ds.Relations.Add(rosterForeignKey);

            // Roster to localised roster links on version plus roster code: the roster's full
            // primary key and the first two key columns of the child.
            parent = new DataColumn[2];
            child = new DataColumn[2];
            parent[0] = ds.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTROSTER].Columns[ShiftDefinitionConstants.FIELDNAME_GROUPVERSION];
            parent[1] = ds.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTROSTER].Columns[ShiftDefinitionConstants.FIELDNAME_SHIFTROSTERCODE];
            child[0] = ds.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTROSTERLOCALISED].Columns[ShiftDefinitionConstants.FIELDNAME_GROUPVERSION];
            child[1] = ds.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTROSTERLOCALISED].Columns[ShiftDefinitionConstants.FIELDNAME_SHIFTROSTERCODE];
            DataRelation rosterLocalisedRosterForeignKey = DatasetCreatorHelper.CreateForeignKeyRelation(ShiftDefinitionConstants.TABLENAME_SHIFTROSTER,
                                                                                      ShiftDefinitionConstants.TABLENAME_SHIFTROSTERLOCALISED,
                                                                                      parent, child);
            ds.Relations.Add(rosterLocalisedRosterForeignKey);

            // Roster to shift definition uses the same two-column key, so each shift belongs to
            // one roster within one version.
            parent = new DataColumn[2];
            child = new DataColumn[2];
            parent[0] = ds.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTROSTER].Columns[ShiftDefinitionConstants.FIELDNAME_GROUPVERSION];
            parent[1] = ds.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTROSTER].Columns[ShiftDefinitionConstants.FIELDNAME_SHIFTROSTERCODE];
            child[0] = ds.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTDEFINITION].Columns[ShiftDefinitionConstants.FIELDNAME_GROUPVERSION];
            child[1] = ds.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTDEFINITION].Columns[ShiftDefinitionConstants.FIELDNAME_SHIFTROSTERCODE];
            DataRelation defRosterForeignKey = DatasetCreatorHelper.CreateForeignKeyRelation(ShiftDefinitionConstants.TABLENAME_SHIFTROSTER,
                                                                                      ShiftDefinitionConstants.TABLENAME_SHIFTDEFINITION,
                                                                                      parent, child);
            ds.Relations.Add(defRosterForeignKey);

            // Shift definition to localised shift description links on version, roster code and
            // shift number, which is the three-column primary key of the shift table.
            parent = new DataColumn[3];
            child = new DataColumn[3];
            parent[0] = ds.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTDEFINITION].Columns[ShiftDefinitionConstants.FIELDNAME_GROUPVERSION];
            parent[1] = ds.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTDEFINITION].Columns[ShiftDefinitionConstants.FIELDNAME_SHIFTROSTERCODE];
            parent[2] = ds.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTDEFINITION].Columns[ShiftDefinitionConstants.FIELDNAME_SHIFTNUMBER];
            child[0] = ds.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTLOCALISEDDESCRIPTION].Columns[ShiftDefinitionConstants.FIELDNAME_GROUPVERSION];
            child[1] = ds.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTLOCALISEDDESCRIPTION].Columns[ShiftDefinitionConstants.FIELDNAME_SHIFTROSTERCODE];
            child[2] = ds.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTLOCALISEDDESCRIPTION].Columns[ShiftDefinitionConstants.FIELDNAME_SHIFTNUMBER];
            DataRelation defLocalisedForeignKey = DatasetCreatorHelper.CreateForeignKeyRelation(ShiftDefinitionConstants.TABLENAME_SHIFTDEFINITION,
                                                                                      ShiftDefinitionConstants.TABLENAME_SHIFTLOCALISEDDESCRIPTION,
                                                                                      parent, child);
            ds.Relations.Add(defLocalisedForeignKey);
        }

        /// <summary>
        /// Defines the general metadata required for this reference group.
        /// </summary>
        /// <param name="dt"></param>
        private void CreateMetadataTable(ref DataTable dt)
        {
            // The overloads that take keyColumns and an index put the new column into that slot,
            // and the primary-key constraint at the end reads that array. Here only
            // ReferenceGroupVersion is a key column, so there is one metadata row per version. The
            // column LasUpdateUser is spelled the same way in the default INSERT in
            // GetDefaultRefDataStatements, and the two must match.
            DataColumn[] keyColumns = new DataColumn[1];

            //ReferenceGroupVersion
            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_GROUPVERSION, "System.Int64", keyColumns, 0);

            //LastUpdateDateTime
            DatasetCreatorHelper.AddColumn(dt, "LastUpdateDateTime", "System.DateTime", false);

            //LastUpdateUser
            DatasetCreatorHelper.AddColumn(dt, "LasUpdateUser", "System.String", 1000, true);

            //LastUpdateMachine
            DatasetCreatorHelper.AddColumn(dt, "LastUpdateMachine", "System.String", 1000, true);

            //Created date.
            DatasetCreatorHelper.AddColumn(dt, "CreateDateTime", "System.DateTime", true);

            //Primary keys.
            dt.Constraints.Add(ShiftDefinitionConstants.PRIMARY_KEY_PREFIX + dt.TableName, keyColumns, true);
        }

        /// <summary>
        /// Defines the shift roster table columns.
        /// </summary>
        /// <param name="dt"></param>
        private void CreateShiftRosterTableDef(ref DataTable dt)
        {
            // The key is (version, roster code). The roster code column has length 1, matching
            // GetRosterDefinitions, which keeps only the first character of the code.
            DataColumn[] keyColumns = new DataColumn[2];

            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_GROUPVERSION, "System.Int64", keyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_SHIFTROSTERCODE, "System.String", 1, keyColumns, 1);
            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_DEFAULTDESCRIPTION, "System.String", DatabaseFieldLengths.DescriptionFieldLength, false);

            // The final true makes this unique constraint the table's primary key, named PK_ plus
            // the table name, e.g. PK_RD_SHIFTROSTER. A repeated code within one version is
            // rejected, but the same code may recur across versions.
            dt.Constraints.Add(ShiftDefinitionConstants.PRIMARY_KEY_PREFIX + dt.TableName, keyColumns, true);
        }

        /// <summary>
        /// Defines the localised shift roster table columns.
        /// </summary>
        /// <param name="dt"></param>
        private void CreateLocalisedShiftRosterTableDef(ref DataTable dt)
        {
            // The key adds the locale to the roster key, so a roster holds at most one description
            // per locale in a version.
            DataColumn[] keyColumns = new DataColumn[3];

            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_GROUPVERSION, "System.Int64", keyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_SHIFTROSTERCODE, "System.String", 1, keyColumns, 1);
            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_LOCALEID, "System.String", DatabaseFieldLengths.LocaleFieldLength, keyColumns, 2);
            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_DESCRIPTION, "System.String", DatabaseFieldLengths.DescriptionFieldLength, false);

            dt.Constraints.Add(ShiftDefinitionConstants.PRIMARY_KEY_PREFIX + dt.TableName, keyColumns, true);
        }

        /// <summary>
        /// Defines the shift definition's table columns.
        /// </summary>
        /// <param name="dt"></param>
        private void CreateShiftDefinitionTableDef(ref DataTable dt)
        {
            // The key is (version, roster code, shift number). When the start, end or
            // automatic-start values are DBNull, the group's GetShiftDefinitionObjects falls back
            // to defaults.
            DataColumn[] keyColumns = new DataColumn[3];

            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_GROUPVERSION, "System.Int64", keyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_SHIFTROSTERCODE, "System.String", 1, keyColumns, 1);
            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_SHIFTNUMBER, "System.Int32", keyColumns, 2);
            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_SCHEDULEDSTARTTIME, "System.DateTime", true);
            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_SCHEDULEDENDTIME, "System.DateTime", true);
            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_AUTOSHIFTSTART, "System.Int16", true);
            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_DEFAULTDESCRIPTION, "System.String", DatabaseFieldLengths.DescriptionFieldLength, false);

            dt.Constraints.Add(ShiftDefinitionConstants.PRIMARY_KEY_PREFIX + dt.TableName, keyColumns, true);
        }

        /// <summary>
        /// Defines the shift definition localised description table columns.
        /// </summary>
        /// <param name="dt"></param>
        private void CreateShiftLocalisedDescriptionTableDef(ref DataTable dt)
        {
            // The key is the shift key plus locale: at most one description per locale for each
            // shift in a version.
            DataColumn[] keyColumns = new DataColumn[4];

            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_GROUPVERSION, "System.Int64", keyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_SHIFTROSTERCODE, "System.String", 1, keyColumns, 1);
            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_SHIFTNUMBER, "System.Int32", keyColumns, 2);
            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_LOCALEID, "System.String", 10, keyColumns, 3);
            DatasetCreatorHelper.AddColumn(dt, ShiftDefinitionConstants.FIELDNAME_DESCRIPTION, "System.String", DatabaseFieldLengths.DescriptionFieldLength, true);

            dt.Constraints.Add(ShiftDefinitionConstants.PRIMARY_KEY_PREFIX + dt.TableName, keyColumns, true);
        }

        /// <summary>
        /// Returns the SQL statements to delete a specific reference version.
        /// </summary>
        /// <param name="refGroupName">Ref group name.</param>
        /// <param name="referenceVersion">Ref group version.</param>
        /// <param name="deleteStatements">Return Delete SQL Statements.</param>
        public void GetDeleteQueryStrings(string refGroupName, long referenceVersion, out System.Collections.SortedList deleteStatements)
        {
            deleteStatements = null;
            string sqlDelete = "";
            // The SortedList orders the statements by their place in tableNameList, last first,
            // so the children are deleted before their parents.
            System.Collections.ArrayList tableNameList = new System.Collections.ArrayList();
            // The comparer keeps a reference to tableNameList, which is filled only on the next
            // lines. This works because SortedList calls the comparer on Add, and every name is in
            // the list before the loop adds it. A key missing from the list would get index -1,
            // and two such keys would compare equal and make Add throw.
            deleteStatements = new System.Collections.SortedList(new DeleteOrderComparer(tableNameList));
            tableNameList.Add(ShiftDefinitionConstants.METADATA_TABLE_NAME);
            tableNameList.Add(ShiftDefinitionConstants.TABLENAME_SHIFTROSTER);
            tableNameList.Add(ShiftDefinitionConstants.TABLENAME_SHIFTROSTERLOCALISED);
            tableNameList.Add(ShiftDefinitionConstants.TABLENAME_SHIFTDEFINITION);
            tableNameList.Add(ShiftDefinitionConstants.TABLENAME_SHIFTLOCALISEDDESCRIPTION);
            // One statement per table, keyed by table name; for version 3 the roster entry is "
            // Delete FROM RD_SHIFTROSTER WHERE ReferenceGroupVersion = 3". The resulting order is:
            // localised shift descriptions, shift definitions, localised roster, roster, metadata.
            foreach (string tableName in tableNameList)
            {
                sqlDelete = " Delete FROM " + tableName + " WHERE ReferenceGroupVersion = " + referenceVersion;
                deleteStatements.Add(tableName, sqlDelete);
            }
        }


        /// <summary>
        /// Method to return the statements required to add the default reference data required for 
        /// this reference group.
        /// </summary>
        /// <param name="insertStatements">The SQL statements to populate the reference group</param>
        public void GetDefaultRefDataStatements(out List<string> insertStatements)
        {
            // Created before the try so the out list is assigned even if building a statement
            // throws.
            insertStatements = new List<string>();

            try
            {
                // Seeds version 1 with one metadata row; its column list uses the LasUpdateUser
                // spelling from the table definition.
                insertStatements.Add("INSERT INTO " + ShiftDefinitionConstants.METADATA_TABLE_NAME + "(["+ ShiftDefinitionConstants.FIELDNAME_GROUPVERSION + "],[LastUpdateDateTime],[LasUpdateUser],[LastUpdateMachine],[CreateDateTime]) VALUES (1, '1-Jan-2007', 'DRALELIX', 'DRALELIX', '1-Jan-2007')");

                // Shift 1 of roster 'P' runs 06:00 to 18:00, with automatic start set to 1, which
                // the group reads back as true.
                insertStatements.Add("INSERT INTO " + ShiftDefinitionConstants.TABLENAME_SHIFTDEFINITION + " ([" + ShiftDefinitionConstants.FIELDNAME_GROUPVERSION + "],[" + ShiftDefinitionConstants.FIELDNAME_SHIFTROSTERCODE + "],[" + ShiftDefinitionConstants.FIELDNAME_SHIFTNUMBER + "],["+ ShiftDefinitionConstants.FIELDNAME_SCHEDULEDSTARTTIME + "],[" + ShiftDefinitionConstants.FIELDNAME_SCHEDULEDENDTIME + "],[" + ShiftDefinitionConstants.FIELDNAME_DEFAULTDESCRIPTION + "], " + ShiftDefinitionConstants.FIELDNAME_AUTOSHIFTSTART + ") VALUES (1, 'P', 1, '06:00', '18:00', 'Production Day Shift', 1)");
                // Shift 2 runs 18:00 to 06:00, its end earlier than its start, so the two shifts
                // together cover a full day across midnight.
                insertStatements.Add("INSERT INTO " + ShiftDefinitionConstants.TABLENAME_SHIFTDEFINITION + " ([" + ShiftDefinitionConstants.FIELDNAME_GROUPVERSION + "],[" + ShiftDefinitionConstants.FIELDNAME_SHIFTROSTERCODE + "],[" + ShiftDefinitionConstants.FIELDNAME_SHIFTNUMBER + "],[" + ShiftDefinitionConstants.FIELDNAME_SCHEDULEDSTARTTIME + "],[" + ShiftDefinitionConstants.FIELDNAME_SCHEDULEDENDTIME + "],[" + ShiftDefinitionConstants.FIELDNAME_DEFAULTDESCRIPTION + "], " + ShiftDefinitionConstants.FIELDNAME_AUTOSHIFTSTART + ") VALUES (1, 'P', 2, '18:00', '06:00', 'Production Night Shift', 1)");

                // The roster row 'P' is the parent of both shifts under the key (version 1, 'P').
                insertStatements.Add("INSERT INTO [" + ShiftDefinitionConstants.TABLENAME_SHIFTROSTER + "]([" + ShiftDefinitionConstants.FIELDNAME_GROUPVERSION + "],[" + ShiftDefinitionConstants.FIELDNAME_SHIFTROSTERCODE + "],[" + ShiftDefinitionConstants.FIELDNAME_DEFAULTDESCRIPTION + "])" + " VALUES (1,'P', 'Production')");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Orders the delete statements children first: the tables are listed parents first, so
        /// the later a table is listed, the sooner it is deleted.
        /// </summary>
        private class DeleteOrderComparer : System.Collections.IComparer
        {
            /// <summary>
            /// Table names in the order they were listed, parents first; this is the caller's list
            /// itself, not a copy.
            /// </summary>
            private readonly System.Collections.IList order;

            public DeleteOrderComparer(System.Collections.IList order)
            {
                this.order = order;
            }

            /// <summary>
            /// Returns the reverse of the two keys' positions in the list, so a table listed later
            /// sorts earlier.
            /// </summary>
            public int Compare(object x, object y)
            {
                // Example: x = RD_SHIFTDEFINITION_METADATA (index 0) and y = RD_SHIFTROSTER (index
                // 1) give 1.CompareTo(0) = 1, so metadata sorts after roster and is deleted later.
                return order.IndexOf(y).CompareTo(order.IndexOf(x));
            }
        }
    }
}
