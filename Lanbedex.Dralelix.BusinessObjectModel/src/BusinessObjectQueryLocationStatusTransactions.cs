using System;
using System.Collections;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// The BusinessObjectQueryLocationStatusTransactions extends the
    /// BusinessObjectQuery class.
    /// It is dedicated to retrieve Location Status Transaction
    /// objects (LocationStatusTransaction) from the Business Model.
    /// </summary>
    /// <remarks>
    /// The returned result is an ArrayList and respects the data dictionary.
    /// </remarks>
    [Serializable]
    public class BusinessObjectQueryLocationStatusTransactions
                    : BusinessObjectQuery
    {
        public BusinessObjectQueryLocationStatusTransactions()
        {
            m_queryType = BusinessObjectQueryType.locationStatusTransactions;
        }

        protected override void SetDefaultValues()
        {
        }

        /// <summary>
        /// Rejects anything but an ArrayList up front, so GetResult can cast without surprise; a
        /// null result passes the cast and is stored.
        /// </summary>
        public override void SetResult(object result)
        {
            try
            {
                // The cast only checks the type; the variable is not used afterward.
                ArrayList temp = (ArrayList)result;
            }
            catch (InvalidCastException)
            {
                throw new InvalidQueryResultType();
            }
            
            m_queryResult = result;
        }

        /// <summary>
        /// Returns whatever SetResult stored, which may be null.
        /// </summary>
        public override void GetResult(ref ArrayList result)
        {
            try
            {
                result = (ArrayList)m_queryResult;
            }
            catch (InvalidCastException)
            {
                throw new InvalidQueryResultType();
            }
        }
    }
}
