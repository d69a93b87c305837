using System;
using System.Xml.Serialization;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    [XmlInclude(typeof(BMAlarmNoPrimaryOperator))]
    [XmlInclude(typeof(BMAlarmStockpileLevel))]
    [XmlInclude(typeof(BMAlarmMaterialZoneEntry))]
    [XmlInclude(typeof(BMAlarmMissedDumpEvent))]
    [XmlInclude(typeof(BMAlarmExcludedEquipmentZoneEntry))]
    [XmlInclude(typeof(BMAlarmDestinationZoneEntry))]
    [XmlInclude(typeof(BMAlarmOperatorQualification))]
    public abstract class BMAlarmAbstract : IBMAlarm, IComparable
    {
        public abstract string AlarmId { get; }
        public abstract BMAlarmType AlarmType { get; }
        public abstract string AlarmDescription { get; }

        #region member variables

        protected long m_sourceEventId;
        protected DateTime m_activationDateTime;
        protected DateTime m_alarmClearedDateTime;
        protected BMAlarmPriority m_priority;
        protected bool m_alarmHasBeenAcknowledgedLocally;
        protected long m_editTimestamp;

        /// <summary>
        /// Holds the source id combined with a status sequence number, so successive clears of the
        /// same source can be told apart.
        /// </summary>
        protected long m_alarmEventKey; //represents the key in the source event that created the alarm

        #endregion

        #region constructors

        public BMAlarmAbstract()
        {
        }

        public BMAlarmAbstract(IBusinessObject bo, long eventHashCode, DateTime activationDateTime, BMAlarmPriority priority, long editTimestamp, long alarmEventKey)
        {
            m_sourceEventId = eventHashCode;
            m_activationDateTime = activationDateTime;
            // DateTime.MaxValue marks "not cleared"; AlarmActive depends on this sentinel.
            m_alarmClearedDateTime = DateTime.MaxValue;
            m_priority = priority;
            m_alarmHasBeenAcknowledgedLocally = false;
            m_editTimestamp = editTimestamp;
            m_alarmEventKey = alarmEventKey;
        }

        #endregion

#region property_definitions

        /// <summary>
        /// Returns the date and time the alarm was generated. The time is in the Business Model clock!
        /// </summary>
        public DateTime AlarmActivatedEventTime
        {
            get { return m_activationDateTime; }
            set { m_activationDateTime = value; }
        }
        /// <summary>
        /// Identifies the upstream source event which generated this condition. This allows alarms to be cleared by some detection
        /// of subsequent expected events.
        /// Example: A HaulUnit associated with a HaulUnitService (an event source) is required to submit events at a minimum interval otherwise
        /// the corresponding haulunit service is marked as failed, which results in the generation of an alarm.
        /// the SourceEvent for the missing data condition would store the hashcode of the shift containing the active haulunit service.
        /// </summary>
        public long SourceEventId
        {
            get { return m_sourceEventId; }
            set { m_sourceEventId = value; }
        }

        /// <summary>
        /// Represents that the alarm has been superceded by some subsequent event. or active shift validation.
        /// </summary>
        public DateTime AlarmClearedEventTime
        {
            get { return m_alarmClearedDateTime; }
            set { m_alarmClearedDateTime = value; }
        }

        /// <summary>
        /// Returns true if the alarm is active.
        /// </summary>
        public bool AlarmActive
        {
            // Active only while the clear time is still the DateTime.MaxValue sentinel; the
            // parameterless constructor leaves DateTime.MinValue, so such alarms read as inactive.
            get { return m_alarmClearedDateTime == DateTime.MaxValue; }
        }

        /// <summary>
        /// Returns the overall impact of the alarm if allowed to proceed for some time.
        /// </summary>
        public BMAlarmPriority AlarmPriority
        {
            get { return m_priority; }
            set { m_priority = value; }
        }

        /// <summary>
        /// Returns the timestamp of the edit time of the alarm event itself (eg, if it was cleared, that were the alarm cleared at? If it was edited, what time was it edited.
        /// </summary>
        public long EditTimeStamp
        {
            get { return m_editTimestamp; }
            set { m_editTimestamp = value; }
        }
        /// <summary>
        /// The hashcode of the corresponding event that this alarm is linked to. 
        /// If an alarm is activated in the context of a shift - then this is the hashcode
        /// of the shift. This hashcode is combined with a sequence identifier that represents the status
        /// of the alarm. So an alarm where the status remains constant across a class but can change between 
        /// classes, we need some way to identify the cleared alarms. Hence a sequence number is maintained that
        /// increments when the alarm undergoes some status change. This is combined with the m_sourceEventId to form the 
        /// hashcode that identifies the alarm uniquely.
        /// </summary>
       public long AlarmEventKey
       {
           get
           { return m_alarmEventKey; }
    
           set
           { m_alarmEventKey = value; }
       }
       /// <summary>
        /// True if the alarm has been acknowledged by the end user.
        /// </summary>
        public bool AlarmAcknowledgedLocally
        {
            get { return m_alarmHasBeenAcknowledgedLocally; }
            set { m_alarmHasBeenAcknowledgedLocally = value; }
        }

        /// <summary>
        /// Marks the alarm as acknowledged by the local user, for example so the management client doesn't
        /// keep alerting them as to the alarm. A more useful concept in development targets.
        /// </summary>
        public void AcknowledgeAlarmLocally()
        {
            this.AlarmAcknowledgedLocally = true;
            if (OnAlarmAcknowledgedLocally != null)
            {
                OnAlarmAcknowledgedLocally(this, null);
            }
        }
#endregion
        /// <summary>
        /// Indicates whether the alarm can be cleared. Alarms can be cleared by default.
        /// </summary>
        public virtual bool CanAlarmBeCleared()
        {
            return true;
        }

        /// <summary>
        /// Marks the alarm as cleared for the event time. This is used for when this alarm gets superceded by an event.
        /// </summary>
        public void ClearAlarm()
        {
            // Uses the local clock, while activation times are in the Business Model clock.
            this.ClearAlarm(DateTime.Now); 
        }

        /// <summary>
        /// Does not change the alarm itself; it only asks the business model, through the event, to
        /// record a clear. The state changes later in ProcessAlarmClearedEvent. With no subscriber
        /// nothing happens.
        /// </summary>
        public void ClearAlarm(DateTime alarmClearDateTime)
        {
            if (OnSubmitAlarmClearedEventToBusinessModel != null)
            {
                OnSubmitAlarmClearedEventToBusinessModel(this, alarmClearDateTime);
            }
        }

        /// <summary>
        /// Only an earlier clear time is accepted. For example, an alarm cleared at 10:05 then
        /// given 10:02 moves to 10:02, but a later 10:07 is ignored, so repeats and late duplicates
        /// do not fire OnAlarmCleared again.
        /// </summary>
        public void ProcessAlarmClearedEvent(DateTime eventDateTime)
        {
            //if the event reports a time that is less than this alarms clearance date, the alarm is cleared at the event time
            if (eventDateTime < m_alarmClearedDateTime)
            {
                m_alarmClearedDateTime = eventDateTime;
                if (OnAlarmCleared != null)
                {
                    OnAlarmCleared(this, null);
                }
            }
        }

        #region events

        /// <summary>
        /// Each alarm may indicate that it has been acknowledged by a management console client.
        /// </summary>
        public event EventHandler OnAlarmAcknowledgedLocally;

        /// <summary>
        /// Every alarm has potential for being cleared by the occurence of some other event in the 
        /// business model. 
        /// </summary>
        public event EventHandler OnAlarmCleared;

        /// <summary>
        /// the alarm signals that the alarm has been cleared
        /// </summary>
        public event AlarmEventHandlerDelegate OnSubmitAlarmClearedEventToBusinessModel;
#endregion

        #region IComparable Members

        /// <summary>
        /// Orders alarms by AlarmId, and non-alarms sort before any alarm.
        /// </summary>
        public int CompareTo(object obj)
        {
            IBMAlarm alarmToCompareTo = obj as IBMAlarm;
            if (alarmToCompareTo == null)
            {
                return -1;
            }

            return AlarmId.CompareTo((obj as IBMAlarm).AlarmId);
        }

        #endregion
    }
}
