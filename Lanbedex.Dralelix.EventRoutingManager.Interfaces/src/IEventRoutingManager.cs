/*
 * Defines the event routing contract and the delegate types its events use. An implementation
 * first receives its collaborating managers and a packet factory through Initialise. It then
 * accepts packets submitted locally or from the server, notifies subscribers one packet or one
 * EventPacketSet at a time, answers queries about the server queue and the latest event, and
 * supplies IEventFeeder instances for playback.
 */
using System;

using Lanbedex.Dralelix.CommunicationsManager.Interfaces;
using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.ClientPackageInterface;
using Lanbedex.Dralelix.EventStore.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;

using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

using System.Collections;
using Lanbedex.Dralelix.ClientSubscriptionManager.Interfaces;

namespace Lanbedex.Dralelix.EventRoutingManager.Interfaces
{
    public delegate void OnEventsReceivedDelegate(bool generatedLocally, EventPacket eventPacket);
    public delegate void OnEventBatchReceivedDelegate(EventPacketSet eventPacket);
    public delegate void OnEventsReceivedFromServerDelegate(object sender, EventArgs e);

    public interface IEventRoutingManager : Lanbedex.Dralelix.ClientPackageInterface.IPackageInterface
    {
        event OnEventsReceivedDelegate OnEventReceived;
        event OnEventBatchReceivedDelegate OnEventBatchReceived;

        /// <summary>
        /// Several dependencies are passed by ref, so the implementation may replace the caller's
        /// references; the general services manager, packet factory and delegate are passed by
        /// value.
        /// </summary>
        void Initialise(ref ICommunicationsManager commsManager, IGeneralServicesManager genServices, ref IClientSubscriptionManager subscriptionManager, ref IEventStoreManager eventStoreManager, ref IBusinessModelManager businessModelManager, IEventPacketFactory eventPacketFactory, GetExistingEventsDelegate existingEventsMethod);
        void SynchroniseEventsFromLocalStore();
        void SubmitEvent(EventPacket eventPacket);
        /// <summary>
        /// Results come back only through the out Hashtable, which the implementation must assign
        /// before returning.
        /// </summary>
        void GetEventsCurentlyInEventRouterServerQueue(out Hashtable eventKeys);
        void GetEventsCurentlyInEventRouterServerQueueForSync(out Hashtable eventKeys, DateTime startDateTime, DateTime endDateTime);
        long GetEventRouterServerQueueSize();
        EventPacket GetLatestEvent();

        void SubmitServerEvent(EventPacket eventPacket);
        void SubmitServerBatchEvent(EventPacketSet epSet);

        IEventFeeder GetRealTimeEventFeeder();
        IEventFeeder CreateCustomEventFeeder();

        //remote clients only
        void SynchroniseEventsFromServer(DateTime startDateTime, DateTime endDateTime);

        void Dispose();
    }
}
