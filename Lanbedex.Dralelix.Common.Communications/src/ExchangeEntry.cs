using System;
using Lanbedex.Dralelix.Common.Communications.MessageQueue;

namespace Lanbedex.Dralelix.Common.Communications
{
    /// <summary>
    /// This struct is used to exchange messages and their confirmation keys
    /// <para>Please note that opening this class up can cause security issues if an external person were
    /// to get a hold of the assembly containing this class.  The reason is that the packet is
    /// deserialised and may deserialise some other object other than a <see cref="TransportMessage"/>.</para>
    /// </summary>
    [Serializable]
    public struct ExchangeEntry
    {
        /// <summary>
        /// The list of new transport messages to either be sent to the server or the client.
        /// </summary>
        public TransportMessage[] messages;

        /// <summary>
        /// The list of confirmed message keys that can either be transported to the server or to the client.
        /// </summary>
        public Int64[] confirmedKeys;
    }
}
