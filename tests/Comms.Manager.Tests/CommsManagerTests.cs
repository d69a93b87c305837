using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.ClientSubscriptionManager.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.CommunicationsManager.Interfaces;
using Lanbedex.Dralelix.EventStore.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Moq;
using Xunit;
using State = Lanbedex.Dralelix.Common.MessageProcessedStateConstants.MessageProcessedState;

// One server process for all tests; the tests share it and run one after another.
public class ServersFixture : IDisposable
{
    private readonly Process m_servers;

    public ServersFixture()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        DirectoryInfo root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
        while (!Directory.Exists(Path.Combine(root.FullName, "stubs"))) root = root.Parent;
        string exe = Path.Combine(root.FullName, "stubs/DralelixServers/bin/Debug/DralelixServers.exe");
        m_servers = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port)
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
        while (!m_servers.StandardOutput.ReadLine().Contains("listening")) { }
        new Thread(() => { while (m_servers.StandardOutput.ReadLine() != null) { } }) { IsBackground = true }.Start();

        LocalMachineInformation.ApplicationFolder = Path.Combine(Path.GetTempPath(), "CommsManagerTests" + Guid.NewGuid().ToString("N"));
        foreach (string tag in new[] { "EventServerConnectionManager", "GeneralServicesConnectionManager", "ReferenceDataServerConnectionManager", "BusinessModelConnectionManager" })
        {
            ConfigurationManager.SetMachineConfiguration(new ClientConnectionConfigurationRemoting { ServerAddress = "127.0.0.1", PortNumber = port, PollInterval = 1 }, tag);
        }
    }

    public void Dispose()
    {
        m_servers.StandardInput.Close();
        if (!m_servers.WaitForExit(5000)) m_servers.Kill();
    }
}

