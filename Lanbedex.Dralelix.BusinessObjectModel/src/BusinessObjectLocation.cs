/*
 * Gives a location business object its location-specific behaviour on top of the common
 * BusinessObject data. Its reference data and token group come from the LOCATION group of the
 * parent business model. The parent model also answers the movement totals, status colours, valid
 * materials and valid destinations. Stockpile alarms are never changed directly: raising and
 * clearing each build an event packet and submit it to the model. Serialisation reuses the base
 * container and tags it as a location.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// A location (dig location, destination, stockpile) of the business model. Its data sets
    /// are the ones every business object keeps; what it adds is the location view on them:
    /// movements in and out, statuses by class, valid materials and destinations, and the
    /// stockpile alarm.
    /// </summary>
    [System.Serializable()]
    [CompactFormatter.Attributes.SerializableAttribute()]
    public class BusinessObjectLocation : BusinessObject, IBusinessObjectLocation
    {
        public BusinessObjectLocation()
        {
        }

        #region BusinessObject member methods

        public override bool ReadReferenceData(IReferenceDataStore refDataStore)
        {
            // If the LOCATION reference data can't build this object, the display name falls back
            // to the code, e.g. code PIT1 gives "PIT1 Desc". The base reference-data read still
            // runs either way.
            if (!CreateObjectFromReferenceData(refDataStore, "LOCATION"))
            {
                m_displayName = Code + " Desc";
            }

            return base.ReadReferenceData(refDataStore);
        }

        protected override IDataTokenReferenceGroup ThisDataTokenGroup
        {
            get
            {
                return m_parentBusinessModel.GetCachedDataTokenGroup("LOCATION");
            }
        }

        public override BusinessObjectType Type
        {
            get
            {
                return BusinessObjectType.location;
            }
        }

        public override String TokenReferenceGroup
        {
            get
            {
                return "LOCATION";
            }
        }

        public override void GetSupportedEventTypes(out List<EventTypeCode> eventTypeCodes)
        {
            // A new list is built on each call, holding eleven event types.
            eventTypeCodes = new List<EventTypeCode>();
            eventTypeCodes.Add(EventTypeCode.ALLOCATE_PERSON_TO_LOCATION);
            eventTypeCodes.Add(EventTypeCode.DEALLOCATE_PERSON_FROM_LOCATION);
            eventTypeCodes.Add(EventTypeCode.RECORD_SUMMED_MEASURE_AGAINST_LOCATION);
            eventTypeCodes.Add(EventTypeCode.RECORD_SMU_MEASURE_AGAINST_LOCATION);
            eventTypeCodes.Add(EventTypeCode.RECORD_ATTRIBUTE_AGAINST_LOCATION);
            eventTypeCodes.Add(EventTypeCode.RECORD_MATERIAL_TYPE_AGAINST_LOCATION);
            eventTypeCodes.Add(EventTypeCode.RECORD_EXCLUSIVE_STATUS_AGAINST_LOCATION);
            eventTypeCodes.Add(EventTypeCode.RECORD_NONEXCLUSIVE_STATUS_AGAINST_LOCATION);
            eventTypeCodes.Add(EventTypeCode.REMOVE_NONEXCLUSIVE_STATUS_FROM_LOCATION);
            eventTypeCodes.Add(EventTypeCode.ALARM_STOCKPILE_LEVEL_VIOLATION);
            eventTypeCodes.Add(EventTypeCode.ALARM_CLEAR_LOCATION_ALARM);
        }

        /// <summary>
        /// Materials valid at a location are the MATERIAL reference group's codes.
        /// </summary>
        public override void GetValidMaterialTypes(out List<CodeDescriptionPair> materialTypes)
        {
            // An absent MATERIAL group gives an empty list, not null, so callers such as
            // IsValidMaterial can search it without a null check.
            materialTypes = new List<CodeDescriptionPair>();
            IDataTokenReferenceGroup materialGroup = m_parentBusinessModel.GetCachedDataTokenGroup("MATERIAL");
            if (materialGroup == null)
            {
                return;
            }

            List<string> codes = null;
            materialGroup.GetAllTokenCodes(out codes);
            foreach (string code in codes)
            {
                string description, abbreviation;
                // Each code is turned into its description and abbreviation through the model, one
                // lookup per code.
                m_parentBusinessModel.ConvertCodeToDescriptionAbbreviation("MATERIAL", code, out description, out abbreviation);
                materialTypes.Add(new CodeDescriptionPair(code, description, abbreviation));
            }
        }

        #endregion

        #region IBusinessObjectLocation Members

        public void AddMovementInNotificationEvent(MovementIn movementNotification)
        {
            BusinessModelChangeNotification notification = new BusinessModelChangeNotification(BusinessModelDataElement.materialMovement,
                movementNotification.EventDateTime, false, movementNotification.IsEditedEvent, movementNotification.IsLocallyGeneratedEvent, movementNotification.EventHashCode);
            // The measure code goes on the notification so listeners can tell which measure the
            // movement affected.
            notification.SetParameter(BusinessModelChangeNotification.ParameterName.measureCode, movementNotification.MeasureCode);
            RaiseBusinessObjectChangedEvent(notification);
        }

        public double GetTotalQuantityMovedIn(string measureCode)
        {
            // Moved in counts cycles with this location in the destination list, over the whole
            // time range.
            return SumCycles(measureCode, null, new List<string>() { Code });
        }

        public double GetTotalQuantityMovedOut(string measureCode)
        {
            // Moved out counts cycles with this location in the source list.
            return SumCycles(measureCode, new List<string>() { Code }, null);
        }

        private double SumCycles(string measureCode, List<string> sourceCodes, List<string> destinationCodes)
        {
            List<MaterialMovementCycle> cycles = null;
            m_parentBusinessModel.GetCycles(measureCode, DateTime.MinValue, DateTime.MaxValue, sourceCodes, destinationCodes, null, out cycles);

            double total = 0.0;
            // No cycles found gives 0.0.
            if (cycles != null)
            {
                foreach (MaterialMovementCycle cycle in cycles)
                {
                    // Sizes are added, so cycles reporting 100 and -40 give 140, not 60.
                    total += Math.Abs(cycle.ReportedQuantity);
                }
            }
            return total;
        }

        public bool IsValidMaterial(string materialCode)
        {
            List<CodeDescriptionPair> materialTypes = null;
            GetValidMaterialTypes(out materialTypes);
            // Matches by exact, case-sensitive code against a freshly built material list.
            return materialTypes.Exists(delegate(CodeDescriptionPair material) { return material.Code == materialCode; });
        }

        /// <summary>
        /// Every location of the model is a destination this location may feed.
        /// </summary>
        public void GetValidDestinations(out List<CodeDescriptionPair> validDestinations)
        {
            validDestinations = new List<CodeDescriptionPair>();
            List<IBusinessObjectLocation> locations = null;
            m_parentBusinessModel.GetAllLocationBusinessObjects(out locations);
            foreach (IBusinessObjectLocation location in locations)
            {
                // Compares by reference, so only this object is left out. Every other location in
                // the model is offered.
                if (location != this)
                {
                    validDestinations.Add(new CodeDescriptionPair(location.Code, location.Description, location.Abbreviation));
                }
            }
        }

        public void GetLocationStatus(DateTime queryTime, string classification,
                                      out CodeDescriptionPair status, out DateTime actualEventTime)
        {
            status = GetExclusiveStatus(classification, queryTime, out actualEventTime);
        }

        public void GetLocationStatus(string classification,
                                      out CodeDescriptionPair status, out DateTime actualEventTime)
        {
            // DateTime.MaxValue asks for the status as of the latest event.
            GetLocationStatus(DateTime.MaxValue, classification, out status, out actualEventTime);
        }

        public Color GetLocationStatusColour(DateTime queryTime, string classification)
        {
            CodeDescriptionPair status = GetExclusiveStatus(classification, queryTime);
            if (status == null)
            {
                // No status for the classification at that time shows as transparent.
                return Color.Transparent;
            }
            return GetLocationStatusColour(status.Code);
        }

        public Color GetLocationStatusColour(string status)
        {
            Color colour;
            // The colour is the status's DisplayColour attribute; a status without one is drawn
            // transparent.
            if (!m_parentBusinessModel.GetStatusAttributeValue(status, "DisplayColour", out colour))
            {
                colour = Color.Transparent;
            }
            return colour;
        }

        public int GetLocationStatusMaximumAllowedIntervalSeconds(string status)
        {
            object interval = null;
            // A missing or null attribute gives 0. Otherwise Convert.ToInt32 turns e.g. 300L or
            // "300" into 300, and throws on a value it can't convert.
            if (!m_parentBusinessModel.GetStatusAttributeValue(status, "MaximumAllowedIntervalSeconds", out interval) || interval == null)
            {
                return 0;
            }
            return Convert.ToInt32(interval);
        }

        public void GetLocationMeasureTransactions(Shift shift, out List<LocationMeasureTransaction> measureTransactions)
        {
            GetLocationMeasureTransactions(shift.ShiftStartDateTime, shift.ShiftEndDateTime, out measureTransactions);
        }

        public void RaiseStockpileValidationAlarm(double minLevel, double maxLevel, double currentLevel, DateTime eventTime,
                                                  string eventSource)
        {
            // The alarm id is built from this location's code and travels in the event packet with
            // the levels and the source.
            string alarmId = BMAlarmStockpileLevel.ConstructAlarmId(Code);
            EventPacket evPkt = m_parentBusinessModel.EventPacketFactory.Alarm.CreateStockpileLevelViolationAlarm(Code, minLevel, maxLevel,
                currentLevel, eventTime, alarmId, eventSource, null);
            m_parentBusinessModel.SubmitEventPacket(evPkt);
        }

        public void ClearStockpileValidationAlarm(DateTime clearTime)
        {
            List<IBMAlarm> activeAlarms = null;
            // One cleared event is submitted per active stockpile-level alarm, each carrying that
            // alarm's id. With no active alarm, nothing is submitted.
            GetActiveAlarms(BMAlarmType.stockpileLevelViolation, out activeAlarms);
            foreach (IBMAlarm alarm in activeAlarms)
            {
                EventPacket evPkt = m_parentBusinessModel.EventPacketFactory.Alarm.CreateLocationAlarmClearedEvent(Code, clearTime,
                    alarm.AlarmId, "BM", null);
                m_parentBusinessModel.SubmitEventPacket(evPkt);
            }
        }

        #endregion

        #region "Serialisation/deserialisation"

        protected override void PopulateSerialisationContainer(BOSerCon container)
        {
            base.PopulateSerialisationContainer(container);
            // Set after the base fills the common fields, so the container is marked as a
            // location.
            container.TokenType = BusinessObjectType.location;
        }

        public override BOSerCon GetSerialisationContainer()
        {
            BOSerCon serCon = new BOSerCon();
            PopulateSerialisationContainer(serCon);
            return serCon;
        }

        #endregion
    }
}
