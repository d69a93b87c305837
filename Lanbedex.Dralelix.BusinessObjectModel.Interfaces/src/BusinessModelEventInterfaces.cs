using System;



using System.Xml.Serialization;

using Lanbedex.Dralelix.Common;

using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;




namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces

{
    /// <summary>

    /// Serialisable event that represents the START OF A SHIFT (<see cref="Lanbedex.Dralelix.Common.CommonEvents.e0100_commence_shift"/>).

    /// These events are generally sent by clients to the daemon via a BMSync call.

    /// </summary>
    [Serializable]
    [XmlType(TypeName = "SSBE")]
    public class ShiftStartBusinessEvent : IBusinessEvent
    {
        /// <summary>

        /// Constructor for serialisation only

        /// </summary>

        public ShiftStartBusinessEvent()

            : base(null)

        {

            // The serialisation constructor sets shift number 0 and roster '-' as placeholders
            // until deserialisation overwrites them.
            m_shiftNumber = 0;

            m_rosterCode = '-';

        }



        /// <summary>

        /// Constructor for start of shift event

        /// </summary>

        /// <param name="eventHashCode">The unique event id</param>

        /// <param name="eventTime">The event time</param>

        /// <param name="isLocallyGeneratedEvent">Is this a local event.  Generally daemon will create these</param>

        /// <param name="shiftNumber">The shift number</param>

        /// <param name="isEditedEvent">Indicates if this is an editted event (undo/redo)</param>

        /// <param name="rosterCode">The roster e.g. 'A'</param>

        /// <param name="crew">The roster team</param>

        /// <param name="editTimestamp">Timestamp to distinguish latest event</param>

        /// <param name="clientId">Comms id</param>

        public ShiftStartBusinessEvent(long eventHashCode, DateTime eventTime, bool isLocallyGeneratedEvent, int shiftNumber, bool isEditedEvent, char rosterCode, string crew, long editTimestamp, ClientId clientId)

            : base(clientId)

        {

            // The edit timestamp lets receivers tell which version of an edited event is latest.
            m_editTimestamp = editTimestamp;

            m_shiftNumber = shiftNumber;

            m_rosterCode = rosterCode;

            m_eventDateTime = eventTime;

            m_eventHashCode = eventHashCode;

            m_crew = crew;

            m_isAnEditedEvent = isEditedEvent;

            m_isLocallyGeneratedEvent = isLocallyGeneratedEvent;

        }



        #region Public Properties

        /// <summary>

        /// The shift number

        /// </summary>

        public int ShiftNumber

        {

            get

            {

                return m_shiftNumber;

            }

            set

            {

                m_shiftNumber = value;

            }

        }



        /// <summary>

        /// The roster character e.g. 'A'

        /// </summary>

        public char ShiftRosterCode

        {

            get

            {

                return m_rosterCode;

            }

            set

            {

                m_rosterCode = value;

            }

        }



        /// <summary>

        /// The roster team

        /// </summary>

        public string ShiftCrew

        {

            get

            {

                return m_crew;

            }

            set

            {

                m_crew = value;

            }

        }

        #endregion



        private int m_shiftNumber;

        private char m_rosterCode;

        private string m_crew;

    }



    /// <summary>

    /// Serialisable event that represents a Short interval control workplan event.

    /// There is no daemon event model equivalent to catch and create a BMPE business event!

    /// These events are generally sent by clients to the daemon via a BMSync call.

    /// </summary>

    public class SICWorkPlanEvent : IBusinessEvent

    {

        /// <summary>

        /// Constructor for serialisation only

        /// </summary>

        public SICWorkPlanEvent()

            : base(null)

        {

        }



        /// <summary>

        /// Constructor for SIC workplan value broadcast

        /// </summary>

        /// <param name="eventTime">The event time</param>

        /// <param name="eventHashCode">The unique event hash id</param>

        /// <param name="isEdited">Is the event an edited one</param>

        /// <param name="isLocallyGenerated">Is the event local</param>

        /// <param name="workPlanValue">The workplan value</param>

        /// <param name="editTimestamp">The timestamp</param>

        /// <param name="clientId">The comms id</param>

        public SICWorkPlanEvent(DateTime eventTime, long eventHashCode, bool isEdited, bool isLocallyGenerated, double workPlanValue, long editTimestamp, ClientId clientId)

            : base(clientId)

        {

            // This constructor sets the base event fields directly, as the other event classes do.
            m_eventDateTime = eventTime;

            m_eventHashCode = eventHashCode;

            m_isAnEditedEvent = isEdited;

            m_isLocallyGeneratedEvent = isLocallyGenerated;

            m_workPlanValue = workPlanValue;

            m_editTimestamp = editTimestamp;

        }



        /// <summary>

        /// The Plan Value

        /// </summary>

        public double PlanValue

        {

            // There is no setter, and the class carries no XmlType attribute, unlike the
            // serialisable events here, so XML serialisation would not restore the plan value.
            get

            {

                return m_workPlanValue;

            }

        }



        private double m_workPlanValue;



    }



    /// <summary>

    /// A simple indicator class used to identify when an BMSync call and it's results 
    /// were received by a client or Daemon.  Mainly used for debugging message path.

    /// Set's errors/time stamp etc

    /// </summary>

    public class BMSyncAck

    {

        /// <summary>

        /// Date time sent

        /// </summary>

        public DateTime ResultDateTime

        {

            get { return m_dateTime; }

        }



        /// <summary>

        /// The client id

        /// </summary>

        public ClientId ClientID

        {

            get { return m_clientID; }

        }



        /// <summary>

        /// The request response

        /// </summary>

        public BMAckResult AckResult

        {

            get { return m_resultState; }

        }



        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="result">The comms result</param>
        /// <param name="resultState">The result state</param>
        public BMSyncAck(BMSyncResult result, BMAckResult resultState)

        {

            // The result and its ClientRequest must not be null, or the constructor throws.
            m_clientID = result.ClientRequest.ClientId;

            m_dateTime = result.TimeReceived;

            m_resultState = resultState;

        }



        #region Internal/Private Members



        private DateTime m_dateTime;

        private ClientId m_clientID;

        private BMAckResult m_resultState;

        #endregion

    }



    /// <summary>

    /// Class used to raise a Destination Zone alarm against a piece of equipment.  

    /// The alarm remains until it is removed by the Alarms GUI or the equipment exits 
    /// the zone or some other entry action is taken.

    /// </summary>

    public class BMAlarmDestinationZoneEntry : BMAlarmAbstract

    {

        /// <summary>

        /// Constructor

        /// </summary>

        public BMAlarmDestinationZoneEntry()

        {

        }



        /// <summary>

        /// Constructor

        /// </summary>

        /// <param name="bo">The business object associated with the alarm</param>

        /// <param name="eventHashCode">The hashcode corresponding to the 'zone' event that is causing this alarm to be created</param>

        public BMAlarmDestinationZoneEntry(IBusinessObject bo, long eventHashCode, string zoneCode,

                                           string equipmentDescription, string equipmentDestnDescription, string zoneDescription,

                                           DateTime activationDateTime, BMAlarmPriority priority, long editTimestamp, long alarmEventKey)

            : base(bo, eventHashCode, activationDateTime, priority, editTimestamp, alarmEventKey)

        {

            m_zoneCode = zoneCode;

            m_zoneDescription = zoneDescription;

            m_equipmentDescription = equipmentDescription;

            m_equipmentDestination = equipmentDestnDescription;

        }



        /// <summary>

        /// Returns a unique alarm id string.

        /// </summary>

        /// <param name="sourceEventId">the source event id that caused the creation of this alarm</param>

        /// <param name="zoneCode">the code of the zone that triggered the alarm</param>

        /// <returns>A unique string associated with the source event and the zone</returns>

        public static string ConstructAlarmId(long sourceEventId, string zoneCode)

        {

            // AlarmId builds its prefix from the same "DZon" literal, so the two ids match.
            return "DZon" + "-" + sourceEventId.ToString() + "-" + zoneCode;

        }



        #region Overriden Members



        /// <summary>

        /// Override implemenation - gets the alarm id

        /// </summary>

        public override string AlarmId

        {

            // The id joins the "DZon" prefix, the source event id and the zone code. For example,
            // event 42 in zone Z1 gives "DZon-42-Z1".
            get { return ConstructAlarmId(m_sourceEventId, m_zoneCode); }

        }



        /// <summary>

        /// Override implementation - identifies the alarm as a Destination Zone alarm

        /// </summary>

        public override BMAlarmType AlarmType

        {

            get { return BMAlarmType.destinationZoneAlarm; }

        }



        /// <summary>

        /// Override implementation - gets the alarm description

        /// </summary>
        public override string AlarmDescription
        {
            get

            {
                // The resource format string must take its arguments in the order equipment, zone,
                // destination.
                return (string.Format(BusinessModelResources.DestinationlZoneAlarmDescription, m_equipmentDescription, m_zoneDescription, m_equipmentDestination));
            }

        }



        /// <summary>

        /// Override implementation - indicates that this alarm can be cleared by a GUI operation

        /// </summary>

        /// <returns>True</returns>

        public override bool CanAlarmBeCleared()

        {

            return true;

        }

        #endregion



        private string m_zoneCode;

        private string m_zoneDescription;

        private string m_equipmentDescription;

        private string m_equipmentDestination;

    }





    /// <summary>

    /// Event that represents the loading of a unit with a product/material - to a 

    /// specified weight/magnitude.  

    /// 

    /// Remember that if the TransactionType is e60policy_loaded_ael (hauled measures have 

    /// been taken into account upon loading)

    /// 

    /// If the TransactionType is <see cref="Lanbedex.Dralelix.Common.CommonEvents.e22_loaded"/> then the

    /// Quantity is not adjusted for Haul Measures - this allows aggregate global applications to make

    /// changes to quantities based on global policies/rules.

    /// </summary>

    [Serializable]
    [XmlType(TypeName = "MLBE")]
    public class MovementLoaded : IBusinessEvent
    {
        /// <summary>

        /// Constructor

        /// </summary>

        public MovementLoaded()

            : base(null)

        {

        }



        /// <summary>

        /// Constructor to indicate that a quantity of product/material is loaded a unit

        /// </summary>

        /// <param name="eventHashCode">The unique Daemon event id</param>

        /// <param name="eventDateTime">The event time</param>

        /// <param name="isLocallyGeneratedEvent">Is this event a local (Daemon) event</param>

        /// <param name="eventWasEdited">Is this an edited event (undo/redo)</param>

        /// <param name="loadingEquipmentObjectCode">The equipment id</param>

        /// <param name="measureCode">The measure code</param>

        /// <param name="measureValue">The measure value</param>

        /// <param name="editTImestamp">The timestamp</param>

        /// <param name="clientId">The comms id</param>

        public MovementLoaded(long eventHashCode, DateTime eventDateTime, bool isLocallyGeneratedEvent,

                               bool eventWasEdited, string loadingEquipmentObjectCode, string measureCode, double measureValue, long editTImestamp, ClientId clientId)

            : base(clientId)

        {

            m_editTimestamp = editTImestamp;

            m_eventDateTime = eventDateTime;

            m_eventHashCode = eventHashCode;

            // The loading unit's type is always stored as unknownType, because only its code is
            // supplied here.
            m_loadingEquipmentBusinessObject = new BusinessObjectId(loadingEquipmentObjectCode, BusinessObjectType.unknownType);

            m_measureCode = measureCode;

            m_measureValue = measureValue;

            m_isAnEditedEvent = eventWasEdited;

            m_isLocallyGeneratedEvent = isLocallyGeneratedEvent;

        }



        /// <summary>

        /// The measure code  whose magnitude is being transacted

        /// </summary>

        public string MeasureCode

        {

            get

            {

                return m_measureCode;

            }

            set

            {

                m_measureCode = value;

            }

        }



        /// <summary>

        /// The loaded magnitude.

        /// </summary>

        public double Quantity

        {

            get

            {

                // Whether this value includes haul measures depends on the event's transaction
                // type.
                return m_measureValue;

            }

            set

            {

                m_measureValue = value;

            }

        }



        /// <summary>

        /// The unit receiving the quantity,

        /// </summary>

        public BusinessObjectId LoadingUnitObject

        {

            get

            {

                return m_loadingEquipmentBusinessObject;

            }

            set

            {

                m_loadingEquipmentBusinessObject = value;

            }

        }



        private BusinessObjectId m_loadingEquipmentBusinessObject;

        private string m_measureCode;

        private double m_measureValue;

    }





    /// <summary>

    /// Event that starts a continuous load

    /// </summary>

    [Serializable]
    [XmlType(TypeName = "SLBE")]
    public class StartContinuousLoadEvent : IBusinessEvent, IComparable
    {

        /// <summary>

        /// Constructor

        /// </summary>

        public StartContinuousLoadEvent()

            : base(null)

        {



        }



        /// <summary>

        /// Constructor

        /// </summary>

        /// <param name="eventTime">The event time</param>

        /// <param name="isLocallyGeneratedEvent">Is it a local event</param>

        /// <param name="eventHashCode">The unique event</param>

        /// <param name="editTimestamp">The event timestamp</param>

        /// <param name="clientId">The comms id</param>

        public StartContinuousLoadEvent(DateTime eventTime, bool isLocallyGeneratedEvent,

                                      long eventHashCode, long editTimestamp, ClientId clientId)

            : base(clientId)

        {

            // This class adds no fields of its own, so its identity and ordering come from the
            // base event fields.
            m_eventDateTime = eventTime;

            m_eventHashCode = eventHashCode;

            m_isLocallyGeneratedEvent = isLocallyGeneratedEvent;

            m_editTimestamp = editTimestamp;

        }

    }



    /// <summary>

    /// Event signifying a Haul Calibration to track haul distance variances.

    /// </summary>

    [Serializable]
    [XmlType(TypeName = "HCBE")]
    public class HaulCalibration : IBusinessEvent
    {

        /// <summary>

        /// Constructor

        /// </summary>

        public HaulCalibration()

            : base(null)

        {



        }



        /// <summary>

        /// Constructor

        /// </summary>

        /// <param name="eventHashCode">The unique event id</param>

        /// <param name="eventDateTime">The event time</param>

        /// <param name="isLocallyGeneratedEvent">Is the event local</param>

        /// <param name="sourceLocationCode">The source location code</param>

        /// <param name="destnLocationCode">The destination location code</param>

        /// <param name="distanceMeasure">The distance measure (kms) etc.</param>

        /// <param name="distance">THe distance between the locations</param>

        /// <param name="editTimestamp">The unique event timestamp</param>

        /// <param name="clientId">The comms id</param>

        public HaulCalibration(long eventHashCode, DateTime eventDateTime, bool isLocallyGeneratedEvent, string sourceLocationCode, string destnLocationCode,

                               DistanceConverter.DistanceMeasures distanceMeasure, double distance, long editTimestamp, ClientId clientId)

            : base(clientId)

        {

            m_editTimestamp = editTimestamp;

            m_sourceLocationCode = sourceLocationCode;

            m_destinationLocationCode = destnLocationCode;

            m_eventDateTime = eventDateTime;

            m_eventHashCode = eventHashCode;

            m_distanceMeasure = distanceMeasure;

            m_distance = distance;

            m_isLocallyGeneratedEvent = isLocallyGeneratedEvent;

        }



        #region Public Properties

        /// <summary>

        /// The origin location of the haul

        /// </summary>

        public string SourceCode

        {

            get { return m_sourceLocationCode; }

            set { m_sourceLocationCode = value; }

        }



        /// <summary>

        /// The destination location of the haul

        /// </summary>

        public string DestinationCode

        {

            get { return m_destinationLocationCode; }

            set { m_destinationLocationCode = value; }

        }



        /// <summary>

        /// Return's the measure code as a string.  Also sets/parses the DistanceMeasure enumeration (from

        /// a string) to pass in the conversion units required.

        /// </summary>

        public string MeasureCode

        {

            get

            {

                // The getter returns the enum name, so any string written back must be that exact
                // enum name.
                return m_distanceMeasure.ToString();

            }

            set

            {

                try

                {

                    // An unparseable string is ignored and the previous unit is kept, and a null
                    // value is swallowed the same way, so a bad measure code never raises an
                    // error.
                    m_distanceMeasure = (DistanceConverter.DistanceMeasures)Enum.Parse(typeof(DistanceConverter.DistanceMeasures), value.ToString()); ;

                }

                catch (Exception) { }

            }

        }



        /// <summary>

        /// Returns the measure code in enumerated form

        /// </summary>

        [XmlIgnore]
        public DistanceConverter.DistanceMeasures DistanceEnum

        {

            // This is marked XmlIgnore, so XML serialisation carries the unit only through the
            // MeasureCode string.
            get { return m_distanceMeasure; }

        }



        /// <summary>

        /// The distance between the locations

        /// </summary>

        public double Distance

        {

            get { return m_distance; }

            set { m_distance = value; }

        }

        #endregion



        private string m_sourceLocationCode;

        private string m_destinationLocationCode;

        private DistanceConverter.DistanceMeasures m_distanceMeasure;

        private double m_distance;

    }





    /// <summary>

    /// Event that ends a continuous load

    /// </summary>

    [Serializable]
    [XmlType(TypeName = "ELBE")]
    public class EndContinuousLoadEvent : IBusinessEvent, IComparable
    {

        /// <summary>

        /// Constructor

        /// </summary>

        public EndContinuousLoadEvent()

            : base(null)

        {



        }



        /// <summary>

        /// Constructor

        /// </summary>

        /// <param name="eventTime">The event time</param>

        /// <param name="isLocallyGeneratedEvent">is it a local event?</param>

        /// <param name="eventHashCode">Unique event id</param>

        /// <param name="editTimestamp">The timestamp</param>

        /// <param name="clientId">The comms id</param>

        public EndContinuousLoadEvent(DateTime eventTime, bool isLocallyGeneratedEvent,

                                      long eventHashCode, long editTimestamp, ClientId clientId)

            : base(clientId)

        {

            // Like StartContinuousLoadEvent, this event carries only the base event fields.
            m_editTimestamp = editTimestamp;

            m_eventDateTime = eventTime;

            m_eventHashCode = eventHashCode;

            m_isLocallyGeneratedEvent = isLocallyGeneratedEvent;

        }

    }



}
