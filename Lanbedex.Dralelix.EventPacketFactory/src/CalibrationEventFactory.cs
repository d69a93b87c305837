/*
 * Holds the services manager, shift id and event-id delegate handed to Initialise, and answers the
 * required-data-element query for calibration event types. That query returns true for every event
 * type and never adds a name to the caller's list.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using System;
using System.Collections.Generic;

using Lanbedex.Dralelix.GeneralServices.Interfaces;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;

namespace Lanbedex.Dralelix.EventPacketFactory
{
   public class CalibrationEventFactory : ICalibrationEventFactory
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
         // The list is not read or changed, so a null list is accepted, and the result is true
         // whatever code eventType carries.
         return true;
      }

      #endregion
      #endregion



   }
}
