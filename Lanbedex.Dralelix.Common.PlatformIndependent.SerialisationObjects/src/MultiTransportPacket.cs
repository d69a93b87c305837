namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    /// <summary>
    /// The general purpose multi transport packet
    /// </summary>
    public class MultiTransportPacket
    {
        /// <summary>
        /// The transport packets
        /// </summary>
        private object[] transportPackets;

        /// <summary>
        /// Initializes a new instance of the MultiTransportPacket class.
        /// </summary>
        /// <param name="array">The array to be packaged</param>
        public MultiTransportPacket(params object[] array)
        {
            // A null or empty argument leaves TransportPackets null rather than an empty array.
            if (array != null && array.GetLength(0) > 0)
            {
                transportPackets = new object[array.GetLength(0)];
                // Only the array is copied; the packets inside it are the same objects the caller
                // passed.
                array.CopyTo(transportPackets, 0);
            }
        }

        /// <summary>
        /// Gets the transport packets
        /// </summary>
        public object[] TransportPackets
        {
            get
            {
                return transportPackets;
            }
        }
    }
}
