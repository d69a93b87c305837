/*
 * Supplies ADO.NET connections to a per-machine SQL Server database for the client application,
 * and creates that database and its folder when they are missing. All state is static.
 * CheckConfiguration loads the settings once under m_synchLock and builds two connect strings: one
 * to the server with no catalog, used to check for and create the database, and one to the named
 * database. GetConnection is the entry point: it waits for the SQL Server service, looks the
 * database up in sys.databases, creates it if needed, and hands back a closed connection for the
 * caller to open. ApplicationId must be set before that first call for the server-side branch to
 * be taken.
 */
using System.ServiceProcess;

#region Using Directives

using System;
using System.Data;      // ADO.Net - IDbCommand & Co.
using System.Threading;
using System.IO;

using System.Data.SqlClient;

using Lanbedex.Dralelix.Common.Database;
using Lanbedex.Dralelix.Common;

#endregion Using Directives

namespace Lanbedex.Dralelix.ClientDatabase
{
    public class DatabaseConnection
    {
        // CONFIG_TAG needs to match what is put in the DatabaseConnection element's label= attribute in the configuration xml file 
        const string CONFIG_TAG = "";

        /// <summary>
        /// Server-level connect string with an empty Initial Catalog, so it reaches the login's
        /// default database; DatabaseExists and CreateDatabase use it because the client database
        /// may not exist yet.
        /// </summary>
        static string m_databaseServerConnectString;
        /// <summary>
        /// Connect string for the client database itself; in SQL Mobile mode it is a file data
        /// source ending in "_Mobile.sdf" rather than a server address.
        /// </summary>
        static string m_databaseConnectString;

        /// <summary>
        /// Runs DATABASEPROPERTYEX on the configured database name and returns the result as text;
        /// a SQL NULL comes back as DBNull, whose ToString gives an empty string.
        /// </summary>
        public static string GetDatabaseProperty(string property)
        {
            // Taking the lock here ensures m_databaseConfig is loaded before it is read below;
            // GetConnection repeats the same check under the same lock.
            lock (m_synchLock)
            {
                CheckConfiguration();
            }
            // The cast assumes the connection is a SqlConnection; on the client path it was opened
            // and closed once already, so it is reopened here.
            SqlConnection conn = (SqlConnection)GetConnection();

            try
            {
                conn.Open();

                string cmdString = "SELECT DATABASEPROPERTYEX(@databaseName, @property)";

                SqlCommand cmd = new SqlCommand(cmdString, conn);
                // This reads m_databaseConfig, which has already been loaded through
                // CheckConfiguration at the start of this method.
                cmd.Parameters.AddWithValue("@databaseName", (object)m_databaseConfig.DatabaseName ?? string.Empty);
                // A null property is sent as an empty string, so the parameter still carries a
                // value.
                cmd.Parameters.AddWithValue("@property", (object)property ?? string.Empty);

                string ret = cmd.ExecuteScalar().ToString();
                return ret;
            }
            finally
            {
                // Closes the connection whether the query returns or throws.
                conn.Close();
            }
        }

