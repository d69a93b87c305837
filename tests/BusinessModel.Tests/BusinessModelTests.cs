/*
 * Drives the real-time business model from start to close-down. A static constructor points the
 * machine folders at a fresh temp tree, copies the event processor plug-in builds into it and
 * builds a packet factory for client 99, which makes the events tests feed in. StartManager loads
 * the manager through the component factory in the model's assembly. It backs the manager with a
 * mocked reference data store holding a three-truck EQUIPMENT group, a one-pit LOCATION group and
 * any groups a test passes in. Apply only hands a batch over and processing happens after it
 * returns, so tests poll with WaitFor, mostly until the pending count is zero, before reading
 * objects, queries or notifications. Some tests build the model's data classes directly, several
 * of them attached to a started model, and each test that starts a manager closes it down as its
 * last step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using Lanbedex.Dralelix.BusinessObjectModel;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Managed_Datasets.Schemas;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ReferenceGroup;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Moq;
using Xunit;

public class BusinessModelTests
{
    /// <summary>
    /// Shared by every test in the class: the folder name is made unique per run by a 32-hex-digit
    /// Guid, so the plug-in copies never meet files from an earlier run, which File.Copy without
    /// overwrite would refuse.
    /// </summary>
    static readonly string Root = Path.Combine(Path.GetTempPath(), "BusinessModelTests" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Fixed once per run, an hour before the class loads, so events stamped with it and the
    /// windows built around it, such as Start.AddMinutes(-1) to Start.AddMinutes(1), line up
    /// exactly.
    /// </summary>
    static readonly DateTime Start = DateTime.Now.AddHours(-1);

    /// <summary>
    /// Runs once, before any test touches the class, so the folders, the plug-in copies and Other
    /// all exist before the first model is started.
    /// </summary>
    static BusinessModelTests()
    {
        // Both folders are the same temp root that receives the plug-in copies below.
        LocalMachineInformation.ApplicationFolder = Root;
        LocalMachineInformation.DynamicAssemblyFolder = Root;
        // The run layout: the event processor plug-ins in DynamicAssemblies\EventProcessorAssemblies\.
        string folder = Directory.CreateDirectory(Root + "\\DynamicAssemblies\\EventProcessorAssemblies\\").FullName;
        // For each project name, GetDirectories looks four levels above the test output folder for
        // a folder of exactly that name. It takes the first match, which throws
        // IndexOutOfRangeException if there is none, and copies every file ending in Events.dll
        // from its bin/Debug into EventProcessorAssemblies.
        foreach (string part in new[] { "EventProcessors.AlarmEvents", "EventProcessors.AllocationEvents", "EventProcessor.AttributeEvents", "EventProcessors.MeasureEvents",
            "EventProcessors.PositionEvents", "EventProcessor.StatusEvents", "EventProcessor.SystemEvents" })
            foreach (string dll in Directory.GetFiles(Directory.GetDirectories(AppDomain.CurrentDomain.BaseDirectory + "/../../../../", "Lanbedex.Dralelix." + part)[0] + "/bin/Debug", "*Events.dll"))
                File.Copy(dll, Path.Combine(folder, Path.GetFileName(dll)));
        // Assigned here because the field has no initialiser. Client id 99 differs from every id
        // the tests give their own models, so each applied event arrives as from another client.
        Other = Packets(Services(99));
    }

    /// <summary>
    /// A Moq mock that sets up only GetClientId; under Moq's default loose behaviour every other
    /// member returns its type's default value.
    /// </summary>
    static IGeneralServicesManager Services(uint clientId)
    {
        Mock<IGeneralServicesManager> services = new Mock<IGeneralServicesManager>();
        services.Setup(s => s.GetClientId()).Returns(new ClientId(clientId));
        return services.Object;
    }

    static IEventPacketFactory Packets(IGeneralServicesManager services)
    {
        // A packet factory for shift S1; the delegate hands back major version 1 through its out
        // parameter and returns 0, whatever time it is given.
        return new EventPacketFactoryInstanceManager().GetEventPacketFactoryForShift(services, new ShiftId("S1"), (out long major, DateTime t) => { major = 1; return 0; });
    }

    // A reference group the model reads its objects from (EQUIPMENT, LOCATION), built by the data token group plug-in.
    static IReferenceGroup Tokens(string name, params string[] codes)
    {
        IReferenceGroup group = null;
        // The group starts empty. The serialiser then loads the table definition for the name into
        // it, so the group has its tables before any token is stored.
        new ReferenceGroupFactory().CreateReferenceGroup(name, 1, ref group);
        DataSet tables = new DataSet();
        new ReferenceGroupSerialiser().GetTableDefinition(name, ref tables);
        new ReferenceGroupSerialiser().SerialiseDatasetToReferenceGroup(tables, ref group);
        IDataTokenReferenceGroup tokens = (IDataTokenReferenceGroup)group;
        foreach (string code in codes)
            tokens.StoreTokenObject(tokens.CreateDataTokenObject(code, code[code.Length - 1] - '0', name, name + " " + code, code, 1));
        return group;
    }

    // A token group whose tokens each carry one text attribute, given as code, value pairs.
    static IReferenceGroup Attributed(string name, string attribute, params string[] codesAndValues)
    {
        // Starts from a group with no tokens, so when it replaces EQUIPMENT the model sees only
        // the codes given here.
        IDataTokenReferenceGroup tokens = (IDataTokenReferenceGroup)Tokens(name);
        tokens.StoreAttributeDefinition(new DataTokenAttributeDefinition { AttributeName = attribute, ReferenceGroupName = name, ReferenceGroupVersion = 1,
                                                                           AttributeDataType = DataTokenAttributeDefinition.DataType.Text });
        // Walks the pairs two at a time. Token numbers are i + 1, so the first pair gets 1 and the
        // second 3, and each code is also its own description. An odd-length array throws on the
        // missing value.
        for (int i = 0; i < codesAndValues.Length; i += 2)
        {
            IDataToken token = tokens.CreateDataTokenObject(codesAndValues[i], i + 1, name, codesAndValues[i], codesAndValues[i], 1);
            token.SetAttributeValue(attribute, codesAndValues[i + 1]);
            tokens.StoreTokenObject(token);
        }
        return (IReferenceGroup)tokens;
    }

    // As the client layer's start does: the model's plug-in factory hands out the manager, which
    // builds the real-time model (a client id of its own per test keeps the snapshots apart).
    static IBusinessModelManager StartManager(uint clientId, params IReferenceGroup[] groups)
    {
        // The factory is created by type name from the model's own assembly;
        // Assembly.CreateInstance returns null when the type is absent, which would surface as a
        // NullReferenceException on the next line.
        IClientComponentFactory factory = (IClientComponentFactory)typeof(BusinessModelManager).Assembly
            .CreateInstance("Lanbedex.Dralelix.Factory.ClientComponentFactory");
        IPackageInterface package = null;
        // The package found under the model's interface name is the object cast to
        // IBusinessModelManager below.
        Assert.True(factory.GetPackageInterface(BusinessModelPackageDefinitionConstants.INTERFACE_NAME, ref package));

        IGeneralServicesManager services = Services(clientId);
        // Fresh groups on every start: TRK01, TRK02 and TRK03, numbered 1 to 3, and the single
        // location PIT1.
        IReferenceGroup fleet = Tokens("EQUIPMENT", "TRK01", "TRK02", "TRK03"), locations = Tokens("LOCATION", "PIT1");
        Mock<IReferenceDataStore> reference = new Mock<IReferenceDataStore>();
        // Moq captures the out variable's value when the setup is made, so a lookup of EQUIPMENT
        // at any major version gets this group and true.
        reference.Setup(r => r.GetReferenceGroup("DataTokenGroup", "EQUIPMENT", It.IsAny<long>(), out fleet)).Returns(true);
        reference.Setup(r => r.GetReferenceGroup("DataTokenGroup", "LOCATION", It.IsAny<long>(), out locations)).Returns(true);
        // Token groups given by their names (STATUS, MEASURE, ...); an EQUIPMENT among them stands in for the fleet above.
        foreach (IReferenceGroup group in groups)
        {
            // A new local on each pass, because a foreach variable cannot be passed as out and
            // each setup must capture its own group. An EQUIPMENT group set up here comes after
            // the setup above, and Moq answers with the latest matching setup.
            IReferenceGroup found = group;
            reference.Setup(r => r.GetReferenceGroup("DataTokenGroup", found.ReferenceGroupName, It.IsAny<long>(), out found)).Returns(true);
        }
        IReferenceDataStore store = reference.Object;
        // The package object itself is the manager; Initialise receives the store by ref together
        // with this client's packet factory and services.
        IBusinessModelManager manager = (IBusinessModelManager)package;
        manager.Initialise(ref store, false, Packets(services), services, "TEST");
        return manager;
    }

    static IBusinessObjectEquipment Equipment(IBusinessModel model, string code)
    {
        IBusinessObjectEquipment equipment = null;
        // The type of the ref argument selects which kind of business object is looked up; the
        // assertion fails the test if the code is unknown.
        Assert.True(model.GetBusinessObject(code, ref equipment));
        return equipment;
    }

    // Events as they arrive from another client: handed to the model, applied by the processor plug-ins.
    static readonly IEventPacketFactory Other;

    /// <summary>
    /// The second set is empty and the reference data flag is discarded. The batch is only handed
    /// over here, so callers poll for the results.
    /// </summary>
    static void Apply(IBusinessModel model, params EventPacket[] events)
    {
        bool referenceDataFound;
        model.ProcessEventPacketBatch(new EventPacketSet(events), new EventPacketSet(), 0, out referenceDataFound);
    }

    static EventPacket Status(string equipment, string status)
    {
        // An exclusive status in the PRIMARY class, stamped Start.
        return Other.Status.CreateStatusEventRecordExclusiveStatusAgainstEquipment(equipment, status, "PRIMARY", "PIT", Start, null);
    }

    /// <summary>
    /// Polls up to 100 times with 100 ms sleeps, about ten seconds, then evaluates the condition
    /// once more, so a change during the last sleep still counts; it returns false only if the
    /// condition never held.
    /// </summary>
    static bool WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(100);
        return condition();
    }

    /// <summary>
    /// One status event goes in; the status must become readable on the truck and a change
    /// notification must name the status element.
    /// </summary>
    [Fact]
    public void StatusEventIsAppliedByItsProcessorReadBackAndNotified()
    {
        IBusinessModelManager manager = StartManager(1);
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        List<BusinessModelChangeNotification> seen = new List<BusinessModelChangeNotification>();
        // Subscribed before the event is applied so no notification is missed; the list is locked
        // because the handler may run on another thread while WaitFor reads it.
        model.OnBusinessObjectChanged += (sender, n) => { lock (seen) seen.Add(n); };

        Apply(model, Status("TRK01", "LOADING"));

        IBusinessObjectEquipment truck = Equipment(model, "TRK01");
        // Read through WaitFor because the processor plug-in applies the status after Apply has
        // returned.
        Assert.True(WaitFor(() => truck.GetPrimaryStatus().Code == "LOADING"));
        Assert.True(WaitFor(() => { lock (seen) return seen.Exists(n => n.HasDataElementChanged(BusinessModelDataElement.status)); }));
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void AllocationPositionAndMeasureEventsAreSeenInTheReads()
    {
        IBusinessModelManager manager = StartManager(6);
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        List<IBMProperty> properties;
        // The LOCATION property is taken and subscribed before the events arrive, so its update
        // flag can catch the change made by the allocation.
        Equipment(model, "TRK02").Properties.GetSupportedProperties(out properties);
        IBMProperty location = properties.Find(p => p.PropertyName == "LOCATION");
        bool updated = false;
        location.OnValueUpdated += (sender, e) => updated = true;

        DateTime now = DateTime.Now;
        Apply(model, Other.Allocation.CreateAllocationEventEquipmentToLocation("TRK02", "PIT1", "PIT", Start, null),
            // The model keeps no position older than 30 minutes. Two position systems read at the same time.
            Other.Position.CreatePositionEventEquipmentPosition("TRK02", "PIT", now, new PositionReading(10, 20, 0, 8, "GRID", 1, GpsFix.Unknown, 1, 1, 0, false)),
            Other.Position.CreatePositionEventEquipmentPosition("TRK02", "PIT", now, new PositionReading(30, 40, 0, 8, "LOCAL", 1, GpsFix.Unknown, 1, 1, 0, false)),
            Other.Measure.CreateMeasureEventSummedMeasureAgainstEquipment("TRK02", "TONNES", 100, "PIT", Start, null));
        // Waits until every event of the batch has been processed before any read below.
        Assert.True(WaitFor(() => model.GetTotalPendingEventsCount() == 0));

        List<IBusinessObjectEquipment> fleet;
        model.GetAllEquipmentBusinessObjects(out fleet);
        IBusinessObjectEquipment truck = fleet.Find(e => e.Code == "TRK02");
        Assert.Equal("PIT1", truck.GetPrimaryAllocation().Code);
        IBusinessObjectLocation pit = null;
        Assert.True(model.GetBusinessObject("PIT1", ref pit));
        List<IBusinessObjectEquipment> atPit;
        pit.GetAllocatedEquipment(out atPit);
        Assert.Equal("TRK02", Assert.Single(atPit).Code);
        string where;
        location.GetPropertyValue(out where);
        // The property shows the location token's description, which Tokens built as name, space
        // and code.
        Assert.Equal("LOCATION PIT1", where);
        Assert.True(WaitFor(() => updated));
        // Each reading is kept under its grid system name, so GRID gives the first reading's Y of
        // 20 and LOCAL the second's 40, although both carry the same time.
        Assert.Equal(new[] { 20.0, 40.0 }, new[] { truck.GetPosition("GRID").YPosition, truck.GetPosition("LOCAL").YPosition });
        // The window from one minute before Start to one minute after holds the single 100 tonne
        // reading.
        Assert.Equal(100, truck.GetMeasure("TONNES", Start.AddMinutes(-1), Start.AddMinutes(1)));
        manager.CloseDownBusinessModel();
    }

    /// <summary>
    /// TRK02 sits under TRK01 from +5 minutes and TRK03 under TRK02 from +10; moving TRK01 earlier
    /// must reach TRK03 two levels down.
    /// </summary>
    [Fact]
    public void AllocationChangeIsNotifiedDownToUnitsAllocatedLaterInTheTree()
    {
        IBusinessModelManager manager = StartManager(10);
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        Apply(model, Other.Allocation.CreateAllocationEventEquipmentToEquipment("TRK02", "TRK01", "PIT", Start.AddMinutes(5), null),
            Other.Allocation.CreateAllocationEventEquipmentToEquipment("TRK03", "TRK02", "PIT", Start.AddMinutes(10), null));
        Assert.True(WaitFor(() => model.GetTotalPendingEventsCount() == 0));
        List<DateTime> seen = new List<DateTime>();
        // Subscribed only after the first two allocations have settled, so the list collects only
        // what the later TRK01 move causes: the event time of each primary allocation change on
        // TRK03.
        model.OnBusinessObjectChanged += (sender, n) => { if (sender.Code == "TRK03" && n.HasDataElementChanged(BusinessModelDataElement.primaryAllocation)) lock (seen) seen.Add(n.ChangedEventDateTime); };

        // TRK01 moves to the pit from before both allocations: TRK02 and, below it, TRK03 go with it.
        Apply(model, Other.Allocation.CreateAllocationEventEquipmentToLocation("TRK01", "PIT1", "PIT", Start, null));

        // The notification TRK03 must get carries +10 minutes, the time of its own allocation to
        // TRK02, not Start.
        Assert.True(WaitFor(() => { lock (seen) return seen.Contains(Start.AddMinutes(10)); }));
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void ClearingAWindowKeepsOnlyTheLatestEquipmentAllocationInIt()
    {
        IBusinessModelManager manager = StartManager(7);
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        Apply(model, Other.Allocation.CreateAllocationEventEquipmentToEquipment("TRK03", "TRK01", "PIT", Start, null),
            Other.Allocation.CreateAllocationEventEquipmentToEquipment("TRK03", "TRK02", "PIT", Start.AddMinutes(10), null));
        Assert.True(WaitFor(() => model.GetTotalPendingEventsCount() == 0));
        IBusinessObjectEquipment truck = Equipment(model, "TRK03");
        // At +5 minutes the Start allocation to TRK01 is in force and the +10 minute allocation to
        // TRK02 has not yet begun.
        Assert.Equal("TRK01", truck.GetPrimaryAllocation(Start.AddMinutes(5)).Code);

        // As a shift's playback load does: the earlier allocation goes, the latest stays as the one before.
        model.ClearEventsAfterGivenTime(Start.AddMinutes(-1));

        // After the clear from one minute before Start, the +5 minute read shows the no-allocation
        // code --?--, while TRK02 still holds from +10 minutes, as the read at +11 shows.
        Assert.Equal("--?--", truck.GetPrimaryAllocation(Start.AddMinutes(5)).Code);
        Assert.Equal("TRK02", truck.GetPrimaryAllocation(Start.AddMinutes(11)).Code);
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void AllocatedUnitTraceEndingAtAnAllocationHasOnePointThere()
    {
        IBusinessModelManager manager = StartManager(9);
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        Apply(model, Other.Allocation.CreateAllocationEventEquipmentToEquipment("TRK02", "TRK01", "PIT", Start.AddMinutes(10), null));
        Assert.True(WaitFor(() => model.GetTotalPendingEventsCount() == 0));

        // The cast to the concrete equipment class on the next line reaches the trace method.
        Dictionary<DateTime, List<CodeDescriptionPair>> trace;
        ((BusinessObjectEquipment)Equipment(model, "TRK01")).GetAllocatedSecondaryOperatingEquipmentTrace(Start, Start.AddMinutes(10), out trace);

        // The trace is keyed by time. The window's end at +10 minutes is exactly the allocation
        // time, and that key holds just TRK02.
        Assert.Equal("TRK02", Assert.Single(trace[Start.AddMinutes(10)]).Code);
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void QueriesSumAMeasureSynchronouslyAndThroughTheAsyncTimer()
    {
        IBusinessModelManager manager = StartManager(2);
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        // TRK01 gets 100 at Start and TRK02 gets 50 at +5 minutes.
        Apply(model, Other.Measure.CreateMeasureEventSummedMeasureAgainstEquipment("TRK01", "TONNES", 100, "PIT", Start, null),
            Other.Measure.CreateMeasureEventSummedMeasureAgainstEquipment("TRK02", "TONNES", 50, "PIT", Start.AddMinutes(5), null));
        Assert.True(WaitFor(() => model.GetTotalPendingEventsCount() == 0));

        BusinessObjectQuery query = model.CreateQueryObject(BusinessObjectQueryType.totalSummedMeasure);
        query.SetParameter(BusinessObjectQueryParameters.measureCode, "TONNES");
        // From one minute before Start to one minute after, the window takes in the 100 but not
        // the 50, so the model-wide total is 100.
        query.StartDateTime = Start.AddMinutes(-1);
        query.EndDateTime = Start.AddMinutes(1);
        model.SubmitQuery(query);
        double total = 0;
        // SubmitQuery has answered by the time it returns, so the result is read at once.
        query.GetResult(ref total);

        Assert.Equal(100, total);

        // The full model's 1 s timer runs a query submitted for later, answers it once and drops it.
        int answers = 0;
        // Writes the answer into the same total and counts calls with Interlocked, since the timer
        // raises the event off the test thread.
        model.OnQueryResultReturned += (submitted, id, answered) => { answered.GetResult(ref total); Interlocked.Increment(ref answers); };
        BusinessObjectQuery later = Equipment(model, "TRK02").CreateQueryObject(BusinessObjectQueryType.totalSummedMeasure);
        later.SetParameter(BusinessObjectQueryParameters.measureCode, "TONNES");
        // Start to +10 minutes on TRK02 takes in its own 50 only.
        later.StartDateTime = Start;
        later.EndDateTime = Start.AddMinutes(10);
        model.SubmitQueryAsync("TRK02 TONNES", "TRK02", BusinessObjectType.haulUnit, later);
        Assert.True(WaitFor(() => answers > 0));
        // 2.5 s spans at least two more ticks of the 1 s timer, so a repeated answer would push
        // the count above 1.
        Thread.Sleep(2500);
        Assert.Equal(1, answers);
        Assert.Equal(50, total);
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void MeasureOnTheEquipmentBeingLoadedIsQueriedOnTheLoader()
    {
        IBusinessModelManager manager = StartManager(8);
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        // TRK02 is allocated to the loader TRK01, is LOADING in the CYCLE class and carries 80
        // tonnes, all at Start.
        Apply(model, Other.Allocation.CreateAllocationEventEquipmentToEquipment("TRK02", "TRK01", "PIT", Start, null),
            Other.Status.CreateStatusEventRecordExclusiveStatusAgainstEquipment("TRK02", "LOADING", "CYCLE", "PIT", Start, null),
            Other.Measure.CreateMeasureEventSummedMeasureAgainstEquipment("TRK02", "TONNES", 80, "PIT", Start, null));
        Assert.True(WaitFor(() => model.GetTotalPendingEventsCount() == 0));

        IBusinessObjectEquipment loader = Equipment(model, "TRK01");
        BusinessObjectQuery query = loader.CreateQueryObject(BusinessObjectQueryType.measureOnEquipmentBeingLoaded);
        query.SetParameter(BusinessObjectQueryParameters.measureCode, "TONNES");
        // The query time and the window both take in the Start events, so the loader's query
        // yields TRK02's 80.
        query.SetParameter(BusinessObjectQueryParameters.queryDateTime, Start.AddMinutes(1));
        query.StartDateTime = Start.AddMinutes(-1);
        query.EndDateTime = Start.AddMinutes(1);
        loader.SubmitQuery(query);
        double measure = 0;
        query.GetResult(ref measure);

        Assert.Equal(80, measure);
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void SnapshotTakenAtCloseDownIsRestoredAtTheNextStart()
    {
        IBusinessModelManager first = StartManager(3);
        IBusinessModel model = first.GetRealTimeBusinessModel();
        Apply(model, Status("TRK03", "DELAY"));
        Assert.True(WaitFor(() => Equipment(model, "TRK03").GetPrimaryStatus().Code == "DELAY"));
        // Closing down takes the snapshot. The second start uses the same client id 3, so it reads
        // that snapshot back.
        first.CloseDownBusinessModel();

        IBusinessModelManager second = StartManager(3);
        // Read with no event applied and no wait, so DELAY can only come from the restored
        // snapshot.
        Assert.Equal("DELAY", Equipment(second.GetRealTimeBusinessModel(), "TRK03").GetPrimaryStatus().Code);
        second.CloseDownBusinessModel();
    }

    [Fact]
    public void AnEventStoredAgainUnderItsKeyIsFoundAtItsNewTime()
    {
        EventTimeLookupHashTable events = new EventTimeLookupHashTable();
        // Key 1 at Start, key 2 at +20 minutes.
        events.Add(1, new Allocation(Start, false, 1, false, "PIT1", BusinessObjectType.location, false, 0, new ClientId(99)));
        events.Add(2, new Allocation(Start.AddMinutes(20), false, 2, false, "PIT1", BusinessObjectType.location, false, 0, new ClientId(99)));

        // As AddAllocation does for a repeated event key: the stored event is replaced.
        events[1] = new Allocation(Start.AddMinutes(10), false, 1, false, "PIT1", BusinessObjectType.location, false, 1, new ClientId(99));

        // After replacement, key 1 stands at +10 minutes. The next element after +5 is therefore
        // that event rather than key 2 at +20, and the earliest is +10, so the old Start entry has
        // left the time order.
        Assert.Equal(Start.AddMinutes(10), events.GetNextElementByTimestamp(Start.AddMinutes(5)).EventDateTime);
        Assert.Equal(Start.AddMinutes(10), events.GetEarliestEvent().EventDateTime);
    }

    [Fact]
    public void AlarmOnEquipmentIsRaisedByTheModelAndStaysActive()
    {
        IBusinessModelManager manager = StartManager(4);
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        IBMAlarm raised = null;
        model.OnAlarmRaised += (sender, alarm) => raised = alarm;
        // The id is built from the same number 41 that the event carries; the active alarm list
        // must hold exactly this id.
        string alarmId = BMAlarmNoPrimaryOperator.ConstructAlarmId(41);

        Apply(model, Other.Alarm.CreateEquipmentNoPrimaryOperatornAlarmEvent("TRK01", Start, 41, alarmId, "BM", null));

        Assert.True(WaitFor(() => raised != null));
        List<IBMAlarm> active;
        Equipment(model, "TRK01").GetActiveAlarms(out active);
        Assert.Equal(alarmId, Assert.Single(active).AlarmId);
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void AShiftStartedAgainAfterAnotherShiftStartsAtItsLatestStart()
    {
        IBusinessModelManager manager = StartManager(9);
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        // The date of ten minutes ago, so all three starts, at most three minutes into that day,
        // are at least seven minutes past. At 00:02 it gives the previous day; at 00:12 it gives
        // today, and 00:03 is already behind.
        DateTime day = DateTime.Now.AddMinutes(-10).Date;

        Apply(model, Other.System.CreateSystemShiftStartEvent("PIT", day.AddMinutes(1), 'A', 1, "C1"),
            Other.System.CreateSystemShiftStartEvent("PIT", day.AddMinutes(2), 'A', 2, "C2"),
            Other.System.CreateSystemShiftStartEvent("PIT", day.AddMinutes(3), 'A', 1, "C3"));
        Assert.True(WaitFor(() => model.GetTotalPendingEventsCount() == 0));

        Shift current;
        model.GetCurrentShift('A', out current);
        // Shift 1 starts at +1, shift 2 at +2 and shift 1 again at +3 minutes; roster A's current
        // shift must begin at the last of these.
        Assert.Equal(day.AddMinutes(3), current.ShiftStartDateTime);
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void ShiftStartEventIsSeenByShiftListeners()
    {
        IBusinessModelManager manager = StartManager(5);
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        bool changed = false;
        // Set by the model after Apply returns, and read through WaitFor below.
        model.OnShiftInformationChanged += () => changed = true;

        Apply(model, Other.System.CreateSystemShiftStartEvent("PIT", Start, 'A', 1, "C1"));

        Assert.True(WaitFor(() => changed));
        Shift current;
        model.GetCurrentShift('A', out current);
        // Crew C1 comes from the applied shift start.
        Assert.Equal("C1", current.ShiftCrew);
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void CurrentLoadIsWhatWasLoadedSinceTheLastDump()
    {
        BusinessModelMovementData movements = new BusinessModelMovementData();
        movements.AddMovementDumpedByHaulUnit(new MovementDumped(1, Start, false, false, "TRK01", "DUMP1", "TONNES", 90, 0, null));
        movements.AddMovementLoadedOnToHaulUnit(new MovementLoaded(2, Start.AddMinutes(5), false, false, "LDR01", "TONNES", 40, 0, null));
        movements.AddMovementLoadedOnToHaulUnit(new MovementLoaded(3, Start.AddMinutes(6), false, false, "LDR01", "TONNES", 45, 0, null));

        // The 90 dumped at Start ends the earlier load, so at +10 minutes the current load is 40 +
        // 45 = 85, from the two later loads.
        Assert.Equal(85, movements.GetCurrentLoadMass(Start.AddMinutes(10), "TONNES"));
    }

    [Fact]
    public void DumpsOfTheShiftStayAllListedAfterANewDump()
    {
        BusinessModelMovementData movements = new BusinessModelMovementData();
        // The generate measures manager is set before any dump is added.
        movements.SetGenerateMeasuresManager(new BMGenerateMeasures());
        // From an hour before Start to eleven hours after, so both dumps, at Start and at +20
        // minutes, fall inside the shift.
        Shift shift = new Shift(Start.AddHours(-1), Start.AddHours(11), 'A', 1, null, "C1");
        List<MovementDumped> dumps;
        movements.AddMovementDumpedByHaulUnit(new MovementDumped(1, Start, false, false, "TRK01", "DUMP1", "TONNES", 90, 0, null));
        // The list is read once between the two dumps; the second read must still hold the first
        // dump beside the new one.
        movements.GetDumpEventsForCurrentShift(shift, out dumps);

        movements.AddMovementDumpedByHaulUnit(new MovementDumped(2, Start.AddMinutes(20), false, false, "TRK01", "DUMP1", "TONNES", 95, 0, null));
        movements.GetDumpEventsForCurrentShift(shift, out dumps);

        Assert.Equal(2, dumps.Count);
    }

    [Fact]
    public void AReadingSummedWithADerivedOneIsTheSameAtEachQuery()
    {
        IBusinessModelManager manager = StartManager(8);
        List<string> sources = new List<string> { "LOADS" };
        List<GenerateMeasureRule> rules = new List<GenerateMeasureRule>();
        // TONNES is mocked as derived from LOADS with an empty rule list; each out value is
        // captured when its setup is made.
        Mock<IGenerateMeasureDefinition> definition = new Mock<IGenerateMeasureDefinition>();
        definition.Setup(d => d.DerivedMeasure).Returns("TONNES");
        definition.Setup(d => d.GetSourceMeasureCodes(out sources));
        definition.Setup(d => d.GetRuleSet("LOADS", out rules)).Returns(true);
        List<IGenerateMeasureDefinition> definitions = new List<IGenerateMeasureDefinition> { definition.Object };
        Mock<IGenerateMeasuresReferenceGroup> group = new Mock<IGenerateMeasuresReferenceGroup>();
        group.Setup(g => g.GetGenerateMeasureDefinitions(out definitions));
        BMGenerateMeasures generate = new BMGenerateMeasures();
        generate.SetGenerateMeasureReferenceGroup(group.Object);
        // The measure data takes TRK01 of a started model, but it is filled and queried directly
        // rather than through events.
        BusinessModelMeasureData measures = new BusinessModelMeasureData(Equipment(manager.GetRealTimeBusinessModel(), "TRK01"));
        measures.SetGenerateMeasuresReferenceData(generate);
        // One event's readings: TONNES is also derived from its LOADS.
        measures.AddMeasure(new MeasureReading(1, Start, false, "TONNES", 100, false, 0, null));
        measures.AddMeasure(new MeasureReading(1, Start, false, "LOADS", 2, false, 0, null));

        // The 100 read directly plus the 2 of LOADS give 102. The second, identical query must not
        // count the derived part again.
        Assert.Equal(102, measures.GetTotalSummedMeasure("TONNES", Start.AddMinutes(-1), Start.AddMinutes(1)));
        Assert.Equal(102, measures.GetTotalSummedMeasure("TONNES", Start.AddMinutes(-1), Start.AddMinutes(1)));
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void AutomaticShiftStartsOfTwoRostersAtOneTimeAreBothRaised()
    {
        IBusinessModelManager manager = StartManager(8);
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        List<string> rosters = new List<string>();
        // Each packet the model raises is recorded by its primary token; the test expects the
        // roster letters A and B there.
        model.OnRaiseEventPacket += ep => { lock (rosters) rosters.Add(ep.PrimaryToken); };
        AutomatedShiftStartThread starts = new AutomatedShiftStartThread(Other, (BusinessModel)model);
        // Both definitions begin at the same instant two minutes ago and last eight hours.
        DateTime at = DateTime.Now.AddMinutes(-2);
        starts.SubmitShiftDefinitions(Start, new List<ShiftDefinition> {
            new ShiftDefinition('A', 1, at, at.AddHours(8), "Day", true), new ShiftDefinition('B', 1, at, at.AddHours(8), "Day", true) });

        // Polling runs on a background thread so it cannot keep the process alive; StopPolling
        // ends it once both rosters are seen.
        new Thread(starts.StartPolling) { IsBackground = true }.Start();

        Assert.True(WaitFor(() => { lock (rosters) return rosters.Contains("A") && rosters.Contains("B"); }));
        starts.StopPolling();
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void AllocatedObjectsOfAWindowHoldingOnlyADeallocationAreNone()
    {
        IBusinessModelManager manager = StartManager(11);
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        BusinessModelAllocationData allocations = new BusinessModelAllocationData();
        // The allocation data is attached to the started model and to TRK01 instead of being taken
        // from either.
        allocations.SetParentBusinessModel((BusinessModel)model, (BusinessObject)Equipment(model, "TRK01"), false);
        // As the deallocation processor stores it: no code, a location type.
        allocations.AddAllocation(new Allocation(Start, false, 1, false, "", BusinessObjectType.location, true, 0, new ClientId(99)));

        List<IBusinessObject> allocated;
        // Start ± 1 minute holds only the deallocation, which must yield no object at all, not one
        // with an empty code.
        allocations.GetAllocatedObjects(Start.AddMinutes(-1), Start.AddMinutes(1), out allocated);

        Assert.Empty(allocated);
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void AStatusShownAsItsLaterOverrideIsItsOwnAgainOnceTheOverrideIsRemoved()
    {
        // The PRIMARY status tokens: STANDBY2 has DELAY1 as its parent status, so it overrides a DELAY1 before it.
        IDataTokenReferenceGroup statuses = (IDataTokenReferenceGroup)Tokens("STATUS");
        statuses.StoreAttributeDefinition(new DataTokenAttributeDefinition { AttributeName = "ParentStatus", ReferenceGroupName = "STATUS", ReferenceGroupVersion = 1,
                                                                             AttributeDataType = DataTokenAttributeDefinition.DataType.Text });
        foreach (string code in new[] { "DELAY1", "STANDBY2" })
        {
            // Numbers come from the last digit, DELAY1 1 and STANDBY2 2. Only STANDBY2 gets a
            // parent status; DELAY1's is empty.
            IDataToken token = statuses.CreateDataTokenObject(code, code[code.Length - 1] - '0', "STATUS", code, code, 1);
            token.SetAttributeValue("ParentStatus", code == "STANDBY2" ? "DELAY1" : "");
            statuses.StoreTokenObject(token);
        }
        // Passing the group makes the model's STATUS lookups find these two tokens.
        IBusinessModelManager manager = StartManager(12, (IReferenceGroup)statuses);
        BusinessModelStatusData data = new BusinessModelStatusData();
        data.SetParentBusinessModel((BusinessModel)manager.GetRealTimeBusinessModel(), false);
        data.AddStatusChangeEvent(new StatusChangeEvent(1, Start, false, false, "DELAY1", "PRIMARY", true, 0, null));
        data.AddStatusChangeEvent(new StatusChangeEvent(2, Start.AddMinutes(10), false, false, "STANDBY2", "PRIMARY", true, 0, null));
        List<StatusChangeEvent> shown;
        // Over one minute before Start to +11 minutes, the first listed event, DELAY1 at Start, is
        // shown as STANDBY2.
        data.GetAllStatusChangeEvents("PRIMARY", Start.AddMinutes(-1), Start.AddMinutes(11), out shown);
        Assert.Equal("STANDBY2", shown[0].StatusCode);

        // The overriding event is deleted.
        data.RemoveEvent(2);

        string status = "";
        DateTime at;
        // With event 2 gone, the exclusive status at +1 minute is DELAY1 again; the returned time
        // is not checked.
        Assert.True(data.GetExclusiveStatus(Start.AddMinutes(1), "PRIMARY", ref status, out at));
        Assert.Equal("DELAY1", status);
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void AShiftDataSetWithItsReferenceDataDescribesTheMovementCodesOfItsMeasures()
    {
        IBusinessModelManager manager = StartManager(13);
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        Apply(model, Other.Measure.CreateMeasureEventSummedMeasureAgainstEquipment("TRK01", "TONNES", 100, "PIT", Start, null));
        Assert.True(WaitFor(() => model.GetTotalPendingEventsCount() == 0));

        BMSchemaEquipmentTransactions dataset = new BMSchemaEquipmentTransactions();
        // The shift spans the Start measure, and the flag is set on the fill of TRK01's
        // transactions.
        Equipment(model, "TRK01").GetDataSet(new Shift(Start.AddHours(-1), Start.AddHours(11), 'A', 1, null, "C1"), dataset, true);

        // Only the TONNES measure was applied, so the movement code table holds that one row.
        Assert.Equal(1, dataset.Tables["Ref_MovementCode"].Rows.Count);
        Assert.Equal("TONNES", dataset.Tables["Ref_MovementCode"].Rows[0]["MeasureCode"]);
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void AnAttributeIsListedOnceInItsCategoryAndOnceInAllHoweverOftenTheSupportedPropertiesAreAskedFor()
    {
        // This EQUIPMENT replaces the fleet, so only TRK01 exists, with PIT set to NORTH.
        IBusinessModelManager manager = StartManager(14, Attributed("EQUIPMENT", "PIT", "TRK01", "NORTH"));
        IBusinessObjectEquipment truck = Equipment(manager.GetRealTimeBusinessModel(), "TRK01");
        List<IBMProperty> properties;
        // The category is asked for first, before the whole list.
        truck.Properties.GetSupportedProperties(BMPropertyCategory.refDataAttribute, out properties);
        // The category list holds the one attribute.
        Assert.Equal("PIT", Assert.Single(properties).PropertyName);
        // The full list is asked for twice after the category; PIT must still appear once in the
        // last answer.
        truck.Properties.GetSupportedProperties(out properties);
        truck.Properties.GetSupportedProperties(out properties);

        Assert.Single(properties.FindAll(p => p.PropertyName == "PIT"));
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void AMeasureDefinedWithoutLimitsOrMultiplierHasNoMinimumAndAMultiplierOfOne()
    {
        // MEASURE holds TONNES with no attributes, so neither limits nor a multiplier are defined
        // for it.
        IBusinessModelManager manager = StartManager(15, Tokens("MEASURE", "TONNES"));
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        BMMeasureDefinition tonnes;
        Assert.True(model.GetMeasureDefinition("TONNES", out tonnes));
        List<BMMeasureDefinition> valid;
        Equipment(model, "TRK01").GetValidMeasureDefinitions(out valid);

        // Both the model's definition and TRK01's single valid one must show the minimum as
        // double.MinValue and a multiplier of 1.
        foreach (BMMeasureDefinition definition in new[] { tonnes, Assert.Single(valid) })
        {
            Assert.Equal(double.MinValue, definition.MinimumValue);
            Assert.Equal(1, definition.Multiplier);
        }
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void ATruckBrokenDownAtASampledTimeIsShownDelayedThereThoughItWorksNow()
    {
        // A status's group is read through its category and its type.
        IBusinessModelManager manager = StartManager(16, Attributed("STATUS", "Category", "BREAKDOWN", "UNPLANNED", "WORKING", "PRODUCTION"),
            Attributed("STATUSCATEGORY", "Type", "UNPLANNED", "DOWNTIME", "PRODUCTION", "PRODUCTIVE"),
            Attributed("STATUSTYPE", "Group", "DOWNTIME", "DOWN", "PRODUCTIVE", "OPERATING"));
        // BREAKDOWN leads through UNPLANNED and DOWNTIME to the group DOWN; WORKING leads through
        // PRODUCTION and PRODUCTIVE to OPERATING.
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        // A shift of the model's own roster, P.
        Apply(model, Other.System.CreateSystemShiftStartEvent("PIT", Start, 'P', 1, "C1"),
            Other.Allocation.CreateAllocationEventEquipmentToEquipment("TRK02", "TRK01", "PIT", Start, null),
            Status("TRK02", "BREAKDOWN"),
            Other.Status.CreateStatusEventRecordExclusiveStatusAgainstEquipment("TRK02", "WORKING", "PRIMARY", "PIT", Start.AddMinutes(20), null));
        Assert.True(WaitFor(() => model.GetTotalPendingEventsCount() == 0));

        SortedList<DateTime, List<CodeDescriptionPair>> delayed;
        // Start and end are both +10 minutes, so one sample is taken there; of the outputs only
        // the last, the delayed units, is kept.
        Equipment(model, "TRK01").SampleLoaderUtilisationDetailsAtInterval(Start.AddMinutes(10), Start.AddMinutes(10), 10, "TONNES", out _, out _, out _, out _, out _, out _, out _, out delayed);

        // At +10 TRK02 is still in BREAKDOWN, which groups as DOWN, although its latest status is
        // WORKING from +20.
        Assert.Equal("TRK02", Assert.Single(delayed[Start.AddMinutes(10)]).Code);
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void ALoaderIsSampledBeforeAnyShiftOfTheModelsRosterHasStarted()
    {
        IBusinessModelManager manager = StartManager(17);
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        // Only the allocation goes in: no shift of the model's roster and no status for TRK02.
        Apply(model, Other.Allocation.CreateAllocationEventEquipmentToEquipment("TRK02", "TRK01", "PIT", Start, null));
        Assert.True(WaitFor(() => model.GetTotalPendingEventsCount() == 0));

        SortedList<DateTime, double> digRates;
        SortedList<DateTime, List<CodeDescriptionPair>> delayed;
        Equipment(model, "TRK01").SampleLoaderUtilisationDetailsAtInterval(Start.AddMinutes(10), Start.AddMinutes(10), 10, "TONNES", out digRates, out _, out _, out _, out _, out _, out _, out delayed);

        // Nothing was loaded, so the dig rate at the single sample is 0.
        Assert.Equal(0, digRates[Start.AddMinutes(10)]);
        // A truck with no status is not operating.
        Assert.Equal("TRK02", Assert.Single(delayed[Start.AddMinutes(10)]).Code);
        manager.CloseDownBusinessModel();
    }
}
