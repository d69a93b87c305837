using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ErrorCodes;
using static Lanbedex.Dralelix.Common.MessageProcessedStateConstants;
using Lanbedex.Dralelix.NotificationPacketFactory.Interfaces;

namespace Lanbedex.Dralelix.GeneralServices.Interfaces
{
    /// <summary>
    /// These names must match the package name and the full interface name used when the package is
    /// looked up; renaming the interface without updating INTERFACE_NAME breaks that match.
    /// </summary>
    public class GeneralServicesManagerPackageDefinitionConstants
    {
        public const string PACKAGE_NAME = "GeneralServicesManager";
        public const string INTERFACE_NAME = "Lanbedex.Dralelix.GeneralServices.Interfaces.IGeneralServicesManager";        
    }


    /// <summary>
    /// This delegate defines the signature for a OnMessageReceivedDelegate
    /// </summary>
    public delegate void OnMessageReceivedDelegate(LogMessagePacket logMessagePacket);

    /// <summary>
    /// This delegate defines the signature for a NotificationPacketRecievedDelegate
    /// </summary>
    public delegate void NotificationPacketRecievedDelegate(NotificationPacket notificationPacket);

    /// <summary>
    /// This delegate defines the signature for a SendMessageLogToClientDelegate
    /// </summary>
    public delegate void SendMessageLogToClientDelegate(DataTable recievedMessageLog);    

    /// <summary>
    /// This delegate defines the signature for a NotificationPacketReceivedByServerDelegate
    /// </summary>
    public delegate void NotificationPacketReceivedByServerDelegate(List<NotificationPacketWrapper> acknowledgedPackets);

    /// <summary>
    /// This delegate defines the signature for a IsConnectedDelegate
    /// </summary>
    public delegate bool IsConnected();

    


    /// <summary>
    /// This interface defines the GeneralServices Manager.
    /// It allows the opperations of sending/retrieving messages to/from a data store.
    /// </summary>
    public interface IGeneralServicesManager : IPackageInterface
    {
        #region PROPERTIES

        /// <summary>
        /// This is the ApplicationType of the instance of the GeneralServicesManager that needs to be set prior to being intialised.
        /// </summary>
        string ApplicationType { get; set; }

        /// <summary>
        /// This is an event that is fired when a message is received.
        /// </summary>
        event OnMessageReceivedDelegate OnMessageReceived;


        /// <summary>
        /// This is an event that is fired when a request to send messages is received.
        /// </summary>
        event SendMessageLogToClientDelegate OnSendMessageLog;

        /// <summary>
        /// Raised with the wrapped packets the server has acknowledged, each carrying its
        /// processing state.
        /// </summary>
        event NotificationPacketReceivedByServerDelegate OnNotificationPacketReceivedByServer;
        /// <summary>
        /// Raised for each notification packet arriving from communications.
        /// </summary>
        event NotificationPacketRecievedDelegate OnNotificationPacketReceived;

        #endregion


        #region METHODS

        #region MESSAGES

        /// <summary>
        /// This method logs a Message packet that consists of the specified strings
        /// </summary>
        /// <param name="moduleId">Describes the source of the message</param>
        /// <param name="severity">The Severity of the message</param>
        /// <param name="messageCode">A message code that refers to a message in the associated language file</param>
        /// <param name="messageDetails">The detail of the message</param>
        /// <param name="messageParams">Any parameters the messages contains</param>
        void LogMessage(String moduleId, ErrorConstants.ErrorSeverityLevel severity, String messageCode, String messageDetails, String[] messageParams);

        /// <summary>
        /// This method logs a Message packet that consists of the specified strings
        /// </summary>
        /// <param name="moduleId">Describes the source of the message</param>
        /// <param name="severity">The Severity of the message</param>
        /// <param name="messageCode">A message code that refers to a message in the associated language file</param>
        /// <param name="messageDetails">The detail of the message</param>
        void LogMessage(String moduleId, ErrorConstants.ErrorSeverityLevel severity, String messageCode, String messageDetails);

