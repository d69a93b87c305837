using System;
using System.Collections.Generic; 

using static Lanbedex.Dralelix.Common.MessageProcessedStateConstants;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;


namespace Lanbedex.Dralelix.EventStore.Interfaces
{
   /// <summary>
   /// Storage contract behind EventStoreManager; it holds event packets together with their
   /// message-processed and business-logic states.
   /// </summary>
   public interface IEventStore
   {
      void Initialise(IGeneralServicesManager IGeneralServices);

      /// <summary>
      /// Called once at manager start-up to remove records that have already been processed.
      /// </summary>
      void DeleteProcessedRecords();

      /// <summary>
      /// Used to store a new event packet in the eventstore
      /// </summary>
      void StoreEvent(EventPacket eventPacket, BusinessLogicState bls, MessageProcessedState mps);

      /// <summary>
      /// Used to update the MessageProcessedState for an existing packet.
      /// </summary>
      void SetMessageProcessedState(List<EventPacketKey> eventPacketKeys, MessageProcessedState mps);

      /// <summary>
      /// Returns pending records to unprocessed so they can be picked up again, for example after a
      /// send was interrupted.
      /// </summary>
      void ResetPendingMessageProcessedStateToUnProcessed();

      /// <summary>
      /// Returns failed or incomplete records to unprocessed so they are retried.
      /// </summary>
      void ResetFailedMessageProcessedStateToUnProcessed();

      /// <summary>
      /// Used to obtain number of local events.
      /// </summary>
      int GetNumberOfEventsInLocalStore(ClientId clientId);

      /// <summary>
      /// Used to update the Business Logic State of an existing event.
      /// </summary>
      void SetBusinessLogicState(EventPacketKey eventPacketKey, BusinessLogicState businessLogicState);

      /// <summary>
      /// Get all events and set status to UNPROCESSED to PENDING
      /// </summary>
      EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending);

      /// <summary>
      /// Get maxNumberToReturn events and set status to UNPROCESSED to PENDING
      /// </summary>
      EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending, int maxNumberToReturn);

      /// <summary>
      /// Get all events after the supplied DateTime
      /// </summary>
      EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending, DateTime dateAndTime);

      /// <summary>
      /// Get all events for the supplied MessageProcessedState
      /// </summary>
      EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending, MessageProcessedState mps);

      /// <summary>
      /// Get maxNumberToReturn events for the supplied MessageProcessedState
      /// </summary>
      EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending, MessageProcessedState mps, int maxNumberToReturn);

      /// <summary>
      /// Counts all events in the store, whatever their state.
      /// </summary>
      int GetNumberOfEvents();
      int GetNumberOfEvents(DateTime dateAndTime);

      /// <summary>
      /// Called after each stored event to compare the count against a filter's MaxEvents.
      /// </summary>
      int GetNumberOfEvents(EventType eventType, string primaryToken);
      int GetNumberOfEvents(MessageProcessedState mps);

      /// <summary>
      /// Invoked only when the count for the filter exceeds its MaxEvents; primaryToken is that of
      /// the event just stored.
      /// </summary>
      void ApplyFilter(EventStoreFilter esf, string primaryToken);
   }
}
