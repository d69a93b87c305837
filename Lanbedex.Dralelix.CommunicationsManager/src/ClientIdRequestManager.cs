/*
 * Fetches a client id from the general services server, either through an event-driven request
 * with a bounded wait or through a blocking call. GetClientIdFromServer subscribes
 * OnClientIdRequestResult and sets the state to ClientIdRequest. It then starts and sends the
 * request and blocks on m_waitObject until the callback stores the id and signals, or until the
 * timeout passes. Afterwards it unsubscribes, disconnects if still connected, and returns the id
 * only when the state reached ClientIdReceived. Both paths return null on failure.
 */
namespace Lanbedex.Dralelix.CommunicationsManager
{
    using Lanbedex.Dralelix.Common;
    using Lanbedex.Dralelix.GeneralServices.Interfaces;
    using System;
    using System.Threading;

    internal class ClientIdRequestManager : IDisposable
    {
        private bool m_isDispose;
        /// <summary>
        /// WaitOne takes milliseconds, so 0x2710 gives a wait of 10,000 ms, or 10 seconds, for the
        /// server reply.
        /// </summary>
        private const int TIMEOUT = 0x2710;
        private Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ClientId m_clientId;
        private GeneralServicesConnectionManager m_generalServicesConnectionManager;
        private IGeneralServicesManager m_generalServicesManager;
        /// <summary>
        /// Shared with the callback. It becomes ClientIdReceived only inside
        /// OnClientIdRequestResult, so after the wait it tells whether a reply actually came.
        /// </summary>
        private ClientIdRequestManager.OperationState m_operationState;
        private ManualResetEvent m_waitObject;

        public ClientIdRequestManager(IGeneralServicesManager generalServicesManager, GeneralServicesConnectionManager generalServicesConnectionManager)
        {
            this.m_generalServicesManager = generalServicesManager;
            this.m_generalServicesConnectionManager = generalServicesConnectionManager;
            this.m_waitObject = new ManualResetEvent(false);
        }

        ~ClientIdRequestManager()
        {
            this.Dispose();
        }

        /// <summary>
        /// Only sets the flag and suppresses finalization; the wait handle is not closed and no
        /// event handler is detached here.
        /// </summary>
        public void Dispose()
        {
            if (!this.m_isDispose)
            {
                this.m_isDispose = true;
                GC.SuppressFinalize(this);
            }
        }

        public Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ClientId GetClientIdFromServer()
        {
            try
            {
                GeneralServicesConnectionManager.ClientIdRequestDelegate clientIdDelegate = null;
                clientIdDelegate = new GeneralServicesConnectionManager.ClientIdRequestDelegate(this.OnClientIdRequestResult);
                this.m_generalServicesConnectionManager.OnClientIdRequestResult += clientIdDelegate;
                // Set before the request goes out, so that a reply arriving at once passes the
                // callback's state check instead of being ignored.
                this.m_operationState = ClientIdRequestManager.OperationState.ClientIdRequest;
                this.m_generalServicesConnectionManager.StartRequestClientId();
                this.m_generalServicesConnectionManager.RequestClientId();
                // The bool WaitOne returns is not used; success is judged afterwards from
                // m_operationState.
                this.m_waitObject.WaitOne(TIMEOUT, false);
                // Unsubscribed before the state check, so replies arriving later no longer reach
                // this instance.
                this.m_generalServicesConnectionManager.OnClientIdRequestResult -= clientIdDelegate;
                if (this.m_generalServicesConnectionManager.IsConnected())
                {
                    this.m_generalServicesConnectionManager.Disconnect();
                }
                if (this.m_operationState != ClientIdRequestManager.OperationState.ClientIdReceived)
                {
                    MMTrace.TraceInformation("Timed out trying to get ClientId from General Services Server");
                    return null;
                }
                return this.m_clientId;
            }
            catch (Exception)
            {
                // Any exception is turned into the same null as a timeout, without a trace
                // message.
                return null;
            }
            finally
            {
                // Runs on every way out of the try, including the early null return and
                // exceptions, pairing with StartRequestClientId.
                this.m_generalServicesConnectionManager.EndRequestClientId();
            }
        }

        /// <summary>
        /// Blocking alternative with no event, state or timeout of its own: RequestClientIdSync
        /// fills retVal using the parameters from GetClientIdRequestParameters, and any error is
        /// traced and gives null.
        /// </summary>
        public Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ClientId GetClientIdFromServerSync()
        {
            Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ClientId retVal = null;
            try
            {
                this.m_generalServicesConnectionManager.RequestClientIdSync(this.m_generalServicesConnectionManager.GetClientIdRequestParameters(), out retVal);
            }
            catch (Exception exception)
            {
                MMTrace.TraceError("ClientIdRequestManager:GetClientIdFromServer: Error " + exception.Message, TraceCategory.Default);
                return null;
            }
            return retVal;
        }

        /// <summary>
        /// Acts only while the state is ClientIdRequest, so a second reply cannot overwrite
        /// m_clientId once the first has been taken.
        /// </summary>
        private void OnClientIdRequestResult(Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ClientId clientId)
        {
            if (this.m_operationState == ClientIdRequestManager.OperationState.ClientIdRequest)
            {
                MMTrace.TraceInformation("Got ClientId from General Services server");
                this.m_operationState = ClientIdRequestManager.OperationState.ClientIdReceived;
                this.m_clientId = clientId;
                this.m_waitObject.Set();
            }
        }

        private enum OperationState
        {
            None,
            ClientIdRequest,
            ClientIdReceived
        }
    }
}
