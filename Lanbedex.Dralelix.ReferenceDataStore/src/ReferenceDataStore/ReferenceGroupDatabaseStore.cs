/*
 * Stores reference data in the client database and tracks it with three bookkeeping tables: the
 * major versions with their activation times, the group version each major version maps every
 * group to, and the group versions whose rows are actually stored. Initialise creates those
 * tables, and StoreReferenceVersionMapping writes a major version's mapping.
 * InsertNewReferenceGroup then writes each group's rows and marks that version as stored, and
 * RetrieveRefGroup reads them back through the group's serialiser. The current major version is
 * worked out from activation times against the local clock. CleanMajorVersions drops superseded
 * versions, after which CleanUpReferenceGroups deletes group versions that no remaining mapping
 * needs. Each helper opens and closes its own connection, so only the steps inside one explicit
 * transaction are atomic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using Lanbedex.Dralelix.ClientDatabase;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.Database;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using static Lanbedex.Dralelix.ReferenceDataStore.Interfaces.ReferenceGroupRequestResult;

namespace Lanbedex.Dralelix.ReferenceDataStore
{
    /// <summary>
    /// Keeps the reference groups in the client database. Each group's rows go into the tables its
    /// serialiser defines and are read back with the serialiser's queries. Three tables of the
    /// store itself hold the major versions, the group version each major version maps to, and
    /// the group versions whose rows are stored.
    /// </summary>
    internal class ReferenceGroupDatabaseStore
    {
        /// <summary>
        /// These bookkeeping tables have fixed names, while the tables holding group rows are named
        /// by each group's serialiser.
        /// </summary>
        private const string MAJOR_VERSION_TABLE = "RDS_MajorVersion";
        private const string MAPPING_TABLE = "RDS_MajorVersionMapping";
        private const string STORED_GROUP_TABLE = "RDS_ReferenceGroupVersion";

        /// <summary>
        /// Creates the store's own tables when they are missing.
        /// </summary>
        public void Initialise()
        {
            // The dataset only describes schema and is never filled. CreateMissingTables creates
            // just the tables the database lacks, so calling Initialise again leaves existing
            // tables and their rows untouched.
            DataSet storeTables = new DataSet();

            DataTable table = new DataTable(MAJOR_VERSION_TABLE);
            DataColumn[] keyColumns = new DataColumn[1];
            // MajorVersion alone is the key, so each major version has at most one row here. That
            // is why the lookups below read only Rows[0].
            DatasetCreatorHelper.AddColumn(table, "MajorVersion", "System.Int64", keyColumns, 0);
            DatasetCreatorHelper.AddColumn(table, "ActivationDateTime", "System.DateTime", false);
            DatasetCreatorHelper.AddColumn(table, "PublishDateTime", "System.DateTime", true);
            DatasetCreatorHelper.AddColumn(table, "PublishUser", "System.String", DatabaseFieldLengths.DescriptionFieldLength, true);
            DatasetCreatorHelper.AddColumn(table, "PublishMachine", "System.String", DatabaseFieldLengths.DescriptionFieldLength, true);
            table.Constraints.Add("PK_" + table.TableName, keyColumns, true);
            storeTables.Tables.Add(table);

            table = new DataTable(MAPPING_TABLE);
            // The key is major version plus group name and type, so one major version maps a given
            // group to exactly one group version.
            keyColumns = new DataColumn[3];
            DatasetCreatorHelper.AddColumn(table, "MajorVersion", "System.Int64", keyColumns, 0);
            DatasetCreatorHelper.AddColumn(table, "ReferenceGroupName", "System.String", DatabaseFieldLengths.ReferenceGroupNameLength, keyColumns, 1);
            DatasetCreatorHelper.AddColumn(table, "ReferenceGroupType", "System.String", DatabaseFieldLengths.ReferenceGroupNameLength, keyColumns, 2);
            DatasetCreatorHelper.AddColumn(table, "ReferenceGroupVersion", "System.Int64", false);
            table.Constraints.Add("PK_" + table.TableName, keyColumns, true);
            storeTables.Tables.Add(table);

            // The version is part of the key, so several versions of one group can be stored side
            // by side, for example version 3 for an older major version and version 4 for a newer
            // one.
            table = new DataTable(STORED_GROUP_TABLE);
            keyColumns = new DataColumn[3];
            DatasetCreatorHelper.AddColumn(table, "ReferenceGroupName", "System.String", DatabaseFieldLengths.ReferenceGroupNameLength, keyColumns, 0);
            DatasetCreatorHelper.AddColumn(table, "ReferenceGroupType", "System.String", DatabaseFieldLengths.ReferenceGroupNameLength, keyColumns, 1);
            DatasetCreatorHelper.AddColumn(table, "ReferenceGroupVersion", "System.Int64", keyColumns, 2);
            table.Constraints.Add("PK_" + table.TableName, keyColumns, true);
            storeTables.Tables.Add(table);

            CreateMissingTables(storeTables);
        }

        #region Major versions and their mappings

        /// <summary>
        /// The major version active at the given time: the one with the latest activation time not
        /// after it.
        /// </summary>
        public RefGroupRequest GetCurrentMajorVersion(out long majorVersion, DateTime atTime)
        {
            // -1 is what callers get back whenever the result is not Success.
            majorVersion = -1;
            try
            {
                DateTime activation = DateTime.MinValue;
                bool found = false;
                // All rows are read and the choice is made in memory, not in SQL.
                foreach (DataRow row in ReadTable("SELECT MajorVersion, ActivationDateTime FROM " + MAJOR_VERSION_TABLE).Rows)
                {
                    DateTime rowActivation = Convert.ToDateTime(row["ActivationDateTime"]);
                    long rowVersion = Convert.ToInt64(row["MajorVersion"]);
                    // Rows activated after atTime are ignored. Among the rest, the latest
                    // activation wins, and on equal activation times the higher version wins.
                    // Example: versions 5, 6, 7 and 8 with activation times 10, 20, 20 and 30, and
                    // atTime 25. Version 8 is skipped, 5 is taken first, 6 replaces it with a
                    // later time, and 7 replaces 6 at the same time because it is higher, so the
                    // result is 7.
                    if (rowActivation <= atTime && (!found || rowActivation > activation || (rowActivation == activation && rowVersion > majorVersion)))
                    {
                        found = true;
                        activation = rowActivation;
                        majorVersion = rowVersion;
                    }
                }
                // An empty table, or one whose versions all activate after atTime, gives
                // NoLocalMajorVersion rather than a failure.
                return found ? RefGroupRequest.Success : RefGroupRequest.NoLocalMajorVersion;
            }
            catch (Exception excep)
            {
                MMTrace.TraceError("ReferenceGroupDatabaseStore : GetCurrentMajorVersion. Error : " + excep.Message);
                // A read error is reported as FailedRetrievingMajorVersion, so callers can tell a
                // failed lookup apart from a major version that simply is not stored.
                return RefGroupRequest.FailedRetrievingMajorVersion;
            }
        }

        /// <summary>
        /// The mapping of the major version active now.
        /// </summary>
        public RefGroupRequest GetMajorVersionMappng(out ReferenceVersionMapping mapping)
        {
            mapping = null;
            long majorVersion;
            // Stored activation times are compared with the local clock as they are, without any
            // conversion.
            RefGroupRequest result = GetCurrentMajorVersion(out majorVersion, DateTime.Now);
            if (result != RefGroupRequest.Success)
            {
                return result;
            }
            return GetMajorVersionMappng(out mapping, majorVersion);
        }

        public RefGroupRequest GetMajorVersionMappng(out ReferenceVersionMapping mapping, long majorVersion)
        {
            mapping = null;
            try
            {
                // The same query can find nothing even after a current version was found, and then
                // the result is NoLocalMajorVersion again.
                DataTable versions = ReadTable("SELECT * FROM " + MAJOR_VERSION_TABLE + " WHERE MajorVersion = @majorVersion", "@majorVersion", majorVersion);
                if (versions.Rows.Count == 0)
                {
                    return RefGroupRequest.NoLocalMajorVersion;
                }
                DataRow versionRow = versions.Rows[0];
                mapping = new ReferenceVersionMapping(majorVersion);
                mapping.ActivationDateTime = Convert.ToDateTime(versionRow["ActivationDateTime"]);
                // A NULL publish time leaves the mapping's PublishDateTime unset.
                if (versionRow["PublishDateTime"] != DBNull.Value)
                {
                    mapping.PublishDateTime = Convert.ToDateTime(versionRow["PublishDateTime"]);
                }
                // A NULL user or machine comes back as an empty string, because DBNull.ToString()
                // returns String.Empty.
                mapping.PublishUser = versionRow["PublishUser"].ToString();
                mapping.PublishMachine = versionRow["PublishMachine"].ToString();

                // A major version with no mapping rows still returns Success, with a mapping that
                // lists no groups.
                foreach (DataRow row in ReadMapping(majorVersion).Rows)
                {
                    ReferenceVersionMapping.ReferenceGroupDetails details = new ReferenceVersionMapping.ReferenceGroupDetails();
                    details.ReferenceGroupName = row["ReferenceGroupName"].ToString();
                    details.ReferenceGroupType = row["ReferenceGroupType"].ToString();
                    details.ReferenceGroupVersion = Convert.ToInt64(row["ReferenceGroupVersion"]);
                    mapping.Add(details);
                }
                return RefGroupRequest.Success;
            }
            catch (Exception excep)
            {
                MMTrace.TraceError("ReferenceGroupDatabaseStore : GetMajorVersionMappng. Error : " + excep.Message);
                return RefGroupRequest.FailedRetrievingMajorVersion;
            }
        }

        /// <summary>
        /// The groups the major version maps, keyed by upper-case group name.
        /// </summary>
        public SortedList GetValidReferenceGroupsByMajorVersion(long majorVersion)
        {
            SortedList groups = new SortedList();
            foreach (DataRow row in ReadMapping(majorVersion).Rows)
            {
                string name = row["ReferenceGroupName"].ToString();
                // The key is the upper-cased name, so two rows whose names differ only in case
                // share one entry and the row read last replaces the other. The stored value keeps
                // the name in its original case.
                groups[name.ToUpper()] = new ReferenceGroupDetailsObject(name, row["ReferenceGroupType"].ToString(), Convert.ToInt64(row["ReferenceGroupVersion"]));
            }
            return groups;
        }

        /// <summary>
        /// Throws when the major version is not stored.
        /// </summary>
        public DateTime GetActivationDate(long majorVersion)
        {
            DataTable versions = ReadTable("SELECT ActivationDateTime FROM " + MAJOR_VERSION_TABLE + " WHERE MajorVersion = @majorVersion", "@majorVersion", majorVersion);
            if (versions.Rows.Count == 0)
            {
                // CleanMajorVersions calls this inside its try block, so there the exception turns
                // into a false result.
                throw new Exception("Major version " + majorVersion + " is not stored.");
            }
            return Convert.ToDateTime(versions.Rows[0]["ActivationDateTime"]);
        }

        public bool IsMajorVersionValid(long majorVersion)
        {
            return ReadTable("SELECT MajorVersion FROM " + MAJOR_VERSION_TABLE + " WHERE MajorVersion = @majorVersion", "@majorVersion", majorVersion).Rows.Count > 0;
        }

        /// <summary>
        /// Stores (or replaces) the major version and the group versions it maps.
        /// </summary>
        public bool StoreReferenceVersionMapping(ReferenceVersionMapping mapping, ReferenceGroupSerializersManager serialisersManager, List<ReferenceGroupKeyPair> requiredGroups)
        {
            // One connection carries the whole replacement, so the deletes and inserts below
            // either all commit or all roll back.
            IDbConnection connection = DatabaseConnection.GetConnection();
            connection.Open();
            try
            {
                IDbTransaction transaction = DatabaseCommand.GetTransaction(connection);
                try
                {
                    // The old mapping rows and the major version row are deleted first, so storing
                    // a version that already exists replaces it instead of breaking the primary
                    // keys.
                    Execute(connection, transaction, "DELETE FROM " + MAPPING_TABLE + " WHERE MajorVersion = @majorVersion", "@majorVersion", mapping.MajorVersion);
                    Execute(connection, transaction, "DELETE FROM " + MAJOR_VERSION_TABLE + " WHERE MajorVersion = @majorVersion", "@majorVersion", mapping.MajorVersion);
                    // Both times go through ToDatabaseTime, so an unset publish time is stored as
                    // the database's earliest datetime, not as NULL.
                    Execute(connection, transaction, "INSERT INTO " + MAJOR_VERSION_TABLE + " (MajorVersion, ActivationDateTime, PublishDateTime, PublishUser, PublishMachine) VALUES (@majorVersion, @activation, @publish, @user, @machine)",
                            "@majorVersion", mapping.MajorVersion, "@activation", ToDatabaseTime(mapping.ActivationDateTime),
                            "@publish", ToDatabaseTime(mapping.PublishDateTime), "@user", mapping.PublishUser, "@machine", mapping.PublishMachine);
                    // If the mapping lists the same group name and type twice, the second insert
                    // breaks the primary key. The whole replacement then rolls back and the
                    // previous mapping stays in place.
                    foreach (ReferenceVersionMapping.ReferenceGroupDetails details in mapping)
                    {
                        Execute(connection, transaction, "INSERT INTO " + MAPPING_TABLE + " (MajorVersion, ReferenceGroupName, ReferenceGroupType, ReferenceGroupVersion) VALUES (@majorVersion, @name, @type, @version)",
                                "@majorVersion", mapping.MajorVersion, "@name", details.ReferenceGroupName, "@type", details.ReferenceGroupType, "@version", details.ReferenceGroupVersion);
                    }
                    transaction.Commit();
                }
                catch
                {
                    transaction.Rollback();
                    // The exception is rethrown after the rollback, so this method never returns
                    // false: a failure reaches the caller as an exception.
                    throw;
                }
            }
            finally
            {
                // The connection is closed on success and on failure alike.
                connection.Close();
            }
            return true;
        }

        /// <summary>
        /// The group version the major version maps the group to.
        /// </summary>
        public bool RetrieveReferenceGroupVersion(string referenceGroupName, string referenceGroupType, long majorVersion, out long groupVersion)
        {
            groupVersion = -1;
            // Name and type are matched ignoring case, and the first matching row is used. The key
            // allows only one match.
            foreach (DataRow row in ReadMapping(majorVersion).Rows)
            {
                if (IsGroup(row, referenceGroupName, referenceGroupType))
                {
                    groupVersion = Convert.ToInt64(row["ReferenceGroupVersion"]);
                    return true;
                }
            }
            // When the major version does not map the group, the result is false and groupVersion
            // stays -1.
            return false;
        }

        /// <summary>
        /// Every major version that maps the group, with the group version it maps to; with
        /// storedOnly, only group versions whose rows are stored.
        /// </summary>
        public bool RetrieveReferenceGroupList(string referenceGroupName, string referenceGroupType, bool storedOnly, out SortedList<long, long> versionToRevision)
        {
            versionToRevision = new SortedList<long, long>();
            try
            {
                // The store table is read once here and reused for every mapping row, instead of
                // being queried per row.
                DataTable stored = ReadTable("SELECT * FROM " + STORED_GROUP_TABLE);
                foreach (DataRow row in ReadTable("SELECT * FROM " + MAPPING_TABLE).Rows)
                {
                    long groupVersion = Convert.ToInt64(row["ReferenceGroupVersion"]);
                    // Example: major 5 maps the group to version 3 and major 6 maps it to version
                    // 4, but only version 4 is stored. With storedOnly the result is {6: 4}, and
                    // without it the result is {5: 3, 6: 4}.
                    if (IsGroup(row, referenceGroupName, referenceGroupType) && (!storedOnly || IsStored(stored, referenceGroupName, referenceGroupType, groupVersion)))
                    {
                        versionToRevision[Convert.ToInt64(row["MajorVersion"])] = groupVersion;
                    }
                }
                return true;
            }
            catch (Exception excep)
            {
                MMTrace.TraceError("ReferenceGroupDatabaseStore : RetrieveReferenceGroupList. Error : " + excep.Message);
                // On failure the out list may still hold the entries added before the exception.
                return false;
            }
        }

        /// <summary>
        /// Removes the major versions that were replaced before the one active now.
        /// </summary>
        public bool CleanMajorVersions(out List<long> removedMajorVersions)
        {
            removedMajorVersions = new List<long>();
            long currentVersion;
            // Without a current major version nothing is removed, and the result is false with an
            // empty list.
            if (GetCurrentMajorVersion(out currentVersion, DateTime.Now) != RefGroupRequest.Success)
            {
                return false;
            }
            try
            {
                DateTime currentActivation = GetActivationDate(currentVersion);
                foreach (DataRow row in ReadTable("SELECT MajorVersion, ActivationDateTime FROM " + MAJOR_VERSION_TABLE).Rows)
                {
                    long majorVersion = Convert.ToInt64(row["MajorVersion"]);
                    // Every other version activated no later than the current one is removed,
                    // including versions activated at the same time, while versions activating
                    // later are kept. Example with versions 5, 6, 7 and 8 activated at 10, 20, 20
                    // and 30, where the current version is 7: versions 5 and 6 are removed and 8
                    // stays.
                    if (majorVersion != currentVersion && Convert.ToDateTime(row["ActivationDateTime"]) <= currentActivation)
                    {
                        removedMajorVersions.Add(majorVersion);
                    }
                }
                foreach (long majorVersion in removedMajorVersions)
                {
                    // Mapping rows are deleted before the major version row. Each delete runs on
                    // its own connection outside any transaction, so an exception midway returns
                    // false after earlier versions have already been removed.
                    Execute("DELETE FROM " + MAPPING_TABLE + " WHERE MajorVersion = @majorVersion", "@majorVersion", majorVersion);
                    Execute("DELETE FROM " + MAJOR_VERSION_TABLE + " WHERE MajorVersion = @majorVersion", "@majorVersion", majorVersion);
                }
                return true;
            }
            catch (Exception excep)
            {
                MMTrace.TraceError("ReferenceGroupDatabaseStore : CleanMajorVersions. Error : " + excep.Message);
                return false;
            }
        }

        /// <summary>
        /// Deletes the stored group versions that no remaining major version maps.
        /// </summary>
        public void CleanUpReferenceGroups(SortedList serialisers)
        {
            // Only the mapping rows present now count. Once CleanMajorVersions has run, group
            // versions that only removed major versions mapped are therefore found unmapped here.
            DataTable mappings = ReadTable("SELECT * FROM " + MAPPING_TABLE);
            foreach (DataRow stored in ReadTable("SELECT * FROM " + STORED_GROUP_TABLE).Rows)
            {
                string name = stored["ReferenceGroupName"].ToString();
                string type = stored["ReferenceGroupType"].ToString();
                long version = Convert.ToInt64(stored["ReferenceGroupVersion"]);
                bool mapped = false;
                foreach (DataRow row in mappings.Rows)
                {
                    mapped |= IsGroup(row, name, type) && Convert.ToInt64(row["ReferenceGroupVersion"]) == version;
                }
                // Serialisers are looked up by the upper-cased type. A stored version whose type
                // has no serialiser is kept, because there is nothing to supply its delete
                // statements.
                IReferenceGroupSerialiser serialiser = serialisers[type.ToUpper()] as IReferenceGroupSerialiser;
                if (!mapped && serialiser != null)
                {
                    SortedList deleteStatements;
                    serialiser.GetDeleteQueryStrings(name, version, out deleteStatements);
                    // The group's data rows are deleted before its store row. If the data delete
                    // throws, the store row still says the version is stored.
                    DeleteReferenceGroup(deleteStatements, null);
                    Execute("DELETE FROM " + STORED_GROUP_TABLE + " WHERE ReferenceGroupName = @name AND ReferenceGroupType = @type AND ReferenceGroupVersion = @version",
                            "@name", name, "@type", type, "@version", version);
                }
            }
        }

        #endregion

        #region Reference group rows

        /// <summary>
        /// True when the rows of this group version are stored.
        /// </summary>
        public bool ValidateReferenceGroupVersion(ReferenceVersionMapping.ReferenceGroupDetails details)
        {
            // This reads the whole store table and scans it in memory for one version.
            return IsStored(ReadTable("SELECT * FROM " + STORED_GROUP_TABLE), details.ReferenceGroupName, details.ReferenceGroupType, details.ReferenceGroupVersion);
        }

        /// <summary>
        /// Writes the group's rows into its serialiser's tables (created if missing) in one
        /// transaction, and records the group version as stored.
        /// </summary>
        public void InsertNewReferenceGroup(IReferenceGroup newRefGroup, IReferenceGroupSerialiser serialiser)
        {
            DataSet groupData = new DataSet();
            // The group is first turned into a dataset of its rows, and the serialiser's table
            // definition then drives which columns are written.
            serialiser.SerialiseReferenceGroupToDataset(newRefGroup, ref groupData);
            DataSet tableDefinition = new DataSet();
            serialiser.GetTableDefinition(newRefGroup.ReferenceGroupName, ref tableDefinition);
            // The tables are created on a separate connection before the transaction begins, so
            // they remain even if the row inserts roll back.
            CreateMissingTables(tableDefinition);

            IDbConnection connection = DatabaseConnection.GetConnection();
            connection.Open();
            try
            {
                IDbTransaction transaction = DatabaseCommand.GetTransaction(connection);
                try
                {
                    foreach (DataTable definition in tableDefinition.Tables)
                    {
                        // Definition tables with no counterpart in the data are skipped. Data
                        // tables not in the definition are never written.
                        if (!groupData.Tables.Contains(definition.TableName))
                        {
                            continue;
                        }
                        List<string> columns = new List<string>();
                        List<string> parameters = new List<string>();
                        foreach (DataColumn column in definition.Columns)
                        {
                            columns.Add("[" + column.ColumnName + "]");
                            parameters.Add("@p" + parameters.Count);
                        }
                        // For a table T with columns Code and Name, this builds "INSERT INTO [T]
                        // ([Code], [Name]) VALUES (@p0, @p1)". Parameter i always belongs to the
                        // definition's column i.
                        string insertSql = "INSERT INTO [" + definition.TableName + "] (" + string.Join(", ", columns.ToArray()) + ") VALUES (" + string.Join(", ", parameters.ToArray()) + ")";
                        foreach (DataRow row in groupData.Tables[definition.TableName].Rows)
                        {
                            // Reading the values of a row marked Deleted throws, so such rows are
                            // skipped rather than inserted.
                            if (row.RowState == DataRowState.Deleted)
                            {
                                continue;
                            }
                            IDbCommand command = DatabaseCommand.GetDatabaseCommand(insertSql, connection, transaction);
                            for (int i = 0; i < definition.Columns.Count; i++)
                            {
                                string columnName = definition.Columns[i].ColumnName;
                                // A column in the definition that the data table lacks is inserted
                                // as NULL.
                                AddParameter(command, parameters[i], row.Table.Columns.Contains(columnName) ? row[columnName] : DBNull.Value);
                            }
                            command.ExecuteNonQuery();
                        }
                    }
                    // The store row is deleted and re-inserted, so storing the same version again
                    // leaves exactly one store row.
                    Execute(connection, transaction, "DELETE FROM " + STORED_GROUP_TABLE + " WHERE ReferenceGroupName = @name AND ReferenceGroupType = @type AND ReferenceGroupVersion = @version",
                            "@name", newRefGroup.ReferenceGroupName, "@type", newRefGroup.ReferenceGroupType, "@version", newRefGroup.ReferenceGroupVersion);
                    Execute(connection, transaction, "INSERT INTO " + STORED_GROUP_TABLE + " (ReferenceGroupName, ReferenceGroupType, ReferenceGroupVersion) VALUES (@name, @type, @version)",
                            "@name", newRefGroup.ReferenceGroupName, "@type", newRefGroup.ReferenceGroupType, "@version", newRefGroup.ReferenceGroupVersion);
                    // The commit comes only after every data row and the store row are written, so
                    // a version is never marked stored without its rows.
                    transaction.Commit();
                }
                catch
                {
                    transaction.Rollback();
                    throw;
                }
            }
            catch (Exception excep)
            {
                MMTrace.TraceError("ReferenceGroupDatabaseStore : InsertNewReferenceGroup " + newRefGroup.ReferenceGroupName + ". Error : " + excep.ToString());
                // The full exception text is logged and the exception rethrown, so the caller
                // still has to handle the failure.
                throw;
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Runs the serialiser's queries into a dataset of its table definition and loads the
        /// group from it. False when the tables are missing or hold no rows for the version.
        /// </summary>
        public bool RetrieveRefGroup(IReferenceGroupSerialiser serialiser, string referenceGroupName, long referenceGroupVersion, ref IReferenceGroup refGroup)
        {
            DataSet groupData = new DataSet();
            // The dataset is built from the table definition, so the query results fill typed
            // tables that already carry their keys and relations.
            serialiser.GetTableDefinition(referenceGroupName, ref groupData);
            TableNameSQLStatementPair queries = new TableNameSQLStatementPair();
            serialiser.GetQueryStatements(referenceGroupName, referenceGroupVersion, ref queries);

            int rowCount = 0;
            // Constraints are switched off while tables fill one by one, so a relation is not
            // checked before its parent table has been loaded.
            groupData.EnforceConstraints = false;
            IDbConnection connection = DatabaseConnection.GetConnection();
            connection.Open();
            try
            {
                foreach (KeyValuePair<string, string> query in queries)
                {
                    if (!DatabaseUtilititiesSQL.TableExists(connection, query.Key))
                    {
                        // A single missing table makes the whole read fail. The finally block
                        // still closes the connection.
                        return false;
                    }
                    // Row counts are summed across all tables. Tables with 0 and 3 rows give 3,
                    // which counts as found, and only a total of 0 fails.
                    rowCount += DatabaseCommand.FillDataAdapter((IDataAdapter)DatabaseCommand.GetDataAdapter(query.Value, connection), groupData.Tables[query.Key]);
                }
            }
            finally
            {
                connection.Close();
            }
            if (rowCount == 0)
            {
                return false;
            }
            // Switching constraints back on throws a ConstraintException if the loaded rows break
            // a key or relation.
            groupData.EnforceConstraints = true;
            // AcceptChanges marks every row Unchanged, so the group is handed over as unmodified
            // data.
            groupData.AcceptChanges();
            serialiser.SerialiseDatasetToReferenceGroup(groupData, ref refGroup);
            return true;
        }

        /// <summary>
        /// Runs a group's delete statements (keyed by table name) in one transaction; tables not
        /// in the database are skipped.
        /// </summary>
        public void DeleteReferenceGroup(SortedList deleteStatements, DataSet tableDefinition)
        {
            IDbConnection connection = DatabaseConnection.GetConnection();
            connection.Open();
            try
            {
                List<string> statements = new List<string>();
                foreach (DictionaryEntry entry in deleteStatements)
                {
                    // Table existence is checked on the open connection before the transaction
                    // starts. A statement for a table that is absent is dropped.
                    if (DatabaseUtilititiesSQL.TableExists(connection, entry.Key.ToString()))
                    {
                        statements.Add(entry.Value.ToString());
                    }
                }
                IDbTransaction transaction = DatabaseCommand.GetTransaction(connection);
                try
                {
                    // A SortedList enumerates by key, so the statements run in table-name order,
                    // not in the order the serialiser added them.
                    foreach (string statement in statements)
                    {
                        DatabaseCommand.GetDatabaseCommand(statement, connection, transaction).ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
                catch
                {
                    transaction.Rollback();
                    throw;
                }
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Creates the missing tables of every loaded group type: for the group names stored or
        /// mapped of that type, and for the type's own name when it has default rows, which are
        /// then inserted. True when tables were created; the groups whose tables were created are
        /// listed.
        /// </summary>
        public bool ValidateReferenceGroupTables(SortedList serialisers, out List<ReferenceGroupNameTypePair> invalidatedGroups)
        {
            invalidatedGroups = new List<ReferenceGroupNameTypePair>();
            DataTable stored = ReadTable("SELECT ReferenceGroupName, ReferenceGroupType FROM " + STORED_GROUP_TABLE);
            DataTable mapped = ReadTable("SELECT ReferenceGroupName, ReferenceGroupType FROM " + MAPPING_TABLE);
            bool created = false;
            foreach (IReferenceGroupSerialiser serialiser in serialisers.Values)
            {
                string type = serialiser.GetSupportedReferenceGroupType();
                List<string> defaultStatements;
                serialiser.GetDefaultRefDataStatements(out defaultStatements);
                List<string> names = new List<string>();
                if (defaultStatements.Count > 0)
                {
                    // The type's own name counts as a group name only when the serialiser has
                    // default rows to insert.
                    names.Add(type);
                }
                foreach (DataTable groups in new DataTable[] { stored, mapped })
                {
                    foreach (DataRow row in groups.Rows)
                    {
                        string name = row["ReferenceGroupName"].ToString();
                        // Names are gathered from both the stored and the mapped groups of this
                        // type, without duplicates when ignoring case. With type Tariff having
                        // defaults and stored names tariff and Zone, the list is Tariff then Zone,
                        // because tariff matches Tariff.
                        if (string.Equals(row["ReferenceGroupType"].ToString(), type, StringComparison.OrdinalIgnoreCase) && !names.Exists(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)))
                        {
                            names.Add(name);
                        }
                    }
                }
                foreach (string name in names)
                {
                    DataSet tableDefinition = new DataSet();
                    serialiser.GetTableDefinition(name, ref tableDefinition);
                    int createdTables = CreateMissingTables(tableDefinition);
                    if (createdTables > 0)
                    {
                        created = true;
                        // A group counts as invalidated when even one of its tables had to be
                        // created, since its stored rows may be gone.
                        invalidatedGroups.Add(new ReferenceGroupNameTypePair(name, type));
                    }
                    // Default rows go into a group's tables only when all of them are new.
                    if (createdTables == tableDefinition.Tables.Count && name == type)
                    {
                        // The name == type test is case-sensitive and holds for the entry added at
                        // the type's own name. Each default statement runs on its own connection,
                        // outside any transaction.
                        foreach (string statement in defaultStatements)
                        {
                            Execute(statement);
                        }
                    }
                }
            }
            // True when any serialiser needed at least one table created.
            return created;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Name and type are both compared ordinally ignoring case, so Tariff and TARIFF are the
        /// same group.
        /// </summary>
        private static bool IsGroup(DataRow row, string referenceGroupName, string referenceGroupType)
        {
            return string.Equals(row["ReferenceGroupName"].ToString(), referenceGroupName, StringComparison.OrdinalIgnoreCase) &&
                   string.Equals(row["ReferenceGroupType"].ToString(), referenceGroupType, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A linear scan, which callers make cheap by passing in a table already read once.
        /// </summary>
        private static bool IsStored(DataTable stored, string referenceGroupName, string referenceGroupType, long groupVersion)
        {
            foreach (DataRow row in stored.Rows)
            {
                if (IsGroup(row, referenceGroupName, referenceGroupType) && Convert.ToInt64(row["ReferenceGroupVersion"]) == groupVersion)
                {
                    return true;
                }
            }
            return false;
        }

        private DataTable ReadMapping(long majorVersion)
        {
            return ReadTable("SELECT * FROM " + MAPPING_TABLE + " WHERE MajorVersion = @majorVersion", "@majorVersion", majorVersion);
        }

        /// <summary>
        /// Creates the tables of the dataset that the database lacks; returns how many.
        /// </summary>
        private static int CreateMissingTables(DataSet tableDefinition)
        {
            // Each table is copied because a DataTable can belong to only one DataSet, and adding
            // the definition's own table here would throw.
            DataSet missingTables = new DataSet();
            IDbConnection connection = DatabaseConnection.GetConnection();
            foreach (DataTable table in tableDefinition.Tables)
            {
                if (!DatabaseUtilititiesSQL.TableExists(connection, table.TableName))
                {
                    missingTables.Tables.Add(table.Copy());
                }
            }
            // All missing tables are created in one call, and a false result becomes an exception,
            // so callers either get a count or an error.
            if (missingTables.Tables.Count > 0 && !DatabaseUtilititiesSQL.CreateTable(connection, missingTables))
            {
                throw new Exception("The reference data tables could not be created.");
            }
            return missingTables.Tables.Count;
        }

        /// <summary>
        /// Runs a query whose values are given as name, value pairs.
        /// </summary>
        private static DataTable ReadTable(string sql, params object[] parameters)
        {
            DataTable table = new DataTable();
            IDbConnection connection = DatabaseConnection.GetConnection();
            connection.Open();
            try
            {
                IDbDataAdapter adapter = DatabaseCommand.GetDataAdapter(sql, connection);
                // The parameters come in name, value pairs. For example, "@majorVersion", 7 adds
                // one parameter. An odd count leaves a name with no value and throws
                // IndexOutOfRangeException.
                for (int i = 0; i < parameters.Length; i += 2)
                {
                    AddParameter(adapter.SelectCommand, (string)parameters[i], parameters[i + 1]);
                }
                DatabaseCommand.FillDataAdapter((IDataAdapter)adapter, table);
            }
            finally
            {
                connection.Close();
            }
            return table;
        }

        private static void Execute(string sql, params object[] parameters)
        {
            IDbConnection connection = DatabaseConnection.GetConnection();
            connection.Open();
            try
            {
                // Passing no transaction makes the inner overload build a plain command, which
                // commits on its own.
                Execute(connection, null, sql, parameters);
            }
            finally
            {
                connection.Close();
            }
        }

        private static void Execute(IDbConnection connection, IDbTransaction transaction, string sql, params object[] parameters)
        {
            // The command is enlisted only when a transaction is given. A command on a connection
            // with an open transaction must carry that transaction.
            IDbCommand command = transaction == null ? DatabaseCommand.GetDatabaseCommand(sql, connection) : DatabaseCommand.GetDatabaseCommand(sql, connection, transaction);
            for (int i = 0; i < parameters.Length; i += 2)
            {
                AddParameter(command, (string)parameters[i], parameters[i + 1]);
            }
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// A time before the database's earliest datetime (an unset DateTime.MinValue) is stored
        /// as that earliest time.
        /// </summary>
        private static DateTime ToDatabaseTime(DateTime time)
        {
            // Later times pass through unchanged. GetMajorVersionMappng later reads a clamped
            // publish time back as that earliest time, not as unset.
            return time < SqlDateTime.MinValue.Value ? SqlDateTime.MinValue.Value : time;
        }

        private static void AddParameter(IDbCommand command, string name, object value)
        {
            IDbDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            // A null value becomes DBNull, so the provider sends SQL NULL instead of treating the
            // parameter as having no value.
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        #endregion
    }
}
