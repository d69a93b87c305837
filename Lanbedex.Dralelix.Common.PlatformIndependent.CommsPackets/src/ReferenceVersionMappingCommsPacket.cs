using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// ReferenceVersionMapping
    /// Contiruns reference data and the corresponding versions
    /// </summary>
    [Serializable]
    public class ReferenceVersionMappingCommsPacket
    {
        /// <summary>
        /// Index of the major version in m_data
        /// </summary>
        private const int INDEX_MAJORVERSION = 0;
        /// <summary>
        /// Index of the activation date time in m_data
        /// </summary>
        private const int INDEX_ACTIVATIONDATETIME = 1;
        /// <summary>
        /// Index of the publish date time in m_data
        /// </summary>
        private const int INDEX_PUBLISHDATETIME = 2;
        /// <summary>
        /// Index of the publish user in m_data
        /// </summary>
        private const int INDEX_PUBLISHUSER = 3;
        /// <summary>
        /// Index of the publish machine in m_data
        /// </summary>
        private const int INDEX_PUBLISHMACHINE = 4;
        /// <summary>
        /// Index of the group details in m_data
        /// </summary>
        private const int INDEX_GROUPDETAILS = 5;
        /// <summary>
        /// Holds CommsPacket Data
        /// </summary>
        public object[] m_data;

        /// <summary>
        /// ReferenceVersionMappingCommsPacket
        /// Constructor
        /// </summary>
        public ReferenceVersionMappingCommsPacket() { }

        /// <summary>
        /// ReferenceVersionMappingCommsPacket
        /// Constructor
        /// </summary>
        /// <param name="mapping">ReferenceVersionMapping</param>
        /// <param name="targetCommsVersion">Version of client to recieve</param>
        public ReferenceVersionMappingCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceVersionMapping mapping,
            int targetCommsVersion)
        {
            // Six slots addressed by the INDEX_ constants; the sending and receiving sides must
            // use the same indices, as the order of assignment below does not matter.
            m_data = new object[6];

            // The array is stored before it is filled, which works because the slot holds a
            // reference to the same array; an empty mapping sends a zero-length array.
            ReferenceGroupDetailsCommsPacket[] referenceGroupDetails =
                        new ReferenceGroupDetailsCommsPacket[mapping.Count];
            m_data[INDEX_GROUPDETAILS] = referenceGroupDetails;
            for (int i = 0; i < mapping.Count; i++)
            {
                referenceGroupDetails[i] = new ReferenceGroupDetailsCommsPacket(
                    (Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceVersionMapping.ReferenceGroupDetails)mapping[i],
                    targetCommsVersion);
            }

            m_data[INDEX_PUBLISHUSER] = mapping.PublishUser;
            m_data[INDEX_PUBLISHMACHINE] = mapping.PublishMachine;
            // Both times travel as UTC so a receiver in another time zone converts back to its own
            // local time, keeping the same instant.
            m_data[INDEX_PUBLISHDATETIME] = mapping.PublishDateTime.ToUniversalTime();
            m_data[INDEX_MAJORVERSION] = mapping.MajorVersion;
            m_data[INDEX_ACTIVATIONDATETIME] = mapping.ActivationDateTime.ToUniversalTime();
        }

        /// <summary>
        /// CreateReferenceVersionMapping
        /// Create main packet ReferenceVersionMapping from packet
        /// </summary>
        /// <param name="sourceCommsVersion">Version of client sending packet</param>
        /// <returns>ReferenceVersionMapping</returns>
        public Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceVersionMapping
            CreateReferenceVersionMapping(int sourceCommsVersion)
        {
            // The major version must be boxed as a long; an int in slot 0 makes this unboxing cast
            // throw.
            Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceVersionMapping mapping =
                new Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceVersionMapping((long)m_data[INDEX_MAJORVERSION]);

            // Converts the UTC value sent by the constructor back to local time on the receiving
            // machine.
            mapping.ActivationDateTime = ((DateTime)m_data[INDEX_ACTIVATIONDATETIME]).ToLocalTime();
            mapping.PublishDateTime = ((DateTime)m_data[INDEX_PUBLISHDATETIME]).ToLocalTime();
            mapping.PublishMachine = (string)m_data[INDEX_PUBLISHMACHINE];
            mapping.PublishUser = (string)m_data[INDEX_PUBLISHUSER];

            ReferenceGroupDetailsCommsPacket[] referenceGroupDetails =
                        (ReferenceGroupDetailsCommsPacket[])m_data[INDEX_GROUPDETAILS];
            // Groups are added in the order they were sent, so the rebuilt mapping keeps the
            // sender's ordering.
            for (int i = 0; i < referenceGroupDetails.Length; i++)
            {
                mapping.Add(referenceGroupDetails[i].CreateReferenceGroupDetails(sourceCommsVersion));
            }
            return mapping;
        }
    }//class ReferenceVersionMappingCommsPacket
}
