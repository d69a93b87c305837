/*
 * Builds and maintains the local database tables for a message log, its parameters and a client id
 * record. Message log table names are prefixed with a caller-supplied identifier, so several
 * stores can share one database, while the client id table has a fixed name. Table shapes are
 * described as in-memory DataTables with keys and constraints and passed to
 * DatabaseUtilititiesSQL.CreateTable. Drops run DROP TABLE commands on the connection from
 * DatabaseConnection.GetConnection. Because the parameter table has a foreign key to the message
 * log, the drop paths in this class take the parameter table first, and creation puts both tables
 * into one DataSet.
 */
using System;
using System.Data;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.ClientDatabase;
using Lanbedex.Dralelix.Common.Database;

namespace Lanbedex.Dralelix.GeneralServices
{
    /// <summary>
    /// Create message log and client id table
    /// </summary>
    class DatabaseGeneralServicesStoreTableCreator
    {
        #region Constants

        //message log
        public const string TABLE_MESSAGE_LOG_NAME = "ClientMessageLog";
        /// <summary>
        /// The message id column is the log table's primary key and the parent side of the
        /// parameter table's foreign key.
        /// </summary>
        public const string MESSAGE_LOG_MESSAGE_ID_COLUMN = "MessageLogId";
        public const string MESSAGE_LOG_MODULE_ID_COLUMN = "ModuleId";
        public const string MESSAGE_LOG_USER_NAME_COLUMN = "UserName";
        public const string MESSAGE_LOG_DATETIME_COLUMN = "LogDateTime";
        public const string MESSAGE_LOG_SEVERITY_COLUMN = "Severity";
        public const string MESSAGE_LOG_ERROR_CODE_COLUMN = "MessageCode";
        public const string MESSAGE_LOG_ERROR_DETAILS_COLUMN = "MessageDetails";
        /// <summary>
        /// This column shares its name with the client table's id column, but no constraint built
        /// here links the two tables.
        /// </summary>
        public const string MESSAGE_LOG_CLIENT_ID_COLUMN = "ClientId";
        public const string MESSAGE_LOG_SHIFT_ID_COLUMN = "ShiftId";
        public const string MESSAGE_LOG_DELETE_PROCESSED_COLUMN = "DeleteWhenProcessed";
        public const string MESSAGE_LOG_PROCESS_STATE_COLUMN = "MessageProcessState";


        //message log parameters

        public const string TABLE_MESSAGE_LOG_PARAMETER_NAME = "ClientMessageLogParameters";
        public const string MESSAGE_PARAMS_ID_COLUMN = "MessageLogParametersId";
        /// <summary>
        /// This has the same text as MESSAGE_LOG_MESSAGE_ID_COLUMN. CreateForeignKeys relies on
        /// that when it finds the child column using the log constant.
        /// </summary>
        public const string MESSAGE_PARAMS_MESSAGE_ID_COLUMN = "MessageLogId";
        public const string MESSAGE_PARAMS_VALUE_COLUMN = "MessageLogParametersValue";
        public const string MESSAGE_PARAMS_INDEX_COLUMN = "MessageLogParametersIndex";

        /// <summary>
        /// This table name takes no identifier prefix, so every message store shares one client id
        /// table.
        /// </summary>
        public const string TABLE_CLIENT_NAME = "LocalClientId";
        public const string CLIENT_ID_COLUMN = "ClientId";
        public const string CLIENT_MACHINE_NAME_COLUMN = "ClientMachineName";
        public const string CLIENT_APP_TYPE_COLUMN = "ClientAppType";
        public const string CLIENT_PROFILE_COLUMN = "ClientProfile";
        public const string CLIENT_USER_NAME_COLUMN = "ClientUserName";

        #endregion

