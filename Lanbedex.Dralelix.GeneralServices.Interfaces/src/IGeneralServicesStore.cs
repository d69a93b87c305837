using System;
using System.Collections.Generic;
using System.Linq;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using static Lanbedex.Dralelix.Common.MessageProcessedStateConstants;


namespace Lanbedex.Dralelix.GeneralServices.Interfaces
{
    /// <summary>
    /// This enum indicates the result of the LogMessage operation in the GeneralServicesStore.
    ///
    /// FailureTemporary implies that a LogMessagePacket has been received but not
    /// stored.
    ///
    /// The client can use this to send a retry indicator that will keep the message on the client side and retry the LogMessage attempt
    /// later.
    /// </summary>
    public enum LogMessageResult { Success, FailureTemporary, FailurePrimKeyViolation, FailurePermanent };


    /// <summary>
    /// This interface defines a GeneralServicesStore
    /// This is the data store abstraction for the mechanism that holds the log messages.
    /// </summary>
    public interface IGeneralServicesStore
    {
        /// <summary>
        /// This method logs a Log Message Packet to a storage
        /// </summary>
        /// <param name="messagePacket">Contains all the data neccessary to log a message associated with a particular client</param>
        void InsertMessage(LogMessagePacket messagePacket);

        /// <summary>
        /// This method sets the table to use when querying/inserting in this instance of the store.
        /// </summary>
        void SetTableIdentifier(ClientId clientId);

        /// <summary>
        /// This method returns all the messages that match the specified messaging state.
        /// </summary>
        /// <param name="SetUnprocessedToProcessd">If true will set all returned messages state to pending</param>
        /// <param name="state">This message processing state filter.</param>
        LogMessagePacketSet SelectMessageSet(bool SetUnprocessedToProcessd, MessageProcessedState state);

        /// <summary>
        /// This method returns all messages that are known with a state of unprocessed
        /// </summary>
        /// <param name="SetUnprocessedToProcessd">If true will set all returned messages state to pending</param>
        LogMessagePacketSet SelectMessageSet(bool SetUnprocessedToProcessd);

        /// <summary>
        /// This method selects the first n messages that meed the criteria limited by count.
        /// </summary>
        /// <param name="SetUnprocessedToProcessd">If true will set all returned messages state to pending</param>
        /// <param name="maximum">This is the maximum number of messages to return.</param>
        LogMessagePacketSet SelectMessageSet(bool SetUnprocessedToProcessd, int maximum);

        /// <summary>
        /// This method returns all the messages that match the specified messaging state.
        /// </summary>
        /// <param name="SetUnprocessedToProcessd">If true will set all returned messages state to pending</param>
        /// <param name="state">This message processing state filter.</param>
        /// <param name="maximum">This is the maximum number of messages to return.</param>
        LogMessagePacketSet SelectMessageSet(bool SetUnprocessedToProcessd, MessageProcessedState state, int maximum);

        /// <summary>
        /// This method unsubcribes the shiftId provided so that no further messages relating
        /// to it are sent to the client.
        /// </summary>
        bool UnsubcribeShift(ShiftId shiftId);

        /// <summary>
        /// This methods updates the State field on the specified messages.
        /// </summary>
        void UpdateMessageProcessState(List<LogMessagePacketKey> messageKeys, MessageProcessedState newState);

        /// <summary>
        /// This method sets the MessageProcessedState to MessageProcessedState.Unprocessed for any messages that previously failed to be processed. 
        /// </summary>
        void ResetFailedMessageProcessedStateToUnProcessed();

        /// <summary>
        /// This method resets the message state from Pending to UnProcessed
        /// </summary>
        void ResetPendingToUnprocessed();

        /// <summary>
        /// This method initialises any data store mechanisms.
        /// </summary>
        bool IntialiseStore();

        /// <summary>
        /// This method attempts to retrieve a clientId from the store using the details provided to locate the client
        /// </summary>
        bool GetClientId(string profileName, string machineName, string appType, string userName, out ClientId clientId);

        /// <summary>
        /// This method grants a clientId to the client by storing it in the store and returning it to the caller.
        /// </summary>
        bool StoreClientId(string profileName, string machineName, string appType, string userName, ClientId clientId,
                            string freeDiskSpace,
                            string currentDiskSpace,
                            Int32 percentageFreeDiskSpace,
                            Int32 percentageUsedDiskSpace,
                            String applicationVersion,
                            Int32 eventsInLocalEventStore);


        /// <summary>
        /// Removes stored messages older than the given span; on a false result the reason is
        /// returned in errorString.
        /// </summary>
        bool CleanMessageDatabase(TimeSpan spanToClean, out String errorString);
    }
}
