using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.ClientDatabase;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.ClientSubscriptionManager.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventStore.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Xunit;
using static Lanbedex.Dralelix.Common.MessageProcessedStateConstants;

// The event store, general services and subscription manager, loaded from their plug-ins as ClientLayerObjectBuilder
// loads them, on the client database kept by the SQL Server stand-in.
public class StoresTests : IClassFixture<StoresTests.StandIn>
{
    static readonly string Output = AppDomain.CurrentDomain.BaseDirectory;
    /// <summary>
    /// Post-incremented on each StartGeneralServices call: the first start takes 100, the next 101,
    /// and so on. The profile name is built from it.
    /// </summary>
    static uint s_nextClientId = 100;

    // The SQL Server stand-in on a free port, registered as the service ClientDatabase waits for.
    public class StandIn : IDisposable
    {
        readonly Process m_sql;

        public StandIn()
        {
            string folder = Path.Combine(Path.GetTempPath(), "StoresTests" + Guid.NewGuid().ToString("N"));
            LocalMachineInformation.ApplicationFolder = folder;
            LocalMachineInformation.DynamicAssemblyFolder = Output;
            // The configuration files are copied into place before the machine configuration is
            // read below. File.Copy without overwrite throws if a file of the same name is already
            // there.
            foreach (string file in Directory.GetFiles(Path.Combine(Output, "Configuration")))
                File.Copy(file, Path.Combine(ConfigurationManager.GetMachineConfigurationFolderPath(), Path.GetFileName(file)));

            // GetFullPath resolves the four parent steps from the build output before the path is
            // passed to dotnet.
            m_sql = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.GetFullPath(Path.Combine(Output,
                "../../../../stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll")) + "\" 0 \"" + folder + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            ClientDatabaseConnectionConfiguration config = (ClientDatabaseConnectionConfiguration)
                ConfigurationManager.GetMachineConfiguration(new ClientDatabaseConnectionConfiguration(), "");
            config.Server = "127.0.0.1," + m_sql.StandardOutput.ReadLine().Split(',')[1].Split(' ')[0];
            ConfigurationManager.SetMachineConfiguration(config, "");
            Environment.SetEnvironmentVariable("SERVICE_PID_DIR", folder);
            File.WriteAllText(Path.Combine(folder, "MSSQL.pid"), m_sql.Id.ToString());
        }

        public void Dispose() { m_sql.Kill(); }
    }

    // As ClientLayerObjectBuilder loads a plug-in: the factory type by name, keyed by the full name of the interface it serves.
    static T Load<T>(string part) where T : class
    {
        // The DLL, named from part, is loaded from the ClientComponentAssemblies folder under the
        // build output.
        Assembly assembly = Assembly.LoadFrom(Path.Combine(Output, "DynamicAssemblies", "ClientComponentAssemblies", "Lanbedex.Dralelix." + part + ".dll"));
        IClientComponentFactory factory = (IClientComponentFactory)assembly.CreateInstance("Lanbedex.Dralelix.Factory.ClientComponentFactory");
        // The factory must name T's full interface name as the one it serves before it is asked
        // for a package under that name.
        Assert.Equal(typeof(T).FullName, factory.GetPackageInterfaceName);
        IPackageInterface package = null;
        Assert.True(factory.GetPackageInterface(typeof(T).FullName, ref package));
        return (T)package;
    }

    // The start's order: IsClientIdSet, the id from the server, SetClientId, Initialise.
    static IGeneralServicesManager StartGeneralServices()
    {
        IGeneralServicesManager gsm = Load<IGeneralServicesManager>("GeneralServices");
        uint id = s_nextClientId++;
        // The profile built from the new id is unknown to the database, so IsClientIdSet must
        // return false before the id is set.
        Assert.False(gsm.IsClientIdSet("profile" + id, "TEST"));
        gsm.SetClientId(new ClientId(id));
        gsm.Initialise("profile" + id, "TEST");
        return gsm;
    }

    static IEventStoreManager StartEventStore()
    {
        IEventStoreManager esm = Load<IEventStoreManager>("EventStore");
        // Each event store gets a general services manager of its own, and so a client id of its
        // own.
        esm.Initialise(StartGeneralServices());
        return esm;
    }

