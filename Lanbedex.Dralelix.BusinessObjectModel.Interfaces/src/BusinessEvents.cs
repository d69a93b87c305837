using System;
using System.Xml.Serialization;
using Lanbedex.Dralelix.EventPacketFactory.Interfaces;
using Lanbedex.Dralelix.ReferenceDataStore;
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.GeneralServices;
using Lanbedex.Dralelix.Common.PlatformIndependent;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.ClientPackageInterface;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Represents any event that can occur in a business context where state of the business is effected in some way.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(PositionReadingEvent))]
    [XmlInclude(typeof(MovementLoaded))]
    [XmlInclude(typeof(MovementDumped))]
    [XmlInclude(typeof(MovementIn))]
    [XmlInclude(typeof(ShiftStartBusinessEvent))]
    [XmlInclude(typeof(ShiftEndBusinessEvent))]
    [XmlInclude(typeof(BlockModelDispatchNotification))]
    [XmlInclude(typeof(SICWorkPlanEvent))]
    [XmlInclude(typeof(SICVariationActionEvent))]
    [XmlInclude(typeof(SICCommentEvent))]
    [XmlInclude(typeof(MeasureReading))]
    [XmlInclude(typeof(Lanbedex.Dralelix.BusinessObjectModel.Interfaces.StatusChangeEvent))]
    [XmlInclude(typeof(Allocation))]
    [XmlInclude(typeof(AttributeValueEvent))]
    [XmlInclude(typeof(BMOperatorQualificationViolation))]
    [XmlInclude(typeof (OperatorRoleEvent))]
    [XmlInclude(typeof(Lanbedex.Dralelix.BusinessObjectModel.Interfaces.BMAlarmMaterialZoneEntry))]
    #region PITS_4284
    [XmlInclude(typeof(Lanbedex.Dralelix.BusinessObjectModel.Interfaces.SICVariationReasonEvent))]
    [XmlInclude(typeof(MeasureCalibration))]
    [XmlInclude(typeof(HaulCalibration))]
    [XmlInclude(typeof(StartContinuousLoadEvent))]
    [XmlInclude(typeof(EndContinuousLoadEvent))]

    #endregion


    [XmlRoot("BE")]
    public abstract class IBusinessEvent : IComparable
    {
        #region members
       

#region member variables
        /// <summary>
        /// Field values are written straight into by derived constructors, bypassing the virtual
        /// properties, so overrides of those properties are not consulted during construction.
        /// </summary>
        protected DateTime m_eventDateTime;
        protected long m_eventHashCode;
        protected bool m_isAnEditedEvent = false;
        protected bool m_isLocallyGeneratedEvent = false;
        protected long m_editTimestamp;
        protected ClientId m_submittingClientId;

#endregion

        #endregion


#region constructors
        /// <summary>
        /// A null client id leaves m_submittingClientId null, which CI then reports as 0.
        /// </summary>
        public IBusinessEvent(ClientId clientId)
        {
            if (clientId != null)
            {
              m_submittingClientId = clientId;
            }
        }

        #endregion
  
        #region  properties
        /// <summary>
        /// The time at which the event occurred in the mining environment. 
        /// This is not necessarily the time at which the event data was transferred to the business model.
        /// (As that may occur manually at some later date)
        /// </summary>
        public virtual DateTime EventDateTime
        {
            get { return m_eventDateTime; }
            set { m_eventDateTime = value; }
        }

        /// <summary>
        /// Short-named twins such as DT, Ed, LE, CI, HC and ET forward to the full properties, so
        /// both names read and write the same field.
        /// </summary>
        public virtual DateTime DT
        {
            get { return EventDateTime; }
            set { EventDateTime = value; }
        }    
        /// <summary>
        /// Indicates whether the event is an edited event. False indicates that this is an original event.
        /// </summary>
        public virtual bool IsEditedEvent
        {
            get
            {
                return m_isAnEditedEvent;
            }
            set
            {
                m_isAnEditedEvent = value;
            }
        }
        public bool Ed
        {
            get
            {
                return IsEditedEvent;
            }
            set
            {
                IsEditedEvent = value;
            }
        }
        public bool IsLocallyGeneratedEvent
        {
            get
            {
                return m_isLocallyGeneratedEvent;
            }
            set
            {
                m_isLocallyGeneratedEvent = value;
            }
        }
        public bool LE
        {
            get
            {
                return IsLocallyGeneratedEvent;
            }
            set
            {
                IsLocallyGeneratedEvent = value;
            }
        }
        /// <summary>
        /// The hash code that is generated when the event is transferred to the business model.
        /// It represents a unique identifier for the event. This hash code is generated from a non-unique event originator hashcode and the timestamp (expressed as ticks) when the
        /// event is written to the business model.
        /// </summary>
        public long EventHashCode
        {
            get
            {
                return m_eventHashCode;
            }
            set
            {
                m_eventHashCode = value;
            }
        }
        public ClientId SubmittingClient
        {
            get{return m_submittingClientId;}
            set { m_submittingClientId = value; }
        }
        /// <summary>
        /// Reads 0 when no submitting client is set; writing always replaces SubmittingClient with
        /// a new ClientId, so writing 0 yields a client with identifier 0 rather than null.
        /// </summary>
        public uint CI
        {
            get
            {
                if (SubmittingClient == null)
                    return 0;
                // The cast to uint assumes Identifier fits; a negative identifier would wrap to a
                // large unsigned value.
                return (uint)SubmittingClient.Identifier;
            }
            set { SubmittingClient = new ClientId((uint) value); }
        }
        public long HC
        {
            get{return EventHashCode;}
            set { EventHashCode = value; }
        }
        public virtual long EditTimeStamp
        {
            get { return m_editTimestamp; }
            set { m_editTimestamp = value; }
        }
        public virtual long ET
        {
            get { return EditTimeStamp; }
            set { EditTimeStamp = value; }
        }

#endregion

        /// <summary>
        /// Orders events by event time, then by hash code, so two events at the same instant still
        /// get a stable order.
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            // Any non-event argument, including null, compares as equal (0).
            if (obj is IBusinessEvent)
            {
                int result = this.EventDateTime.CompareTo((obj as IBusinessEvent).EventDateTime);
                if (result == 0)
                {
                   return this.EventHashCode.CompareTo((obj as IBusinessEvent).EventHashCode);
                }
                else
                    return result;
            }
            return 0;
        }

        /// <summary>
        /// Only the low 32 bits of the 64-bit hash code are kept, so distinct events can share a
        /// hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)m_eventHashCode;
        }

        /// <summary>
        /// Equality is defined through CompareTo: same event time and same hash code means equal,
        /// and any non-event object also compares equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.CompareTo(obj) == 0;
        }

       
    }

    /// <summary>
    /// Represents a single position event generated from the user context or directly from sensor events.
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "PSBE")]
    public class PositionReadingEvent : IBusinessEvent
    {

#region member_variables

        /// <summary>
        /// The latitude/longitude and height reading.
        /// </summary>
        private PositionReading m_positionReading;
        
        #endregion

#region constructors
        /// <summary>
        /// Parameterless form for deserialisation; it creates an empty reading so the forwarding
        /// properties never meet a null reading.
        /// </summary>
        public PositionReadingEvent()
            :base(null)
        {
            m_positionReading = new PositionReading();
        }

        /// <summary>
        /// Event time and hash code are copied from the reading, so the base fields and the reading
        /// agree from construction onward.
        /// </summary>
        public PositionReadingEvent(PositionReading pos, long editTimestamp, ClientId clientId)
            :base(clientId)
        {
            m_eventDateTime = pos.EventTime;
            m_eventHashCode = pos.EventHashCode;
            m_positionReading = pos;
            m_editTimestamp = editTimestamp;
        }

        #endregion

#region methods

        /// <summary>
        /// Runs only for formatters that honour OnDeserialized; it pushes the base fields back into
        /// the reading so the reading, not this wrapper, holds the authoritative values.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        internal void OnDeserializedMethod(System.Runtime.Serialization.StreamingContext context)
        {
            //we maintain a copy of the event time and hashcodes within this object to facilitate serialisation to binary and xml and to other object types,
            //but the preferred refernence is in the Position reading object. This reference needs to be copied in as a post-deserialisation step.
            this.m_positionReading.EventTime = this.m_eventDateTime;
            this.m_positionReading.EventHashCode = this.m_eventHashCode;
            // The edited and locally-generated flags are copied too, otherwise the reading would
            // keep its defaults after deserialisation.
            m_positionReading.IsEditedEvent = m_isAnEditedEvent;
            m_positionReading.IsLocallyGeneratedEvent = m_isLocallyGeneratedEvent;
        }

        #endregion

        #region properties

        /// <summary>
        /// The underlying PositionReading object that we expose the various properties of.
        /// </summary>
        public PositionReading PositionReading
        {
            get{return m_positionReading;}
            set 
            { 
                m_positionReading = value;
                // Assigning null keeps the previous event time and hash code, but the forwarding
                // properties below will then throw.
                if (m_positionReading != null)
                {
                    m_eventDateTime = m_positionReading.EventTime;
                    m_eventHashCode = m_positionReading.EventHashCode;
                }
            }
        }

        /// <summary>
        /// The long names are excluded from XML so each value is written once, under the short
        /// names X, Y, Z and so on.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public double XPosition
        {
            get{return m_positionReading.XPosition;}
            set{m_positionReading.XPosition =value;}
        }
        [System.Xml.Serialization.XmlIgnore]
        public double YPosition
        {
            get{return m_positionReading.YPosition;}
            set{m_positionReading.YPosition =value;}
        }
        [System.Xml.Serialization.XmlIgnore]
        public double ZPosition
        {
            get{return m_positionReading.ZPosition;}
            set{m_positionReading.ZPosition =value;}
        }     
        /// <summary>
        /// Indicates the number of GPS satellites visible when the position was measured.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int VisibleSatellites
        {
            get{return m_positionReading.VisibleSatellites;}
            set{m_positionReading.VisibleSatellites =value;}
        }
        /// <summary>
        /// Represents the name of the system that generated the position reading. Often used for distinguishing between the mine local "grid" and other systems like GDA 94
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string PositionSystem
        {
          get{return m_positionReading.PositionSystem;}
          set{m_positionReading.PositionSystem =value;}
        }
        /// <summary>
        /// This is the accuracy of the position reading in metres. 
        /// This has no direct relationship to the GPS value of HDOP, but can be based on deduced values.
        /// ie. GPS position acquired from GSM network cell location bound decoding
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int PositionAccuracy
        {
            get{return m_positionReading.PositionAccuracy;}
            set{m_positionReading.PositionAccuracy =value;}
        }
        /// <summary>
        /// The type of GPS fix used to acquire the position reading.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public GpsFix GpsFix
        {
         get{return m_positionReading.GpsFix;}
            set{m_positionReading.GpsFix = value;}
        }
        /// <summary>
        /// This is the Horizontal Dillution of Precision that defines how accurate the position reading was when the reading was taken.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public double HorizontalDilutionOfPrecision
        {
            get{return m_positionReading.HorizontalDilutionOfPrecision;}
            set{m_positionReading.HorizontalDilutionOfPrecision =value;}
        }
        /// <summary>
        /// This is the Vertical Dillution of Precision that defines how accurate the position reading was when the reading was taken.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public double VerticalDilutionOfPrecision
        {
            get{return m_positionReading.VerticalDilutionOfPrecision;}
            set{m_positionReading.VerticalDilutionOfPrecision =value;}
        }

        public double X
        {
            get { return XPosition; }
            set { XPosition = value; }
        }
        public double Y
        {
            get { return YPosition; }
            set { YPosition = value; }
        }
        public double Z
        {
            get { return ZPosition; }
            set { ZPosition = value; }
        }     
        /// <summary>
        /// Indicates the number of GPS satellites visible when the position was measured.
        /// </summary>
        public int Sats
        {
            get { return VisibleSatellites; }
            set { VisibleSatellites = value; }
        }
        /// <summary>
        /// Represents the name of the system that generated the position reading. Often used for distinguishing between the mine local "grid" and other systems like GDA 94
        /// </summary>
        public string PosSys
        {
            get { return PositionSystem; }
            set { PositionSystem = value; }
        }
        /// <summary>
        /// This is the accuracy of the position reading in metres. 
        /// This has no direct relationship to the GPS value of HDOP, but can be based on deduced values.
        /// ie. GPS position acquired from GSM network cell location bound decoding
        /// </summary>
        public int Acc
        {
            get { return PositionAccuracy; }
            set { PositionAccuracy = value; }
        }
        /// <summary>
        /// The type of GPS fix used to acquire the position reading.
        /// </summary>
        public GpsFix Fix
        {
            get { return GpsFix; }
            set { GpsFix = value; }
        }
        /// <summary>
        /// This is the Horizontal Dillution of Precision that defines how accurate the position reading was when the reading was taken.
        /// </summary>
        public double HDOP
        {
            get { return HorizontalDilutionOfPrecision; }
            set { HorizontalDilutionOfPrecision = value; }
        }
        /// <summary>
        /// This is the Vertical Dillution of Precision that defines how accurate the position reading was when the reading was taken.
        /// </summary>
        public double VDOP
        {
            get { return VerticalDilutionOfPrecision; }
            set { VerticalDilutionOfPrecision = value; }
        }

        #endregion

        /// <summary>
        /// Returns the String version of the underlying position reading.
        /// </summary>
        public override string ToString()
        {
            return m_positionReading.ToString();
        }
    }

    /// <summary>
    /// This business event is raised when a reason is associated with a time period. The time period could have been created by a variation action. 
    /// </summary>
    public class SICVariationReasonEvent : IBusinessEvent
    {
        #region Member variables
        private bool m_isRemoveEvent;
        private string m_reasonCode = "";

        #endregion

        #region constructors
        public SICVariationReasonEvent()
            : base(null)
        {
        }

        /// <summary>
        /// Every field is set directly, so a null reasonCode replaces the default empty string.
        /// </summary>
        public SICVariationReasonEvent(long eventHashcode, DateTime eventTime, bool isLocallyGeneratedEvent, bool isEditedEvent, string reasonCode, bool isRemoved, long editTimestamp, ClientId clientId)
            : base(clientId)
        {
            m_editTimestamp = editTimestamp;
            m_eventHashCode = eventHashcode;
            m_eventDateTime = eventTime;
            m_reasonCode = reasonCode;
            m_isRemoveEvent = isRemoved;
            m_isAnEditedEvent = isEditedEvent;
            m_isLocallyGeneratedEvent = isLocallyGeneratedEvent;
        }
        #endregion
        

        #region properties
        /// <summary>
        /// Set to true if the reason is to be removed
        /// </summary>
        public bool IsRemoveReason
        {
            get { return m_isRemoveEvent; }
            set { m_isRemoveEvent = value; }
        }

        /// <summary>
        /// Reason Code of the time period
        /// </summary>
        public string ReasonCode
        {
            get { return m_reasonCode; }
            set { m_reasonCode = value; }
        }
        #endregion
    }
}
