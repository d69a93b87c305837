/*
 * Serializable ArrayList of notification packets, with a key taken from the first element.
 */
using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    [Serializable]
    public class NotificationPacketSet : System.Collections.ArrayList
    {
        public NotificationPacketSet() : base() { }
        public NotificationPacketSet(System.Collections.ICollection c) : base(c) { }


        /// <summary>
        /// Casts element 0 to NotificationPacket and returns its key object, or null when the set
        /// is empty. No other element is read.
        /// </summary>
        public NotificationPacketKey EventPacketSetKey
        {
            get
            {
                if (this.Count > 0)
                    return ((NotificationPacket)this[0]).Key;
                return null;
            }
        }
    }
}
