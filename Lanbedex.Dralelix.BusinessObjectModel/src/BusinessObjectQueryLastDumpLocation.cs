//	BusinessObjectQueryLastDumpLocation.cs
//	Business Object Model Query object for getting a Truck's last dump location

using System;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    [Serializable]
    public class BusinessObjectQueryLastDumpLocation : Interfaces.BusinessObjectQuery
    {
        public BusinessObjectQueryLastDumpLocation()
        {
            // The result type is a business object by default, and the return format parameter
            // lets a caller ask for a CodeDescriptionPair instead.
            m_queryType = BusinessObjectQueryType.lastDumpLocation;
            m_queryResultDataType = BusinessModelDataTypeEnum.businessObject;
        }

        protected override void SetDefaultValues()
        {
            // Defaults are DateTime.MaxValue as the query time and the full business object as the
            // return format.
            base.SetParameter(BusinessObjectQueryParameters.queryDateTime, DateTime.MaxValue);
            base.SetParameter(BusinessObjectQueryParameters.queryReturnFormat, BusinessObjectQueryReturnFormat.businessObject);
        }

        public override void SetResult(Object result)
        {
            // Both formats leave the result data type as businessObject.
            if (QueryResultFormat == BusinessObjectQueryReturnFormat.businessObject)       
            {
                m_queryResultDataType = (BusinessModelDataTypeEnum.businessObject);
            }
            else
            {
                m_queryResultDataType = (BusinessModelDataTypeEnum.businessObject);
            }

            // A null result is accepted in either format and stored as null.
            if (result == null)
            {
                m_queryResult = null;
                return;
            }

            // Under the businessObject format a reader is stored as it is. Under codeDescription
            // it is copied into a new CodeDescriptionPair of its code, description and
            // abbreviation. Any other format leaves the previous result in place, and any result
            // that is not a reader throws.
            if (result is IBusinessObjectReader)
            {
                if (QueryResultFormat == BusinessObjectQueryReturnFormat.businessObject)
                {
                    m_queryResult = result;
                    return;
                }
                else if (QueryResultFormat == BusinessObjectQueryReturnFormat.codeDescription)
                {
                    m_queryResult =
                        new CodeDescriptionPair(((IBusinessObjectReader)result).Code, ((IBusinessObjectReader)result).Description,
                        ((IBusinessObjectReader)result).Abbreviation);
                    return;
                }
            }
            else
            {
                throw new InvalidQueryResultType();
            }
        }

        public override void GetResult(ref IBusinessObjectReader result)
        {
            // The incoming result is always a reader or null, so only the return format decides.
            // Under codeDescription this overload throws InvalidQueryResultType.
            if (QueryResultFormat == BusinessObjectQueryReturnFormat.businessObject)
            {
                if ((result is IBusinessObjectReader) || (result == null))
                {
                    result = (IBusinessObjectReader)m_queryResult;
                    return;
                }
            }

            throw new InvalidQueryResultType();
        }

        public override void GetResult(ref CodeDescriptionPair result)
        {
            // Null passes through. A stored business object, as kept under the businessObject
            // format, throws rather than being converted.
            if (m_queryResult == null)
            {
                result = null;
            }
            else if (m_queryResult is CodeDescriptionPair)
            {
                result = m_queryResult as CodeDescriptionPair;
            }
            else
            { 
                throw new InvalidQueryResultType();
            }
           
        }
    }
}
