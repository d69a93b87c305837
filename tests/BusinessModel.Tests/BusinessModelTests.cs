using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using Lanbedex.Dralelix.BusinessObjectModel;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ReferenceGroup;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Moq;
using Xunit;

public class BusinessModelTests
{
    static readonly string Root = Path.Combine(Path.GetTempPath(), "BusinessModelTests" + Guid.NewGuid().ToString("N"));
    static readonly DateTime Start = DateTime.Now.AddHours(-1);

    static BusinessModelTests()
    {
        LocalMachineInformation.ApplicationFolder = Root;
        LocalMachineInformation.DynamicAssemblyFolder = Root;
        Directory.CreateDirectory(Root + "\\DynamicAssemblies\\EventProcessorAssemblies\\");
    }

    // The EQUIPMENT reference group the model reads its equipment from, built by the data token group plug-in.
    static IReferenceGroup Fleet()
    {
        IReferenceGroup group = null;
        new ReferenceGroupFactory().CreateReferenceGroup("EQUIPMENT", 1, ref group);
        DataSet tables = new DataSet();
        new ReferenceGroupSerialiser().GetTableDefinition("EQUIPMENT", ref tables);
        new ReferenceGroupSerialiser().SerialiseDatasetToReferenceGroup(tables, ref group);
        IDataTokenReferenceGroup tokens = (IDataTokenReferenceGroup)group;
        foreach (string code in new[] { "TRK01", "TRK02", "TRK03" })
            tokens.StoreTokenObject(tokens.CreateDataTokenObject(code, code[4] - '0', "EQUIPMENT", "Truck " + code, code, 1));
        return group;
    }

    // As the client layer's start does: the model's plug-in factory hands out the manager, which
    // builds the real-time model (a client id of its own per test keeps the snapshots apart).
    static IBusinessModelManager StartManager(uint clientId)
    {
        IClientComponentFactory factory = (IClientComponentFactory)typeof(BusinessModelManager).Assembly
            .CreateInstance("Lanbedex.Dralelix.Factory.ClientComponentFactory");
        IPackageInterface package = null;
        Assert.True(factory.GetPackageInterface(BusinessModelPackageDefinitionConstants.INTERFACE_NAME, ref package));

        Mock<IGeneralServicesManager> services = new Mock<IGeneralServicesManager>();
        services.Setup(s => s.GetClientId()).Returns(new ClientId(clientId));
        IReferenceGroup fleet = Fleet();
        Mock<IReferenceDataStore> reference = new Mock<IReferenceDataStore>();
        reference.Setup(r => r.GetReferenceGroup("DataTokenGroup", "EQUIPMENT", It.IsAny<long>(), out fleet)).Returns(true);
        IReferenceDataStore store = reference.Object;
        IBusinessModelManager manager = (IBusinessModelManager)package;
        manager.Initialise(ref store, false, new Mock<IEventPacketFactory>().Object, services.Object, "TEST");
        return manager;
    }

    static IBusinessObjectEquipment Equipment(IBusinessModel model, string code)
    {
        IBusinessObjectEquipment equipment = null;
        Assert.True(model.GetBusinessObject(code, ref equipment));
        return equipment;
    }

    static StatusChangeEvent Status(long key, string status)
    {
        return new StatusChangeEvent(key, Start, false, false, status, "PRIMARY", false, 0, new ClientId(1));
    }

    static bool WaitFor(Func<bool> condition)
    {
        for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(100);
        return condition();
    }

    [Fact]
    public void StatusChangeIsReadBackAndNotified()
    {
        IBusinessModelManager manager = StartManager(1);
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        List<BusinessModelChangeNotification> seen = new List<BusinessModelChangeNotification>();
        model.OnBusinessObjectChanged += (sender, n) => { lock (seen) seen.Add(n); };

        IBusinessObjectEquipment truck = Equipment(model, "TRK01");
        truck.AddStatusChange(Status(11, "LOADING"));

        Assert.Equal("LOADING", truck.GetPrimaryStatus().Code);
        Assert.True(WaitFor(() => { lock (seen) return seen.Exists(n => n.HasDataElementChanged(BusinessModelDataElement.status)); }));
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void ModelQuerySumsAMeasureOverAllEquipment()
    {
        IBusinessModelManager manager = StartManager(2);
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        Equipment(model, "TRK01").AddMeasure(new MeasureReading(21, Start, false, "TONNES", 100, false, 0, new ClientId(1)));
        Equipment(model, "TRK02").AddMeasure(new MeasureReading(22, Start.AddMinutes(5), false, "TONNES", 50, false, 0, new ClientId(1)));

        BusinessObjectQuery query = model.CreateQueryObject(BusinessObjectQueryType.totalSummedMeasure);
        query.SetParameter(BusinessObjectQueryParameters.measureCode, "TONNES");
        query.StartDateTime = Start.AddMinutes(-1);
        query.EndDateTime = Start.AddMinutes(1);
        model.SubmitQuery(query);
        double total = 0;
        query.GetResult(ref total);

        Assert.Equal(100, total);
        manager.CloseDownBusinessModel();
    }

    [Fact]
    public void SnapshotTakenAtCloseDownIsRestoredAtTheNextStart()
    {
        IBusinessModelManager first = StartManager(3);
        Equipment(first.GetRealTimeBusinessModel(), "TRK03").AddStatusChange(Status(31, "DELAY"));
        first.CloseDownBusinessModel();

        IBusinessModelManager second = StartManager(3);
        Assert.Equal("DELAY", Equipment(second.GetRealTimeBusinessModel(), "TRK03").GetPrimaryStatus().Code);
        second.CloseDownBusinessModel();
    }

    [Fact]
    public void AlarmOnEquipmentIsRaisedByTheModelAndStaysActive()
    {
        IBusinessModelManager manager = StartManager(4);
        IBusinessModel model = manager.GetRealTimeBusinessModel();
        IBMAlarm raised = null;
        model.OnAlarmRaised += (sender, alarm) => raised = alarm;
        IBusinessObjectEquipment truck = Equipment(model, "TRK01");

        truck.ProcessAlarmEvent(new BMAlarmNoPrimaryOperator(truck, 41, "Truck TRK01", Start, BMAlarmPriority.High, 0, 41));

        List<IBMAlarm> active;
        truck.GetActiveAlarms(out active);
        Assert.Equal(BMAlarmNoPrimaryOperator.ConstructAlarmId(41), raised.AlarmId);
        Assert.Same(raised, Assert.Single(active));
        manager.CloseDownBusinessModel();
    }
}
