/*
 * Brings the client layer up in one blocking call, showing a status message before each stage.
 * Each component is handed the ones set up before it. The client id comes from general services
 * and is passed on to the subscription manager and the communications manager. The reference data
 * store feeds the event packet factory and the business model. The model, router and
 * communications manager are then wired together: incoming server packets go to the router, and
 * the router feeds the real-time model. Failing to get a client id, or a missing reference group
 * assembly, throws ClientDataComponentBuilderException and stops initialisation.
 */
using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.ClientLayerObjectBuilder.Exceptions;
using Lanbedex.Dralelix.ClientDatabase;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.CommunicationsManager.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;

namespace Lanbedex.Dralelix.ClientLayerObjectBuilder
{
    public partial class ClientLayerObjectBuilder
    {
        /// <summary>
        /// Loads the component plug-ins and brings them up in dependency order: general services
        /// and its client id, the event store, the subscription manager, the reference data store,
        /// the event packet factory, the business model, the event router, then the event and
        /// business model server communications. Communications are not started here; the caller
        /// hooks the connection events and calls Start.
        /// </summary>
        public void Initialise(string applicationId,
                                string profileName,
                                bool isRunningInLightweightMode,
                                string equipmentCode,
                                bool eventServerAutoSynch)
        {
            // The event-server auto-synch flag also decides whether a new shift starts
            // automatically.
            m_isRunningInLightweightMode = isRunningInLightweightMode;
            m_autoStartNewShift = eventServerAutoSynch;
            // The application id is set on the static machine and database settings before any
            // component is loaded, so connections made during initialisation see it.
            LocalMachineInformation.ApplicationID = applicationId;
            DatabaseConnection.ApplicationId = applicationId;

            // The sync-state list is also a lock object and the timer is used by the comms
            // handlers, so both exist before those handlers are hooked.
            m_pendingSynchronisationRequestTags = new List<string>();
            // Both due time and period are Infinite, so the timer stays idle until it is
            // rescheduled.
            m_checkSynchronisationStateTimer = new System.Threading.Timer(OnSynchronisationStateTimerFired, null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);

            ShowStatusMessage(Resources.String_LoadingClientAssemblies);
            LoadAssemblies();

            ShowStatusMessage(Resources.String_InitialisingGeneralServices);
            m_generalServicesInstance.ApplicationType = applicationId;
            m_generalServicesInstance.EquipmentCode = equipmentCode;

            ShowStatusMessage(Resources.String_InitialisingCommunicationsManager);
            m_communicationsManager.Initialise(applicationId, m_generalServicesInstance);
            // Handlers are hooked before general services communications are enabled, so events
            // raised once it is enabled reach them.
            m_communicationsManager.OnStatusMessage += new StatusMessageDelegate(m_communicationsManager_OnStatusMessage);
            m_communicationsManager.OnConnectionEstablished += new ConnectionStateDelegate(m_communicationsManager_OnConnectionEstablished);
            m_communicationsManager.OnBatchEventProcessingProgressUpdate += new BatchEventUpdateProgressDelegate(m_communicationsManager_OnBatchEventProcessingProgressUpdate);
            m_communicationsManager.OnSetEventBatchMode += new SetEventBatchModeDelegate(OnSetEventBatchModeHandler);
            m_communicationsManager.OnGetEventServerEventsRequestSent += new OnGetEventServerEventsRequestSentDelegate(m_communicationsManager_OnGetEventServerEventsRequestSent);
            m_communicationsManager.OnGetEventServerEventsComplete += new OnGetEventServerEventsCompleteDelegate(m_communicationsManager_OnGetEventServerEventsComplete);
            m_communicationsManager.EnableGeneralServicesCommunications();
            // General services reads the connection state through this delegate, so the answer
            // reflects the communications manager at the time of asking.
            m_generalServicesInstance.RegisterConnectionDelegate(delegate { return m_communicationsManager.IsConnected(ConnectionSubsystem.GeneralServices); });

            // A client id granted earlier is read from the store; otherwise the server grants one.
            if (!m_generalServicesInstance.IsClientIdSet(profileName, applicationId))
            {
                ShowStatusMessage(Resources.String_RequestingClientId);
                ClientId clientId = m_communicationsManager.GetClientIdFromGeneralServicesServer();
                // Without a granted id the client can't go on, so initialisation stops here.
                if (clientId == null)
                {
                    ShowStatusMessage(Resources.String_FailedToGetClientId);
                    throw new ClientDataComponentBuilderException(Resources.String_FailedToGetClientId);
                }
                ShowStatusMessage(Resources.String_SucceededToGetClientId);
                m_generalServicesInstance.SetClientId(clientId);
            }
            m_generalServicesInstance.Initialise(profileName, applicationId);
            // The id is read back from general services, so it is the stored one or the newly
            // granted one alike.
            m_communicationsManager.SetClientId(m_generalServicesInstance.GetClientId());

            VerifyDbRecoveryModel(applicationId, true);

            ShowStatusMessage(Resources.String_InitialisingEventStoreManager);
            m_eventStoreManager.Initialise(m_generalServicesInstance);
            m_subscriptionManagerInstance.Initialise(m_generalServicesInstance.GetClientId());

            // No registered list means no required groups: the store loads every group it meets.
            ShowStatusMessage(Resources.String_InitialisingReferenceDataStore);
            // Only a missing reference group assembly stops initialisation; other results carry
            // on.
            if (m_referenceDataStoreInstance.Initialise(m_requiredReferenceGroups ?? new List<ReferenceGroupKeyPair>(), m_generalServicesInstance) == ReferenceGroupRequestResult.RefGroupRequest.MissingReferenceGroupAssembly)
            {
                ShowStatusMessage(Resources.String_MissingRefGroupAssemblies);
                throw new ClientDataComponentBuilderException(Resources.String_MissingRefGroupAssemblies);
            }
            ShowStatusMessage(Resources.String_EnablingRefGroupServerComms);
            m_communicationsManager.EnableReferenceDataCommunications(m_referenceDataStoreInstance);
            m_communicationsManager.SetClientId(m_generalServicesInstance.GetClientId());
            ShowStatusMessage(Resources.String_UpdatingReferenceDataStore);
            // The store is updated from the server before the business model is built from it.
            m_communicationsManager.UpdateReferenceDataStore(m_referenceDataStoreInstance);

            ShowStatusMessage(Resources.String_InitialisingBussinessModel);
            // GetMajorVersion is passed as a method, not called, so the factory reads the store's
            // version whenever it needs it. A new ShiftId is passed.
            m_eventPacketFactory = m_eventPacketFactoryManager.GetEventPacketFactoryForShift(m_generalServicesInstance, new ShiftId(), m_referenceDataStoreInstance.GetMajorVersion);
            // The store is passed by ref, so the manager can replace the field itself.
            m_businessModelManagerInstance.Initialise(ref m_referenceDataStoreInstance, isRunningInLightweightMode, m_eventPacketFactory, m_generalServicesInstance, applicationId);
            IBusinessModel businessModel = m_businessModelManagerInstance.GetRealTimeBusinessModel();
            businessModel.OnCurrentShiftStarted += new OnShiftChangedDelegate(ClientLayerObjectBuilder_OnCurrentShiftStarted);

            // Passed by ref as well, and the router is given the model's processed-events method
            // to call.
            m_eventRouterInstance.Initialise(ref m_communicationsManager, m_generalServicesInstance, ref m_subscriptionManagerInstance, ref m_eventStoreManager, ref m_businessModelManagerInstance, m_eventPacketFactory, businessModel.GetProcessedEvents);
            // The router feeds the real-time model, and the events the event server sends come in through the router.
            m_eventRouterInstance.GetRealTimeEventFeeder().RegisterBusinessModel(businessModel);
            // Hooked only after the router is initialised, so no server packet reaches it earlier.
            m_communicationsManager.OnIncomingEventPacket += new EventPacketDelegate(m_eventRouterInstance.SubmitServerEvent);
            m_communicationsManager.OnIncomingPacketSetBatch += new EventPacketSetDelegate(m_eventRouterInstance.SubmitServerBatchEvent);

            // Method groups are passed, so communications reads the processed and queued events at
            // sync time, not now.
            m_communicationsManager.EnableEventCommunications(m_eventStoreManager,
                                                              m_subscriptionManagerInstance,
                                                              businessModel.GetProcessedEvents,
                                                              m_eventRouterInstance.GetEventsCurentlyInEventRouterServerQueue,
                                                              businessModel.GetProcessedEventsForSync,
                                                              m_eventRouterInstance.GetEventsCurentlyInEventRouterServerQueueForSync,
                                                              eventServerAutoSynch);
            m_communicationsManager.EnableBusinessModelServerCommunications(businessModel);
            m_communicationsManager.SetClientId(m_generalServicesInstance.GetClientId());

            ShowStatusMessage(Resources.String_InitialisingOthers);
            m_eventPlaybackController = new ShiftPlaybackControl(this, businessModel, m_eventRouterInstance);
            m_clientLayerPolling = new ClientLayerPolling(m_communicationsManager);
            // Polling starts at once, unlike communications, which the caller starts.
            m_clientLayerPolling.Start();

            // Set only when every step has passed; an exception above leaves it false.
            m_isInitialised = true;
            ShowStatusMessage(Resources.String_ClientLayerInitialisationComplete);
        }
    }
}
