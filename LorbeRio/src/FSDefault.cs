using System;

namespace LorbeRio {
    /// <summary>
    /// The library's own serializer, registered first by every AsyncSockClient (wire index 0), for
    /// the library's wire objects: the SerializerSetObject handshake and the RPC objects. Being
    /// type-specific, it never becomes the generic fallback.
    /// </summary>
    public class FSDefault : BinSerial
    {
        public override string Name
        {
            get { return "FSDefault"; }
        }

        public override Type[] GetSerializableTypes() {
            return new Type[] { typeof(SerializerSetObject), typeof(CommunicationObject), typeof(MobCommunicationObject) };
        }
    }
}
