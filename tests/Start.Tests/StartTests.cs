/*
 * Starts the client layer end to end in one test and checks a failed start in another. Each test
 * gets a new temporary application folder. The long test copies the run folder's settings there,
 * starts a SqlServer process and a DralelixServers process on free ports and writes those ports
 * into the machine configuration. It then drives DralelixInterfaceDLL and the object builder
 * through playback, a change from a TruckClient process, historic loading, a reference data
 * version change and a reconnect. Every process started is kept in m_standIns, which Dispose kills
 * before deleting the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using DralelixInterface;
using Lanbedex.Dralelix.ClientDatabase;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Exceptions;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Interfaces;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Loader;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Factory;
using Xunit;

// The start as the host does it: DralelixInterface's entry, the loader and the builder's Initialise
// with the plug-ins build.sh lays out in run/, on the SQL Server and Dralelix server stand-ins.
public class StartTests : IDisposable
{
    /// <summary>
    /// Four levels above the test output, where the run folder and the SqlServer program's folder
    /// are found.
    /// </summary>
    static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
    static readonly string Run = Path.Combine(Root, "run");
    /// <summary>
    /// xUnit makes a new instance per test, so each test gets its own folder name.
    /// </summary>
    readonly string m_folder = Path.Combine(Path.GetTempPath(), "StartTests" + Guid.NewGuid().ToString("N"));
    readonly List<Process> m_standIns = new List<Process>();

    static StartTests()
    {
        // The plug-ins' own references lie beside the host in the run folder.
        AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
        {
            // Only the simple name of the requested assembly is used; if no such DLL lies in run,
            // returning null lets the load fail as usual.
            string file = Path.Combine(Run, new AssemblyName(e.Name).Name + ".dll");
            return File.Exists(file) ? Assembly.LoadFrom(file) : null;
        };
    }

    string StartStandIn(string program, string arguments)
    {
        Process p = Process.Start(new ProcessStartInfo(program, arguments)
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
        m_standIns.Add(p);
        string line;
        // Reads output until a line contains "listening"; if the output ends first, ReadLine
        // returns null and Contains throws.
        while (!(line = p.StandardOutput.ReadLine()).Contains("listening")) { }
        // The rest of the output is drained on a background thread so a full pipe never blocks the
        // process, and the thread does not keep the test process alive.
        new Thread(() => p.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
        return line;
    }

    [Fact]
    public void HostConnectsPlaysBackSeesChangesLoadsHistoryAndReconnects()
    {
        LocalMachineInformation.ApplicationFolder = m_folder;
        LocalMachineInformation.DynamicAssemblyFolder = Run;
        string settings = ConfigurationManager.GetMachineConfigurationFolderPath();
        foreach (string file in Directory.GetFiles(Path.Combine(Run, "Lanbedex", "DRALELIX", "Configuration")))
            File.Copy(file, Path.Combine(settings, Path.GetFileName(file)));

        string sql = StartStandIn("dotnet", "\"" + Path.Combine(Root, "stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll") + "\" 0 \"" + m_folder + "\"");
        ClientDatabaseConnectionConfiguration database = (ClientDatabaseConnectionConfiguration)
            ConfigurationManager.GetMachineConfiguration(new ClientDatabaseConnectionConfiguration(), "");
        database.Server = "127.0.0.1," + sql.Split(',')[1].Split(' ')[0];
        ConfigurationManager.SetMachineConfiguration(database, "");
        Environment.SetEnvironmentVariable("SERVICE_PID_DIR", m_folder);
        // Index 0 is the SqlServer process, the first one started.
        File.WriteAllText(Path.Combine(m_folder, "MSSQL.pid"), m_standIns[0].Id.ToString());

        // The servers publish the reference data of a folder of the test's own, to change it below.
        string referenceFolder = Path.Combine(m_folder, "ReferenceData");
        Directory.CreateDirectory(referenceFolder);
        foreach (string file in Directory.GetFiles(Path.Combine(Run, "ReferenceData")))
            File.Copy(file, Path.Combine(referenceFolder, Path.GetFileName(file)));
        // Binding to port 0 lets the system pick a free port, which is read and then released for
        // the servers to use.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        StartStandIn("mono", "\"" + Path.Combine(Run, "DralelixServers.exe") + "\" " + port + " --data \"" + referenceFolder + "\"");
        // Index 1 is the servers process, started second and kept so it can be killed at the end.
        Process servers = m_standIns[1];
        foreach (string server in new[] { "EventServer", "GeneralServices", "ReferenceDataServer", "BusinessModel" })
        {
            ClientConnectionConfigurationRemoting remoting = (ClientConnectionConfigurationRemoting)
                ConfigurationManager.GetMachineConfiguration(new ClientConnectionConfigurationRemoting(), server + "ConnectionManager");
            // The four connection managers are pointed at that one port.
            remoting.PortNumber = port;
            ConfigurationManager.SetMachineConfiguration(remoting, server + "ConnectionManager");
        }

        ManualResetEvent connected = new ManualResetEvent(false), loaded = new ManualResetEvent(false);
        IntPtr clientLayer = DralelixInterfaceDLL.CreateClientLayer(status => { },
            (eventServer, generalServices, referenceData) => { if (eventServer && generalServices && referenceData) connected.Set(); });
        DralelixInterfaceDLL.Connect(clientLayer);
        Assert.True(connected.WaitOne(TimeSpan.FromSeconds(30)));

        // Playback of a past shift: its events are loaded, it plays on from its start, and after a
        // pause the feeder goes back to real time (the truck's change below is real time).
        IClientLayerObjectBuilder builder = ClientLayerObjectBuilderLoader.Instance();
        List<string> syncStates = new List<string>();
        builder.OnEventServerSynchronisationStateChanged += (flag, tags) => { lock (syncStates) syncStates.Add(flag + ":" + string.Join(",", tags)); };
        IShiftPlaybackControl playback = builder.GetEventPlaybackController();
        // The shift began 30 minutes ago and lasted 10, so it lies wholly in the past.
        DateTime start = DateTime.Now.AddMinutes(-30), end = start.AddMinutes(10);
        Shift shift = new Shift(start, end, 'A', 1, new ShiftDefinition('A', 1, start, end, "A1", false), "C1");
        Assert.True(playback.LoadShiftForPlayback(shift));
        // Loading places playback at the shift's start.
        Assert.Equal(shift.ShiftStartDateTime, playback.GetCurrentPlaybackTime());
        playback.Play(20);
        Thread.Sleep(3000);
        // After 3 seconds of Play(20), playback must have moved at least 20 seconds past the
        // start.
        Assert.True(playback.GetCurrentPlaybackTime() >= shift.ShiftStartDateTime.AddSeconds(20));
        playback.Pause();
        playback.ResumeRealTimeProcessing();

        // Another client, the truck's own client layer, records an attribute; the host's equipment shows it.
        ManualResetEvent changed = new ManualResetEvent(false);
        IntPtr list = DralelixInterfaceDLL.CreateEquipmentList(clientLayer, e => { },
            (e, flags) => { if ((flags & 2) != 0 && DralelixInterfaceDLL.GetEquipmentValues(e).ContainsValue("SOUTH")) changed.Set(); });
        // Added to m_standIns so Dispose ends it; it runs in the test's folder with TRK01, PIT and
        // SOUTH as arguments.
        m_standIns.Add(Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Run, "TruckClient.exe") + "\" TRK01 PIT SOUTH") { UseShellExecute = false, WorkingDirectory = m_folder }));
        Assert.True(changed.WaitOne(TimeSpan.FromSeconds(90)));
        DralelixInterfaceDLL.ReleaseEquipmentList(clientLayer, list);

        // Historic data: the request is reported as synchronising, then as done under its tag.
        DralelixInterfaceDLL.LoadHistoricData(clientLayer, DateTime.Now.AddHours(-1), DateTime.Now, () => loaded.Set());
        Assert.True(loaded.WaitOne(TimeSpan.FromSeconds(60)));
        Assert.True(DralelixInterfaceDLL.IsHistoricDataLoaded(clientLayer));
        // The host's observer and this test's handler hear the finished state one after the other.
        Assert.True(SpinWait.SpinUntil(() => { lock (syncStates) return syncStates.Exists(state => state.StartsWith("False:") && state.Contains("vxh_1")); }, 5000));
        lock (syncStates) Assert.Contains("True:vxh_1", syncStates);

        // A new major version of the reference data reaches the host's observer.
        ManualResetEvent published = new ManualResetEvent(false);
        IntPtr observer = DralelixInterfaceDLL.CreateReferenceDataObserver((name, type, version) => { },
            (version, time) => { if (version == 2) published.Set(); });
        string mapping = Path.Combine(referenceFolder, "Mapping.xml");
        // Raising MajorVersion from 1 to 2 in the copied Mapping.xml is the change the observer
        // waits to see as version 2.
        File.WriteAllText(mapping, File.ReadAllText(mapping).Replace("MajorVersion=\"1\"", "MajorVersion=\"2\""));
        Assert.True(published.WaitOne(TimeSpan.FromSeconds(60)));
        DralelixInterfaceDLL.ReleaseReferenceDataObserver(observer);
        DralelixInterfaceDLL.ReleaseClientLayer(clientLayer);

        // Released, the host can connect again; when the servers stop it is told the connections are lost.
        connected.Reset();
        ManualResetEvent lost = new ManualResetEvent(false);
        clientLayer = DralelixInterfaceDLL.CreateClientLayer(status => { }, (eventServer, generalServices, referenceData) =>
        {
            if (eventServer && generalServices && referenceData) connected.Set();
            // lost is set only when all three connections report false.
            if (!eventServer && !generalServices && !referenceData) lost.Set();
        });
        DralelixInterfaceDLL.Connect(clientLayer);
        Assert.True(connected.WaitOne(TimeSpan.FromSeconds(30)));
        // Killing the servers process is what cuts all three connections.
        servers.Kill();
        Assert.True(lost.WaitOne(TimeSpan.FromSeconds(60)));
        DralelixInterfaceDLL.ReleaseClientLayer(clientLayer);
    }

    [Fact]
    public void MissingComponentStopsTheStart()
    {
        // An empty ClientComponentAssemblies folder under the dynamic assembly folder gives
        // Initialise no component to load.
        Directory.CreateDirectory(Path.Combine(m_folder, "DynamicAssemblies", "ClientComponentAssemblies"));
        LocalMachineInformation.DynamicAssemblyFolder = m_folder;
        IClientLayerObjectBuilder builder = null;
        // The factory supplies the builder through the ref argument.
        new ClientLayerInterfaceFactory().GetInterface(ref builder);
        Assert.Throws<ClientComponentInterfaceMissingException>(() => builder.Initialise("VIZEX", "Default", false));
    }

    public void Dispose()
    {
        // Processes still running are killed, then the test's folder is deleted with its contents.
        foreach (Process p in m_standIns) if (!p.HasExited) p.Kill();
        if (Directory.Exists(m_folder)) Directory.Delete(m_folder, true);
    }
}
