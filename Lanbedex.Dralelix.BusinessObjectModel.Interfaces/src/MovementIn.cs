/*
 * A serialisable business event carrying a haul unit id and a measure code. Its time, hash code,
 * edit flags and edit timestamp are held in fields it inherits, and the XmlType attribute gives it
 * the short XML name "MIBE".
 */
using System;
using System.Xml.Serialization;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    [Serializable]
    [XmlType(TypeName = "MIBE")]
    public class MovementIn : IBusinessEvent
    {
        private BusinessObjectId m_haulUnit;
        private string m_measureCode;

        /// <summary>
        /// XML serialisation needs this parameterless constructor; it passes a null client id to
        /// the base.
        /// </summary>
        public MovementIn()
            : base(null)
        { }

        public MovementIn(long eventHashCode, DateTime eventDateTime, bool isLocallyGeneratedEvent, bool eventWasEdited, string haulUnitCode,
            string measureCode, long editTimestamp, ClientId clientId)
            : base(clientId)
        {
            // The constructor tags the given code as a haul unit. The HaulingUnitObject setter can
            // later replace the id with any BusinessObjectId.
            m_haulUnit = new BusinessObjectId(haulUnitCode, BusinessObjectType.haulUnit);

            m_eventDateTime = eventDateTime;
            m_eventHashCode = eventHashCode;
            m_measureCode = measureCode;
            m_isAnEditedEvent = eventWasEdited;
            m_isLocallyGeneratedEvent=isLocallyGeneratedEvent;
            m_editTimestamp = editTimestamp;
        }

        public BusinessObjectId HaulingUnitObject
        {
            get { return m_haulUnit; }
            set { m_haulUnit = value; }
        }

        public string MeasureCode
        {
            get { return m_measureCode; }
            set { m_measureCode = value; }
        }
    }
}