    static EventPacket Event(int sequence, string token)
    {
        // The timestamp lies sequence minutes ahead of now, so ordering by sequence is also
        // ordering by time. LOCATION is a text element and TONNES is a number.
        return new EventPacket(DateTime.Now.AddMinutes(sequence), new ClientId(1), sequence, token, "Equipment", 3,
            new EventType(EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION), "Test", null,
            new[] { new DataElement("LOCATION", "PIT1"), new DataElement("TONNES", 12.5) });
    }

    static List<EventPacketKey> Keys(EventPacketSet set)
    {
        // Copies each packet's EventKey into a key object for the acknowledgement calls.
        List<EventPacketKey> keys = new List<EventPacketKey>();
        foreach (EventPacket packet in set)
            keys.Add(new EventPacketKey { EventKey = packet.EventKey });
        return keys;
    }

    /// <summary>
    /// Adds TRUCK2 before TRUCK1 but expects them back in time order. TONNES carries no ValueText.
    /// A second fetch returns nothing because both events are now counted as Pending.
    /// </summary>
    [Fact]
    public void StoredEventIsHandedOutOnceAndAcknowledgementDeletesIt()
    {
        IEventStoreManager store = StartEventStore();
        store.AddEventPacket(Event(2, "TRUCK2"), BusinessLogicState.Pass);
        store.AddEventPacket(Event(1, "TRUCK1"), BusinessLogicState.Pass);

        EventPacketSet events = store.GetEvents(true, MessageProcessedState.Unprocessed, 10);
        Assert.Equal(new[] { "TRUCK1", "TRUCK2" }, new[] { ((EventPacket)events[0]).PrimaryToken, ((EventPacket)events[1]).PrimaryToken });
        string location = null;
        Assert.True(((EventPacket)events[0]).GetDataElementValue("LOCATION", ref location));
        Assert.Equal("PIT1", location);
        Assert.Null(Array.Find(((EventPacket)events[0]).DataElement, e => e.Name == "TONNES").ValueText);
        Assert.Empty(store.GetEvents(true, MessageProcessedState.Unprocessed, 10));
        Assert.Equal(2, store.GetNumberOfEvents(MessageProcessedState.Pending));
        // Under de-DE the date count must behave as it does elsewhere. The events lie 1 and 2
        // minutes ahead, so a cutoff 1.5 minutes ahead counts one of them.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Assert.Equal(1, store.GetNumberOfEvents(DateTime.Now.AddMinutes(1.5)));
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        // Marking both events Processed leaves no events counted.
        store.SetMessageProcessedState(Keys(events), MessageProcessedState.Processed);
        Assert.Equal(0, store.GetNumberOfEvents());
    }

    [Fact]
    public void AnEventWithAPositionIsStoredOnADeviceWhoseCultureWritesDecimalCommas()
    {
        IEventStoreManager store = StartEventStore();
        EventPacket located = new EventPacket(DateTime.Now, new ClientId(1), 1, "TRUCK1", "Equipment", 3,
            new EventType(EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION), "Test", new PositionReading { XPosition = 551350.5, YPosition = 7533720.25, PositionSystem = "MINEGRID" },
            new[] { new DataElement("LOCATION", "PIT1"), new DataElement("TONNES", 12.5) });
        // The packet is added while the culture writes decimal commas, and the fractional Y
        // position and the TONNES value 12.5 must read back exactly.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        store.AddEventPacket(located, BusinessLogicState.Pass);
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        EventPacket stored = (EventPacket)Assert.Single(store.GetEvents(true, MessageProcessedState.Unprocessed, 10));
        Assert.Equal(7533720.25, stored.PositionReading.YPosition);
        double tonnes = 0;
        Assert.True(stored.GetDataElementValue("TONNES", ref tonnes));
        Assert.Equal(12.5, tonnes);
    }

    [Fact]
    public void AKeyListTheServerRejectsIsReportedForTheProcessedStateAsForTheOthers()
    {
        IEventStoreManager store = StartEventStore();
        // An empty key list must raise an exception for Processed just as it does for
        // FailedToProcessAtServer.
        Assert.ThrowsAny<Exception>(() => store.SetMessageProcessedState(new List<EventPacketKey>(), MessageProcessedState.FailedToProcessAtServer));
        Assert.ThrowsAny<Exception>(() => store.SetMessageProcessedState(new List<EventPacketKey>(), MessageProcessedState.Processed));
    }

