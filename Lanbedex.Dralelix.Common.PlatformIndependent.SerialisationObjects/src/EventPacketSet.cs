using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    /// <summary>
    /// Untyped list of EventPacket items, keyed by its first packet.
    /// </summary>
    [Serializable]
    public class EventPacketSet : System.Collections.ArrayList
    {
        public EventPacketSet() : base() { }

        public EventPacketSet(System.Collections.ICollection c) : base(c) { }

        public EventPacketKey EventPacketSetKey
        {
            get
            {
                // An empty set has a null key.
                if (this.Count > 0)
                    return ((EventPacket)this[0]).Key;
                return null;
            }
        }

        /// <summary>
        /// Two sets are equal when their first-packet keys are equal. An empty set's key is null,
        /// so it equals only another empty set.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is EventPacketSet)
                return Object.Equals(this.EventPacketSetKey, (obj as EventPacketSet).EventPacketSetKey);
            else
                return base.Equals(obj);
        }
    }
}
