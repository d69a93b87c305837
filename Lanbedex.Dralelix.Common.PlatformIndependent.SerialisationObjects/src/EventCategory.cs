using System;
using System.Collections.Generic;
using System.Text;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    /// <summary>
    /// A quick method to translate from Integers to DbGpsDataDictionary EventCategoryCode.
    /// </summary>
    [Serializable()]
    public class EventCategory
    {

        #region Private Variables
        /// <summary>
        /// Defaults to the enum member with value zero when the parameterless constructor is used;
        /// whether that member is defined is not checked here.
        /// </summary>
        private EventCategoryCode m_category;
        #endregion

        #region Public Constructors

        /// <summary>
        /// Creates a new EventCategory initialised to zero.
        /// </summary>
        public EventCategory() { }

        /// <summary>
        /// An int-based constructor - also supports UNKNOWN.
        /// </summary>
        /// <param name="category">A DbGpsDataDictionary category as an int.</param>
        public EventCategory(int category)
        {
            // Is this a value defined in the enum?
            if (Enum.IsDefined(typeof(EventCategoryCode), category))
            {
                m_category = (EventCategoryCode)category;
            }
            // nope, so set it as "UNKNOWN"
            else
            {
                // Any int outside the defined enum values collapses to UNKNOWN, so two different
                // undefined ints compare equal after construction.
                m_category = EventCategoryCode.UNKNOWN;
            }
        }

        /// <summary>
        /// Constructor using a enum code.
        /// </summary>
        /// <param name="categoryCode">Category code.</param>
        public EventCategory(EventCategoryCode categoryCode)
        {
            m_category = categoryCode;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the category as an int.
        /// </summary>
        public int Category
        {
            get
            {
                return (int)m_category;
            }
        }

        /// <summary>
        /// Gets the category code as enumeration.
        /// </summary>
        public EventCategoryCode CategoryCode
        {
            get
            {
                return m_category;
            }
        }

        #endregion

        #region Public Operators

        /// <summary>
        /// = operator overload.
        /// </summary>
        /// <param name="ec1">EventCategory one.</param>
        /// <param name="ec2">EventCategory two.</param>
        /// <returns>true if matching.</returns>
        public static bool operator ==(EventCategory ec1, EventCategory ec2)
        {
            // Casting to object forces reference comparison; using == on the operands here would
            // recurse into this operator.
            if ((object)ec1 == null || (object)ec2 == null)
            {
                // Both null gives true, exactly one null gives false.
                return ((object)ec1 == (object)ec2);
            }

            return (ec1.Category == ec2.Category);
        }

        /// <summary>
        /// != operator overload.
        /// </summary>
        /// <param name="ec1">EventCategory one.</param>
        /// <param name="ec2">EventCategory two.</param>
        /// <returns>true if not matching.</returns>
        public static bool operator !=(EventCategory ec1, EventCategory ec2)
        {
            // Mirrors the == operator so that != is always its exact negation, including the null
            // cases.
            if ((object)ec1 == null || (object)ec2 == null)
            {
                return !((object)ec1 == (object)ec2);
            }

            return (ec1.Category != ec2.Category);
        }

        /// <summary>
        /// = operator overload for comparing integers.
        /// </summary>
        /// <param name="ec">Event category.</param>
        /// <param name="category">Category code.</param>
        /// <returns>Matching based on the EventCategory enum.</returns>
        public static bool operator ==(EventCategory ec, int category)
        {
            // No null check: a null EventCategory on the left throws NullReferenceException
            // instead of returning false.
            return (ec.Category == category);
        }

        /// <summary>
        /// != operator overload comparing integers.
        /// </summary>
        /// <param name="ec">Event category.</param>
        /// <param name="category">Category code.</param>
        /// <returns>Not matching based on the EventCategory enum.</returns>
        public static bool operator !=(EventCategory ec, int category)
        {
            return !(ec.Category == category);
        }

        /// <summary>
        /// The comparison operator firstly checks to see if the types are the same. If not, the comparison reverts
        /// to back base reference comparison. If both objects are of that type, then equality or inequality is based
        /// on the comparison between the two types.
        /// </summary>
        /// <param name="ec1">The operand for the right hand side of the equality or inequality operator.</param>
        /// <returns>True if ec1 is of type EventCategory and meets the equality constraints of the operator.</returns>
        public override bool Equals(object ec1)
        {
            if (!(ec1 is EventCategory))
            {
                return false;
            }

            // A null argument fails the "is" test above, so Equals(null) returns false rather than
            // throwing.
            return (m_category == (ec1 as EventCategory).m_category) ? true : false;
        }

        /// <summary>
        /// Compile the hashcode from the event category code.
        /// </summary>
        /// <returns>The hashcode of the public readonly category code property.</returns>
        public override int GetHashCode()
        {
            // Hashes the underlying int, so instances that are equal under Equals and == share a
            // hash code.
            return ((int)m_category).GetHashCode();
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Returns the description (potentially localised) of the event category.
        /// </summary>
        public string Description
        {
			get
			{
				var name = Enum.GetName(typeof(EventCategoryCode), m_category);
				// The enum member name is the resource key; renaming an enum member breaks its
				// localised lookup silently.
				var localised = EventCategoryResources.ResourceManager.GetString(name);

				// Falls back to the raw enum name when no resource exists or the resource is
				// empty.
				if (string.IsNullOrEmpty(localised))
				{
					localised = name;
				}

				return localised;
			}
        }

        /// <summary>
        /// Override of the ToString() method to return the human readable and localised description, 
        /// instead of the default object representation.
        /// </summary>
        /// <returns>The human readable and localised string of the various categories.</returns>
        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Get a list of all the possible event categories
        /// </summary>
        /// <returns>A list of all possible (even unknown) event categories</returns>
        public static List<EventCategoryCode> GetAllEventCategories()
        {
            var retVal = new List<EventCategoryCode>();
            // Includes UNKNOWN and every other defined member, in the order Enum.GetValues returns
            // them.
            Array categoryCodes = Enum.GetValues(typeof(EventCategoryCode));

            foreach (object categoryCode in categoryCodes)
            {
                retVal.Add((EventCategoryCode)categoryCode);
            }

            return retVal;
        }

        #endregion
    }
}