    [Fact]
    public void EventsTheServerFailedOrLeftPendingAreRequeued()
    {
        IEventStoreManager store = StartEventStore();
        for (int i = 1; i <= 3; i++)
            store.AddEventPacket(Event(i, "TRUCK1"), BusinessLogicState.Pass);
        EventPacketSet events = store.GetEvents(true, MessageProcessedState.Unprocessed, 10);

        // The first event is marked as failed at the server, the second as failed to be
        // acknowledged, and the third stays Pending. Between them, the two resets must bring all
        // three back to Unprocessed.
        store.SetMessageProcessedState(Keys(events).GetRange(0, 1), MessageProcessedState.FailedToProcessAtServer);
        store.SetMessageProcessedState(Keys(events).GetRange(1, 1), MessageProcessedState.FailedToBeAcknowledged);
        store.ResetFailedMessageProcessedStateToUnProcessed();
        store.ResetPendingMessagesToUnProcessed();

        Assert.Equal(3, store.GetEvents(true, MessageProcessedState.Unprocessed, 10).Count);
    }

    [Fact]
    public void CapOnAnEventTypeRemovesTheOldestEvents()
    {
        IEventStoreManager store = StartEventStore();
        // Caps this event type at 2 events.
        store.AddFilter(new EventType(EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION), 2);
        for (int i = 1; i <= 4; i++)
            store.AddEventPacket(Event(i, "TRUCK1"), BusinessLogicState.Pass);

        // Passing false reads the events without handing them out. Of the four added, sequences 3
        // and 4 remain, so 1 and 2 were removed.
        EventPacketSet kept = store.GetEvents(false, MessageProcessedState.Unprocessed, 10);
        Assert.Equal(2, kept.Count);
        Assert.Equal(3, ((EventPacket)kept[0]).EventSequence);
    }

    [Fact]
    public void LoggedMessageIsHandedOutForUploadAndMarkedSent()
    {
        IGeneralServicesManager gsm = StartGeneralServices();
        LogMessagePacket raised = null;
        // The handler's packet is used straight after LogMessage returns, so the event must be
        // raised before that call ends.
        gsm.OnMessageReceived += packet => raised = packet;
        gsm.LogMessage("GSS", ErrorConstants.ErrorSeverityLevel.Warning, "GSS_0002", "not found", new[] { "42", "x" });
        Assert.Equal("Entity not found with guid: 42", gsm.GetErrorString(raised));   // through its resource pack

        LogMessagePacketSet upload = gsm.GetMessages(true, MessageProcessedState.Unprocessed, 10);
        LogMessagePacket sent = (LogMessagePacket)Assert.Single(upload);
        Assert.Equal(new[] { "42", "x" }, sent.MessageParams);
        Assert.Empty(gsm.GetMessages(true, MessageProcessedState.Unprocessed, 10));

        // Once marked Processed, the message appears under the Processed state.
        gsm.SetMessageProcessedState(new List<LogMessagePacketKey> { sent.MessageKey }, MessageProcessedState.Processed);
        Assert.Single(gsm.GetMessages(false, MessageProcessedState.Processed, 10));
    }

    [Fact]
    public void AfterARestartTheClientIdIsFoundAndOlderMessagesStillGoFirst()
    {
        IGeneralServicesManager first = StartGeneralServices();
        for (int i = 0; i < 10; i++)
            first.LogMessage("GSS", ErrorConstants.ErrorSeverityLevel.Information, "GSS_0001", "before");
        // The one-second pause makes the later message's time strictly later than the first ten.
        Thread.Sleep(1000);

        string profile = "profile" + first.GetClientId().Identifier;
        IGeneralServicesManager again = Load<IGeneralServicesManager>("GeneralServices");
        // This instance is never given an id. IsClientIdSet must find the id stored for the same
        // profile and application.
        Assert.True(again.IsClientIdSet(profile, "TEST"));
        again.Initialise(profile, "TEST");
        again.LogMessage("GSS", ErrorConstants.ErrorSeverityLevel.Information, "GSS_0001", "after");
        // The eleven messages are fetched oldest first, so the "after" message must sit at index
        // 10.
        Assert.Equal("after", ((LogMessagePacket)again.GetMessages(false, MessageProcessedState.Unprocessed, 11)[10]).MessageDetails);
    }

