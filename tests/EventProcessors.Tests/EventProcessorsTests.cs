/*
 * Feeds event packets from the packet factory through the event processor plug-ins and checks what
 * reaches the business objects. The plug-in DLLs are copied into a fresh dynamic assembly folder
 * and loaded once by a shared EventProcessorGroupManager. Most tests run a packet through Apply,
 * which validates and processes it against a Fake model that hands out Fake equipment, person or
 * location objects by token; the tests then read the recorded call arguments. One test instead
 * builds the real model over a one-entry EQUIPMENT reference group and reads the resulting status
 * and position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Proxies;
using Lanbedex.Dralelix.BusinessObjectModel;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.ReferenceGroup;
using Xunit;
using Eq = Fake<Lanbedex.Dralelix.BusinessObjectModel.Interfaces.IBusinessObjectEquipment>;
using Model = Fake<Lanbedex.Dralelix.BusinessObjectModel.Interfaces.IBusinessModel>;

public class EventProcessorsTests
{
    static DateTime Now = DateTime.Now;
    /// <summary>
    /// Static initialisers run in textual order: Manager is loaded first, and Services is set
    /// before F, which needs it.
    /// </summary>
    static EventProcessorGroupManager Manager = Load();
    static IGeneralServicesManager Services = new Fake<IGeneralServicesManager>("GetClientId", new ClientId(7)).Object;
    /// <summary>
    /// The factory is for shift S1; its delegate always sets its out value to 1 and returns 0.
    /// </summary>
    static IEventPacketFactory F = new EventPacketFactoryInstanceManager().GetEventPacketFactoryForShift(Services, new ShiftId("S1"), (out long major, DateTime t) => { major = 1; return 0; });

    // The plug-ins in DynamicAssemblies\EventProcessorAssemblies\, loaded by BusinessObjectModel's manager.
    static EventProcessorGroupManager Load()
    {
        // Four levels above the output folder, where the plug-in projects' folders are searched
        // for.
        string root = AppDomain.CurrentDomain.BaseDirectory + "/../../../../";
        LocalMachineInformation.ApplicationFolder = LocalMachineInformation.DynamicAssemblyFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        string folder = Directory.CreateDirectory(LocalMachineInformation.DynamicAssemblyFolder + @"\DynamicAssemblies\EventProcessorAssemblies\").FullName;
        foreach (string part in new[] { "EventProcessors.AlarmEvents", "EventProcessors.AllocationEvents", "EventProcessor.AttributeEvents", "EventProcessors.MeasureEvents",
            "EventProcessors.PositionEvents", "EventProcessor.StatusEvents", "EventProcessor.SystemEvents" })
            foreach (string dll in Directory.GetFiles(Directory.GetDirectories(root, "Lanbedex.Dralelix." + part)[0] + "/bin/Debug", "*Events.dll"))
                File.Copy(dll, Path.Combine(folder, Path.GetFileName(dll)));
        var manager = new EventProcessorGroupManager();
        // Runs after the copy, so the copied plug-ins are in the folder it loads from.
        manager.LoadAssemblies();
        return manager;
    }

    // As BusinessObjectModel's model does: all groups validate, then all process; the model double hands out the fakes by token.
    static Model Apply(EventPacket ep, params object[] pairs)
    {
        var objects = new Dictionary<object, object>();
        // Pairs are a token then a Fake; the model must hand out the transparent proxy, not the
        // Fake itself.
        for (int i = 0; i < pairs.Length; i += 2) objects[pairs[i]] = ((RealProxy)pairs[i + 1]).GetTransparentProxy();
        object o;
        // GetBusinessObject's second-to-last argument is the token and its last is the out object.
        // A known token writes its proxy there and answers true; an unknown one answers false and
        // leaves the argument as it is.
        var model = new Model("get_BMClientId", new ClientId(7),
            "GetBusinessObject", (Func<object[], object>)(a => objects.TryGetValue(a[a.Length - 2], out o) && (a[a.Length - 1] = o) != null));
        Assert.True(Manager.ValidateEventPacket(model.Object, ep));
        int processed = 0;
        Manager.ProcessEventPacket(model.Object, ep, false, ref processed);
        // The ref counter must come back as 1 for the single packet.
        Assert.Equal(1, processed);
        // Returned so a test can read the model's recorded calls, as the shift events do.
        return model;
    }

    [Fact]
    public void AlarmIsRaisedAndCleared()
    {
        var truck = new Eq();
        Apply(F.Alarm.CreateEquipmentMaterialZoneViolationAlarm("TRK01", "Z1", "ORE", Now, 12345L, "A1", "BM", null), "TRK01", truck);
        Assert.Equal(BMAlarmPriority.High, truck.Arg<BMAlarmAbstract>("ProcessAlarmEvent").AlarmPriority);
        Apply(F.Alarm.CreateAlarmClearedEvent("TRK01", Now, "A1", "BM", null), "TRK01", truck);
        Assert.Equal("A1", truck.Arg<string>("ProcessClearAlarmEvent"));
    }

    [Fact]
    public void OperatorIsAllocatedToEquipment()
    {
        var person = new Fake<IBusinessObjectPerson>("get_Code", "OP1");
        var truck = new Eq("get_Code", "TRK01", "get_Type", BusinessObjectType.haulUnit);
        Apply(F.Allocation.CreateAllocationEventPrimaryOperatorToEquipment("OP1", "TRK01", "DRIVER", "PIT", Now, null), "OP1", person, "TRK01", truck);
        Assert.Equal("TRK01", person.Arg<Allocation>("AddPrimaryAllocationEvent").AllocCode);
        // Index 1 reads the second argument of the same recorded call.
        Assert.Equal("DRIVER", person.Arg<OperatorRoleEvent>("AddPrimaryAllocationEvent", 1).RoleName);
    }

    [Fact]
    public void AttributeWithoutEventSourceIsRecorded()
    {
        var truck = new Eq();
        Apply(F.Attribute.CreateAttributeEventRecordAttributeAgainstEquipment("TRK01", "PAYLOAD", "220", null, Now, null), "TRK01", truck);
        Assert.Equal("220", truck.Arg<AttributeValueEvent>("AddAttributeValueChange").AttributeValue);
    }

    [Fact]
    public void DumpAndSetQuantityChangeTheLoad()
    {
        var truck = new Eq("get_Code", "TRK01");
        // The dump location DMP1 also has to be found, so a location Fake is supplied for it; the
        // int quantity 220 arrives as 220.0.
        Apply(F.Measure.CreateMeasureEventMaterialMovedAgainstEquipment("TRK01", "DMP1", "ORE", 220, "PIT", Now, null), "TRK01", truck, "DMP1", new Fake<IBusinessObjectLocation>());
        Assert.Equal(220.0, truck.Arg<MovementDumped>("AddMaterialMovementDumpedByMe").Quantity);
        Apply(F.Measure.CreateMeasureEventSetMaterialQuantityForEquipment("TRK01", "ORE", 100, "PIT", Now, null), "TRK01", truck);
        Assert.Equal(100.0, truck.Arg<MeasureReading>("SetCurrentMovementQuantity").MeasureValue);
    }

    // BusinessObjectModel's real model, loading the plug-ins itself, with an EQUIPMENT group of ReferenceGroup.DataTokenGroup.
    [Fact]
    public void StatusAndPositionChangeTheRealModel()
    {
        IReferenceGroup fleet = null;
        new ReferenceGroupFactory().CreateReferenceGroup("EQUIPMENT", 1, ref fleet);
        var tables = new System.Data.DataSet();
        new ReferenceGroupSerialiser().GetTableDefinition("EQUIPMENT", ref tables);
        new ReferenceGroupSerialiser().SerialiseDatasetToReferenceGroup(tables, ref fleet);
        var tokens = (IDataTokenReferenceGroup)fleet;
        tokens.StoreTokenObject(tokens.CreateDataTokenObject("TRK01", 1, "EQUIPMENT", "Truck", "TRK01", 1));
        // GetReferenceGroup's second argument is the group name and its fourth is the out group:
        // only EQUIPMENT gets fleet, and the answer is true only then.
        IReferenceDataStore store = new Fake<IReferenceDataStore>("GetReferenceGroup", (Func<object[], object>)(a => (a[3] = "EQUIPMENT".Equals(a[1]) ? fleet : null) != null)).Object;
        var manager = new BusinessModelManager();
        manager.Initialise(ref store, false, F, Services, "TEST");
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        Func<string, EventPacket> status = t => F.Status.CreateStatusEventRecordExclusiveStatusAgainstEquipment(t, "LOADING", "PRIMARY", "PIT", Now, null);
        foreach (EventPacket ep in new[] { status("TRK01"),
            F.Position.CreatePositionEventEquipmentPosition("TRK01", "PIT", Now, new PositionReading(10, 20, 0, 8, "GRID", 1, GpsFix.Unknown, 1, 1, 0, false)) })
        {
            Assert.True(model.ValidateEventPacket(ep));
            model.ProcessEventPacket(ep);
        }
        IBusinessObjectEquipment truck = null;
        model.GetBusinessObject("TRK01", ref truck);
        // Polls up to 200 times at 50 ms, at most about 10 seconds, until a GRID position is on
        // the truck.
        for (int i = 0; i < 200 && truck.GetPosition("GRID") == null; i++) System.Threading.Thread.Sleep(50);
        Assert.Equal("LOADING", truck.GetPrimaryStatus().Code);
        Assert.Equal(10.0, truck.GetPosition("GRID").XPosition);
        // NOPE is not a token of the group, so validation fails.
        Assert.False(model.ValidateEventPacket(status("NOPE")));
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void ShiftStartEndAndHaulCalibrationReachTheModel()
    {
        // No pairs are given: these system events are checked on the model's own calls.
        Model model = Apply(F.System.CreateSystemShiftStartEvent("PIT", Now, 'A', 3, "C1"));
        Assert.Equal("C1", model.Arg<ShiftStartBusinessEvent>("AddShiftStartEvent").ShiftCrew);
        Assert.Equal('B', Apply(F.System.CreateSystemShiftEndEvent("PIT", Now, 'B', 2)).Arg<ShiftEndBusinessEvent>("AddShiftEndEvent").ShiftRosterCode);
        model = Apply(F.System.CreateCalibrateHaulDistanceEvent("PIT1", "DMP1", Now, DistanceConverter.DistanceMeasures.Kilometres, 2.5, "PIT", null));
        Assert.Equal(2.5, model.Arg<HaulCalibration>("AddHaulDistanceCalibration").Distance);
    }
}
