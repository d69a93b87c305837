using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using Lanbedex.Dralelix.ClientDatabase;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Moq;
using Xunit;
using static Lanbedex.Dralelix.ReferenceDataStore.Interfaces.ReferenceGroupRequestResult;

// The store as 020 gets it (from 047's factory), its plug-ins from the run layout, the client database
// on the SQL Server stand-in, which the first test to run starts on a free port.
public class ReferenceDataTests
{
    static readonly string Output = AppDomain.CurrentDomain.BaseDirectory;
    static readonly string Plugins = Path.Combine(Output, "DynamicAssemblies", "ReferenceDataGroupAssemblies");
    static readonly IGeneralServicesManager Services = Mock.Of<IGeneralServicesManager>(s => s.GetClientId() == new ClientId(7));
    static readonly RefGroupRequest FirstStart;
    static readonly IReferenceDataStore Seeded;

    static ReferenceDataTests()
    {
        Trace.Listeners.Add(new TextWriterTraceListener("/tmp/rdt-trace.log")); Trace.AutoFlush = true; //DEBUG
        LocalMachineInformation.ApplicationFolder = Path.Combine(Path.GetTempPath(), "rdtdebug"); MMTrace.ApplicationTracing = true; //DEBUG
        string root = Path.Combine(Path.GetTempPath(), "ReferenceDataTests" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(root);
        LocalMachineInformation.ApplicationFolder = root;
        LocalMachineInformation.DynamicAssemblyFolder = Output;
        Process sql = Process.Start(new ProcessStartInfo("dotnet", "\"" + "/tmp/sqlstandin/out/SqlServer.dll" /*TMP*/ + "\" 0 \"" + root + "\"")
                                    { UseShellExecute = false, RedirectStandardOutput = true });
        AppDomain.CurrentDomain.ProcessExit += (s, e) => sql.Kill();
        string port = sql.StandardOutput.ReadLine().Split(',')[1];
        // 019 waits for the SQL Server service; on Linux a service is a process with a pid file.
        Environment.SetEnvironmentVariable("SERVICE_PID_DIR", root);
        File.WriteAllText(Path.Combine(root, "MSSQL$127.0.0.1," + port + ".pid"), sql.Id.ToString());
        ConfigurationManager.SetMachineConfiguration(new ClientDatabaseConnectionConfiguration { Server = "127.0.0.1," + port, TrustedConnection = false,
            IntegratedSecurityMode = "false", AsynchronousProcessing = false, DatabasePath = root }, "");

        Mock.Get(Services).Setup(x => x.LogMessage(It.IsAny<string>(), It.IsAny<Lanbedex.Dralelix.Common.ErrorCodes.ErrorConstants.ErrorSeverityLevel>(), It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string[]>())).Callback<string, Lanbedex.Dralelix.Common.ErrorCodes.ErrorConstants.ErrorSeverityLevel, string, string, string[]>((a, b, c, d, e) => File.AppendAllText("/tmp/rdt-log.txt", c + " " + d + " " + (e == null ? "" : string.Join("|", e)) + "\n")); //DEBUG
        Seeded = Start(out FirstStart, "StatusClassDefinition"); //TMP
        ReferenceVersionMapping mapping = Mapping(1, DateTime.Now.AddDays(-1), "BusinessModelSettingsGroup", "GenerateMeasuresDefinitionGroup",
                                                  "GridTransformationGroup", "MainMenuGroup", "ShiftDefinition", "StatusClassDefinition");
        Assert.True(Seeded.RecordVersion(mapping));
    }

    static IReferenceDataStore Start(out RefGroupRequest result, params string[] requiredTypes)
    {
        IPackageInterface store = null;
        Assert.True(new Lanbedex.Dralelix.Factory.ClientComponentFactory().GetPackageInterface("Lanbedex.Dralelix.ReferenceDataStore.Interfaces.IReferenceDataStore", ref store));
        result = ((IReferenceDataStore)store).Initialise(new List<string>(requiredTypes).ConvertAll(t => new ReferenceGroupKeyPair(t, t)), Services);
        return (IReferenceDataStore)store;
    }

    /// <summary>Maps each group, named after its type, to version 1.</summary>
    static ReferenceVersionMapping Mapping(long majorVersion, DateTime activation, params string[] types)
    {
        ReferenceVersionMapping mapping = new ReferenceVersionMapping(majorVersion) { ActivationDateTime = activation };
        foreach (string type in types)
            mapping.Add(new ReferenceVersionMapping.ReferenceGroupDetails { ReferenceGroupName = type, ReferenceGroupType = type, ReferenceGroupVersion = 1 });
        return mapping;
    }

    static T Group<T>(IReferenceDataStore store, string type, long majorVersion = 1)
    {
        IReferenceGroup group;
        Assert.True(store.GetReferenceGroup(type, type, majorVersion, out group));
        return (T)group;
    }

    /// <summary>An empty group made by the plug-in's own factory and serialiser, as the server would fill it.</summary>
    static T NewGroup<T>(string assembly, string type)
    {
        Assembly plugin = Assembly.LoadFrom(Path.Combine(Plugins, assembly + ".dll"));
        IReferenceGroup group = null;
        ((IReferenceGroupFactory)plugin.CreateInstance("Lanbedex.Dralelix.ReferenceGroup.ReferenceGroupFactory")).CreateReferenceGroup(type, 1, ref group);
        IReferenceGroupSerialiser serialiser = (IReferenceGroupSerialiser)plugin.CreateInstance("Lanbedex.Dralelix.ReferenceGroup.ReferenceGroupSerialiser");
        DataSet tables = new DataSet();
        serialiser.GetTableDefinition(type, ref tables);
        serialiser.SerialiseDatasetToReferenceGroup(tables, ref group);
        return (T)group;
    }

    [Fact]
    public void FirstStartCreatesTheTablesWithTheirDefaultRowsAndTheMappedGroupsReadBack()
    {
        Assert.Equal(RefGroupRequest.NoLocalMajorVersion, FirstStart);
        long current;
        Assert.Equal(RefGroupRequest.Success, Seeded.GetMajorVersion(out current, DateTime.Now));
        Assert.Equal(1, current);

        List<ShiftRoster> rosters;
        Group<IShiftDefinitionReferenceGroup>(Seeded, "ShiftDefinition").GetRosterDefinitions(out rosters);
        List<ShiftDefinition> shifts;
        rosters[0].GetShiftDefinitions(out shifts);
        Assert.Equal(new[] { 'P', 'P' }, shifts.ConvertAll(s => s.RosterCode).ToArray());

        IStatusClassDefinition statusClasses;
        Assert.True(Group<IStatusClassDefinitionReferenceGroup>(Seeded, "StatusClassDefinition").GetStatusDefinition(out statusClasses));
        Assert.True(statusClasses.IsStatusClassExclusive("CYCLE"));
        Assert.Equal("STATUS", statusClasses.GetDataTokenGroupName("PRIMARY"));

        List<IGenerateMeasureDefinition> measures;
        Group<IGenerateMeasuresReferenceGroup>(Seeded, "GenerateMeasuresDefinitionGroup").GetGenerateMeasureDefinitions(out measures);
        List<GenerateMeasureRule> rules;
        Assert.True(measures[0].GetRuleSet("TruckDump", out rules));
        Assert.Equal(2, rules.Count);

        List<string> digCodes;
        Assert.True(Group<IBusinessModelSettingsReferenceGroup>(Seeded, "BusinessModelSettingsGroup").GetValue("AllocateLoadingLocation", "DigStatusCodes", out digCodes));
        Assert.Equal(new[] { "Loading", "Operating" }, digCodes.ToArray());

        List<string> menus;
        Assert.True(Group<IMainMenuItemReferenceGroup>(Seeded, "MainMenuGroup").GetAllMainMenuNames(out menus));
        Assert.Contains("TruckMenu", menus);
    }

    [Fact]
    public void StoredGridTransformationTurnsAGpsPointIntoMineGrid()
    {
        IGridTransformation transformation;
        Assert.True(Group<IGridTransformationReferenceGroup>(Seeded, "GridTransformationGroup").RetrieveGridTransformation("GPS", "MINEGRID", out transformation));
        string error;
        Assert.True(transformation.Initialise(out error));

        // Seed: UTM zone 51 south on the Australian National Spheroid, a WGS84 shift of -128.5/-53/153.4 m.
        IGridTransformationConversionObject point = new IGridTransformationConversionObject { GPSLong = 123.5, GPSLat = -22.3, GPSHeight = 500 };
        Assert.True(transformation.ConvertGridCoordinates(ref point, out error), error);
        Assert.InRange(point.LocalEasting, 551300, 551400);
        Assert.InRange(point.LocalNorthing, 7533650, 7533800);
        Assert.InRange(point.LocalHeight, 500, 520);
    }
}