        /// <summary>
        /// This method logs a Packet that has been created externally
        /// </summary>
        void LogMessage(LogMessagePacket messagePacket);

        /// <summary>
        /// This method sets the MessageProcessState on all of the specified messages to the specifed state.
        /// </summary>
        void SetMessageProcessedState(List<LogMessagePacketKey> messageKeys, MessageProcessedState newState);

        /// <summary>
        /// This method sets the MessageProcessState of all the messages that have failed to process to MessageProcessedState.ReceivedUnprocessed.
        /// </summary>
        void ResetFailedMessageProcessedStateToUnProcessed();

        /// <summary>
        /// This method sets the MessageProcessState of all the messages that have a state of pending to MessageProcessedState.ReceivedUnprocessed.
        /// </summary>
        void ResetPendingMessagesToUnProcessed();

        /// <summary>
        /// This method should be used to delete the message log after they have been retrieved.
        /// </summary>
        void DeleteProcessedMessages();

        /// <summary>
        /// This returns a string equivalent of the message packet
        /// </summary>
        string GetErrorString(LogMessagePacket messagePacket);

        /// <summary>
        /// This method builds a String that is derived from the error code and parameters
        /// </summary>
        string GetErrorString(string errorCode, string moduleId, string[] messageParams);

        /// <summary>
        /// This method unsubscribes from notifications for the shift specified 
        /// </summary>
        void UnsubscribeShift(ShiftId shiftId);

        /// <summary>
        /// Records a pending message log request; the culture names the language the returned log
        /// should be translated into.
        /// </summary>
        void RequestMessageLog(MessageLogRequest requestType, string cultureToTranslateTo);
        /// <summary>
        /// Clears the request recorded by RequestMessageLog so it is not served twice.
        /// </summary>
        void ClearMessageLogRequest();
        /// <summary>
        /// Returns the request recorded by RequestMessageLog so that communications can serve it.
        /// </summary>
        RequestMessageLogParameters GetMessageLogRequest();
        /// <summary>
        /// Hands a retrieved log to the client, matching the OnSendMessageLog event signature.
        /// </summary>
        void SendMessageLogToClient(DataTable messageLog);
     
        #endregion

        #region CLIENT ID

        /// <summary>
        /// This methods sets the ClientId that corresponds to this instance of the 
        /// GeneralServicesManager.
        /// 
        /// This has implicatins on how messages are logged by future calls to the 
        /// LogMessage().
        /// </summary>
        void SetClientId(ClientId clientId);

        /// <summary>
        /// This method returns the ClientId of this instance.
        /// </summary>
        ClientId GetClientId();

        /// <summary>
        /// This property holds the code that is used to identify the
        /// equipment that this instance of the GeneralServicesManager is instatiating in.
        /// </summary>
        String EquipmentCode { get; set; }

        /// <summary>
        /// This method initialises the GeneralServicesManager Instance.
        /// 
        /// It will retrieve the ClientId from the store if it has been granted and store it as its own.
        /// 
        /// This method will requets a new ClientId prior to calling IsClientIdSet() if a ClientId is not available.
        /// 
        /// The method sets the NotificationClientState to that of the retrieved ClientId.
        /// 
        /// This method MUST be called prior to calling LogMessage.
        /// </summary>
        void Initialise(String profile, String applicationType);

        /// <summary>
        /// This method indicates weather or not this instance of the GeneralServicesManager 
        /// has a valid ClientId.
        /// </summary>
        bool IsClientIdSet(String profile, String applicationType);

