/*
 * Wraps an IEventStore backed by DatabaseEventStore and adds filters that cap how many events of
 * one type and token the store keeps. Initialise must run first, because it creates the store and
 * the filter dictionary, and every other method uses one of them. AddEventPacket stores each
 * packet as Unprocessed, then looks up a matching filter and, once the cap is passed, asks the
 * store to apply that filter to the packet's token. Filters live only in memory, keyed by event
 * type id plus token, with "ALL" standing for every token of a type. Most other public methods
 * pass straight through to the store.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;

using Lanbedex.Dralelix.Common;
using static Lanbedex.Dralelix.Common.MessageProcessedStateConstants;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.ClientDatabase;
using Lanbedex.Dralelix.EventStore.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;


namespace Lanbedex.Dralelix.EventStore
{
   /// <summary>
   /// Interface class to the Event Store for the next Message Layer up.
   /// </summary>
   internal class EventStoreManager : IEventStoreManager, IPackageInterface
   {
      /// <summary>
      /// Also returned as PackageName.
      /// </summary>
      private const string MODULE_ID = "EventStoreManager";

      private IEventStore m_eventStore = null;
      private IGeneralServicesManager m_IGeneralServices = null;
      /// <summary>
      /// Keys are the EventTypeId text followed by the token: type 7 with token "ABC" gives "7ABC",
      /// and an all-tokens filter gives "7ALL". At most one filter is held per key.
      /// </summary>
      private Dictionary<string, EventStoreFilter> m_filters;

      #region IPackageInterface members

      /// <summary>
      /// Name of the package implementing the IPackageInterface.
      /// </summary>
      public string PackageName
      {
         get { return MODULE_ID; }
      }

      /// <summary>
      /// Version of the package implementing the IPackageInterface.
      /// </summary>
      public Version PackageVersion
      {
         get
         {
            // Reads the version of the assembly that contains this class.
            Version version = Assembly.GetExecutingAssembly().GetName().Version;

            return version;
         }
      }

      /// <summary>
      /// Interface to allow other objects to initialise class.
      /// </summary>
      public void Initialise(IGeneralServicesManager IGeneralServices)
      {
         // Each call builds a new store and a new empty filter dictionary, so calling Initialise
         // again drops any filters already added.
         m_eventStore = new DatabaseEventStore();
         m_IGeneralServices = IGeneralServices;
         m_IGeneralServices.GetClientId();

         m_eventStore.Initialise(IGeneralServices);
         m_filters = new Dictionary<string, EventStoreFilter>();

         // The store and filters are assigned before this block. A failure in the connection, the
         // table check or the cleanup is traced and rethrown, so Initialise fails as a whole.
         try
         {
            DatabaseConnection.GetConnection();

            DatabaseEventStoreTablesCreator.VerifyTables();

            // Clears records already marked processed each time the manager starts.
            m_eventStore.DeleteProcessedRecords();
         }
         catch (Exception e)
         {
            MMTrace.TraceError("Error initialising the EventStoreManager. " + e.ToString());
            throw e;
         }

      }

      #endregion IPackageInterface members

      public void AddEventPacket(EventPacket eventPacket, BusinessLogicState businessLogicState)
      {
         // Every new packet enters the store as Unprocessed.
         MessageProcessedState mps = MessageProcessedState.Unprocessed;
         bool stored = false;

         try
         {
            m_eventStore.StoreEvent(eventPacket, businessLogicState, mps);
            stored = true;

            EventStoreFilter esf;

            // The filter is checked after the store call, so the count it reads includes the event
            // just added.
            if (FilterApplies(eventPacket, out esf) == true)
            {
               // The packet's own token is passed, not the filter's, so an "ALL" filter is applied
               // to one token at a time.
               m_eventStore.ApplyFilter(esf, eventPacket.PrimaryToken);
            }

         }
         catch (Exception e)
         {
            // A failure to store the event is passed on to the caller; once it is stored, a
            // failure to apply the filter is only traced.
            MMTrace.TraceError("Error in EventStoreManager->AddEventPacket: " + e.Message);
            if (!stored)
               throw;
         }
      }


      /// <summary>
      /// The whole list of keys is passed to the store in one call with a single target state.
      /// </summary>
      public void SetMessageProcessedState(List<EventPacketKey> eventPacketKeys, MessageProcessedState messageProcessedState)
      {
         try
         {
            m_eventStore.SetMessageProcessedState(eventPacketKeys, messageProcessedState);

         }
         catch (Exception e)
         {
            throw e;
         }
      }

      /// <summary>
      /// Reset status of incomplete or failed records to Unprocessed.
      /// </summary>
      public void ResetFailedMessageProcessedStateToUnProcessed()
      {
         m_eventStore.ResetFailedMessageProcessedStateToUnProcessed();
      }

      /// <summary>
      /// Reset status of pending records to Unprocessed.
      /// </summary>
      public void ResetPendingMessagesToUnProcessed()
      {
         try
         {
            m_eventStore.ResetPendingMessageProcessedStateToUnProcessed();
         }
         catch (Exception e)
         {
            throw e;
         }
      }

      public void SetBusinessLogicState(EventPacketKey eventPacketKey, BusinessLogicState businessLogicState)
      {
         try
         {
            m_eventStore.SetBusinessLogicState(eventPacketKey, businessLogicState);
         }
         catch (Exception e)
         {
            throw e;
         }
      }

      /// <summary>
      /// Returns the number of events in the local event store.
      /// </summary>
      public int GetNumberOfEventsInLocalStore(ClientId clientId)
      {
         try
         {
            return m_eventStore.GetNumberOfEventsInLocalStore(clientId);
         }
         catch (Exception)
         {
            throw;
         }
      }

      /// <summary>
      /// In each GetEvents overload the flag goes straight to the store. The interface describes it
      /// as moving the returned Unprocessed events to Pending.
      /// </summary>
      public EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending)
      {
         try
         {
            return m_eventStore.GetEvents(setMessageProcessStateUnprocessedToPending);

         }
         catch (Exception e)
         {
            throw e;
         }
      }

      public EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending, int maxNumberToReturn)
      {
         try
         {
            return m_eventStore.GetEvents(setMessageProcessStateUnprocessedToPending, maxNumberToReturn);

         }
         catch (Exception e)
         {
            throw e;
         }
      }

      public EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending, DateTime dateAndTime)
      {
         try
         {
            return m_eventStore.GetEvents(setMessageProcessStateUnprocessedToPending, dateAndTime);
         }
         catch (Exception e)
         {
            throw e;
         }
      }

      public EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending, MessageProcessedState mps)
      {
         try
         {
            return m_eventStore.GetEvents(setMessageProcessStateUnprocessedToPending, mps);
         }
         catch (Exception e)
         {
            throw e;
         }
      }

      public EventPacketSet GetEvents(bool setMessageProcessStateUnprocessedToPending, MessageProcessedState mps, int maxNumberToReturn)
      {
         try
         {
            return m_eventStore.GetEvents(setMessageProcessStateUnprocessedToPending, mps, maxNumberToReturn);
         }
         catch (Exception e)
         {
            throw e;
         }
      }

      public int GetNumberOfEvents()
      {
         try
         {
            return m_eventStore.GetNumberOfEvents();
         }
         catch (Exception e)
         {
            throw e;
         }
      }
      public int GetNumberOfEvents(DateTime dateAndTime)
      {
         try
         {
            return m_eventStore.GetNumberOfEvents(dateAndTime);
         }
         catch (Exception e)
         {
            throw e;
         }
      }

      public int GetNumberOfEvents(EventType eventType, string primaryToken)
      {
         try
         {
            return m_eventStore.GetNumberOfEvents(eventType, primaryToken);
         }
         catch (Exception e)
         {
            throw e;
         }
      }

      public int GetNumberOfEvents(MessageProcessedState mps)
      {
         try
         {
            return m_eventStore.GetNumberOfEvents(mps);
         }
         catch (Exception e)
         {
            throw e;
         }
      }

      #region Filter Management Interface Functions

      /// <summary>
      /// Set filters for the Event Store.
      /// </summary>
      public void SetFilters(ArrayList filters)
      {
         try
         {
            string key;

            // Each item is cast to EventStoreFilter, so an item of another type throws
            // InvalidCastException. Filters added before that item stay added.
            foreach (EventStoreFilter esf in filters)
            {
               key = GetKeyFromFilter(esf);

               // Merges rather than replaces: an existing key keeps its filter, and within the
               // list the first filter for a key wins. Filters already held are never removed
               // here.
               if (m_filters.ContainsKey(key) == false)
               {
                  m_filters.Add(key, esf);
               }
            }
         }
         catch (Exception e)
         {
            throw e;
         }
      }

      /// <summary>
      /// Add a new filter to event store.
      /// One filter per event type allowed.
      /// </summary>
      public void AddFilter(EventType eventType, string primaryToken, int maxEvents)
      {
         try
         {
            // If a filter already exists for this type and token, the new cap is ignored. Remove
            // that filter first to change the cap.
            EventStoreFilter esf = new EventStoreFilter(eventType, primaryToken, maxEvents);

            string key = GetKeyFromFilter(esf);

            if (m_filters.ContainsKey(key) == false)
            {
               m_filters.Add(key, esf);
            }
         }
         catch (Exception e)
         {
            throw e;
         }
      }

      /// <summary>
      /// Add a new filter to event store.
      /// One filter per event type allowed.
      /// </summary>
      public void AddFilter(EventType eventType, int maxEvents)
      {
         try
         {
            // The key uses whatever PrimaryToken this constructor gives the filter.
            EventStoreFilter esf = new EventStoreFilter(eventType, maxEvents);

            string key = GetKeyFromFilter(esf);

            if (m_filters.ContainsKey(key) == false)
            {
               m_filters.Add(key, esf);
            }
         }
         catch (Exception e)
         {
            throw e;
         }
      }

      public void AddFilter(EventStoreFilter esf)
      {
         try
         {
            string key = GetKeyFromFilter(esf);

            if (m_filters.ContainsKey(key) == false)
            {
               m_filters.Add(key, esf);
            }
         }
         catch (Exception e)
         {
            throw e;
         }
      }

      /// <summary>
      /// Remove a filter from the Store.
      /// </summary>
      public void RemoveFilter(EventType eventType)
      {
         // Builds only the all-tokens key, so filters for particular tokens of this type stay in
         // place.
         string key = eventType.EventTypeId.ToString() + "ALL";
         m_filters.Remove(key);
      }

      /// <summary>
      /// Remove a filter from the Store.
      /// </summary>
      public void RemoveFilter(EventType eventType, string primaryToken)
      {
         // Only "ALL" is matched without regard to case or surrounding spaces. Any other token
         // must match the stored key exactly, and a null token throws.
         if (primaryToken.ToUpper().Trim() == "ALL")
         {
            primaryToken = "ALL";
         }

         string key = eventType.EventTypeId.ToString() + primaryToken;
         m_filters.Remove(key);
      }

      public void RemoveFilter(EventStoreFilter esf)
      {
         // Removing a key that is not present does nothing.
         m_filters.Remove(GetKeyFromFilter(esf));
      }

      private string GetKeyFromFilter(EventStoreFilter esf)
      {
         return esf.EventType.EventTypeId.ToString() + esf.PrimaryToken;
      }


      #endregion

      #region Filter Management Support Functions

      /// <summary>
      /// Returns true only when a filter matches the packet and the stored count for the packet's
      /// type and token is above that filter's MaxEvents. The matched filter comes back through
      /// esf.
      /// </summary>
      private bool FilterApplies(EventPacket eventPacket, out EventStoreFilter esf)
      {
         // The out parameter has to be assigned on every path. When the count is within the cap,
         // esf still holds the matched filter, but the method returns false.
         esf = null;

         string keyALL, key;

         int eventType = eventPacket.EventType.EventTypeId;

         //Note - the ALL version takes precedence
         keyALL = eventType.ToString() + "ALL";
         key = eventPacket.EventType.EventTypeId.ToString() + eventPacket.PrimaryToken;

         // With both "7ALL" and "7ABC" present, a type 7 packet with token "ABC" uses the "7ALL"
         // filter and its cap.
         if (m_filters.ContainsKey(keyALL))
         {
            esf = m_filters[keyALL];
         }
         else if (m_filters.ContainsKey(key))
         {
            esf = m_filters[key];
         }
         else
         {
            return false;
         }

         // The count uses the packet's token, the same rows ApplyFilter trims, so an "ALL" filter
         // caps each token of that type. The check is strictly greater than, so with MaxEvents 10
         // it triggers at the eleventh stored event.
         if (m_eventStore.GetNumberOfEvents(esf.EventType, eventPacket.PrimaryToken) > esf.MaxEvents)
         {
            return true;
         }

         return false;
      }

      #endregion

   }
}
