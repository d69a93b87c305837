// Stand-in for the Dralelix business model server (not in the tree).
using System;

namespace DralelixServers
{
    public class BusinessModelServer : PollServer
    {
        public BusinessModelServer(ServerState state) : base("BusinessModelServer", state)
        {
        }

        protected override void Handle(uint clientId, object transportPacket)
        {
        }
    }
}
