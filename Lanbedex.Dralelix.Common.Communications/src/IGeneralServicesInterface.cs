using System;

using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.PlatformIndependent.CommsPackets;

namespace Lanbedex.Dralelix.Common.Communications
{
    /// <summary>
    /// This interface exposes general functionality that a client may wish to access.  For example,
    /// connecting to the server, retrieving the database store or retrieving the message log from the server.
    /// </summary>
    public interface IGeneralServicesInterface {


        /// <summary>
        /// Called when a client connects to a server. If a client has connected previously (i.e. it has a client id), then
        /// this method is also called.
        /// Please note that this is a r2 feature and is not supported when using legacy clients.
        /// Please also note that this is a blocking call. This means that the thread of the client will wait for the 
        /// response from the server before proceeding.  This is typically something that would happen on startup
        /// and in a non-gui thread.
        /// </summary>
        /// <param name="machineName">The name of the client's machine.</param>
        /// <param name="userName">The name of the user.</param>
        /// <param name="appType">The appType of the connection - what application is connecting to the server.</param>
        /// <param name="culture">The culture of the client connection.</param>
        void ClientConnection(string machineName, string userName, string appType, string culture);

        /// <summary>
        /// Triggers a connection of a client to a server.
        /// This method is to allow the datastore for which the connection is to be specified
        /// so that the appropriate RDB/Component Model data is sent to the connecting client.
        /// This is needed for clients like Krunchers and FMGManager that need to access specific
        /// RDB versions and component models that are not the same as the server.
        /// </summary>
        /// <param name="machineName">The machine name of the client machine.</param>
        /// <param name="userName">The username of the client.</param>
        /// <param name="appType">A textual representation of the type of server connecting.</param>
        /// <param name="culture">The legacy culture identifier.</param>
        /// <param name="requestTime">The time of the request for reference.</param>
        /// <param name="freeDiskSpace">A string representing the total freespace of the current disk.</param>
        /// <param name="currentDiskSpace">A string representing the total amount of data currently uses.</param>
        /// <param name="percentageUsedDiskspace">A percentage of the disk used up.</param>
        /// <param name="percentageFreeDiskSpace">A percentage of the disk that is free.</param>
        /// <param name="applicationVersion">Used for validation.</param>
        /// <param name="eventsInLocalEvenStore">Used for validation.</param>
        /// <param name="clientGeneralInterface">The client general interface.</param>
        void Connect(
            string machineName, 
            string userName, 
            string appType, 
            string culture, 
            DateTime requestTime, 
            string freeDiskSpace, 
            string currentDiskSpace, 
            int percentageUsedDiskspace, 
            int percentageFreeDiskSpace,
            string applicationVersion,
            int eventsInLocalEvenStore,
            IClientGeneralInterface clientGeneralInterface);

        /// <summary>
        /// This method is called to log a message or event that has occured on a client. These logged events or messages are
        /// displayed in the log page in the AdministratorConsole.
        /// </summary>
        /// <param name="moduleId">The id of the software module that corresponds to the method/function/class that the event has occured in.</param>
        /// <param name="userName">The name of the user who initiated the client issue.</param>
        /// <param name="clientMessageDateTime">The time of the event at the client.</param>
        /// <param name="messageParams">An array of strings that contain message parameters for localisation and string substitution.</param>
        /// <param name="severity">The severity of the log message or event. Possible types are: [INFO, ERROR, DEBUG, WARN]</param>
        /// <param name="errorCode">The code of the type of error that is shown for a marshalable user view.</param>
        /// <param name="errorDetails">The error details. Usually a transportable version of an exception.</param>
        /// <param name="clientId">The id of the client that is logging this event or message.</param>
        /// <param name="key">An optional key for the case where the log corresponds to an event being exchanged with the server in a 
        /// specific exchange messages operation.  Setting this to <see langword="null"/> will cause events that have already been sent to the 
        /// client to be resent.</param>
        void LogMessage(
            string moduleId, 
            string userName, 
            DateTime clientMessageDateTime,
            string[] messageParams,
            string severity, 
            string errorCode, 
            string errorDetails,
            ClientId clientId,
            LogMessagePacketKey key);

        /// <summary>
        /// This method is used to retrieve the log messages from the server. This is used by the Administrator's Console
        /// to display the most recent logged events and messages from the server.
        /// </summary>
        /// <param name="cultureTranslateTo">The name of the culture to translate the messages and events into if the user has selected to do so.</param>
        /// <param name="requestType">The type of message log request.</param>
        /// <param name="clientId">The id of the client.</param>
        void RetrieveMessageLog(string cultureTranslateTo, MessageLogRequest requestType, UInt32 clientId);
    }
}
