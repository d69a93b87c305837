using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Lanbedex.Dralelix.BusinessObjectModel;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventPacketFactory;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Xunit;
using Eq = Fake<Lanbedex.Dralelix.BusinessObjectModel.Interfaces.IBusinessObjectEquipment>;

public class EventProcessorsTests
{
    static readonly DateTime Now = DateTime.Now;
    static readonly List<string> Logged = new List<string>();
    static readonly EventProcessorGroupManager Manager = Load();
    static readonly IEventPacketFactory F = new EventPacketFactoryInstanceManager().GetEventPacketFactoryForShift(
        new Fake<IGeneralServicesManager>("GetClientId", new ClientId(7)).Object, new ShiftId("S1"), (out long major, DateTime t) => { major = 1; return 0; });

    // The run layout: the plug-in DLLs in DynamicAssemblies\EventProcessorAssemblies\, loaded as 017's BusinessModelManager does.
    static EventProcessorGroupManager Load()
    {
        string root = AppDomain.CurrentDomain.BaseDirectory + "/../../../../";
        LocalMachineInformation.ApplicationFolder = LocalMachineInformation.DynamicAssemblyFolder = Path.Combine(Path.GetTempPath(), "EPTests" + Guid.NewGuid().ToString("N"));
        string folder = Directory.CreateDirectory(LocalMachineInformation.DynamicAssemblyFolder + @"\DynamicAssemblies\EventProcessorAssemblies\").FullName;
        foreach (string part in new[] { "034", "035", "036", "037", "038", "039", "040" })
            foreach (string dll in Directory.GetFiles(Directory.GetDirectories(root, part + "_*")[0] + "/bin/Debug", "Lanbedex.Dralelix.EventProcessor*Events.dll"))
                File.Copy(dll, Path.Combine(folder, Path.GetFileName(dll)));
        EventProcessorGroupManager manager = new EventProcessorGroupManager();
        manager.OnLogMessage += (code, details, severity, p) => Logged.Add(code);
        manager.LoadAssemblies();
        return manager;
    }

    // Business model double: hands out the objects by token (both GetBusinessObject forms).
    static Fake<IBusinessModel> Model(params object[] tokensAndFakes)
    {
        Dictionary<object, object> objects = new Dictionary<object, object>();
        for (int i = 0; i < tokensAndFakes.Length; i += 2) objects[tokensAndFakes[i]] = ((RealProxy)tokensAndFakes[i + 1]).GetTransparentProxy();
        object o;
        return new Fake<IBusinessModel>("get_BMClientId", new ClientId(7), "FlagTokenAsKnownMissingToken", true,
            "GetBusinessObject", (Func<object[], object>)(a => objects.TryGetValue(a[a.Length - 2], out o) && (a[a.Length - 1] = o) != null));
    }

    // As 017's BusinessModel does with each packet: validated by every group, then processed by every group.
    static void Process(Fake<IBusinessModel> model, EventPacket ep)
    {
        Assert.True(Manager.ValidateEventPacket(model.Object, ep));
        int processed = 0;
        Manager.ProcessEventPacket(model.Object, ep, false, ref processed);
        Assert.Equal(1, processed);
    }

    [Fact]
    public void AllSevenProcessorGroupsAreLoadedFromThePlugInFolder()
    {
        Assert.Equal(7, Manager.GetLoadedEventProcessorInformation().Count);
    }

    [Fact]
    public void AlarmIsRaisedOnTheEquipmentAndClearedById()
    {
        Eq truck = new Eq();
        Process(Model("TRK01", truck), F.Alarm.CreateEquipmentMaterialZoneViolationAlarm("TRK01", "Z1", "ORE", Now, 12345L, "A1", "BM", null));
        BMAlarmAbstract alarm = truck.Arg<BMAlarmAbstract>("ProcessAlarmEvent");
        Assert.Equal(new object[] { BMAlarmPriority.High, 12345L }, new object[] { alarm.AlarmPriority, alarm.SourceEventId });
        Process(Model("TRK01", truck), F.Alarm.CreateAlarmClearedEvent("TRK01", Now, "A1", "BM", null));
        Assert.Equal("A1", truck.Arg<string>("ProcessClearAlarmEvent"));
    }

    [Fact]
    public void PrimaryOperatorIsAllocatedToEquipmentWithRole()
    {
        Fake<IBusinessObjectPerson> person = new Fake<IBusinessObjectPerson>("get_Code", "OP1");
        Eq truck = new Eq("get_Code", "TRK01", "get_Type", BusinessObjectType.haulUnit);
        Process(Model("OP1", person, "TRK01", truck), F.Allocation.CreateAllocationEventPrimaryOperatorToEquipment("OP1", "TRK01", "DRIVER", "PIT", Now, null));
        Assert.Equal(new[] { "TRK01", "DRIVER" }, new[] { person.Arg<Allocation>("AddPrimaryAllocationEvent").AllocCode, person.Arg<OperatorRoleEvent>("AddPrimaryAllocationEvent", 1).RoleName });
        Assert.Equal("OP1", truck.Arg<string>("CheckOperatorAllocationIsQualified", 3));
    }

    [Fact]
    public void AttributeChangeWithoutEventSourceIsRecordedOnTheEquipment()
    {
        Eq truck = new Eq();
        Process(Model("TRK01", truck), F.Attribute.CreateAttributeEventRecordAttributeAgainstEquipment("TRK01", "PAYLOAD", "220", null, Now, null));
        AttributeValueEvent change = truck.Arg<AttributeValueEvent>("AddAttributeValueChange");
        Assert.Equal(new object[] { "PAYLOAD", "220" }, new[] { change.AttributeName, change.AttributeValue });
    }

    [Fact]
    public void DumpMovesMaterialIntoTheLocationAndSetQuantityUpdatesTheLoad()
    {
        Eq truck = new Eq("get_Code", "TRK01");
        Fake<IBusinessObjectLocation> dump = new Fake<IBusinessObjectLocation>("get_Code", "DMP1");
        Process(Model("TRK01", truck, "DMP1", dump), F.Measure.CreateMeasureEventMaterialMovedAgainstEquipment("TRK01", "DMP1", "ORE", 220, "PIT", Now, null));
        MovementDumped dumped = truck.Arg<MovementDumped>("AddMaterialMovementDumpedByMe");
        Assert.Equal(new object[] { "DMP1", "ORE", 220.0 }, new object[] { dumped.DestinationObject.Code, dumped.MeasureCode, dumped.Quantity });
        Assert.Equal("ORE", dump.Arg<MovementIn>("AddMovementInNotificationEvent").MeasureCode);
        Process(Model("TRK01", truck), F.Measure.CreateMeasureEventSetMaterialQuantityForEquipment("TRK01", "ORE", 100, "PIT", Now, null));
        Assert.Equal(100.0, truck.Arg<MeasureReading>("SetCurrentMovementQuantity").MeasureValue);
    }

    [Fact]
    public void PositionEventMovesTheEquipment()
    {
        Eq truck = new Eq();
        Process(Model("TRK01", truck), F.Position.CreatePositionEventEquipmentPosition("TRK01", "PIT", Now, new PositionReading(10, 20, 0, 8, "GRID", 1, GpsFix.Unknown, 1, 1, 0, false)));
        PositionReading reading = truck.Arg<PositionReading>("AddPositionReading");
        Assert.Equal(new object[] { 10.0, 20.0, true }, new object[] { reading.XPosition, reading.YPosition, reading.IsLocallyGeneratedEvent });
    }

    [Fact]
    public void ExclusiveStatusChangesTheEquipmentStatus()
    {
        Eq truck = new Eq();
        Process(Model("TRK01", truck), F.Status.CreateStatusEventRecordExclusiveStatusAgainstEquipment("TRK01", "LOADING", "CYCLE", "PIT", Now, null));
        StatusChangeEvent status = truck.Arg<StatusChangeEvent>("AddStatusChange");
        Assert.Equal(new object[] { "LOADING", "CYCLE", true }, new object[] { status.StatusCode, status.StatusCategory, status.SettingStatus });
    }

    [Fact]
    public void ShiftStartAndHaulDistanceCalibrationReachTheModel()
    {
        Fake<IBusinessModel> model = Model();
        Process(model, F.System.CreateSystemShiftStartEvent("PIT", Now, 'A', 3, "C1"));
        ShiftStartBusinessEvent start = model.Arg<ShiftStartBusinessEvent>("AddShiftStartEvent");
        Assert.Equal(new object[] { 'A', 3, "C1" }, new object[] { start.ShiftRosterCode, start.ShiftNumber, start.ShiftCrew });
        Process(model, F.System.CreateCalibrateHaulDistanceEvent("PIT1", "DMP1", Now, DistanceConverter.DistanceMeasures.Kilometres, 2.5, "PIT", null));
        HaulCalibration haul = model.Arg<HaulCalibration>("AddHaulDistanceCalibration");
        Assert.Equal(new object[] { "PIT1", "DMP1", 2.5 }, new object[] { haul.SourceCode, haul.DestinationCode, haul.Distance });
    }

    [Fact]
    public void EventForAnUnknownTokenFailsValidationAndIsLogged()
    {
        Assert.False(Manager.ValidateEventPacket(Model().Object, F.Status.CreateStatusEventRecordExclusiveStatusAgainstEquipment("NOPE", "LOADING", "CYCLE", "PIT", Now, null)));
        Assert.Contains("BUS_0001", Logged);
    }
}

// Test double of an interface from member-name/answer pairs (a Func<object[], object> answer is called and may set
// ref arguments); other members give their default. Arg gives an argument of the last call of a member.
public class Fake<T> : RealProxy
{
    readonly Dictionary<string, object> m_answers = new Dictionary<string, object>();
    readonly List<KeyValuePair<string, object[]>> m_calls = new List<KeyValuePair<string, object[]>>();

    public Fake(params object[] answers) : base(typeof(T))
    {
        for (int i = 0; i < answers.Length; i += 2) m_answers[(string)answers[i]] = answers[i + 1];
    }

    public T Object { get { return (T)GetTransparentProxy(); } }

    public A Arg<A>(string member, int index = 0) { return (A)m_calls.Last(c => c.Key == member).Value[index]; }

    public override IMessage Invoke(IMessage msg)
    {
        IMethodCallMessage call = (IMethodCallMessage)msg;
        MethodInfo method = (MethodInfo)call.MethodBase;
        object[] args = call.Args;
        m_calls.Add(new KeyValuePair<string, object[]>(method.Name, args));
        object answer, result = method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        if (m_answers.TryGetValue(method.Name, out answer)) result = answer is Func<object[], object> ? ((Func<object[], object>)answer)(args) : answer;
        return new ReturnMessage(method.ReturnType == typeof(void) ? null : result, args, args.Length, call.LogicalCallContext, call);
    }
}