        /// <summary>
        /// Describes the schema only and adds no rows. Every column rejects nulls, so a row must
        /// supply each value unless the column has a default. With identifier "Shop1", the table is
        /// "Shop1ClientMessageLog" and its key is "PKShop1ClientMessageLog".
        /// </summary>
        private static DataTable CreateMessageLogTable(string tableIdentifier, IDbConnection connObject)
        {
            DataTable messageLogTable = new DataTable(tableIdentifier + TABLE_MESSAGE_LOG_NAME);

            DataColumn col = new DataColumn(MESSAGE_LOG_MESSAGE_ID_COLUMN);
            // Type.GetType("System.Int64") resolves to long. The id is not auto-incremented here,
            // so each row needs a unique id of its own or the primary key rejects it.
            col.DataType = System.Type.GetType("System.Int64"); ;
            col.AllowDBNull = false;
            messageLogTable.Columns.Add(col);

            col = new DataColumn(MESSAGE_LOG_MODULE_ID_COLUMN);
            col.DataType = System.Type.GetType("System.String");
            // MaxLength applies to string columns: setting a longer value on a row of this
            // DataTable throws.
            col.MaxLength = 50;
            col.AllowDBNull = false;
            messageLogTable.Columns.Add(col);

            col = new DataColumn(MESSAGE_LOG_USER_NAME_COLUMN);
            col.DataType = System.Type.GetType("System.String");
            col.MaxLength = 50;
            col.AllowDBNull = false;
            messageLogTable.Columns.Add(col);

            col = new DataColumn(MESSAGE_LOG_DATETIME_COLUMN);
            col.DataType = System.Type.GetType("System.DateTime");
            col.AllowDBNull = false;
            messageLogTable.Columns.Add(col);

            col = new DataColumn(MESSAGE_LOG_SEVERITY_COLUMN);
            col.DataType = System.Type.GetType("System.String");
            col.MaxLength = 50;
            col.AllowDBNull = false;
            messageLogTable.Columns.Add(col);

            col = new DataColumn(MESSAGE_LOG_ERROR_CODE_COLUMN);
            col.DataType = System.Type.GetType("System.String");
            col.MaxLength = 50;
            col.AllowDBNull = false;
            messageLogTable.Columns.Add(col);

            col = new DataColumn(MESSAGE_LOG_ERROR_DETAILS_COLUMN);
            col.DataType = System.Type.GetType("System.String");
            col.MaxLength = 1000;
            col.AllowDBNull = false;
            messageLogTable.Columns.Add(col);

            col = new DataColumn(MESSAGE_LOG_CLIENT_ID_COLUMN);
            col.DataType = System.Type.GetType("System.Int32");
            col.AllowDBNull = false;
            messageLogTable.Columns.Add(col);

            col = new DataColumn(MESSAGE_LOG_SHIFT_ID_COLUMN);
            col.DataType = System.Type.GetType("System.String");
            col.MaxLength = 9;
            col.AllowDBNull = false;
            messageLogTable.Columns.Add(col);

            col = new DataColumn(MESSAGE_LOG_DELETE_PROCESSED_COLUMN);
            col.DataType = System.Type.GetType("System.Int32");
            col.AllowDBNull = false;
            // With a default of 0, rows added without this value still satisfy the non-null rule.
            col.DefaultValue = 0;
            messageLogTable.Columns.Add(col);



            col = new DataColumn(MESSAGE_LOG_PROCESS_STATE_COLUMN);
            col.DataType = System.Type.GetType("System.String");
            col.AllowDBNull = false;
            col.MaxLength = 50;
            // The default is the enum member's name as text, so new rows start as "Unprocessed",
            // and the state is stored as a string of up to 50 characters.
            col.DefaultValue = (Common.MessageProcessedStateConstants.MessageProcessedState.Unprocessed).ToString();
            messageLogTable.Columns.Add(col);


            // Passing true makes this the table's primary key. That also guarantees the uniqueness
            // a ForeignKeyConstraint needs on its parent column.
            DataColumn[] messagePkColumns = { messageLogTable.Columns[MESSAGE_LOG_MESSAGE_ID_COLUMN] };
            System.Data.Constraint keyConstraint = new UniqueConstraint(
                "PK" + tableIdentifier + TABLE_MESSAGE_LOG_NAME,
                messagePkColumns,
                true);
            messageLogTable.Constraints.Add(keyConstraint);

            return messageLogTable;
        }

