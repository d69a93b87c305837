using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets
{
    /// <summary>
    /// PositionReadingCommsPacket
    /// Root packet for PositionReadingCommsPacket
    /// </summary>
    [Serializable]
    public class PositionReadingCommsPacket
    {
        /// <summary>
        /// Index of the X position in m_data
        /// </summary>
        private const int INDEX_XPOSITION = 0;
        /// <summary>
        /// Index of the Y position in m_data
        /// </summary>
        private const int INDEX_YPOSITION = 1;
        /// <summary>
        /// Index of the Z position in m_data
        /// </summary>
        private const int INDEX_ZPOSITION = 2;
        /// <summary>
        /// Index of the visible satellites in m_data
        /// </summary>
        private const int INDEX_VISIBLESATELLITES = 3;
        /// <summary>
        /// Index of the position system in m_data
        /// </summary>
        private const int INDEX_POSITIONSYSTEM = 4;
        /// <summary>
        /// Index of the cumulative distance in m_data
        /// </summary>
        private const int INDEX_CUMULATIVEDISTANCE = 5;
       
        /// <summary>
        /// Holds CommsPacket Data
        /// </summary>
        public object[] m_data;

        /// <summary>
        /// PositionReadingCommsPacket
        /// Constructor
        /// </summary>
        public PositionReadingCommsPacket() { }

        /// <summary>
        /// PositionReadingCommsPacket
        /// Copy Constructor
        /// </summary>
        /// <param name="pr">PositionReading to copy</param>
        /// <param name="targetCommsVersion">Version of client to recieve</param>
        public PositionReadingCommsPacket(Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.PositionReading pr,
            int targetCommsVersion)
        {
            // Six slots in the order of the INDEX_ constants: X, Y, Z, satellites, position
            // system, cumulative distance.
            m_data = new object[6];

            m_data[INDEX_XPOSITION] = pr.XPosition;
            m_data[INDEX_YPOSITION] = pr.YPosition;
            m_data[INDEX_ZPOSITION] = pr.ZPosition;
            m_data[INDEX_VISIBLESATELLITES] = pr.VisibleSatellites;
            // Position system must be a string, as the receiver casts slot 4 to string.
            m_data[INDEX_POSITIONSYSTEM] = pr.PositionSystem;
            m_data[INDEX_CUMULATIVEDISTANCE] = pr.CumulativeDistance;
        }

        /// <summary>
        /// CreatePositionReading
        /// Create main pkt PositionReading from packet
        /// </summary>
        /// <param name="sourceCommsVersion">Version of client sending packet</param>
        /// <returns>CreatePositionReading</returns>
        public Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.PositionReading CreatePositionReading(int sourceCommsVersion)
        {
            // Only the six packed fields travel; the four zero arguments and the false flag are
            // fixed values on every rebuilt reading.
            Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.PositionReading pr =
                new Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.PositionReading((double)m_data[INDEX_XPOSITION],
                (double)m_data[INDEX_YPOSITION], (double)m_data[INDEX_ZPOSITION], (int)m_data[INDEX_VISIBLESATELLITES], (string)m_data[INDEX_POSITIONSYSTEM], 0, 0, 0, 0, (double)m_data[INDEX_CUMULATIVEDISTANCE], false);
            return pr;
        }
    }//class PositionReadingCommsPacket
}