        /// <summary>
        /// This method returns the name of the profile associated with this instance of the GeneralServicesManger.
        /// </summary>
        string ProfileName { get; }
        /// <summary>
        /// Fills the parameters needed to request or refresh this client's id from the server.
        /// </summary>
        void GetClientIdUpdate(out ClientIdParameters parameters);
        /// <summary>
        /// Factory used to build notification packets for this client.
        /// </summary>
        INotificationPacketFactory NotificationPacketFactory { get;  }
        NotificationPacketSet GetNotifications();
        ConnectedClientInformationSet GetConnectedClients();
        /// <summary>
        /// Returns whether the packet was accepted for sending.
        /// </summary>
        bool SubmitNotificationPacket(NotificationPacket packetToSubmit);

        /// <summary>
        /// When the flag is true, returned notifications that were Unprocessed move to Pending, so
        /// a later call does not return them again until they are reset.
        /// </summary>
        NotificationPacketSet GetNotifications(bool setNotificationProcessStateUnprocessedToPending);

        /// <summary>
        /// Filters by state; the flag still only moves Unprocessed entries to Pending.
        /// </summary>
        NotificationPacketSet GetNotifications(bool setNotificationProcessStateUnprocessedToPending, MessageProcessedState state);

        /// <summary>
        /// Limits the result to at most maximum notifications.
        /// </summary>
        NotificationPacketSet GetNotifications(bool setNotificationProcessStateUnprocessedToPending, int maximum);

        /// <summary>
        /// Combines the state filter with the maximum count.
        /// </summary>
        NotificationPacketSet GetNotifications(bool setNotificationProcessStateUnprocessedToPending, MessageProcessedState state, int maximum);

        /// <summary>
        /// When the flag is true, returned messages that were Unprocessed move to Pending;
        /// ResetPendingMessagesToUnProcessed undoes this for messages that were never confirmed.
        /// </summary>
        LogMessagePacketSet GetMessages(bool setMessageProcessStateUnprocessedToPending);

        /// <summary>
        /// Filters by state; only Unprocessed messages are moved to Pending.
        /// </summary>
        LogMessagePacketSet GetMessages(bool setMessageProcessStateUnprocessedToPending, MessageProcessedState state);

        /// <summary>
        /// Limits the result to at most maximum messages, so large logs can be drained in batches.
        /// </summary>
        LogMessagePacketSet GetMessages(bool setMessageProcessStateUnprocessedToPending, int maximum);

        /// <summary>
        /// Combines the state filter with the maximum count.
        /// </summary>
        LogMessagePacketSet GetMessages(bool setMessageProcessStateUnprocessedToPending, MessageProcessedState state, int maximum);


        /// <summary>
        /// Requests or refreshes the client id with the server, using the parameters from
        /// GetClientIdUpdate.
        /// </summary>
        void UpdateClientId();


        /// <summary>
        /// Fills the request used to ask the server for the connected client list.
        /// </summary>
        void GetConnectClientRequest(out ConnectedClientInformationRequest connectClientRequest);
        /// <summary>
        /// Stores the connected client list returned by the server for GetConnectedClients.
        /// </summary>
        void SetReceivedConnectedClientInformation(ConnectedClientInformationSet informationSet);
        /// <summary>
        /// Entry point for packets arriving from communications; it is the source of
        /// OnNotificationPacketReceived.
        /// </summary>
        void HandleCommsNotificationPacketReceieved(NotificationPacket packet);
        /// <summary>
        /// The registered delegate reports whether a server connection is currently available.
        /// </summary>
        void RegisterConnectionDelegate(IsConnected connectionDelegate);
        /// <summary>
        /// Sets every listed notification to the given state.
        /// </summary>
        void SetNotificationProccessState(List<NotificationPacketKey> notificationKeys, MessageProcessedState messageProcessedState);
        /// <summary>
        /// Keys in the succeeded list were delivered; keys in the failed list were not and need a
        /// retry.
        /// </summary>
        void HandleCommsNotificationAckRecieved(List<NotificationPacketKey> succededNotificationKeys, List<NotificationPacketKey> failedNotificationKeys);



        #endregion

        #endregion
    }
}