    [Fact]
    public void MessagesOfAnUnsubscribedShiftAreDeletedWithTheirParametersOnceProcessed()
    {
        IGeneralServicesManager gsm = StartGeneralServices();
        gsm.LogMessage("GSS", ErrorConstants.ErrorSeverityLevel.Warning, "GSS_0002", "not found", new[] { "42" });
        LogMessagePacket sent = (LogMessagePacket)Assert.Single(gsm.GetMessages(true));
        // Unsubscribes a default-constructed ShiftId, and the processed message is then deleted.
        gsm.UnsubscribeShift(new ShiftId());
        gsm.SetMessageProcessedState(new List<LogMessagePacketKey> { sent.MessageKey }, MessageProcessedState.Processed);

        Assert.Empty(gsm.GetMessages(false));
        IDbConnection con = DatabaseConnection.GetConnection();
        con.Open();
        IDbCommand count = con.CreateCommand();
        // Counts the rows left in this client's message parameter table directly, to check that
        // the parameters went with the message.
        count.CommandText = "SELECT COUNT(*) FROM client_" + gsm.GetClientId().Identifier + "_ClientMessageLogParameters";
        Assert.Equal(0, count.ExecuteScalar());
    }

    [Fact]
    public void IncomingNotificationIsPassedOnOnlyForThisApplication()
    {
        IGeneralServicesManager gsm = StartGeneralServices();
        List<string> received = new List<string>();
        gsm.OnNotificationPacketReceived += packet => received.Add(packet.TargetAppplicationType);
        // The manager was initialised for the application "TEST", so of the two pings only the one
        // aimed at TEST is passed on.
        foreach (string application in new[] { "TEST", "OTHER" })
            gsm.HandleCommsNotificationPacketReceieved(gsm.NotificationPacketFactory.CreateNotificationPing(gsm.GetClientId(), DateTime.Now, "TRUCK1", application, DateTime.MaxValue));
        Assert.Equal("TEST", Assert.Single(received));
    }

    [Fact]
    public void SubmittedNotificationLeavesTheQueueOnceTheServerAcknowledgesIt()
    {
        IGeneralServicesManager gsm = StartGeneralServices();
        // The connection delegate always reports the client as connected.
        gsm.RegisterConnectionDelegate(() => true);
        List<NotificationPacketWrapper> acknowledged = null;
        gsm.OnNotificationPacketReceivedByServer += packets => acknowledged = packets;
        NotificationPacket packet = gsm.NotificationPacketFactory.CreateNotificationOkMessage(gsm.GetClientId(), DateTime.Now,
            "TRUCK1", "MDU", DateTime.Now.AddHours(1), "Report to the workshop");
        Assert.True(gsm.SubmitNotificationPacket(packet));
        Assert.Single(gsm.GetNotifications(true, MessageProcessedState.Unprocessed, 10));

        // As CommunicationsManager does on the server's reply: state first, then the acknowledgement with no failed list.
        List<NotificationPacketKey> keys = new List<NotificationPacketKey> { packet.Key };
        gsm.SetNotificationProccessState(keys, MessageProcessedState.Processed);
        // No failed list is passed, so the acknowledgement counts the packet as received by the
        // server.
        gsm.HandleCommsNotificationAckRecieved(keys, null);

        Assert.Equal(MessageProcessedState.Processed, Assert.Single(acknowledged).MessageProcessState);
        Assert.Empty(gsm.GetNotifications(false));
        // Once acknowledged and cleared, the same packet can be submitted again.
        Assert.True(gsm.SubmitNotificationPacket(packet));
    }

    [Fact]
    public void SubscriptionsAreHandedOutWithTheClientId()
    {
        IClientSubscriptionManager subscriptions = Load<IClientSubscriptionManager>("ClientSubscriptionManager");
        // The subscription manager is started with client 9, and the handed-out subscription must
        // carry that id.
        subscriptions.Initialise(new ClientId(9));
        subscriptions.Subscribe(new EventCategory(EventCategoryCode.ALL), "TRUCK1", "Equipment");

        ClientSubscribedItem item = (ClientSubscribedItem)Assert.Single(subscriptions.GetSubscriptions(true, MessageProcessedState.Unprocessed));
        Assert.Equal(9u, item.ClientRequestId.ClientId.Identifier);
        Assert.Equal("TRUCK1", item.PrimaryToken);
        // A subscription is handed out only once.
        Assert.Empty(subscriptions.GetSubscriptions(true, MessageProcessedState.Unprocessed));
    }
}
