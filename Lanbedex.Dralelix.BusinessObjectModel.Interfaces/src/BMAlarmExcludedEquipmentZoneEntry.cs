using System;
using Lanbedex.Dralelix.Common;
using System.Xml.Serialization;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Represents a user facing alarm resulting from excluded equipment 
    /// entering a zone.
    /// </summary>
    public class BMAlarmExcludedEquipmentZoneEntry : BMAlarmAbstract
    {
        private string m_zoneCode;
        private string m_zoneDescription;
        private string m_equipmentDescription;

        /// <summary>
        /// Constructs the alarm id from the source event id and the zone code.
        /// </summary>
        public static string ConstructAlarmId(long sourceEventId, string zoneCode)
        {
            // Builds ids in the form "EqZon-{event}-{zone}", for example event 42 and zone "Z1"
            // give "EqZon-42-Z1".
            return "EqZon-" + sourceEventId.ToString() + "-" + zoneCode;
        }

        public BMAlarmExcludedEquipmentZoneEntry() 
        { 
        
        }

        public BMAlarmExcludedEquipmentZoneEntry(IBusinessObject bo, long eventHashCode, string zoneCode, string equipmentDescription,
            string zoneDescription, DateTime activationDateTime, BMAlarmPriority priority, long editTimestamp, long alarmEventKey) : 
            base(bo, eventHashCode, activationDateTime, priority, editTimestamp, alarmEventKey)
        {
            m_zoneCode = zoneCode;
            m_zoneDescription = zoneDescription;
            m_equipmentDescription = equipmentDescription;
        }

        public override string AlarmId
        {
            get
            {
                // The same "EqZon" id as ConstructAlarmId for the same event and zone.
                return ConstructAlarmId(m_sourceEventId, m_zoneCode);
            }
        }

        public override BMAlarmType AlarmType
        {
            get { return BMAlarmType.excludedEquipmentZoneAlarm; }
        }

        public override string AlarmDescription
        {
            get
            {
                // Format arguments are equipment {0} and zone {1}.
                string alarmDescription = string.Format(BusinessModelResources.ExcludedEquipmentZoneAlarmDescription,
                    m_equipmentDescription, m_zoneDescription);

                return alarmDescription;
            }
        }

        public override bool CanAlarmBeCleared()
        {
            return true;
        }
    }
}