        /// <summary>
        /// Sets the database property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        public static void SetDatabaseProperty(string propertyName, string propertyValue)
        {
            // Same configuration step as in GetDatabaseProperty, because the database name is
            // concatenated into the statement below.
            lock (m_synchLock)
            {
                CheckConfiguration();
            }
            SqlConnection conn = (SqlConnection)GetConnection();

            try
            {

                conn.Open();

                // The statement is built as plain text, e.g. name "RECOVERY" and value "SIMPLE"
                // give "ALTER database <DatabaseName> SET RECOVERY SIMPLE".
                SqlCommand cmd = new SqlCommand("ALTER database " + m_databaseConfig.DatabaseName + " SET " + propertyName + " " + propertyValue, conn);
                cmd.ExecuteNonQuery();
            }

            catch (SqlException e)
            {
                // The SQL error number and message are traced, and the bare throw passes the
                // original exception on to the caller.
                string errString = "An SQL error occurred while setting a database property on client application machine. " + e.GetType().ToString() + ": " + e.Number.ToString() + ": " + e.Message;
                MMTrace.TraceError(errString, TraceCategory.DataAccessLayer);
                throw;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Gets the ado.Net connection
        /// </summary>
        public static IDbConnection GetConnection()
        {
            // If the candidate is the BusinessModelServer then we need to use
            // the server database. Otherwise we will use the client database. This is
            // enforced here so that it wont leak into tasks that are run on the BMS
            if (m_applicationId == "BUSINESSMODELSERVER")
                return ServerDatabaseConnection.GetBMSConnection();
            else
            {
                // Declared outside the lock so the result is returned after the lock has been
                // released.
                IDbConnection res = null;

                lock (m_synchLock)
                {
                    // Configuration must come first, since DatabaseExists, CreateDatabase and the
                    // connect strings all read it.
                    CheckConfiguration();

                    // DatabaseExists can wait up to ServiceWaitTimeoutSeconds for the SQL service
                    // while this lock is held, so concurrent callers wait as well.
                    if (!DatabaseExists())
                    {
                        CreateDatabase();
                    }

                    SqlConnection idbConnect = new SqlConnection(m_databaseConnectString);

                    // Opening and closing once proves the connect string works and the database is
                    // reachable; any failure throws before a connection is returned.
                    idbConnect.Open();

                    idbConnect.Close();

                    res = idbConnect;
                }
                return res;
            }
        }

        /// <summary>
        /// Called only from GetConnection, inside the lock, after DatabaseExists returned false;
        /// configuration is already loaded.
        /// </summary>
        static void CreateDatabase()
        {
            SqlConnection conStr = new SqlConnection(m_databaseServerConnectString);
            conStr.Open();
            try
            {
                // CreateDirectory also creates any missing parent folders of DatabasePath.
                if (!Directory.Exists(m_databaseConfig.DatabasePath))
                {
                    Directory.CreateDirectory(m_databaseConfig.DatabasePath);
                }
            }
            // Yes this is a blanket exception catch. Deal with the issue. Give the user robust diagnostics.
            catch (Exception e)
            {
                MMTrace.TraceError("Error creating the folder for the local database. " + e.ToString());
                throw;
            }

            // With the defaults this gives "<DatabasePath>\DRALELIXClientDatabase_data.mdf".
            // DatabaseExists checks for the same name, so the two must stay in step.
            string fileNameData = m_databaseConfig.DatabasePath + @"\" + m_databaseConfig.DatabaseName + "_data.mdf";
            // The log file takes the same name with "_log.ldf" appended.
            string fileNameLog = m_databaseConfig.DatabasePath + @"\" + m_databaseConfig.DatabaseName + "_log.ldf";

            // Sizes with no unit are in megabytes: each file starts at 3 MB, the data file grows
            // by 10% and the log by 1 MB.
            string sql = "CREATE DATABASE "
            + m_databaseConfig.DatabaseName
            + " ON PRIMARY(Name="
                        + m_databaseConfig.DatabaseName
                        + "_data, filename = '" + fileNameData + "', size=3,filegrowth=10%)"
                + "log on(name="
                        + m_databaseConfig.DatabaseName
            + "_log, filename='" + fileNameLog + "',size=3,filegrowth=1)";

            SqlCommand cmd = new SqlCommand(sql, conStr);

            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (SqlException e)
            {
                string errString = "An SQL error occurred while creating database on client machine. " + e.GetType().ToString() + ": " + e.Number.ToString() + ": " + e.Message;
                MMTrace.TraceError(errString, TraceCategory.DataAccessLayer);
                // Errors from CREATE DATABASE, such as an existing file at that path, are traced
                // and rethrown to GetConnection's caller.
                throw;

            }
            finally
            {
                conStr.Close();
            }
        }

        /// <summary>
        /// Checks the SQL server service is running.
        /// </summary>
        static void CheckSQLServerServiceIsRunning(SqlConnection con)
        {
            // Once the service has been seen running the check is skipped for the rest of the
            // process; a negative result is retried on the next call.
            if (m_databaseServiceIsRunning)
                return;

            // We are allowing for this machine (aka computer name) not being the local one
            string serverMachine = con.DataSource;
            // Keeps the machine part of the data source: "HOST\SQLEXPRESS" gives "HOST", and
            // "HOST,1433" gives "HOST".
            int machineEndPos = serverMachine.IndexOfAny(new char[] { '\\', ',' });
            if (machineEndPos >= 0)
                serverMachine = serverMachine.Substring(0, machineEndPos);
            // An empty name or "(local)" is changed to ".", which ServiceController reads as the
            // local machine.
            if (serverMachine == "" || serverMachine == "(local)")
                serverMachine = ".";

            // We will try to get the service name by extracting the instance name from the database location
            string dataSource = con.DataSource;
            // Finds the instance name after the last backslash of the data source. For example,
            // ".\SQLEXPRESS" gives "SQLEXPRESS", and a trailing backslash gives an empty name.
            // With no backslash the name is empty, for the default instance.
            int finalBackslashPos = dataSource.LastIndexOf('\\');

            if (finalBackslashPos >= 0)
            {
                if (finalBackslashPos == dataSource.Length - 1)
                    dataSource = "";
                else
                    dataSource = dataSource.Substring(finalBackslashPos + 1);
            }
            else
                dataSource = "";

            // The service name will be this base service name given in the config file plus the
            // instance name, but only if the instance name is not empty - the default instance.
            string serviceName = m_databaseConfig.BaseSQLServerServiceName;
            // Example: base name "MSSQL" with ".\SQLEXPRESS" gives service "MSSQL$SQLEXPRESS"; a
            // default instance such as "." stays "MSSQL".
            if (dataSource != "")
                serviceName += "$" + dataSource;

            System.ServiceProcess.ServiceController sc = new System.ServiceProcess.ServiceController(serviceName, serverMachine);

            if (sc == null)
                return;

            // we will allow for the possibility that the service is starting by allowing the service
            // a certain time (default 120 seconds) to finish starting. We wont like to do this if
            // for some reason, the person who installed DRALELIX has set it to be manually started.

            DateTime allowableStartingTime = DateTime.Now.AddSeconds(m_databaseConfig.ServiceWaitTimeoutSeconds);
            // Polls every 5 seconds until the service runs or the deadline passes; the default 120
            // seconds allows about 24 polls. A timeout of zero or less skips the loop, and the
            // status is read only once below.
            while (allowableStartingTime > DateTime.Now)
            {
                sc.Refresh();
                if (sc.Status == ServiceControllerStatus.Running)
                    break;
                MMTrace.TraceInformation("SQL instance " + serviceName + " not running - waiting");
                Thread.Sleep(5 * 1000);
            }

            // The status is read once more after the loop, so a service that starts just before
            // the deadline still counts as running.
            m_databaseServiceIsRunning = sc.Status == ServiceControllerStatus.Running;
        }

        /// <summary>
        /// Reports whether exactly one database with the configured name is on the server, and
        /// first waits for the SQL service through CheckSQLServerServiceIsRunning.
        /// </summary>
        static bool DatabaseExists()
        {
            bool ret = false;
            SqlConnection con = new SqlConnection(m_databaseServerConnectString);
            CheckSQLServerServiceIsRunning(con);
            con.Open();

            string cmdString = "SELECT Count(*) FROM sys.databases WHERE [name]=@databaseName";

            SqlCommand cmd = (SqlCommand)(DatabaseCommand.GetDatabaseCommand(cmdString, con));
            cmd.Parameters.AddWithValue("@databaseName", (object)m_databaseConfig.DatabaseName ?? string.Empty);

            // COUNT(*) returns an int, so the unboxing cast matches the scalar type.
            int databaseCount = (int)(cmd.ExecuteScalar());

            ret = false;

            if (databaseCount == 1)
                ret = true;

            con.Close();


            if (ret)
            {
                // A missing data file at the configured path does not change the result; the
                // database is still reported as existing.
                bool filesExist = File.Exists(m_databaseConfig.DatabasePath + @"\" + m_databaseConfig.DatabaseName + "_data.mdf");

                // The warning is logged at most three times per process, so repeated GetConnection
                // calls do not flood the trace.
                if ((!filesExist) && (m_filePathErrorCount < 3))
                {
                    m_filePathErrorCount++;
                    MMTrace.TraceWarning("The client database '" + m_databaseConfig.DatabaseName + "' exists but the path to the database in the config file (ie " + m_databaseConfig.DatabasePath + ")is incorrect! Things will still work, but may be confusing if looking for the location of the physical database files.");

                }
            }

            return (ret);
        }

        /// <summary>
        /// Loads the configuration only on the first call and attaches the change handler once;
        /// later calls do nothing.
        /// </summary>
        static void CheckConfiguration()
        {
            if (m_databaseConfig == null)
            {
                m_databaseConfig = new ClientDatabaseConnectionConfiguration();
                m_databaseConfig = ConfigurationManager.GetMachineConfiguration(m_databaseConfig, CONFIG_TAG) as ClientDatabaseConnectionConfiguration;
                ConfigurationManager.OnMachineConfigurationChange += new ConfigurationManager.ConfigurationChangedDelegate(OnConfigurationChanged);

                BuildConnectStrings();
            }
        }

        /// <summary>
        /// Builds both connect strings from m_databaseConfig. The database string takes one of
        /// three forms: a SQL Mobile file, a trusted connection with a timeout, or a SQL login.
        /// With the default settings the result is
        /// "Server=.\SQLEXPRESS;Database=DRALELIXClientDatabase;Trusted_Connection=True;Asynchronous
        /// Processing=True;Connection Timeout=60".
        /// </summary>
        static void BuildConnectStrings()
        {
            m_databaseServerConnectString = "Integrated Security=" + m_databaseConfig.IntegratedSecurityMode + ";"
                                                                + "Initial Catalog=;"
                                                                + "Data Source=" + m_databaseConfig.Server + ";";
            // With TrustedConnection off, the server string is rebuilt to use a SQL login (UID and
            // PWD) instead of the configured integrated security mode.
            if (!m_databaseConfig.TrustedConnection)
                m_databaseServerConnectString = "Integrated Security=false;"
                                                                + "UID=" + m_databaseConfig.UserId + ";"
                                                                + "PWD=" + m_databaseConfig.Password + ";"
                                                                + "Initial Catalog=;"
                                                                + "Data Source=" + m_databaseConfig.Server + ";";

            if (m_databaseConfig.TrustedConnection)
            {
                // SQL Mobile is checked only for trusted connections; a SQL login always gets a
                // server connect string.
                if (DatabaseCommand.UseSQLMobile)
                {
                    m_databaseConnectString = "DataSource = '"
                                                                    + m_databaseConfig.DatabasePath
                                                                    + @"\"
                                                                    + m_databaseConfig.DatabaseName
                                                                    + "_Mobile.sdf'";
                    return;
                }

                m_databaseConnectString = "Server=" + m_databaseConfig.Server + ";"
                                                                + "Database=" + m_databaseConfig.DatabaseName + ";"
                                                                + "Trusted_Connection=" + m_databaseConfig.TrustedConnection + ";"
                                                                // Off is the default, so the keyword is only sent when on (Mono rejects it).
                                                                + (m_databaseConfig.AsynchronousProcessing ? "Asynchronous Processing=True;" : "")
                                                                + "Connection Timeout=" + m_databaseConfig.TimeoutSeconds;

                return;
            }

            // The SQL-login form renders Trusted_Connection as "False" and has no Connection
            // Timeout, so the provider default applies instead of TimeoutSeconds.
            m_databaseConnectString = "Server=" + m_databaseConfig.Server + ";"
                                                        + "Database=" + m_databaseConfig.DatabaseName + ";"
                                                        + "Trusted_Connection=" + m_databaseConfig.TrustedConnection + ";"
                                                        + "UID=" + m_databaseConfig.UserId + ";"
                                                        + "PWD=" + m_databaseConfig.Password + ";"
                                                        + (m_databaseConfig.AsynchronousProcessing ? "Asynchronous Processing=True" : "");
        }

        static void OnConfigurationChanged(object configurationObject, string tag)
        {
            ClientDatabaseConnectionConfiguration dbConfig = configurationObject as ClientDatabaseConnectionConfiguration;
            if ((dbConfig != null) && (tag == CONFIG_TAG))
            {
            }
        }

        void CheckSQLServerRunning()
        {
        }

        /// <summary>
        /// The connection is cast to SqlConnection, so any other IDbConnection throws
        /// InvalidCastException.
        /// </summary>
        public static System.Data.IDbCommand GetCommand(System.Data.IDbConnection connection, string commandText)
        {
            return new System.Data.SqlClient.SqlCommand(commandText, (System.Data.SqlClient.SqlConnection)connection);
        }

        /// <summary>
        /// Write-only. The value is compared case-sensitively with "BUSINESSMODELSERVER" on every
        /// GetConnection call.
        /// </summary>
        public static string ApplicationId
        {
            set { m_applicationId = value; }
        }

        #region private members
        // config manager not sent - just get directly...
        static ClientDatabaseConnectionConfiguration m_databaseConfig = null;
        /// <summary>
        /// Guards the lazy configuration load and the check-and-create sequence in GetConnection.
        /// </summary>
        static System.Object m_synchLock = new object();
        static string m_applicationId = "";
        /// <summary>
        /// Set only by CheckSQLServerServiceIsRunning, and set true only once the service has been
        /// seen running.
        /// </summary>
        static bool m_databaseServiceIsRunning = false;
        /// <summary>
        /// Counts DatabaseExists warnings about a missing data file, up to three.
        /// </summary>
        static int m_filePathErrorCount = 0;
        #endregion private members
    }
    /// <summary>
    /// Holds the client database settings; the constructor supplies a full set of defaults, so
    /// every value is usable even if the machine configuration does not set it.
    /// </summary>
    public class ClientDatabaseConnectionConfiguration
    {
        #region Data Members
        public string DatabaseName
        {
            get { return m_dataName; }
            set { m_dataName = value; }
        }
        public string DatabasePath
        {
            get { return m_databasePath; }
            set { m_databasePath = value; }
        }
        public string Server
        {
            get { return m_server; }
            set { m_server = value; }
        }
        public bool TrustedConnection
        {
            get { return m_trustedConnection; }
            set { m_trustedConnection = value; }
        }
        public bool AsynchronousProcessing
        {
            get { return m_asynchronousProcessing; }
            set { m_asynchronousProcessing = value; }
        }
        public string UserId
        {
            get { return m_userId; }
            set { m_userId = value; }
        }
        public string Password
        {
            get { return m_password; }
            set { m_password = value; }
        }
        public string IntegratedSecurityMode
        {
            get { return m_integratedSecurityMode; }
            set { m_integratedSecurityMode = value; }
        }
        public string BaseSQLServerServiceName
        {
            get { return m_baseServiceName; }
            set { m_baseServiceName = value; }
        }
        public ClientDatabaseConnectionConfiguration()
        {
            m_dataName = "DRALELIXClientDatabase";
            m_server = @".\SQLEXPRESS";
            m_trustedConnection = true;
            m_asynchronousProcessing = true;
            m_userId = "";
            m_password = "";
            m_integratedSecurityMode = "SSPI";
            m_baseServiceName = "MSSQL";
            m_serviceWaitTimeoutSeconds = 120;
            m_timeoutSeconds = 60; // default connection timeout value recommended
            // By default the database files live in a ClientDatabase subfolder of the
            // application's default data folder.
            m_databasePath = Lanbedex.Dralelix.Common.LocalMachineInformation.ApplicationDefaultDataFolderDralelix + @"\ClientDatabase";
        }

        public int ServiceWaitTimeoutSeconds
        {
            get { return m_serviceWaitTimeoutSeconds; }
            set { m_serviceWaitTimeoutSeconds = value; }
        }

        /// <summary>
        /// Values below 15 are replaced by 60 when read, and the field is overwritten: 10 becomes
        /// 60, while 15 stays 15.
        /// </summary>
        public int TimeoutSeconds
        {
            get
            {
                if (m_timeoutSeconds < 15)
                    m_timeoutSeconds = 60;// default connection timeout value recommended

                return m_timeoutSeconds;
            }

            set { m_timeoutSeconds = value; }
        }
        #endregion Data Members

        #region private members
        const string ELEMENT_TAG_CONNECTION_STRING = "ConnectString";
        const string ELEMENT_TAG_DATABASE_PATH = "DatabasePath";
        const string ELEMENT_TAG_DATA_NAME = "DataName";
        // database...
        string m_dataName;
        string m_databasePath;
        string m_server;
        bool m_trustedConnection;
        bool m_asynchronousProcessing;
        string m_userId;
        string m_password;
        string m_integratedSecurityMode;
        string m_baseServiceName;
        int m_serviceWaitTimeoutSeconds;
        int m_timeoutSeconds; // connection timeout   
        #endregion private members
    }
}
