using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// BusinessModelServerTransportPacketCommsPacket
    /// Main Packet for BusinessModelServerTransportPacket
    /// </summary>
    [Serializable]
    public class BusinessModelServerTransportPacketCommsPacket : ICommonPacket
    {
        /// <summary>
        /// The message type param
        /// </summary>
        public string m_messageType;
        /// <summary>
        /// Holds CommsPacket Data
        /// </summary> 
        public object[] m_data;
        /// <summary>
        /// The transaction identifier for transport packets.
        /// </summary>
        private Int64 m_key;
        /// <summary>
        /// The remaining lifetime of the packet.
        /// </summary>
        private TimeSpan m_liftTime;

        /// <summary>
        /// BusinessModelServerTransportPacketCommsPacket
        /// Constructor
        /// </summary>
        public BusinessModelServerTransportPacketCommsPacket() { }

        /// <summary>
        /// BusinessModelServerTransportPacketCommsPacket
        /// Constructor
        /// </summary>
        /// <param name="packet">BusinessModelServerTransportPacket</param>
        /// <param name="commsVersion">Version of client sending packet</param>
        public BusinessModelServerTransportPacketCommsPacket(BusinessModelServerTransportPacket packet, int commsVersion)
        {
            // The key and lifetime travel as private fields, so they are only carried when the
            // serialiser used includes non-public fields.
            m_key = packet.Key;
            m_liftTime = packet.LifeTime;
            // The message type travels as its enum name, so renaming an enum member breaks
            // receivers that still send the old name.
            m_messageType = packet.Message.ToString();
            // Parameters are converted by the utility into comms form for the given version; the
            // matching reverse call is in CreateBusinessModelServerTransportPacket.
            CommsPacketsUtils.CopyTransportParamsArrayToCommsParamsArray((object[])packet.Parameters,
                                                                         out m_data,
                                                                         commsVersion);
        }

        /// <summary>
        /// CreateBusinessModelServerTransportPacket
        /// Create main pkt BusinessModelServerTransportPacket from packet
        /// </summary>
        /// <param name="commsVersion">Version of client sending packet</param>
        /// <returns>BusinessModelServerTransportPacket</returns>
        public BusinessModelServerTransportPacket CreateBusinessModelServerTransportPacket(int commsVersion)
        {
            // An unknown name does not throw; MessageTypeStringToEnum falls back to the enum value
            // 0.
            BusinessModelServerTransportPacket.MessageType messageType = MessageTypeStringToEnum();
            object[] parameters;
            CommsPacketsUtils.CopyCommsParamsArrayToTransportParamsArray(m_data, out parameters, commsVersion);
            BusinessModelServerTransportPacket packet = new BusinessModelServerTransportPacket(messageType,
                                                                                               parameters);
            packet.Key = this.Key;
            packet.LifeTime = this.LifeTime;

            return packet;
        }

        /// <summary>
        /// MessageTypeStringToEnum
        /// </summary>
        /// <returns>BusinessModelServerTransportPacket.MessageType</returns>
        private BusinessModelServerTransportPacket.MessageType MessageTypeStringToEnum()
        {
            // Value 0 is returned whenever parsing fails, including a null or empty string.
            BusinessModelServerTransportPacket.MessageType messageType = 0;
            try
            {
                messageType =
                    (BusinessModelServerTransportPacket.MessageType)Enum.Parse(
                    typeof(BusinessModelServerTransportPacket.MessageType),
                    this.m_messageType);
            }
            catch(Exception ex)
            {
                // The formatted text is discarded, so a parse failure leaves no trace and the
                // default is returned.
                string.Format("BusinessModelServerTransportPacketCommsPacket.MessageTypeStringToEnum: couldn't get enum from string. {0}",
                    ex);
            }
            return messageType;
        }

        /// <summary>
        /// The transaction identifier for transport packets.
        /// </summary>
        public Int64 Key
        {
            get { return m_key; }
            set { m_key = value; }
        }

        /// <summary>
        /// The remaining lifetime of the packet. When this value reaches zero, the object
        /// will be destroyed.
        /// </summary>
        public TimeSpan LifeTime
        {
            get { return m_liftTime; }
            set { m_liftTime = value; }
        }
    }//class BusinessModelServerTransportPacketCommsPacket
}
