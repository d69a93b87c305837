/*
 * Tests of the lower communication layers, each with its own server on a free loopback port. They
 * cover the LorbeRio RPC server and clients, a remoting TCP channel with compression sinks, and a
 * Genuine Channels gtcp channel carrying the poll exchange. The comms packet serializer is also
 * checked on a memory stream. Small MarshalByRefObject classes act as remote objects. Two helpers
 * turn an event packet with a LOCATION element into a comms packet and back, so tests can check
 * payloads survive transport by comparing the location string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using Belikov.GenuineChannels.GenuineTcp;
using Lanbedex.Dralelix.Common.Communications;
using Lanbedex.Dralelix.Common.Communications.MessageQueue;
using Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using LorbeRio;
using Xunit;

/// <summary>
/// Remote target for the call tests; Add(2, 3) must come back as 5.
/// </summary>
public class Calculator : MarshalByRefObject
{
    public int Add(int a, int b) { return a + b; }
}

/// <summary>
/// Declares nothing itself, so Add reaches it only through inheritance.
/// </summary>
public class TonnageCalculator : Calculator { }

// Answers after the given delay, as a slow server method does.
public class SlowEcho : MarshalByRefObject
{
    /// <summary>
    /// The sleep lets a test make the server take longer than the client's timeout.
    /// </summary>
    public int Echo(int value, int delayMs) { Thread.Sleep(delayMs); return value; }
}

// Server side of the poll contract: echoes each message back and confirms its id.
public class EchoPollServer : MarshalByRefObject, IPollServerCommunicationsRemoteObject
{
    /// <summary>
    /// Accepts whatever version is offered and returns the packet unchanged.
    /// </summary>
    public object RequestClientId(string ip, int version, out int versionToUse, object packet) { versionToUse = version; return packet; }

    /// <summary>
    /// Sends back the same messages, confirms every id it received and reports none left, so one
    /// exchange confirms the whole batch.
    /// </summary>
    public ExchangeEntry ExchangeMessages(uint clientId, int version, ExchangeEntry packet, int max, out int left)
    {
        left = 0;
        return new ExchangeEntry { messages = packet.messages, confirmedKeys = Array.ConvertAll(packet.messages, m => m.Id) };
    }
}

public class CommsTests
{
    static int FreePort()
    {
        // Port 0 lets the OS pick; the listener is stopped so the caller can bind the number
        // returned.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    // The server serves the object's methods on a free port; the client returned is connected to it.
    static RPCClient Serve(RPCServer server, object served)
    {
        int port = FreePort();
        // Created only for its binding of the served object to the server; the instance is not
        // kept.
        new ServerRPCexecuter(server, served);
        server.Listen("127.0.0.1", port);
        var client = new RPCClient(null);
        client.StatsHandler += delegate { };
        client.Connect("127.0.0.1", port);
        // Waits up to 5 s for the connection before any call is made.
        Assert.True(SpinWait.SpinUntil(() => client.IsConnected, 5000));
        return client;
    }

    static object EventPacketWithLocation(string location)
    {
        var evt = new EventPacket(new DateTime(2020, 5, 1, 6, 0, 0), new ClientId(12), 5, "TRUCK01", "EQUIPMENT", 3,
            new EventType(EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION), "TEST",
            new PositionReading(100, 200, 10, 0, "NotApplicable", 0, default(GpsFix), 0, 0, 0, false),
            new[] { new DataElement("LOCATION", location) });
        // Wraps the event as an EventToClient transport packet, then converts it to the comms
        // packet form of the current comms version.
        var tp = new EventServerTransportPacket(EventServerTransportPacket.MessageType.EventToClient, evt);
        return CommsPacketsUtils.CreateCommsPacketFromTransportPacket(tp, CommsVersion.Version);
    }

    static string LocationOf(object commsPacket)
    {
        // Reverses EventPacketWithLocation; the event is the transport packet's first parameter.
        var tp = (EventServerTransportPacket)CommsPacketsUtils.CreateTransportPacketFromCommsPacket(commsPacket, CommsVersion.Version);
        string location = null;
        ((EventPacket)tp.Parameters[0]).GetDataElementValue("LOCATION", ref location);
        return location;
    }

    [Fact]
    public void RemoteCallOverLorbeRioSocket()
    {
        using (var server = new RPCServer(null))
        {
            var client = Serve(server, new Calculator());

            // The transparent proxy turns each Calculator call into a request through the
            // RemoteClient.
            var calculator = (Calculator)new Proxy_(typeof(Calculator), new RemoteClient(client)).GetTransparentProxy();

            Assert.Equal(5, calculator.Add(2, 3));
            client.Dispose();
        }
    }

    [Fact]
    public void RemoteCallOfAMethodTheServerObjectInheritsIsAnswered()
    {
        using (var server = new RPCServer(null))
        {
            var client = Serve(server, new TonnageCalculator());

            var calculator = (TonnageCalculator)new Proxy_(typeof(TonnageCalculator), new RemoteClient(client)).GetTransparentProxy();

            Assert.Equal(5, calculator.Add(2, 3));
            client.Dispose();
        }
    }

    [Fact]
    public void AReplyArrivingAfterItsCallTimedOutIsNotTakenAsTheNextCallsReply()
    {
        using (var server = new RPCServer(null))
        {
            var client = Serve(server, new SlowEcho());
            // The proxy's timeout starts at 100 ms, so the first call below, which sleeps 1000 ms
            // on the server, fails.
            var proxy = new Proxy_(typeof(SlowEcho), new RemoteClient(client), 100);
            var echo = (SlowEcho)proxy.GetTransparentProxy();

            Assert.ThrowsAny<Exception>(() => echo.Echo(1, 1000));
            // With the longer timeout, the reply to Echo(2, 0) must be 2, not the late reply of 1
            // from the timed-out call.
            proxy.RPCTimeOut = 5000;
            Assert.Equal(2, echo.Echo(2, 0));
            client.Dispose();
        }
    }

    [Fact]
    public void RemoteCallThroughTheCompressionSinks()
    {
        int port = FreePort();
        // The server sink chain runs compression first, then the binary formatter.
        var compression = new CompressionServerSinkProvider(null, null) { Next = new BinaryServerFormatterSinkProvider() };
        var server = new TcpServerChannel(new Hashtable { { "name", "CompressedServer" }, { "port", port }, { "bindTo", "127.0.0.1" } }, compression);
        ChannelServices.RegisterChannel(server, false);
        try
        {
            RemotingServices.Marshal(new Calculator(), "Calculator");
            // Sets up the client side of remoting; the finally block unregisters
            // "ClientCompressProvider" so the channel does not remain registered after the test.
            RemoteObjectCreator.SetupClientRemoting();
            var calculator = (Calculator)Activator.GetObject(typeof(Calculator), "tcp://127.0.0.1:" + port + "/Calculator");

            Assert.Equal(5, calculator.Add(2, 3));
        }
        finally
        {
            RemoteObjectCreator.UnregisterChannel("ClientCompressProvider");
            ChannelServices.UnregisterChannel(server);
        }
    }

    [Fact]
    public void CommsPacketsSentBackToBackArriveWhole()
    {
        int port = FreePort();
        var statuses = new List<status>();
        var received = new List<object>();
        var handshakeDone = new ManualResetEvent(false);
        using (var server = new RPCServer(null))
        {
            server.RegisterSerializer(typeof(DralelixCommsPacketsFS));
            server.RegisterSerializer(typeof(BinSerial));
            // serializerset marks the end of the serializer handshake; packets are sent only after
            // it.
            server.StatsHandler += delegate { if (server._CurrStatMess.Status == status.serializerset) handshakeDone.Set(); };
            server.Listen("127.0.0.1", port);
            var client = new AsyncSockClient(null);   // registered as CommunicationsManager DotNetRemotingTransportLayer does
            client.RegisterSerializer(typeof(DralelixCommsPacketsFS));
            client.RegisterSerializer(typeof(BinSerial));
            // The client lists one more serializer than the server.
            client.RegisterSerializer(typeof(CSerial));
            client.StatsHandler += delegate { lock (statuses) statuses.Add(client._CurrStatMess.Status); };
            client.DataReceivedHandler += delegate { lock (received) received.Add(client.GetReceivedObject()); };
            client.Connect("127.0.0.1", port);
            Assert.True(handshakeDone.WaitOne(5000));

            // A 3000-character location followed straight away by a short one checks that the
            // stream is split back into two whole packets.
            server.Send(1, EventPacketWithLocation(new string('P', 3000)));
            server.Send(1, EventPacketWithLocation("PIT2"));

            Assert.True(SpinWait.SpinUntil(() => { lock (received) return received.Count == 2; }, 5000));
            Assert.Equal(new string('P', 3000), LocationOf(received[0]));
            // Order is checked as well as content: the large packet must arrive first.
            Assert.Equal("PIT2", LocationOf(received[1]));
            Assert.Contains(status.connect, statuses);
            client.Dispose();
        }
    }

    [Fact]
    public void PacketWhoseHeaderArrivesInTwoPiecesIsReceived()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var received = new List<object>();
        var client = new AsyncSockClient(null);
        client.RegisterSerializer(typeof(BinSerial));
        client.StatsHandler += delegate { };
        client.DataReceivedHandler += delegate { lock (received) received.Add(client.GetReceivedObject()); };
        client.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
        using (Socket server = listener.AcceptSocket())
        {
            server.NoDelay = true;
            // Builds the exact bytes the client's own serializers would produce for the string.
            byte[] frame = client.SerializeObjectFull(new SerializerHolder(client._RegisteredSerTypes), null, "PIT2");
            // NoDelay plus a 200 ms pause makes the first 5 bytes arrive on their own, so the
            // header is read in two pieces.
            server.Send(frame, 0, 5, SocketFlags.None);
            Thread.Sleep(200);
            server.Send(frame, 5, frame.Length - 5, SocketFlags.None);

            Assert.True(SpinWait.SpinUntil(() => { lock (received) return received.Count == 1; }, 5000));
            Assert.Equal("PIT2", received[0]);
        }
        client.Dispose();
        listener.Stop();
    }

    [Fact]
    public void PollExchangeThroughGtcpChannel()
    {
        int port = FreePort();
        var serverChannel = new GenuineTcpChannel(new Hashtable { { "name", "TestServer" }, { "port", port }, { "bindTo", "127.0.0.1" } }, null, null);
        ChannelServices.RegisterChannel(serverChannel, false);
        try
        {
            Assert.True(GenuineChannelsUtils.RegisterRemoteObject(typeof(EchoPollServer), RemotingConstants.EventServerRemoteUri, port));
            Assert.NotNull(GenuineChannelsUtils.RegisterChannel("ClientLayer", 0));
            var server = (IPollServerCommunicationsRemoteObject)Activator.GetObject(typeof(IPollServerCommunicationsRemoteObject),
                "gtcp://127.0.0.1:" + port + "/" + RemotingConstants.EventServerRemoteUri);
            var queue = new ClientMessageQueue("EventServer");
            // One message is queued for the event server.
            queue.Add(false, 0, 1, TimeSpan.Zero, EventPacketWithLocation("PIT1"));
            int left;

            // Takes at most 10 queued messages and confirms none, as a first exchange would.
            var sent = new ExchangeEntry { messages = queue.GetMessagesToSend(0, 10, out left), confirmedKeys = new long[0] };
            ExchangeEntry reply = server.ExchangeMessages(0, CommsVersion.Version, sent, 10, out left);

            // The ids the echo server confirms must match exactly the one queued message.
            Assert.Single(queue.GetConfirmedMessagesByIds(0, reply.confirmedKeys));
            Assert.Equal("PIT1", LocationOf(reply.messages[0].Packet));
        }
        finally
        {
            GenuineChannelsUtils.UnregisterChannel("ClientLayer");
            ChannelServices.UnregisterChannel(serverChannel);
        }
    }

    [Fact]
    public void UnlistedObjectTravelsThroughCompactFormatter()
    {
        var zones = new ZoneStatus(new DateTime(2020, 5, 1, 6, 0, 0));
        zones.CurrentlyContainedZones = new List<string> { "PIT1", "DUMP3" };
        // Round-trips a ZoneStatus through a DralelixCommsPacketsFS built on a CSerial; equality
        // is checked with IsZoneStatusEqual and the event time.
        var serializer = new DralelixCommsPacketsFS(new CSerial());
        var stream = new MemoryStream();

        serializer.Serialize(stream, zones);
        stream.Position = 0;
        var back = (ZoneStatus)serializer.DeSerialize(stream);

        Assert.True(zones.IsZoneStatusEqual(back));
        Assert.Equal(zones.EventDateTime, back.EventDateTime);
    }

    [Fact]
    public void FloatsTravelThroughCommsSerializer()
    {
        var serializer = new DralelixCommsPacketsFS();
        var stream = new MemoryStream();

        // A lone float and a float array inside an ArrayList must come back as floats: a boxed
        // double 1.5 would not equal 1.5f.
        serializer.Serialize(stream, new ArrayList { 1.5f, new[] { 2.5f, -4f } });
        stream.Position = 0;
        var back = (ArrayList)serializer.DeSerialize(stream);

        Assert.Equal(1.5f, back[0]);
        Assert.Equal(new[] { 2.5f, -4f }, back[1]);
    }
}
