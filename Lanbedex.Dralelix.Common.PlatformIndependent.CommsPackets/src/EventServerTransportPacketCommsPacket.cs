/*
 * Carries an EventServerTransportPacket across the wire as its message type name, a converted
 * parameter array, a key and a lifetime. The constructor records the enum value's name with
 * ToString and hands the parameters to CommsPacketsUtils for the target version.
 * CreateEventServerTransportPacket maps the name back to the enum and reverses the parameter
 * conversion for the source version. It then copies the key and lifetime onto the rebuilt packet.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    [Serializable]
    public class EventServerTransportPacketCommsPacket : ICommonPacket
    {
        /// <summary>
        /// Holds the enum member's name rather than its numeric value, so MessageTypeStringToEnum
        /// matches it by text.
        /// </summary>
        public string m_messageType;

        public object[] m_data;

        /// <summary>
        /// These fields are private, unlike m_data, and are exposed through Key and LifeTime, which
        /// the factory reads back.
        /// </summary>
        private long m_key;
        private TimeSpan m_liftTime;

        #region Constructors and Factories

        public EventServerTransportPacketCommsPacket()
        {
        }

        public EventServerTransportPacketCommsPacket(EventServerTransportPacket packet, int targetCommsVersion)
        {
            m_key = packet.Key;
            m_liftTime = packet.LifeTime;

            m_messageType = packet.Message.ToString();

            // Parameters is cast to object[], and the converted array is written straight into
            // m_data through the out argument.
            CommsPacketsUtils.CopyTransportParamsArrayToCommsParamsArray((object[])packet.Parameters, out m_data,
                targetCommsVersion);
        }

        public EventServerTransportPacket CreateEventServerTransportPacket(int commsVersion)
        {
            var messageType = MessageTypeStringToEnum();

            object[] data;

            CommsPacketsUtils.CopyCommsParamsArrayToTransportParamsArray(m_data, out data, commsVersion);

            EventServerTransportPacket packet = new EventServerTransportPacket(messageType, data);
            packet.Key = Key;
            packet.LifeTime = LifeTime;

            return packet;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Matches m_messageType against a fixed list of names. Any other string, including null,
        /// falls back to EventToClient. For example, "SubscribeClient" yields SubscribeClient,
        /// while "Subscribe" also yields EventToClient rather than failing.
        /// </summary>
        private EventServerTransportPacket.MessageType MessageTypeStringToEnum()
        {
            var messageType = EventServerTransportPacket.MessageType.EventToClient;

            switch (m_messageType)
            {
                case "SubmitEventSet":
                    messageType = EventServerTransportPacket.MessageType.SubmitEventSet;
                    break;
                case "SynchroniseEventSetRequest":
                    messageType = EventServerTransportPacket.MessageType.SynchroniseEventSetRequest;
                    break;
                case "GetEventSetRequest":
                    messageType = EventServerTransportPacket.MessageType.GetEventSetRequest;
                    break;
                case "SubscribeClient":
                    messageType = EventServerTransportPacket.MessageType.SubscribeClient;
                    break;
                case "SubscribeClientToPrimaryToken":
                    messageType = EventServerTransportPacket.MessageType.SubscribeClientToPrimaryToken;
                    break;
                case "UnsubscribeClient":
                    messageType = EventServerTransportPacket.MessageType.UnsubscribeClient;
                    break;
                case "UnsubscribeClientToPrimaryToken":
                    messageType = EventServerTransportPacket.MessageType.UnsubscribeClientToPrimaryToken;
                    break;
                case "ClearClientSubscriptions":
                    messageType = EventServerTransportPacket.MessageType.ClearClientSubscriptions;
                    break;
                case "EventToClient":
                    messageType = EventServerTransportPacket.MessageType.EventToClient;
                    break;
                case "SubmitEventAck":
                    messageType = EventServerTransportPacket.MessageType.SubmitEventAck;
                    break;
                case "GetEventSetResult":
                    messageType = EventServerTransportPacket.MessageType.GetEventSetResult;
                    break;
                case "SubscribeClientResult":
                    messageType = EventServerTransportPacket.MessageType.SubscribeClientResult;
                    break;
                // No exception is raised here, so callers cannot tell after conversion that the
                // name was not recognised.
                default:
                    break;
            }

            return messageType;
        }

        #endregion

        #region Properties

        public long Key
        {
            get { return m_key; }
            set { m_key = value; }
        }

        public TimeSpan LifeTime
        {
            get { return m_liftTime; }
            set { m_liftTime = value; }
        }

        #endregion
    }
}
