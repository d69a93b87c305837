/*
 * Creates one notification of each kind through NotificationPacketFactory. It checks each packet's
 * notification type, its payload under its AdditionalDataElements key, its target equipment and
 * the sequence id taken from the registered delegate.
 */
using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.NotificationPacketFactory.Interfaces;
using Xunit;

public class NotificationPacketFactoryTests
{
    [Fact]
    public void EachPacketCarriesItsKindPayloadAndNextSequenceId()
    {
        long sequence = 0;
        INotificationPacketFactory factory = new Lanbedex.Dralelix.NotificationPacketFactory.NotificationPacketFactory();
        // The delegate increments before returning, so the first packet gets 1; it is registered
        // before any packet is created.
        factory.RegisterGetSeqeunceIdDelegate(() => ++sequence);
        var client = new ClientId(7);
        var now = new DateTime(2024, 5, 1, 6, 0, 0);

        // The six packets are created in this order, which is why their sequence ids run 1 to 6 in
        // the same order.
        NotificationPacket ask = factory.CreateNotificationYesNoMessage(client, now, "TRK01", "MDU", DateTime.MaxValue, "Refuel now?");
        NotificationPacket reboot = factory.CreateNotificationRebootPC(client, now, "TRK01", "MDU", DateTime.MaxValue, 30);
        NotificationPacket ping = factory.CreateNotificationPing(client, now, "TRK02", "MDU", DateTime.MaxValue);
        NotificationPacket ok = factory.CreateNotificationOkMessage(client, now, "TRK01", "MDU", DateTime.MaxValue, "Go");
        NotificationPacket note = factory.CreateNotificationReadOnlyMessage(client, now, "TRK01", "MDU", DateTime.MaxValue, "Shift ends");
        NotificationPacket clear = factory.CreateNotificationClearEvents(client, now, "TRK01", "MDU", DateTime.MaxValue);

        Assert.Equal(NotificationType.displayMessageYesNo, ask.PacketNotificationType);
        Assert.Equal("Refuel now?", ask.AdditionalDataElements["MESSAGE"]);
        Assert.Equal(NotificationType.rebootPC, reboot.PacketNotificationType);
        // The reboot payload is the int 30 given to the factory.
        Assert.Equal(30, reboot.AdditionalDataElements["REBOOTTIME"]);
        Assert.Equal(NotificationType.pingGPS, ping.PacketNotificationType);
        Assert.Equal(new[] { NotificationType.displayMessageOK, NotificationType.displayMessage, NotificationType.emptyEventStore },
            new[] { ok.PacketNotificationType, note.PacketNotificationType, clear.PacketNotificationType });
        Assert.Equal(new long[] { 1, 2, 3, 4, 5, 6 }, new[] { ask.Key.SequenceId, reboot.Key.SequenceId, ping.Key.SequenceId,
            ok.Key.SequenceId, note.Key.SequenceId, clear.Key.SequenceId });
        // Only the ping is addressed to TRK02, so its target shows that the equipment argument is
        // used.
        Assert.Equal("TRK02", ping.TargetEquipment);
    }
}
