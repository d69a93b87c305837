/*
 * Represents a change to one named attribute of a business object as a business event, carrying
 * the attribute's name and its value at the time of the event. The timing, hash code, edit and
 * origin fields that the constructor fills are inherited from IBusinessEvent, whose constructor
 * receives the client id. For XML serialization the long-named properties are excluded and the
 * two-letter properties AN and AV are written instead. Those two read and write through
 * AttributeName and AttributeValue, so both pairs share the same backing fields.
 */
using System;
using System.Xml.Serialization;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    [XmlType( TypeName = "AVBE" )]
    [Serializable]
    public class AttributeValueEvent : IBusinessEvent
    {
        private string m_attributeName = "";

        private object m_attributeValue = "";
        /// <summary>
        /// Passes a null client id to the base; XmlSerializer uses this public parameterless
        /// constructor to create an instance before filling AN and AV.
        /// </summary>
        public AttributeValueEvent() : base ( null )
        {
        }

        /// <summary>
        /// The parameter order differs from the field order: isEditedEvent comes before
        /// attributeName, so positional callers must match this signature exactly.
        /// </summary>
        public AttributeValueEvent( long eventHashcode, DateTime eventTime, bool isLocallyGeneratedEvent, bool isEditedEvent,
            string attributeName, object attributeValue, long editTimestamp, ClientId clientId ) : base ( clientId )
        {
            m_editTimestamp					= editTimestamp;
            m_eventHashCode					= eventHashcode;
            m_eventDateTime					= eventTime;
            m_attributeName					= attributeName;
            m_attributeValue				= attributeValue;
            m_isAnEditedEvent			    = isEditedEvent;
            m_isLocallyGeneratedEvent		= isLocallyGeneratedEvent;
        }

        /// <summary>
        /// The BO attribute whose value has changed.
        /// </summary>
        [XmlIgnore()]
        public string AttributeName
        {
            get
            {
                return m_attributeName;
            }
            set
            {
                m_attributeName = value;
            }
        }

        /// <summary>
        /// The BO attribute whose value has changed.
        /// </summary>
        public string AN
        {
            get
            {
                return AttributeName;
            }
            set
            {
                AttributeName = value;
            }
        }
        /// <summary>
        /// The value of the attribtue at the time the event occurred.
        /// </summary>
        /// 
        [XmlIgnore()]
        public object AttributeValue
        {
            get
            {
                return m_attributeValue;
            }
            set
            {
                m_attributeValue = value;
            }
        }

        /// <summary>
        /// The value of the attribtue at the time the event occurred.
        /// </summary>
        /// 
        public object AV
        {
            get
            {
                return AttributeValue;
            }
            set
            {
                AttributeValue = value;
            }
        }
    }
	

}
