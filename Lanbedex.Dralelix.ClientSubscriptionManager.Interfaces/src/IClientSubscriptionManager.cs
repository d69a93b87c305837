/*
 * Declares the operations a subscription manager package exposes, extending IPackageInterface:
 * setup with a ClientId, subscribing and unsubscribing by event category, event type or a primary
 * token with its reference group, and reading or resetting the processed state of subscribed
 * items. Only signatures appear here, so all behaviour belongs to implementing classes.
 */
using System;
using System.Collections.Generic;

using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;


namespace Lanbedex.Dralelix.ClientSubscriptionManager.Interfaces
{
    public interface IClientSubscriptionManager : IPackageInterface
    {
        void Initialise(ClientId clientId);

        int GetNumberSubscriptions();
        void Subscribe();
        void Subscribe(EventCategory eventCategory);
        void Subscribe(EventType eventType);
        void Subscribe(String primaryToken, String primaryTokenReferenceGroup);
        void Subscribe(EventCategory eventCategory, String primaryToken, String primaryTokenReferenceGroup);
        /// <summary>
        /// Takes EventCategoryCode values rather than EventCategory objects, paired with the same
        /// token and reference group as the three-argument Subscribe.
        /// </summary>
        void SubscribeToAllCategoriesExcept(List<EventCategoryCode> excludedEventCategories, String primaryToken, String primaryTokenReferenceGroup);

        void Unsubscribe(EventCategory eventCategory);
        void Unsubscribe(String primaryToken, String primaryTokenReferenceGroup);
        void Unsubscribe(EventCategory eventCategory, String primaryToken, String primaryTokenReferenceGroup);
        void UnsubscribeFromAllCategoriesExcept(List<EventCategoryCode> excludedEventCategories, String primaryToken, String primaryTokneReferenceGroup);
        void ClearClientSubscriptions();
        ClientSubscribedItemSet GetSubscriptions(Boolean setProcessStateToPending);
        /// <summary>
        /// Differs from the overload above only by an added MessageProcessedState argument.
        /// </summary>
        ClientSubscribedItemSet GetSubscriptions(Boolean setProcessStateToPending, MessageProcessedStateConstants.MessageProcessedState processStateToGet);
        void SetSubscriptionProcessedState(ClientRequestId result, MessageProcessedStateConstants.MessageProcessedState processState);
        void ResetPendingSubscriptionsToUnprocessed();
        void ResetProcessedSubscriptionsToUnprocessed();
   }
}
