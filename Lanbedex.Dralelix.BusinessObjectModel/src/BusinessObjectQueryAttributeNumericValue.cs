/*
 * Query for a numeric attribute value. The constructor sets the query type and a numeric result
 * type, and the defaults set the query time to DateTime.MaxValue and an empty attribute name. The
 * result is stored as given but read back as a double.
 */
using System;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    [Serializable]
    public class BusinessObjectQueryAttributeNumericValue : BusinessObjectQuery
    {
        public BusinessObjectQueryAttributeNumericValue()
            : base()
        {
            m_queryType = BusinessObjectQueryType.attributeValueNumeric;
            m_queryResultDataType = BusinessModelDataTypeEnum.numeric;
        }

        protected override void SetDefaultValues()
        {
            // Add default settings for this type of query
            SetParameter(BusinessObjectQueryParameters.queryDateTime, DateTime.MaxValue);
            SetParameter(BusinessObjectQueryParameters.attributeName, "");
        }

        public override void SetResult(Object result)
        {
            try
            {
                // The conversion is only a check, and the original object is kept. Only
                // InvalidCastException becomes InvalidQueryResultType, so a FormatException from a
                // non-numeric string propagates unchanged, and null converts to 0 and is accepted.
                double checkResult = Convert.ToDouble(result);
            }
            catch (InvalidCastException)
            {
                throw (new InvalidQueryResultType());
            }
            m_queryResult = result;
        }

        public override void GetResult(ref double result)
        {
            try
            {
                // Converts on every read, so a stored int 5 comes back as 5.0.
                result = Convert.ToDouble(m_queryResult);
            }
            catch (InvalidCastException)
            {
                throw (new InvalidQueryResultType());
            }
        }
        public string AttributeName
        {
            get
            {
                string attributeName = "";
                if (GetParameter(BusinessObjectQueryParameters.attributeName, ref attributeName))
                {
                    return attributeName;
                }
                return "";
            }
        }
    }
}