public class CommsManagerTests : IClassFixture<ServersFixture>
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

    /// <summary>The comms manager loaded as the client layer loads it, with its client id from the server.</summary>
    private static ICommunicationsManager Connect(string equipment, Mock<IGeneralServicesManager> gsm)
    {
        Assembly plugIn = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lanbedex.Dralelix.CommunicationsManager.dll"));
        IClientComponentFactory factory = (IClientComponentFactory)plugIn.CreateInstance("Lanbedex.Dralelix.Factory.ClientComponentFactory");
        IPackageInterface package = null;
        Assert.True(factory.GetPackageInterface("Lanbedex.Dralelix.ConnectionManager.Interfaces.IConnectionManager", ref package));

        gsm.Setup(g => g.EquipmentCode).Returns(equipment);
        gsm.Setup(g => g.ApplicationType).Returns("TEST");
        gsm.Setup(g => g.GetNotifications(true, State.Unprocessed, It.IsAny<int>())).Returns(new NotificationPacketSet());
        ICommunicationsManager manager = (ICommunicationsManager)package;
        manager.Initialise("TEST", gsm.Object);
        manager.EnableGeneralServicesCommunications();
        ClientId clientId = manager.GetClientIdFromGeneralServicesServer();
        Assert.NotNull(clientId);
        gsm.Setup(g => g.GetClientId()).Returns(clientId);
        return manager;
    }

    private static ICommunicationsManager ConnectEvents(string equipment, Mock<IEventStoreManager> store, Mock<IClientSubscriptionManager> subscriptions)
    {
        Mock<IGeneralServicesManager> gsm = new Mock<IGeneralServicesManager>();
        ICommunicationsManager manager = Connect(equipment, gsm);
        store.Setup(s => s.GetEvents(true, State.Unprocessed, It.IsAny<int>())).Returns(new EventPacketSet());
        subscriptions.Setup(s => s.GetSubscriptions(true, State.Unprocessed)).Returns(new ClientSubscribedItemSet());
        manager.EnableEventCommunications(store.Object, subscriptions.Object, null, null, null, null, false);
        manager.SetClientId(gsm.Object.GetClientId());
        return manager;
    }

    private static EventPacket NewEvent(ClientId clientId)
    {
        return new EventPacket(DateTime.Now, clientId, 1, "TRUCK1", "DataTokenGroup.EQUIPMENT", 1, new EventType(EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION), "TEST", new PositionReading(), new DataElement[0]);
    }

    [Fact]
    public void LocalEventsAreUploadedAndAcknowledged()
    {
        Mock<IEventStoreManager> store = new Mock<IEventStoreManager>();
        ManualResetEvent acknowledged = new ManualResetEvent(false), connected = new ManualResetEvent(false);
        ICommunicationsManager manager = ConnectEvents("LOADER1", store, new Mock<IClientSubscriptionManager>());
        EventPacket eventPacket = NewEvent(new ClientId(7));
        store.SetupSequence(s => s.GetEvents(true, State.Unprocessed, It.IsAny<int>())).Returns(new EventPacketSet { eventPacket }).Returns(new EventPacketSet());
        store.Setup(s => s.SetMessageProcessedState(It.Is<List<EventPacketKey>>(k => k.Contains(eventPacket.Key)), State.Processed)).Callback(() => acknowledged.Set());
        manager.OnConnectionEstablished += subsystem => { if (subsystem == ConnectionSubsystem.Events) connected.Set(); };

        manager.Start();

        Assert.True(connected.WaitOne(Wait));
        Assert.True(acknowledged.WaitOne(Wait));
        manager.Stop();
    }

    [Fact]
    public void AnotherClientsEventArrivesLive()
    {
        Mock<IClientSubscriptionManager> subscriptions = new Mock<IClientSubscriptionManager>();
        ManualResetEvent subscribed = new ManualResetEvent(false), received = new ManualResetEvent(false);
        ICommunicationsManager receiver = ConnectEvents("TRUCK1", new Mock<IEventStoreManager>(), subscriptions);
        ClientSubscribedItem all = new ClientSubscribedItem(new ClientId(1), new EventCategory(EventCategoryCode.ALL), new EventType(EventTypeCode.ALL_EVENTS), "ALL", "ALL", "all");
        subscriptions.Setup(s => s.GetNumberSubscriptions()).Returns(1);
        subscriptions.SetupSequence(s => s.GetSubscriptions(true, State.Unprocessed)).Returns(new ClientSubscribedItemSet { all }).Returns(new ClientSubscribedItemSet());
        subscriptions.Setup(s => s.SetSubscriptionProcessedState(It.IsAny<ClientRequestId>(), State.Processed)).Callback(() => subscribed.Set());
        EventPacket sent = NewEvent(new ClientId(8));
        receiver.OnIncomingEventPacket += e => { if (e.Key.Equals(sent.Key)) received.Set(); };
        receiver.Start();
        Assert.True(subscribed.WaitOne(Wait));

        Mock<IEventStoreManager> store = new Mock<IEventStoreManager>();
        ICommunicationsManager sender = ConnectEvents("LOADER2", store, new Mock<IClientSubscriptionManager>());
        store.SetupSequence(s => s.GetEvents(true, State.Unprocessed, It.IsAny<int>())).Returns(new EventPacketSet { sent }).Returns(new EventPacketSet());
        sender.Start();

        Assert.True(received.WaitOne(Wait));
        sender.Stop();
        receiver.Stop();
    }

    [Fact]
    public void ReferenceDataStoreIsBroughtUpToDate()
    {
        Mock<IGeneralServicesManager> gsm = new Mock<IGeneralServicesManager>();
        ICommunicationsManager manager = Connect("TRUCK2", gsm);
        Mock<IReferenceDataStore> store = new Mock<IReferenceDataStore>();
        long noVersion = 0;
        store.Setup(s => s.GetMajorVersion(out noVersion)).Returns(ReferenceGroupRequestResult.RefGroupRequest.Success);
        store.Setup(s => s.RecordVersion(It.IsAny<ReferenceVersionMapping>())).Returns(true);
        List<RequestReferenceGroup> required = new List<RequestReferenceGroup> { new RequestReferenceGroup("StatusClassDefinition", "StatusClassDefinition", 1, gsm.Object.GetClientId()) };
        store.Setup(s => s.GetRequiredReferenceGroups(It.Is<ReferenceVersionMapping>(m => m.MajorVersion == 1), out required)).Returns(true);
        SortedList<string, RequestReferenceGroup> invalid = new SortedList<string, RequestReferenceGroup>();
        store.Setup(s => s.ValidateStoredReferenceGroups(It.IsAny<ReferenceVersionMapping>(), out invalid)).Returns(true);
        ReferenceGroupGenericObject group = null;
        store.Setup(s => s.SubmitReferenceGroup(It.IsAny<ReferenceGroupGenericObject>())).Callback<ReferenceGroupGenericObject>(g => group = g);
        manager.EnableReferenceDataCommunications(store.Object);
        manager.SetClientId(gsm.Object.GetClientId());

        Assert.Equal(ReferenceGroupRequestResult.RefGroupRequest.Success, manager.UpdateReferenceDataStore(store.Object));
        Assert.Equal("StatusClassDefinition", group.GroupType);
        Assert.Equal(2, group.ReferenceDataSet.Tables["RD_STATUSCLASSDEFINITION_StatusClassDefinition"].Rows.Count);
        store.Verify(s => s.RecordVersion(It.Is<ReferenceVersionMapping>(m => m.MajorVersion == 1)));
    }

    [Fact]
    public void NotificationIsAcknowledgedAndDelivered()
    {
        Mock<IGeneralServicesManager> gsm = new Mock<IGeneralServicesManager>();
        ManualResetEvent acknowledged = new ManualResetEvent(false), delivered = new ManualResetEvent(false);
        ICommunicationsManager manager = Connect("TRUCK3", gsm);
        NotificationPacket notification = new NotificationPacket(NotificationType.displayMessage, gsm.Object.GetClientId(), DateTime.Now, "TRUCK3", "", 1, DateTime.Now.AddHours(1));
        gsm.SetupSequence(g => g.GetNotifications(true, State.Unprocessed, It.IsAny<int>())).Returns(new NotificationPacketSet { notification }).Returns(new NotificationPacketSet());
        gsm.Setup(g => g.HandleCommsNotificationAckRecieved(It.Is<List<NotificationPacketKey>>(k => k.Contains(notification.Key)), It.IsAny<List<NotificationPacketKey>>())).Callback(() => acknowledged.Set());
        gsm.Setup(g => g.HandleCommsNotificationPacketReceieved(It.Is<NotificationPacket>(n => n.Key.Equals(notification.Key)))).Callback(() => delivered.Set());

        manager.Start();

        Assert.True(acknowledged.WaitOne(Wait));
        Assert.True(delivered.WaitOne(Wait));
        manager.Stop();
    }

    [Fact]
    public void LogMessagesAreUploadedAndAcknowledged()
    {
        Mock<IGeneralServicesManager> gsm = new Mock<IGeneralServicesManager>();
        ManualResetEvent acknowledged = new ManualResetEvent(false);
        ICommunicationsManager manager = Connect("TRUCK4", gsm);
        LogMessagePacket message = new LogMessagePacket("CCM", "user", DateTime.Now, new string[0], "Information", "CCM_0001", "details", gsm.Object.GetClientId(), new ShiftId("1"), 1);
        gsm.SetupSequence(g => g.GetMessages(true, State.Unprocessed, It.IsAny<int>())).Returns(new LogMessagePacketSet { message }).Returns((LogMessagePacketSet)null);
        gsm.Setup(g => g.SetMessageProcessedState(It.Is<List<LogMessagePacketKey>>(k => k.Contains(message.MessageKey)), State.Processed)).Callback(() => acknowledged.Set());

        manager.Start();

        Assert.True(acknowledged.WaitOne(Wait));
        manager.Stop();
    }
}
