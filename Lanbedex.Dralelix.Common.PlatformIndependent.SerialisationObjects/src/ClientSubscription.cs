/*
 * Describes one client's subscription to an event category and type, narrowed by a primary token
 * and its reference group, and stamps when it was made. CreateKey builds a text key from those
 * four values, and the Key property rebuilds it from the current property values on each read. As
 * a result, changing PrimaryToken or PrimaryTokenReferenceGroup changes the key.
 */
using System;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    /// <summary>
    /// Client subscription object
    /// </summary>
    [Serializable]
    public class ClientSubscription
    {
        private ClientId m_clientId;

        /// <summary>
        /// Joins the category code, event type code, token and reference group, with "---" after
        /// the first two only. For example, codes "C" and "T" with token "ab" and group "c" give
        /// "C---T---abc". A null eventCategory or eventType throws, while null strings join as
        /// empty.
        /// </summary>
        public static string CreateKey(EventCategory eventCategory, EventType eventType, string primaryToken, string primaryTokenReferenceGroup)
        {
            return eventCategory.CategoryCode + "---" +
                        eventType.EventTypeCode + "---" + 
                        primaryToken +
                        primaryTokenReferenceGroup;
        }

        public string Key
        {
            get
            {
                // Computed on every read rather than stored, so it always reflects the current
                // token and group.
                return CreateKey(this.EventCategory, this.EventType, this.PrimaryToken, this.PrimaryTokenReferenceGroup);
            }
        }

        private EventCategory m_eventCategory;
        private EventType m_eventType;

        private System.DateTime m_timeOfSubscription;
        
        private string m_primaryToken;
        private string m_primaryTokenReferenceGroup;

        public string PrimaryToken
        {
            get
            { return m_primaryToken; }
            set
            { m_primaryToken = value; }
        }

        public string PrimaryTokenReferenceGroup
        {
            get { return m_primaryTokenReferenceGroup; }
            set { m_primaryTokenReferenceGroup = value; }
        }

        /// <summary>
        /// The client subscribing.
        /// </summary>
        public ClientId ClientId
        {
            // Read-only; only the five-argument constructor gives it a value.
            get { return m_clientId; }
        }

        public EventCategory EventCategory
        {
            get { return m_eventCategory; }
        }

        public EventType EventType
        {
            get { return m_eventType; }
        }

        public System.DateTime TimeOfSubscription
        {
            get { return m_timeOfSubscription; }
            // The constructors set this from the local clock; the setter lets a caller replace it.
            set { m_timeOfSubscription = value; }
        }

        /// <summary>
        /// Leaves every field null, and TimeOfSubscription as DateTime.MinValue.
        /// </summary>
        public ClientSubscription()
        {

        }

        /// <summary>
        /// Client subscription structure construtor
        /// </summary>
        /// <param name="Client_Id"></param>
        /// <param name="Event_Category"></param>
        /// <param name="Event_Type"></param>
        /// <param name="PrimaryToken_Id"></param>
        public ClientSubscription(ClientId Client_Id,  EventCategory Event_Category, EventType eventType, String PrimaryToken_Id, string PrimaryTokenReferenceGroup)
        {
            this.m_clientId = Client_Id;
            this.m_eventType = eventType;
            this.m_eventCategory = Event_Category;
            this.m_primaryToken = PrimaryToken_Id;
            this.m_primaryTokenReferenceGroup = PrimaryTokenReferenceGroup;

            m_timeOfSubscription = DateTime.Now;
        }

        /// <summary>
        /// Makes a subscription with no client, so ClientId stays null for its whole life.
        /// </summary>
        public ClientSubscription(EventCategory Event_Category, EventType eventType, String PrimaryToken_Id, string PrimaryTokenReferenceGroup)
        {
            this.m_clientId = null;
            this.m_eventCategory = Event_Category;
            this.m_eventType = eventType;
            this.m_primaryToken = PrimaryToken_Id;
            this.m_primaryTokenReferenceGroup = PrimaryTokenReferenceGroup;

            m_timeOfSubscription = DateTime.Now;
        }

    }
}
