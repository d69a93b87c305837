using System;
using System.Xml.Serialization;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// class defining the movement dumped event.  This event specifically
    /// relates to movements of material dumped by a haul unit at a destination
    /// </summary>
    [Serializable]
    [XmlType("MDBE")]
    public class MovementDumped : IBusinessEvent
    {
        private BusinessObjectId m_haulUnit;
        private BusinessObjectId m_destinationBusinessObject;

        private string m_measureCode;
        private double m_measureValue;

        /// <summary>
        /// Parameterless constructor with a null client id, for the XML serialiser. All fields stay
        /// at their defaults until properties are set.
        /// </summary>
        public MovementDumped()
            : base(null)
        {
        }

        /// <summary>
        /// all the internal properties of movement dumped events are private
        /// </summary>
        /// <param name="eventDateTime">The event registered date/time (used to publish ordered events).</param>
        /// <param name="haulUnitCode">The haul unit code, this defines the equipment dumping the material</param>
        /// <param name="destinationCode">The destination code, this defines the destination this material is dumped to</param>
        /// <param name="measureCode">The measure code - the individual measure that this information is related to</param>
        /// <param name="measureValue">The measure value specified against the measureCode</param>
        public MovementDumped(long eventHashCode, DateTime eventDateTime, bool isLocallyGeneratedEvent, bool eventWasEdited, String haulUnitCode, String destinationCode, String measureCode, double measureValue, long editTimestamp, ClientId clientId)
            : base(clientId)
        {
            // Codes are wrapped with a fixed business object type: the haul unit here and the
            // destination below. A swapped code would still build, but it would carry the wrong
            // type.
            m_haulUnit = new BusinessObjectId(haulUnitCode, BusinessObjectType.haulUnit);
            m_eventDateTime = eventDateTime;
            m_eventHashCode = eventHashCode;
            m_destinationBusinessObject = new BusinessObjectId(destinationCode, BusinessObjectType.destination);
            m_measureCode = measureCode;
            m_measureValue = measureValue;
            m_isAnEditedEvent = eventWasEdited;
            m_isLocallyGeneratedEvent = isLocallyGeneratedEvent;
            m_editTimestamp = editTimestamp;
        }

        /// <summary>
        /// Orders first by the base comparison. Two dumps that compare equal there are then ordered
        /// by measure code, so several measures logged at one moment get a fixed order.
        /// </summary>
        public override int CompareTo(object obj)
        {
            int timeComp = base.CompareTo(obj);

            // The measure-code tie-break applies only when both sides are MovementDumped. Any
            // other event type keeps the base result.
            if ((timeComp == 0)&&(obj is MovementDumped))
            {
                MovementDumped comp = obj as MovementDumped;
                // A null code on either event sorts before any string.
                return string.Compare(MeasureCode, comp.MeasureCode);
            }

            return timeComp;
        }
        #region Accessors for the private members

        /// <summary>
        /// property is the measure code for this specific measurement
        /// </summary>
        [XmlIgnore]
        public string MeasureCode
        {
            get { return m_measureCode; }
            set { m_measureCode = value; }
        }

        /// <summary>
        /// property is the destination business object for this movement
        /// </summary>
        [XmlIgnore]
        public BusinessObjectId DestinationObject
        {
            get { return m_destinationBusinessObject; }
            set { m_destinationBusinessObject = value; }
        }

        /// <summary>
        /// property is the haul unit business object for this movement
        /// </summary>
        [XmlIgnore]
        public BusinessObjectId HaulingUnitObject
        {
            get { return m_haulUnit; }
            set { m_haulUnit = value; }
        }

        /// <summary>
        /// property is the measure value for this specific measurement
        /// </summary>
        public double Quantity
        {
            // Quantity is the only member here without XmlIgnore. MeasureCode, DestinationObject
            // and HaulingUnitObject are ignored, and the short aliases below expose the same
            // fields instead.
            get { return m_measureValue; }
            set { m_measureValue = value; }
        }

        // aliases
        /// <summary>
        /// property is the measure code for this specific measurement
        /// </summary>
        public string Meas
        {
            // Alias over MeasureCode. Both names read and write the same field.
            set { MeasureCode = value; }
            get { return MeasureCode; }
        }

        /// <summary>
        /// property is the destination business object for this movement
        /// </summary>
        public BusinessObjectId Destn
        {
            // Alias over DestinationObject's field, so the two can never differ.
            get { return m_destinationBusinessObject; }
            set { m_destinationBusinessObject = value; }
        }

        /// <summary>
        /// property is the haul unit business object for this movement
        /// </summary>
        public BusinessObjectId HaulUnit
        {
            // Alias over HaulingUnitObject's field.
            get { return m_haulUnit; }
            set { m_haulUnit = value; }
        }
        
        
        
        #endregion
    }
}
