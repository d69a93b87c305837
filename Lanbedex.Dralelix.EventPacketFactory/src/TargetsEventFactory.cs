/*
 * Stores the services manager, shift id and event-id delegate passed to Initialise, and answers
 * the required-data-element query for target event types.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using System;
using System.Collections.Generic;

using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;

namespace Lanbedex.Dralelix.EventPacketFactory
{
   public class TargetsEventFactory : ITargetsEventFactory
   {
      IGeneralServicesManager m_IGeneralServicesManager;
      EventIdDelegate         m_GetNextEventId;
      String                   m_shiftId;

      #region IEventFactoryManager interface

      #region public methods

      public void Initialise
      (
         IGeneralServicesManager IgeneralServicesManager,
         string shiftId,
         EventIdDelegate getNextEventIdDelegate
      )
      {
         // Each call overwrites any earlier values; the query below reads none of these fields.
         m_IGeneralServicesManager = IgeneralServicesManager;
         m_shiftId                 = shiftId;
         m_GetNextEventId          = getNextEventIdDelegate;
      }

      //////////

      /// <summary>
      /// Retrieve set of required data elements for the specific event type
      /// </summary>
      /// <param name="eventType"></param>
      /// <param name="requiredDataElements"></param>
      /// <returns></returns>
      public bool GetRequiredDataElements
      (
         EventType eventType,
         ref List<String> requiredDataElements
      )
      {
         // The switch has only a default branch, so every event type returns false with the list
         // untouched, and a null list causes no exception.
         switch( (EventTypeCode)eventType.EventTypeId )
         {
            default:
               return false;
         }
      }

      #endregion
      #endregion



   }
}
