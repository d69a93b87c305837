/*
 * Builds event packets that report the outcome of a notification request and of a block-model
 * truck dispatch, and reports which data-element names each of those two event types carries. Both
 * Create methods pass an event code, source, entity type, time, position and an array of named
 * data elements to EventPacketCreator.CreateEventPacket, together with the manager and delegate
 * saved by Initialise. Both log and then rethrow any failure. GetRequiredDataElements lists the
 * same names the Create methods write, so the two must be changed together.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using System;
using System.Collections.Generic;

using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.EventPacketFactory
{
    public class NotificationsEventFactory : INotificationsEventFactory
    {
        /// <summary>
        /// Services manager passed into both CreateEventPacket calls; it stays null until
        /// Initialise runs.
        /// </summary>
        IGeneralServicesManager m_generalServicesManager;
        /// <summary>
        /// Event-id delegate, forwarded unchanged to EventPacketCreator with each packet built
        /// here.
        /// </summary>
        EventIdDelegate m_getNextEventIdDelegate;
        String m_shiftId;

        #region IEventFactoryManager interface

        #region public methods

        /// <summary>
        /// Must be called before either Create method, because both forward the manager and
        /// delegate stored here and would otherwise forward null; a later call replaces all three
        /// values.
        /// </summary>
        public void Initialise
        (
            IGeneralServicesManager generalServicesManager,
            string shiftId,
            EventIdDelegate getNextEventIdDelegate
        )
        {
            m_generalServicesManager = generalServicesManager;
            m_shiftId = shiftId;
            m_getNextEventIdDelegate = getNextEventIdDelegate;
        }

        //////////

        public EventPacket CreateNotificationMessageResultEvent
        (
            Int64 notificationKey,
            UInt32 submittingClientId,
            DateTime notificationRequestTime,
            DateTime eventTime,
            NotificationMessageResult result,
            string equipmentName,
            PositionReading positionReading
        )
        {
            // Stays null only if CreateEventPacket itself returns null; an exception skips the
            // return because the catch rethrows.
            EventPacket eventPacket = null;

            try
            {
                // Notification response code; GetRequiredDataElements maps this code to the four
                // names built next.
                int eventTypeCode = (int)EventTypeCode.NOTIFICATION_MESSAGE_RESPONSE;

                // define the data elements for the event packet
                double notificationKeyAsDoubl = Convert.ToDouble(notificationKey);       // This key is a 64 bit

                // All four values are numbers. The UInt32 client id widens to double, the request
                // time is stored as its Ticks count in 100-nanosecond units (one second is
                // 10,000,000 ticks), and the result enum becomes its integer value.
                DataElement[] dataElements = new DataElement[]
                {
                    new DataElement( "NOTIF_KEY", notificationKeyAsDoubl ),
                    new DataElement( "NOTIF_CLIENT_ID", (double)submittingClientId ),
                    new DataElement( "NOTIF_TIME", (double)notificationRequestTime.Ticks ),
                    new DataElement( "NOTIF_MESS_RESULT", (int)result ),
                };

                // Source and entity type are fixed here, so callers cannot choose them;
                // equipmentName is the entity the event is raised against.
                string eventSource = "MANUAL";
                string entityType = "EQUIPMENT";

                eventPacket = EventPacketCreator.CreateEventPacket
                (
                    equipmentName,
                    eventTypeCode,
                    eventSource,
                    entityType,
                    eventTime,
                    positionReading,
                    dataElements,
                    m_getNextEventIdDelegate,
                    m_generalServicesManager
                );
            }
            catch (Exception ex)
            {
                // Logs the full exception text, then rethrows, so the caller sees the original
                // failure rather than a null packet.
                MMTrace.TraceError("An error occured creating notification message result event packet: " + ex.ToString());
                throw;
            }

            return eventPacket;
        }

        //////////

        public EventPacket CreateBlockModelTruckDispatchResultNotificationEvent
        (
            String loadingUnit,
            String assignedTruck,
            DateTime eventTime,
            int dispatchSucceeded,
            DateTime startTraceTime,
            DateTime endTraceTime,
            double cuttingDepth,
            double cuttingWidth,
            String materialCode,
            String assignedDestination,
            String errorCode,
            string eventSource,
            PositionReading pr
        )
        {
            EventPacket ep = null;

            try
            {

                // Dispatch result code. Unlike the method above, eventSource comes from the
                // caller, and the loading unit, not the truck, is the packet's entity. The truck
                // travels as the EQUIPMENT element and the success flag as a double (1 becomes
                // 1.0). Both trace times are stored as Ticks, while material, destination and
                // error code stay strings.
                int eventTypeCode = (int)EventTypeCode.NOTIFICATION_BLOCKMODELDISPATCH_RESULT;
                // define the data elements for the event packet
                DataElement[] dataElements = new DataElement[]
                                  {
                                     new DataElement( "EQUIPMENT",  assignedTruck ),
                                     new DataElement( "RESULT_SUCCESS",  (double)dispatchSucceeded ),
                                     new DataElement( "START_DATE",  (double)startTraceTime.Ticks ),
                                     new DataElement( "END_DATE",  (double)endTraceTime.Ticks ),
                                     new DataElement( "CUTTING_DEPTH", cuttingDepth),
                                     new DataElement( "CUTTING_WIDTH",  cuttingWidth ),
                                     new DataElement( "MATERIAL",  materialCode),
                                     new DataElement( "DESTINATION", assignedDestination),
                                     new DataElement( "ERROR_CODE",  errorCode)
                                  };
                string eventEntity = "EQUIPMENT";

                // loadingUnit is the entity, typed EQUIPMENT, and pr is the position reading.
                ep = EventPacketCreator.CreateEventPacket
                (
                    loadingUnit,
                    eventTypeCode,
                    eventSource,
                    eventEntity,
                    eventTime,
                    pr,
                    dataElements,
                    m_getNextEventIdDelegate,
                    m_generalServicesManager
                );
            }
            catch (Exception ex)
            {
                // Logged and rethrown, as in the notification method.
                MMTrace.TraceError("An error occured creating block model truck dispatch notification message event packet: " + ex.ToString());
                throw;
            }

            return ep;
        }

      ////////

      public bool GetRequiredDataElements
      (
         EventType eventType,
         ref List<String> requiredDataElements
      )
      {
            // Checked before the switch, so a null list throws ArgumentNullException even for
            // event codes this factory does not handle.
            if (requiredDataElements == null)
            {
                throw new ArgumentNullException("requiredDataElements");
            }

         // Names are appended, not replaced, so a list reused across queries collects duplicates;
         // each case must name exactly the elements its Create method writes.
         switch( (EventTypeCode)eventType.EventTypeCode )
         {
            case EventTypeCode.NOTIFICATION_MESSAGE_RESPONSE:
                requiredDataElements.Add("NOTIF_KEY");
                requiredDataElements.Add("NOTIF_CLIENT_ID");
                requiredDataElements.Add("NOTIF_TIME");
                requiredDataElements.Add("NOTIF_MESS_RESULT");
               break;

            // Nine names. EQUIPMENT here is the assigned truck, not the loading unit the packet is
            // raised against.
            case EventTypeCode.NOTIFICATION_BLOCKMODELDISPATCH_RESULT:
                  requiredDataElements.Add("EQUIPMENT");
                  requiredDataElements.Add("RESULT_SUCCESS");
                  requiredDataElements.Add("START_DATE");
                  requiredDataElements.Add("END_DATE");
                  requiredDataElements.Add("CUTTING_DEPTH");
                  requiredDataElements.Add("CUTTING_WIDTH");
                  requiredDataElements.Add("MATERIAL");
                  requiredDataElements.Add("DESTINATION");
                  requiredDataElements.Add("ERROR_CODE");
                    break;

            // Any other code, including the status codes, returns false and leaves the list
            // unchanged.
            default:
               return false;
         }

         return true;
      }

        #endregion
        #endregion
    }
}
