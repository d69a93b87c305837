using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.Communications
{
    // Remote interface published by the client and called by the event server. It serves callbacks.
    [Serializable]
    public abstract class IClientEventInterface : MarshalByRefObject
    {
        /// <summary>
        /// Because this derives from MarshalByRefObject, calls made through a remote reference run
        /// in the process that published the object.
        /// </summary>
        public abstract void NotifyClientEventServerBusy();

        public abstract void NotifyClientEventServerReady();

        public abstract void SendEventsToClient(EventPacketSet eventPacketSet);

        public abstract void SendEventAckToClient(EventPacketKey epKey);
    }
}
