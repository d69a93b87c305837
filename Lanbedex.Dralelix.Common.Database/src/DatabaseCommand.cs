using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.Database;

namespace Lanbedex.Dralelix.Common.Database
{
    /// <summary>
    /// A simple class factory to provide an enabler to the use of
    /// SQL Mobile where text based here meets with the specific
    /// tools needed to operate in the Dralelix environments.
    /// </summary>
    public class DatabaseCommand
    {
        #region Public Variables
        /// <summary>
        /// This flag is stored but never read by the factory methods, which always build SqlClient
        /// objects.
        /// </summary>
        static bool m_useSQLMobile;

        /// <summary>
        /// Gets and Sets whether to use SQL Mobile
        /// </summary>
        public static bool UseSQLMobile
        {
            get { return m_useSQLMobile; }
            set { m_useSQLMobile = value; }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Gets an IDbCommand using the proper database specific command
        /// already cast as an IDbCommand type.
        /// </summary>
        /// <param name="commandText">SQL statement for the command</param>
        /// <param name="connection">Database connection to use</param>
        /// <returns>IDbCommand</returns>
        public static IDbCommand GetDatabaseCommand(string commandText, IDbConnection connection)
        {
            // The cast means only SqlConnection is supported; any other IDbConnection throws
            // InvalidCastException.
            SqlCommand sqlCmd = new SqlCommand(commandText, (SqlConnection)connection);
            // A timeout of 0 means the command waits with no limit. Schema and bulk statements
            // issued through here can therefore block indefinitely.
            sqlCmd.CommandTimeout = 0;
            return sqlCmd;
        }


        /// <summary>
        /// Gets an IDbCommand using the proper database specific syntax
        /// already cast as an IDbCommand type.
        /// </summary>
        /// <param name="commandText">SQL statement for the command</param>
        /// <param name="connection">Database connection to use</param>
        /// <param name="transaction">Transaction that the command participates in</param>
        /// <returns>IDbCommand</returns>
        public static IDbCommand GetDatabaseCommand(string commandText, IDbConnection connection, IDbTransaction transaction)
        {
            SqlCommand sqlCmd = new SqlCommand(commandText, (SqlConnection)connection, (SqlTransaction)transaction);
            sqlCmd.CommandTimeout = 0;
            return sqlCmd;
        }

        /// <summary>
        /// Gets a DbCommand
        /// </summary>
        /// <returns></returns>
        public static IDbCommand GetDatabaseCommand()
        {
            SqlCommand sqlCmd = new SqlCommand();
            sqlCmd.CommandTimeout = 0;
            return sqlCmd;
        }

        /// <summary>
        /// Gets a DbCommand
        /// </summary>
        /// <returns></returns>
        public static IDbCommand GetDatabaseCommand(string commandText)
        {
            // This overload keeps the default 30-second timeout, unlike the others.
            return new SqlCommand(commandText);
        }

        /// <summary>
        /// Gets an IDbDataAdapter using the proper database specific command
        /// already cast as an IDbDataAdapter type.
        /// </summary>
        /// <param name="selectCommand">Database select command for data fetching</param>
        /// <param name="connection">Database connection to use</param>
        /// <returns>IDbDataAdapter</returns>
        public static IDbDataAdapter GetDataAdapter(string selectCommand, IDbConnection connection)
        {
            SqlDataAdapter sqlAdapter = new SqlDataAdapter(selectCommand, (SqlConnection)connection);

            if (sqlAdapter.SelectCommand != null)
                sqlAdapter.SelectCommand.CommandTimeout = 0;

            // Right after construction only SelectCommand is set; update and insert commands made
            // later by a command builder keep the default timeout.
            if (sqlAdapter.UpdateCommand != null)
                sqlAdapter.UpdateCommand.CommandTimeout = 0;
            
            if(sqlAdapter.InsertCommand != null)
                sqlAdapter.InsertCommand.CommandTimeout = 0;

            return sqlAdapter;
        }

        /// <summary>
        /// Gets an IDbDataAdapter using the proper database specific syntax
        /// already cast as an IDbDataAdapter type.
        /// </summary>
        /// <param name="selectCommand">Database select command for data fetching</param>
        /// <param name="connection">Database connection to use</param>
        /// <param name="isolationLevel">The required isolation level for data access etc..</param>
        /// <returns>IDbDataAdapter</returns>
        public static IDbDataAdapter GetDataAdapter(string selectCommand, IDbConnection connection, System.Data.IsolationLevel isolationLevel)
        {
            // isolationLevel is ignored; this behaves exactly like the two-argument overload.
            SqlDataAdapter sqlAdapter = new SqlDataAdapter(selectCommand, (SqlConnection)connection);

            if (sqlAdapter.SelectCommand != null)
                sqlAdapter.SelectCommand.CommandTimeout = 0;

            if (sqlAdapter.UpdateCommand != null)
                sqlAdapter.UpdateCommand.CommandTimeout = 0;

            if (sqlAdapter.InsertCommand != null)
                sqlAdapter.InsertCommand.CommandTimeout = 0;

            return sqlAdapter;
        }

        /// <summary>
        /// Gets an DbCommandBuilder using the proper database specific syntax
        /// already cast as a DbCommandBuilder type.
        /// </summary>
        /// <param name="adapter">Database adapter for which to generate a command
        /// builder for</param>
        /// <returns>IDataAdapter</returns>
        public static DbCommandBuilder GetCommandBuilder(IDbDataAdapter adapter)
        {
            return new SqlCommandBuilder((SqlDataAdapter)adapter);
        }

        /// <summary>
        /// Returns an appropriate data parameter based on the database type.
        /// 
        /// NOTE: This function is used for the copy data operations between database objects,
        /// therefore ONLY the below parameters are currently cast.
        /// </summary>
        /// <param name="parameterName">Name of the column</param>
        /// <param name="dbType">Type of the database column</param>
        /// <param name="size">Storage space of the column in bytes</param>
        /// <param name="sourceColumn">Source column for linking</param>
        /// <returns>DB Data Parameter</returns>
        public static IDbDataParameter GetDataParameter(string parameterName, 
            System.Data.SqlDbType dbType, int size, string sourceColumn)
        {
            return new System.Data.SqlClient.SqlParameter(parameterName, dbType, size, sourceColumn);
        }

        /// <summary>
        /// Method to update an adapter and pass ahead exceptions.  
        /// </summary>
        /// <param name="da">IDbDataAdapter to use for update operation</param>
        /// <param name="dt">Data table to update with</param>
        /// <returns>Number of records that were updated</returns>
        public static int UpdateDataAdapter(IDbDataAdapter da, DataTable dt)
        {
            int retVal;
            try
            {
                retVal = ((SqlDataAdapter)da).Update(dt);
            }
            catch (Exception e)
            {
                MMTrace.TraceError(TraceCategory.Exception, "Error in UpdateDataAdapter: " + e.ToString());
                // A bare throw keeps the original stack trace for callers.
                throw;
            }

            return retVal;
        }

        /// <summary>
        /// Method to return a transaction from the given connnection.
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static DbTransaction GetTransaction(IDbConnection conn)
        {
            DbTransaction dbTran;

            // The connection must already be open, or BeginTransaction throws.
            dbTran = ((SqlConnection)conn).BeginTransaction();

            return dbTran;
        }

        /// <summary>
        /// Method to return a transaction from the given connnection.
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static DbTransaction GetTransaction(IDbConnection conn, System.Data.IsolationLevel isolationLevel)
        {
            DbTransaction dbTran = ((SqlConnection)conn).BeginTransaction(isolationLevel);

            return dbTran;
        }

        /// <summary>
        /// Fills a dataset using the pass in data adapter.
        /// </summary>
        /// <param name="ida">Data adapter to use</param>
        /// <param name="ds">Dataset to get the data</param>
        /// <returns></returns>
        public static int FillDataAdapter(IDataAdapter ida, DataSet ds)
        {
            return ((SqlDataAdapter)ida).Fill(ds);
        }

        /// <summary>
        /// Fills a datatable using the pass in data adapter.
        /// </summary>
        /// <param name="ida"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static int FillDataAdapter(IDataAdapter ida, DataTable dt, int maxRecords)
        {
            SqlDataAdapter adapt = (SqlDataAdapter)ida;

            int start = 0;
            int records = maxRecords;
            DataTable[] tables = new DataTable[] { dt };

            // Filling starts at record 0, so maxRecords limits the rows read; 0 reads all rows.
            return adapt.Fill(start, records, tables);
        }

        /// <summary>
        /// Fills a datatable using the pass in data adapter.  Fills records from beginning of
        /// result set to the end of result set.  No maximum.
        /// </summary>
        /// <param name="ida"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static int FillDataAdapter(IDataAdapter ida, DataTable dt)
        {
            return ((SqlDataAdapter)ida).Fill(dt);
        }

        
        
        #endregion
    }
}
