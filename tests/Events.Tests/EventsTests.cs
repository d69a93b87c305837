using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.ClientSubscriptionManager.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.CommunicationsManager.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.EventRoutingManager.Interfaces;
using Lanbedex.Dralelix.EventStore.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Xunit;

public class EventsTests
{
    static readonly string Temp = Path.Combine(Path.GetTempPath(), "EventsTests" + Guid.NewGuid().ToString("N"));
    static readonly DateTime Now = DateTime.Now;

    static EventsTests()
    {
        LocalMachineInformation.ApplicationFolder = Temp;
    }

    // What the client layer's start does: the plug-in's own factory hands out the package interface.
    static T Plugin<T>(string assembly, string interfaceName)
    {
        IClientComponentFactory factory = (IClientComponentFactory)Assembly.Load(assembly).CreateInstance("Lanbedex.Dralelix.Factory.ClientComponentFactory");
        IPackageInterface package = null;
        Assert.True(factory.GetPackageInterface(interfaceName, ref package));
        return (T)package;
    }

    static IGeneralServicesManager Services(string applicationType)
    {
        Fake<IGeneralServicesManager> services = new Fake<IGeneralServicesManager>();
        services.On["GetClientId"] = a => new ClientId(7);
        services.On["get_ApplicationType"] = a => applicationType;
        return services.Object;
    }

    static IEventPacketFactory PacketFactory(string shift)
    {
        IEventPacketFactoryInstanceManager manager = Plugin<IEventPacketFactoryInstanceManager>("Lanbedex.Dralelix.EventPacketFactory", EventFactoryPackageDefinitionConstants.INTERFACE_NAME);
        return manager.GetEventPacketFactoryForShift(Services("MDU"), new ShiftId(shift), (out long major, DateTime t) => { major = 42; return default(ReferenceGroupRequestResult.RefGroupRequest); });
    }

    static IEventRoutingManager Router(string applicationType, string[] generators, Fake<IEventStoreManager> store, IBusinessModel model)
    {
        LocalMachineInformation.DynamicAssemblyFolder = Path.Combine(Temp, applicationType + generators.Length);
        string generatorFolder = LocalMachineInformation.DynamicAssemblyFolder + "\\DynamicAssemblies\\EventGeneratorAssemblies";
        Directory.CreateDirectory(generatorFolder);
        foreach (string part in generators)
        {
            string dll = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../..", part, "bin/Debug"), "Lanbedex.Dralelix.EventGenerator.Assign*.dll")[0];
            File.Copy(dll, Path.Combine(generatorFolder, Path.GetFileName(dll)));
        }
        Fake<IBusinessModelManager> models = new Fake<IBusinessModelManager>();
        models.On["GetRealTimeBusinessModel"] = a => model;
        ICommunicationsManager comms = null;
        IClientSubscriptionManager subscriptions = null;
        IEventStoreManager eventStore = store.Object;
        IBusinessModelManager modelManager = models.Object;
        IEventRoutingManager router = Plugin<IEventRoutingManager>("Lanbedex.Dralelix.EventRoutingManager", EventRoutingManagerPackageDefinitionConstants.INTERFACE_NAME);
        router.Initialise(ref comms, Services(applicationType), ref subscriptions, ref eventStore, ref modelManager, PacketFactory("S1"), (out Hashtable keys) => keys = new Hashtable());
        return router;
    }

    static Fake<IBusinessModel> Model(List<EventPacket> fed)
    {
        Fake<IBusinessModel> model = new Fake<IBusinessModel>();
        model.On["get_CanAcceptEvents"] = a => true;
        model.On["ValidateEventPacket"] = a => true;
        model.On["ProcessEventPacketBatch"] = a => { lock (fed) fed.AddRange((EventPacketSet)a[0]); return null; };
        return model;
    }

    static List<EventPacket> Stored(Fake<IEventStoreManager> store)
    {
        return store.Calls.Where(c => c.Key == "AddEventPacket").Select(c => (EventPacket)c.Value[0]).ToList();
    }

