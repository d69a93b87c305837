/*
 * Checks that transport packets survive the path remoting gives them: conversion to a comms
 * packet, binary serialisation, deserialisation and conversion back. RoundTrip runs that path with
 * CommsVersion.Version in both directions. The tests cover event sets in plain and compressed
 * form, reference groups, client id requests, business model enquiries, a set that cannot be
 * converted, and the equality and key rules of event sets, notifications and client information
 * keys.
 */
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Xunit;

public class CommsPacketConversionTests
{
    // Transport packet -> comms packet -> bytes (as remoting sends it) -> transport packet.
    static T RoundTrip<T>(object transportPacket)
    {
        object comms = CommsPacketsUtils.CreateCommsPacketFromTransportPacket(transportPacket, CommsVersion.Version);
        var ms = new MemoryStream();
        new BinaryFormatter().Serialize(ms, comms);
        ms.Position = 0;
        // A fresh BinaryFormatter reads the stream back from position 0. The cast throws if the
        // conversion returns a different packet type than the caller asked for.
        return (T)CommsPacketsUtils.CreateTransportPacketFromCommsPacket(new BinaryFormatter().Deserialize(ms), CommsVersion.Version);
    }

    [Fact]
    public void EventSetSubmittedToEventServerArrivesIntact()
    {
        var evt = new EventPacket(new DateTime(2020, 5, 1, 6, 0, 0), new ClientId(12), 5, "TRUCK01", "EQUIPMENT", 3,
            new EventType(EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION), "TEST",
            new PositionReading(100, 200, 10, 0, "NotApplicable", 0, default(GpsFix), 0, 0, 0, false),
            new[] { new DataElement("LOCATION", "PIT1") });
        // The set is passed as the packet's only parameter, which is why Parameters[0] is read
        // back below.
        var sent = new EventServerTransportPacket(EventServerTransportPacket.MessageType.SubmitEventSet, new EventPacketSet(new[] { evt }));

        var got = RoundTrip<EventServerTransportPacket>(sent);

        Assert.Equal(EventServerTransportPacket.MessageType.SubmitEventSet, got.Message);
        var gotEvt = (EventPacket)((EventPacketSet)got.Parameters[0])[0];
        Assert.Equal(evt.Key, gotEvt.Key);
        string location = null;
        Assert.True(gotEvt.GetDataElementValue("LOCATION", ref location));
        Assert.Equal("PIT1", location);
        // The packet was built with only a type code, so this checks that the ALLOCATION category
        // is rebuilt on arrival.
        Assert.Equal(EventCategoryCode.ALLOCATION, gotEvt.EventType.EventCategory.CategoryCode);
        Assert.Equal(200, gotEvt.PositionReading.YPosition);
    }

    [Fact]
    public void CompressedEventSetSentToClientArrivesAsItsEvents()
    {
        var evt = new EventPacket(new DateTime(2020, 5, 1, 6, 0, 0), new ClientId(12), 5, "TRUCK01", "EQUIPMENT", 3,
            new EventType(EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION), "TEST",
            new PositionReading(100, 200, 10, 0, "NotApplicable", 0, default(GpsFix), 0, 0, 0, false),
            new[] { new DataElement("LOCATION", "PIT1") });
        // The set is wrapped in a compressed comms packet before sending.
        var sent = new EventServerTransportPacket(EventServerTransportPacket.MessageType.EventToClient,
            new EventPacketSetCompressedCommsPacket(new EventPacketSet(new[] { evt }), CommsVersion.Version));

        var got = RoundTrip<EventServerTransportPacket>(sent);

        // After the round trip the parameter is read as a plain EventPacketSet holding the
        // original event, not as the compressed wrapper.
        var gotEvt = (EventPacket)((EventPacketSet)got.Parameters[0])[0];
        Assert.Equal(evt.Key, gotEvt.Key);
        Assert.Equal("TRUCK01", gotEvt.PrimaryToken);
    }

    [Fact]
    public void AnEventSetThatCannotBeConvertedIsNotSentWithEmptyParameters()
    {
        var noPosition = new EventPacket(new DateTime(2020, 5, 1, 6, 0, 0), new ClientId(12), 5, "TRUCK01", "EQUIPMENT", 3,
            new EventType(EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION), "TEST", null, new DataElement[0]);
        var sent = new EventServerTransportPacket(EventServerTransportPacket.MessageType.SubmitEventSet, new EventPacketSet(new[] { noPosition }));

        // Conversion has to throw rather than return a packet that would go out with no event set.
        Assert.ThrowsAny<Exception>(() => CommsPacketsUtils.CreateCommsPacketFromTransportPacket(sent, CommsVersion.Version));
    }

