/*
 * Exercises the reference data store and the reference group plug-ins against a database served by
 * a separate process. The Database fixture starts that process once for the class, points the
 * client database configuration at the port the process prints, and starts a first store that
 * seeds its defaults and records a version 1 mapping. That fixture and its store are shared by
 * every test. Groups are built empty through a plug-in's own factory and serialiser, then filled,
 * exported and imported back through the same plug-in. Other groups are submitted to freshly
 * started stores on the same database, so a later start reads what an earlier one stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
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

// The store from ReferenceDataStore's factory, plug-ins from the run layout, the database on the SQL Server stand-in.
public class ReferenceDataTests : IClassFixture<ReferenceDataTests.Database>
{
    /// <summary>
    /// The test output folder; the plug-in assemblies and the server build are found relative to
    /// it.
    /// </summary>
    static readonly string Output = AppDomain.CurrentDomain.BaseDirectory;
    readonly Database db;
    /// <summary>
    /// xUnit builds one Database for the class and hands the same instance to every test.
    /// </summary>
    public ReferenceDataTests(Database db) { this.db = db; }

    /// <summary>
    /// Created before the first test and disposed after the last, so the server process lives for
    /// the whole class.
    /// </summary>
    public class Database : IDisposable
    {
        readonly Process sql;
        /// <summary>
        /// The store of the first start, kept for the tests that read the seeded groups or its
        /// requests.
        /// </summary>
        public IReferenceDataStore Seeded;

        public Database()
        {
            // A new folder per class run for the database files and the pid file.
            string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ReferenceDataTests" + Guid.NewGuid().ToString("N"))).FullName;
            LocalMachineInformation.ApplicationFolder = root;
            // Plug-ins load from the output folder, while application data goes to the new root.
            LocalMachineInformation.DynamicAssemblyFolder = Output;
            // Runs the server build with the arguments 0 and the root folder; standard output is
            // redirected so that the first line can be read.
            sql = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(Output, "../../../../stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll") + "\" 0 \"" + root + "\"")
                                { UseShellExecute = false, RedirectStandardOutput = true });
            // The port is the second comma-separated field of the first line. If reading or
            // preparing throws, the process is killed before the rethrow, since Dispose cannot run
            // on a fixture whose constructor failed.
            try { Prepare(root, sql.StandardOutput.ReadLine().Split(',')[1]); }
            catch { sql.Kill(); throw; }
        }

        void Prepare(string root, string port)
        {
            // ClientDatabase waits for the SQL Server service: a process with a pid file.
            Environment.SetEnvironmentVariable("SERVICE_PID_DIR", root);
            // The pid file holds this process's id, so the database layer's wait finds a running
            // process.
            File.WriteAllText(Path.Combine(root, "MSSQL.pid"), sql.Id.ToString());
            // Host and port are joined with a comma, the connection string form for a port;
            // trusted connection is off.
            ConfigurationManager.SetMachineConfiguration(new ClientDatabaseConnectionConfiguration { Server = "127.0.0.1," + port, TrustedConnection = false,
                IntegratedSecurityMode = "false", AsynchronousProcessing = false, DatabasePath = root }, "");
            RefGroupRequest firstStart;
            // The first start on an empty database requires only ShiftDefinition and must report
            // that no local major version exists.
            Seeded = Start(out firstStart, "ShiftDefinition");
            Assert.Equal(RefGroupRequest.NoLocalMajorVersion, firstStart);
            // A version 1 mapping, active since a day ago, covers the five seeded groups, so later
            // reads at major version 1 find them.
            Assert.True(Seeded.RecordVersion(Mapping(1, DateTime.Now.AddDays(-1), "GridTransformationGroup", "ShiftDefinition", "GenerateMeasuresDefinitionGroup", "StatusClassDefinition", "BusinessModelSettingsGroup")));
        }

        public void Dispose() { sql.Kill(); }
    }

    // A group is "type" or "type/name".
    static string[] Pair(string group) { string[] p = group.Split('/'); return new[] { p[0], p[p.Length - 1] }; }

    /// <summary>
    /// Each call builds a new store from the component factory. The required groups become key
    /// pairs through Pair, so ShiftDefinition becomes type and name ShiftDefinition, and the mocked
    /// services answer client id 7.
    /// </summary>
    static IReferenceDataStore Start(out RefGroupRequest result, params string[] required)
    {
        IPackageInterface store = null;
        Assert.True(new Lanbedex.Dralelix.Factory.ClientComponentFactory().GetPackageInterface("Lanbedex.Dralelix.ReferenceDataStore.Interfaces.IReferenceDataStore", ref store));
        result = ((IReferenceDataStore)store).Initialise(new List<string>(required).ConvertAll(g => new ReferenceGroupKeyPair(Pair(g)[0], Pair(g)[1])),
                                                         Mock.Of<IGeneralServicesManager>(s => s.GetClientId() == new ClientId(7)));
        return (IReferenceDataStore)store;
    }

    /// <summary>
    /// Every listed group goes into the mapping at group version 1.
    /// </summary>
    static ReferenceVersionMapping Mapping(long majorVersion, DateTime activation, params string[] groups)
    {
        ReferenceVersionMapping mapping = new ReferenceVersionMapping(majorVersion) { ActivationDateTime = activation };
        foreach (string g in groups)
            mapping.Add(new ReferenceVersionMapping.ReferenceGroupDetails { ReferenceGroupType = Pair(g)[0], ReferenceGroupName = Pair(g)[1], ReferenceGroupVersion = 1 });
        return mapping;
    }

    /// <summary>
    /// Fails the test if the store lacks the group at that major version; the cast throws if the
    /// group is not a T.
    /// </summary>
    static T Group<T>(IReferenceDataStore store, string group, long majorVersion = 1)
    {
        IReferenceGroup found;
        Assert.True(store.GetReferenceGroup(Pair(group)[0], Pair(group)[1], majorVersion, out found));
        return (T)found;
    }

    // An empty group from the plug-in's factory and serialiser.
    static T NewGroup<T>(string assembly, string name)
    {
        // The factory and the serialiser both come from this one plug-in assembly. Loading the
        // empty table definition gives the group its tables before anything is stored in it.
        Assembly plugin = Assembly.LoadFrom(Path.Combine(Output, "DynamicAssemblies/ReferenceDataGroupAssemblies/Lanbedex.Dralelix.ReferenceGroup." + assembly + ".dll"));
        IReferenceGroup group = null;
        ((IReferenceGroupFactory)plugin.CreateInstance("Lanbedex.Dralelix.ReferenceGroup.ReferenceGroupFactory")).CreateReferenceGroup(name, 1, ref group);
        IReferenceGroupSerialiser serialiser = (IReferenceGroupSerialiser)plugin.CreateInstance("Lanbedex.Dralelix.ReferenceGroup.ReferenceGroupSerialiser");
        DataSet tables = new DataSet();
        serialiser.GetTableDefinition(name, ref tables);
        serialiser.SerialiseDatasetToReferenceGroup(tables, ref group);
        return (T)group;
    }

    static ReferenceGroupGenericObject Export(IReferenceGroup group)
    {
        ReferenceGroupGenericObject exported;
        group.ExportToReferenceGroupGenericObject(out exported);
        return exported;
    }

    // Exported (or the export given) and brought back through the plug-in's factory, as the store imports a group from the server.
    static T RoundTrip<T>(IReferenceGroup group, ReferenceGroupGenericObject exported = null)
    {
        IReferenceGroup imported;
        // The factory comes from the assembly that defines the group's own type, so the import
        // runs through the same plug-in; with no export given, the group is exported afresh.
        Assert.True(((IReferenceGroupFactory)group.GetType().Assembly.CreateInstance("Lanbedex.Dralelix.ReferenceGroup.ReferenceGroupFactory")).CreateReferenceGroup(exported ?? Export(group), out imported));
        return (T)imported;
    }

    [Fact]
    public void DefaultRowsOfTheFirstStartGiveTheShiftsAndTurnAGpsPointIntoMineGrid()
    {
        List<ShiftRoster> rosters;
        Group<IShiftDefinitionReferenceGroup>(db.Seeded, "ShiftDefinition").GetRosterDefinitions(out rosters);
        List<ShiftDefinition> shifts;
        rosters[0].GetShiftDefinitions(out shifts);
        // The seeded roster holds two shifts.
        Assert.Equal(2, shifts.Count);

        IGridTransformation grid;
        Assert.True(Group<IGridTransformationReferenceGroup>(db.Seeded, "GridTransformationGroup").RetrieveGridTransformation("GPS", "MINEGRID", out grid));
        string error;
        // Initialised before converting; its error text serves as the message of the conversion
        // assertion.
        grid.Initialise(out error);
        // Seed: UTM zone 51 south on the Australian National Spheroid.
        IGridTransformationConversionObject point = new IGridTransformationConversionObject { GPSLong = 123.5, GPSLat = -22.3, GPSHeight = 500 };
        Assert.True(grid.ConvertGridCoordinates(ref point, out error), error);
        Assert.InRange(point.LocalEasting, 551300, 551400);
        Assert.InRange(point.LocalNorthing, 7533650, 7533800);
        // Stored with a height adjustment, the same transformation gives heights that much higher.
        grid.ToGridSystem = "PIT";
        grid.HeightAdjustment = 10;
        IGridTransformationReferenceGroup grids = NewGroup<IGridTransformationReferenceGroup>("GridTransformationGroup", "GridTransformationGroup");
        IGridTransformation pit;
        // & makes both the store and the retrieval run; through &&, Initialise on the retrieved
        // PIT transformation runs only if both returned true.
        Assert.True(grids.StoreGridTransformationObject(grid) & grids.RetrieveGridTransformation("GPS", "PIT", out pit) && pit.Initialise(out error));
        IGridTransformationConversionObject raised = new IGridTransformationConversionObject { GPSLong = 123.5, GPSLat = -22.3, GPSHeight = 500 };
        Assert.True(pit.ConvertGridCoordinates(ref raised, out error), error);
        // Compared to 6 decimal places, the two heights may differ only by the 10 of the height
        // adjustment.
        Assert.Equal(point.LocalHeight + 10, raised.LocalHeight, 6);

        List<IGenerateMeasureDefinition> measures;
        Group<IGenerateMeasuresReferenceGroup>(db.Seeded, "GenerateMeasuresDefinitionGroup").GetGenerateMeasureDefinitions(out measures);
        List<GenerateMeasureRule> rules;
        Assert.True(measures[0].GetRuleSet("TruckDump", out rules));
        // The first definition derives Tonne, and its TruckDump rule set begins with Capacity and
        // then Density.
        Assert.Equal(new[] { "Tonne", "Capacity", "Density" }, new[] { measures[0].DerivedMeasure, rules[0].AttributeName, rules[1].AttributeName });
        IStatusClassDefinition statusClasses;
        Assert.True(Group<IStatusClassDefinitionReferenceGroup>(db.Seeded, "StatusClassDefinition").GetStatusDefinition(out statusClasses));
        Assert.True(statusClasses.IsStatusClassExclusive("PRIMARY"));
        Assert.Equal("STATUS", statusClasses.GetDataTokenGroupName("CYCLE"));
        // Stored as from the server, the roster reports its last update (seed: 1 Jan 2007) as its checksum.
        db.Seeded.SubmitReferenceGroup(Export(Group<IReferenceGroup>(db.Seeded, "ShiftDefinition")));
        // Polls up to 100 times, sleeping 100 ms after each try, until the store lists any
        // checksum.
        ReferenceGroupChecksumValidationPacket checksums = null;
        for (int i = 0; i < 100 && (checksums == null || checksums.Count == 0); i++, Thread.Sleep(100))
            db.Seeded.RetrieveReferenceGroupChecksums(out checksums);
        // The roster's last update time, converted to UTC ticks, is the expected checksum; only
        // the first entry is checked.
        Assert.Equal(new DateTime(2007, 1, 1).ToUniversalTime().Ticks, checksums.GetByIndex(0).Checksum);
    }

    [Fact]
    public void EveryGroupDeletesItsChildTablesBeforeTheirParents()
    {
        foreach (string plugin in Directory.GetFiles(Path.Combine(Output, "DynamicAssemblies/ReferenceDataGroupAssemblies"), "*.dll"))
        {
            // Every plug-in in the folder is asked for the EQUIPMENT tables, whatever kind of
            // group it serves.
            IReferenceGroupSerialiser serialiser = (IReferenceGroupSerialiser)Assembly.LoadFrom(plugin).CreateInstance("Lanbedex.Dralelix.ReferenceGroup.ReferenceGroupSerialiser");
            DataSet tables = new DataSet();
            serialiser.GetTableDefinition("EQUIPMENT", ref tables);
            SortedList deletes;
            // The delete statements are keyed by table name, and the list's key order is the order
            // in which they run.
            serialiser.GetDeleteQueryStrings("EQUIPMENT", 1, out deletes);
            // The store runs the statements in the list's order: a child table's rows must go before its parent's.
            List<object> order = deletes.Keys.Cast<object>().ToList();
            // For each relation, the child table's key must come before its parent's; the relation
            // name labels a failing assertion.
            foreach (DataRelation relation in tables.Relations)
                Assert.True(order.IndexOf(relation.ChildTable.TableName) < order.IndexOf(relation.ParentTable.TableName), relation.RelationName);
        }
    }

    [Fact]
    public void AMajorVersionRequestIsHandedOutOnceAndClearedWhenProcessed()
    {
        List<RequestReferenceObject> requests;
        // Version 5 is not loaded, and the call with true queues a request for it.
        Assert.False(db.Seeded.IsReferenceVersionLoaded(5, true));
        Assert.True(db.Seeded.GetReferenceRequestsByType(out requests, RequestReferenceObject.RequestType.RequestMajorVersion));
        Assert.Equal("MajorVersionRequest_5", Assert.Single(requests).UniqueString);
        // A second fetch returns an empty list: the request is handed out once.
        Assert.True(db.Seeded.GetReferenceRequestsByType(out requests, RequestReferenceObject.RequestType.RequestMajorVersion) && requests.Count == 0);
        // Comms reports the reply under the same key: the request goes, so asking again queues a new one.
        db.Seeded.UpdateReferenceRequestProcessState("MajorVersionRequest_5", MessageProcessedStateConstants.MessageProcessedState.Processed, null);
        // The version is still absent after the reply is processed, so asking again yields exactly
        // one new request.
        db.Seeded.IsReferenceVersionLoaded(5, true);
        db.Seeded.GetReferenceRequestsByType(out requests, RequestReferenceObject.RequestType.RequestMajorVersion);
        Assert.Single(requests);
    }

    [Fact]
    public void KeyPairsOrderOneWayOnly()
    {
        ReferenceGroupKeyPair equipment = new ReferenceGroupKeyPair("DataTokenGroup", "EQUIPMENT"), person = new ReferenceGroupKeyPair("DataTokenGroup", "PERSON");
        // Math.Sign reduces the first two results to -1 and 1, with EQUIPMENT before PERSON. The
        // third is left raw and must be exactly 0, so pairs differing only in letter case compare
        // equal.
        Assert.Equal(new[] { -1, 1, 0 }, new[] { Math.Sign(equipment.CompareTo(person)), Math.Sign(person.CompareTo(equipment)),
                                                 new ReferenceGroupKeyPair("datatokengroup", "equipment").CompareTo(equipment) });
    }

    [Fact]
    public void GroupsFromTheServerAreStoredPublishedAnnouncedAndReadBackAfterARestart()
    {
        // en-AU is the culture of T1's localised description below, which the restarted store's
        // active list returns.
        Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-AU");
        IDataTokenReferenceGroup tokens = NewGroup<IDataTokenReferenceGroup>("DataTokenGroup", "EQUIPMENT");
        foreach (string colour in new[] { "Body", "Stripe" })
            tokens.StoreAttributeDefinition(new DataTokenAttributeDefinition { AttributeName = colour, ReferenceGroupName = "EQUIPMENT", ReferenceGroupVersion = 1,
                                                                               AttributeDataType = DataTokenAttributeDefinition.DataType.Colour, DefaultColourValue = Color.Blue });
        // Links to other token groups: one the mapping below lacks, then one it holds.
        foreach (string[] link in new[] { new[] { "Area", "NOWHERE" }, new[] { "Zone", "LOCATION" } })
            tokens.StoreAttributeDefinition(new DataTokenAttributeDefinition { AttributeName = link[0], ReferenceGroupName = "EQUIPMENT", ReferenceGroupVersion = 1,
                                                                               AttributeDataType = DataTokenAttributeDefinition.DataType.Text, AssociatedDataTokenGroupName = link[1] });
        tokens.AddActiveList("Fleet");
        foreach (string code in new[] { "T1", "T2" })
        {
            // T1 is numbered 1 and T2 2; both go on the Fleet list.
            IDataToken token = tokens.CreateDataTokenObject(code, code == "T1" ? 1 : 2, "EQUIPMENT", "Truck " + code, code, 1);
            token.AddToActiveList("Fleet");
            // The description is set only if the colour was accepted, so the later Haul truck one
            // check also confirms the Body value.
            if (code == "T1" && token.SetAttributeValue("Body", Color.Red))
                token.SetTokenDescription("en-AU", "Haul truck one");
            tokens.StoreTokenObject(token);
        }
        IPropertySheetReferenceGroup sheets = NewGroup<IPropertySheetReferenceGroup>("PropertySheetGroup", "PropertySheetDefinitionGroup");
        sheets.ReferenceGroupVersionDate = DateTime.Now;
        IPropertySheetDefinition sheet = sheets.CreatePropertySheetDefinition("Truck", 1);
        Type box = sheets.GetType().Assembly.GetType("Lanbedex.Dralelix.ReferenceGroup.PropertySheetGroup.PropertySheetBox");
        // The box class is found by name in the plug-in's assembly and built through Activator;
        // its first colour, Red, is the one FillColourDayMode returns after the restart.
        sheet.SetBoxes(new List<IPropertySheetBox> { (IPropertySheetBox)Activator.CreateInstance(box, 10, 20, 40, 50, Color.Red, Color.Black, true) });
        sheets.StorePropertySheetDefinition(sheet);
        // The settings as the server would send them: the default rows plus a list with a per-equipment override.
        IBusinessModelSettingsReferenceGroup settings = Group<IBusinessModelSettingsReferenceGroup>(db.Seeded, "BusinessModelSettingsGroup");
        // A module-wide route list A, B, and a T1 list C, D for the same setting.
        settings.SetValue("AssignTruckDestination", "Routes", new List<string> { "A", "B" });
        settings.SetValue("T1", "AssignTruckDestination", "Routes", new List<string> { "C", "D" });
        IMainMenuItemReferenceGroup menus = NewGroup<IMainMenuItemReferenceGroup>("MainMenuGroup", "MainMenuGroup");
        IMainMenu menu = menus.CreateNewMainMenu("TruckMenu");
        menu.DefaultMenuDisplayName = "Truck Menu";
        IMainMenuItem item = menu.CreateNewMenuItem(1);
        item.DefaultDisplayText = "Dump";
        item.ShortcutButtonColour = Color.Red;
        menu.AddMenuItem(item);
        Assert.True(menus.StoreMainMenuObject(menu));

        string[] groups = { "DataTokenGroup/EQUIPMENT", "PropertySheetDefinitionGroup", "BusinessModelSettingsGroup", "MainMenuGroup" };
        RefGroupRequest result;
        // A second store on the same database requires the four groups; the fixture's recorded
        // mapping is already there.
        IReferenceDataStore store = Start(out result, groups);
        Assert.Equal(RefGroupRequest.newProductionMapPublished, result);
        long published = 0;
        // Subscribed before the groups and the mapping arrive, so the publication cannot be
        // missed.
        store.OnReferenceGroupMajorVersionPublished += (majorVersion, activation) => published = majorVersion;
        store.SubmitReferenceGroup(Export(tokens));
        store.SubmitReferenceGroup(Export(sheets));
        store.SubmitReferenceGroup(Export(settings));
        store.SubmitReferenceGroup(Export(menus));
        // The timer publishes a mapping once its groups are stored.
        store.SubmitReferenceMappingToClient(Mapping(2, DateTime.Now.AddYears(1), groups));
        // Up to 300 waits of 100 ms, about 30 s, for major version 2 to be published; the mapping
        // activates a year ahead.
        for (int i = 0; i < 300 && published == 0; i++)
            Thread.Sleep(100);
        Assert.Equal(2, published);
        string changed = null;
        store.OnReferenceGroupObjectChanged += (name, type, version) => changed = name;
        store.SubmitReferenceGroup(Export(tokens));
        // Checked at once, so the change event has been raised before the second
        // SubmitReferenceGroup returns.
        Assert.Equal("EQUIPMENT", changed);

        // A third store on the same database must read back what the second stored; it polls up to
        // about ten seconds for EQUIPMENT at major version 2.
        IReferenceDataStore restarted = Start(out result, groups);
        IReferenceGroup found = null;
        for (int i = 0; i < 100 && !restarted.GetReferenceGroup("DataTokenGroup", "EQUIPMENT", 2, out found); i++)
            Thread.Sleep(100);
        IDataTokenReferenceGroup stored = (IDataTokenReferenceGroup)found;
        SortedList fleet = null;
        Assert.True(stored.GetActiveListContents("Fleet", ref fleet));
        // Active list keys come in code order, T1 then T2.
        Assert.Equal(new object[] { "T1", "T2" }, new ArrayList(fleet.Keys).ToArray());
        Assert.Equal("Haul truck one", fleet["T1"]);
        IDataToken t1;
        Color body, stripe;
        // & rather than && makes all three calls run, so body and stripe are definitely assigned
        // for the next line.
        Assert.True(stored.GetTokenObject("T1", out t1) & t1.GetAttributeValue("Body", out body) & t1.GetAttributeValue("Stripe", out stripe));
        // Body comes back Red as set; Stripe was never set and gives the definition's default,
        // Blue.
        Assert.Equal(new[] { Color.Red.ToArgb(), Color.Blue.ToArgb() }, new[] { body.ToArgb(), stripe.ToArgb() });
        // The walk goes past the link missing from the mapping and asks for the other.
        SortedList<string, RequestReferenceGroup> wanted;
        // NOWHERE is in neither mapping and is passed over; LOCATION is in this one but not
        // stored, so it is the single group wanted.
        Assert.True(restarted.ValidateStoredReferenceGroups(Mapping(2, DateTime.Now, "DataTokenGroup/EQUIPMENT", "DataTokenGroup/LOCATION"), out wanted));
        Assert.Equal("LOCATION", Assert.Single(wanted).Value.ReferenceGroupName);
        IPropertySheetDefinition storedSheet;
        Assert.True(Group<IPropertySheetReferenceGroup>(restarted, "PropertySheetDefinitionGroup", 2).GetPropertySheetDefinition("Truck", out storedSheet));
        List<IPropertySheetBox> boxes;
        storedSheet.GetBoxes(out boxes);
        Assert.Equal(Color.Red.ToArgb(), boxes[0].FillColourDayMode().ToArgb());
        // T1's own list, T2 falls back to the module's.
        IBusinessModelSettingsReferenceGroup storedSettings = Group<IBusinessModelSettingsReferenceGroup>(restarted, "BusinessModelSettingsGroup", 2);
        List<string> t1Routes, t2Routes;
        // & again, so both out lists are assigned: T1 reads C, D and T2 falls back to A, B.
        Assert.True(storedSettings.GetValue("T1", "AssignTruckDestination", "Routes", out t1Routes) & storedSettings.GetValue("T2", "AssignTruckDestination", "Routes", out t2Routes));
        Assert.Equal(new[] { "C", "D", "A", "B" }, t1Routes.Concat(t2Routes));
        IMainMenu storedMenu;
        Assert.True(Group<IMainMenuItemReferenceGroup>(restarted, "MainMenuGroup", 2).GetMainMenuObject("TruckMenu", out storedMenu));
        SortedList<long, IMainMenuItem> items;
        storedMenu.GetAllMenuItems(out items);
        // Item 1 keeps its Red shortcut colour.
        Assert.Equal(Color.Red.ToArgb(), items[1].ShortcutButtonColour.ToArgb());
    }

    [Fact]
    public void ASheetIsStoredAndReadBackInAGroupWhoseDetailRowsLackTheObjectToQueryColumn()
    {
        IPropertySheetReferenceGroup sheets = NewGroup<IPropertySheetReferenceGroup>("PropertySheetGroup", "PropertySheetDefinitionGroup");
        sheets.ReferenceGroupVersionDate = DateTime.Now;
        IPropertySheetDefinition sheet = sheets.CreatePropertySheetDefinition("Truck", 1);
        sheets.StorePropertySheetDefinition(sheet);
        // As from a server whose detail rows predate the column.
        ReferenceGroupGenericObject exported = Export(sheets);
        // The column is removed from the export before it is imported.
        exported.ReferenceDataSet.Tables["RD_PROPERTYSHEET_DetailRow"].Columns.Remove("ObjectToQuery");
        sheets = RoundTrip<IPropertySheetReferenceGroup>(sheets, exported);
        // A sheet of the same name is stored after the import, now with a Payload detail row built
        // through Activator by type name.
        sheet = sheets.CreatePropertySheetDefinition("Truck", 1);
        IPropertySheetDetail payload = (IPropertySheetDetail)Activator.CreateInstance(sheets.GetType().Assembly.GetType("Lanbedex.Dralelix.ReferenceGroup.PropertySheetGroup.PropertySheetDetail"), "Payload");
        sheet.StoreDetailRowDefinitions(new ArrayList { payload });
        sheets.StorePropertySheetDefinition(sheet);
        ArrayList details;
        Assert.True(sheets.GetPropertySheetDefinition("Truck", out sheet));
        sheet.GetDetailRowDefinitions(out details);
        Assert.Equal("Payload", ((IPropertySheetDetail)Assert.Single(details)).DetailRowName);
    }

    [Fact]
    public void ExportKeepsTheGroupsImagesAndNamesItsTypeAndImportRestoresTheImages()
    {
        // 3 wide by 2 high, while the localised image is 4 wide, so the images can be told apart
        // by width.
        Bitmap picture = new Bitmap(3, 2);
        IDataTokenReferenceGroup tokens = NewGroup<IDataTokenReferenceGroup>("DataTokenGroup", "EQUIPMENT");
        tokens.StoreAttributeDefinition(new DataTokenAttributeDefinition { AttributeName = "Img_A", ReferenceGroupName = "EQUIPMENT", ReferenceGroupVersion = 1,
                                                                           AttributeDataType = DataTokenAttributeDefinition.DataType.Image });
        IDataToken token = tokens.CreateDataTokenObject("T1", 1, "EQUIPMENT", "Truck", "T1", 1);
        token.SetAttributeValue("Img_A", picture);
        tokens.StoreTokenObject(token);
        IMainMenuItemReferenceGroup menus = NewGroup<IMainMenuItemReferenceGroup>("MainMenuGroup", "MainMenuGroup");
        IMainMenu menu = menus.CreateNewMainMenu("TruckMenu");
        menu.DefaultMenuDisplayName = "Truck Menu";
        IMainMenuItem item = menu.CreateNewMenuItem(1);
        item.DefaultDisplayText = "Dump";
        item.DisplayImage = picture;
        item.SetLocalisedDisplayImage("en-AU", new Bitmap(4, 2));
        menu.AddMenuItem(item);
        Assert.True(menus.StoreMainMenuObject(menu));
        // The item's image and its localised one travel as parameters; the first export leaves them in the groups for the second.
        Export(tokens);
        // Two generic parameters: the item's display image and its localised one.
        Assert.Equal(2, Export(menus).GenericParameters.Length);
        Bitmap image, localised;
        // RoundTrip exports the tokens once more and imports them through the plug-in.
        Assert.True(RoundTrip<IDataTokenReferenceGroup>(tokens).GetTokenObject("T1", out token));
        Assert.True(token.GetAttributeValue("Img_A", out image));
        Assert.True(RoundTrip<IMainMenuItemReferenceGroup>(menus).GetMainMenuObject("TruckMenu", out menu));
        SortedList<long, IMainMenuItem> items;
        menu.GetAllMenuItems(out items);
        items[1].GetLocalisedDisplayImage("en-AU", out localised);
        // Widths 3, 3 and 4: the token's attribute image, the item's own image and its localised
        // one.
        Assert.Equal(new[] { 3, 3, 4 }, new[] { image.Width, items[1].DisplayImage.Width, localised.Width });
        // For both seeded groups the exported metadata row names the group's type, which here
        // equals its name.
        Assert.Equal(new[] { "BusinessModelSettingsGroup", "ShiftDefinition" },
                     new[] { "BusinessModelSettingsGroup", "ShiftDefinition" }.Select(g => Export(Group<IReferenceGroup>(db.Seeded, g)).ReferenceDataSet.Tables["RerefernceGroupMetaData"].Rows[0]["ReferenceGroupType"]));
    }

    [Fact]
    public void AnOlderTokenGroupWithoutAnImageTableIsImportedWithItsTokensAndTakesNewOnes()
    {
        IDataTokenReferenceGroup tokens = NewGroup<IDataTokenReferenceGroup>("DataTokenGroup", "EQUIPMENT");
        tokens.StoreTokenObject(tokens.CreateDataTokenObject("T1", 1, "EQUIPMENT", "Truck", "T1", 1));
        ReferenceGroupGenericObject exported = Export(tokens);
        // Without the image table, as an older export would be.
        exported.ReferenceDataSet.Tables.Remove("RD_DATATOKEN_EQUIPMENT_ImageData");
        tokens = RoundTrip<IDataTokenReferenceGroup>(tokens, exported);
        // A token added after the import must be stored as well.
        tokens.StoreTokenObject(tokens.CreateDataTokenObject("T2", 2, "EQUIPMENT", "Truck", "T2", 1));
        IDataToken token;
        // & runs both lookups, so T1 from the import and the new T2 must both be found.
        Assert.True(tokens.GetTokenObject("T1", out token) & tokens.GetTokenObject("T2", out token));
    }

    // Stores in the group a menu whose one item, "Dump", is filled in by fill.
    static void StoreMenu(IMainMenuItemReferenceGroup menus, string menuName, Action<IMainMenuItem> fill)
    {
        IMainMenu menu = menus.CreateNewMainMenu(menuName);
        menu.DefaultMenuDisplayName = "Truck Menu";
        // Item number 1, the key MenuItem reads back.
        IMainMenuItem item = menu.CreateNewMenuItem(1);
        item.DefaultDisplayText = "Dump";
        fill(item);
        menu.AddMenuItem(item);
        Assert.True(menus.StoreMainMenuObject(menu));
    }

    // The first item of the group's menu, as the group reads it back.
    static IMainMenuItem MenuItem(IMainMenuItemReferenceGroup menus, string menuName)
    {
        IMainMenu menu;
        Assert.True(menus.GetMainMenuObject(menuName, out menu));
        SortedList<long, IMainMenuItem> items;
        menu.GetAllMenuItems(out items);
        // Item 1, as StoreMenu creates it; a menu without that key throws KeyNotFoundException.
        return items[1];
    }

    [Fact]
    public void ALocalisedMenuImageComesBackThroughExportAndImportWhenTheMenuNameHoldsAnUnderscore()
    {
        IMainMenuItemReferenceGroup menus = NewGroup<IMainMenuItemReferenceGroup>("MainMenuGroup", "MainMenuGroup");
        // The menu name holds an underscore, and its item carries a 4-wide localised en-AU image.
        StoreMenu(menus, "Truck_Menu", item => item.SetLocalisedDisplayImage("en-AU", new Bitmap(4, 2)));
        Bitmap localised;
        MenuItem(RoundTrip<IMainMenuItemReferenceGroup>(menus), "Truck_Menu").GetLocalisedDisplayImage("en-AU", out localised);
        Assert.Equal(4, localised.Width);
    }

    [Fact]
    public void AMenuItemsFixedDataElementIsReadBackOnceAfterTheMenuIsStoredTwice()
    {
        IMainMenuItemReferenceGroup menus = NewGroup<IMainMenuItemReferenceGroup>("MainMenuGroup", "MainMenuGroup");
        // StoreFixedDataElements is invoked by reflection on the item's runtime type, with a list
        // of one Material element.
        StoreMenu(menus, "TruckMenu", item => item.GetType().GetMethod("StoreFixedDataElements").Invoke(item, new object[] { new List<IFixedDataElement> { item.CreateNewFixedDataElement("Material") } }));
        IMainMenu menu;
        Assert.True(menus.GetMainMenuObject("TruckMenu", out menu));
        // The menu is read back and stored a second time unchanged.
        Assert.True(menus.StoreMainMenuObject(menu));
        List<IFixedDataElement> elements;
        MenuItem(menus, "TruckMenu").GetAllFixedDataElements(out elements);
        // After the second store exactly one Material element must remain.
        Assert.Equal("Material", Assert.Single(elements).DataElement);
    }

    [Fact]
    public void AScreensFractionalNumericLimitsAreReadBackUnrounded()
    {
        IMainMenuItemReferenceGroup menus = NewGroup<IMainMenuItemReferenceGroup>("MainMenuGroup", "MainMenuGroup");
        IMainMenuScreen screen = menus.CreateNewMainMenuScreen("Payload");
        screen.DefaultScreenDisplayName = "Payload";
        screen.NumericMinimum = 0.5;
        screen.NumericMaximum = 2.75;
        // The screen is stored in the group before the menu item puts it in its sequence under key
        // 1.
        Assert.True(menus.StoreMainMenuScreenObject(screen));
        StoreMenu(menus, "TruckMenu", item => item.StoreScreenSequence(new SortedList<long, IMainMenuScreen> { { 1, screen } }));
        SortedList<long, IMainMenuScreen> screens;
        MenuItem(menus, "TruckMenu").GetAllScreens(out screens);
        // Both fractional limits must come back exactly, 0.5 and 2.75.
        Assert.Equal(new[] { 0.5, 2.75 }, new[] { screens[1].NumericMinimum, screens[1].NumericMaximum });
    }

    [Fact]
    public void AnUpdateWithinASecondKeepsTheChecksumThroughExportAndImport()
    {
        // The seeded group is brought through export and import before its date is changed.
        IReferenceGroup measures = RoundTrip<IReferenceGroup>(Group<IReferenceGroup>(db.Seeded, "GenerateMeasuresDefinitionGroup"));
        // The version date carries 250 milliseconds past a whole second.
        measures.ReferenceGroupVersionDate = new DateTime(2024, 5, 1, 6, 0, 0, 250);
        // The checksum must survive one more export and import unchanged, sub-second part
        // included.
        Assert.Equal(measures.Checksum, RoundTrip<IReferenceGroup>(measures).Checksum);
    }
}
