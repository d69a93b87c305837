using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Lanbedex.Dralelix.ClientDatabase;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.Database;
using Lanbedex.Dralelix.Common.Graphics;
using Lanbedex.Dralelix.Common.Resources;
using Xunit;

public class CommonTests
{
    static readonly string Output = AppDomain.CurrentDomain.BaseDirectory;

    static CommonTests()
    {
        // The configuration folder lives under the application folder, as the start sets it.
        LocalMachineInformation.ApplicationFolder = Path.Combine(Path.GetTempPath(), "CommonTests" + Guid.NewGuid().ToString("N"));
        foreach (string file in Directory.GetFiles(Path.Combine(Output, "Configuration")))
            File.Copy(file, Path.Combine(ConfigurationManager.GetMachineConfigurationFolderPath(), Path.GetFileName(file)));
    }

    [Fact]
    public void MessageCodeIsTranslatedThroughItsResourcePack()
    {
        ResourceUtility resources = new ResourceUtility();
        resources.InitResourceList(Path.Combine(Output, "Resources"));

        Assert.Equal("Entity not found with guid: 42", resources.GetString("GSS_0002", "GSS", new[] { "42" }, "en-US"));
        Assert.Equal("CCM_0001", resources.GetString("CCM_0001", "CCM", null, "en-US"));
    }

    [Fact]
    public void ClientDatabaseIsCreatedOnTheConfiguredServer()
    {
        ClientDatabaseConnectionConfiguration config = (ClientDatabaseConnectionConfiguration)
            ConfigurationManager.GetMachineConfiguration(new ClientDatabaseConnectionConfiguration(), "");
        Assert.Equal("127.0.0.1,14330", config.Server);
        Assert.False(config.AsynchronousProcessing);
        Assert.Equal("DRALELIXClientDatabase", config.DatabaseName);

        // The SQL Server stand-in on a free port, registered as the service 019 waits for.
        string folder = LocalMachineInformation.ApplicationFolder;
        Process sql = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.GetFullPath(Path.Combine(Output,
            "../../../../stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll")) + "\" 0 \"" + folder + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
        try
        {
            config.Server = "127.0.0.1," + sql.StandardOutput.ReadLine().Split(',')[1].Split(' ')[0];
            ConfigurationManager.SetMachineConfiguration(config, "");
            Environment.SetEnvironmentVariable("SERVICE_PID_DIR", folder);
            File.WriteAllText(Path.Combine(folder, "MSSQL$" + config.Server + ".pid"), sql.Id.ToString());

            Assert.Equal(ConnectionState.Closed, DatabaseConnection.GetConnection().State);
            Assert.Equal("SIMPLE", DatabaseConnection.GetDatabaseProperty("Recovery"));
        }
        finally
        {
            sql.Kill();
        }
    }

    [Fact]
    public void TraceSwitchIsSavedMachineWideAndEveryCategoryHasOne()
    {
        MMTrace.CategoryMDU = false;

        MMTrace.TracingConfiguration saved = (MMTrace.TracingConfiguration)
            ConfigurationManager.GetMachineConfiguration(new MMTrace.TracingConfiguration(), "");
        Assert.False(saved.CategoryMDU);
        Assert.True(saved.CategoryGeneral);
        foreach (TraceCategory category in Enum.GetValues(typeof(TraceCategory)))
            MMTrace.GetTraceCategorySwitchState(category);
    }

    [Fact]
    public void SqlDatesAreUtcAndClampedToTheSupportedRange()
    {
        DateTime local = new DateTime(2024, 3, 7, 13, 5, 9, 120, DateTimeKind.Local);

        Assert.Equal(local.ToUniversalTime().ToString("yyyyMMdd HH:mm:ss.fff"), DatabaseUtilititiesSQL.ConvertToSQLInsertFormat(local));
        Assert.Equal("20000101 00:00:00.000", DatabaseUtilititiesSQL.ConvertToSQLInsertFormat(DateTime.MinValue));
        Assert.Equal("O''Brien", DatabaseUtilititiesSQL.EncodeSQLStringElement("O'Brien"));
    }

    [Fact]
    public void BitmapSurvivesTheTripThroughRawBytes()
    {
        Bitmap bitmap = new Bitmap(3, 2, PixelFormat.Format32bppArgb);
        bitmap.SetPixel(2, 1, Color.FromArgb(255, 10, 20, 30));

        byte[] bytes;
        Assert.True(BitmapHelper.RetrieveBitmapByteData(bitmap, out bytes));
        int code = BitmapHelper.ConvertPixelToInt(bitmap.PixelFormat);
        Bitmap copy;
        Assert.True(BitmapHelper.ConvertByteArrayToBitmap(bytes, 2, 3, BitmapHelper.ConvertIntToPixelFormat(code), out copy));
        Assert.Equal(bitmap.GetPixel(2, 1), copy.GetPixel(2, 1));
    }
}