    [Fact]
    public void AnEmptyEventSetEqualsAnotherEmptySetButNotOneHoldingAnEvent()
    {
        var evt = new EventPacket(new DateTime(2020, 5, 1, 6, 0, 0), new ClientId(12), 5, "TRUCK01", "EQUIPMENT", 3,
            new EventType(EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION), "TEST", new PositionReading(), new DataElement[0]);

        // Two empty sets count as equal, but an empty set does not equal a set holding one event.
        Assert.True(new EventPacketSet().Equals(new EventPacketSet()));
        Assert.False(new EventPacketSet().Equals(new EventPacketSet(new[] { evt })));
    }

    [Fact]
    public void ReferenceGroupSentToClientKeepsItsTable()
    {
        var ds = new DataSet("Locations");
        var table = ds.Tables.Add("Location");
        table.Columns.Add("Token", typeof(string));
        table.Columns.Add("Elevation", typeof(double));
        table.Rows.Add("PIT1", 512.5);
        var sent = new ReferenceDataServerTransportPacket(ReferenceDataServerTransportPacket.MessageType.SendReferenceGroup,
            new ReferenceGroupGenericObject(ds, "LocationGroup"));

        var got = RoundTrip<ReferenceDataServerTransportPacket>(sent);

        var group = (ReferenceGroupGenericObject)got.Parameters[0];
        Assert.Equal("LocationGroup", group.GroupType);
        // The table name, column names and row values all survive the trip, not just the group
        // type.
        DataRow row = group.ReferenceDataSet.Tables["Location"].Rows[0];
        Assert.Equal("PIT1", row["Token"]);
        Assert.Equal(512.5, row["Elevation"]);
    }

    [Fact]
    public void ClientIdRequestAndModelEnquiryArriveIntact()
    {
        var gs = RoundTrip<GeneralServicesTransportPacket>(new GeneralServicesTransportPacket(GeneralServicesTransportPacket.GeneralMessageType.RequestClientId,
            new ClientIdParameters("PC1", "WINFORMS", "joe", "en-US", new DateTime(2020, 5, 1, 6, 0, 0)) { ClientId = new ClientId(7) }));
        Assert.Equal(GeneralServicesTransportPacket.GeneralMessageType.RequestClientId, gs.MessageType);
        // The request time is checked to the second, so the date and time survive the trip
        // unchanged.
        Assert.Equal(new DateTime(2020, 5, 1, 6, 0, 0), ((ClientIdParameters)gs.Parameters[0]).RequestTime);

        var bm = RoundTrip<BusinessModelServerTransportPacket>(new BusinessModelServerTransportPacket(
            BusinessModelServerTransportPacket.MessageType.Enquiry, new BusinessModelAsyncQueryPacket(new ClientId(7), new byte[] { 1, 2, 3 })));
        Assert.Equal(BusinessModelServerTransportPacket.MessageType.Enquiry, bm.Message);
        // The enquiry's byte payload must come back with the same bytes in the same order.
        Assert.Equal(new byte[] { 1, 2, 3 }, ((BusinessModelAsyncQueryPacket)bm.Parameters[0]).Bytes);
    }

    [Fact]
    public void NotificationsWithSevenDigitSequenceIdsGetDistinctKeys()
    {
        var raised = new DateTime(2024, 5, 1, 6, 0, 0);
        // The two notifications differ only in their sequence ids, 1234567 and 1234568, so their
        // keys must differ for that reason alone.
        var first = new NotificationPacket(NotificationType.displayMessage, new ClientId(4321), raised, "TRK01", "MDU", 1234567, raised.AddHours(1));
        var second = new NotificationPacket(NotificationType.displayMessage, new ClientId(4321), raised, "TRK01", "MDU", 1234568, raised.AddHours(1));
        Assert.NotEqual(first.Key.Key, second.Key.Key);
    }

    [Fact]
    public void ClientInformationKeysWithSevenDigitSequenceIdsAreDistinct()
    {
        var time = new DateTime(2024, 5, 1, 6, 0, 0);
        // As with notifications, two client information keys with the same time and client and
        // sequence ids 1234567 and 1234568 must differ.
        Assert.NotEqual(new ConnectedClientInformationPacketKey(time, 1234567, new ClientId(4321)).EventKey,
            new ConnectedClientInformationPacketKey(time, 1234568, new ClientId(4321)).EventKey);
    }
}
