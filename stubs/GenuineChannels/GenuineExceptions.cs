// Stand-in for the exceptions of the outside Genuine Channels library that CommunicationsManager catches
// (namespace Belikov.GenuineChannels.GenuineExceptions).
using System;
using System.Runtime.Serialization;

namespace Belikov.GenuineChannels.GenuineExceptions
{
    [Serializable]
    public class ServerDidNotReply : Exception
    {
        public ServerDidNotReply(string message) : base(message) { }
        protected ServerDidNotReply(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class CanNotConnectToRemoteHost : Exception
    {
        public CanNotConnectToRemoteHost(string message) : base(message) { }
        protected CanNotConnectToRemoteHost(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class ClientDidNotReconnectWithinTimeOut : Exception
    {
        public ClientDidNotReconnectWithinTimeOut(string message) : base(message) { }
        protected ClientDidNotReconnectWithinTimeOut(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
