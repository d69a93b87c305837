/*
 * Brings the local reference data store up to date with the reference data server.
 * UpdateReferenceDataStore polls for a connection, asks the server for the latest major version
 * and compares it with the store's. It fetches a new version mapping when they differ, or falls
 * back to the cached mapping when the server gives no answer. It then requests each required or
 * invalid reference group. Each server request subscribes a handler to a connection-manager event,
 * sets m_operatingState, sends, and blocks on a wait handle or semaphore. The handler signals it,
 * accepting a reply only when the state matches the pending request.
 */
namespace Lanbedex.Dralelix.CommunicationsManager
{
    using Lanbedex.Dralelix.Common;
    using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
    using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading;

    internal class ReferenceGroupRequestManager : IDisposable
    {
        /// <summary>
        /// Counts arrived groups: created with count 0 and a maximum equal to the batch size.
        /// SendReferenceGroupToClient releases one per group received, and the requester waits once
        /// per group.
        /// </summary>
        private Semaphore m_pendingGroupRequests;
        private ReferenceDataServerConnectionManger m_referenceConnectionManager;
        private IReferenceDataStore m_referenceGroupManager;
        /// <summary>
        /// Shared between the request methods and the event handlers; each handler acts only while
        /// this holds its matching Request value.
        /// </summary>
        private ReferenceGroupRequestManager.OperationState m_operatingState;
        private bool m_isDisposed;
        /// <summary>
        /// Signalled for the major version reply; m_secondWaitObject serves the mapping reply, so
        /// the two requests use separate handles.
        /// </summary>
        private ManualResetEvent m_waitObject;
        private ManualResetEvent m_secondWaitObject;
        /// <summary>
        /// Written by HandleReceivedMajorVersionMapping and read by the requester after its wait,
        /// as m_lastestMajorVersion is for the version reply.
        /// </summary>
        private ReferenceVersionMapping m_referenceLatestVersion;
        private long m_lastestMajorVersion;
        /// <summary>
        /// Each server wait is capped at 60 seconds.
        /// </summary>
        private const int TIMEOUT = 60000; //in milli
        /// <summary>
        /// Connection polling sleeps at most 20 times for 500 ms, so it gives up on the connection
        /// after about 10 seconds.
        /// </summary>
        private const int SERVER_CONNECT_RETRY_TIME = 500;
        private const int SERVER_CONNECT_RETRY_COUNT = 20;
        private StatusMessageDelegate m_statusMessageHandler;

