/*
 * Flattens a reference group checksum validation packet into a two-slot array and rebuilds it in
 * the same order. The two slots are its identifier and an array of checksum detail comms packets.
 */
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// ReferenceGroupChecksumValidationPacketCommsPacket
    /// Root packet for Reference Group Checksum Validation Packet
    /// </summary>
    [Serializable]
    public class ReferenceGroupChecksumValidationPacketCommsPacket
    {
        /// <summary>
        /// Holds CommsPacket Data
        /// </summary>
        public object[] m_data;

        /// <summary>
        /// ReferenceGroupChecksumValidationPacketCommsPacket
        /// Constructor
        /// </summary>
        public ReferenceGroupChecksumValidationPacketCommsPacket() { }

        /// <summary>
        /// ReferenceGroupChecksumValidationPacketCommsPacket
        /// Constructor
        /// </summary>
        /// <param name="packet">ReferenceGroupChecksumValidationPacket</param>
        /// <param name="targetCommsVersion">Version of client to recieve</param>
        public ReferenceGroupChecksumValidationPacketCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceGroupChecksumValidationPacket packet,
            int targetCommsVersion)
        {
            // Slot 0 holds the identifier and slot 1 the details array.
            // CreateReferenceGroupChecksumValidationPacket reads these exact indexes.
            m_data = new object[2];
            m_data[0] = packet.Indentifier;
            ReferenceGroupChecksumDetailsCommsPacket[] checksum;
            checksum = new ReferenceGroupChecksumDetailsCommsPacket[packet.Count];
            // The array is stored before it is filled. Since m_data[1] holds the same reference,
            // the entries written in the loop end up there.
            m_data[1] = checksum;
            // Entries are taken by index from 0 to Count-1, so their order in the array is the
            // order GetByIndex gives. With Count zero the array is empty.
            for (int i = 0; i < packet.Count; i++)
            {
                checksum[i] = new ReferenceGroupChecksumDetailsCommsPacket(packet.GetByIndex(i), targetCommsVersion);
            }
        }

        /// <summary>
        /// CreateReferenceGroupChecksumValidationPacket
        /// Create main pkt ReferenceGroupChecksumValidationPacket from packet
        /// </summary>
        /// <param name="sourceCommsVersion">Version of client sending packet</param>
        /// <returns>ReferenceGroupChecksumValidationPacket</returns>
        public Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceGroupChecksumValidationPacket
            CreateReferenceGroupChecksumValidationPacket(int sourceCommsVersion)
        {
            Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceGroupChecksumValidationPacket p =
                new Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceGroupChecksumValidationPacket();
            // The cast unboxes, so slot 0 must hold exactly a long.
            p.Indentifier = (long)m_data[0];
            ReferenceGroupChecksumDetailsCommsPacket[] checksums = (ReferenceGroupChecksumDetailsCommsPacket[])m_data[1];
            // For example, two detail entries give a length-2 array, and Add is called twice
            // starting with index 0, so the rebuilt packet gets them in the order sent. An empty
            // array adds none.
            for (int i = 0; i < checksums.Length; i++)
            {
                p.Add(checksums[i].CreateReferenceGroupChecksumDetails(sourceCommsVersion));
            }
            return p;
        }
    }//class ReferenceGroupChecksumValidationPacketCommsPacket
}