        /// <summary>
        /// Describes the parameter table schema. For identifier "Shop1", the table is
        /// "Shop1ClientMessageLogParameters".
        /// </summary>
        private static DataTable CreateMessageLogParameterTable(string tableIdentifier, IDbConnection connObject)
        {
            DataTable messageLogParameterTable = new DataTable(tableIdentifier + TABLE_MESSAGE_LOG_PARAMETER_NAME);

            DataColumn col = new DataColumn(MESSAGE_PARAMS_ID_COLUMN);
            col.DataType = System.Type.GetType("System.Int32");
            col.AllowDBNull = false;
            // AutoIncrement fills this id in memory using the default seed of 0 and step of 1.
            col.AutoIncrement = true;
            messageLogParameterTable.Columns.Add(col);

            col = new DataColumn(MESSAGE_PARAMS_MESSAGE_ID_COLUMN);
            col.DataType = System.Type.GetType("System.Int64"); ;
            col.AllowDBNull = false;
            messageLogParameterTable.Columns.Add(col);

            col = new DataColumn(MESSAGE_PARAMS_VALUE_COLUMN);
            col.DataType = System.Type.GetType("System.String");
            col.AllowDBNull = false;
            col.MaxLength = 1000;
            messageLogParameterTable.Columns.Add(col);

            col = new DataColumn(MESSAGE_PARAMS_INDEX_COLUMN);
            col.DataType = System.Type.GetType("System.Int32");
            col.AllowDBNull = false;
            messageLogParameterTable.Columns.Add(col);

            // The key is the pair of generated id and message id, so the same parameter id can
            // recur under different messages.
            DataColumn[] pkColumns = { messageLogParameterTable.Columns[MESSAGE_PARAMS_ID_COLUMN], messageLogParameterTable.Columns[MESSAGE_PARAMS_MESSAGE_ID_COLUMN] };
            System.Data.Constraint keyConstraint = new UniqueConstraint(
                "PK" + tableIdentifier + TABLE_MESSAGE_LOG_PARAMETER_NAME,
                pkColumns,
                true);
            messageLogParameterTable.Constraints.Add(keyConstraint);

            return messageLogParameterTable;

        }

        /*
         * ***************** External methods *********************
         */

        public static bool VerifyStoreTables(string tableIdentifier)
        {
            // Keeps the two message tables as a matched pair. If both exist, it returns true and
            // changes nothing. If neither exists, both are created. If only one exists, that one
            // is dropped and both are rebuilt, which discards its rows. The method returns false
            // only when the foreign key cannot be built; exceptions from drops or creation
            // propagate to the caller.
            IDbConnection connObject = DatabaseConnection.GetConnection();

            bool result = false;

            bool tableExists = DatabaseUtilititiesSQL.TableExists(connObject, tableIdentifier + TABLE_MESSAGE_LOG_NAME);
            bool subTablesExist = DatabaseUtilititiesSQL.TableExists(connObject, tableIdentifier + TABLE_MESSAGE_LOG_PARAMETER_NAME);

            bool createTables = false;

            //if tables exist return true
            if (tableExists && subTablesExist != false)
            {
                result = true;
            }
            else//if tables dont exist create it
                if (!tableExists && !subTablesExist)
                {
                    createTables = true;
                }
                else
                {
                    //drop the sub table first
                    if (subTablesExist)
                    {
                        // The child table goes first so its foreign key cannot block the parent
                        // drop.
                        DropMessageLogParameterTable(tableIdentifier, connObject);
                    }

                    //drop the table
                    if (tableExists)
                    {
                        DropMessageLogTable(tableIdentifier, connObject);
                    }

                    createTables = true;
                }

            // Both tables must sit in one DataSet before CreateForeignKeys can relate their
            // columns.
            if (createTables)
            {
                //create the tables and subtables
                DataSet tableToJoin = new DataSet();

                //create tables
                tableToJoin.Tables.Add(CreateMessageLogTable(tableIdentifier, connObject));
                tableToJoin.Tables.Add(CreateMessageLogParameterTable(tableIdentifier, connObject));

                //create foreign keys
                if (CreateForeignKeys(tableToJoin, tableIdentifier))
                {
                    // The whole DataSet, tables and foreign key together, is handed over for
                    // creation. Result becomes true once this call returns.
                    DatabaseUtilititiesSQL.CreateTable(connObject, tableToJoin);
                    result = true;
                }
            }


            return result;
        }

        /// <summary>
        /// Delete all the message store tables
        /// </summary>
        /// <param name="tableIdentifier">The identifier for this instance of the table cretor for a particular message store - used to uniquly identify tables across instances and applications</param>
        /// <returns>True if deleted correctly otherwise false</returns>
        public static bool DropMessageStoreTables(string tableIdentifier)
        {
            // The parent table is dropped only if the parameter table drop reported true. Both
            // helpers return true or throw, so this returns true unless an exception escapes.
            IDbConnection connObject = DatabaseConnection.GetConnection();
            bool result = false;
            //drop the sub table first
            result = DropMessageLogParameterTable(tableIdentifier, connObject);

            //drop the parent 
            if (result)
            {
                result = DropMessageLogTable(tableIdentifier, connObject);
            }

            return result;
        }