        /// <summary>
        /// Both accessors are synchronized on the instance, so concurrent subscribe and unsubscribe
        /// calls do not lose handlers.
        /// </summary>
        internal event StatusMessageDelegate OnStatusMessage
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_statusMessageHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_statusMessageHandler -= value;
            }
        }
        /// <summary>
        /// Drops references and marks the instance disposed, but does not close the wait handles or
        /// the semaphore.
        /// </summary>
        public void Dispose()
        {
            if (!this.m_isDisposed)
            {
                this.m_referenceConnectionManager = null;
                this.m_referenceGroupManager = null;
                this.m_isDisposed = true;
                this.m_waitObject = null;
                GC.SuppressFinalize(this);
            }
        }

        public ReferenceGroupRequestManager(IReferenceDataStore referenceDataStore, ReferenceDataServerConnectionManger referenceConnectionManager)
        {
            this.m_referenceConnectionManager = referenceConnectionManager;
            this.m_referenceGroupManager = referenceDataStore;
            this.m_operatingState = ReferenceGroupRequestManager.OperationState.None;
            this.m_waitObject = new ManualResetEvent(false);
            this.m_secondWaitObject = new ManualResetEvent(false);
            this.m_isDisposed = false;
        }

        ~ReferenceGroupRequestManager()
        {
            this.Dispose();
        }

        /// <summary>
        /// Returns Success whenever a version mapping was obtained, from the server or the cache.
        /// Later failures to fetch or validate groups change the local success flag but not the
        /// value returned.
        /// </summary>
        public ReferenceGroupRequestResult.RefGroupRequest UpdateReferenceDataStore()
        {
            bool success = true;
            bool updateRequired = false;
            ReferenceGroupRequestResult.RefGroupRequest result = ReferenceGroupRequestResult.RefGroupRequest.Failure;


            // Paired with the EndMajorReferenceGroupVersionRequest call just before return; the
            // helper methods also make their own start and end calls.
            this.m_referenceConnectionManager.StartMajorReferenceGroupVersionRequest();

            ReferenceVersionMapping latestVersion = null;
            long latestMajorVersion = 0;

            // If the connection never comes up, GetLastestMajorVersionServer sends nothing and
            // returns false, so the cached mapping is used.
            this.m_referenceConnectionManager.Start();
            for (int serverconnectcount = 0;
                 !m_referenceConnectionManager.IsConnected() && serverconnectcount < SERVER_CONNECT_RETRY_COUNT; serverconnectcount++)
            {
                Thread.Sleep(SERVER_CONNECT_RETRY_TIME);
            }
            // Also false when the server does not answer within TIMEOUT.
            if (!GetLastestMajorVersionServer(out latestMajorVersion))
            {
                //can't connect to server, use client cache
                result = this.m_referenceGroupManager.GetMajorVersionMapping(out latestVersion);
                // In the cache branch updateRequired stays false, so the version is recorded again
                // only if groups are fetched later.
                if (result != ReferenceGroupRequestResult.RefGroupRequest.Success)
                {
                    success = false;
                }
            }
            else
            {
                //get client major version
                long clientMajorVersion;
                result = this.m_referenceGroupManager.GetMajorVersion(out clientMajorVersion);
                if (result == ReferenceGroupRequestResult.RefGroupRequest.Success)
                {
                    // For example, a store at version 3 and a server at 4 fetch the mapping for 4
                    // and record it. Equal versions reuse the stored mapping.
                    if (clientMajorVersion != latestMajorVersion)
                    {
                        success = this.GetLastestMajorVersionMappingServer(out latestVersion, latestMajorVersion);
                        if (success)
                        {
                            m_referenceGroupManager.RecordVersion(latestVersion);
                            updateRequired = true;
                        }
                        else
                        {
                            result = ReferenceGroupRequestResult.RefGroupRequest.Failure;
                        }
                    }
                    else
                    {
                        result = this.m_referenceGroupManager.GetMajorVersionMapping(out latestVersion);
                        success = result == ReferenceGroupRequestResult.RefGroupRequest.Success;
                    }
                }
                else
                {
                    // The store could not report its version, so the mapping is fetched from the
                    // server. result keeps the store's non-success value until the success check
                    // below replaces it.
                    success = this.GetLastestMajorVersionMappingServer(out latestVersion, latestMajorVersion);
                    updateRequired = true;
                }
            }


            //we should have a latest version mapping, update it.
            if (success)
            {
                // Every mapping obtained, whether fetched or cached, is stored before the groups
                // it requires are worked out.
                m_referenceGroupManager.StoreInitialMapping(latestVersion);
                result = ReferenceGroupRequestResult.RefGroupRequest.Success;
            }


            //we should now have a latest version mapping
            if ( result == ReferenceGroupRequestResult.RefGroupRequest.Success)
            {
                List<RequestReferenceGroup> requiredReferenceGroups = null;
                success = m_referenceGroupManager.GetRequiredReferenceGroups(latestVersion, out requiredReferenceGroups);
                // An empty list means every group is already held, so no request is made.
                if (success && requiredReferenceGroups.Count > 0)
                {
                    updateRequired = true;
                    success = GetRequiredReferenceGroupsServer(requiredReferenceGroups);
                }

                if (success)
                {
                    //validate the stored reference groups
                    bool revalidate = true;
                    // Each pass fetches the groups reported invalid and validates again. It stops
                    // when none are invalid, validation fails or a fetch returns false.
                    while (revalidate)
                    {
                        SortedList<string, RequestReferenceGroup> invalidGroups;
                        if (m_referenceGroupManager.ValidateStoredReferenceGroups(latestVersion, out invalidGroups))
                        {
                            if (invalidGroups.Count > 0)
                            {

                                updateRequired = true;
                                // The list from GetRequiredReferenceGroups is reused, cleared and
                                // refilled with the groups reported invalid on this pass.
                                requiredReferenceGroups.Clear();
                                for (int ii = 0; ii < invalidGroups.Count; ii++)
                                {
                                    requiredReferenceGroups.Add(invalidGroups.Values[ii]);
                                }
                                if (!GetRequiredReferenceGroupsServer(requiredReferenceGroups))
                                {
                                    revalidate = false;
                                }
                            }
                            else
                            {
                                revalidate = false;
                            }
                        }
                        else
                        {
                            revalidate = false;
                        }
                    }
                }

                if (success)
                {
                    // Validation outcome does not affect success here. The version is recorded
                    // only when something changed: a new mapping, fetched groups, or refetched
                    // invalid groups.
                    if (updateRequired)
                    {
                        m_referenceGroupManager.RecordVersion(latestVersion);
                    }
                }
            }
            // The connection is closed after every run, whatever the outcome.
            if (this.m_referenceConnectionManager.IsConnected())
            {
                this.m_referenceConnectionManager.Disconnect();
            }

            this.m_referenceConnectionManager.EndMajorReferenceGroupVersionRequest();
            return result;
        }
        
        
        
        /// <summary>
        /// Gets the latest major version from General Services.
        /// </summary>
        private bool GetLastestMajorVersionServer(out long mappingVersion)
        {
            // -1 is returned when no request is made, for example when not connected or when
            // either dependency is null.
            bool retval = false;
            mappingVersion = -1;
            try
            {

                if (m_referenceConnectionManager != null && m_referenceGroupManager != null &&
                    m_referenceConnectionManager.IsConnected())
                {
                    ReferenceDataServerConnectionManger.SendMajorVersionToClient sendMajorVersionToClient
                        = new ReferenceDataServerConnectionManger.SendMajorVersionToClient(
                            this.HandleReceivedMajorVersion);
                    this.m_referenceConnectionManager.OnSendMajorVersionToClient += sendMajorVersionToClient;
                    // A manual-reset event stays signalled after an earlier reply, so it must be
                    // reset or WaitOne would return at once.
                    this.m_waitObject.Reset();
                    // Set before sending, so a reply arriving immediately is accepted by
                    // HandleReceivedMajorVersion.
                    this.m_operatingState = OperationState.MajorVersionRequest;
                    this.m_referenceConnectionManager.StartMajorReferenceGroupVersionRequest();
                    this.m_referenceConnectionManager.MajorReferenceGroupVersionRequest();
                    this.m_waitObject.WaitOne(TIMEOUT, false);
                    this.m_referenceConnectionManager.OnSendMajorVersionToClient -= sendMajorVersionToClient;
                    if ((this.m_operatingState == OperationState.MajorVersionReceived))
                    {
                        mappingVersion = m_lastestMajorVersion;
                        retval = true;
                    }
                    else
                    {
                        MMTrace.TraceInformation("Failed to get Major Version From Server.", TraceCategory.Default);
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions propagate to the caller; the finally block still ends the version
                // request.
                throw exception;
            }
            finally
            {
                this.m_referenceConnectionManager.EndMajorReferenceGroupVersionRequest();
            }

            return retval;
        }

        /// <summary>
        /// Gets the latest version mapping from General Services.
        /// </summary>
        private bool GetLastestMajorVersionMappingServer(out ReferenceVersionMapping mapping, long majorVersion)
        {
            bool retVal = false;
            mapping = null;
            try
            {
                
                if (m_referenceConnectionManager != null && m_referenceGroupManager != null &&
                    m_referenceConnectionManager.IsConnected())
                {
                    ReferenceDataServerConnectionManger.SendMajorVersionMappingToClient sendMajorVersionMappingToClient
                        = new ReferenceDataServerConnectionManger.SendMajorVersionMappingToClient(
                            this.HandleReceivedMajorVersionMapping);
                    this.m_referenceConnectionManager.OnSendMajorVersionMappingToClient +=
                        sendMajorVersionMappingToClient;
                    // Same pattern as the major version request, but on the second event, so a
                    // late version reply cannot satisfy this wait.
                    this.m_secondWaitObject.Reset();
                    this.m_operatingState = OperationState.ReferenceMappingRequest;
                    this.m_referenceConnectionManager.StartMajorReferenceGroupVersionRequest();                    
                    // The server is asked for the mapping of the given major version, which is the
                    // one GetLastestMajorVersionServer reported.
                    this.m_referenceConnectionManager.MajorReferenceGroupVersionMappingRequest(majorVersion);
                    this.m_secondWaitObject.WaitOne(TIMEOUT, false);
                    this.m_referenceConnectionManager.OnSendMajorVersionMappingToClient -=
                        sendMajorVersionMappingToClient;
                    if ((this.m_operatingState == OperationState.ReferenceMappingRecieved))
                    {
                        mapping = m_referenceLatestVersion;
                        retVal = true;
                    }
                    else
                    {
                        MMTrace.TraceInformation("Failed to get Major Version Mapping From Server.",
                                                 TraceCategory.Default);
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                this.m_referenceConnectionManager.EndMajorReferenceGroupVersionRequest();
            }

            return retVal;
        }

        /// <summary>
        /// Get the required list of Reference Groups from the Server
        /// </summary>
        private bool GetRequiredReferenceGroupsServer(List<RequestReferenceGroup> requiredReferenceGroups)
        {
            // Stays false when not connected, so nothing is requested.
            bool retVal = false;


            ReferenceDataServerConnectionManger.SendReferenceGroupToClient sendReferenceGroup =
                new ReferenceDataServerConnectionManger.SendReferenceGroupToClient(SendReferenceGroupToClient);

            try
            {
                if (this.m_referenceConnectionManager.IsConnected())
                {
                    this.m_referenceConnectionManager.OnSendReferenceGroupToClient += sendReferenceGroup;
                    ShowStatusMessage(Resources.String_RequestingReferenceroups);
                    string requestingMessage = Resources.String_MakingRequest + " ";
                    this.m_referenceConnectionManager.StartReferenceGroupRequest();
                    // A new semaphore per call, sized to this batch; all requests are sent before
                    // any wait begins.
                    m_pendingGroupRequests = new Semaphore(0, requiredReferenceGroups.Count);
                    for (int ii = 0; ii < requiredReferenceGroups.Count; ii++)
                    {
                        this.m_referenceConnectionManager.ReferenceGroupRequest(requiredReferenceGroups[ii]);
                        MMTrace.TraceInformation("Making request " + requiredReferenceGroups[ii].ReferenceGroupName);
                        ShowStatusMessage(requestingMessage + requiredReferenceGroups[ii].ReferenceGroupName);
                    }

                    retVal = true;
                    for (int ii = 0; ii < requiredReferenceGroups.Count; ii++)
                    {
                        // There is one wait per request, each limited to TIMEOUT. For example, 3
                        // groups wait at most 180 seconds in total. A group that never came makes
                        // the request fail.
                        if (!m_pendingGroupRequests.WaitOne(TIMEOUT, false))
                        {
                            retVal = false;
                        }
                    }
                                        
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
            finally
            {
                // Runs on every path out of the try, so group replies stop reaching the store once
                // this batch is done.
                this.m_referenceConnectionManager.OnSendReferenceGroupToClient -= sendReferenceGroup;
            }

            return retVal;
        }


        /// <summary>
        /// handle the returned major version.
        /// </summary>
        private void HandleReceivedMajorVersion(long mapping)
        {
            // A reply outside a pending version request is ignored, and the state moves to
            // Received before the waiter is woken.
            if (this.m_operatingState == OperationState.MajorVersionRequest)
            {
                this.m_lastestMajorVersion = mapping;
                this.m_operatingState = ReferenceGroupRequestManager.OperationState.MajorVersionReceived;
                this.m_waitObject.Set();
                MMTrace.TraceInformation("Got Major Version From Server.", TraceCategory.Default);
            }
        }

        /// <summary>
        /// handle the returned major version mapping.
        /// </summary>
        private void HandleReceivedMajorVersionMapping(ReferenceVersionMapping mapping)
        {
            // A mapping arriving while no mapping request is pending is dropped, leaving
            // m_referenceLatestVersion unchanged.
            if (this.m_operatingState == OperationState.ReferenceMappingRequest)
            {
                this.m_referenceLatestVersion = mapping;
                this.m_operatingState = ReferenceGroupRequestManager.OperationState.ReferenceMappingRecieved;
                this.m_secondWaitObject.Set();
                MMTrace.TraceInformation("Got Major Version Mapping From Server.", TraceCategory.Default);
            }
        }

        /// <summary>
        /// SendReferenceGroupToClient
        /// </summary>
        /// <param name="refObject"></param>
        public void SendReferenceGroupToClient(ReferenceGroupGenericObject refObject)
        {
            // A null group is neither stored nor counted, so the requester's wait for that slot
            // runs into the timeout and the batch reports false.
            if (refObject != null)
            {
                m_referenceGroupManager.SubmitReferenceGroup(refObject);
                m_pendingGroupRequests.Release(1);
            }
        }

        private void ShowStatusMessage(string statusMessage)
        {
            // With no subscribers the message is simply dropped.
            if (this.m_statusMessageHandler != null)
            {
                this.m_statusMessageHandler(statusMessage);
            }
        }

        private enum OperationState
        {
            None,
            MajorVersionRequest,
            MajorVersionReceived,
            ReferenceGroupRequest,
            ReferenceGroupReceived,
            ReferenceMappingRequest,
            ReferenceMappingRecieved
        }
    }
}
