using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    /// <summary>
    /// The EventType class representing the actual data record to be stored into and
    /// retrieved from the database retrieve values from the database to the queue and acknowledge
    /// the event.
    /// </summary>
    [Serializable()]
    public class EventType
    {
        private EventTypeCode m_eventTypeCode; // The EventTypeCode indractes this types unique code (corresponds to the DB unique ID).

        /// <summary>
        /// Default constructor need if default xml serialisation used [only used by xml serialisation]
        /// </summary>
        public EventType()
        {

        }

        /// <summary>
        /// Constructor taking in an event type ID that used to determine the internal event type code.  If the
        /// evewnt type ia unknown, the UNKNOWN code is set.
        /// </summary>
        /// <param name="eventTypeId"></param>
        public EventType(int eventTypeId)
        {
            // If the event type ID corresponds to a known code, set it.
            if (Enum.IsDefined(typeof(EventTypeCode), eventTypeId))
            {
                m_eventTypeCode = (EventTypeCode)eventTypeId;
            }
            else // Otherwise, unknown event type, so set it to UNKNOWN.
            {
                m_eventTypeCode = EventTypeCode.UNKNOWN;
            }
        }

        /// <summary>
        /// Constructor taking in the event type code.
        /// </summary>
        /// <param name="eventTypeCode"></param>
        public EventType(EventTypeCode eventTypeCode)
        {
            // This constructor does no validation; an undefined enum value is kept exactly as
            // given.
            m_eventTypeCode = eventTypeCode;
        }

        /// <summary>
        /// Return the unique event type ue to the event type code.  This corresponds to DB column 
        /// dbo.EventSeverityType.unique_id
        /// </summary>
        public int EventTypeId
        {
            get
            {
                return (int)m_eventTypeCode;
            }
        }

        /// <summary>
        /// Return the event code for this event.
        /// </summary>
        public EventTypeCode EventTypeCode
        {
            get
            {
                return m_eventTypeCode;
            }
        }

        /// <summary>
        /// Return the event category for this event.
        /// </summary>
        public EventCategory EventCategory
        {
            get
            {
                return GetEventCategory(this);
            }
        }

        /// <summary>
        /// Return the description for this event.
        /// </summary>
        public string Description
        {
            get
            {
                // GetName returns null when the value is not a named member of EventTypeCode. The
                // int constructor prevents this by falling back to UNKNOWN, but the EventTypeCode
                // constructor stores whatever value it is given.
                string name = System.Enum.GetName(typeof(EventTypeCode), m_eventTypeCode);
                string description = EventTypeResources.ResourceManager.GetString(name);
                // When the resource lookup finds no text, or only empty text, the enum member name
                // is shown instead. This means a new code still has a readable description before
                // a resource entry is added for it.
                if (string.IsNullOrEmpty(description))
                {
                    description = name;
                }
                return description;
            }
        }

        /// <summary>
        /// Override of toString to return the description of this event type object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The description comes from localised resources, so this text can differ between
            // cultures. EventTypeId is the stable value that matches the database.
            return this.Description;
        }

        /// <summary>
        /// Perform equality based only current event type only.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(Object obj)
        {
            EventType item = obj as EventType;

            // Equality depends only on the code, which matches GetHashCode returning the same code
            // as an int. Separate instances with the same code compare equal and hash the same.
            return (item != null) && (m_eventTypeCode == item.EventTypeCode);
        }

        // Perform an equality operation using the == operator.
        // Two EventType objects are equal if and only if the 
        // Event Type Codes in each object are equal.
        public static bool operator ==(EventType obj1, EventType obj2)
        {
            bool areEqual = false;
            // Check if reference to objects are null
            if ((object)obj1 == null || (object)obj2 == null)
            {
                return (object)obj1 == (object)obj2;
            }

            try
            {
                areEqual = (obj1.EventTypeCode == obj2.EventTypeCode);
            }
            catch (Exception)
            {
                areEqual = false;
            }

            return areEqual;
        }

        // Perform a not equal operation using the != operator.
        // Two EventType objects are not equal if their
        // Event Type Codes are not equal.
        public static bool operator !=(EventType obj1, EventType obj2)
        {
            return !(obj1 == obj2);
        }

        /// <summary>
        /// Get the hash code for this object.  The event type id is used as the hash
        /// code.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return this.EventTypeId;
        }

        /// <summary>
        /// Return the event category object for the given event type.  There are 256 event categories.
        /// Each event category contains 256 event types.
        /// </summary>
        /// <param name="eventType"></param>
        /// <returns></returns>
        public static EventCategory GetEventCategory(EventType eventType)
        {
            // Integer division then multiplication rounds the code down to the start of its
            // 256-wide block. For example, 517 / 256 = 2 and 2 * 256 = 512, so code 517 falls in
            // category 512. Codes 0 to 255 give category 0. C# division truncates toward zero, so
            // -1 also gives 0.
            int categoryCode = ((int)eventType.m_eventTypeCode / 256);
            categoryCode = categoryCode * 256;
            return new EventCategory(categoryCode);
        }

        /// <summary>
        /// Create and return a new event type object for the given event id.  This function acts as a 
        /// factory function to create new event type objects
        /// </summary>
        /// <param name="eventTypeId"></param>
        /// <returns></returns>
        public static EventType GetEventTypeObject(int eventTypeId)
        {
            // A new instance is created on every call; nothing is cached or shared between calls.
            EventType eventType = new EventType(eventTypeId);
            return eventType;
        }

        /// <summary>
        /// Create and return a new event type object for the given event code.  This function acts as a 
        /// factory function to create new event type objects
        /// </summary>
        /// <param name="eventTypeCode">The code for the event type to create.</param>
        /// <returns></returns>
        public static EventType GetEventTypeObject(EventTypeCode eventTypeCode)
        {
            EventType eventType = new EventType(eventTypeCode);
            return eventType;
        }

        /// <summary>
        /// Return all the event type codes in the EventTypeCode enumeration.
        /// </summary>
        /// <returns></returns>
        public static List<EventTypeCode> GetAllEventTypeCodes()
        {
            List<EventTypeCode> eventTypeCodes = new List<EventTypeCode>();
            Array v = Enum.GetValues(typeof(EventTypeCode));
            foreach (object o in v)
            {
                EventTypeCode etc = (EventTypeCode)o;
                // The ALL code is never included in this list. Values come back in the order
                // Enum.GetValues returns them, which is sorted by value.
                if (etc != EventTypeCode.ALL_EVENTS)
                    eventTypeCodes.Add(etc);
            }

            return eventTypeCodes;
        }

        /// <summary>
        /// Get all the event types and return them as a collection.
        /// </summary>
        /// <returns></returns>
        public static List<EventType> GetAllEventTypes()
        {
            List<EventType> eventTypes = new List<EventType>();
            Array v = Enum.GetValues(typeof(EventTypeCode));
            foreach (object o in v)
            {
                EventTypeCode etc = (EventTypeCode)o;
                // ALL is skipped here in the same way, so this list lines up with
                // GetAllEventTypeCodes.
                if (etc != EventTypeCode.ALL_EVENTS)
                {
                    EventType et = new EventType(etc);
                    eventTypes.Add(et);
                }
            }

            return eventTypes;
        }

        /// <summary>
        /// Given an event category, get the subset of event type codes in that category.
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public static List<EventTypeCode> GetEventTypeCodesInCategory(EventCategory category)
        {
            List<EventTypeCode> eventTypeCodes = new List<EventTypeCode>();

            // See if the category indicates the ALL categories event type.
            if (category.CategoryCode == EventCategoryCode.ALL)
            {
                // The ALL category returns every code except ALL_EVENTS itself. UNKNOWN, and any
                // category with no members, returns an empty list.
                eventTypeCodes.AddRange(GetAllEventTypeCodes());
            }
            // Otherwise, if not the non-existent code (0), we have a specified category.
            else if (category.CategoryCode != EventCategoryCode.UNKNOWN)
            {
                // Get all the event type codes and their info.
                List<EventType> eventTypes = GetAllEventTypes();
                // Iterate over all the event types and add those in the same category to the list.
                foreach (EventType et in eventTypes)
                {
                    // Each member's category is recomputed from its code, so membership always
                    // follows the division by 256.
                    if (et.EventCategory.CategoryCode == category.CategoryCode)
                    {
                        eventTypeCodes.Add(et.EventTypeCode);
                    }
                }
            }

            // Return the required event type codes.
            return eventTypeCodes;
        }

        /// <summary>
        /// Given an event category, get the subset of event type codes in that category.
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public static List<EventType> GetEventTypesInCategory(EventCategory category)
        {
            List<EventType> eventTypes = new List<EventType>();

            // See if the category indicates the ALL categories event type.
            if (category.CategoryCode == EventCategoryCode.ALL)
            {
                eventTypes.AddRange(GetAllEventTypes());
            }
                // Otherwise, if not the non-existent code (0), we have a specified category.
            else if (category.CategoryCode != EventCategoryCode.UNKNOWN)
            {
                // Get all the event type codes and their info.
                List<EventType> allEventTypes = GetAllEventTypes();
                // Iterate over all the event types and add those in the same category to the list.
                foreach (EventType et in allEventTypes)
                {
                    if (et.EventCategory.CategoryCode == category.CategoryCode)
                    {
                        eventTypes.Add(et);
                    }
                }
            }

            // Return the required event type codes.
            return eventTypes;
        }
    }
}
