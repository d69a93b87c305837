/*
 * Handles events that set the material movement quantity on a piece of equipment. ValidateEvent
 * checks that the event carries a measure code and value and that its primary token resolves to an
 * equipment object. ProcessEvent then reads the same values, stores any attached position reading,
 * and gives the equipment a MeasureReading. ProcessEvent does not repeat those checks, so it
 * depends on ValidateEvent having passed for the same event and model.
 */
#region

using System;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.EventProcessors.Interfaces;

#endregion

namespace Lanbedex.Dralelix.EventProcessors.MeasureEvents {
#pragma warning disable 1591
    // ReSharper disable once InconsistentNaming
    internal class EPMaterialMovementSetQuantityEvents : EPAbstractBaseClass {
        #region Private methods

        /// <summary>
        /// Matches a single event type code; both public methods return early for any other type.
        /// </summary>
        private bool ShouldProcessEvent(EventPacket eventPacket) {
            if (eventPacket.EventType.EventTypeCode == EventTypeCode.RECORD_SET_MATERIAL_MOVEMENT_QUANTITY_ON_EQUIPMENT)
                return true;

            return false;
        }

        #endregion

        #region Public methods

        public bool ValidateEvent(ref IBusinessModel businessModel, EventPacket eventPacket) //Validates an event
        {
            // Events of other types are reported as valid, so this processor never rejects an
            // event it does not handle.
            if (!ShouldProcessEvent(eventPacket))
                return true;

            string measureCode = "";
            double measureValue = 0;
            

            // The || short-circuits, so the value is not read when the code is missing; either
            // element missing gives a critical log and rejection.
            if (!eventPacket.GetDataElementValue(DataElement.MEASURECODE, ref measureCode) || !eventPacket.GetDataElementValue(DataElement.MEASUREVALUE, ref measureValue))
            {
                LogMessage(ErrorConstants.BUS_EVENT_PACKET_MISSING_DATA_ELEMENTS, null,
                    		ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(),
                    		eventPacket.EventTime.ToString(), eventPacket.PrimaryToken);

                return false;
            }
            
            IBusinessObjectEquipment busEq = null;
            if (!businessModel.GetBusinessObject(eventPacket.PrimaryToken, ref busEq))
            {
                // The log is written only when flagging the token as a known missing haul unit
                // returns true; the event is rejected either way.
                if (businessModel.FlagTokenAsKnownMissingToken(eventPacket.PrimaryToken, BusinessObjectType.haulUnit))
                    LogMessage(ErrorConstants.BUS_UNABLE_TO_CREATE_BUSINESS_OBJECTS, null,
                        		ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(),
                        		eventPacket.EventTime.ToString(), eventPacket.PrimaryToken, eventPacket.PrimaryToken);
                
                return false;
            }
            

            return true;
        }

        public void ProcessEvent(ref IBusinessModel businessModel, EventPacket eventPacket, bool isEditedEvent, ref Int32 numberOfProcessorsThatProcessedEvent) 
        {
            try
            {
                if (!ShouldProcessEvent(eventPacket))
                    return;

                string measureCode = "";
                double measureValue = 0;
                
                // Return values are ignored because ValidateEvent already required both elements.
                eventPacket.GetDataElementValue(DataElement.MEASURECODE, ref measureCode);
                eventPacket.GetDataElementValue(DataElement.MEASUREVALUE, ref measureValue);

                IBusinessObjectEquipment busEq = null;
                businessModel.GetBusinessObject(eventPacket.PrimaryToken, ref busEq);

                var posReading = eventPacket.PositionReading;
                if (posReading != null)
                {
                    // The position reading is stamped with this event's key and time before the
                    // equipment stores it.
                    posReading.EventHashCode = eventPacket.EventKey;
                    posReading.EventTime = eventPacket.EventTime;
                    busEq.AddPositionReading(posReading, eventPacket.EditTimestamp, eventPacket.ClientId);	
                }
                
                // The third argument is true only when the event's client matches the business
                // model's client.
                var measure = new MeasureReading(eventPacket.EventKey, eventPacket.EventTime, eventPacket.ClientId == businessModel.BMClientId,
                    									measureCode, measureValue, isEditedEvent, eventPacket.EditTimestamp, eventPacket.ClientId);
                busEq.SetCurrentMovementQuantity(measure);
                // Reached only after the quantity is set; an exception above skips the increment.
                numberOfProcessorsThatProcessedEvent++;
            }
            catch (Exception ex)
            {
                // The exception is traced and logged as critical but not rethrown, so the caller
                // carries on.
                MMTrace.TraceError("Error processing SetCurrentMovementQuantity: " + ex.Message);
                LogMessage(ErrorConstants.BUS_EXCEPTION_WHILE_PROCESSING_EVENT, ex.ToString(),
                    		ErrorConstants.ErrorSeverityLevel.Critical, eventPacket.EventType.ToString(),
                    		eventPacket.EventTime.ToString(), eventPacket.PrimaryToken);
            }
        }

        #endregion
    }
#pragma warning restore 1591
}
