/*
 * Integration tests that run the communications manager plug-in against a separate servers process
 * on a loopback port. ServersFixture picks a free port and launches that process under mono with
 * the port. It waits until the process reports it is listening, then saves connection settings for
 * four connection managers that point at it. Each test loads the plug-in through its component
 * factory and initialises it with mocked general services. It gets a client id from the server,
 * enables subsystems with mocked stores, and waits for handles signalled from mock callbacks or
 * manager events. Both test classes are in the "servers" collection, so xunit does not run them in
 * parallel; ReconnectTests stops and restarts the process.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Lanbedex.Dralelix.BusinessObjectModel;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.ClientSubscriptionManager.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.CommunicationsManager.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory;
using Lanbedex.Dralelix.EventStore.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Moq;
using Xunit;
using State = Lanbedex.Dralelix.Common.MessageProcessedStateConstants.MessageProcessedState;

// The servers stand-in on a free port of 127.0.0.1; the client settings point at it.
public class ServersFixture : IDisposable
{
    /// <summary>
    /// Handle to the running servers process; StartServers replaces it on every start, including
    /// the restart in ReconnectTests.
    /// </summary>
    private Process m_servers;
    /// <summary>
    /// Fixed for the fixture's lifetime, so a restarted servers process listens on the same port
    /// that the saved client settings name.
    /// </summary>
    private readonly int m_port;

    public ServersFixture()
    {
        // Binding port 0 makes the OS choose an unused port; the listener only discovers that
        // number and is stopped before the servers process binds it.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        // The port goes into the field for later restarts and into a local that the settings loop
        // below uses.
        int port = m_port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        StartServers();

        // A fresh folder under the temp path, made unique by a hyphen-free GUID, so each fixture
        // instance starts from its own application folder.
        LocalMachineInformation.ApplicationFolder = Path.Combine(Path.GetTempPath(), "CommsManagerTests" + Guid.NewGuid().ToString("N"));
        foreach (string tag in new[] { "EventServer", "GeneralServices", "ReferenceDataServer", "BusinessModel" })
            ConfigurationManager.SetMachineConfiguration(new ClientConnectionConfigurationRemoting { ServerAddress = "127.0.0.1", PortNumber = port, PollInterval = 1 }, tag + "ConnectionManager");
    }

    // The stand-in's build folder: its plug-ins and its data folder (ReferenceData).
    public static string Folder
    {
        get
        {
            // Walks up from the test output folder until a parent contains "stubs"; if none does,
            // root becomes null and the loop throws.
            DirectoryInfo root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(root.FullName, "stubs"))) root = root.Parent;
            return Path.Combine(root.FullName, "stubs/DralelixServers/bin/Debug");
        }
    }

    public void StartServers()
    {
        // The executable path is quoted so spaces in it survive, and the port is the only other
        // argument; standard output is redirected so readiness can be read from it.
        m_servers = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Folder, "DralelixServers.exe") + "\" " + m_port)
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
        // Blocks until a line containing "listening" appears; if the process exits first, ReadLine
        // returns null and the Contains call throws, so the fixture fails instead of hanging.
        while (!m_servers.StandardOutput.ReadLine().Contains("listening")) { }
        // Drains the rest of the output so the child never blocks on a full pipe; IsBackground
        // keeps this thread from holding the test host open.
        new Thread(() => { while (m_servers.StandardOutput.ReadLine() != null) { } }) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
        // ReconnectTests also calls this mid-test to simulate losing the servers; WaitForExit
        // makes sure the process is gone before StartServers reuses the port.
        m_servers.Kill();
        m_servers.WaitForExit();
    }
}

/// <summary>
/// Shares the "servers" collection with ReconnectTests, so the two classes never run at the same
/// time.
/// </summary>
[Collection("servers")]
public class CommsManagerTests : IClassFixture<ServersFixture>
{
    /// <summary>
    /// Waits at most 30,000 ms and fails the test, rather than hanging, if the handle is never
    /// signalled.
    /// </summary>
    private static void Within30s(WaitHandle done) => Assert.True(done.WaitOne(30000));

    // The plug-in loaded as the client layer does, with its client id from the server.
    internal static ICommunicationsManager Connect(string equipment, Mock<IGeneralServicesManager> gsm)
    {
        // The plug-in DLL is loaded by path from the test output folder, and its factory is
        // created by type name via reflection.
        var factory = (IClientComponentFactory)Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lanbedex.Dralelix.CommunicationsManager.dll"))
            .CreateInstance("Lanbedex.Dralelix.Factory.ClientComponentFactory");
        IPackageInterface package = null;
        // GetPackageInterface fills package through the ref parameter; a false return fails the
        // test here.
        Assert.True(factory.GetPackageInterface(CommunicationsManagerPackageDefinitionConstants.INTERFACE_NAME, ref package));
        // Equipment code and an empty notification set must be set up before Initialise, so the
        // notification path starts with nothing to send.
        gsm.Setup(g => g.EquipmentCode).Returns(equipment);
        gsm.Setup(g => g.GetNotifications(true, State.Unprocessed, It.IsAny<int>())).Returns(new NotificationPacketSet());
        var manager = (ICommunicationsManager)package;
        manager.Initialise("TEST", gsm.Object);
        manager.EnableGeneralServicesCommunications();
        // The server-issued id is fed back into the mock, so later SetClientId calls and packets
        // built from GetClientId carry the id the server knows.
        var clientId = manager.GetClientIdFromGeneralServicesServer();
        Assert.NotNull(clientId);
        gsm.Setup(g => g.GetClientId()).Returns(clientId);
        return manager;
    }

    /// <summary>
    /// Connects, then enables only events: the store hands over the given packet (or nothing when
    /// upload is null) on its first poll, and subscriptions always come back empty.
    /// </summary>
    private static ICommunicationsManager ConnectEvents(string equipment, Mock<IEventStoreManager> store, Mock<IClientSubscriptionManager> subs, EventPacket upload)
    {
        var gsm = new Mock<IGeneralServicesManager>();
        var manager = Connect(equipment, gsm);
        // The first GetEvents call returns the single upload and the second returns an empty set,
        // so the packet is offered once.
        store.SetupSequence(s => s.GetEvents(true, State.Unprocessed, It.IsAny<int>())).Returns(new EventPacketSet(upload == null ? new EventPacket[0] : new[] { upload })).Returns(new EventPacketSet());
        subs.Setup(s => s.GetSubscriptions(true, State.Unprocessed)).Returns(new ClientSubscribedItemSet());
        manager.EnableEventCommunications(store.Object, subs.Object, null, null, null, null, false);
        // The client id is set after events are enabled, using the value Connect obtained from the
        // server.
        manager.SetClientId(gsm.Object.GetClientId());
        return manager;
    }

    /// <summary>
    /// A subscription to every event category and every event type, so a request or live feed using
    /// it matches any event.
    /// </summary>
    private static readonly ClientSubscribedItem All = new(new ClientId(1), new EventCategory(EventCategoryCode.ALL), new EventType(EventTypeCode.ALL_EVENTS), "ALL", "ALL", "all");

    /// <summary>
    /// Each call builds a new packet stamped with DateTime.Now, so packets made by separate calls
    /// are told apart by their keys in the tests.
    /// </summary>
    private static EventPacket NewEvent() =>
        new EventPacket(DateTime.Now, new ClientId(7), 1, "TRUCK1", "EQUIPMENT", 1, new EventType(EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION), "TEST", new PositionReading(), new DataElement[0]);

    // Uploaded, acknowledged, then loaded back with the history of its time range.
    [Fact]
    public void LocalEventsAreUploadedAcknowledgedAndLoadedAsHistory()
    {
        var store = new Mock<IEventStoreManager>();
        ManualResetEvent acknowledged = new(false), loaded = new(false);
        var eventPacket = NewEvent();
        var manager = ConnectEvents("LOADER1", store, new Mock<IClientSubscriptionManager>(), eventPacket);
        // Signals only when the store is told to mark a key list containing this packet's key as
        // Processed, i.e. the server acknowledged the upload.
        store.Setup(s => s.SetMessageProcessedState(It.Is<List<EventPacketKey>>(k => k.Contains(eventPacket.Key)), State.Processed)).Callback(() => acknowledged.Set());
        manager.Start();
        Within30s(acknowledged);

        long progress = 0;
        // Keeps the latest done count; the check below only needs it to become non-zero.
        manager.OnBatchEventProcessingProgressUpdate += (done, total) => progress = done;
        // Signals once a delivered batch contains the uploaded event, matched by key.
        manager.OnIncomingPacketSetBatch += set => { if (set.Cast<EventPacket>().Any(e => e.Key.Equals(eventPacket.Key))) loaded.Set(); };
        // The window runs from one minute before to one minute after the event's time, so the
        // uploaded event falls inside it, and All matches it.
        manager.GetEventServerEvents("history", EventRequestType.REALTIME, eventPacket.EventTime.AddMinutes(-1), eventPacket.EventTime.AddMinutes(1), false, new ClientSubscribedItemSet { All });
        Within30s(loaded);
        // Progress is reported separately from the batch, so it gets its own wait of up to 5 s.
        Assert.True(SpinWait.SpinUntil(() => progress > 0, 5000));
    }

    // The first request is still in flight when it is cancelled; the second waits in the queue behind it.
    [Fact]
    public void AHistoryRequestQueuedBehindACancelledOneIsStillAnswered()
    {
        ManualResetEvent answered = new(false);
        var manager = ConnectEvents("TRUCK7", new Mock<IEventStoreManager>(), new Mock<IClientSubscriptionManager>(), null);
        manager.OnGetEventServerEventsComplete += tags => { if (tags.Contains("second")) answered.Set(); };
        manager.Start();
        // Both requests are issued only once the Events subsystem is connected, so the second
        // waits in the request queue behind the first.
        Assert.True(SpinWait.SpinUntil(() => manager.IsConnected(ConnectionSubsystem.Events), 30000));

        manager.GetEventServerEvents("first", EventRequestType.REALTIME, DateTime.Now.AddHours(-1), DateTime.Now);
        manager.GetEventServerEvents("second", EventRequestType.REALTIME, DateTime.Now.AddHours(-1), DateTime.Now);
        // "first" is removed while in flight; the test passes only if the completion for "second"
        // still arrives.
        manager.RemoveGetEventsRequest("first");
        Within30s(answered);
    }

    [Fact]
    public void AnotherClientsEventArrivesLive()
    {
        var subscriptions = new Mock<IClientSubscriptionManager>();
        ManualResetEvent subscribed = new(false), received = new(false);
        var receiver = ConnectEvents("TRUCK1", new Mock<IEventStoreManager>(), subscriptions, null);
        subscriptions.Setup(s => s.GetNumberSubscriptions()).Returns(1);
        // The first poll gives the All subscription and later polls return nothing, so the
        // subscription is sent once.
        subscriptions.SetupSequence(s => s.GetSubscriptions(true, State.Unprocessed)).Returns(new ClientSubscribedItemSet { All }).Returns(new ClientSubscribedItemSet());
        // Fires when the subscription is marked Processed; the sender starts only after this, so
        // the live event cannot arrive before the receiver is subscribed.
        subscriptions.Setup(s => s.SetSubscriptionProcessedState(It.IsAny<ClientRequestId>(), State.Processed)).Callback(() => subscribed.Set());
        var sent = NewEvent();
        receiver.OnIncomingEventPacket += e => { if (e.Key.Equals(sent.Key)) received.Set(); };
        receiver.Start();
        Within30s(subscribed);

        // A second client with another equipment code uploads the event that the receiver expects
        // live.
        var sender = ConnectEvents("LOADER2", new Mock<IEventStoreManager>(), new Mock<IClientSubscriptionManager>(), sent);
        sender.Start();
        Within30s(received);
    }

    // The stand-in answers a synchronisation 500 events at a time; each follow-on request leaves out all received so far.
    [Fact]
    public void ASynchronisationOfMoreEventsThanTwoChunksEndsWithEachEventReceivedOnce()
    {
        // 1100 packets distinguished by the loop value; at 500 per chunk the synchronisation needs
        // three answers (500, 500, 100).
        var events = Enumerable.Range(1, 1100).Select(i => new EventPacket(DateTime.Now, new ClientId(8), i, "TRUCK1", "EQUIPMENT", 1, new EventType(EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION), "TEST", new PositionReading(), new DataElement[0])).ToList();
        var store = new Mock<IEventStoreManager>();
        int acknowledged = 0;
        // Adds up acknowledged keys over all callbacks; Interlocked is used because callbacks may
        // run on other threads.
        store.Setup(s => s.SetMessageProcessedState(It.IsAny<List<EventPacketKey>>(), State.Processed)).Callback<List<EventPacketKey>, State>((keys, state) => Interlocked.Add(ref acknowledged, keys.Count));
        var sender = ConnectEvents("LOADER6", store, new Mock<IClientSubscriptionManager>(), null);
        // Replaces the empty sequence set up in ConnectEvents, so the first poll hands over all
        // 1100 packets and the next returns an empty set.
        store.SetupSequence(s => s.GetEvents(true, State.Unprocessed, It.IsAny<int>())).Returns(new EventPacketSet(events)).Returns(new EventPacketSet());
        sender.Start();
        // The receiver is started only after all 1100 are acknowledged, so the server holds every
        // event before synchronising.
        Assert.True(SpinWait.SpinUntil(() => acknowledged >= events.Count, 30000));

        var gsm = new Mock<IGeneralServicesManager>();
        var receiver = Connect("TRUCK6", gsm);
        gsm.Setup(g => g.ApplicationType).Returns("BUSINESSMODELSERVER");
        var subscriptions = new Mock<IClientSubscriptionManager>();
        subscriptions.Setup(s => s.GetNumberSubscriptions()).Returns(1);
        subscriptions.SetupSequence(s => s.GetSubscriptions(true, State.Unprocessed)).Returns(new ClientSubscribedItemSet { All }).Returns(new ClientSubscribedItemSet());
        // Reports no locally held events for any time range, so the synchronisation has to request
        // every event from the server.
        GetExistingEventsForSyncDelegate none = (out System.Collections.Hashtable keys, DateTime start, DateTime end) => keys = new System.Collections.Hashtable();
        // This receiver uploads nothing, and its final argument is true; the test then waits for
        // the completion tagged "AutoSynchTag".
        receiver.EnableEventCommunications(Mock.Of<IEventStoreManager>(s => s.GetEvents(true, State.Unprocessed, It.IsAny<int>()) == new EventPacketSet()), subscriptions.Object, null, null, none, none, true);
        receiver.SetClientId(gsm.Object.GetClientId());
        var received = new List<long>();
        ManualResetEvent synchronised = new(false);
        // Locked because batches may be delivered on different threads.
        receiver.OnIncomingPacketSetBatch += set => { lock (received) received.AddRange(set.Cast<EventPacket>().Select(e => e.EventKey)); };
        receiver.OnGetEventServerEventsComplete += tags => { if (tags.Contains("AutoSynchTag")) synchronised.Set(); };
        receiver.Start();
        Within30s(synchronised);
        // xunit's Subset checks that the first set lies within the second: every received key
        // belongs to one of the uploaded events.
        Assert.Subset(new HashSet<long>(received), new HashSet<long>(events.Select(e => e.EventKey)));
        // Equal counts with and without duplicates mean no event was received twice.
        Assert.Equal(received.Distinct().Count(), received.Count);
    }

    [Fact]
    public void ReferenceDataStoreIsBroughtUpToDate()
    {
        var gsm = new Mock<IGeneralServicesManager>();
        var manager = Connect("TRUCK2", gsm);
        var store = new Mock<IReferenceDataStore>();
        // The store reports major version 0 through the out parameter; the mappings below expect
        // the server's version 1.
        long noVersion = 0;
        var success = ReferenceGroupRequestResult.RefGroupRequest.Success;
        store.Setup(s => s.GetMajorVersion(out noVersion)).Returns(success);
        // One required group is asked for; the table name and row count checked later belong to
        // the server's reply for it.
        var required = new List<RequestReferenceGroup> { new RequestReferenceGroup("StatusClassDefinition", "StatusClassDefinition", 1, gsm.Object.GetClientId()) };
        store.Setup(s => s.GetRequiredReferenceGroups(It.Is<ReferenceVersionMapping>(m => m.MajorVersion == 1), out required)).Returns(true);
        var invalid = new SortedList<string, RequestReferenceGroup>();
        store.Setup(s => s.ValidateStoredReferenceGroups(It.IsAny<ReferenceVersionMapping>(), out invalid)).Returns(true);
        ReferenceGroupGenericObject group = null;
        // Captures the group the manager submits, so its data set can be inspected after the
        // update.
        store.Setup(s => s.SubmitReferenceGroup(It.IsAny<ReferenceGroupGenericObject>())).Callback<ReferenceGroupGenericObject>(g => group = g);
        manager.EnableReferenceDataCommunications(store.Object);
        manager.SetClientId(gsm.Object.GetClientId());
        string status = null;
        manager.OnStatusMessage += message => status = message;

        // UpdateReferenceDataStore runs synchronously and returns the result that the test
        // compares with Success.
        Assert.Equal(success, manager.UpdateReferenceDataStore(store.Object));
        Assert.NotNull(status);
        // The submitted data set must hold the requested group's table with exactly 2 rows.
        Assert.Equal(2, group.ReferenceDataSet.Tables["RD_STATUSCLASSDEFINITION_StatusClassDefinition"].Rows.Count);
        store.Verify(s => s.RecordVersion(It.Is<ReferenceVersionMapping>(m => m.MajorVersion == 1)));

        // A mapping the store asks for is sent, and the reply clears the request under the store's key.
        var asked = new List<RequestReferenceObject> { new RequestReferenceObject(RequestReferenceObject.RequestType.RequestMajorVersion, gsm.Object.GetClientId(), new object[] { 1L }) };
        // Hands the manager one pending major-version request through the out list.
        store.Setup(s => s.GetReferenceRequestsByType(out asked, RequestReferenceObject.RequestType.RequestMajorVersion)).Returns(true);
        var cleared = new ManualResetEvent(false);
        // Signals only when the request is marked Processed under its own UniqueString, the key
        // the store knows it by.
        store.Setup(s => s.UpdateReferenceRequestProcessState(asked[0].UniqueString, State.Processed, It.IsAny<ReferenceGroupGenericObject>())).Callback(() => cleared.Set());
        // Start is needed for the pending request to go out and its reply to come back.
        manager.Start();
        Within30s(cleared);
    }

    // The store holds major version 0, the server 1; the connection is lost before the server's mapping comes.
    [Fact]
    public void AMappingThatNeverComesFailsTheReferenceDataUpdate()
    {
        var gsm = new Mock<IGeneralServicesManager>();
        var manager = Connect("TRUCK9", gsm);
        var store = new Mock<IReferenceDataStore>();
        long noVersion = 0;
        // Disconnecting inside GetMajorVersion drops the link after the store's version is read
        // but before the server's mapping can arrive.
        store.Setup(s => s.GetMajorVersion(out noVersion)).Callback(() => manager.Disconnect(ConnectionSubsystem.ReferenceData))
            .Returns(ReferenceGroupRequestResult.RefGroupRequest.Success);
        manager.EnableReferenceDataCommunications(store.Object);
        manager.SetClientId(gsm.Object.GetClientId());

        Assert.Equal(ReferenceGroupRequestResult.RefGroupRequest.Failure, manager.UpdateReferenceDataStore(store.Object));
        // With no mapping, the update must stop before asking the store which groups it needs.
        store.Verify(s => s.GetRequiredReferenceGroups(It.IsAny<ReferenceVersionMapping>(), out It.Ref<List<RequestReferenceGroup>>.IsAny), Times.Never);
    }

    // The store holds the server's major version 1 but cannot read its mapping of it.
    [Fact]
    public void AnUnreadableStoredMappingFailsTheReferenceDataUpdate()
    {
        var gsm = new Mock<IGeneralServicesManager>();
        var manager = Connect("TRUCK8", gsm);
        var store = new Mock<IReferenceDataStore>();
        // Both the store and the server are at major version 1, so the stored mapping is what gets
        // read.
        long sameVersion = 1;
        ReferenceVersionMapping none = null;
        store.Setup(s => s.GetMajorVersion(out sameVersion)).Returns(ReferenceGroupRequestResult.RefGroupRequest.Success);
        // Reading the stored mapping fails and yields null; the update must return Failure and
        // never store an initial mapping.
        store.Setup(s => s.GetMajorVersionMapping(out none)).Returns(ReferenceGroupRequestResult.RefGroupRequest.Failure);
        manager.EnableReferenceDataCommunications(store.Object);
        manager.SetClientId(gsm.Object.GetClientId());

        Assert.Equal(ReferenceGroupRequestResult.RefGroupRequest.Failure, manager.UpdateReferenceDataStore(store.Object));
        store.Verify(s => s.StoreInitialMapping(It.IsAny<ReferenceVersionMapping>()), Times.Never);
    }

    // The servers stand-in answers with its BusinessObjectModel model, fed through its event server.
    [Fact]
    public void BusinessModelQueryIsAnsweredByTheServersModel()
    {
        var store = new Mock<IEventStoreManager>();
        ManualResetEvent stored = new(false), answered = new(false);
        DateTime time = DateTime.Now.AddHours(-1);
        // Builds a summed-measure event of 100 TONNES for TRK01 at PIT one hour back, from a shift
        // factory whose version callback sets major version 1 and returns 0.
        var tonnes = new EventPacketFactoryInstanceManager().GetEventPacketFactoryForShift(Mock.Of<IGeneralServicesManager>(g => g.GetClientId() == new ClientId(7)), new ShiftId("S1"), (out long major, DateTime t) => { major = 1; return 0; })
            .Measure.CreateMeasureEventSummedMeasureAgainstEquipment("TRK01", "TONNES", 100, "PIT", time, null);
        var sender = ConnectEvents("LOADER3", store, new Mock<IClientSubscriptionManager>(), tonnes);
        store.Setup(s => s.SetMessageProcessedState(It.IsAny<List<EventPacketKey>>(), State.Processed)).Callback(() => stored.Set());
        sender.Start();
        // The query is made only after the store confirms the upload, so the server's model
        // already includes the 100 tonnes.
        Within30s(stored);

        // The client's lightweight model (no plug-ins) hands its query to CommunicationsManager.
        var gsm = new Mock<IGeneralServicesManager>();
        var manager = Connect("LOADER4", gsm);
        // The dynamic assembly folder is pointed at the fixture's application folder, and the
        // event processor subfolder is created under it before the model manager initialises.
        Directory.CreateDirectory((LocalMachineInformation.DynamicAssemblyFolder = LocalMachineInformation.ApplicationFolder) + @"\DynamicAssemblies\EventProcessorAssemblies\");
        IReferenceDataStore noReferenceData = new Mock<IReferenceDataStore>().Object;
        var models = new BusinessModelManager();
        models.Initialise(ref noReferenceData, true, null, gsm.Object, "TEST");
        IBusinessModel model = models.GetRealTimeBusinessModel();
        BusinessObjectQuery query = model.CreateQueryObject(BusinessObjectQueryType.totalSummedMeasure);
        query.SetParameter(BusinessObjectQueryParameters.measureCode, "TONNES");
        query.StartDateTime = time.AddMinutes(-1);
        // A two-minute window around the event's time holds the one 100 tonne event, so the
        // expected total is 100.
        query.EndDateTime = time.AddMinutes(1);
        double total = 0;
        model.OnQueryResultReturned += (submitted, id, result) => { result.GetResult(ref total); answered.Set(); };
        // The query is submitted before business-model communications are enabled and started, so
        // it can only be answered once the manager connects.
        model.SubmitQueryAsync("tonnes", query);
        manager.EnableBusinessModelServerCommunications(model);
        manager.SetClientId(gsm.Object.GetClientId());
        manager.Start();
        Within30s(answered);
        Assert.Equal(100, total);
        // Shuts down the model manager so it does not outlive the test.
        models.CloseDownBusinessModel();
    }

    // The stand-in answers from the plan in its data folder; the client's model names the rows from the groups the stand-in publishes.
    [Fact]
    public void PlannedPersonnelAllocationIsAnsweredFromTheServersPlan()
    {
        var gsm = new Mock<IGeneralServicesManager>();
        var manager = Connect("LOADER5", gsm);
        // The group factory is loaded from the servers' folder, so groups are built from the same
        // data the servers publish.
        var groups = (IReferenceGroupFactory)Assembly.LoadFrom(Path.Combine(ServersFixture.Folder, "Lanbedex.Dralelix.ReferenceGroup.DataTokenGroup.dll")).CreateInstance("Lanbedex.Dralelix.ReferenceGroup.ReferenceGroupFactory");
        var reference = new Mock<IReferenceDataStore>();
        foreach (string name in new[] { "EQUIPMENT", "PERSON", "OPERATORROLE" })
        {
            var published = new DataSet();
            // Reads each group with its schema, e.g. DataTokenGroup_PERSON_1.xml for PERSON.
            published.ReadXml(Path.Combine(ServersFixture.Folder, "ReferenceData/DataTokenGroup_" + name + "_1.xml"), XmlReadMode.ReadSchema);
            Assert.True(groups.CreateReferenceGroup(new ReferenceGroupGenericObject(published, "DataTokenGroup"), out IReferenceGroup group));
            // Each loop pass has its own group variable, so each name is answered with its own
            // group at any version.
            reference.Setup(r => r.GetReferenceGroup("DataTokenGroup", name, It.IsAny<long>(), out group)).Returns(true);
        }
        Directory.CreateDirectory((LocalMachineInformation.DynamicAssemblyFolder = LocalMachineInformation.ApplicationFolder) + @"\DynamicAssemblies\EventProcessorAssemblies\");
        IReferenceDataStore store = reference.Object;
        var models = new BusinessModelManager();
        models.Initialise(ref store, true, null, gsm.Object, "TEST");
        IBusinessModel model = models.GetRealTimeBusinessModel();
        List<PlannedPersonAllocationTask> planned = null;
        ManualResetEvent answered = new(false);
        model.OnPlannedPersonAllocationRequestReturn += allocations => { planned = allocations; answered.Set(); };
        model.RequestPlannedPersonalAllocation(new DateTime(2026, 12, 15, 10, 0, 0));
        manager.EnableBusinessModelServerCommunications(model);
        manager.SetClientId(gsm.Object.GetClientId());
        manager.Start();
        Within30s(answered);
        // Each expected string joins the person, equipment and role descriptions with ", ", in the
        // order the server returns the rows.
        Assert.Equal(new[] { "Alice Brown, Truck TRK01, Operator", "Bob Smith, Truck TRK02, Operator", "Carol White, Loader 1, Trainee operator" },
            planned.Select(a => a.PersonTokenDescription + ", " + a.EquipmentTokenDescription + ", " + a.RoleTokenDescription));
        models.CloseDownBusinessModel();
    }

    [Fact]
    public void NotificationIsAcknowledgedAndDelivered()
    {
        var gsm = new Mock<IGeneralServicesManager>();
        ManualResetEvent acknowledged = new(false), delivered = new(false);
        var manager = Connect("TRUCK3", gsm);
        // Built with this client's own server-issued id; the test expects it both acknowledged and
        // delivered back.
        var notification = new NotificationPacket(NotificationType.displayMessage, gsm.Object.GetClientId(), DateTime.Now, "TRUCK3", "", 1, DateTime.Now.AddHours(1));
        // The notification is offered on the first poll only; later polls are empty.
        gsm.SetupSequence(g => g.GetNotifications(true, State.Unprocessed, It.IsAny<int>())).Returns(new NotificationPacketSet { notification }).Returns(new NotificationPacketSet());
        // The acknowledgement must list this notification's key among the first argument's keys.
        gsm.Setup(g => g.HandleCommsNotificationAckRecieved(It.Is<List<NotificationPacketKey>>(k => k.Contains(notification.Key)), It.IsAny<List<NotificationPacketKey>>())).Callback(() => acknowledged.Set());
        gsm.Setup(g => g.HandleCommsNotificationPacketReceieved(It.Is<NotificationPacket>(n => n.Key.Equals(notification.Key)))).Callback(() => delivered.Set());
        manager.Start();
        Within30s(acknowledged);
        Within30s(delivered);
    }

    [Fact]
    public void LogMessagesAreUploadedAndAcknowledged()
    {
        var gsm = new Mock<IGeneralServicesManager>();
        ManualResetEvent acknowledged = new(false);
        var manager = Connect("TRUCK4", gsm);
        var message = new LogMessagePacket("CCM", "user", DateTime.Now, new string[0], "Info", "CCM_0001", "x", gsm.Object.GetClientId(), new ShiftId(), 1);
        // The second poll returns null rather than an empty set, and the test still expects the
        // acknowledgement.
        gsm.SetupSequence(g => g.GetMessages(true, State.Unprocessed, It.IsAny<int>())).Returns(new LogMessagePacketSet { message }).Returns((LogMessagePacketSet)null);
        // Signals when the uploaded message's key is marked Processed.
        gsm.Setup(g => g.SetMessageProcessedState(It.Is<List<LogMessagePacketKey>>(k => k.Contains(message.MessageKey)), State.Processed)).Callback(() => acknowledged.Set());
        manager.Start();
        Within30s(acknowledged);
    }
}

// Its own servers stand-in, which the test stops and starts again.
[Collection("servers")]
public class ReconnectTests : IClassFixture<ServersFixture>
{
    /// <summary>
    /// The class fixture, kept so the test can stop and restart the servers.
    /// </summary>
    private readonly ServersFixture m_servers;

    public ReconnectTests(ServersFixture servers) => m_servers = servers;

    [Fact]
    public void EachServerConnectsAndReconnectsAfterBeingLost()
    {
        var gsm = new Mock<IGeneralServicesManager>();
        var manager = CommsManagerTests.Connect("TRUCK5", gsm);
        // With general services from Connect, enabling events, reference data and business model
        // gives four subsystems, hence the counts of 4 below.
        manager.EnableEventCommunications(Mock.Of<IEventStoreManager>(), Mock.Of<IClientSubscriptionManager>(), null, null, null, null, false);
        manager.EnableReferenceDataCommunications(Mock.Of<IReferenceDataStore>());
        manager.EnableBusinessModelServerCommunications(Mock.Of<IBusinessModel>());
        manager.SetClientId(gsm.Object.GetClientId());
        // Sets count each subsystem once, however often its event fires.
        HashSet<ConnectionSubsystem> up = new(), down = new();
        manager.OnConnectionEstablished += subsystem => { lock (up) up.Add(subsystem); };
        manager.OnConnectionLost += subsystem => { lock (down) down.Add(subsystem); };
        manager.Start();
        Assert.True(SpinWait.SpinUntil(() => up.Count == 4, 30000));

        // Cleared so the count after the restart measures only reconnections.
        lock (up) up.Clear();
        m_servers.Dispose();
        Assert.True(SpinWait.SpinUntil(() => down.Count == 4, 30000));
        m_servers.StartServers();
        // Reconnection gets 60 s, twice the time allowed for the first connection.
        Assert.True(SpinWait.SpinUntil(() => up.Count == 4, 60000));
    }
}
