/*
 * Pairs a notification packet with its own processing state, kept apart from the packet. Both the
 * state and the wrapped packet can be replaced later through the properties.
 */
using static Lanbedex.Dralelix.Common.MessageProcessedStateConstants;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.GeneralServices.Interfaces
{
    public class NotificationPacketWrapper
    {

        private NotificationPacket m_notificationPacket;
        private MessageProcessedState m_messageProcessState;

        public MessageProcessedState MessageProcessState
        {
            get { return m_messageProcessState; }
            set { m_messageProcessState = value; }
        }



        public NotificationPacket WrappedNotificationPacket
        {
            get { return m_notificationPacket; }
            set { m_notificationPacket = value; }
        }



        public NotificationPacketWrapper(NotificationPacket notificationPacket)
        {
            m_notificationPacket = notificationPacket;
            // Every new wrapper starts Unprocessed, whatever packet it holds; callers move it on
            // through MessageProcessState.
            m_messageProcessState = MessageProcessedState.Unprocessed;
        }


    }
}
