/*
 * Converts a reference data server transport packet to and from a flat, serialisable form: the
 * message type as text, the parameters as an object array, and a key and lifetime. The second
 * constructor fills these fields from a live packet and hands the parameters to CommsPacketsUtils
 * together with the comms version. CreateReferenceDataServerTransportPacket reverses the process:
 * it converts the parameters back through CommsPacketsUtils, maps the stored text to the
 * MessageType enum, and then copies the key and lifetime onto the new packet. Key and LifeTime are
 * public read-write properties over the private fields.
 */
using System;
namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// This class contains the underlying data used to communicate 
    /// ReferenceDataServerTransportPacket obects between systems.
    /// 
    /// This class will be expanded in the future to include any other 
    /// data that may be needed to support differing versions of packets 
    /// being sent to differing targets (who support differing versions)
    /// 
    /// For these reaosns, this class ,and any other classes in this directory,
    /// are still very 'primitive', as far as software design goes, and there is no use of 
    /// polymorphism, etc. 
    /// 
    /// Creating new versions and supporting new functionality is still in its
    /// infancy, and well need to evolve with the needed new requirements as 
    /// more comms versions and packet changes and introduced.
    /// 
    /// Currently, there are no uses of the new commsVersion parameter passed in to the
    /// conversion methods;  in the future, there will be
    /// </summary>
    [System.Serializable()]
    public class ReferenceDataServerTransportPacketCommsPacket : Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ICommonPacket
    {        
        //Used for text format
        public String m_messageType;
        /// <summary>
        /// Holds the parameters in the form produced by
        /// CommsPacketsUtils.CopyTransportParamsArrayToCommsParamsArray. Because it is passed as an
        /// out argument, its final contents are whatever that utility assigns.
        /// </summary>
        public object[] m_data;
        /// <summary>
        /// Copied from the source packet's Key. It is set on the rebuilt packet through the Key
        /// property.
        /// </summary>
        private long m_key;     
        /// <summary>
        /// Copied from the source packet's LifeTime and returned by the LifeTime property.
        /// </summary>
        private TimeSpan m_liftTime;

        /// <summary>
        /// Constructor for serializable format
        /// </summary>
        public ReferenceDataServerTransportPacketCommsPacket() 
        { 
        }

        /// <summary>
        /// Constructor to make the 'serializable' version out of a 
        /// ReferenceDataServerTransportPacket
        /// </summary>
        public ReferenceDataServerTransportPacketCommsPacket(SerialisationObjects.ReferenceDataServerTransportPacket packet, int commsVersion)
        {
            this.m_key = packet.Key;
            this.m_liftTime = packet.LifeTime;
            // The message type is carried as text. MessageTypeStringToMessageTypeEnum turns the
            // same names back into enum values, so a member added to MessageType also needs a case
            // there.
            this.m_messageType = packet.Message.ToString();
            // packet.Parameters must not be null, because its Length is read here. An empty array
            // gives an m_data of length zero.
            int lenData = packet.Parameters.Length ;
            this.m_data = new object[lenData];

            if (this.m_data != null)
            {
                // As an out parameter, m_data is reassigned by the utility. The array allocated
                // just above is replaced rather than filled.
                CommsPacketsUtils.CopyTransportParamsArrayToCommsParamsArray(packet.Parameters, out this.m_data, commsVersion);
            }
        }

        /// <summary>
        /// m_data must already be set, either by the converting constructor or by deserialisation,
        /// because its Length is read first. An instance built with the parameterless constructor
        /// and never filled fails here.
        /// </summary>
        public SerialisationObjects.ReferenceDataServerTransportPacket CreateReferenceDataServerTransportPacket(int commsVersion)
        {
            object[] parameters = new object[m_data.Length];
            // parameters is also an out argument, so the array allocated on the previous line is
            // replaced by the one the utility produces.
            CommsPacketsUtils.CopyCommsParamsArrayToTransportParamsArray(this.m_data, out parameters, commsVersion);
            // The MessageType is resolved from the stored text before the packet is built, because
            // the packet's constructor takes only the type and the parameters.
            SerialisationObjects.ReferenceDataServerTransportPacket refDataServPack = new SerialisationObjects.ReferenceDataServerTransportPacket(this.MessageTypeStringToMessageTypeEnum(), parameters);

            // Key and LifeTime are assigned after construction because the constructor does not
            // accept them.
            refDataServPack.Key = this.Key;                        
            refDataServPack.LifeTime = this.LifeTime;
            
            return refDataServPack;
        }

        /// <summary>
        /// Maps the stored message-type text back to its enum value, using a switch over every name
        /// listed below.
        /// </summary>
        private SerialisationObjects.ReferenceDataServerTransportPacket.MessageType MessageTypeStringToMessageTypeEnum()
        {
            // This is the fallback for any text that matches no case, including null. For example,
            // "sendMajorVersion" (wrong case) or an unknown name comes back as
            // GetLastPublishedMajorVersion rather than raising an error.
            SerialisationObjects.ReferenceDataServerTransportPacket.MessageType result = SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.GetLastPublishedMajorVersion;

            // String cases compare exactly and case-sensitively. A null m_messageType matches no
            // case and keeps the fallback value.
            switch (this.m_messageType)
            {
                case "MajorVersionPublishedNotification":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.MajorVersionPublishedNotification;
                    break;

                case "ReferenceGroupChangedNotification":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.ReferenceGroupChangedNotification;
                    break;

                case "SubmitReferenceGroupAck":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.SubmitReferenceGroupAck;
                    break;

                case "MajorVersionPublishedAck":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.MajorVersionPublishedAck;
                    break;

                case "SendReferenceVersionMapping":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.SendReferenceVersionMapping;
                    break;

                case "SendLastPublishedMajorVersion":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.SendLastPublishedMajorVersion;
                    break;

                case "SendMajorVersion":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.SendMajorVersion;
                    break;

                case "SendReferenceGroupChecksum":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.SendReferenceGroupChecksum;
                    break;

                case "SubscriptionAck":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.SubscriptionAck;
                    break;

                case "UnsubscriptionAck":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.UnsubscriptionAck;
                    break;

                case "SendReferenceGroup":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.SendReferenceGroup;
                    break;

                case "SubmitReferenceGroup":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.SubmitReferenceGroup;
                    break;

                case "PublishMajorVersion":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.PublishMajorVersion;
                    break;

                case "RequestReferenceVersionMapping":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.RequestReferenceVersionMapping;
                    break;

                // This case sets the same value as the fallback, so it changes nothing. It does
                // make the name explicit alongside the other cases.
                case "GetLastPublishedMajorVersion":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.GetLastPublishedMajorVersion;
                    break;

                case "GetMajorVersionForShift":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.GetMajorVersionForShift;
                    break;

                case "RequestReferenceGroup":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.RequestReferenceGroup;
                    break;

                case "RequestReferenceGroupChecksum":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.RequestReferenceGroupChecksum;
                    break;

                case "SubscribeToNotifications":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.SubscribeToNotifications;
                    break;

                case "UnsubscribeFromNotifications":
                    result = Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket.MessageType.UnsubscribeFromNotifications;
                    break;
            }

            // Only one case can match a given string, so the result is either that case's value or
            // the fallback.
            return result;
        }


        /// <summary>
        /// Reads and writes m_key. Conversion uses the property on the rebuild path and the field
        /// directly in the constructor.
        /// </summary>
        public long Key { get { return m_key; } set { this.m_key = value; } }
        /// <summary>
        /// Reads and writes m_liftTime, the packet's lifetime, which is copied across unchanged in
        /// both directions.
        /// </summary>
        public TimeSpan LifeTime { get { return this.m_liftTime; } set { this.m_liftTime = value; } }
    }
}
