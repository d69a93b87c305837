/*
 * Packs a batch of server transport packets into one array of comms packets and unpacks it again,
 * converting each element by its runtime type. Four kinds are handled: event, general services,
 * reference data and business model packets. Each is mapped to its own comms packet class and back
 * through that class's Create method. Positions are kept, so element i of the result comes from
 * element i of the source, and the comms version is handed unchanged to every element's
 * conversion. A new transport packet kind needs a branch in both the constructor and
 * CreateMultiTransportPacket.
 */
using System;


namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// MultiTransportPacketCommsPacket
    /// Contains a collection of messages to send to the server in one go
    /// </summary>
    [Serializable]
    public class MultiTransportPacketCommsPacket
    {

        /// <summary>
        /// array of comms packet transport lement.
        /// </summary>
        public object[] m_TransportPacketCommsPackets;

        /// <summary>
        /// MultiTransportPacketCommsPacket
        /// Constructor
        /// </summary>
        public MultiTransportPacketCommsPacket()
        {
        }

        /// <summary>
        /// MultiTransportPacketCommsPacket
        /// Constructor
        /// </summary>
        /// <param name="transportPacket">The mulitTransportPAcket on server side</param>
        /// <param name="commVersion">The comunication Version</param>
        public MultiTransportPacketCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.MultiTransportPacket transportPacket,
                                               int commVersion)
        {
            // TransportPackets is cast to object[] and its length is taken. The comms array gets
            // the same length so indexes line up one to one.
            int count = ((object[])transportPacket.TransportPackets).GetLength(0);

            this.m_TransportPacketCommsPackets =
                            new object[count];

            // For example, a batch holding an event packet and then a business model packet gives
            // slot 0 an EventServerTransportPacketCommsPacket and slot 1 a
            // BusinessModelServerTransportPacketCommsPacket.
            for (int i = 0; i < count; i++)
            {
                // The is-checks pick the comms class for each element. An element that matches
                // none of the four types, or a null element, leaves its slot null.
                if (((object[])transportPacket.TransportPackets)[i] is
                    Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventServerTransportPacket)
                {
                    m_TransportPacketCommsPackets[i] =
                                 new EventServerTransportPacketCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.EventServerTransportPacket)(((object[])transportPacket.TransportPackets)[i]),
                                                                    commVersion);
                }
                else if (((object[])transportPacket.TransportPackets)[i] is
                         Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.GeneralServicesTransportPacket)
                {
                    m_TransportPacketCommsPackets[i] =
                                 new GeneralServicesTransportPacketCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.GeneralServicesTransportPacket)(((object[])transportPacket.TransportPackets)[i]),
                                                                    commVersion);
                }
                else if (((object[])transportPacket.TransportPackets)[i] is
                         Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket)
                {
                    m_TransportPacketCommsPackets[i] =
                                 new ReferenceDataServerTransportPacketCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceDataServerTransportPacket)(((object[])transportPacket.TransportPackets)[i]),
                                                                    commVersion);
                }
                else if (((object[])transportPacket.TransportPackets)[i] is
                        Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.BusinessModelServerTransportPacket)
                {
                    // commVersion goes to each element's comms constructor. The business model one
                    // hands it to CommsPacketsUtils when copying its parameters array.
                    m_TransportPacketCommsPackets[i] =
                                 new BusinessModelServerTransportPacketCommsPacket((Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.BusinessModelServerTransportPacket)(((object[])transportPacket.TransportPackets)[i]),
                                                                    commVersion);
                }
            }
        }

        /// <summary>
        /// CreateMultiTransportPacket
        /// Creates orig packet from packed packet
        /// </summary>
        /// <param name="commsVersion">The communication version number</param>
        /// <returns>A new mulitTransportPacket</returns>
        public Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.MultiTransportPacket
            CreateMultiTransportPacket(int commsVersion)
        {
            // This mirrors the constructor: each comms packet is turned back into its transport
            // packet by its own Create method, at the same index.
            int count = this.m_TransportPacketCommsPackets.GetLength(0);
            object[] transportPackets = new object[count];
            for (int i = 0; i < count; i++)
            {
                // A null slot, or one holding any other type, matches no branch and stays null in
                // transportPackets.
                if (m_TransportPacketCommsPackets[i] is
                    EventServerTransportPacketCommsPacket)
                {
                    transportPackets[i] =
                        ((EventServerTransportPacketCommsPacket)(this.m_TransportPacketCommsPackets[i])).CreateEventServerTransportPacket(commsVersion);
                }
                else if (m_TransportPacketCommsPackets[i] is
                         GeneralServicesTransportPacketCommsPacket)
                {
                    transportPackets[i] =
                        ((GeneralServicesTransportPacketCommsPacket)(this.m_TransportPacketCommsPackets[i])).CreateGeneralServicesTransportPacket(commsVersion);
                }
                else if (m_TransportPacketCommsPackets[i] is
                         ReferenceDataServerTransportPacketCommsPacket)
                {
                    transportPackets[i] =
                        ((ReferenceDataServerTransportPacketCommsPacket)(this.m_TransportPacketCommsPackets[i])).CreateReferenceDataServerTransportPacket(commsVersion);
                }
                else if (m_TransportPacketCommsPackets[i] is
                        BusinessModelServerTransportPacketCommsPacket)
                {
                    // In the business model case this parses the message type string back to the
                    // enum and copies Key and LifeTime onto the new packet.
                    transportPackets[i] =
                        ((BusinessModelServerTransportPacketCommsPacket)(this.m_TransportPacketCommsPackets[i])).CreateBusinessModelServerTransportPacket(commsVersion);
                }
            }
            // The rebuilt array is handed to the MultiTransportPacket constructor as one batch. An
            // empty comms array gives an empty batch.
            Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.MultiTransportPacket multiTransportPacket =
                new Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.MultiTransportPacket(transportPackets);
            return multiTransportPacket;
        }
    }//class MultiTransportPacketCommsPacket
}
