using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// ReferenceGroupDetailsCommsPacket
    /// Root packet for ReferenceGroupDetailsCommsPacket
    /// </summary>
    [Serializable]
    public class ReferenceGroupDetailsCommsPacket
    {
        /// <summary>
        /// Holds CommsPacket Data
        /// </summary>
        public object[] m_data;

        /// <summary>
        /// ReferenceGroupDetailsCommsPacket
        /// Constructor
        /// </summary>
        public ReferenceGroupDetailsCommsPacket() { }

        /// <summary>
        /// ReferenceGroupDetailsCommsPacket
        /// Constructor
        /// </summary>
        /// <param name="groupDetails">ReferenceVersionMapping.ReferenceGroupDetails</param>
        /// <param name="targetCommsVersion">Version of client to recieve</param>
        public ReferenceGroupDetailsCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceVersionMapping.ReferenceGroupDetails groupDetails,
            int targetCommsVersion)
        {
            // Order is version, type, name; the receiver reads the same indices.
            m_data = new object[3];

            m_data[0] = groupDetails.ReferenceGroupVersion;
            m_data[1] = groupDetails.ReferenceGroupType;
            m_data[2] = groupDetails.ReferenceGroupName;
        }

        /// <summary>
        /// CreateReferenceGroupDetails
        /// Create main pkt ReferenceVersionMapping.ReferenceGroupDetails from packet
        /// </summary>
        /// <param name="sourceCommsVersion">Version of client sending packet</param>
        /// <returns>ReferenceVersionMapping.ReferenceGroupDetails</returns>
        public Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceVersionMapping.ReferenceGroupDetails 
            CreateReferenceGroupDetails(int sourceCommsVersion)
        {
            Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceVersionMapping.ReferenceGroupDetails groupDetails =
                new Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceVersionMapping.ReferenceGroupDetails();
            groupDetails.ReferenceGroupName = (string)m_data[2];
            groupDetails.ReferenceGroupType = (string)m_data[1];
            // The version must be boxed as a long, otherwise this cast throws.
            groupDetails.ReferenceGroupVersion = (long)m_data[0];
            return groupDetails;
        }
    }//class ReferenceGroupDetailsCommsPacket
}
