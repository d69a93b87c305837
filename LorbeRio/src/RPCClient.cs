/*
 * Routes each received CommunicationObject through DataReceived and then RpcHandler, on the parent
 * control's thread when one was given; every other object takes the base class's path unchanged.
 */
using System;
using System.Windows.Forms;

namespace LorbeRio {
    /// <summary>
    /// An AsyncSockClient that raises RpcHandler for each CommunicationObject it receives (other
    /// objects still go to DataReceivedHandler).
    /// </summary>
    public class RPCClient : AsyncSockClient
    {
        public event EventHandler RpcHandler;

        public RPCClient(Control ctl) : base(ctl) {
        }

        protected override void ProcessReceivedData(object obj) {
            if (!(obj is CommunicationObject)) {
                base.ProcessReceivedData(obj);
                return;
            }
            try {
                DataReceived(obj);
                // Control.Invoke blocks this receiving thread until the handler has run, and an
                // exception from it comes back here and becomes an error status.
                if (ParentControlRef != null)
                    ParentControlRef.Invoke(RpcHandler);
                else if (RpcHandler != null)
                    RpcHandler(this, EventArgs.Empty);
            }
            catch (Exception e) {
                AddStatusMessage(status.error, "RPCClient.ProcessReceivedData: " + e.Message, "ProcessReceivedData");
            }
        }
    }
}
