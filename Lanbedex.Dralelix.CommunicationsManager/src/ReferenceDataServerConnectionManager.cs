/*
 * Connects a client to the reference data server by turning pending requests from an
 * IReferenceDataStore into transport packets and routing the server's replies back. Outgoing work
 * comes from two places: FillTxQueue pulls queued requests from the store into the transmit queue,
 * and the internal request methods send packets straight away. Each reply is dispatched on its
 * message type, taken off the retry list by its RequestPacketKey, and passed either to a
 * subscriber of one of the three events or, when there is none, to the store.
 * MarkPacketAsProcessed then tells the store the outcome under the same key the store used for the
 * request. The m_doingInitialRequest flag, set by the Start methods and cleared by
 * EndMajorReferenceGroupVersionRequest, stops OnConnectTasks from running its reconnect steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Lanbedex.Dralelix.Common.Communications;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.CommunicationsManager.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;

using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;

namespace Lanbedex.Dralelix.CommunicationsManager
{
    internal class ReferenceDataServerConnectionManger : CommunicationsConnectionManager
    {
        public delegate void SendMajorVersionToClient(long mappingVersion);

        /// <summary>
        /// Raised with the latest published major version, including values of -1 or less when the
        /// server has none. The Synchronized accessors lock on the instance, so concurrent
        /// subscribes and unsubscribes cannot lose an update to the backing delegate.
        /// </summary>
        public event SendMajorVersionToClient OnSendMajorVersionToClient
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { subSendMajorVersionToClient += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { subSendMajorVersionToClient -= value; }
        }

        private SendMajorVersionToClient subSendMajorVersionToClient;

        public delegate void SendMajorVersionMappingToClient(
            ReferenceVersionMapping mapping);

        /// <summary>
        /// Raised with a version mapping reply. While it has a subscriber, the mapping goes only to
        /// the subscriber and the store never receives it.
        /// </summary>
        public event SendMajorVersionMappingToClient OnSendMajorVersionMappingToClient
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { subSendMajorVersionMappingToClient += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { subSendMajorVersionMappingToClient -= value; }
        }

        private SendMajorVersionMappingToClient subSendMajorVersionMappingToClient;

        public delegate void SendReferenceGroupToClient(ReferenceGroupGenericObject refObject);

        /// <summary>
        /// Raised with each reference group that is returned. While it has a subscriber, the group
        /// is not submitted to the store.
        /// </summary>
        public event SendReferenceGroupToClient OnSendReferenceGroupToClient
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { subSendReferenceGroupToClient += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { subSendReferenceGroupToClient -= value; }
        }

        private SendReferenceGroupToClient subSendReferenceGroupToClient;

        private string m_applictionType;
        /// <summary>
        /// True while a caller-driven initial request sequence is running; while it is true,
        /// OnConnectTasks does nothing.
        /// </summary>
        private bool m_doingInitialRequest = false;
        /// <summary>
        /// The store is both the source of pending requests and the destination for results and
        /// request process states.
        /// </summary>
        IReferenceDataStore m_referenceStoreManager;

        public ReferenceDataServerConnectionManger(
            IReferenceDataStore referenceDataStore,
            IGeneralServicesManager generalServicesManager, string applicationType) :
            base("ReferenceDataServerConnectionManager",
            generalServicesManager,
            ConnectionSubsystem.ReferenceData)
        {
            m_applictionType = applicationType;
            m_referenceStoreManager = referenceDataStore;
        }


        /// <summary>
        /// Fills the transmit queue only up to MaxQueueSize, less the space held back by the
        /// caller. For example, a maximum of 100 with 60 queued and 10 held back gives 30; with 90
        /// queued the result is 0, so nothing is added and 0 is returned.
        /// </summary>
        protected override int FillTxQueue(int restrictQueueSizeByThisMuch)
        {
            int queueSize = 0;
            lock (m_txQueue.SyncRoot)
            {
                queueSize = m_txQueue.Count;
            }

            int sizeToAllow = m_transmitQueueConfiguration.MaxQueueSize - queueSize - restrictQueueSizeByThisMuch;
            int numAdded = 0;
            if (sizeToAllow <= 0)
            {
                MMTrace.TraceInformation(TraceCategory.NORMAL,
                    "ReferenceDataCommunicationsManager: Did not fill tx queue due to retry queue size");
                return 0;
            }

            numAdded = AddRequestsToTxQueue(sizeToAllow);
            return numAdded;
        }

        /// <summary>
        /// Every exception is logged as CCM_0001, traced and not rethrown. This includes a null
        /// reference when the object is not a ReferenceDataServerTransportPacket. Message types
        /// without a case are ignored.
        /// </summary>
        protected override void ProcessIncomingPacket(object incomingObject)
        {
            try
            {
                ReferenceDataServerTransportPacket serverTransportPacket = incomingObject as ReferenceDataServerTransportPacket;

                MMTrace.TraceInformation("ReferenceDataServerConnectionManager:ProcessIncomingPacket - " + serverTransportPacket.Message);

                switch (serverTransportPacket.Message)
                {
                    case ReferenceDataServerTransportPacket.MessageType.SendReferenceGroup:
                        ProcessClientRequestResultPacket(serverTransportPacket);
                        break;
                    case ReferenceDataServerTransportPacket.MessageType.SendLastPublishedMajorVersion:
                        ProcessLastPublishedMajorVersionPacket(serverTransportPacket);
                        break;
                    case ReferenceDataServerTransportPacket.MessageType.SendReferenceVersionMapping:
                        ProcessSendReferenceVersionMappingPacket(serverTransportPacket);
                        break;
                    case ReferenceDataServerTransportPacket.MessageType.ReferenceGroupChangedNotification:
                        ProcessReferenceGroupChangeNotificationPacket(serverTransportPacket);
                        break;
                    case ReferenceDataServerTransportPacket.MessageType.MajorVersionPublishedNotification:
                        ProcessMajorVersionPublishedNotificationPacket(serverTransportPacket);
                        break;
                    case ReferenceDataServerTransportPacket.MessageType.SendReferenceGroupChecksum:
                        ProcessSendReferenceGroupChecksumPacket(serverTransportPacket);
                        break;
                }

            }
            catch (Exception ex)
            {
                WriteErrorToLog("CCM_0001", ex.ToString());
                MMTrace.TraceError(TraceCategory.NORMAL, ex.ToString());
            }



        }

        private void ProcessSendReferenceGroupChecksumPacket(ReferenceDataServerTransportPacket refDataPacket)
        {
            MMTrace.TraceInformation(TraceCategory.NORMAL, "ReferenceDatsServerConnectionManager:ProcessIncomingPacket - received Checksum packet");

            // The checksum payload is at parameter index 1. If it is missing or of another type,
            // the packet is dropped without any error.
            ReferenceGroupChecksumValidationPacket checksumObject = (refDataPacket.Parameters as object[])[1] as ReferenceGroupChecksumValidationPacket;

            if (checksumObject != null)
            {
                m_referenceStoreManager.SubmitReferenceGroupChecksums(checksumObject);
            }
        }

        private void ProcessMajorVersionPublishedNotificationPacket(ReferenceDataServerTransportPacket refDataPacket)
        {
            MMTrace.TraceInformation("ReferenceDatsServerConnectionManager:ProcessIncomingPacket - Received MajorVersionPublishedNotification");
            // Convert.ToInt64 accepts any numeric or numeric-string value at index 0, so the
            // sender's boxed type does not need to be long.
            long majorVersion = Convert.ToInt64((refDataPacket.Parameters as object[])[0]);
            m_referenceStoreManager.SubmitMajorVersionToClient(majorVersion);
        }

        /// <summary>
        /// Only a parameter array of exactly three entries (group type, key and version) is acted
        /// on; any other shape is ignored. The version goes through ToString first, so a boxed 42
        /// or the string "42" both give 42.
        /// </summary>
        private void ProcessReferenceGroupChangeNotificationPacket(ReferenceDataServerTransportPacket refDataPacket)
        {
            if ((refDataPacket.Parameters as object[]) != null && (refDataPacket.Parameters as object[]).Length == 3)
            {
                string type = (refDataPacket.Parameters as object[])[0].ToString();
                string key = (refDataPacket.Parameters as object[])[1].ToString();
                long version = Convert.ToInt64((refDataPacket.Parameters as object[])[2].ToString());
                m_referenceStoreManager.NotifyReferenceGroupUpdated(type, key, version);
            }

        }

        /// <summary>
        /// The original request is removed from the retry list by its RequestPacketKey. The packet
        /// that comes back is the one marked, because MarkPacketAsProcessed reads the requested
        /// major version from that packet's parameter index 1 to rebuild the store's key.
        /// </summary>
        private ClientRequestResult ProcessSendReferenceVersionMappingPacket(ReferenceDataServerTransportPacket refDataPacket)
        {

            ReferenceVersionMapping refVersionMapping = (refDataPacket.Parameters as object[])[1] as ReferenceVersionMapping;
            ClientRequestResult requestResult = (refDataPacket.Parameters as object[])[0] as ClientRequestResult;
            ReferenceDataServerTransportPacket req = RemoveFromRetryList(requestResult.ClientRequestId.RequestPacketKey, "RequestMajorVersionMapping") as ReferenceDataServerTransportPacket;

            // A successful reply hands the mapping to the subscriber or, failing that, to the
            // store, never to both. A failed reply only records FailedToProcessAtServer so the
            // store can act on the failure.
            if (requestResult != null && requestResult.ReturnResult == true)
            {
                if (refVersionMapping != null && subSendMajorVersionMappingToClient != null)
                {
                    subSendMajorVersionMappingToClient(refVersionMapping);

                }
                else if (refVersionMapping != null)
                {
                    m_referenceStoreManager.SubmitReferenceMappingToClient(refVersionMapping);
                }

                MarkPacketAsProcessed(req, MessageProcessedStateConstants.MessageProcessedState.Processed);
            }
            else
            {
                MarkPacketAsProcessed(req, MessageProcessedStateConstants.MessageProcessedState.FailedToProcessAtServer);
            }

            return requestResult;

        }

        private void ProcessLastPublishedMajorVersionPacket(ReferenceDataServerTransportPacket refDataPacket)
        {

            MMTrace.TraceInformation("ReferenceDatsServerConnectionManager:ProcessIncomingPacket - Received SendLastPublishedMajorVersion");
            ClientRequestResult requestResult = (refDataPacket.Parameters as object[])[0] as ClientRequestResult;

            // The direct cast needs a boxed long at index 1; any other boxed type throws, and
            // ProcessIncomingPacket catches and logs it.
            long majorVersion = (long)(refDataPacket.Parameters as object[])[1];

            // Values of -1 or less mean the server has no published version. The store never
            // receives such a value, but a subscriber still does, and the request is recorded as
            // failed.
            if (majorVersion > -1 && subSendMajorVersionToClient != null)
            {
                subSendMajorVersionToClient(majorVersion);
                MarkPacketAsProcessed(refDataPacket, MessageProcessedStateConstants.MessageProcessedState.Processed);
            }
            else if (majorVersion > -1)
            {
                RemoveFromRetryList(requestResult.ClientRequestId.RequestPacketKey,
                    "GetLatestMajorVersion");
                m_referenceStoreManager.SubmitMajorVersionToClient(majorVersion);
                MarkPacketAsProcessed(refDataPacket, MessageProcessedStateConstants.MessageProcessedState.Processed);
            }
            else
            {
                RemoveFromRetryList(requestResult.ClientRequestId.RequestPacketKey,
                   "GetLatestMajorVersion");
                if (subSendMajorVersionToClient != null)
                    subSendMajorVersionToClient(majorVersion);
                MarkPacketAsProcessed(refDataPacket, MessageProcessedStateConstants.MessageProcessedState.FailedToProcessAtServer);
            }

        }

        /// <summary>
        /// A successful reply removes the original request from the retry list and marks it
        /// processed before the group is delivered. Delivery goes to the subscriber or, failing
        /// that, to the store, never to both. A null group still marks the request processed.
        /// </summary>
        private ClientRequestResult ProcessClientRequestResultPacket(ReferenceDataServerTransportPacket refDataPacket)
        {
            ClientRequestResult requestResult = (refDataPacket.Parameters as object[])[0] as ClientRequestResult;

            if (requestResult != null && requestResult.ReturnResult == true)
            {

                ReferenceGroupGenericObject refObject = (refDataPacket.Parameters as object[])[1] as ReferenceGroupGenericObject;
                ReferenceDataServerTransportPacket req = RemoveFromRetryList(requestResult.ClientRequestId.RequestPacketKey, "RequestReferenceGroup") as ReferenceDataServerTransportPacket;

                MarkPacketAsProcessed(req, MessageProcessedStateConstants.MessageProcessedState.Processed);

                // The delegate is copied to a local first, so an unsubscribe on another thread
                // between the null check and the call cannot leave a null to be invoked.
                ReferenceDataServerConnectionManger.SendReferenceGroupToClient subSend = subSendReferenceGroupToClient;

                if (refObject != null && subSend != null)
                {
                    MMTrace.TraceInformation(TraceCategory.NORMAL, "ReferenceDatsServerConnectionManager:ProcessIncomingPacket - Recieved ReferenceGroup " + refObject.GroupType);
                    subSend(refObject);
                }
                else if (refObject != null)
                {
                    MMTrace.TraceInformation(TraceCategory.NORMAL, "ReferenceDatsServerConnectionManager:ProcessIncomingPacket - Recieved ReferenceGroup " + refObject.GroupType);
                    m_referenceStoreManager.SubmitReferenceGroup(refObject);
                }
            }
            else
            {
                MarkPacketAsProcessed(refDataPacket, MessageProcessedStateConstants.MessageProcessedState.FailedToProcessAtServer);
            }

            return requestResult;
        }

        /// <summary>
        /// Translates a packet back into the key the store gave the originating request and updates
        /// that request's state. Packets that are null, have no ClientRequestId at index 0, or have
        /// an unlisted message type leave the store unchanged.
        /// </summary>
        protected override void MarkPacketAsProcessed(object transportPacket,
                                                      MessageProcessedStateConstants.MessageProcessedState messageProcessState)
        {
            if (transportPacket == null)
                return;

            ReferenceDataServerTransportPacket refDataPacket = transportPacket as ReferenceDataServerTransportPacket;
            ClientRequestId clientRequest = (refDataPacket.Parameters as object[])[0] as ClientRequestId;

            if (refDataPacket != null && clientRequest != null)
            {
                ClientRequestId requestId = clientRequest;

                switch (refDataPacket.Message)
                {
                    case ReferenceDataServerTransportPacket.MessageType.RequestReferenceGroup:
                        RequestReferenceGroup reference = (refDataPacket.Parameters as object[])[1] as RequestReferenceGroup;

                        // AddRequestsToTxQueue sends both RequestReferenceGroup and
                        // RequestReferenceGroupUpdate store requests as the same
                        // RequestReferenceGroup message. The reply cannot say which one it
                        // answers, so both keys are updated.
                        RequestReferenceObject req = new RequestReferenceObject(RequestReferenceObject.RequestType.RequestReferenceGroup, reference.ClientIdentifier, reference);
                        m_referenceStoreManager.UpdateReferenceRequestProcessState(req.UniqueString, messageProcessState, null);

                        req = new RequestReferenceObject(RequestReferenceObject.RequestType.RequestReferenceGroupUpdate, reference.ClientIdentifier, reference);
                        m_referenceStoreManager.UpdateReferenceRequestProcessState(req.UniqueString, messageProcessState, null);
                        break;

                    case ReferenceDataServerTransportPacket.MessageType.SendLastPublishedMajorVersion:
                        // GetLastPublishedMajorVersion requests are tracked under the string form
                        // of their RequestPacketKey, not under a RequestReferenceObject unique
                        // string.
                        m_referenceStoreManager.UpdateReferenceRequestProcessState(requestId.RequestPacketKey.ToString(), messageProcessState, null);
                        break;

                    case ReferenceDataServerTransportPacket.MessageType.RequestReferenceVersionMapping:
                        // The store keys a mapping request by the major version it asks for.
                        m_referenceStoreManager.UpdateReferenceRequestProcessState(RequestReferenceObject.CreateUniqueString(RequestReferenceObject.RequestType.RequestMajorVersion, (refDataPacket.Parameters as object[])[1]), messageProcessState, null);
                        break;
                }
            }
        }

        /// <summary>
        /// Each transport packet carries one request, so the set is never split: at most one packet
        /// is returned, with its RequestPacketKey as the matching hash code. A packet of another
        /// type gives two empty lists.
        /// </summary>
        protected override void SplitOutPacketSetsForRetryList(object packets, out ArrayList individualTransportPackets, out ArrayList hashcodes)
        {
            individualTransportPackets = new ArrayList();
            hashcodes = new ArrayList();

            ReferenceDataServerTransportPacket refDataPacket = packets as ReferenceDataServerTransportPacket;
            if (refDataPacket == null)
            {
                return;
            }
            ClientRequestId comsClientRequest = (refDataPacket.Parameters as object[])[0] as ClientRequestId;
            MMTrace.TraceInformation(refDataPacket.Message.ToString() + " " + comsClientRequest.RequestPacketKey.ToString());
            if (comsClientRequest != null)

            {
                individualTransportPackets.Add(refDataPacket);
                hashcodes.Add(comsClientRequest.RequestPacketKey);
            }

        }

        #region Interface for external component+

        /// <summary>
        /// Sets the flag before calling the base sequence, so a connect that happens during the
        /// sequence skips OnConnectTasks.
        /// </summary>
        internal void StartMajorReferenceGroupVersionRequest()
        {
            m_doingInitialRequest = true;
            base.StartMajorReferenceGroupVersionRequest();

        }

        /// <summary>
        /// Sends the version request at once with a new ClientRequestId instead of queueing it. The
        /// reply arrives as SendLastPublishedMajorVersion and is handled by
        /// ProcessLastPublishedMajorVersionPacket.
        /// </summary>
        internal void MajorReferenceGroupVersionRequest()
        {

            try
            {
                m_doingInitialRequest = true;

                ReferenceDataServerTransportPacket transportPacket;
                transportPacket = new ReferenceDataServerTransportPacket(ReferenceDataServerTransportPacket.MessageType.GetLastPublishedMajorVersion, new ClientRequestId(m_generalServicesManager.GetClientId()));
                SendTransportPacketNow(transportPacket);
            }
            catch (Exception e) { throw e; }
        }

        /// <summary>
        /// The only method that clears the flag, so every Start call needs a matching call here
        /// before reconnect tasks run again.
        /// </summary>
        internal void EndMajorReferenceGroupVersionRequest()
        {
            m_doingInitialRequest = false;
        }

        internal void StartReferenceGroupRequest()
        {
            m_doingInitialRequest = true;
        }

        /// <summary>
        /// Sends at once under a fresh ClientRequestId; the reply is handled by
        /// ProcessClientRequestResultPacket.
        /// </summary>
        internal void ReferenceGroupRequest(RequestReferenceGroup request)
        {
            try
            {
                ReferenceDataServerTransportPacket transportPacket;
                transportPacket = new ReferenceDataServerTransportPacket(ReferenceDataServerTransportPacket.MessageType.RequestReferenceGroup, new ClientRequestId(m_generalServicesManager.GetClientId()), request);
                SendTransportPacketNow(transportPacket);
            }
            catch (Exception e) { throw e; }
        }

        internal void ReferenceGroupRequest()
        {

        }


        /// <summary>
        /// The major version is placed at parameter index 1, where MarkPacketAsProcessed and the
        /// retry list expect to find it.
        /// </summary>
        internal void MajorReferenceGroupVersionMappingRequest(long majorVersion)
        {
            ReferenceDataServerTransportPacket transportPacket;

            transportPacket = new ReferenceDataServerTransportPacket(ReferenceDataServerTransportPacket.MessageType.RequestReferenceVersionMapping,
                                                                      new ClientRequestId(m_generalServicesManager.GetClientId()), majorVersion);

            SendTransportPacketNow(transportPacket);

        }
        #endregion

        /// <summary>
        /// Enqueues every pending request the store returns, in three passes: version mappings
        /// first, then group requests, then group updates. It returns how many packets it added.
        /// The store's own RequestId is reused in each packet so replies can be matched back to the
        /// request. Holding the queue lock for the whole method keeps the three passes together
        /// with respect to other queue users.
        /// </summary>
        private int AddRequestsToTxQueue(int sizeToAllow)
        {
            int queueSize = 0;
            List<RequestReferenceObject> reqQ = null;

            lock (m_txQueue.SyncRoot)
            {
                //Get the Requests that are required.
                if (m_referenceStoreManager.GetReferenceRequestsByType(out reqQ,
                    RequestReferenceObject.RequestType.RequestMajorVersion))
                {


                    for (int reqIndex = 0; reqIndex < reqQ.Count; reqIndex++)
                    {
                        // For RequestMajorVersion entries, parameter 0 is the major version; it is
                        // converted to long for the mapping request.
                        long majorVersion = Convert.ToInt64(reqQ[reqIndex].GetParamterByIndex(0));
                        m_txQueue.Enqueue(new ReferenceDataServerTransportPacket(
                                                  ReferenceDataServerTransportPacket.MessageType.RequestReferenceVersionMapping,
                                           reqQ[reqIndex].RequestId, majorVersion));
                        queueSize++;
                    }

                }

                if (m_referenceStoreManager.GetReferenceRequestsByType(out reqQ,
                    RequestReferenceObject.RequestType.RequestReferenceGroup))
                {

                    for (int reqIndex = 0; reqIndex < reqQ.Count; reqIndex++)
                    {
                        // Both group passes read a RequestReferenceGroup from parameter 0. If the
                        // entry holds something else, the packet is queued with a null group.
                        RequestReferenceGroup refGroup = reqQ[reqIndex].GetParamterByIndex(0) as RequestReferenceGroup;
                        m_txQueue.Enqueue(new ReferenceDataServerTransportPacket(ReferenceDataServerTransportPacket.MessageType.RequestReferenceGroup, reqQ[reqIndex].RequestId, refGroup));
                        queueSize++;
                    }

                }


                if (m_referenceStoreManager.GetReferenceRequestsByType(out reqQ,
                    RequestReferenceObject.RequestType.RequestReferenceGroupUpdate))
                {

                    for (int reqIndex = 0; reqIndex < reqQ.Count; reqIndex++)
                    {
                        RequestReferenceGroup refGroup = reqQ[reqIndex].GetParamterByIndex(0) as RequestReferenceGroup;
                        m_txQueue.Enqueue(new ReferenceDataServerTransportPacket(ReferenceDataServerTransportPacket.MessageType.RequestReferenceGroup, reqQ[reqIndex].RequestId, refGroup));
                        queueSize++;
                    }

                }

            }

            return queueSize;

        }

        #region Overrides
        /// <summary>
        /// After a normal connect, three steps run in order: the stored group checksums are
        /// uploaded, the store's pending group requests are reset, and the latest published major
        /// version is requested. The checksum reply is handled by
        /// ProcessSendReferenceGroupChecksumPacket.
        /// </summary>
        protected override void OnConnectTasks()
        {
            if (m_doingInitialRequest)
                return;

            //on connect upload checksums to reference server
            ReferenceGroupChecksumValidationPacket checksumPacket = null;

            m_referenceStoreManager.RetrieveReferenceGroupChecksums(out checksumPacket);

            ReferenceDataServerTransportPacket packet = new ReferenceDataServerTransportPacket(ReferenceDataServerTransportPacket.MessageType.RequestReferenceGroupChecksum,
            new ClientRequestId(m_generalServicesManager.GetClientId()), checksumPacket);

            SendTransportPacketNow(packet);
            MMTrace.TraceInformation("ReferenceDataServerConnectionManager sending Checksum packet");

            m_referenceStoreManager.ResetPendingReferenceGroupRequests();


            ReferenceDataServerTransportPacket transportPacket =
               new ReferenceDataServerTransportPacket(ReferenceDataServerTransportPacket.MessageType.GetLastPublishedMajorVersion,
                   new ClientRequestId(m_generalServicesManager.GetClientId()));

            SendTransportPacketNow(transportPacket);

        }

        /// <summary>
        /// Adds at most one GetLastPublishedMajorVersion packet per poll, and only while connected.
        /// If one is already waiting in the transmit queue, nothing is added, so repeated polls do
        /// not pile up duplicates.
        /// </summary>
        public override void OnPollingTasks()
        {

            if (!IsConnected())
            {
                MMTrace.TraceInformation("POLL: Reference Data not polling due to being disconnected.");
                return;
            }

            bool add = true;

            //If for whatever reason the latest major version didn't get forwarded, re-request it to make
            //sure that the reference data store gets updated before the new shift is started
            lock (m_txQueue.SyncRoot)
            {
                foreach (ReferenceDataServerTransportPacket r in m_txQueue)
                {
                    if (r.Message == ReferenceDataServerTransportPacket.MessageType.GetLastPublishedMajorVersion)
                    {
                        add = false;
                        break;
                    }
                }
            }

            //add the transport packet last so it gets processed after all the rest
            if (add)
            {
                ReferenceDataServerTransportPacket transportPacket =
                 new ReferenceDataServerTransportPacket(ReferenceDataServerTransportPacket.MessageType.GetLastPublishedMajorVersion,
                     new ClientRequestId(m_generalServicesManager.GetClientId()));

                m_txQueue.Enqueue(transportPacket);

            }


        }
        #endregion
    }

    /// <summary>
    /// Thrown without a message or inner exception.
    /// </summary>
    public class NoClientIdException : Exception
    {
        public NoClientIdException()
            : base() { }
    }
}
