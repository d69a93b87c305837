/*
 * Holds the outcome of one validation: a result code, starting as Valid, and a list of detail
 * messages.
 */
using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    /// <summary>
    /// The outcome of IReferenceGroup.IsValid: a result code and the details found.
    /// </summary>
    public class ReferenceGroupValidationResult
    {
        private ReferenceGroupValidationResultType m_resultType = ReferenceGroupValidationResultType.Valid;
        private List<string> m_resultDetailsList = new List<string>();

        public ReferenceGroupValidationResultType ResultType
        {
            get { return m_resultType; }
            set { m_resultType = value; }
        }

        /// <summary>
        /// Has no setter, so callers add details to this same list; it starts empty rather than
        /// null.
        /// </summary>
        public List<string> ResultDetailsList
        {
            get { return m_resultDetailsList; }
        }
    }
}
