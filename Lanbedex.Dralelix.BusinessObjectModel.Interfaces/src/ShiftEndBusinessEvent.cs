using System;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using System.Xml.Serialization;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    #region Class Documentation
    /// <summary>
    /// This event is fired when the last shift event in a series is closed, indicating the end of a shift
    /// </summary>
    [Serializable]
    [XmlType("SEBE")]
    public class ShiftEndBusinessEvent : IBusinessEvent
    {
        #region Private members
        /// <summary>
        /// Roster code of shift
        /// </summary>
        private char m_rosterCode;
        #endregion // end Private members

        #region Constructor(s)

        /// <summary>
        /// Default constructor
        /// </summary>
        public ShiftEndBusinessEvent() : base(null)
        {
            // A space is used as the "no roster code" value on a default-built event.
            m_rosterCode = ' ';
        }

        /// <summary>
        /// Constructor to create instance with data members
        /// </summary>
        /// <param name="eventHashCode">Hash Code of this event</param>
        /// <param name="eventTime">Timestamp for this event</param>
        /// <param name="isLocallyGeneratedEvent">Is Locally Generated event?</param>
        /// <param name="isEditedEvent">Is Edited event?</param>
        /// <param name="rosterCode">Shift Roster Code</param>
        /// <param name="shiftNumber">Shift Number</param>
        /// <param name="editTimestamp">Edit Timestamp</param>
        public ShiftEndBusinessEvent(long eventHashCode, DateTime eventTime, bool isLocallyGeneratedEvent, bool isEditedEvent, char rosterCode, int shiftNumber, long editTimestamp, ClientId clientId)
            : base(clientId)
        {
            m_editTimestamp = editTimestamp;
            m_rosterCode = rosterCode;
            m_eventDateTime = eventTime;
            m_eventHashCode = eventHashCode;
            m_isAnEditedEvent = isEditedEvent;
            m_isLocallyGeneratedEvent = isLocallyGeneratedEvent;
        }
        #endregion // end Constructor(s)

        #region Public properties

        /// <summary>
        /// Get/Set property for Shift Roster Code
        /// </summary>
        public char ShiftRosterCode
        {
            get { return m_rosterCode; }
            set { m_rosterCode = value; }
        }
        #endregion // end Public properties
    }
    #endregion // end ShiftEndBusinessEvent
}
