/*
 * Records a change to a status code within a status category as a serialisable business event with
 * XML type name "SCBE". A flag records whether the status is being set. A free-text comment is not
 * a constructor argument and must be assigned through Comment afterwards. All string fields start
 * empty rather than null.
 */
using System;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using System.Xml.Serialization;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
	/// <summary>
	/// Summary description for StatusChangeEvent.
	/// </summary>
	[Serializable]
    [XmlType(TypeName = "SCBE")]
	public class StatusChangeEvent : IBusinessEvent
	{
        public StatusChangeEvent()
            : base(null)
        {
        }

        public StatusChangeEvent(long eventHashcode, DateTime eventTime, bool isLocallyGeneratedEvent, bool isEditedEvent,
            string statusCode, string statusCategory, bool isSettingStatus, long editTimestamp, ClientId clientId)
            : base(clientId)
        {
            m_editTimestamp = editTimestamp;
            m_eventHashCode = eventHashcode;
            m_eventDateTime = eventTime;
            m_statusCode = statusCode;
            m_statusCategory = statusCategory;
            m_isSettingStatus = isSettingStatus;
            m_isAnEditedEvent = isEditedEvent;
            m_isLocallyGeneratedEvent = isLocallyGeneratedEvent;
            // Resets the comment to "" because the constructor has no comment parameter. Callers
            // set Comment after construction.
            m_comment = "";
        }

		/// <summary>
		/// Returns the isSettingStatus value passed to the constructor, or false for an instance
		/// from the parameterless constructor.
		/// </summary>
		public bool SettingStatus
		{
            get { return m_isSettingStatus; }
            set { m_isSettingStatus = value; }
		}

		public string StatusCode
		{
            get { return m_statusCode; }
            set { m_statusCode = value; }
		}

		public string StatusCategory
		{
            get { return m_statusCategory; }
            set { m_statusCategory = value; }
		}

        public string Comment
        {
            get { return m_comment; }
            set { m_comment = value; }
        }

        #region Data Members

        bool m_isSettingStatus;
        /// <summary>
        /// The string fields default to "" so that parameterless instances used by XML
        /// deserialisation hold empty strings until values are read in.
        /// </summary>
        string m_statusCode = "";
        string m_statusCategory = "";
        string m_comment = "";

        #endregion
	}
}
