using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using System;
using System.Collections;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.EventStore.Interfaces
{
    /// <summary>
    /// The interface to the EventStore manager
    /// </summary>
    public interface IEventStoreManager : IPackageInterface
    {
        /// <summary>
        /// Prepares the eventstore.  Needs a proper manager first
        /// and foremost but hooks the pretty much all of the components
        /// together
        /// </summary>
        /// <param name="IGeneralServices">The manager that will be used for serialisation/deserialisation of objects</param>
        void Initialise(IGeneralServicesManager IGeneralServices);

        /// <summary>
        /// Adds an IEventPacket into the system to be managed by the EventStore
        /// </summary>
        /// <param name="eventPacket">The EventPacket to be added to the system</param>
        /// <param name="businessLogicState">The state the system is in after the attempted processing of the event by the business logic.  This will be stored so the EventStore has the information.</param>
        void AddEventPacket(EventPacket eventPacket, BusinessLogicState businessLogicState);

        /// <summary>
        /// Sets the MessageProcessedState of a collection of messages in the system for a given set of state pairs
        /// </summary>
        /// <param name="eventPacketKeys">Used to identify the messages involved</param>
        /// <param name="messageProcessedState">The state to set the identified messages to</param>
        void SetMessageProcessedState(List<EventPacketKey> eventPacketKeys, MessageProcessedStateConstants.MessageProcessedState messageProcessedState);
        /// <summary>
        /// All pending states are changed to unprocessed state.
        /// </summary>
        void ResetPendingMessagesToUnProcessed();
        /// <summary>
        /// All failed states are changed to unprocessed state.
        /// </summary>
        void ResetFailedMessageProcessedStateToUnProcessed();

        /// <summary>
        /// This is used to update just the business logic info of an event packet in the event store.
        /// </summary>
        /// <param name="eventPacketKey"></param>
        /// <param name="businessLogicState"></param>
        void SetBusinessLogicState(EventPacketKey eventPacketKey, BusinessLogicState businessLogicState);

        /// <summary>
        /// Gets all of the events from the system, the "oldest" events first, which match each filter and returns them to the caller
        /// </summary>
        /// <param name="setMessageProcessStateUnprocessedToPending">setting this to true will change any event packets returned that are marked as Unprocessed to be Pending</param>
        /// <returns>the EventPacketSet holding the matching events</returns>
        EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending);
        /// <summary>
        /// Gets the number of events from the system, the "oldest" events first, which match each filter and returns them to the caller
        /// </summary>
        /// <param name="setMessageProcessStateUnprocessedToPending">setting this to true will change any event packets returned that are marked as Unprocessed to be Pending</param>
        /// <param name="maxNumberToReturn">If less than 0 then it is ignored.  If it is 0 or greater, this will indicate the maximum number of events returned.  This ignores the number set from AddFilter - effectively working as if the boundary for each event was set to this value</param>
        /// <returns></returns>
        EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending, int maxNumberToReturn);
        /// <summary>
        /// Gets all of the events from the system that occur after the specified DateTime.  Only events where the dateTime of the event is greater than the dateAndTime given are returned
        /// Only events that match each filter are returned to the caller
        /// </summary>
        /// <param name="setMessageProcessStateUnprocessedToPending">setting this to true will change any event packets returned that are marked as Unprocessed to be Pending</param>
        /// <param name="dateAndTime">The date at which events that occur after are returned (only events where the dateTime of the event is greater than the dateAndTime given )</param>
        /// <returns>the EventPacketSet holding the matching events</returns>
        EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending, DateTime dateAndTime);
        /// <summary>
        /// Gets all of the events from the system which mach each filter that match the supplied MessageProcessedState, and returns them to the caller
        /// </summary>
        /// <param name="setMessageProcessStateUnprocessedToPending">setting this to true will change any event packets returned that are marked as Unprocessed to be Pending</param>
        /// <param name="mps">The event packets returned will match the message processed state provided</param>
        /// <returns>the EventPacketSet holding the matching events</returns>
        EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending, MessageProcessedStateConstants.MessageProcessedState mps);
        /// <summary>
        /// Gets all of the events from the system which mach each filter that match the supplied MessageProcessedState, and returns them to the caller
        /// </summary>
        /// <param name="setMessageProcessStateUnprocessedToPending">setting this to true will change any event packets returned that are marked as Unprocessed to be Pending</param>
        /// <param name="mps">The event packets returned will match the message processed state provided</param>
        /// <param name="maxNumberToReturn">If less than 0 then it is ignored.  If it is 0 or greater, this will indicate the maximum number of events returned.  This ignores the number set from AddFilter - effectively working as if the boundary for each event was set to this value</param>
        /// <returns></returns>
        EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending, MessageProcessedStateConstants.MessageProcessedState mps, int maxNumberToReturn);

        /// <summary>
        /// Gets the total number of events from the system
        /// </summary>
        /// <returns>integer of the number of events</returns>
        int GetNumberOfEvents();
        /// <summary>
        /// Gets the total number of events from the system that occured after the specified date/time
        /// </summary>
        /// <param name="dateAndTime">the date/time from which to get the number of events (events are all after this date/time)</param>
        /// <returns>integer of the number of events</returns>
        int GetNumberOfEvents(DateTime dateAndTime);

        /// <summary>
        /// Returns the number of events of a given EventType and PrimaryToken
        /// </summary>
        /// <param name="eventType">the type of event to count</param>
        /// <param name="primaryToken">the primary token of event to count</param>
        /// <returns>the number of matching events</returns>
        int GetNumberOfEvents(EventType eventType, string primaryToken);
        /// <summary>
        /// Returns the number of events that match the given MessageProcessedState
        /// </summary>
        /// <param name="mps">the messageProcessedState of the events to count</param>
        /// <returns>the number of matching events</returns>
        int GetNumberOfEvents(MessageProcessedStateConstants.MessageProcessedState mps);

        /// <summary>
        /// Directly sets a collection of filters to the system.  Overwrites any that were added beforehand.
        /// </summary>
        /// <param name="filters">collection of filters</param>
        void SetFilters(ArrayList filters);
        /// <summary>
        /// Adds a filter to the system.  This filter is used by EventCollector when output events are requested in response to an incoming Request.
        /// </summary>
        /// <param name="eventType">The type of event to output if encountered</param>
        /// <param name="primaryToken">The primary token of the event to be output if encountered</param>
        /// <param name="maxEvents">The maximum number of events to output per CLIENT ID.</param>
        void AddFilter(EventType eventType, string primaryToken, int maxEvents);
        /// <summary>
        /// Adds a filter to the system.  This filter is used by EventCollector when output events are requested in response to an incoming Request.
        /// Primary token of the event will match ".*" - effectively meaning any primary token qualifies
        /// </summary>
        /// <param name="eventType">The type of event to output if encountered</param>
        /// <param name="maxEvents">The maximum number of events to output per CLIENT ID.</param>
        void AddFilter(EventType eventType, int maxEvents);
        /// <summary>
        /// Adds a new EventStoreFilter to the system
        /// </summary>
        /// <param name="esf">The filter to add</param>
        void AddFilter(EventStoreFilter esf);

        /// <summary>
        /// Removes any existing filters with a matching EventType
        /// </summary>
        /// <param name="eventType">The EventType to remove</param>
        void RemoveFilter(EventType eventType);
        /// <summary>
        /// Removes any existing filters with a matching EventType and PrimaryToken
        /// </summary>
        /// <param name="eventType">The EventType to remove</param>
        /// <param name="primaryToken">The PrimaryToken to remove</param>
        void RemoveFilter(EventType eventType, string primaryToken);
        /// <summary>
        /// Removes any filters that match the given EventStoreFilter
        ///  from the filter collection.
        /// </summary>
        /// <param name="esf">The filter to remove</param>
        void RemoveFilter(EventStoreFilter esf);

        /// <summary>
        /// Returns the number of events in the system for a given ClientId
        /// </summary>
        /// <param name="clientId">The clientid of the events to query</param>
        /// <returns>The number of events in the local store for the given client</returns>
        int GetNumberOfEventsInLocalStore(ClientId clientId);
    }
}
