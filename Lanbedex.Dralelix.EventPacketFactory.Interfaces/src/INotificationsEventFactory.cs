/*
 * Contract for notification packets: one records the result of a notification message for a
 * submitting client, the other the outcome of a truck dispatch for a loading unit. Initialise
 * supplies the shared services manager, shift id and event id delegate.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.GeneralServices.Interfaces;


using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.EventPacketFactory.Interfaces
{
    public interface INotificationsEventFactory
    {
        void Initialise(IGeneralServicesManager generalServicesManager, string shiftId, EventIdDelegate eventIdDelegate);
        /// <summary>
        /// notificationRequestTime and eventTime are separate DateTime values, so a result can be
        /// dated apart from its request; the submitting client id is unsigned.
        /// </summary>
        EventPacket CreateNotificationMessageResultEvent(long notificationKey, uint submittingClientId, DateTime notificationRequestTime, DateTime eventTime, NotificationMessageResult result, string equipmentName, PositionReading positionReading);
        /// <summary>
        /// dispatchSucceeded is an int rather than a bool, and the trace window comes as
        /// startTraceTime and endTraceTime; nothing in the signature requires the start to come
        /// before the end.
        /// </summary>
        EventPacket CreateBlockModelTruckDispatchResultNotificationEvent(string loadingUnit, 
                                                                                string assignedTruck,
                                                                                DateTime eventTime,
                                                                                int dispatchSucceeded,
                                                                                DateTime startTraceTime,
                                                                                DateTime endTraceTime, 
                                                                                double cuttingDepth,
                                                                                double cuttingWidth,
                                                                                string materialCode,
                                                                                string assignedDestination,
                                                                                string errorCode,
                                                                                string eventSource,
                                                                                PositionReading pr );
        bool GetRequiredDataElements(EventType eventType, ref List<string> requiredDataElements);
    }
}
