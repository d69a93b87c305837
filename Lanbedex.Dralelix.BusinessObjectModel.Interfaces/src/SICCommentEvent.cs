/*
 * Carries a comment text and a flag marking the event as a removal, built on the shared
 * IBusinessEvent fields. The constructor copies the base event fields and both values. Unlike the
 * XML-typed events in this namespace, it carries no serialisation attributes.
 */
using System;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ErrorCodes;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
	/// <summary>
	/// Summary description for SICCommentEvent.
	/// </summary>
    public class SICCommentEvent : IBusinessEvent
	{
        public SICCommentEvent()
            : base(null)
		{
		}

        /// <summary>
        /// Copies the base event fields, then the comment and the removal flag. isRemoved is
        /// exposed afterwards as IsRemoveAction.
        /// </summary>
        public SICCommentEvent(long eventHashcode, DateTime eventTime, bool isLocallyGeneratedEvent, bool isEditedEvent,
            string comment, bool isRemoved, long editTimestamp, ClientId clientId): base(clientId)
        {
            m_editTimestamp = editTimestamp;
            m_eventHashCode = eventHashcode;
            m_eventDateTime = eventTime;
            m_comment = comment;
            m_isRemoveEvent = isRemoved;
            m_isAnEditedEvent = isEditedEvent;
            m_isLocallyGeneratedEvent = isLocallyGeneratedEvent;
        }

        public bool IsRemoveAction
        {
            get { return m_isRemoveEvent; }
            set { m_isRemoveEvent = value; }
        }

        public string Comment
        {
            get { return m_comment; }
            set { m_comment = value; }
        }

        bool m_isRemoveEvent;
        /// <summary>
        /// Starts as "" so that an instance from the parameterless constructor never reports a null
        /// comment unless one is assigned.
        /// </summary>
        string m_comment = "";
	}
}