        /// <summary>
        /// Returns true when the client id table was dropped or was already absent; failures
        /// surface as exceptions.
        /// </summary>
        public static bool DropClientIdTables()
        {
            IDbConnection connObject = DatabaseConnection.GetConnection();
            bool result = false;
            result = DropClientIdTable(connObject);
            return result;

        }

        /* ******************* Internal methods *************************
         */

        private static bool DropMessageLogTable(string tableIdentifier, IDbConnection connObject)
        {
            // A missing table counts as success. The shared connection is left closed whether the
            // drop succeeds or fails.
            string queryString = "DROP TABLE " + tableIdentifier + TABLE_MESSAGE_LOG_NAME;

            bool result = false;
            try
            {
                // Closing first means the Open below always starts from a closed connection,
                // whatever state the shared connection arrived in.
                if (connObject.State != System.Data.ConnectionState.Closed)
                {
                    connObject.Close();
                }

                if (DatabaseUtilititiesSQL.TableExists(connObject, tableIdentifier + TABLE_MESSAGE_LOG_NAME))
                {
                    connObject.Open();

                    IDbCommand command = DatabaseCommand.GetDatabaseCommand(queryString, connObject);

                    command.ExecuteNonQuery();

                    result = true;
                }
                else
                {
                    result = true;
                }
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                // The error is traced, with the SQL error number for SqlException, and then
                // rethrown, so callers see the exception rather than a false result.
                MMTrace.TraceError("An sql exception occurred while trying to drop the message table: " + e.Message + " " + e.Number);
                throw e;
            }
            catch (System.Exception e)
            {
                MMTrace.TraceError("An exception occurred while trying to drop the message table: " + e.Message);
                throw e;
            }
            finally
            {
                // Runs on every path, including after a rethrow, leaving the connection closed.
                connObject.Close();
            }

            return result;
        }

        /// <summary>
        /// Follows the same pattern as DropMessageLogTable for the parameter table. It must run
        /// before the parent drop while the foreign key still exists.
        /// </summary>
        private static bool DropMessageLogParameterTable(string tableIdentifier, IDbConnection connObject)
        {
            string queryString = "DROP TABLE " + tableIdentifier + TABLE_MESSAGE_LOG_PARAMETER_NAME;

            bool result = false;
            try
            {
                if (connObject.State != System.Data.ConnectionState.Closed)
                {
                    connObject.Close();
                }

                if (DatabaseUtilititiesSQL.TableExists(connObject, tableIdentifier + TABLE_MESSAGE_LOG_PARAMETER_NAME))
                {
                    connObject.Open();

                    IDbCommand command = DatabaseCommand.GetDatabaseCommand(queryString, connObject);

                    command.ExecuteNonQuery();

                }
                // Set whether or not the table existed, so reaching here always yields true.
                result = true;
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                MMTrace.TraceError("An sql exception occurred while trying to drop the message parameter table: " + e.Message + " " + e.Number);
                throw e;
            }
            catch (System.Exception e)
            {
                MMTrace.TraceError("An exception occurred while trying to drop the message parameter table: " + e.Message);
                throw e;
            }
            finally
            {
                connObject.Close();
            }

            return result;
        }

