/*
 * Describes a missed-dump alarm raised against a business object, adding zone, equipment and dump
 * location details to the alarm state held by BMAlarmAbstract. The alarm id joins the alarm type,
 * the inherited source event id and the zone code. ConstructAlarmId reproduces that string so
 * callers can compute an id without building an alarm. The description is formatted again on each
 * read from a resource format string, and the alarm can always be cleared.
 */
using System;

using Lanbedex.Dralelix.Common;


namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    public class BMAlarmMissedDumpEvent  : BMAlarmAbstract
    {
        #region Private Members

        private string m_zoneCode;
        private string m_zoneDescription;
        private string m_equipmentDescription;
        private string m_dumpLocation;

        #endregion

        #region Public Static methods

        /// <summary>
        /// Builds the same string as AlarmId: the alarm type name, the source event id and the
        /// zone code, joined by "-".
        /// </summary>
        public static string ConstructAlarmId(long sourceEventId, string zoneCode)
        {
            // Example: source event 42 in zone "Z1" gives "missedDumpEvent-42-Z1", and a null zone
            // code gives "missedDumpEvent-42-" because string concatenation treats null as empty;
            // this must stay in step with AlarmId.
            return BMAlarmType.missedDumpEvent.ToString() + "-" + sourceEventId.ToString() + "-" + zoneCode;
        }

        #endregion


        #region Constructors
        public BMAlarmMissedDumpEvent() : base()
        {
        }

        /// <summary>
        /// The dumpDescription argument is stored as the dump location that AlarmDescription uses.
        /// </summary>
        public BMAlarmMissedDumpEvent(IBusinessObject bo, long eventHashCode, string zoneCode, string equipmentDescription, string dumpDescription, string zoneDescription, DateTime activationDateTime, BMAlarmPriority priority, long editTimestamp, long alarmEventKey) :
            base(bo, eventHashCode, activationDateTime, priority, editTimestamp, alarmEventKey)
        {
            m_zoneCode = zoneCode;
            m_zoneDescription = zoneDescription;
            m_dumpLocation = dumpDescription;
            m_equipmentDescription = equipmentDescription;
        }

        #endregion

        #region Public Properties
        public override string AlarmId
        {
            get
            {
                return AlarmType.ToString() + "-" + m_sourceEventId.ToString() + "-" + m_zoneCode;
            }
        }

        public override BMAlarmType AlarmType
        {
            get
            {
                return BMAlarmType.missedDumpEvent;
            }
        }

        public override string AlarmDescription
        {
            get
            {
                // The arguments fill the resource placeholders in this order: equipment, zone,
                // then dump location; a default-constructed alarm leaves all three null.
                string description = string.Format( BusinessModelResources.MissedDumpAlarmDescription, 
                    m_equipmentDescription, m_zoneDescription, m_dumpLocation);
                return description;
            }
        }

        #endregion

        #region Public Methods
        public override bool CanAlarmBeCleared()
        {
            return true;
        }

        #endregion

    }

}
