/*
 * Logs client messages to a local store, holds outgoing notification packets in memory until the
 * server acknowledges them, and passes one-shot requests to a communications layer that polls for
 * them. The expected call order is IsClientIdSet, which creates the store and looks up a saved
 * client id, then SetClientId if no id was found, then Initialise, which needs that id and builds
 * the queue, the sequence counter, the resources and the configuration. Most store-backed methods
 * throw InvalidClientIdException while no id is set. Pending requests for the message log, a
 * client id update and the connected-client list each sit in a field that a poll method returns
 * and clears, so each request is handed out at most once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ErrorCodes;
using System.Reflection;
using Lanbedex.Dralelix.NotificationPacketFactory;
using Lanbedex.Dralelix.ClientComponentFactoryInterface;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.NotificationPacketFactory.Interfaces;
using static Lanbedex.Dralelix.Common.MessageProcessedStateConstants;
using System.Threading;
using Lanbedex.Dralelix.Common.Resources;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.GeneralServices
{
    /// <summary>
    /// Also implements the package interface, so the host can read a fixed package name and the
    /// assembly version.
    /// </summary>
    internal class GeneralServicesManager : IGeneralServicesManager, IPackageInterface
    {
        #region "IPackageInterface Code"

        public string PackageName
        {
            get { return "GeneralServicesManager"; }
        }

        /// <summary>
        /// Reads the version of the assembly that contains this class at run time, so it follows
        /// the built assembly and not a constant.
        /// </summary>
        public Version PackageVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version;
            }
        }
        

        #endregion

        /// <summary>
        /// The time to wait for the return of the 
        /// 'Get Connected Clients' from the connection
        /// </summary>
        const int CONNECT_CLIENT_REQUEST_WAIT = 10000;

        /// <summary>
        /// Module id used when this class logs its own failures, with codes GSS_0008 and GSS_0014.
        /// </summary>
        const string MODULE_ID = "GSS";

        /// <summary>
        /// Parameters to instruct the comms layer about the message log requirements
        /// </summary>
        private RequestMessageLogParameters m_requestParameters;

        /// <summary>
        /// Set on the first lookup in IsClientIdSet or through the ApplicationType setter;
        /// HandleCommsNotificationPacketReceieved compares it with a packet's target application
        /// type.
        /// </summary>
        private string m_applicationType;

        /// <summary>
        /// Set only on the lookup path of IsClientIdSet; it is stored with the client id and copied
        /// into client id updates.
        /// </summary>
        private string m_profile;

        private ResourceUtility m_resourceUtility;

        /// <summary>
        /// Called by SubmitNotificationPacket without a null check, so RegisterConnectionDelegate
        /// must run before any packet is submitted.
        /// </summary>
        private IsConnected m_isConnected;

        /// <summary>
        /// The client id associated with this client and profile pair
        /// </summary>
        private ClientId m_clientId;

        /// <summary>
        /// The configuration for this service
        /// </summary>
        private GeneralServicesStoreConfiguration m_configuration;

        private INotificationPacketFactory m_notificationPacketFactory;

        /// <summary>
        /// Outgoing queue keyed by each packet's Key.Key, so enumeration runs in ascending key
        /// order; the list is also its own lock object and stays null until Initialise.
        /// </summary>
        private SortedList<long, NotificationPacketWrapper> m_notificationPacketList;

        /// <summary>
        /// Set by GetConnectedClients and taken, then cleared, by GetConnectClientRequest.
        /// </summary>
        private ConnectedClientInformationRequest m_connectClientRequest;

        /// <summary>
        /// Reply stored by SetReceivedConnectedClientInformation; GetConnectedClients reads it and
        /// then clears it.
        /// </summary>
        private ConnectedClientInformationSet m_clientInformationSet;

        /// <summary>
        /// Last id handed out by HandleGetNextSequenceId; Initialise resets it to 0, so the first
        /// id handed out is 1.
        /// </summary>
        private int m_notificationSequenceId;


        /// <summary>
        /// Created unsignalled in Initialise, set when the connected-client reply arrives, and
        /// reset by GetConnectedClients after it reads the reply.
        /// </summary>
        private ManualResetEvent m_waitObject;

        /// <summary>
        /// Used to lock the next id sequence
        /// </summary>
        private Object m_synchRoot;

        /// <summary>
        /// The database object for the general services
        /// </summary>
        private IGeneralServicesStore m_generalServicesStore;

        /// <summary>
        /// Equipment code.
        /// </summary>
        private string m_equipmentCode;

        /// <summary>
        /// Snapshot built by UpdateClientId and handed out once by GetClientIdUpdate.
        /// </summary>
        private ClientIdParameters m_updateClientIdParameters;

        public event OnMessageReceivedDelegate OnMessageReceived;

        public event SendMessageLogToClientDelegate OnSendMessageLog;

        public string ApplicationType
        {
            get { return this.m_applicationType; }
            set { this.m_applicationType = value; }
        }
       

        public ClientId ClientId
        {
            get
            {
                return this.m_clientId;
            }
        }

        public string ProfileName
        {
            get
            {
                return this.m_profile;
            }
        }

        public GeneralServicesManager()
        {
        }

        /// <summary>
        /// Stamps the packet with this client's id, the current local time, the machine user name
        /// and a newly constructed ShiftId, writes it to the store and only then raises
        /// OnMessageReceived, so a store exception means subscribers never see the message.
        /// Severity is stored as its enum name. Throws InvalidClientIdException when no id is set.
        /// </summary>
        public void LogMessage(string moduleId, ErrorConstants.ErrorSeverityLevel severity, string messageCode, string messageDetails
            , string[] messageParams)
        {
            if (this.m_clientId != null)
            {
                LogMessagePacket packet = new LogMessagePacket();
                packet.MessageCode = messageCode;
                packet.MessageDetails = messageDetails;
                packet.MessageParams = messageParams;
                packet.Severity = severity.ToString();
                packet.ModuleId = moduleId;
                packet.ClientId = this.m_clientId;
                packet.ShiftId = new ShiftId();
                packet.RequestTime = System.DateTime.Now;
                packet.UserName = LocalMachineInformation.UserName;

                m_generalServicesStore.InsertMessage(packet);

                if (OnMessageReceived != null)
                {
                    OnMessageReceived(packet);
                }
            }
            else
            {
                throw new InvalidClientIdException();
            }
        }

        /// <summary>
        /// Changes the state of queued packets in place under the queue lock; keys that are not
        /// queued are skipped, and no packet leaves the queue here.
        /// </summary>
        public void SetNotificationProccessState(List<NotificationPacketKey> notificationKeys, MessageProcessedState messageProcessedState)
        {
            lock (this.m_notificationPacketList)
            {
                foreach (NotificationPacketKey key in notificationKeys)
                {
                    if (this.m_notificationPacketList.ContainsKey(key.Key))
                    {
                        this.m_notificationPacketList[key.Key].MessageProcessState = messageProcessedState;
                    }
                }
            }
        }

        /// <summary>
        /// Same as the full overload, with no message parameters.
        /// </summary>
        public void LogMessage(string moduleId, ErrorConstants.ErrorSeverityLevel severity, string messageCode, string messageDetails)
        {
            this.LogMessage(moduleId, severity, messageCode, messageDetails, null);
        }

        public void RegisterConnectionDelegate(IsConnected connectionDelegate)
        {
            this.m_isConnected = connectionDelegate;
        }

        /// <summary>
        /// Re-logs an incoming packet through the main overload, so it gets a new time, this
        /// client's id and user name; only the module, code, details, parameters and severity carry
        /// over, and a severity name that does not match exactly becomes Critical.
        /// </summary>
        public void LogMessage(LogMessagePacket messagePacket)
        {
           
            this.LogMessage(messagePacket.ModuleId, this.GetErrorSeverityLevelFromString(messagePacket.Severity)
                , messagePacket.MessageCode, messagePacket.MessageDetails, messagePacket.MessageParams);
        }

        /// <summary>
        /// Passes the shift to the store only once a client id is set.
        /// </summary>
        public void UnsubscribeShift(ShiftId shiftId)
        {
            if (this.m_clientId != null)
            {
                m_generalServicesStore.UnsubcribeShift(shiftId); 
            }
            else
            {
                throw new InvalidClientIdException();
            }
        }

        /// <summary>
        /// The flag is passed to the store unchanged; the store query runs only after the client id
        /// check.
        /// </summary>
        public LogMessagePacketSet GetMessages(bool setMessageProcessStateUnprocessedToPending)
        {
            LogMessagePacketSet packetSet = null;
            if (this.m_clientId != null)
            {
                packetSet = m_generalServicesStore.SelectMessageSet(setMessageProcessStateUnprocessedToPending);
            }
            else
            {
                throw new InvalidClientIdException();
            }
            return packetSet;
        }

        public LogMessagePacketSet GetMessages(bool setMessageProcessStateUnprocessedToPending, MessageProcessedState state)
        {
            LogMessagePacketSet packetSet = null;
            if (this.m_clientId != null)
            {
                packetSet = m_generalServicesStore.SelectMessageSet(setMessageProcessStateUnprocessedToPending, state);
            }
            else
            {
                throw new InvalidClientIdException();
            }
            return packetSet;
        }

        /// <summary>
        /// A maximum of zero or less returns an empty set without querying the store, for example
        /// maximum 0 gives a set with no messages.
        /// </summary>
        public LogMessagePacketSet GetMessages(bool setMessageProcessStateUnprocessedToPending, int maximum)
        {
            LogMessagePacketSet packetSet = null;
            if (this.m_clientId != null)
            {
                if (maximum > 0)
                {
                    packetSet = m_generalServicesStore.SelectMessageSet(setMessageProcessStateUnprocessedToPending, maximum);
                }
                else
                {
                    packetSet = new LogMessagePacketSet();
                }
            }
            else
            {
                throw new InvalidClientIdException();
            }
            return packetSet;
        }

        /// <summary>
        /// Same rule as the capped overload: a maximum of zero or less gives an empty set,
        /// otherwise the store applies both the state filter and the cap.
        /// </summary>
        public LogMessagePacketSet GetMessages(bool setMessageProcessStateUnprocessedToPending,MessageProcessedState state, int maximum)
        {
            LogMessagePacketSet packetSet = null;
            if (this.m_clientId != null)
            {
                if (maximum > 0)
                {
                    packetSet = m_generalServicesStore.SelectMessageSet(setMessageProcessStateUnprocessedToPending, state, maximum);
                }
                else
                {
                    packetSet = new LogMessagePacketSet();
                }
            }
            else
            {
                throw new InvalidClientIdException();
            }
            return packetSet;
        }

        /// <summary>
        /// The field is assigned before the store check, so the id stays set even if the method
        /// throws. The store then records the id with the profile, machine name, application type,
        /// user, disk figures, version and local event count.
        /// </summary>
        public void SetClientId(ClientId clientId)
        {
            this.m_clientId = clientId;
            if (this.m_generalServicesStore == null)
            {
                throw new Exception("The GeneralServicesStore has been initialised."); 
            }

            m_generalServicesStore.StoreClientId(this.m_profile, LocalMachineInformation.MachineName,
                this.m_applicationType, LocalMachineInformation.UserName, this.m_clientId, LocalMachineInformation.FreeDiskSpace,
                LocalMachineInformation.CurrentDiskSpace, LocalMachineInformation.DiskPercentageFree,
                LocalMachineInformation.DiskPercentageUsed, LocalMachineInformation.ApplicationVersion,
                LocalMachineInformation.NumberOfEventsInLocalEventStore);
        }

        /// <summary>
        /// Unlike the ClientId property, this throws instead of returning null when no id is set.
        /// </summary>
        public ClientId GetClientId()
        {
            if (this.m_clientId == null)
            {
                throw new InvalidClientIdException(); 
            }
            return this.m_clientId;
        }

        /// <summary>
        /// Equipment code.
        /// </summary>
        public string EquipmentCode
        {
            get { return this.m_equipmentCode; }
            set { this.m_equipmentCode = value; }
        }


        /// <summary>
        /// Applies server acknowledgements to the queued packets. Keys not in the list are ignored.
        /// The list is read here without the lock the GetNotifications methods take. Subscribers
        /// get only the packets that were found, with their new state; a packet that is in both
        /// lists appears twice and ends up Failed. The acknowledged packets then leave the queue.
        /// </summary>
        public void HandleCommsNotificationAckRecieved(List<NotificationPacketKey> succededNotificationKeys,
            List<NotificationPacketKey> failedNotificationKeys)
        {
            //Get the updated notifications
            List<NotificationPacketWrapper> updates = new List<NotificationPacketWrapper>();

            foreach (NotificationPacketKey key in succededNotificationKeys)
            {
                if (this.m_notificationPacketList.ContainsKey(key.Key))
                {
                    this.m_notificationPacketList[key.Key].MessageProcessState = MessageProcessedState.Processed;
                    updates.Add(this.m_notificationPacketList[key.Key]);
                }
            }

            // A null failed list counts as empty, while the succeeded list must not be null.
            foreach (NotificationPacketKey key in failedNotificationKeys ?? new List<NotificationPacketKey>())
            {
                if (this.m_notificationPacketList.ContainsKey(key.Key))
                {
                    this.m_notificationPacketList[key.Key].MessageProcessState = MessageProcessedState.FailedToProcessAtServer;
                    updates.Add(this.m_notificationPacketList[key.Key]);
                }
            }

            lock (this.m_notificationPacketList)
            {
                foreach (NotificationPacketWrapper update in updates)
                {
                    // SortedList.Remove returns false for a key that is already gone, so a wrapper
                    // that appears twice in updates is removed once without error.
                    this.m_notificationPacketList.Remove(update.WrappedNotificationPacket.Key.Key);
                }
            }

            // The event is raised after the lock is released, with the wrappers that have just
            // left the queue.
            if (OnNotificationPacketReceivedByServer != null)
            {
                OnNotificationPacketReceivedByServer(updates); 
            }

        }

        /// <summary>
        /// The store applies the new state to the given message keys once a client id is set.
        /// </summary>
        public void SetMessageProcessedState(List<LogMessagePacketKey> messageKeys, MessageProcessedState newState)
        {
            if (this.m_clientId != null)
            {
                m_generalServicesStore.UpdateMessageProcessState(messageKeys, newState);
            }
            else
            {
                throw new InvalidClientIdException();
            }
        }

        /// <summary>
        /// The reset is done by the store; this method only checks that a client id is set.
        /// </summary>
        public void ResetFailedMessageProcessedStateToUnProcessed()
        {
            if (this.m_clientId != null)
            {
                m_generalServicesStore.ResetFailedMessageProcessedStateToUnProcessed();
            }
            else
            {
                throw new InvalidClientIdException();
            }
        }

        /// <summary>
        /// The reset is done by the store; this method only checks that a client id is set.
        /// </summary>
        public void ResetPendingMessagesToUnProcessed()
        {
            if (this.m_clientId != null)
            {
                m_generalServicesStore.ResetPendingToUnprocessed();
            }
            else
            {
                throw new InvalidClientIdException();
            }
        }

        /// <summary>
        /// Looks up the text by message code and module in the resources loaded by Initialise,
        /// filled with the packet's parameters in the machine's current culture; m_resourceUtility
        /// is null before Initialise.
        /// </summary>
        public string GetErrorString(LogMessagePacket messagePacket)
        {

            return this.m_resourceUtility.GetString(messagePacket.MessageCode, messagePacket.ModuleId, 
                messagePacket.MessageParams, LocalMachineInformation.CurrentCulture);
        }

        public string GetErrorString(string errorCode, string moduleId, string[] messageParams)
        {
            return this.m_resourceUtility.GetString(errorCode, moduleId, messageParams, LocalMachineInformation.CurrentCulture);
        }

        /// <summary>
        /// Must run after the client id is known, because the store tables are named from that id
        /// and the store itself was created in IsClientIdSet.
        /// </summary>
        public void Initialise(string profile, string applicationType)
        {
            if (this.m_clientId == null)
            {
                throw new InvalidClientIdException();
            }

            //Initialise local variables
            this.m_synchRoot = new Object();
            this.m_waitObject = new ManualResetEvent(false);

            //Initialise packet list
            this.m_notificationPacketList = new SortedList<long, NotificationPacketWrapper>();

            // The factory gets its sequence ids from HandleGetNextSequenceId, which counts from 1
            // after the reset below.
            this.m_notificationPacketFactory = new NotificationPacketFactory.NotificationPacketFactory();
            this.m_notificationPacketFactory.RegisterGetSeqeunceIdDelegate(this.HandleGetNextSequenceId);
            this.m_notificationSequenceId = 0;

            // Fails with the store's exception if the store cannot be set up, which stops the rest
            // of Initialise.
            this.InitialiseClientIdComponents(this.m_clientId);

            this.m_resourceUtility = new ResourceUtility();
            this.m_resourceUtility.OnTraceError += new OnTraceMessageDelegate(this.TraceError);
            this.m_resourceUtility.OnTraceInformation += new OnTraceMessageDelegate(this.TraceInformation);

            // Resource files are read from a Resources folder under the dynamic assembly folder.
            this.m_resourceUtility.InitResourceList(LocalMachineInformation.DynamicAssemblyFolder+"\\Resources"); 


            GeneralServicesStoreConfiguration generalStoreConfig = new GeneralServicesStoreConfiguration();
            // A default instance is passed with an empty tag, and whatever the configuration
            // manager returns becomes the working configuration.
            generalStoreConfig = (GeneralServicesStoreConfiguration)ConfigurationManager.GetMachineConfiguration(generalStoreConfig, ""); ;
            
            
            this.m_configuration = generalStoreConfig;

            //Serialise the data
            ConfigurationManager.SetMachineConfiguration(generalStoreConfig, "");

            // From here on, machine configuration changes replace m_configuration through the
            // handler below.
            ConfigurationManager.OnMachineConfigurationChange += new ConfigurationManager.ConfigurationChangedDelegate(this.ConfigurationManager_OnMachineConfigurationChange);
            
        }


        /// <summary>
        /// Only a GeneralServicesStoreConfiguration replaces the current configuration; other
        /// configuration types are ignored.
        /// </summary>
        private void ConfigurationManager_OnMachineConfigurationChange(object configurationObject, string tag)
        {
            if (configurationObject is GeneralServicesStoreConfiguration)
            {
                this.m_configuration = configurationObject as GeneralServicesStoreConfiguration;
            }
        }

        /// <summary>
        /// On the first call with no id and no store, it creates the store, asks it for a saved id
        /// matching profile, machine, application type and user, records the profile and type, and
        /// returns true if an id came back. A later call while the id is still null finds the store
        /// already created, so it returns false without asking again. Once an id is set, it returns
        /// true whatever the arguments.
        /// </summary>
        public bool IsClientIdSet(string profile, string applicationType)
        {
            bool isSet = false;
            if (this.m_clientId == null)
            {
                if (this.m_generalServicesStore == null)
                {
                    this.m_generalServicesStore = GeneralServicesStoreFactory.GetGeneralServicesStore();
                    this.m_generalServicesStore.GetClientId(profile,
                                                LocalMachineInformation.MachineName,
                                                    applicationType, LocalMachineInformation.UserName,
                                                     out this.m_clientId);
                    this.m_profile = profile;
                    this.m_applicationType = applicationType;
                    if (this.m_clientId != null)
                    {
                        isSet = true;
                    }
                }
            }
            else
            {
                isSet = true;
            }

            return isSet;
        }

        /// <summary>
        /// Locked so that concurrent packet creation through the factory never gets the same id
        /// twice; for example, two calls after Initialise return 1 and then 2.
        /// </summary>
        private long HandleGetNextSequenceId()
        {
            lock (this.m_synchRoot)
            {
                this.m_notificationSequenceId++;
                return this.m_notificationSequenceId;
            }
        }

        /// <summary>
        /// Stores a pending request that replaces any earlier unread one; the communications layer
        /// collects it through GetMessageLogRequest.
        /// </summary>
        public void RequestMessageLog(MessageLogRequest requestType, string cultureToTranslateTo)
        {
            if (this.m_clientId == null)
            {
                throw new InvalidClientIdentifierException("Invalid Client Identifier while requesting the message log.");
            }
            this.m_requestParameters = new RequestMessageLogParameters();
            this.m_requestParameters.CultureToTranslateTo = cultureToTranslateTo;
            this.m_requestParameters.ClientId = this.m_clientId;
            this.m_requestParameters.RequestType = requestType;            
        }

        public void ClearMessageLogRequest()
        {
            this.m_requestParameters = null;
        }

        /// <summary>
        /// Returns the pending request and clears it, so a second poll gets null until
        /// RequestMessageLog is called again.
        /// </summary>
        public RequestMessageLogParameters GetMessageLogRequest()
        {
            RequestMessageLogParameters requestParameters = this.m_requestParameters;
            this.m_requestParameters = null;

            return requestParameters;
        }

        /// <summary>
        /// With no subscriber the log is dropped and only a warning is traced.
        /// </summary>
        public void SendMessageLogToClient(DataTable messageLog)
        {
            if (this.OnSendMessageLog != null)
            {
                this.OnSendMessageLog(messageLog);
            }
            else
            {
                MMTrace.TraceWarning("General Services Manager: Could not send requested message log to client as OnSendMessageLog does not have a valid handler set.");
            }
        }

        /// <summary>
        /// The hold span defaults to 24 hours while no configuration is loaded and otherwise comes
        /// from the configuration; if the store reports a failure, its error text is logged as
        /// Critical with code GSS_0008.
        /// </summary>
        public void DeleteProcessedMessages()
        {
            TimeSpan holdTimeSpan = new TimeSpan(24, 0, 0);

            if (this.m_configuration != null)
            {
                holdTimeSpan = this.m_configuration.GetMessageHoldTimeSpan();
            }

            string errorMessage = "";
            if (!this.m_generalServicesStore.CleanMessageDatabase(holdTimeSpan, out errorMessage))
            {
                this.LogMessage(MODULE_ID, ErrorConstants.ErrorSeverityLevel.Critical, "GSS_0008", errorMessage);
            }
        }

        public INotificationPacketFactory NotificationPacketFactory
        {
            get {
                return this.m_notificationPacketFactory;
            }
        }

        /// <summary>
        /// This code is a left over from the original implementation. 
        /// This functionaltiy has now been changed and is no longer supported
        /// </summary>
        /// <returns></returns>
        public NotificationPacketSet GetNotifications()
        {
            return new NotificationPacketSet();
        }

        /// <summary>
        /// Posts a request that the communications layer collects through GetConnectClientRequest,
        /// then waits for SetReceivedConnectedClientInformation to deliver the reply. Needs
        /// Initialise first, because the wait object is created there.
        /// </summary>
        public ConnectedClientInformationSet GetConnectedClients() 
        {
            ConnectedClientInformationSet clientInformationSet = new ConnectedClientInformationSet();
            this.m_connectClientRequest = new ConnectedClientInformationRequest(this.m_clientId, true);

            // Blocks the caller for up to 10 seconds; on timeout the reply field is still null, so
            // an empty set is returned.
            this.m_waitObject.WaitOne(GeneralServicesManager.CONNECT_CLIENT_REQUEST_WAIT, false);

            if (this.m_clientInformationSet != null)
            {
                clientInformationSet = this.m_clientInformationSet;
            }
            // Clearing the reply and resetting the event makes the next call wait for its own
            // reply.
            this.m_clientInformationSet = null;

            this.m_waitObject.Reset();

            return clientInformationSet;
        }

        /// <summary>
        /// A packet is queued only while the connection delegate reports true; SortedList.Add
        /// throws ArgumentException if a packet with the same key is already queued. The returned
        /// value comes from a second call to the delegate.
        /// </summary>
        public bool SubmitNotificationPacket(NotificationPacket packetToSubmit)
        {
            if (this.m_isConnected())
            {
                lock (this.m_notificationPacketList)
                {
                    this.m_notificationPacketList.Add(packetToSubmit.Key.Key, new NotificationPacketWrapper(packetToSubmit));
                } 
            }
            return this.m_isConnected();
        }


        public event NotificationPacketReceivedByServerDelegate OnNotificationPacketReceivedByServer;

        public event NotificationPacketRecievedDelegate OnNotificationPacketReceived; 

        /// <summary>
        /// Returns every queued packet in key order; with the flag set, Unprocessed packets become
        /// Pending as they are collected, and the packets stay in the queue.
        /// </summary>
        public NotificationPacketSet GetNotifications(bool setNotificationProcessStateUnprocessedToPending)
        {
            NotificationPacketSet packetSet = new NotificationPacketSet();

            lock (this.m_notificationPacketList)
            {
                foreach (NotificationPacketWrapper packet in this.m_notificationPacketList.Values)
                {
                    if (setNotificationProcessStateUnprocessedToPending && packet.MessageProcessState == MessageProcessedState.Unprocessed)
                    {
                        packet.MessageProcessState = MessageProcessedState.Pending;
                    }
                    packetSet.Add(packet.WrappedNotificationPacket);
                }
            }

            return packetSet; 
             
        }

        /// <summary>
        /// Only packets in the given state are returned, so the switch to Pending happens only when
        /// that state is Unprocessed; for example, asking for Pending with the flag set returns
        /// those packets unchanged.
        /// </summary>
        public NotificationPacketSet GetNotifications(bool setNotificationProcessStateUnprocessedToPending, MessageProcessedState state)
        {
            NotificationPacketSet packetSet = new NotificationPacketSet();

            lock (this.m_notificationPacketList)
            {
                foreach (NotificationPacketWrapper packet in this.m_notificationPacketList.Values)
                {
                    if (packet.MessageProcessState == state)
                    {
                        if (setNotificationProcessStateUnprocessedToPending && packet.MessageProcessState == MessageProcessedState.Unprocessed)
                        {
                            packet.MessageProcessState = MessageProcessedState.Pending;
                        }
                        packetSet.Add(packet.WrappedNotificationPacket);
                    }
                } 
 
            }

            return packetSet;
        }

        /// <summary>
        /// The reply is stored before the event is set, so the waiting thread reads it once it
        /// wakes.
        /// </summary>
        public void SetReceivedConnectedClientInformation(ConnectedClientInformationSet informationSet)
        {
            this.m_clientInformationSet = informationSet;
            this.m_waitObject.Set();

        }

        /// <summary>
        /// The cap is checked before each add, so a maximum of zero or less returns an empty set;
        /// with five packets queued and maximum 2, the two lowest keys are returned.
        /// </summary>
        public NotificationPacketSet GetNotifications(bool setNotificationProcessStateUnprocessedToPending, int maximum)
        {
            NotificationPacketSet packetSet = new NotificationPacketSet();

            lock (this.m_notificationPacketList)
            {
                foreach (NotificationPacketWrapper packet in this.m_notificationPacketList.Values)
                {
                    if (packetSet.Count >= maximum)
                    {
                        break;
                    }

                    if (setNotificationProcessStateUnprocessedToPending && packet.MessageProcessState == MessageProcessedState.Unprocessed)
                    {
                        packet.MessageProcessState = MessageProcessedState.Pending;
                    }

                    packetSet.Add(packet.WrappedNotificationPacket);
                } 
 
            }

            return packetSet;
        }  

        /// <summary>
        /// Only matching packets count toward the cap. Example: maximum 3 and state Unprocessed,
        /// with keys 1 to 6 queued where 2 and 5 are Pending, returns keys 1, 3 and 4 and stops at
        /// key 5.
        /// </summary>
        public NotificationPacketSet GetNotifications(bool setNotificationProcessStateUnprocessedToPending, MessageProcessedState state, int maximum)
        {

            NotificationPacketSet packetSet = new NotificationPacketSet();

            lock (this.m_notificationPacketList)
            {
                foreach (KeyValuePair<long, NotificationPacketWrapper> keyValue in this.m_notificationPacketList)
                {
                    NotificationPacketWrapper packet = keyValue.Value;

                    if (packetSet.Count >= maximum)
                    {
                        break;
                    }

                    if (packet.MessageProcessState == state)
                    {
                        if (setNotificationProcessStateUnprocessedToPending && packet.MessageProcessState == MessageProcessedState.Unprocessed)
                        {
                            packet.MessageProcessState = MessageProcessedState.Pending;
                        }

                        packetSet.Add(packet.WrappedNotificationPacket);
                    }
                } 
 
            }

            return packetSet;
        }


        /// <summary>
        /// Takes a snapshot of the machine, disk, version, culture, equipment and profile details
        /// at call time; each call replaces any unread snapshot.
        /// </summary>
        public void UpdateClientId()
        {
            this.m_updateClientIdParameters = new ClientIdParameters(LocalMachineInformation.MachineName, this.m_applicationType, LocalMachineInformation.UserName, LocalMachineInformation.CurrentCulture,
                DateTime.Now, LocalMachineInformation.FreeDiskSpace, LocalMachineInformation.CurrentDiskSpace, LocalMachineInformation.DiskPercentageUsed, LocalMachineInformation.DiskPercentageFree,
                LocalMachineInformation.ApplicationVersion, LocalMachineInformation.NumberOfEventsInLocalEventStore, this.m_equipmentCode, this.m_profile);

            this.m_updateClientIdParameters.ClientId = this.m_clientId;
        }

        public void GetClientIdUpdate(out ClientIdParameters parameters)
        {
            parameters = this.m_updateClientIdParameters;
            this.m_updateClientIdParameters = null;
        }

        /// <summary>
        /// Hands out the pending connected-client request once and clears it, so polling again
        /// returns null until GetConnectedClients posts another.
        /// </summary>
        public void GetConnectClientRequest(out ConnectedClientInformationRequest connectClientRequest)
        {
            connectClientRequest = this.m_connectClientRequest;
            this.m_connectClientRequest = null;
        }

        /// <summary>
        /// Packets are dropped when there is no subscriber. A packet with no target type, or with a
        /// target matching this client's application type, is delivered; when that target is "MDU"
        /// the equipment code must also match. Any exception, including one from a subscriber, is
        /// logged as Critical with code GSS_0014 and not passed on.
        /// </summary>
        public void HandleCommsNotificationPacketReceieved(NotificationPacket packet)
        {
            try
            {
                if (this.OnNotificationPacketReceived == null)
                {
                    return;
                }

                if (string.IsNullOrEmpty(packet.TargetAppplicationType) || packet.TargetAppplicationType == this.m_applicationType)
                {
                    if (packet.TargetAppplicationType == "MDU")
                    {
                        //Check if there is a target equipment code. Only the MDU will have a set equipment code
                        //so filtering will occur on the server only.
                        if (packet.TargetEquipment == this.m_equipmentCode)
                        {
                            this.OnNotificationPacketReceived(packet);
                        }
                    }
                    else
                    {
                        this.OnNotificationPacketReceived(packet);
                    }
                }
            }
            catch (Exception ex)
            {
                this.LogMessage(MODULE_ID, ErrorConstants.ErrorSeverityLevel.Critical, "GSS_0014", ex.Message);
            }
        }
        
        /// <summary>
        /// Forwards resource-loading error traces to the shared trace.
        /// </summary>
        private void TraceError(string message, params object[] args)
        {
            MMTrace.TraceError(message, args);
        }

        /// <summary>
        /// Forwards resource-loading information traces to the shared trace.
        /// </summary>
        private void TraceInformation(string message, params object[] args)
        {
            MMTrace.TraceInformation(message, args);
        }


        /// <summary>
        /// The table identifier must be set before the store is initialised, because file-based
        /// stores name their tables from the client id; any failure is traced and thrown again to
        /// the caller.
        /// </summary>
        private void InitialiseClientIdComponents(ClientId clientId)
        {
            try
            {
                this.m_generalServicesStore.SetTableIdentifier(clientId); // set the shift id table names for file based databases
                this.m_generalServicesStore.IntialiseStore();

            }
            catch (Exception ex)
            {
                MMTrace.TraceError("An error occurred while trying to Intialise the client id components: "+ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "Warning" maps to Warning, while "warning",
        /// null or any other value traces an error and falls back to Critical.
        /// </summary>
        private ErrorConstants.ErrorSeverityLevel GetErrorSeverityLevelFromString(string errorSeverity)
        {
            ErrorConstants.ErrorSeverityLevel level = ErrorConstants.ErrorSeverityLevel.Critical;

            switch(errorSeverity)
            {
                case "Critical":
                    level = ErrorConstants.ErrorSeverityLevel.Critical;
                    break;
                case "Warning":
                    level = ErrorConstants.ErrorSeverityLevel.Warning;
                    break;
                case "Information":
                    level = ErrorConstants.ErrorSeverityLevel.Information;
                    break;
                default:
                    MMTrace.TraceError("General Services Manager: An unknown severity level was encountered when converting from supplied string.  Value: " + errorSeverity);
                    break;



            }

            return level;


        }

      


    }
}
