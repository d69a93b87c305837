using System;
using System.Data;

namespace Lanbedex.Dralelix.Common.Communications
{
    // Remote interface published by the client and called by the general services server. It serves callbacks.
    [Serializable]
    public abstract class IClientGeneralInterface : MarshalByRefObject
    {
        /// <summary>
        /// A DataSet is serializable and not MarshalByRefObject, so the log travels by value.
        /// </summary>
        public abstract void SendMessageLog(DataSet messageLogDS);

        public abstract void SendClientId(uint clientId);
    }
}
