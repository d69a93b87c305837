using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    /// <summary>
    /// The common interface for all types of packets to be transmitted by the SocketStorePacket;
    /// </summary>
    public interface ICommonPacket
    {
        /// <summary>
        /// This property is used to uniquely identify a packet in the store.
        /// </summary>
        long Key { get; set; }
        /// <summary>
        /// This property is used to indicate how old a packet can be before it gets marked for deletion.
        /// </summary>
        TimeSpan LifeTime { get; set; }
    }
}
