using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.Common.Database
{
    /// <summary>
    /// Utility code for database structuring used to try and abstract the database architecture away from
    /// SQL syntax. Should be improved over time.
    /// </summary>
    public class DatabaseUtilititiesSQL
    {

         /// <summary>
        /// Method to create a table based on the incoming DataSet.  Assumes the Tables may
        /// be more than one.  DataColumns should describe the primary key, RowState should be Added,
        /// and table and column names should comply to generally accepted schema naming conventions.
        /// </summary>
        /// <param name="connection">The active IDbConnection</param>
        /// <param name="dataSet">The DataSet to use for creating a table in the database</param>
        /// <returns>True on success, else False</returns>
        public static bool CreateTable(IDbConnection connection, DataSet dataSet)
        {
            bool success;
            try
            {
                ArrayList arrayConstraintStrings = new ArrayList();
                ArrayList arrayIndexStrings = new ArrayList();

                IDbCommand command = DatabaseCommand.GetDatabaseCommand("", connection);

                // CreateTable opens the connection itself, so it must be passed in closed; opening
                // an already open connection throws, which goes to the outer catch and is
                // rethrown. The finally block always closes it, even when a caller had it open
                // before.
                connection.Open();

                DataSet tempSet;
                string tableScript;
                for (int i = 0; i < dataSet.Tables.Count; i++)
                {
                    // Each table is copied into its own DataSet so the builders below see exactly
                    // one table. Copy() keeps columns and extended properties but drops foreign
                    // key constraints to other tables, so constraints are built from the original
                    // DataSet after this loop.
                    tempSet = new DataSet();
                    tempSet.Tables.Add(dataSet.Tables[i].Copy());

                    // An existing table is left untouched, but its constraints and indexes are
                    // still collected below and re-run; against an existing table those statements
                    // normally fail and are only traced.
                    if (!TableExists(connection, dataSet.Tables[i].TableName))
                    {
                        tableScript = BuildSQLTableString(tempSet);
                        command.CommandText = tableScript;

                        try
                        {
                            // A failed CREATE is traced and the loop continues, so one bad table
                            // does not stop the others; the method can still return true when
                            // nothing was created.
                            command.ExecuteNonQuery();
                        }
                        catch (Exception ex)
                        {
                            MMTrace.TraceError(ex.Message);
                        }
                    }


                    // Constraints and indexes are gathered for every table first and run only
                    // after all CREATE TABLE statements. A foreign key can then reference a table
                    // that comes later in the DataSet, since that table exists by the time the
                    // ALTER runs.
                    arrayIndexStrings.Add(BuildSQLIndexString(tempSet));
                }

                arrayConstraintStrings.Add(BuildSQLConstraintString(dataSet));

                // Each element is a list of statements, so the nesting is list, then
                // statement. Constraints run before indexes.
                foreach (ArrayList array in arrayConstraintStrings)
                {
                    foreach (string constraintScript in array)
                    {
                        // Empty strings are skipped so that no blank command is sent to the
                        // server.
                        if (constraintScript != "")
                        {
                            command.CommandText = constraintScript;
                            try
                            {
                                command.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                MMTrace.TraceError(ex.Message);
                            }
                        }
                    }
                }

                foreach (ArrayList array in arrayIndexStrings)
                {
                    foreach (string indexScript in array)
                    {
                        if (indexScript != "")
                        {
                            command.CommandText = indexScript;
                            try
                            {
                                command.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                MMTrace.TraceError(ex.Message);
                            }
                        }
                    }
                }

                // True only means no exception escaped; the individual statement failures above
                // are traced, not reported.
                success = true;
            }
            catch (Exception e)
            {
                success = false;
                MMTrace.TraceError(e.Message);

                // Rethrowing with "throw e" resets the stack trace to this method, so the trace
                // log is the place to look for the original location.
                throw e;
            }
            finally
            {
                connection.Close();
            }

            return success;
        }


        /// <summary>
        /// Method to create a table based on the incoming DataSet.  Assumes the Tables may
        /// be more than one.  DataColumns should describe the primary key, RowState should be Added,
        /// and table and column names should comply to generally accepted schema naming conventions.
        /// </summary>
        /// <param name="connection">The active IDbConnection</param>
        /// <param name="dataTable">The DataTable to use for creating a table in the database</param>
        /// <returns>True on success, else False</returns>
        public static bool CreateTable(IDbConnection connection, DataTable dataTable)
        {
            DataSet tempSet = new DataSet();
            // The table is copied because a DataTable that already belongs to another DataSet
            // cannot be added to a second one.
            tempSet.Tables.Add(dataTable.Copy());
            bool results =  CreateTable(connection, tempSet);

            // Clearing the tables lets the copy be released; the caller's table is never changed.
            tempSet.Tables.Clear();

            return results;
        }

        /// <summary>
        /// Method to convert any date to a SQL Server formatted string.
        /// </summary>
        /// <param name="dateTime">DateTime to convert</param>
        /// <returns>SQL datetime formatted string</returns>
        public static string ConvertToSQLInsertFormatNoUTCConversion(DateTime dateTime)
        {
            // Values after 2100-12-31 00:00 are capped to that date, so all later times collapse
            // to one value. There is no lower clamp and no UTC conversion here, so the local value
            // is written as given.
            DateTime goodMax = new DateTime(2100, 12, 31);

            if (dateTime > goodMax)
                dateTime = goodMax;

            //Stepped up precision in string, SQL DATETIME valid for all times to 3 ms.
            return dateTime.ToString("yyyyMMdd HH:mm:ss.fff");
        }

        /// <summary>
        /// Determines if a DateTime value falls within a valid
        /// range for SQL Server.
        /// 
        /// This function accounts for the range of a SQL Server
        /// DateTime type, not the vallid range of January 1, 
        /// 1753 through December 31, 9999.
        /// </summary>
        /// <param name="dateTime">Value to test</param>
        /// <returns>True if the value is valid, else False</returns>
        public static bool DateInValidRange(DateTime dateTime)
        {
            // Both bounds are exclusive, and the value is converted to UTC before it is compared.
            // So a local value near either end can fall inside or outside the range depending on
            // the machine's offset.
            DateTime min = new DateTime(1753, 01, 01, 12, 00, 00);
            DateTime max = new DateTime(9999, 12, 31, 11, 59, 59);

            //Validate that the date is within the acceptable range for SQL Server
            if(dateTime.ToUniversalTime() > min && dateTime.ToUniversalTime() < max)
                return true;

            return false;
        }

        /// <summary>
        /// Method to convert any date to a SQL Server formatted string.
        /// NOTE:  UTC Time conversion currently occurs with this Method.
        /// </summary>
        /// <param name="dateTime">DateTime to convert</param>
        /// <returns>SQL datetime formatted string</returns>
        public static string ConvertToSQLInsertFormat(DateTime dateTime)
        {
            // The value keeps its Kind, so a value that is already UTC is not shifted again;
            // ToUniversalTime treats an Unspecified value as local time.
            DateTime tempDateTime = new DateTime(dateTime.Ticks, dateTime.Kind);
            tempDateTime = tempDateTime.ToUniversalTime();
            DateTime goodMax = new DateTime(2100, 12, 31);
            // After conversion the value is clamped into 2000-01-01 to 2100-12-31, so every
            // earlier date, including DateTime.MinValue, is written as 20000101 00:00:00.000.
            DateTime goodMin = new DateTime(2000, 1, 1);

            if (tempDateTime > goodMax)
                tempDateTime = goodMax;

            if (tempDateTime < goodMin)
                tempDateTime = goodMin;

            //Stepped up precision in string, SQL DATETIME valid for all times to 3 ms.
            return tempDateTime.ToString("yyyyMMdd HH:mm:ss.fff");
        }
        
        
        /// <summary>
        /// Method to determine if a table exists for the specified table name.
        /// </summary>
        /// <param name="connection">The IDbConnection to use</param>
        /// <param name="tableName">Table name to check for existance</param>
        /// <returns>True if the table exists, else False</returns>
        public static bool TableExists(IDbConnection connection, string tableName)
        {
            bool returnValue = false;

            // The connection is closed again only if this method opened it, so CreateTable can
            // call this while it holds the connection open.
            bool alreadyOpen = (connection.State == ConnectionState.Open);

            try
            {
                if (!alreadyOpen)
                    connection.Open();

                // The match is on the name alone, in any schema, and follows the database
                // collation for case. A table with that name in any schema counts as existing.
                string sql = "SELECT TABLE_NAME " +
                                "FROM INFORMATION_SCHEMA.TABLES " +
                                "WHERE TABLE_NAME = @tableName";

                IDbCommand command = DatabaseCommand.GetDatabaseCommand(sql, connection);
                command.CommandType = System.Data.CommandType.Text;

                IDbDataParameter tableNameParameter = command.CreateParameter();
                tableNameParameter.ParameterName = "@tableName";
                // A null name is sent as DBNull. That matches no row, so the result is false.
                tableNameParameter.Value = (object)tableName ?? DBNull.Value;
                command.Parameters.Add(tableNameParameter);

                IDataReader reader = command.ExecuteReader();
                // The result is true when at least one row is returned.
                returnValue = reader.Read();

                reader.Close();
                reader.Dispose();

                command.Dispose();

            }
            catch (Exception e)
            {
                MMTrace.TraceError(e.ToString());
                throw e;
            }
            finally
            {
                //Close it if it wasn't open
                if (!alreadyOpen)
                    connection.Close();
            }

            return returnValue;
        }

        /// <summary>
        /// Method to encode a string per the SQL syntax
        /// </summary>
        /// <param name="s">String to encode</param>
        /// <returns>Encoded string</returns>
        public static string EncodeSQLStringElement(string s)
        {
            string retVal = s;
            // Only single quotes are doubled, as in O'Brien, which becomes O''Brien. The result is
            // meant for use inside a quoted string literal; a null input throws.
            retVal = retVal.Replace("'", "''");

            return retVal;
        }

        /// <summary>
        /// Method to compare two data tables, does a simple parse of the DataColumns
        /// collection and checks for like column names.
        /// </summary>
        /// <param name="comparingTable">The table object that is being compared ; pre-defined within configuration file</param>
        /// <param name="comparedToTable">The table object that we are comparing to, e.g. the version in database</param>
        /// <returns>True if they are the same, else False</returns>
        public static bool CompareDatabaseTables(DataTable comparingTable, DataTable comparedToTable)
        {
            bool retVal = true;

            if (comparingTable == null)
            {
                MMTrace.TraceError("CompareDatabaseTables : has null comparing Table");
                throw new InvalidOperationException("CompareDatabaseTables : has null comparing Table");
            }

            if (comparedToTable == null)
            {
                MMTrace.TraceError("CompareDatabaseTables : has null compared to Table");
                throw new InvalidOperationException("CompareDatabaseTables : has null compared to Table");
            }
            
            try
            {
                //First test for an equal length primary key
                if (comparedToTable.PrimaryKey.Length != comparingTable.PrimaryKey.Length)
                {
                    retVal = false;
                    MMTrace.TraceInformation("CompareDatabaseTables : Primary Key Length Different.",
                        TraceCategory.Status);
                }

                //Now check primary key columns and types are same
                if (retVal == true)
                {
                    for (int i = 0; i < comparedToTable.PrimaryKey.Length; i++)
                    {
                        // Key columns are compared by position, so the same columns in a different
                        // key order count as a difference.
                        if ((comparingTable.PrimaryKey[i].ColumnName != comparedToTable.PrimaryKey[i].ColumnName) || // --> primary key column name is not the same
                            (comparingTable.PrimaryKey[i].DataType != comparedToTable.PrimaryKey[i].DataType)) // --> primary key column type is not the same
                        {
                            MMTrace.TraceInformation("CompareDatabaseTables : Primary Key Columns and Types Different.",
                                TraceCategory.Status);
                            retVal = false;
                        }
                    }
                }

                //Now we would need to test for all columns in each table being equal to each other.  

                //First test: total column count equal for both comparingtable and comparedto
                if (retVal == true)
                {
                    // The count is checked before the per-column loop, so the loop only has to
                    // look for missing columns in one direction. Equal counts plus no missing
                    // names means the two column sets match by name.
                    if (comparedToTable.Columns.Count != comparingTable.Columns.Count)
                    {
                        MMTrace.TraceInformation("CompareDatabaseTables : Column Count Different.",
                            TraceCategory.Status);
                        retVal = false;
                    }
                }

                //First test for contains ALL of the columns, but not for more of them
                if (retVal == true)
                {
                    foreach (DataColumn column in comparedToTable.Columns)
                    {
                        // The name lookup in DataColumnCollection ignores case when there is no
                        // exact match.
                        if (comparingTable.Columns.Contains(column.ColumnName)) //---> check that comparingtable contains the comparedto column or no
                        {
                            if ((column.DataType != comparingTable.Columns[column.ColumnName].DataType) || //---> Check that the columns are the same Data type and Allow Null
                                (column.AllowDBNull != comparingTable.Columns[column.ColumnName].AllowDBNull))
                            {
                                retVal = false;
                                MMTrace.TraceInformation("CompareDatabaseTables : Column Data Type or Allow Null Different.",
                                    TraceCategory.Status);
                            }

                            // For string types, check the max length
                            if (retVal == true && (column.DataType == Type.GetType("System.String") ||
                                column.DataType == Type.GetType("System.Byte[]")))
                            {
                                if (column.MaxLength != comparingTable.Columns[column.ColumnName].MaxLength)
                                {
                                    MMTrace.TraceInformation("CompareDatabaseTables : Max Length Different.",
                                        TraceCategory.Status);
                                    retVal = false;
                                }
                            }
                        }
                        else
                        { //Failed to find column in compare table --> return false
                            // A missing column sets false without a trace message, unlike the
                            // other differences.
                            retVal = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("CompareDatabaseTables : encountered Error.  Details : "
                    + ex.ToString());
                throw ex;
            }

            return retVal;
        }

        #region Private Methods

        /// <summary>
        /// Method to get a string of the table structure of a table.
        /// </summary>
        /// <param name="dataSet"></param>
        /// <returns></returns>
        private static string BuildSQLTableString(DataSet dataSet)
        {
            string tableScript = "";

            foreach (DataTable table in dataSet.Tables)
            {
                // The script is built for every table in the set, but CreateTable passes exactly
                // one, so the result is a single CREATE statement.
                tableScript = tableScript + "Create table [" + table.TableName + "] ( ";

                foreach (DataColumn column in table.Columns)
                {
                    string colName = column.ColumnName;
                    string colType = GetSQLServerDatabaseType(column.DataType);
                    int colSize = column.MaxLength;

                    
                    string colNullable;
                    if (column.AllowDBNull)
                        colNullable = "NULL";
                    else
                        colNullable = "NOT NULL";

                    // colDefault is always empty, so it only adds spaces after a size.
                    string colDefault = "";

                    tableScript = tableScript + "[" + colName + "] ";
                    tableScript = tableScript + "[" + colType + "] ";
                    // A size is added only when MaxLength is set; columns other than strings and
                    // byte arrays keep -1. An unbounded string column has -1 too, so it gets
                    // [nvarchar] (max). For example, MaxLength 50
                    // gives [Name] [nvarchar] (50)  NULL,
                    if (colSize != -1)
                    {
                        tableScript = tableScript + "(" + (colSize.ToString()) + ") ";
                        tableScript = tableScript + " " + colDefault + " ";
                    }
                    else if (column.DataType == typeof(string))
                    {
                        tableScript = tableScript + "(max) ";
                    }
                    tableScript = tableScript + colNullable + ", ";
                }

                //Remove the extra comma / space
                tableScript = tableScript.Remove(tableScript.Length - 2, 2);

                tableScript = tableScript + " )";
            }

            return tableScript;
        }

        /// <summary>
        /// Method to get a string of table constraints of a table.
        /// </summary>
        /// <param name="dataSet"></param>
        /// <returns></returns>
        private static ArrayList BuildSQLConstraintString(DataSet dataSet)
        {
            ArrayList arrayConstraintList = new ArrayList();

            // colList and colArray are shared scratch space, passed by reference to both
            // processors; each one resets them before use.
            string colList = "";
            DataColumn[] colArray = null;

            // Unique and primary key constraints are added before foreign keys, so a key in this
            // table exists before any foreign key in the same set that points to it.
            ProcessUniqueConstraints(ref dataSet, ref arrayConstraintList,
                ref colList, ref colArray);

            ProcessForeignKeyConstraints(ref dataSet, ref arrayConstraintList,
                ref colList, ref colArray);

         
            return arrayConstraintList;
        }

        /// <summary>
        /// Processes Unique Constraints into a database friendly string for creation.
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="constraintArray"></param>
        /// <param name="colList"></param>
        /// <param name="colArray"></param>
        private static void ProcessUniqueConstraints(ref DataSet dataSet, ref ArrayList constraintArray, ref string colList, ref DataColumn[] colArray)
        {
            foreach (DataTable table in dataSet.Tables)
            {
                foreach (Constraint con in table.Constraints)
                {
                    //Not wanting foregin key relations which also appear here
                    if (!(con is ForeignKeyConstraint))
                    {
                        string contraintScript = "";

                        string constraintName = con.ConstraintName;
                        contraintScript = contraintScript + 
                            "Alter table [" + table.TableName + "] ADD CONSTRAINT [" + constraintName + "] ";

                        //Unqiue constraints have getable columns.
                        if (con is UniqueConstraint)
                        {
                            // The DataTable primary key appears here as a UniqueConstraint with
                            // IsPrimaryKey set, so it is emitted as PRIMARY KEY rather than
                            // UNIQUE.
                            if (((UniqueConstraint)con).IsPrimaryKey)
                                contraintScript = contraintScript + "PRIMARY KEY ";
                            else
                                contraintScript = contraintScript + "UNIQUE ";

                            contraintScript = contraintScript + "( ";
                            colArray = ((UniqueConstraint)con).Columns;
                            colList = "";
                            for (int i = 0; i < colArray.Length; i++)
                            {
                                colList = colList + "[" + colArray[i].ColumnName + "], ";
                            }
                            // This strips the trailing ", "; a constraint always has at least one
                            // column.
                            colList = colList.Remove(colList.Length - 2, 2);
                            contraintScript = contraintScript + colList;
                            contraintScript = contraintScript + " )";
                        }

                        constraintArray.Add(contraintScript);
                    }
                }
            }
        }


        /// <summary>
        /// Processes FK Constraints into a database friendly string for creation.
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="constraintArray"></param>
        /// <param name="colList"></param>
        /// <param name="colArray"></param>
        private static void ProcessForeignKeyConstraints(ref DataSet dataSet, ref ArrayList constraintArray, 
            ref string colList, ref DataColumn[] colArray)
        {
            foreach (DataTable table in dataSet.Tables)
            {
                foreach (Constraint con in table.Constraints)
                {
                    if (con is ForeignKeyConstraint)
                    {
                        string contraintScript = "";

                        string constraintName = con.ConstraintName;
                        contraintScript = contraintScript +
                            "Alter table [" + table.TableName + "] ADD CONSTRAINT [" + constraintName + "] ";

                        //Foreign Key specific constraint.
                        contraintScript = contraintScript + "FOREIGN KEY ";
                        contraintScript = contraintScript + "( ";
                        colArray = ((ForeignKeyConstraint)con).Columns;
                        colList = "";
                        for (int i = 0; i < colArray.Length; i++)
                        {
                            colList = colList + "[" + colArray[i].ColumnName + "], ";
                        }
                        colList = colList.Remove(colList.Length - 2, 2);
                        contraintScript = contraintScript + colList;
                        contraintScript = contraintScript + " ) REFERENCES ";

                        //Syntax:  [dbo].[tableref]([colref]) to accommodate schema usage
                        string relatedTableName = ((ForeignKeyConstraint)con).RelatedTable.TableName;
                        // The referenced table is always qualified with dbo, while the altered
                        // table is left unqualified and so goes to the default schema.
                        contraintScript = contraintScript + "[dbo].[" + relatedTableName + "] ( ";

                        colArray = ((ForeignKeyConstraint)con).RelatedColumns;
                        colList = "";
                        for (int i = 0; i < colArray.Length; i++)
                        {
                            colList = colList + "[" + colArray[i].ColumnName + "], ";
                        }
                        colList = colList.Remove(colList.Length - 2, 2);
                        contraintScript = contraintScript + colList + " )";

                        constraintArray.Add(contraintScript);
                    }
                }
            }
        }


        /// <summary>
        /// Method to get a string of CREATE TABLE INDEX statements
        /// </summary>
        /// <param name="dataSet"></param>
        /// <returns></returns>
        private static ArrayList BuildSQLIndexString(DataSet dataSet)
        {
            ArrayList arrayIndexList = new ArrayList();
            // columnNames is keyed by column name, so the columns of each index come out in
            // alphabetical order, not table order. This map and the index list are not reset
            // between tables, and Add throws on a repeated column name; with the single table
            // CreateTable passes, none of this comes into play.
            SortedList<string, string> columnNames = new SortedList<string, string>();
            List<string> indexes = new List<string>();

            foreach (DataTable table in dataSet.Tables)
            {
                foreach (DataColumn column in table.Columns)
                {
                    // The Index extended property gives the index name. Columns that share a name
                    // end up in one composite index.
                    if ((column.ExtendedProperties.Count > 0) && column.ExtendedProperties[Lanbedex.Dralelix.Common.Database.DatabaseConstants.INDEX] != null)
                    {
                        string indexName = column.ExtendedProperties[Lanbedex.Dralelix.Common.Database.DatabaseConstants.INDEX].ToString();
                        columnNames.Add(column.ColumnName, indexName);
                        if (!indexes.Contains(indexName))
                        {
                            indexes.Add(indexName);
                        }
                    }
                }

                foreach (string index in indexes)
                {
                    string indexScript = "";
                    indexScript = indexScript + "CREATE INDEX [" + index + "] ";
                    indexScript = indexScript + "ON [dbo].[" + table.TableName.ToString() + "] (";
                    foreach (KeyValuePair<string, string> column in columnNames)
                    {
                        if (column.Value.Equals(index))
                        {
                            // These column names are not bracketed, unlike the ones in the other
                            // generated scripts.
                            indexScript = indexScript + column.Key + " ASC, ";
                        }
                    }
                    //remove the extra comma / space
                    indexScript = indexScript.Remove(indexScript.Length - 2, 2);

                    indexScript = indexScript + " )";

                    arrayIndexList.Add(indexScript);
                }
            }

            return arrayIndexList;
        }

        /// <summary>
        /// Get the SQL Server type from the system data type
        /// </summary>
        /// <param name="systemType">System type to get database type for SQL Server</param>
        /// <returns></returns>
        public static string GetSQLServerDatabaseType(Type systemType)
        {
            string dbType = "UNKNOWN";

            // The match is on the full type name. Anything not listed maps to "UNKNOWN", which
            // makes the generated DDL fail on the server; that failure is only traced by the
            // callers. Decimal and Single map to FLOAT, and unsigned types map to a type of the
            // same width, so large unsigned values can overflow.
            switch (systemType.ToString())
            {
                case "System.Boolean":
                    dbType = "smallint";
                    break;
                case "System.Byte":
                    dbType = "int";
                    break;
                case "System.Char":
                    dbType = "varchar";
                    break;
                case "System.DateTime":
                    dbType = "datetime";
                    break;
                case "System.Decimal":
                    dbType = "FLOAT";
                    break;
                case "System.Double":
                    dbType = "FLOAT";
                    break;
                case "System.Int16":
                    dbType = "smallint";
                    break;
                case "System.Int32":
                    dbType = "int";
                    break;
                case "System.Int64":
                    dbType = "bigint";
                    break;
                case "System.Single":
                    dbType = "FLOAT";
                    break;
                case "System.String":
                    dbType = "nvarchar";
                    break;
                case "System.UInt16":
                    dbType = "INT";
                    break;
                case "System.UInt32":
                    dbType = "INT";
                    break;
                case "System.UInt64":
                    dbType = "bigint";
                    break;
                case "System.Byte[]":
                    dbType = "image";
                    break;
                default:
                    break;
            }

            if (dbType == "UNKNOWN")
            {
                MMTrace.TraceWarning("Unknown system data type: " + systemType.ToString() +
                    " consider adding this type to the switch statement and mapping to an appropriate database type.");
            }

            return dbType;
        }

        /// <summary>
        /// This builds the column clause for the ALTER statements. The name is not bracketed, and
        /// only string columns get a length; for example, "Code nvarchar (20)  NOT NULL".
        /// </summary>
        public static string GetColumnSQLRepresentation(DataColumn col)
        {
            string retVal = "";
            
            retVal = col.ColumnName + " ";
            retVal += GetSQLServerDatabaseType(col.DataType);

            if (col.DataType == Type.GetType("System.String"))
            {
                // An unbounded string has MaxLength -1, so the result is "(max)".
                retVal = retVal + " (" + (col.MaxLength == -1 ? "max" : col.MaxLength.ToString()) + ") ";
            }

            if (col.AllowDBNull)
                retVal += " NULL";
            else
                retVal += " NOT NULL";

            return retVal;
        }

        /// <summary>
        /// Makes certain that the table is correct if it exists.  If it doesn't exist
        /// then we create it.  If it does exist, then we check the columns.  If the 
        /// columns don't exist then we create them.
        /// </summary>
        /// <param name="correctStructure"></param>
        /// <param name="connection"></param>
        public static void EnforceTableStructure(DataSet correctStructure, SqlConnection connection)
        {
            // Any failure is traced only as a warning and then swallowed, so a caller cannot tell
            // that the structure check failed. Later tables are skipped after the first error.
            try
            {
                foreach (DataTable table in correctStructure.Tables)
                {
                    CheckTableColumns(table, connection);
                }
            }
            catch (Exception ee)
            {
                MMTrace.TraceWarning("Error checking table structure: " + ee.ToString());
            }
        }

        /// <summary>
        /// A missing table is created whole. An existing table only gets columns added or altered,
        /// never dropped.
        /// </summary>
        private static void CheckTableColumns(DataTable table, SqlConnection connection)
        {
            if (!TableExists(connection, table.TableName))
            {
                CreateTable(connection, table);
                return;
            }

            List<string> sqlAlterStatements = new List<string>();
            DataTable selectStructureTable = new DataTable(table.TableName);
            // A schema-only read was not chosen here: this fills the whole table just to learn its
            // column layout, so the time it takes grows with the row count.
            string selectStructureSql = "SELECT * FROM " + table.TableName;
            SqlCommand command = new SqlCommand(selectStructureSql, connection);
            SqlDataAdapter adapter = new SqlDataAdapter(command);
            adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;

            adapter.Fill(selectStructureTable);

            string sqlStatement = "";

            //Check if the columns are different and store the stuff away into memory in order
            //to alter the table.
            foreach (DataColumn col in table.Columns)
            {
                if (!selectStructureTable.Columns.Contains(col.ColumnName))
                {
                    sqlStatement = BuildInsertStatementForColumn(table.TableName, col);
                    sqlAlterStatements.Add(sqlStatement);
                }

                // Different type
                else if (col.DataType != selectStructureTable.Columns[col.ColumnName].DataType)
                {
                    sqlStatement = BuildAlterStatementForColumn(table.TableName, col);
                    sqlAlterStatements.Add(sqlStatement);
                }

                // Different max length
                else if (col.MaxLength != selectStructureTable.Columns[col.ColumnName].MaxLength &&
                    col.MaxLength > 0 &&
                    selectStructureTable.Columns[col.ColumnName].MaxLength > 0)
                {
                    sqlStatement = BuildAlterStatementForColumn(table.TableName, col);
                    sqlAlterStatements.Add(sqlStatement);
                }
            }

            //Iterate the alter statements now and adjust the table as necessary.
            foreach (string sql in sqlAlterStatements)
            {
                // Each statement runs on its own; failures, such as NOT NULL added to a table with
                // rows, are silently ignored.
                SafeExecuteSQLStatement(connection, sql);
            }
        }

        /// <summary>
        /// Executes the sql statement using the connection passed in and doesn't leave
        /// the connection open, but rather safely ignores the exceptions.  This method
        /// is only really appropriate for this database utilities class.  Use to execute
        /// sql in the absense of safe, stored procedures to verify the table structure.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="sql"></param>
        public static void SafeExecuteSQLStatement(SqlConnection connection, string sql)
        {
            bool alreadyOpen = false;
            try
            {
                // Only a Closed connection is opened; any other state is treated as open and left
                // as it is.
                if (connection.State == ConnectionState.Closed)
                    connection.Open();
                else
                    alreadyOpen = true;

                SqlCommand command = new SqlCommand(sql, connection);
                command.ExecuteNonQuery();
            }
            catch (System.Exception)
            {
                //Exceptions are appropriate here - only data lookup and stuff should be traced
                //since it is diagnostic.
            }
            finally
            {
                if (!alreadyOpen)
                    connection.Close();
            }
        }

        private static string BuildInsertStatementForColumn(string tableName, DataColumn col)
        {
            MMTrace.TraceInformation("Table Structure Check: Creating column " + col.ColumnName + " on table " + tableName);

            string sqlStatement = "";
            sqlStatement = "ALTER TABLE [" + tableName + "] ADD ";
            sqlStatement += GetColumnSQLRepresentation(col);

            return sqlStatement;
        }

        private static string BuildAlterStatementForColumn(string tableName, DataColumn col)
        {
            MMTrace.TraceInformation("Table Structure Check: Altering column " + col.ColumnName + " on table " + tableName);
                        
            string sqlStatement = "";
            sqlStatement = "ALTER TABLE [" + tableName + "] ALTER COLUMN ";
            sqlStatement += GetColumnSQLRepresentation(col);

            return sqlStatement;
        }

        #endregion

    }
}
