using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Create a comparer to use to sort lists of IBusinessObjectPerson objects.
    /// </summary>
    public class BusinessObjectPersonComparer : IComparer<IBusinessObjectPerson>
    {
        /// <summary>
        /// Set the method that we should sort the list by.
        /// </summary>
        public enum SortByMethod : int
        {
            /// <summary>
            /// Sort by the business objects code.
            /// </summary>
            Code = 0,

            /// <summary>
            /// Sort by the business object description.
            /// </summary>
            Description = 1,

            /// <summary>
            /// Sort by the business objects abbreviation.
            /// </summary>
            Abbreviation = 2
        }

        /// <summary>
        /// Store the sorting method.
        /// </summary>
        private SortByMethod m_sortByMethod = SortByMethod.Code;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sortByMethod">How should we sort the objects.</param>
        public BusinessObjectPersonComparer(SortByMethod sortByMethod)
        {
            // The sort method is fixed for the comparer's lifetime.
            m_sortByMethod = sortByMethod;
        }

        # region IComparer<IBusinessObjectPerson> Members

        /// <summary>
        /// Compare two objects sorting them by their IBusinessObjectPerson properties.
        /// </summary>
        /// <param name="x">First object being compared.</param>
        /// <param name="y">Second object being compared.</param>
        /// <returns>
        /// Standard return values.  I.e. 0  = equal
        /// -ve = the first object should be closer to the start of the list.
        /// +ve = the second object should be first.
        /// </returns>
        public int Compare(IBusinessObjectPerson x, IBusinessObjectPerson y)
        {
            // Throws NullReferenceException if x, y or the chosen property on x is null. String
            // comparison here is culture-sensitive.
            switch (m_sortByMethod)
            {
                case SortByMethod.Code:
                    return x.Code.CompareTo(y.Code);

                case SortByMethod.Description:
                    return x.Description.CompareTo(y.Description);

                case SortByMethod.Abbreviation:
                    return x.Abbreviation.CompareTo(y.Abbreviation);

                // An enum value outside the three defined ones falls back to sorting by code.
                default:
                    return x.Code.CompareTo(y.Code);
            }
        }

        #endregion
    }
}
