using System;
using System.Collections.Generic;
using System.IO;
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
using Model = Fake<Lanbedex.Dralelix.BusinessObjectModel.Interfaces.IBusinessModel>;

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
        var manager = new EventProcessorGroupManager();
        manager.OnLogMessage += (code, details, severity, p) => Logged.Add(code);
        manager.LoadAssemblies();
        return manager;
    }

    // Business model double: hands out the objects by token (both GetBusinessObject forms).
    static Model With(params object[] tokensAndFakes)
    {
        var objects = new Dictionary<object, object>();
        for (int i = 0; i < tokensAndFakes.Length; i += 2) objects[tokensAndFakes[i]] = ((RealProxy)tokensAndFakes[i + 1]).GetTransparentProxy();
        object o;
        return new Model("get_BMClientId", new ClientId(7), "FlagTokenAsKnownMissingToken", true,
            "GetBusinessObject", (Func<object[], object>)(a => objects.TryGetValue(a[a.Length - 2], out o) && (a[a.Length - 1] = o) != null));
    }

    // As 017's BusinessModel does with each packet: validated by every group, then processed by every group.
    static void Process(Model model, EventPacket ep)
    {
        Assert.True(Manager.ValidateEventPacket(model.Object, ep));
        int processed = 0;
        Manager.ProcessEventPacket(model.Object, ep, false, ref processed);
        Assert.Equal(1, processed);
    }

    static Eq OnTruck(EventPacket ep, Eq truck = null)
    {
        Process(With("TRK01", truck = truck ?? new Eq()), ep);
        return truck;
    }

    [Fact]
    public void AlarmIsRaisedOnTheEquipmentAndClearedById()
    {
        Eq truck = OnTruck(F.Alarm.CreateEquipmentMaterialZoneViolationAlarm("TRK01", "Z1", "ORE", Now, 12345L, "A1", "BM", null));
        Assert.Equal(BMAlarmPriority.High, truck.Arg<BMAlarmAbstract>("ProcessAlarmEvent").AlarmPriority);
        OnTruck(F.Alarm.CreateAlarmClearedEvent("TRK01", Now, "A1", "BM", null), truck);
        Assert.Equal("A1", truck.Arg<string>("ProcessClearAlarmEvent"));
    }

    [Fact]
    public void PrimaryOperatorIsAllocatedToEquipmentWithRole()
    {
        var person = new Fake<IBusinessObjectPerson>("get_Code", "OP1");
        Eq truck = new Eq("get_Code", "TRK01", "get_Type", BusinessObjectType.haulUnit);
        Process(With("OP1", person, "TRK01", truck), F.Allocation.CreateAllocationEventPrimaryOperatorToEquipment("OP1", "TRK01", "DRIVER", "PIT", Now, null));
        Assert.Equal("TRK01", person.Arg<Allocation>("AddPrimaryAllocationEvent").AllocCode);
        Assert.Equal("DRIVER", person.Arg<OperatorRoleEvent>("AddPrimaryAllocationEvent", 1).RoleName);
        Assert.Equal("OP1", truck.Arg<string>("CheckOperatorAllocationIsQualified", 3));
    }

    [Fact]
    public void AttributeChangeWithoutEventSourceIsRecordedOnTheEquipment()
    {
        Eq truck = OnTruck(F.Attribute.CreateAttributeEventRecordAttributeAgainstEquipment("TRK01", "PAYLOAD", "220", null, Now, null));
        AttributeValueEvent change = truck.Arg<AttributeValueEvent>("AddAttributeValueChange");
        Assert.Equal(new[] { "PAYLOAD", "220" }, new[] { change.AttributeName, change.AttributeValue });
    }

    [Fact]
    public void DumpMovesMaterialIntoTheLocationAndSetQuantityUpdatesTheLoad()
    {
        Eq truck = new Eq("get_Code", "TRK01");
        var dump = new Fake<IBusinessObjectLocation>("get_Code", "DMP1");
        Process(With("TRK01", truck, "DMP1", dump), F.Measure.CreateMeasureEventMaterialMovedAgainstEquipment("TRK01", "DMP1", "ORE", 220, "PIT", Now, null));
        Assert.Equal("DMP1", truck.Arg<MovementDumped>("AddMaterialMovementDumpedByMe").DestinationObject.Code);
        Assert.Equal(220.0, truck.Arg<MovementDumped>("AddMaterialMovementDumpedByMe").Quantity);
        Assert.Equal("ORE", dump.Arg<MovementIn>("AddMovementInNotificationEvent").MeasureCode);
        OnTruck(F.Measure.CreateMeasureEventSetMaterialQuantityForEquipment("TRK01", "ORE", 100, "PIT", Now, null), truck);
        Assert.Equal(100.0, truck.Arg<MeasureReading>("SetCurrentMovementQuantity").MeasureValue);
    }

    [Fact]
    public void PositionEventMovesTheEquipment()
    {
        var at = new PositionReading(10, 20, 0, 8, "GRID", 1, GpsFix.Unknown, 1, 1, 0, false);
        at = OnTruck(F.Position.CreatePositionEventEquipmentPosition("TRK01", "PIT", Now, at)).Arg<PositionReading>("AddPositionReading");
        Assert.Equal(new object[] { 10.0, 20.0, true }, new object[] { at.XPosition, at.YPosition, at.IsLocallyGeneratedEvent });
    }

    [Fact]
    public void ExclusiveStatusChangesTheEquipmentStatus()
    {
        Eq truck = OnTruck(F.Status.CreateStatusEventRecordExclusiveStatusAgainstEquipment("TRK01", "LOADING", "CYCLE", "PIT", Now, null));
        StatusChangeEvent status = truck.Arg<StatusChangeEvent>("AddStatusChange");
        Assert.Equal(new object[] { "LOADING", "CYCLE", true }, new object[] { status.StatusCode, status.StatusCategory, status.SettingStatus });
    }

    [Fact]
    public void ShiftStartAndHaulDistanceCalibrationReachTheModel()
    {
        Model model = With();
        Process(model, F.System.CreateSystemShiftStartEvent("PIT", Now, 'A', 3, "C1"));
        Assert.Equal("C1", model.Arg<ShiftStartBusinessEvent>("AddShiftStartEvent").ShiftCrew);
        Process(model, F.System.CreateCalibrateHaulDistanceEvent("PIT1", "DMP1", Now, DistanceConverter.DistanceMeasures.Kilometres, 2.5, "PIT", null));
        HaulCalibration haul = model.Arg<HaulCalibration>("AddHaulDistanceCalibration");
        Assert.Equal(new object[] { "PIT1", "DMP1", 2.5 }, new object[] { haul.SourceCode, haul.DestinationCode, haul.Distance });
    }

    [Fact]
    public void EventForAnUnknownTokenFailsValidationAndIsLogged()
    {
        Assert.False(Manager.ValidateEventPacket(With().Object, F.Status.CreateStatusEventRecordExclusiveStatusAgainstEquipment("NOPE", "LOADING", "CYCLE", "PIT", Now, null)));
        Assert.Contains("BUS_0001", Logged);
    }
}

// Interface double: answers from name/value pairs (a Func is called with the arguments), else defaults; Arg reads a call.
public class Fake<T> : RealProxy
{
    readonly Dictionary<string, object> m_answers = new Dictionary<string, object>();
    readonly Dictionary<string, object[]> m_calls = new Dictionary<string, object[]>();

    public Fake(params object[] answers) : base(typeof(T))
    {
        for (int i = 0; i < answers.Length; i += 2) m_answers[(string)answers[i]] = answers[i + 1];
    }

    public T Object { get { return (T)GetTransparentProxy(); } }

    public A Arg<A>(string member, int index = 0) { return (A)m_calls[member][index]; }

    public override IMessage Invoke(IMessage msg)
    {
        var call = (IMethodCallMessage)msg;
        var type = ((MethodInfo)call.MethodBase).ReturnType;
        object[] args = m_calls[call.MethodName] = call.Args;
        object answer, result = type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
        if (m_answers.TryGetValue(call.MethodName, out answer)) result = answer is Func<object[], object> ? ((Func<object[], object>)answer)(args) : answer;
        return new ReturnMessage(type == typeof(void) ? null : result, args, args.Length, call.LogicalCallContext, call);
    }
}
