using System;
using Lanbedex.Dralelix.Common;
using System.Xml.Serialization;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Represents a user facing alarm resulting from equipment 
    /// entering a material zone.
    /// </summary>
    public class BMAlarmMaterialZoneEntry : BMAlarmAbstract
    {
        private string m_zoneCode;
        private string m_zoneDescription;
        private string m_equipmentDescription;
        private string m_equipmentMaterial;

        /// <summary>
        /// Constructs the alarm id from the source event id and the zone code.
        /// </summary>
        public static string ConstructAlarmId(long sourceEventId, string zoneCode)
        {
            // Builds the same string as AlarmId, for example event 42 and zone "Z1" give
            // "materialZoneAlarm-42-Z1".
            string m_constructedAlarmCode = BMAlarmType.materialZoneAlarm.ToString() + "-" + sourceEventId.ToString() + "-" + zoneCode;

            MMTrace.TraceInformation("BMAlarmMaterialZoneEntry: Constructing alarm ID for Material Zone Entry alarm. Alarm ID is: " + m_constructedAlarmCode, TraceCategory.MiningModel);
            return m_constructedAlarmCode;
        }

        public BMAlarmMaterialZoneEntry()
        {
        }

        /// <summary>
        /// eventHashCode is passed to the base class as the source event id used in AlarmId.
        /// </summary>
        public BMAlarmMaterialZoneEntry(IBusinessObject bo, long eventHashCode, string zoneCode, string equipmentDescription, string equipmentMaterialDescription,
            string zoneDescription, DateTime activationDateTime, BMAlarmPriority priority, long editTimestamp, long alarmEventKey)
            : base(bo, eventHashCode, activationDateTime, priority, editTimestamp, alarmEventKey)
        {
            m_zoneCode = zoneCode;
            m_zoneDescription = zoneDescription;
            m_equipmentDescription = equipmentDescription;
            m_equipmentMaterial = equipmentMaterialDescription;
        }

        public override string AlarmId
        {
            get
            {
                // The AlarmType enum name is the prefix, as in ConstructAlarmId.
                return AlarmType + "-" + m_sourceEventId + "-" + m_zoneCode;
            }
        }

        public override BMAlarmType AlarmType
        {
            get { return BMAlarmType.materialZoneAlarm; }
        }

        public override string AlarmDescription
        {
            get
            {
                // Format arguments are equipment {0}, zone {1} and material {2}, and the resource
                // string must follow that order.
                string alarmDescription = string.Format(BusinessModelResources.MaterialZoneAlarmDescription,
                    m_equipmentDescription, m_zoneDescription, m_equipmentMaterial);

                return alarmDescription;
            }
        }

        public override bool CanAlarmBeCleared()
        {
            return true;
        }
    }
}
