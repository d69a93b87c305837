using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Lanbedex.Dralelix.BusinessObjectModel;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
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
        IReferenceDataStore store = new Mock<IReferenceDataStore>().Object;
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
}
