using System;
using System.Xml.Serialization;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// alarm to pass with the status of no operator for a piece of equipment - derived from the alarm abstract class as it is
    /// not based on a logged event - but it can be organised temporarily in the intervene list
    /// </summary>
    public class BMAlarmNoPrimaryOperator : BMAlarmAbstract
    {
        // the equipment description
        private String m_equipmentDescription;

        /// <summary>
        /// static method to construct an alarm key
        /// </summary>
        /// <param name="sourceEventId">the event from the shift table (hash code) that is leading to the creation of an alarm</param>
        /// <returns>a string which is the alarm key for this series of events</returns>
        public static String ConstructAlarmId(long sourceEventId)
        {
            // Prefix plus source event hash, for example 42 gives "NoOp-42". The prefix keeps
            // these ids apart from "OpQ-" ids for the same event.
            return "NoOp-" + sourceEventId.ToString();
        }

        /// <summary>
        /// default constructor from base.  Used by the XML serialiser/deserialiser when reconstituting a collection of events
        /// from an xml file
        /// </summary>
        public BMAlarmNoPrimaryOperator()
            : base()
        {
            m_equipmentDescription = "";
        }

        /// <summary>
        /// constructor for the no primary operator alarm class.  This alarm is raised when a piece of equipment
        /// has no primary operator allocated
        /// </summary>
        /// <param name="bo">the business object (equipment) who's record has caused the generation of an alarm</param>
        /// <param name="eventHashCode">the hash code of the event which presorted this alarm</param>
        /// <param name="equipmentDescription">the description of the equipment without an operator</param>
        /// <param name="priority">the priority for handling this alarm</param>
        /// <param name="editTimestamp">the edit timestamp from the originating event (for edited events)</param>
        public BMAlarmNoPrimaryOperator(IBusinessObject bo, long eventHashCode, string equipmentDescription,
            DateTime activationDateTime, BMAlarmPriority priority, long editTimestamp, long alarmEventKey) 
            : base (bo, eventHashCode, activationDateTime, priority, editTimestamp, alarmEventKey)
        {
            m_equipmentDescription = equipmentDescription;
        }

        #region Properties
        [XmlIgnore]
        public override string AlarmId
        {
            get { return ConstructAlarmId(m_sourceEventId); }
        }

        [XmlIgnore]
        public override Lanbedex.Dralelix.BusinessObjectModel.Interfaces.BMAlarmType AlarmType
        {
            get { return BMAlarmType.noPrimaryOperator; }
        }

        [XmlIgnore]
        public override string AlarmDescription
        {
            get
            {
                // The resource format receives only the equipment description.
                string alarmDescription = String.Format(global::Lanbedex.Dralelix.BusinessObjectModel.Interfaces.
                    BusinessModelResources.NoPrimaryOperatorAllocatedAlarmDescription, m_equipmentDescription);
                return alarmDescription;
            }
        }

        #endregion
    }
}
