using System;
using System.Collections;


using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    ///  Overrides to the BusinessObjectQuery for querying LocationMeasureTransactions
    /// </summary>
    [Serializable]
    public class BusinessObjectQueryLocationMeasureTransactions : BusinessObjectQuery
    {
        #region Constructors

        /// <summary>
        /// Default Constructor.  Sets the query type for the object.
        /// </summary>
        public BusinessObjectQueryLocationMeasureTransactions()
        {
            // The query type is fixed here so every instance is routed as a location measure
            // transaction query.
            m_queryType = BusinessObjectQueryType.locationMeasureTransactions;
        }

        /// <summary>
        /// Sets member variables to their default values.
        /// </summary>
        protected override void SetDefaultValues()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Sets the result of the query
        /// </summary>
        public override void SetResult(object result)
        {
            try
            {
                // The cast only checks that the result is an ArrayList; a null result passes the
                // cast and is stored as null.
                ArrayList queryResult = (ArrayList)result;
            }
            catch (InvalidCastException)
            {
                // Any other result type is rejected before it is stored, so the stored result is
                // always an ArrayList or null.
                throw new InvalidQueryResultType();
            }

            m_queryResult = result;
        }

        /// <summary>
        /// Gets the result out of the query.  
        /// </summary>
        public override void GetResult(ref ArrayList result)
        {
            try
            {
                // Replaces the caller's list reference rather than filling it, so the caller sees
                // the stored list itself.
                result = (ArrayList)m_queryResult;
            }
            catch (InvalidCastException)
            {
                throw new InvalidQueryResultType();
            }
        }
        #endregion Methods

    }
}
