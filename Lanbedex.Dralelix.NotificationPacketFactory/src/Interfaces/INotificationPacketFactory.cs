/*
 * Declares the contract for six kinds of notification packet: yes/no, OK and read-only messages, a
 * PC reboot, a clear-events order and a ping. Every packet is addressed the same way, by
 * submitting client, notification time, target equipment code, application type and expiry date.
 * Sequence ids do not come through these methods. They come from the delegate handed over by
 * RegisterGetSeqeunceIdDelegate, so that delegate is expected to be registered before any packet
 * is created.
 */
using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.NotificationPacketFactory.Interfaces
{
    /// <summary>
    /// Returns the next notification sequence id; each call uses up one id.
    /// </summary>
    public delegate long GetNextSequenceIdDelegate();

    /// <summary>
    /// Builds notification packets, each stamped with the next sequence id from the registered delegate.
    /// </summary>
    public interface INotificationPacketFactory
    {
        /// <summary>
        /// The three message kinds share one signature and are told apart only by which method is
        /// called, so the message text means the same thing in each.
        /// </summary>
        NotificationPacket CreateNotificationYesNoMessage(ClientId submittingClient, DateTime notificationTime, string targetEquipmentCode, string applicationType, DateTime expiryDate, string message);

        NotificationPacket CreateNotificationOkMessage(ClientId submittingClient, DateTime notificationTime, string targetEquipmentCode, string applicationType, DateTime expiryDate, string message);

        NotificationPacket CreateNotificationReadOnlyMessage(ClientId submittingClient, DateTime notificationTime, string targetEquipmentCode, string applicationType, DateTime expiryDate, string message);

        /// <summary>
        /// rebootInTime is the one value specific to this kind, and it takes the place of the
        /// message text.
        /// </summary>
        NotificationPacket CreateNotificationRebootPC(ClientId submittingClient, DateTime notificationTime, string targetEquipmentCode, string applicationType, DateTime expiryDate, int rebootInTime);

        NotificationPacket CreateNotificationClearEvents(ClientId submittingClient, DateTime notificationTime, string targetEquipmentCode, string applicationType, DateTime expiryDate);

        /// <summary>
        /// Clear-events and ping packets carry nothing beyond the common addressing fields.
        /// </summary>
        NotificationPacket CreateNotificationPing(ClientId submittingClient, DateTime notificationTime, string targetEquipmentCode, string applicationType, DateTime expiryDate);

        /// <summary>
        /// The factory's only source of sequence ids: no create method accepts an id from its
        /// caller.
        /// </summary>
        void RegisterGetSeqeunceIdDelegate(GetNextSequenceIdDelegate nextSequenceFuntion);
    }
}
