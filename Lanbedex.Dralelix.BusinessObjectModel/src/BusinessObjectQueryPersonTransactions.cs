/*
 * Query for a person's measure transactions, whose result must be an ArrayList; it sets no default
 * parameters and assigns no result data type.
 */
using System;
using System.Collections;

using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    [Serializable]
    public class BusinessObjectQueryPersonTransactions : BusinessObjectQuery
    {
        public BusinessObjectQueryPersonTransactions()
            : base()
        {
            m_queryType = Interfaces.BusinessObjectQueryType.personMeasureTransactions;
        }

        protected override void SetDefaultValues()
        {
        }

        public override void SetResult(Object result)
        {
            try
            {
                // The cast only validates the type, so a null result passes the check and is
                // stored.
                ArrayList temp = (ArrayList)result;
            }
            catch (InvalidCastException)
            {
                throw (new Interfaces.InvalidQueryResultType());
            }
            m_queryResult = result;
        }

        public override void GetResult(ref ArrayList result)
        {
            try
            {
                // A stored null result is returned as null rather than rejected.
                result = (ArrayList)m_queryResult;
            }
            catch (InvalidCastException)
            {
                throw (new Interfaces.InvalidQueryResultType());
            }
        }

    }
}