    static bool WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(50);
        return condition();
    }

    [Fact]
    public void FactoryFromItsPlugInBuildsAStatusEventThatValidates()
    {
        EventPacket ep = PacketFactory("S0").Status.CreateStatusEventRecordExclusiveStatusAgainstEquipment("TRK01", "LOADING", "CYCLE", "PIT", Now, null);

        Assert.Equal(EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT, ep.EventType.EventTypeCode);
        Assert.Equal(new[] { "STATUS=LOADING", "STATUSCLASS=CYCLE" }, ep.DataElement.Select(d => d.Name + "=" + d.ValueText).OrderBy(s => s));
        Assert.Equal(7u, ep.ClientId.Identifier);
        Assert.Equal(42, ep.ReferenceDataVersion);
        List<string> missing, superfluous;
        Assert.True(PacketFactory("S0").ValidateEventPacketDataElements(ep, out missing, out superfluous));
    }

    [Fact]
    public void AlarmSicAndHaulDistancePacketsValidate()
    {
        IEventPacketFactory factory = PacketFactory("S0");
        List<string> missing, superfluous;
        foreach (EventPacket ep in new[] {
            factory.Alarm.CreateEquipmentMaterialZoneViolationAlarm("TRK01", "Z1", "ORE", Now, 1234567890123L, "A1", "BM", null),
            factory.SIC.CreateSICEventRecordTaskWorkPlan("P1", 5, "S0", 10.0, "PIT", Now),
            factory.System.CreateCalibrateHaulDistanceEvent("PIT1", "DMP1", Now, DistanceConverter.DistanceMeasures.Kilometres, 2.5, "PIT", null) })
        {
            Assert.True(factory.ValidateEventPacketDataElements(ep, out missing, out superfluous), ep.EventType.EventTypeCode.ToString());
        }
    }

    [Fact]
    public void EventIdsOfAShiftContinueInANewFactory()
    {
        long first = PacketFactory("S9").System.CreateSystemShiftEndEvent("PIT", Now, 'A', 1).EventSequence;
        long next = PacketFactory("S9").System.CreateSystemShiftEndEvent("PIT", Now, 'A', 1).EventSequence;

        Assert.Equal(first + 1, next);
    }

    [Fact]
    public void LocalEventIsStoredAndFedToTheRegisteredModel()
    {
        List<EventPacket> fed = new List<EventPacket>();
        Fake<IEventStoreManager> store = new Fake<IEventStoreManager>();
        IBusinessModel model = Model(fed).Object;
        IEventRoutingManager router = Router("MDU", new string[0], store, model);
        router.GetRealTimeEventFeeder().RegisterBusinessModel(model);
        router.GetRealTimeEventFeeder().RegisterBusinessModel(model);
        EventPacket ep = PacketFactory("S1").System.CreateSystemShiftStartEvent("PIT", Now, 'A', 1, "C1");

        router.SubmitEvent(ep);

        Assert.Equal(new[] { ep }, Stored(store));
        Assert.Equal(BusinessLogicState.Pass, store.Calls.Single(c => c.Key == "AddEventPacket").Value[1]);
        Assert.Equal(new[] { ep }, fed);
        Assert.Same(ep, router.GetLatestEvent());
        router.Dispose();
    }

    [Fact]
    public void ServerEventReachesTheModelThroughTheWorkerQueue()
    {
        List<EventPacket> fed = new List<EventPacket>();
        IBusinessModel model = Model(fed).Object;
        IEventRoutingManager router = Router("MDU", new string[0], new Fake<IEventStoreManager>(), model);
        router.GetRealTimeEventFeeder().RegisterBusinessModel(model);
        EventPacket ep = PacketFactory("S1").System.CreateSystemShiftStartEvent("PIT", Now, 'A', 1, "C1");

        router.SubmitServerEvent(ep);

        Assert.True(WaitFor(() => { lock (fed) return fed.Contains(ep); }));
        router.Dispose();
    }

    [Fact]
    public void PlaybackPausesPlaysFromATimeAndReturnsToRealTime()
    {
        List<EventPacket> fed = new List<EventPacket>();
        IBusinessModel model = Model(fed).Object;
        IEventRoutingManager router = Router("MDU", new string[0], new Fake<IEventStoreManager>(), model);
        IEventFeeder feeder = router.CreateCustomEventFeeder();
        feeder.RegisterBusinessModel(model);
        feeder.PauseEvents();
        feeder.CurrentEventDateTime = Now;
        IEventPacketFactory factory = PacketFactory("S1");
        EventPacket soon = factory.System.CreateSystemShiftEndEvent("PIT", Now.AddSeconds(5), 'A', 1);
        EventPacket later = factory.System.CreateSystemShiftEndEvent("PIT", Now.AddHours(1), 'A', 1);

        router.SubmitEvent(soon);
        router.SubmitEvent(later);
        Assert.Empty(fed);
        feeder.PlayEvents(10);
        Assert.True(WaitFor(() => { lock (fed) return fed.Contains(soon); }));
        Assert.DoesNotContain(later, fed);
        feeder.ProcessRealTime();
        Assert.Contains(later, fed);
        feeder.DeregisterBusinessModel(model);
        router.Dispose();
    }

    [Theory]
    [InlineData("MDU", EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION)]
    [InlineData("BUSINESSMODELSERVER", EventTypeCode.ALLOCATE_EQUIPMENT_TO_EQUIPMENT)]
    public void GeneratorsLoadedByTheRouterDeriveTheirEvents(string applicationType, EventTypeCode allocation)
    {
        CodeDescriptionPair operating = new CodeDescriptionPair("OPERATING", "", "");
        PositionReading here = new PositionReading(0, 0, 0, 8, "GRID", 1, default(GpsFix), 0, 0, 0, false);
        Dictionary<string, object> settings = new Dictionary<string, object> {
            { "UseForFixedLoadingUnits", true }, { "DigStatusCodes", new List<string> { "LOADING" } },
            { "LoadingCycleStatusCode", "LOADING" }, { "AssignedDumpAttributeName", "DUMP" } };
        Fake<IBusinessObjectLocation> loadLocation = new Fake<IBusinessObjectLocation>();
        loadLocation.On["GetAttributeValue"] = a => { a[2] = "DMP1"; return true; };
        Fake<IBusinessObjectEquipment> loader = new Fake<IBusinessObjectEquipment>();
        loader.On["get_Code"] = a => "LDR01";
        loader.On["GetPosition"] = a => here;
        loader.On["GetPrimaryStatusGroup"] = a => operating;
        Fake<IBusinessObjectEquipment> truck = new Fake<IBusinessObjectEquipment>();
        truck.On["get_Code"] = a => "TRK01";
        truck.On["GetLocationFromContainingZone"] = a => { a[1] = new CodeDescriptionPair("PIT1", "", ""); return true; };
        truck.On["GetAssignedLocation"] = a => { a[1] = loadLocation.Object; return true; };
        truck.On["GetMaterial"] = a => new CodeDescriptionPair("ORE", "", "");
        truck.On["GetPrimaryStatusGroup"] = a => operating;
        truck.On["GetPosition"] = a => here;
        truck.On["GetPrimaryAllocation"] = a => new CodeDescriptionPair("LDR01", "", "");
        Fake<IBusinessModel> model = new Fake<IBusinessModel>();
        model.On["GetBMSettingValue"] = a => { object v; bool found = a.Length == 3 && settings.TryGetValue((string)a[1], out v) && (a[2] = v) != null; return found; };
        model.On["GetBusinessObject"] = a => { a[a.Length - 1] = truck.Object; return true; };
        model.On["IsKnownLocation"] = a => true;
        model.On["GetLoadingEquipment"] = a => { a[0] = new List<IBusinessObjectEquipment> { loader.Object }; return null; };
        model.On["get_AutomatedLoadingConfiguration"] = a => new AssignEquipLoadingConfiguration { AssignToLoadingUnit = true, ValidTruckRadius = 100, PositionSystem = "GRID" };
        Fake<IEventStoreManager> store = new Fake<IEventStoreManager>();
        IEventRoutingManager router = Router(applicationType, new[] { "007_LanbedexDralelixEventGenerator", "011_LanbedexDralelixEventGenerator", "032_LanbedexDralelixEventGenerator" }, store, model.Object);

        router.SubmitEvent(PacketFactory("S1").Status.CreateStatusEventRecordExclusiveStatusAgainstEquipment("TRK01", "LOADING", "CYCLE", "PIT", Now, null));

        List<EventPacket> stored = Stored(store);
        Assert.Equal(new[] { EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_EQUIPMENT, allocation, EventTypeCode.ALLOCATE_EQUIPMENT_TO_DESTINATION, EventTypeCode.RECORD_ATTRIBUTE_AGAINST_EQUIPMENT }.OrderBy(c => c),
            stored.Select(ep => ep.EventType.EventTypeCode).OrderBy(c => c));
        string destination = null;
        Assert.True(stored.Single(ep => ep.EventType.EventTypeCode == EventTypeCode.ALLOCATE_EQUIPMENT_TO_DESTINATION).GetDataElementValue("DESTINATION", ref destination));
        Assert.Equal("DMP1", destination);
        router.Dispose();
    }
}
