/*
 * Builds event packets with the packet factory plug-in and pushes them through the routing
 * plug-in, checking what reaches a business model, the event store fake and the communications
 * fake. PacketFactory gives every packet client id 7 and reference data version 42. Router copies
 * the chosen generator assemblies into a folder of their own and then initialises the router
 * around fakes. A Fake is built from pairs of member name and result; a Do delegate gets the
 * call's arguments and fills out or ref slots by writing into that array, and Calls records the
 * arguments of each call. Batches reach the model on another thread, so tests poll with WaitFor or
 * wait on a signal, and each dispose their router at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml;
using Lanbedex.Dralelix.BusinessObjectModel;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.ClientSubscriptionManager.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.CommunicationsManager.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.EventRoutingManager.Interfaces;
using Lanbedex.Dralelix.EventStore.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Xunit;
using Do = System.Func<object[], object>;

public class EventsTests
{
    /// <summary>
    /// A fresh GUID in "N" form (no hyphens) gives each run its own temporary folder, so files
    /// copied by an earlier run never collide with this one.
    /// </summary>
    static readonly string Temp = Path.Combine(Path.GetTempPath(), "EventsTests" + Guid.NewGuid().ToString("N"));
    static readonly DateTime Now = DateTime.Now;
    /// <summary>
    /// The run layout sits four folders above the test binaries; GetFullPath collapses the ".."
    /// steps into an absolute path.
    /// </summary>
    static readonly string Run = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "/../../../../run");
    /// <summary>
    /// Shared by every test and never reset, so Comms.Calls only means something when it is read
    /// straight after the call that fills it.
    /// </summary>
    static readonly Fake<ICommunicationsManager> Comms = new Fake<ICommunicationsManager>();

    /// <summary>
    /// Runs before any member of the class is used, so every plug-in loaded by a test already sees
    /// the temporary application folder.
    /// </summary>
    static EventsTests() { LocalMachineInformation.ApplicationFolder = Temp; }

    static CodeDescriptionPair Pair(string code) => new CodeDescriptionPair(code, "", "");

    // As the client layer's start does: the plug-in's factory hands out the interface asked for by name.
    static T Plugin<T>(string assembly)
    {
        // The cast throws if the loaded assembly has no factory type of that exact name or if that
        // type does not implement the interface.
        IClientComponentFactory factory = (IClientComponentFactory)Assembly.Load(assembly).CreateInstance("Lanbedex.Dralelix.Factory.ClientComponentFactory");
        IPackageInterface package = null;
        // The interface is asked for by its full type name and the factory fills package through
        // the ref argument; a false return fails the test here, before the cast below.
        Assert.True(factory.GetPackageInterface(typeof(T).FullName, ref package));
        return (T)package;
    }

    static IGeneralServicesManager Services(string applicationType) =>
        new Fake<IGeneralServicesManager>("GetClientId", new ClientId(7), "get_ApplicationType", applicationType).Object;

    /// <summary>
    /// The version delegate always reports major version 42 and returns 0, which is why packets
    /// carry 42 as their reference data version.
    /// </summary>
    static IEventPacketFactory PacketFactory() => Plugin<IEventPacketFactoryInstanceManager>("Lanbedex.Dralelix.EventPacketFactory")
        .GetEventPacketFactoryForShift(Services("MDU"), new ShiftId("S1"), (out long major, DateTime t) => { major = 42; return 0; });

    static EventPacket ShiftEnd(DateTime time) => PacketFactory().System.CreateSystemShiftEndEvent("PIT", time, 'A', 1);

    static IEventRoutingManager Router(string applicationType, IBusinessModel model, Fake<IEventStoreManager> store, params string[] generators)
    {
        // The folder name joins the application type and the generator count (for example "MDU3"
        // or "BUSINESSMODELSERVER1"). Each test that copies generators uses a different pair, and
        // File.Copy below does not overwrite, so a repeated pair would throw.
        LocalMachineInformation.DynamicAssemblyFolder = Path.Combine(Temp, applicationType + generators.Length);
        // The router looks for generators under this subfolder of DynamicAssemblyFolder;
        // CreateDirectory also makes every missing parent folder.
        string folder = Directory.CreateDirectory(LocalMachineInformation.DynamicAssemblyFolder + "\\DynamicAssemblies\\EventGeneratorAssemblies").FullName;
        foreach (string part in generators)
            foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + "/../../../../Lanbedex.Dralelix.EventGenerator." + part + "/bin/Debug", "*.Assign*.dll"))
                File.Copy(dll, Path.Combine(folder, Path.GetFileName(dll)));
        // Initialise takes these by ref, so they have to be held in locals first.
        ICommunicationsManager comms = Comms.Object;
        IClientSubscriptionManager subscriptions = null;
        IEventStoreManager eventStore = store.Object;
        IBusinessModelManager models = new Fake<IBusinessModelManager>("GetRealTimeBusinessModel", model).Object;
        IEventRoutingManager router = Plugin<IEventRoutingManager>("Lanbedex.Dralelix.EventRoutingManager");
        // The key delegate always hands back a null Hashtable.
        router.Initialise(ref comms, Services(applicationType), ref subscriptions, ref eventStore, ref models, PacketFactory(), (out Hashtable k) => k = null);
        return router;
    }

    /// <summary>
    /// The model accepts and validates every packet and appends each batch it is given to fed. The
    /// lock matters because batches arrive on the router's thread while the test reads fed.
    /// </summary>
    static IBusinessModel Model(List<EventPacket> fed) => new Fake<IBusinessModel>("get_CanAcceptEvents", true, "ValidateEventPacket", true,
        "ProcessEventPacketBatch", (Do)(a => { lock (fed) fed.AddRange(((EventPacketSet)a[0]).Cast<EventPacket>()); return null; })).Object;

    static bool WaitFor(Func<bool> condition)
    {
        // Checks up to 100 times with 50 ms pauses, about five seconds in all, then reports the
        // condition once more so a late success still counts.
        for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(50);
        return condition();
    }

    [Fact]
    public void FactoryFromItsPlugInBuildsEventsThatValidate()
    {
        IEventPacketFactory factory = PacketFactory();
        // The trailing null is the optional last argument, left empty here and in the family list
        // below.
        EventPacket ep = factory.Status.CreateStatusEventRecordExclusiveStatusAgainstEquipment("TRK01", "LOADING", "CYCLE", "PIT", Now, null);

        Assert.Equal(EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT, ep.EventType.EventTypeCode);
        // The expected list is the sorted element strings followed by client id 7 from Services
        // and reference version 42 from the version delegate in PacketFactory.
        Assert.Equal(new[] { "STATUS=LOADING", "STATUSCLASS=CYCLE", "7", "42" },
            ep.DataElement.Select(d => d.Name + "=" + d.ValueText).OrderBy(s => s).Concat(new[] { ep.ClientId.Identifier + "", ep.ReferenceDataVersion + "" }));
        EventPacket alarm = factory.Alarm.CreateEquipmentMaterialZoneViolationAlarm("TRK01", "Z1", "ORE", Now, 12345678901L, "A1", "BM", null);
        // 12345678901 does not fit in an int, so this checks that the alarm keeps the full source
        // event id as a numeric value.
        Assert.Equal(12345678901.0, alarm.DataElement.Single(d => d.Name == "SOURCEEVENTID").ValueNumeric);
        List<string> missing, superfluous;
        // One packet per family: each validates, and each element it carries has a data type.
        Assert.All(new[] { ep, alarm, factory.SIC.CreateSICEventRecordTaskWorkPlan("P1", 5, "S1", 10.0, "PIT", Now),
            factory.Allocation.CreateAllocationEventPrimaryOperatorToEquipment("OP1", "TRK01", "DRIVER", "PIT", Now, null),
            factory.Measure.CreateMeasureEventMaterialMovedAgainstEquipment("TRK01", "DMP1", "ORE", 220, "PIT", Now, null),
            factory.Attribute.CreateAttributeEventRecordAttributeAgainstEquipment("TRK01", "PAYLOAD", "220", "PIT", Now, null),
            factory.Position.CreatePositionEventPersonPosition("OP1", "PIT", Now, null),
            factory.Notifications.CreateNotificationMessageResultEvent(12345678901L, 7, Now, Now, default(NotificationMessageResult), "TRK01", null),
            factory.System.CreateCalibrateHaulDistanceEvent("PIT1", "DMP1", Now, DistanceConverter.DistanceMeasures.Kilometres, 2.5, "PIT", null) },
            p => Assert.True(factory.ValidateEventPacketDataElements(p, out missing, out superfluous)
                && p.DataElement.All(d => Enum.IsDefined(typeof(DataElementDataType), factory.GetDataElementDataType(p.EventType, d.Name)))));
        // Nine packets are made between ep and this one: the alarm, the seven other families in
        // the list above and this shift end. The test expects the sequence to keep counting even
        // though ShiftEnd uses a new factory.
        Assert.Equal(ep.EventSequence + 9, ShiftEnd(Now).EventSequence);
    }

    [Fact]
    public void AStockpileLevelAlarmCarriesTheAlarmIdItWasRaisedWith()
    {
        IEventPacketFactory factory = PacketFactory();
        EventPacket alarm = factory.Alarm.CreateStockpileLevelViolationAlarm("DUMP1", 10, 90, 95, Now, "SPLvl-1-DUMP1", "BM", null);

        string alarmId = null;
        List<string> missing, superfluous;
        // The value comes back through the ref argument, and the call's result says whether the
        // element was found.
        Assert.True(alarm.GetDataElementValue("ALARMID", ref alarmId));
        Assert.Equal("SPLvl-1-DUMP1", alarmId);
        Assert.True(factory.ValidateEventPacketDataElements(alarm, out missing, out superfluous));
    }

    [Fact]
    public void LocalAndServerEventsAreRoutedToTheRegisteredModel()
    {
        List<EventPacket> fed = new List<EventPacket>();
        Fake<IEventStoreManager> store = new Fake<IEventStoreManager>();
        IBusinessModel model = Model(fed);
        IEventRoutingManager router = Router("MDU", model, store);
        router.GetRealTimeEventFeeder().RegisterBusinessModel(model);
        // The same model is registered twice; the exact sequence expected below shows that each
        // packet still reaches it only once.
        router.GetRealTimeEventFeeder().RegisterBusinessModel(model);
        EventPacket local = PacketFactory().System.CreateSystemShiftStartEvent("PIT", Now, 'A', 1, "C1");
        EventPacket server = ShiftEnd(Now);

        router.SubmitEvent(local);
        router.SubmitServerEvent(server);

        // Only the locally submitted event is written to the store, marked Pass. The server event
        // goes to the model without being stored.
        Assert.Equal(new object[] { local, BusinessLogicState.Pass }, store.Calls.Single());
        Assert.True(WaitFor(() => { lock (fed) return fed.SequenceEqual(new[] { local, server }); }));
        router.GetRealTimeEventFeeder().DeregisterBusinessModel(model);
        // After deregistering, this event is not fed. The count is read at once, without waiting,
        // so a late delivery would not be caught.
        router.SubmitEvent(ShiftEnd(Now.AddSeconds(1)));
        Assert.Equal(2, fed.Count);
        // Sync from the server asks it for the period's events the model lacks.
        router.SynchroniseEventsFromServer(Now.AddHours(-1), Now);
        // Skip(2) drops the first two arguments of the last comms call and checks the rest: the
        // period start, the period end and true.
        Assert.Equal(new object[] { Now.AddHours(-1), Now, true }, Comms.Calls.Last().Skip(2));
        router.Dispose();
    }

    [Fact]
    public void PlaybackPausesPlaysFromATimeAndReturnsToRealTime()
    {
        List<EventPacket> fed = new List<EventPacket>();
        IBusinessModel model = Model(fed);
        IEventRoutingManager router = Router("MDU", model, new Fake<IEventStoreManager>());
        IEventFeeder feeder = router.CreateCustomEventFeeder();
        feeder.RegisterBusinessModel(model);
        // Pausing before setting the clock holds back both submitted events, which is why fed is
        // still empty a few lines down.
        feeder.PauseEvents();
        feeder.CurrentEventDateTime = Now;
        EventPacket soon = ShiftEnd(Now.AddSeconds(5));
        EventPacket later = ShiftEnd(Now.AddHours(1));
        router.SubmitEvent(soon);
        router.SubmitEvent(later);
        Assert.Empty(fed);
        // Playing from Now reaches the event five seconds ahead but not the one an hour ahead.
        feeder.PlayEvents(10);
        Assert.True(WaitFor(() => { lock (fed) return fed.Contains(soon); }));
        Assert.DoesNotContain(later, fed);
        // Switching back to real time releases the held event straight away; it is checked without
        // waiting.
        feeder.ProcessRealTime();
        Assert.Contains(later, fed);
        router.Dispose();
    }

    [Theory]
    [InlineData("MDU", EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION)]
    [InlineData("BUSINESSMODELSERVER", EventTypeCode.ALLOCATE_EQUIPMENT_TO_EQUIPMENT)]
    public void GeneratorsLoadedByTheRouterDeriveTheirEvents(string applicationType, EventTypeCode allocation)
    {
        PositionReading here = new PositionReading();
        // GetBMSettingValue below answers from this dictionary and returns false for any key not
        // in it.
        Dictionary<string, object> settings = new Dictionary<string, object> { { "UseForFixedLoadingUnits", true },
            { "DigStatusCodes", new List<string> { "LOADING" } }, { "LoadingCycleStatusCode", "LOADING" }, { "AssignedDumpAttributeName", "DUMP" } };
        // Writes "DMP1" into the out slot; comparing the assignment with null makes the call
        // always return true.
        IBusinessObjectLocation loadLocation = new Fake<IBusinessObjectLocation>("GetAttributeValue", (Do)(a => (a[2] = "DMP1") != null)).Object;
        IBusinessObjectEquipment loader = new Fake<IBusinessObjectEquipment>("get_Code", "LDR01", "GetPosition", here, "GetPrimaryStatusGroup", Pair("OPERATING")).Object;
        IBusinessObjectEquipment truck = new Fake<IBusinessObjectEquipment>("get_Code", "TRK01", "GetPosition", here, "GetPrimaryStatusGroup", Pair("OPERATING"),
            "GetLocationFromContainingZone", (Do)(a => (a[1] = Pair("PIT1")) != null), "GetMaterial", Pair("ORE"),
            "GetAssignedLocation", (Do)(a => (a[1] = loadLocation) != null), "GetPrimaryAllocation", Pair("LDR01")).Object;
        // GetBusinessObject writes the truck into its last argument whatever is asked for, so any
        // token resolves to TRK01.
        IBusinessModel model = new Fake<IBusinessModel>("IsKnownLocation", true,
            "GetBMSettingValue", (Do)(a => { object v; return a.Length == 3 && settings.TryGetValue((string)a[1], out v) && (a[2] = v) != null; }),
            "GetBusinessObject", (Do)(a => (a[a.Length - 1] = truck) != null),
            "GetLoadingEquipment", (Do)(a => a[0] = new List<IBusinessObjectEquipment> { loader }),
            "get_AutomatedLoadingConfiguration", new AssignEquipLoadingConfiguration { AssignToLoadingUnit = true, ValidTruckRadius = 100, PositionSystem = "GRID" }).Object;
        Fake<IEventStoreManager> store = new Fake<IEventStoreManager>();
        IEventRoutingManager router = Router(applicationType, model, store, "AssignLoadingLocation", "AssignTruckDestination", "AssignEquipmentToLoading");

        router.SubmitEvent(PacketFactory().Status.CreateStatusEventRecordExclusiveStatusAgainstEquipment("TRK01", "LOADING", "CYCLE", "PIT", Now, null));

        // The store should get the submitted status event plus one event from each of the three
        // generators. The allocation type depends on the application type: to a location for MDU,
        // to equipment for BUSINESSMODELSERVER. Both lists are sorted, so the order of generation
        // does not matter.
        Assert.Equal(new[] { EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT, allocation, EventTypeCode.ALLOCATE_EQUIPMENT_TO_DESTINATION, EventTypeCode.RECORD_ATTRIBUTE_AGAINST_EQUIPMENT }.OrderBy(c => c),
            store.Calls.Select(c => ((EventPacket)c[0]).EventType.EventTypeCode).OrderBy(c => c));
        router.Dispose();
    }

    // A loading truck with no primary allocation yet is allocated to the operating loader in range.
    [Fact]
    public void LoadingTruckWithoutAllocationIsAllocatedToTheLoaderInRange()
    {
        PositionReading here = new PositionReading();
        IBusinessObjectEquipment loader = new Fake<IBusinessObjectEquipment>("get_Code", "LDR01", "GetPosition", here, "GetPrimaryStatusGroup", Pair("OPERATING")).Object;
        // The truck fake does not set up GetPrimaryAllocation, which is the "no allocation yet"
        // case.
        IBusinessObjectEquipment truck = new Fake<IBusinessObjectEquipment>("get_Code", "TRK01", "GetPosition", here, "GetPrimaryStatusGroup", Pair("OPERATING")).Object;
        IBusinessModel model = new Fake<IBusinessModel>("GetBusinessObject", (Do)(a => (a[a.Length - 1] = truck) != null),
            "GetLoadingEquipment", (Do)(a => a[0] = new List<IBusinessObjectEquipment> { loader }),
            "get_AutomatedLoadingConfiguration", new AssignEquipLoadingConfiguration { AssignToLoadingUnit = true, ValidTruckRadius = 100, PositionSystem = "GRID" }).Object;
        Fake<IEventStoreManager> store = new Fake<IEventStoreManager>();
        IEventRoutingManager router = Router("BUSINESSMODELSERVER", model, store, "AssignEquipmentToLoading");

        router.SubmitEvent(PacketFactory().Status.CreateStatusEventRecordExclusiveStatusAgainstEquipment("TRK01", "LOADING", "CYCLE", "PIT", Now, null));

        // Single also fails the test if no allocation event, or more than one, reached the store.
        Assert.Contains("LDR01", store.Calls.Select(c => (EventPacket)c[0]).Single(ep => ep.EventType.EventTypeCode == EventTypeCode.ALLOCATE_EQUIPMENT_TO_EQUIPMENT)
            .DataElement.Select(d => d.ValueText));
        router.Dispose();
    }

    // A server batch the model fails on is dropped and the worker goes on to the next one.
    [Fact]
    public void ServerEventsAreRoutedAfterTheModelFailsOnABatch()
    {
        List<EventPacket> fed = new List<EventPacket>();
        ManualResetEvent failed = new ManualResetEvent(false);
        EventPacket bad = ShiftEnd(Now), good = ShiftEnd(Now.AddSeconds(1));
        // A batch containing the bad packet sets the signal and then throws; any other batch is
        // recorded as usual.
        IBusinessModel model = new Fake<IBusinessModel>("get_CanAcceptEvents", true, "ValidateEventPacket", true, "ProcessEventPacketBatch", (Do)(a =>
        {
            if (((EventPacketSet)a[0]).Contains(bad)) { failed.Set(); throw new InvalidOperationException("model failed"); }
            lock (fed) fed.AddRange(((EventPacketSet)a[0]).Cast<EventPacket>());
            return null;
        })).Object;
        IEventRoutingManager router = Router("MDU", model, new Fake<IEventStoreManager>());
        router.GetRealTimeEventFeeder().RegisterBusinessModel(model);

        router.SubmitServerEvent(bad);
        // Waiting for the signal makes sure the failing batch has been handled before the good one
        // is submitted.
        Assert.True(failed.WaitOne(5000));
        router.SubmitServerEvent(good);

        Assert.True(WaitFor(() => { lock (fed) return fed.Contains(good); }));
        router.Dispose();
    }

    // A queued event the model fails on once it can accept events again is dropped, as a routed batch is, and logged.
    [Fact]
    public void AQueuedEventTheModelFailsOnWhenItCanAcceptEventsAgainIsLogged()
    {
        bool accepting = false;
        EventVoidDelegate canAcceptEvents = null;
        // Reads the local flag on each call, so flipping accepting later changes the answer. The
        // event handler the router attaches is kept so the test can raise it by hand.
        IBusinessModel model = new Fake<IBusinessModel>("get_CanAcceptEvents", (Do)(a => accepting), "ValidateEventPacket", true,
            "add_OnCanAcceptEvents", (Do)(a => canAcceptEvents = (EventVoidDelegate)a[0]),
            "ProcessEventPacketBatch", (Do)(a => { throw new InvalidOperationException("model failed on the queued batch"); })).Object;
        IEventRoutingManager router = Router("MDU", model, new Fake<IEventStoreManager>());
        router.GetRealTimeEventFeeder().RegisterBusinessModel(model);
        router.SubmitEvent(ShiftEnd(Now));
        // The model is not accepting yet, so the event stays queued on the feeder.
        Assert.Equal(1, router.GetRealTimeEventFeeder().GetNumberOfQueuedEvents());
        ConfigurationManager.SetMachineConfiguration(new MMTrace.TracingConfiguration { ApplicationTracing = true }, "");
        // The configuration change reaches MMTrace.ApplicationTracing on its own schedule, so this
        // waits up to five seconds for it.
        Assert.True(SpinWait.SpinUntil(() => MMTrace.ApplicationTracing, 5000));
        StringWriter log = new StringWriter();
        TraceListener listener = new TextWriterTraceListener(log);
        Trace.Listeners.Add(listener);

        accepting = true;
        // Raising the kept handler makes the feeder send the queued batch, which throws inside
        // ProcessEventPacketBatch.
        canAcceptEvents();

        // The listener is removed before the assertion, so a failure here cannot leave it attached
        // for other tests.
        Trace.Listeners.Remove(listener);
        Assert.Contains("model failed on the queued batch", log.ToString());
        router.Dispose();
    }

    // The group the servers' stand-in publishes under that type and name (run/ReferenceData/Mapping.xml), brought
    // back through its own plug-in from the run layout, as the store imports it.
    static object Published(object[] a)
    {
        XmlDocument mapping = new XmlDocument();
        mapping.Load(Path.Combine(Run, "ReferenceData", "Mapping.xml"));
        // a[0] is the group type and a[1] the group name; both are placed directly into the XPath.
        XmlElement published = (XmlElement)mapping.SelectSingleNode("//Group[@Type='" + a[0] + "' and @Name='" + a[1] + "']");
        // The boxed false tells the caller that no such group is published.
        if (published == null) return false;
        DataSet data = new DataSet();
        // ReadSchema loads the schema stored in the file along with its rows, so the tables keep
        // their column types.
        data.ReadXml(Path.Combine(Run, "ReferenceData", published.GetAttribute("File")), XmlReadMode.ReadSchema);
        IReferenceGroup group = null;
        // Tries each plug-in DLL in turn. Any stops at the first factory whose supported type
        // matches and that builds the group, and the group is written into the out slot a[3]. If
        // none succeeds the result is false.
        return Directory.GetFiles(Path.Combine(Run, "DynamicAssemblies", "ReferenceDataGroupAssemblies"), "*.dll")
            .Select(dll => (IReferenceGroupFactory)Assembly.LoadFrom(dll).CreateInstance("Lanbedex.Dralelix.ReferenceGroup.ReferenceGroupFactory"))
            .Any(f => f.GetSupportedReferenceGroupType() == (string)a[0] && f.CreateReferenceGroup(new ReferenceGroupGenericObject(data, (string)a[0]), out group) && (a[3] = group) != null);
    }

    // A loader's model and router joined as the client layer joins them (MDU), on the run layout's plug-ins and the
    // published reference data: its business model settings switch EventGenerator.AssignLoadingLocation on, so LDR01 starting to dig in ZBENCH1 is
    // allocated to BENCH1.
    [Fact]
    public void PublishedSettingsHaveTheRoutersGeneratorAllocateADiggingLoaderToItsZonesLocation()
    {
        // Points the model and router at the run layout, so their generators and reference groups
        // come from there rather than from a temporary folder.
        LocalMachineInformation.DynamicAssemblyFolder = Run;
        // Every reference group request is served by Published; GetMajorVersion writes 42 into its
        // out slot and reports success.
        IReferenceDataStore reference = new Fake<IReferenceDataStore>("GetReferenceGroup", (Do)Published,
            "GetMajorVersion", (Do)(a => { a[0] = 42L; return ReferenceGroupRequestResult.RefGroupRequest.Success; })).Object;
        IBusinessModelManager models = new BusinessModelManager();
        models.Initialise(ref reference, false, PacketFactory(), Services("MDU"), "MDU");
        IBusinessModel model = models.GetRealTimeBusinessModel();
        ICommunicationsManager comms = Comms.Object;
        IClientSubscriptionManager subscriptions = null;
        Fake<IEventStoreManager> store = new Fake<IEventStoreManager>();
        IEventStoreManager eventStore = store.Object;
        IEventRoutingManager router = Plugin<IEventRoutingManager>("Lanbedex.Dralelix.EventRoutingManager");
        // Unlike Router, this passes the model's own GetProcessedEvents as the key delegate.
        router.Initialise(ref comms, Services("MDU"), ref subscriptions, ref eventStore, ref models, PacketFactory(), model.GetProcessedEvents);
        router.GetRealTimeEventFeeder().RegisterBusinessModel(model);

        router.SubmitEvent(PacketFactory().Position.CreatePositionEventEquipmentPosition("LDR01", "MDU", DateTime.Now,
            new PositionReading { XPosition = 551350, YPosition = 7533720, PositionSystem = "MINEGRID" }));
        IBusinessObjectReader ldr01 = null;
        // The status event is only sent once the model knows LDR01 and holds its MINEGRID
        // position, because the allocation depends on which zone that position falls in.
        Assert.True(WaitFor(() => model.GetBusinessObject(BusinessObjectType.haulUnit, "LDR01", ref ldr01) && ldr01.GetPosition("MINEGRID", DateTime.MaxValue) != null));
        router.SubmitEvent(PacketFactory().Status.CreateStatusEventRecordExclusiveStatusAgainstEquipment("LDR01", "LOADING", "CYCLE", "MDU", DateTime.Now, null));

        string location = null;
        Assert.True(store.Calls.Select(c => (EventPacket)c[0]).Single(ep => ep.EventType.EventTypeCode == EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION)
            .GetDataElementValue("LOCATION", ref location));
        Assert.Equal("BENCH1", location);
        router.Dispose();
        // The model manager is created by the test, so the test shuts it down itself after the
        // router.
        models.CloseDownBusinessModel();
    }
}
