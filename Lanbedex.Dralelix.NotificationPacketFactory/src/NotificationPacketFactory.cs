using System;
using Lanbedex.Dralelix.NotificationPacketFactory.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.NotificationPacketFactory
{
    /// <summary>
    /// Builds one packet per call and stamps each with the next sequence id from the registered
    /// provider. The factory does not check or change the caller's values; they go into the packet
    /// as given.
    /// </summary>
    public class NotificationPacketFactory : INotificationPacketFactory 
    {
        /// <summary>
        /// Holds the sequence provider. It stays null until RegisterGetSeqeunceIdDelegate is
        /// called, so every Create method throws a NullReferenceException if it runs before
        /// registration, and no packet is built.
        /// </summary>
        private GetNextSequenceIdDelegate m_getNextSequenceId = null;

        /// <summary>
        /// Create Notification packet to display a Yes No message on the Helmet.
        /// This will support notification without Expiry Date  -- Read as Must Read.
        /// </summary>
        /// <param name="submittingClient">The Client Id</param>
        /// <param name="notificationTime">Notification Time</param>
        /// <param name="targetEquipmentCode">The target equipment code to which the message needs to be send.</param>
        /// <param name="applicationType">App Type</param>
        /// <param name="expiryDate">The expiry date. Can be DateTime.MaxValue for infinitie</param>
        /// <param name="message">The text message</param>
        /// <returns>Notification Packet</returns>
        public NotificationPacket CreateNotificationYesNoMessage(
                             ClientId        submittingClient,
                             DateTime        notificationTime,
                             string          targetEquipmentCode,
                             string          applicationType,
                             DateTime        expiryDate,
                             string          message)
        {
            // C# evaluates constructor arguments left to right, so the sequence id is drawn after
            // the other arguments and just before the constructor runs. Each call uses up one id
            // from the provider even if a later step throws, which can leave gaps in the sequence.
            NotificationPacket packet =new NotificationPacket(
                        NotificationType.displayMessageYesNo,
                        submittingClient,
                        notificationTime,
                        targetEquipmentCode,
                        applicationType,
                        m_getNextSequenceId(),
                        expiryDate);
            // The text is stored under the key "MESSAGE". The receiving side reads it by that
            // name, so the key must match the other message types exactly.
            packet.AdditionalDataElements.Add("MESSAGE",message);
            return packet;
        }
        /// <summary>
        /// Create Notification packet to display a OK message on the Helmet.
        /// This will support notification without Expiry Date  -- Read as Must Read.
        /// </summary>
        /// <param name="submittingClient">The Client Id</param>
        /// <param name="notificationTime">Notification Time</param>
        /// <param name="targetEquipmentCode">The target equipment code to which the message needs to be send.</param>
        /// <param name="applicationType">App Type</param>
        /// <param name="expiryDate">The expiry date. Can be DateTime.MaxValue for infinitie</param>
        /// <param name="message">The text message</param>
        /// <returns>Notification Packet</returns>
        public NotificationPacket CreateNotificationOkMessage(
                             ClientId        submittingClient,
                             DateTime        notificationTime,
                             string          targetEquipmentCode,
                             string          applicationType,
                             DateTime        expiryDate,
                             string          message)        
        {
            NotificationPacket packet = new NotificationPacket(
                        NotificationType.displayMessageOK,
                        submittingClient,
                        notificationTime,
                        targetEquipmentCode,
                        applicationType,
                        m_getNextSequenceId(),
                        expiryDate);
            // Uses the same "MESSAGE" key as the yes/no and read-only packets, so only the
            // notification type tells these three apart.
            packet.AdditionalDataElements.Add("MESSAGE", message);
            return packet;
        }
        /// <summary>
        /// Create Notification packet to display a Read Only message on the Helmet.
        /// This will support notification without Expiry Date  -- Read as Must Read.
        /// </summary>
        /// <param name="submittingClient">The Client Id</param>
        /// <param name="notificationTime">Notification Time</param>
        /// <param name="targetEquipmentCode">The target equipment code to which the message needs to be send.</param>
        /// <param name="applicationType">App Type</param>
        /// <param name="expiryDate">The expiry date. Can be DateTime.MaxValue for infinitie</param>
        /// <param name="message">The text message</param>
        /// <returns>Notification Packet</returns>
        public NotificationPacket CreateNotificationReadOnlyMessage(
                             ClientId        submittingClient,
                             DateTime        notificationTime,
                             string          targetEquipmentCode,
                             string          applicationType,
                             DateTime        expiryDate,
                             string          message)
        {
            NotificationPacket packet = new NotificationPacket(
                        NotificationType.displayMessage,
                        submittingClient,
                        notificationTime,
                        targetEquipmentCode,
                        applicationType,
                        m_getNextSequenceId(),
                        expiryDate);
            // Read-only packets carry their text under the same "MESSAGE" key as the other message
            // types.
            packet.AdditionalDataElements.Add("MESSAGE", message);
            return packet;
        }
        /// <summary>
        /// Create Notification packet to Reboot the Helmet PC after the specified time.
        /// </summary>
        /// <param name="submittingClient">The Client Id</param>
        /// <param name="notificationTime">Notification Time</param>
        /// <param name="targetEquipmentCode">The target equipment code to which the message needs to be send.</param>
        /// <param name="applicationType">App Type</param>
        /// <param name="expiryDate">The expiry date. Can be DateTime.MaxValue for infinitie</param>
        /// <param name="rebootInTime">The time after which the PC is rebooted</param>
        /// <returns>Notification Packet</returns>
        public NotificationPacket CreateNotificationRebootPC(
                             ClientId           submittingClient,
                             DateTime           notificationTime,
                             string             targetEquipmentCode,
                             string             applicationType,
                             DateTime           expiryDate,
                             int                rebootInTime)
        {
            // The expiry date and the reboot delay are separate values. The expiry date limits how
            // long the packet is valid; the delay is only carried in the data elements.
            NotificationPacket packet = new NotificationPacket(
                        NotificationType.rebootPC,
                        submittingClient,
                        notificationTime,
                        targetEquipmentCode,
                        applicationType,
                        m_getNextSequenceId(),
                        expiryDate);
            // The delay goes in as the raw int under "REBOOTTIME". No unit conversion or range
            // check is applied here, so zero or a negative value is passed through unchanged.
            packet.AdditionalDataElements.Add("REBOOTTIME", rebootInTime);
            return packet;
        }
        /// <summary>
        /// Create a Packet to clear all the events on the Helmet Screen.
        /// </summary>
        /// <param name="submittingClient">The Client Id</param>
        /// <param name="notificationTime">Notification Time</param>
        /// <param name="targetEquipmentCode">The target equipment code to which the message needs to be send.</param>
        /// <param name="applicationType">App Type</param>
        /// <param name="expiryDate">The expiry date. Can be DateTime.MaxValue for infinitie</param>
        /// <returns>Notification Packet</returns>
        public NotificationPacket CreateNotificationClearEvents(
                             ClientId           submittingClient,
                             DateTime           notificationTime,
                             string             targetEquipmentCode,
                             string             applicationType,
                             DateTime           expiryDate)
        {
            // A clear-events packet carries no additional data elements. The notification type
            // alone is the command.
            NotificationPacket packet = new NotificationPacket(
                        NotificationType.emptyEventStore,
                        submittingClient,
                        notificationTime,
                        targetEquipmentCode,
                        applicationType,
                        m_getNextSequenceId(),
                        expiryDate);
            return packet;
        }
        /// <summary>
        /// Create a Ping Packet to the equipment with the target code.
        /// This will be displayed as alert message on the Helmet
        /// </summary>
        /// <param name="submittingClient">The Client Id</param>
        /// <param name="notificationTime">Notification Time</param>
        /// <param name="targetEquipmentCode">The target equipment code to which the message needs to be send.</param>
        /// <param name="applicationType">App Type</param>
        /// <param name="expiryDate">The expiry date. Can be DateTime.MaxValue for infinitie</param>
        /// <returns>Notification Packet</returns>
        public NotificationPacket CreateNotificationPing(
                             ClientId           submittingClient,
                             DateTime           notificationTime,
                             string             targetEquipmentCode,
                             string             applicationType,
                             DateTime           expiryDate)
        {
            // A ping carries no payload. It still takes a sequence id, so pings advance the same
            // counter as the message packets.
            NotificationPacket packet = new NotificationPacket(
                        NotificationType.pingGPS,
                        submittingClient,
                        notificationTime,
                        targetEquipmentCode,
                        applicationType,
                        m_getNextSequenceId(),
                        expiryDate);
            return packet;
        }

        
        /// <summary>
        /// Sets the provider that every Create method calls once per packet. Registering again
        /// replaces the earlier provider, and passing null puts the factory back into its unusable
        /// state. Register before the factory is shared between callers, because the field is read
        /// and written without synchronisation.
        /// </summary>
        public void RegisterGetSeqeunceIdDelegate(GetNextSequenceIdDelegate nextSequenceFuntion)
        {
            m_getNextSequenceId = nextSequenceFuntion;
        }
    }
}