        /// <summary>
        /// Links the parameter table's MessageLogId to the log table's MessageLogId. Any failure is
        /// traced and reported as false, and VerifyStoreTables then creates nothing.
        /// </summary>
        private static bool CreateForeignKeys(DataSet tableToJoin, string tableIdentifier)
        {
            bool success = true;

            try
            {
                // For "Shop1" the constraint is named "FK_Shop1MESSAGELOGPARAMETERS_MESSAGELOG".
                // The child column is found using the log constant, whose text "MessageLogId"
                // matches the parameter table's column.
                ForeignKeyConstraint fkConstraintNotificationMessageParams = new ForeignKeyConstraint("FK_" + tableIdentifier +
                    "MESSAGELOGPARAMETERS_MESSAGELOG",
                    tableToJoin.Tables[tableIdentifier + TABLE_MESSAGE_LOG_NAME].Columns[MESSAGE_LOG_MESSAGE_ID_COLUMN],
                    tableToJoin.Tables[tableIdentifier + TABLE_MESSAGE_LOG_PARAMETER_NAME].Columns[MESSAGE_LOG_MESSAGE_ID_COLUMN]);

                // The constraint belongs to the child table, and adding it checks that both
                // columns belong to the same DataSet.
                tableToJoin.Tables[tableIdentifier + TABLE_MESSAGE_LOG_PARAMETER_NAME].Constraints.Add(fkConstraintNotificationMessageParams);



            }
            catch (System.Exception e)
            {
                //log the error
                MMTrace.TraceError("An error occurred while Creating the foreign keys: " + e.Message);
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Only checks whether the client table exists and does not compare its columns. Returns
        /// true if it is present; otherwise returns CreateTable's result for a fresh table.
        /// </summary>
        public static bool VerifyClientTable()
        {
            bool result = false;
            IDbConnection connObject = DatabaseConnection.GetConnection();
            if (DatabaseUtilititiesSQL.TableExists(connObject, TABLE_CLIENT_NAME))
            {
                result = true;
            }
            else
            {
                DataTable tableToCreate = CreateClientIdTable();
                result = DatabaseUtilititiesSQL.CreateTable(connObject, tableToCreate);

            }
            return result;
        }

        /// <summary>
        /// Describes the client table: an auto-incremented Int32 primary key named
        /// "PK_LocalClientId" plus four required strings of up to 50 characters each.
        /// </summary>
        private static DataTable CreateClientIdTable()
        {
            DataTable clientIdTable = new DataTable(TABLE_CLIENT_NAME);

            DataColumn col = new DataColumn(CLIENT_ID_COLUMN);
            col.DataType = System.Type.GetType("System.Int32");
            col.AllowDBNull = false;
            col.AutoIncrement = true;
            clientIdTable.Columns.Add(col);

            col = new DataColumn(CLIENT_MACHINE_NAME_COLUMN);
            col.DataType = System.Type.GetType("System.String");
            col.MaxLength = 50;
            col.AllowDBNull = false;
            clientIdTable.Columns.Add(col);

            col = new DataColumn(CLIENT_USER_NAME_COLUMN);
            col.DataType = System.Type.GetType("System.String");
            col.AllowDBNull = false;
            col.MaxLength = 50;
            clientIdTable.Columns.Add(col);

            col = new DataColumn(CLIENT_APP_TYPE_COLUMN);
            col.DataType = System.Type.GetType("System.String");
            col.AllowDBNull = false;
            col.MaxLength = 50;
            clientIdTable.Columns.Add(col);

            col = new DataColumn(CLIENT_PROFILE_COLUMN);
            col.DataType = System.Type.GetType("System.String");
            col.AllowDBNull = false;
            col.MaxLength = 50;
            clientIdTable.Columns.Add(col);

            DataColumn[] messagePkColumns = { clientIdTable.Columns[CLIENT_ID_COLUMN] };
            System.Data.Constraint keyConstraint = new UniqueConstraint(
                "PK_LocalClientId",
                messagePkColumns,
                true);
            clientIdTable.Constraints.Add(keyConstraint);

            return clientIdTable;

        }

        /// <summary>
        /// Uses the same close, check, open and drop sequence as the message table drops. The
        /// literal table name matches TABLE_CLIENT_NAME.
        /// </summary>
        private static bool DropClientIdTable(IDbConnection connObject)
        {
            string queryString = "DROP TABLE LocalClientId";

            bool result = false;
            try
            {
                if (connObject.State != System.Data.ConnectionState.Closed)
                {
                    connObject.Close();
                }

                if (DatabaseUtilititiesSQL.TableExists(connObject, TABLE_CLIENT_NAME))
                {
                    connObject.Open();

                    IDbCommand command = DatabaseCommand.GetDatabaseCommand(queryString, connObject);

                    command.ExecuteNonQuery();

                    result = true;
                }
                else
                {
                    result = true;
                }
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                MMTrace.TraceError("An sql exception occurred while trying to drop the client id table: " + e.Message + " " + e.Number);
                throw e;
            }
            catch (System.Exception e)
            {
                MMTrace.TraceError("An exception occurred while trying to drop the client id table: " + e.Message);
                throw e;
            }
            finally
            {
                connObject.Close();
            }

            return result;
        }
    }
}
