/*
 * A query whose type is fixed to operator-qualification violations and whose result must be an
 * ArrayList. Both storing and reading the result turn a wrong runtime type into
 * InvalidQueryResultType.
 */
using System;
using System.Collections;

using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    [Serializable]
    public class BusinessObjectQueryOpQualViolation : BusinessObjectQuery
    {
        public BusinessObjectQueryOpQualViolation() : base()        
        {
            m_queryType = Interfaces.BusinessObjectQueryType.operatorQualificationViolations;
        }

        protected override void SetDefaultValues()
        {            
        }

        public override void SetResult(Object result)
        {
            try
            {
                // The cast only checks the type and the local is discarded; a null result passes
                // the cast and is stored as null.
                ArrayList resultCollection = (ArrayList)result;
            }
            catch (InvalidCastException)
            {
                throw new InvalidQueryResultType();
            }

            m_queryResult = result;        
        }

        public override void GetResult(ref System.Collections.ArrayList result)
        {
            try
            {
                // The same check on the way out, so a stored value of another type surfaces as
                // InvalidQueryResultType, not InvalidCastException.
                result = (ArrayList)m_queryResult;
            }
            catch (InvalidCastException)
            {
                throw new InvalidQueryResultType();
            }
        }       
    }
}
