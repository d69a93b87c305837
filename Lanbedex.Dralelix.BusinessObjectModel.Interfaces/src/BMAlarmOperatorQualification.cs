using System;
using System.Xml.Serialization;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// this alarm is sent when a shift operator is added to a shift who is not qualified to use a particular
    /// piece of equipment in a specific role.
    /// </summary>
    public class BMAlarmOperatorQualification : BMAlarmAbstract
    {
        // the person description - just to save having to dissect their PRSC code etc
        private string m_personDescription;

        private string m_roleDescription;

        // the equipment description - same story here
        private string m_equipmentDescription;

        /// <summary>
        /// static method to construct an alarm key
        /// </summary>
        /// <param name="sourceEventId"> the event id (hash code) that drove the generation of this alarm in the first instance</param>
        /// <returns>a string which is the alarm key for this series of events</returns>
        public static String ConstructAlarmId(long sourceEventId)
        {
            // The id is the prefix plus the source event hash, for example 123 gives "OpQ-123".
            // One source event therefore maps to exactly one alarm of this type.
            return "OpQ-" + sourceEventId.ToString();
        }

        /// <summary>
        /// default constructor from base.  Used by the XML serialiser/deserialiser when reconstituting a collection of events
        /// from an xml file
        /// </summary>
        public BMAlarmOperatorQualification() : base()
        {
            // Empty strings rather than nulls, so AlarmDescription formats cleanly after XML
            // deserialisation.
            m_personDescription = "";
            m_roleDescription = "";
            m_equipmentDescription = "";
        }

        /// <summary>
        /// constructor for the operator qualification based alarm class.  This alarm is raised when an operator with 
        /// insufficient qualification is added to a piece of equipment
        /// </summary>
        /// <param name="bo">the business object (equipment) who's record has caused the generation of an alarm</param>
        /// <param name="eventHashCode">the hash code of the event which presorted this alarm</param>
        /// <param name="personDescription">the description of the person that this alarm relates to</param>
        /// <param name="roleDescription">the description of the role the person was assigned to</param>
        /// <param name="priority">the priority for handling this alarm</param>
        /// <param name="editTimestamp">the edit timestamp from the originating event (for edited events)</param>
        public BMAlarmOperatorQualification(
            IBusinessObject bo,
            long eventHashCode,
            string personDescription,
            string roleDescription,
            DateTime activationDateTime,
            Lanbedex.Dralelix.BusinessObjectModel.Interfaces.BMAlarmPriority priority,
            long editTimestamp,
            long alarmEventKey)
            : base(bo, eventHashCode, activationDateTime, priority, editTimestamp, alarmEventKey)
        {
            m_personDescription = personDescription;
            m_roleDescription = roleDescription;
            // The equipment description is taken from the business object, so a null bo throws
            // here.
            m_equipmentDescription = bo.Description;
        }

        #region Properties
        [XmlIgnore]
        public override string AlarmId
        {
            // Derived from the source event id on every read and not serialised. It stays
            // consistent with that id.
            get { return ConstructAlarmId(m_sourceEventId); }
        }

        [XmlIgnore]
        public override Lanbedex.Dralelix.BusinessObjectModel.Interfaces.BMAlarmType AlarmType
        {
            get { return BMAlarmType.operatorQualificationViolation; }
        }

        [XmlIgnore]
        public override string AlarmDescription
        {
            get
            {
                // The resource string takes three arguments in this order: person, equipment,
                // role.
                string alarmDescription = String.Format(global::Lanbedex.Dralelix.BusinessObjectModel.Interfaces.
                    BusinessModelResources.OperatorQualificationAlarmDescription,
                    m_personDescription, m_equipmentDescription, m_roleDescription);
                return alarmDescription;
            }
        }

        /// <summary>
        /// exposes the person for this alarm
        /// </summary>
        public string Person
        {
            get { return m_personDescription; }
            set { m_personDescription = value; }
        }


        /// <summary>
        /// exposes the equipment description for this alarm
        /// </summary>
        public string Equip
        {
            get { return m_equipmentDescription; }
            set { m_equipmentDescription = value; }
        }

        public string Role
        {
            get { return m_roleDescription; }
            set { m_roleDescription = value; }
        }

        #endregion
    }
}
