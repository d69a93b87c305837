using System.Data;
using System.Data.SqlClient;

using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.ClientDatabase
{
    /// <summary>
    /// The business model server's database, used by DatabaseConnection when the application is
    /// the BUSINESSMODELSERVER. Its connect string comes from the machine's
    /// DatabaseServerConfiguration.
    /// </summary>
    public class ServerDatabaseConnection
    {
        const string CONFIG_TAG = "";

        /// <summary>
        /// Returns the connection closed, like DatabaseConnection.GetConnection.
        /// </summary>
        public static IDbConnection GetBMSConnection()
        {
            DatabaseServerConfiguration config = ConfigurationManager.GetMachineConfiguration(new DatabaseServerConfiguration(), CONFIG_TAG) as DatabaseServerConfiguration;
            return new SqlConnection(config.BusinessModelConnectionString);
        }
    }
}
