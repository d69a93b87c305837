/*
 * Checks Common and ClientDatabase behaviour: resource lookup, database creation and table
 * updates, trace settings, compression, SQL date and string encoding, and bitmap byte round trips.
 * A class fixture is built once before the first test. It makes a new temporary folder the
 * application folder, copies the shipped settings into the configuration folder and starts a local
 * SqlServer process whose port replaces the configured server address. Database and trace tests
 * share that machine configuration and that server, so settings saved by one test remain for the
 * tests that follow.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using Lanbedex.Dralelix.ClientDatabase;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.Database;
using Lanbedex.Dralelix.Common.Graphics;
using Lanbedex.Dralelix.Common.Resources;
using Xunit;

public class CommonTests : IClassFixture<CommonTests.SqlServerStandIn>
{
    static readonly string Output = AppDomain.CurrentDomain.BaseDirectory;

    // The shipped settings in the configuration folder, and the SQL Server stand-in on a free port,
    // registered as the service ClientDatabase waits for.
    public class SqlServerStandIn : IDisposable
    {
        /// <summary>
        /// Filled by the fixture constructor before the server address is replaced, so tests read
        /// the values as shipped rather than the local process's port.
        /// </summary>
        public static readonly ClientDatabaseConnectionConfiguration Shipped = new ClientDatabaseConnectionConfiguration();
        readonly Process sql;

        public SqlServerStandIn()
        {
            // The chained assignment makes a fresh, uniquely named temporary folder the
            // application folder before any configuration path is asked for, and keeps it for the
            // process arguments and the pid file.
            string folder = LocalMachineInformation.ApplicationFolder = Path.Combine(Path.GetTempPath(), "CommonTests" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(Path.Combine(Output, "Configuration")))
                File.Copy(file, Path.Combine(ConfigurationManager.GetMachineConfigurationFolderPath(), Path.GetFileName(file)));
            ConfigurationManager.GetMachineConfiguration(Shipped, "");

            // Output is redirected so the port the process reports can be read from its first
            // line; the program gets 0 and the temporary folder as arguments.
            sql = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.GetFullPath(Path.Combine(Output,
                "../../../../stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll")) + "\" 0 \"" + folder + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            var config = (ClientDatabaseConnectionConfiguration)ConfigurationManager.GetMachineConfiguration(new ClientDatabaseConnectionConfiguration(), "");
            config.Server = "127.0.0.1," + sql.StandardOutput.ReadLine().Split(',')[1].Split(' ')[0];
            ConfigurationManager.SetMachineConfiguration(config, "");
            // ClientDatabase is pointed at this folder through SERVICE_PID_DIR, and the process id
            // is written there as MSSQL.pid.
            Environment.SetEnvironmentVariable("SERVICE_PID_DIR", folder);
            File.WriteAllText(Path.Combine(folder, "MSSQL.pid"), sql.Id.ToString());
        }

        public void Dispose()
        {
            sql.Kill();
        }
    }

    [Fact]
    public void MessageCodeIsTranslatedThroughItsResourcePack()
    {
        ResourceUtility resources = new ResourceUtility();
        resources.InitResourceList(Path.Combine(Output, "Resources"));

        // The GSS code's text is formatted with the single argument "42", while the CCM code comes
        // back as the code itself.
        Assert.Equal("Entity not found with guid: 42", resources.GetString("GSS_0002", "GSS", new[] { "42" }, "en-US"));
        Assert.Equal("CCM_0001", resources.GetString("CCM_0001", "CCM", null, "en-US"));
    }

    [Fact]
    public void ClientDatabaseIsCreatedOnTheConfiguredServer()
    {
        Assert.Equal("127.0.0.1,14330", SqlServerStandIn.Shipped.Server);
        Assert.False(SqlServerStandIn.Shipped.AsynchronousProcessing);
        Assert.Equal("DRALELIXClientDatabase", SqlServerStandIn.Shipped.DatabaseName);

        Assert.Equal(ConnectionState.Closed, DatabaseConnection.GetConnection().State);
        using (IDbConnection again = DatabaseConnection.GetConnection())   // the second call finds the database
            again.Open();
        Assert.Equal("SIMPLE", DatabaseConnection.GetDatabaseProperty("Recovery"));
        // The property name matches whatever its case, and the FULL setting stays on the server
        // for the later tests of the class.
        DatabaseConnection.SetDatabaseProperty("RECOVERY", "FULL");
        Assert.Equal("FULL", DatabaseConnection.GetDatabaseProperty("Recovery"));
    }

    [Fact]
    public void TableMadeFromADataSetTakesChangesThroughTheCommandBuilder()
    {
        DataTable truck = new DataSet().Tables.Add("Truck");
        truck.Columns.Add("Token", typeof(string)).MaxLength = 20;
        truck.Columns.Add("Payload", typeof(int));
        // The primary key lets the command builder generate UPDATE and DELETE commands;
        // CreateTable receives the table through its DataSet.
        truck.PrimaryKey = new[] { truck.Columns["Token"] };
        IDbConnection connection = DatabaseConnection.GetConnection();

        Assert.True(DatabaseUtilititiesSQL.CreateTable(connection, truck.DataSet));
        Assert.True(DatabaseUtilititiesSQL.TableExists(connection, "Truck"));

        IDbDataAdapter adapter = DatabaseCommand.GetDataAdapter("SELECT Token, Payload FROM Truck", connection);
        // The returned builder is not kept; the call is made so the adapter gets the generated
        // insert and update commands that UpdateDataAdapter uses.
        DatabaseCommand.GetCommandBuilder(adapter);
        DataTable rows = new DataTable(), stale = new DataTable();
        DatabaseCommand.FillDataAdapter(adapter, rows);
        rows.Rows.Add("T1", 100);
        DatabaseCommand.UpdateDataAdapter(adapter, rows);
        // Read between the two updates, stale holds Payload 100 as its original value while the
        // next update moves the stored row to 150.
        DatabaseCommand.FillDataAdapter(adapter, stale);
        rows.Rows[0]["Payload"] = 150;
        Assert.Equal(1, DatabaseCommand.UpdateDataAdapter(adapter, rows));

        // The row changed since the stale copy was read: the UPDATE matches no row and is refused.
        stale.Rows[0]["Payload"] = 90;
        Assert.Throws<DBConcurrencyException>(() => DatabaseCommand.UpdateDataAdapter(adapter, stale));
    }

    [Fact]
    public void StringColumnWithNoLengthTakesAText()
    {
        DataTable note = new DataSet().Tables.Add("ShiftNote");
        note.Columns.Add("Token", typeof(string)).MaxLength = 20;
        // No MaxLength is set, so it stays at the DataColumn default of -1, and the insert below
        // must still succeed against the column CreateTable makes.
        note.Columns.Add("Text", typeof(string));
        IDbConnection connection = DatabaseConnection.GetConnection();
        Assert.True(DatabaseUtilititiesSQL.CreateTable(connection, note.DataSet));

        connection.Open();
        IDbCommand insert = DatabaseCommand.GetDatabaseCommand("INSERT INTO ShiftNote (Token, Text) VALUES ('T1', 'Loader down at PIT2')", connection);
        Assert.Equal(1, insert.ExecuteNonQuery());
        connection.Close();
    }

    [Fact]
    public void TraceSwitchIsSavedMachineWideAndEveryCategoryHasOne()
    {
        MMTrace.CategoryMDU = false;

        MMTrace.TracingConfiguration saved = (MMTrace.TracingConfiguration)
            ConfigurationManager.GetMachineConfiguration(new MMTrace.TracingConfiguration(), "");
        Assert.False(saved.CategoryMDU);
        Assert.True(saved.CategoryGeneral);
        // The loop has no assertion: it passes only if reading the switch state throws for no
        // category.
        foreach (TraceCategory category in Enum.GetValues(typeof(TraceCategory)))
            MMTrace.GetTraceCategorySwitchState(category);
    }

    [Fact]
    public void TracingFollowsTheMachineSettings()
    {
        // Only ApplicationTracing and CategoryMDU are set; the Status category keeps whatever a
        // new TracingConfiguration holds, which the assertions below expect to let errors through.
        ConfigurationManager.SetMachineConfiguration(new MMTrace.TracingConfiguration { ApplicationTracing = true, CategoryMDU = false }, "");
        Assert.True(SpinWait.SpinUntil(() => MMTrace.ApplicationTracing, 5000));   // read, or read again once the file changes
        StringWriter log = new StringWriter();
        TraceListener listener = new TextWriterTraceListener(log);
        Trace.Listeners.Add(listener);

        MMTrace.TraceError(TraceCategory.MDU, "mdu {0}", 1);
        MMTrace.TraceError(TraceCategory.Status, "status {0}", 2);

        Trace.Listeners.Remove(listener);
        Assert.DoesNotContain("mdu 1", log.ToString());
        Assert.Contains("status 2", log.ToString());
    }

    [Fact]
    public void StreamSurvivesCompression()
    {
        byte[] data = new byte[25000];
        // A fixed seed gives the same data on every run; random bytes barely compress, so the
        // check is the round trip, not the size.
        new Random(1).NextBytes(data);

        byte[] compressed;
        Assert.True(FileCompression.CompressStream(new MemoryStream(data), out compressed));
        MemoryStream restored;
        Assert.True(FileCompression.DecompressBuffer(compressed, out restored));
        Assert.Equal(data, restored.ToArray());
    }

    [Fact]
    public void SqlDatesAreUtcAndClampedToTheSupportedRange()
    {
        // The time is local, so the expected text converts it with the same machine offset and the
        // test holds in any time zone.
        DateTime local = new DateTime(2024, 3, 7, 13, 5, 9, 120, DateTimeKind.Local);

        Assert.Equal(local.ToUniversalTime().ToString("yyyyMMdd HH:mm:ss.fff"), DatabaseUtilititiesSQL.ConvertToSQLInsertFormat(local));
        // DateTime.MinValue lies below the supported range and is written as the range's lower
        // bound.
        Assert.Equal("20000101 00:00:00.000", DatabaseUtilititiesSQL.ConvertToSQLInsertFormat(DateTime.MinValue));
        Assert.Equal("O''Brien", DatabaseUtilititiesSQL.EncodeSQLStringElement("O'Brien"));
    }

    [Fact]
    public void BitmapSurvivesTheTripThroughRawBytes()
    {
        Bitmap bitmap = new Bitmap(3, 2, PixelFormat.Format32bppArgb);
        // The pixel at column 2, row 1 is the last one of the 3 by 2 bitmap, so any offset error
        // in rows or width would change it.
        bitmap.SetPixel(2, 1, Color.FromArgb(255, 10, 20, 30));

        byte[] bytes;
        Assert.True(BitmapHelper.RetrieveBitmapByteData(bitmap, out bytes));
        int code = BitmapHelper.ConvertPixelToInt(bitmap.PixelFormat);
        Bitmap copy;
        // The arguments 2 and 3 match the source's 2 rows and 3 columns, and the pixel format goes
        // through its int code and back.
        Assert.True(BitmapHelper.ConvertByteArrayToBitmap(bytes, 2, 3, BitmapHelper.ConvertIntToPixelFormat(code), out copy));
        Assert.Equal(bitmap.GetPixel(2, 1), copy.GetPixel(2, 1));
    }
}
