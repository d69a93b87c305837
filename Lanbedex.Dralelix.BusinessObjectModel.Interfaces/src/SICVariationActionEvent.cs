using System;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Description of the SICVariationActionEvent
    /// </summary>
    public class SICVariationActionEvent : IBusinessEvent
    {
        private bool m_isRemoveEvent;
        /// <summary>
        /// Starts as an empty string, so an event built with the parameterless constructor never
        /// has a null action code.
        /// </summary>
        private string m_actionCode = "";

        public SICVariationActionEvent() : base(null)
        { }

        /// <summary>
        /// The action code is stored as given, so passing null here overrides the empty default.
        /// </summary>
        public SICVariationActionEvent(long eventHashcode, DateTime eventTime, bool isLocallyGeneratedEvent, bool isEditedEvent,
            string actionCode,
            bool isRemoved, long editTimestamp, ClientId clientId)
            : base(clientId)
        {
            m_editTimestamp = editTimestamp;
            m_eventHashCode = eventHashcode;
            m_eventDateTime = eventTime;
            m_isAnEditedEvent = isEditedEvent;
            m_isLocallyGeneratedEvent = isLocallyGeneratedEvent;
            m_isRemoveEvent = isRemoved;
            m_actionCode = actionCode;
        }

        /// <summary>
        /// Determines if the event if for an add or remove business object operation
        /// </summary>
        public bool IsRemoveAction
        {
            // False means the event is an add. True means it is a remove.
            get { return m_isRemoveEvent; }
            set { m_isRemoveEvent = value; }
        }

        /// <summary>
        /// Gets and sets the action code
        /// </summary>
        public string ActionCode
        {
            get { return m_actionCode; }
            set { m_actionCode = value; }
        }
    }
}
