/*
 * Serializable ArrayList for connected-client records, with a key read from its first element.
 */
using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    [Serializable]
    public class ConnectedClientInformationSet : System.Collections.ArrayList
    {
        public ConnectedClientInformationSet() : base() { }

        public ConnectedClientInformationSet(System.Collections.ICollection c) : base(c) { }

        /// <summary>
        /// Casts element 0 to EventPacket and returns its Key. Later elements are not inspected,
        /// and an empty set gives null.
        /// </summary>
        public EventPacketKey EventPacketSetKey
        {
            get
            {
                if (this.Count > 0)
                    return ((EventPacket)this[0]).Key;
                return null;
            }
        }
    }
}
