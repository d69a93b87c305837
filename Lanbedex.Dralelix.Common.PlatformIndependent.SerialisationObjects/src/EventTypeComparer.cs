/*
 * Orders EventType objects for sorting, by description and then by id. The mode chosen at
 * construction picks the rule, and Description is the only mode.
 */
using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects
{
    public class EventTypeComparer : IComparer<EventType>
    {
        public enum SortByMethod
        {
            Description
        }

        private SortByMethod m_sortByMethod;

        public EventTypeComparer(SortByMethod sortByMethod)
        {
            m_sortByMethod = sortByMethod;
        }

        #region IComparer<EventType> Members

        public int Compare(EventType x, EventType y)
        {
            int retVal;

            switch (m_sortByMethod)
            {
                case SortByMethod.Description:
                    // String.CompareTo compares by the current culture. Equal descriptions fall
                    // through to the id, so two distinct types with the same text still get a
                    // fixed order.
                    retVal = x.Description.CompareTo(y.Description);
                    if (retVal == 0)
                        return x.EventTypeId.CompareTo(y.EventTypeId);
                    return retVal;

                // Reached only with an enum value outside the declared members. It reports every
                // pair as equal.
                default:
                    return 0;
            }
        }

        #endregion
    }
}
