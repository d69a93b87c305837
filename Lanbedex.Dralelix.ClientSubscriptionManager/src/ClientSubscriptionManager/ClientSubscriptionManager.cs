/*
 * Keeps one client's event subscriptions in a Hashtable keyed by ClientSubscription.CreateKey, and
 * tracks whether each entry is active and how far it has been processed. The shorter Subscribe and
 * Unsubscribe overloads fill in "ALL" defaults and pass into one full method each. Those full
 * methods add or update an entry and mark it Unprocessed. GetSubscriptions copies entries out as
 * ClientSubscribedItem objects and can move Unprocessed entries to Pending. After that,
 * SetSubscriptionProcessedState or the two reset methods move the state on. Initialise stores the
 * client id that new entries carry, and every table access takes the table's SyncRoot lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.ClientSubscriptionManager.Interfaces;

namespace Lanbedex.Dralelix.ClientSubscriptionManager
{
    /// <summary>
    /// Serves both as the subscription store and as a loadable package that reports its own name
    /// and version.
    /// </summary>
    internal class ClientSubscriptionManager : IClientSubscriptionManager, IPackageInterface
    {
        
        /// <summary>
        /// This value and the next are written to slot 2 of each entry; an entry counts as
        /// subscribed only when that slot equals this string exactly.
        /// </summary>
        private const string SUBSCRIPTION_STATE_ACTIVE = "Active";
        private const string SUBSCRIPTION_STATE_INACTIVE = "Inactive";
        /// <summary>
        /// Maps a key string to an object[3]: slot 0 holds the ClientSubscription, slot 1 its
        /// MessageProcessedState, and slot 2 the Active or Inactive string. Entries are removed
        /// only by ClearClientSubscriptions, so unsubscribed ones stay in the table flagged
        /// Inactive.
        /// </summary>
        private System.Collections.Hashtable m_subscriptionQueue = new System.Collections.Hashtable();
        /// <summary>
        /// Copied into each ClientSubscription when that entry is first created; refreshing an
        /// existing entry does not update it.
        /// </summary>
        private ClientId m_clientId;

        #region IPackageInterface Members

        public string PackageName
        {
            get { return "ClientSubscriptionManager"; }
        }

        public Version PackageVersion
        {
            get {

                // Reads the version of the assembly this class is built into, so it follows the
                // package build rather than a value fixed here.
                return Assembly.GetExecutingAssembly().GetName().Version;
            }
        }

        #endregion

        public void Initialise(ClientId clientId)
        {
            try
            {
                // Only stores the id, and new entries capture it when they are created, so entries
                // added before this call keep whatever value the field held then.
                m_clientId = clientId;
            }
            catch (Exception e)
            {
                MMTrace.TraceError("Error constructing ClientSubscriptionMananger: " + e.ToString(), TraceCategory.Subscription);
                throw;
            }
        }

        #region IClientSubscriptionManager Members


        public int GetNumberSubscriptions()
        {
            int result = 0;
            lock (m_subscriptionQueue.SyncRoot)
            {
                // Includes Inactive entries as well as Active ones, since unsubscribing only flags
                // an entry.
                result = m_subscriptionQueue.Count;
            }
            return result;
        }

        /// <summary>
        /// Each shorter overload fills the missing parts with wildcards before reaching the
        /// four-argument overload: category code ALL, event type ALL_EVENTS, and "ALL" for both
        /// token fields.
        /// </summary>
        public void Subscribe()
        {
            this.Subscribe(new EventCategory(EventCategoryCode.ALL), "ALL", "ALL");
        }

        public void Subscribe(string primaryToken, string primaryTokenReferenceGroup)
        {
            this.Subscribe(new EventCategory(EventCategoryCode.ALL), primaryToken, primaryTokenReferenceGroup);
        }

        public void Subscribe(EventCategory eventCategory)
        {
            this.Subscribe(eventCategory, "ALL", "ALL");
        }

        public void Subscribe(EventType eventType)
        {
            this.Subscribe(new EventCategory(EventCategoryCode.ALL), eventType, "ALL", "ALL");
        }

        public void Subscribe(EventCategory eventCategory, string primaryToken, string primaryTokenReferenceGroup)
        {
            this.Subscribe(eventCategory, new EventType(EventTypeCode.ALL_EVENTS), primaryToken, primaryTokenReferenceGroup);
        }

        public void Subscribe(EventCategory eventCategory, EventType eventType, string primaryToken, string primaryTokenReferenceGroup)
        {
            try
            {
                // Represent 'ALL' in uppercase 
                if (primaryToken.ToUpper() == "ALL")
                {
                    // Only the wildcard is normalised, so "all" and "ALL" give the same key while
                    // other tokens keep their case; for example ("all", "Group1") becomes ("ALL",
                    // "Group1"). A null token throws at the ToUpper call, and the catch below
                    // traces the error and rethrows it.
                    primaryToken = primaryToken.ToUpper();
                }
                // Represent 'ALL' in uppercase 
                if (primaryTokenReferenceGroup.ToUpper() == "ALL")
                {
                    primaryTokenReferenceGroup = primaryTokenReferenceGroup.ToUpper();
                }

                // The key is built from all four parts, so the same category with a different
                // event type or token makes a separate entry.
                string key = ClientSubscription.CreateKey(eventCategory, eventType, primaryToken, primaryTokenReferenceGroup);

                lock (m_subscriptionQueue.SyncRoot)
                {
                    // The lookup and the Add run under one lock, so two callers cannot both add
                    // the same key; Hashtable.Add would throw on a duplicate.
                    if (m_subscriptionQueue.ContainsKey(key))
                    {
                        // Just adjust the timestamp of the subscription to refresh it because one already exists
                        object[] subscriptionData = (object[])m_subscriptionQueue[key];
                        ClientSubscription clientSubscription = (ClientSubscription)subscriptionData[0];
                        clientSubscription.TimeOfSubscription = DateTime.Now;
                        // Re-subscribing revives an Inactive entry and sends it back to
                        // Unprocessed, so the next GetSubscriptions call reports it again.
                        subscriptionData[2] = SUBSCRIPTION_STATE_ACTIVE;
                        subscriptionData[1] = MessageProcessedStateConstants.MessageProcessedState.Unprocessed;
                    }
                    else
                    {
                        // Store subscription with Unprocessed state flag
                        ClientSubscription clientSubscription = new ClientSubscription(m_clientId, eventCategory, eventType, primaryToken, primaryTokenReferenceGroup);

                        object[] subscriptionData = new object[3];
                        subscriptionData[0] = clientSubscription;
                        subscriptionData[1] = MessageProcessedStateConstants.MessageProcessedState.Unprocessed;
                        subscriptionData[2] = SUBSCRIPTION_STATE_ACTIVE;

                        m_subscriptionQueue.Add(key, subscriptionData);
                    }
                }
            }
            catch (Exception e)
            {
                // The error is traced here and then rethrown, so callers still see the failure.
                MMTrace.TraceError(e.ToString());
                throw e;
            }
        }

        public void SubscribeToAllCategoriesExcept(List<EventCategoryCode> excludedEventCategories, string primaryToken, string primaryTokenReferenceGroup)
        {
            List<EventCategoryCode> allEventCategories = EventCategory.GetAllEventCategories();
            foreach (EventCategoryCode eventCode in allEventCategories)
            {
                // Returning here ends the whole loop, so only the categories ahead of ALL in the
                // returned list get subscribed, and ALL itself is never added by this method.
                if (eventCode == EventCategoryCode.ALL)
                {
                    // this would already be included in the ALL case
                    return;
                }

                if (!excludedEventCategories.Contains(eventCode))
                {
                    Subscribe(new EventCategory(eventCode), primaryToken, primaryTokenReferenceGroup);
                }
            }
        }

        public void Unsubscribe(EventCategory eventCategory)
        {
            this.Unsubscribe(eventCategory, "ALL", "ALL");
        }

        public void Unsubscribe(string primaryToken, string primaryTokenReferenceGroup)
        {
            this.Unsubscribe(new EventCategory(EventCategoryCode.ALL), primaryToken, primaryTokenReferenceGroup);
        }

        public void Unsubscribe(EventCategory eventCategory, string primaryToken, string primaryTokenReferenceGroup)
        {
            try
            {
                // Represent 'ALL' in uppercase 
                if (primaryToken.ToUpper() == "ALL")
                {
                    primaryToken = primaryToken.ToUpper();
                }
                // Represent 'ALL' in uppercase 
                if (primaryTokenReferenceGroup.ToUpper() == "ALL")
                {
                    primaryTokenReferenceGroup = primaryTokenReferenceGroup.ToUpper();
                }

                // The event type is always ALL_EVENTS, so only entries created with that event
                // type can match. An entry made through the overload that takes a specific event
                // type is left untouched.
                string key = ClientSubscription.CreateKey(eventCategory, new EventType(EventTypeCode.ALL_EVENTS), primaryToken, primaryTokenReferenceGroup);

                lock (m_subscriptionQueue.SyncRoot)
                {
                    // A key that is not in the table is ignored without an error.
                    if (m_subscriptionQueue.ContainsKey(key))
                    {
                        // Just set as Inactive
                        object[] subscriptionData = (object[])m_subscriptionQueue[key];
                        // The entry is flagged rather than removed and set back to Unprocessed, so
                        // the change is reported on the next GetSubscriptions pass.
                        subscriptionData[2] = SUBSCRIPTION_STATE_INACTIVE;
                        subscriptionData[1] = MessageProcessedStateConstants.MessageProcessedState.Unprocessed;
                    }
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError(e.ToString());
                throw e;
            }
        }

        public void UnsubscribeFromAllCategoriesExcept(List<EventCategoryCode> excludedEventCategories, string primaryToken, string primaryTokneReferenceGroup)
        {
            List<EventCategoryCode> allEventCategories = EventCategory.GetAllEventCategories();
            foreach (EventCategoryCode eventCode in allEventCategories)
            {
                // This loop visits every code, ALL included, unless that code is in the excluded
                // list.
                if (!excludedEventCategories.Contains(eventCode))
                {
                    Unsubscribe(new EventCategory(eventCode), primaryToken, primaryTokneReferenceGroup);
                }
            }
        }


        /// <summary>
        /// Removes all client subscriptions.
        /// </summary>
        public void ClearClientSubscriptions()
        {
            try
            {
                lock (m_subscriptionQueue.SyncRoot)
                {
                    // Drops Active and Inactive entries alike, so GetNumberSubscriptions returns 0
                    // afterwards.
                    m_subscriptionQueue.Clear();
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError(e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// Returns every entry, Active or Inactive, each with its subscribed flag. When
        /// setProcessStateToPending is true, each Unprocessed entry becomes Pending, and entries in
        /// any other state are left as they are.
        /// </summary>
        public ClientSubscribedItemSet GetSubscriptions(bool setProcessStateToPending)
        {

            ClientSubscribedItemSet subscriptions = new ClientSubscribedItemSet();
            try
            {
                lock (m_subscriptionQueue.SyncRoot)
                {
                    foreach (System.Collections.DictionaryEntry system_Queue_Entry in m_subscriptionQueue)
                    {
                        object[] subscriptionData = (object[])system_Queue_Entry.Value;
                        ClientSubscription clientSubscription = (ClientSubscription)subscriptionData[0];
                        bool subscribed = (string)subscriptionData[2] == SUBSCRIPTION_STATE_ACTIVE;
                        // The returned items are new objects, but the state change below is
                        // written into the stored array itself.
                        ClientSubscribedItem si = new ClientSubscribedItem(clientSubscription.ClientId, clientSubscription.EventCategory, clientSubscription.EventType,
                            clientSubscription.PrimaryToken, clientSubscription.PrimaryTokenReferenceGroup, subscribed, clientSubscription.Key);
                        subscriptions.Add(si);

                        if (setProcessStateToPending)
                        {
                            MessageProcessedStateConstants.MessageProcessedState state = (MessageProcessedStateConstants.MessageProcessedState)subscriptionData[1];
                            if (state == MessageProcessedStateConstants.MessageProcessedState.Unprocessed)
                            {
                                subscriptionData[1] = MessageProcessedStateConstants.MessageProcessedState.Pending;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError(e.ToString());
                throw e;
            }
            return subscriptions;
        }

        /// <summary>
        /// Returns only entries whose state equals processStateToGet. The switch to Pending can
        /// fire only when processStateToGet is Unprocessed, because the inner check also needs the
        /// entry's state to be Unprocessed.
        /// </summary>
        public ClientSubscribedItemSet GetSubscriptions(bool setProcessStateToPending, MessageProcessedStateConstants.MessageProcessedState processStateToGet)
        {
            ClientSubscribedItemSet subscriptions = new ClientSubscribedItemSet();
            try
            {
                lock (m_subscriptionQueue.SyncRoot)
                {
                    foreach (System.Collections.DictionaryEntry system_Queue_Entry in m_subscriptionQueue)
                    {
                        object[] subscriptionData = (object[])system_Queue_Entry.Value;
                        ClientSubscription clientSubscription = (ClientSubscription)subscriptionData[0];
                        MessageProcessedStateConstants.MessageProcessedState state = (MessageProcessedStateConstants.MessageProcessedState)subscriptionData[1];
                        bool subscribed = (string)subscriptionData[2] == SUBSCRIPTION_STATE_ACTIVE;
                        ClientSubscribedItem si = new ClientSubscribedItem(clientSubscription.ClientId, clientSubscription.EventCategory, clientSubscription.EventType,
                            clientSubscription.PrimaryToken, clientSubscription.PrimaryTokenReferenceGroup, subscribed, clientSubscription.Key);

                        if (state == processStateToGet)
                        {
                            subscriptions.Add(si);
                            if (setProcessStateToPending)
                            {
                                if (state == MessageProcessedStateConstants.MessageProcessedState.Unprocessed)
                                {
                                    subscriptionData[1] = MessageProcessedStateConstants.MessageProcessedState.Pending;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError(e.ToString());
                throw e;
            }
            return subscriptions;
        }



        public void SetSubscriptionProcessedState(ClientRequestId result, MessageProcessedStateConstants.MessageProcessedState processState)
        {
            try
            {
                // Finds the entry by the request's SubscriptionTypeKey as a string, which must
                // equal the key made by ClientSubscription.CreateKey; an unknown key is ignored.
                // Any state may be written here, which is how Pending entries move on.
                string resultKey = result.SubscriptionTypeKey.ToString();
                lock (m_subscriptionQueue.SyncRoot)
                {
                    if (m_subscriptionQueue.ContainsKey(resultKey))
                    {
                        object[] subscriptionData = (object[])m_subscriptionQueue[resultKey];
                        subscriptionData[1] = processState;
                    }
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError(e.ToString(), TraceCategory.Subscription);
                throw e;
            }
        }

        /// <summary>
        /// Dirty work around to allow processing of current unprocessed subscriptions at time of engage.  Sets all
        /// current subscriptions to unprocessed.
        /// </summary>
        public void ResetProcessedSubscriptionsToUnprocessed()
        {
            try
            {
                lock (m_subscriptionQueue.SyncRoot)
                {
                    // Entries with a null value are skipped. Every other entry goes back to
                    // Unprocessed whatever its state, so all of them are returned again by the
                    // next GetSubscriptions(true, Unprocessed).
                    foreach (System.Collections.DictionaryEntry system_Queue_Entry in m_subscriptionQueue)
                    {
                        if (system_Queue_Entry.Value != null)
                        {
                            object[] subscriptionData = (object[])system_Queue_Entry.Value;

                            MessageProcessedStateConstants.MessageProcessedState state = (MessageProcessedStateConstants.MessageProcessedState)subscriptionData[1];
                            subscriptionData[1] = MessageProcessedStateConstants.MessageProcessedState.Unprocessed;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError(e.ToString(), TraceCategory.Subscription);
                throw e;
            }
        }

        /// <summary>
        /// Handles the issue affecting subscriptions that have encountered an error on their first processing run through GP. Will reset unprocessed but
        /// there is no process to handle unprocessed subscriptions. Newly engaged subscriptions are marked as unprocessed.
        /// </summary>
        public void ResetPendingSubscriptionsToUnprocessed()
        {
            try
            {
                lock (m_subscriptionQueue.SyncRoot)
                {
                    foreach (System.Collections.DictionaryEntry system_Queue_Entry in m_subscriptionQueue)
                    {
                        object[] subscriptionData = (object[])system_Queue_Entry.Value;
                        MessageProcessedStateConstants.MessageProcessedState state = (MessageProcessedStateConstants.MessageProcessedState)subscriptionData[1];
                        // Only Pending entries change, so states already written by
                        // SetSubscriptionProcessedState are kept.
                        if (state == MessageProcessedStateConstants.MessageProcessedState.Pending)
                        {
                            subscriptionData[1] = MessageProcessedStateConstants.MessageProcessedState.Unprocessed;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError(e.ToString(), TraceCategory.Subscription);
                throw e;
            }
        }
        #endregion
    }
}
