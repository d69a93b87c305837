using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using Lanbedex.Dralelix.ClientDatabase;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventStore.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Xunit;
using static Lanbedex.Dralelix.Common.MessageProcessedStateConstants;

public partial class ScratchTests : IClassFixture<StoresTests.StandIn>
{
    static int Count(string sql)
    {
        IDbConnection c = DatabaseConnection.GetConnection(); c.Open();
        IDbCommand cmd = c.CreateCommand(); cmd.CommandText = sql; int n = Convert.ToInt32(cmd.ExecuteScalar()); c.Close(); return n;
    }
    static EventPacket Ev(int s, string t) { return new EventPacket(DateTime.Now.AddMinutes(s), new ClientId(1), s, t, "Equipment", 3,
            new EventType(EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION), "Test", null,
            new[] { new DataElement("LOCATION", "PIT1"), new DataElement("TONNES", 12.5), new DataElement() { Name = "NULLTEXT" } }); }

    [Fact]
    public void Everything()
    {
        Trace.Listeners.Add(new TextWriterTraceListener("/tmp/stores-scratch.txt")); Trace.AutoFlush = true;
        MMTrace.ApplicationTracing = true;
        var gsm = (IGeneralServicesManager)typeof(StoresTests).GetMethod("StartGeneralServices", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Static).Invoke(null, null);
        var esm = (IEventStoreManager)typeof(StoresTests).GetMethod("Load", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Static).MakeGenericMethod(typeof(IEventStoreManager)).Invoke(null, new object[]{"EventStore"});
        esm.Initialise(gsm);
        string h = "Client_" + gsm.GetClientId() + "_ClientEventHeader", e = "Client_" + gsm.GetClientId() + "_ClientEventDataElement";
        esm.AddFilter(new EventType(EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION), "T1", 1);
        for (int i = 1; i <= 3; i++) esm.AddEventPacket(Ev(i, "T1"), BusinessLogicState.Pass);
        Assert.Equal(1, Count("SELECT COUNT(*) FROM " + h));
        Assert.Equal(3, Count("SELECT COUNT(*) FROM " + e));
        Assert.Equal(1, Count("SELECT COUNT(*) FROM " + e + " WHERE ElementValueText IS NULL AND ElementName = 'NULLTEXT'"));
        esm.AddEventPacket(Ev(5, "T2"), BusinessLogicState.Pass);
        Assert.Equal(2, esm.GetEvents(true).Count);
        Assert.Equal(2, esm.GetNumberOfEvents(MessageProcessedState.Pending));
        esm.ResetPendingMessagesToUnProcessed();
        Assert.Equal(2, esm.GetEvents(true, DateTime.Now.AddMinutes(-100)).Count);
        Assert.Equal(1, esm.GetEvents(false, 1).Count);
        Assert.Equal(2, esm.GetEvents(true, MessageProcessedState.Pending).Count);
        esm.SetBusinessLogicState(new EventPacketKey { EventKey = ((EventPacket)esm.GetEvents(false)[0]).EventKey }, BusinessLogicState.Fail);
        Assert.Equal(2, esm.GetNumberOfEventsInLocalStore(gsm.GetClientId()));
        Assert.Equal(2, esm.GetNumberOfEvents(DateTime.Now.AddMinutes(-100)));
        Assert.Equal(1, esm.GetNumberOfEvents(new EventType(EventTypeCode.ALLOCATE_EQUIPMENT_TO_LOCATION), "T2"));
        var esm2 = (IEventStoreManager)typeof(StoresTests).GetMethod("Load", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Static).MakeGenericMethod(typeof(IEventStoreManager)).Invoke(null, new object[]{"EventStore"});
        esm2.Initialise(gsm);

        gsm.LogMessage("GSS", ErrorConstants.ErrorSeverityLevel.Information, "GSS_0001", "a'b", new[] { "1" });
        gsm.LogMessage("GSS", ErrorConstants.ErrorSeverityLevel.Critical, "GSS_0002", "c");
        var set = gsm.GetMessages(true);
        Assert.Equal(2, set.Count);
        gsm.ResetPendingMessagesToUnProcessed();
        set = gsm.GetMessages(true, 5);
        gsm.SetMessageProcessedState(new List<LogMessagePacketKey>{((LogMessagePacket)set[0]).MessageKey}, MessageProcessedState.FailedToProcessAtServer);
        gsm.ResetFailedMessageProcessedStateToUnProcessed();
        Assert.Single(gsm.GetMessages(false, MessageProcessedState.Unprocessed));
        gsm.UnsubscribeShift(new ShiftId("200603221"));
        gsm.SetMessageProcessedState(new List<LogMessagePacketKey>{((LogMessagePacket)set[0]).MessageKey, ((LogMessagePacket)set[1]).MessageKey}, MessageProcessedState.Processed);
        gsm.DeleteProcessedMessages();
        Assert.Equal("GSS_0001", gsm.GetErrorString("GSS_0001", "GSS", null));
        var gsm2 = (IGeneralServicesManager)typeof(StoresTests).GetMethod("Load", System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Static).MakeGenericMethod(typeof(IGeneralServicesManager)).Invoke(null, new object[]{"GeneralServices"});
        Assert.True(gsm2.IsClientIdSet(gsm.ProfileName, "TEST"));
        Assert.Equal(gsm.GetClientId().Identifier, gsm2.GetClientId().Identifier);
    }
}
