/*
 * A query that carries an attribute name and a query time and holds a date-valued result.
 * SetDefaultValues supplies DateTime.MaxValue and an empty name, SetResult checks that a result
 * converts to DateTime before storing it, and GetResult converts the stored value back.
 */
using System;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    [Serializable]
    public class BusinessObjectQueryAttributeDateTimeValue : Interfaces.BusinessObjectQuery
    {
        public BusinessObjectQueryAttributeDateTimeValue()
        {
            m_queryType = BusinessObjectQueryType.attributeValueDateTime;
            m_queryResultDataType = BusinessModelDataTypeEnum.date;

        }

        protected override void SetDefaultValues()
        {
            base.SetParameter(BusinessObjectQueryParameters.queryDateTime, DateTime.MaxValue);
            base.SetParameter(BusinessObjectQueryParameters.attributeName, "");
        }

        public override void SetResult(Object result)
        {
            try
            {
                // Only InvalidCastException becomes InvalidQueryResultType, and other conversion
                // exceptions pass through unchanged. A null result is accepted, since
                // Convert.ToDateTime(null) gives DateTime.MinValue. The original object is stored
                // rather than the converted date.
                Convert.ToDateTime(result);
            }
            catch (InvalidCastException)
            {
                throw new InvalidQueryResultType();
            }

            m_queryResult = result;
        }

        public override void GetResult(ref DateTime result)
        {
            try
            {
                result = Convert.ToDateTime(m_queryResult);
            }
            catch (InvalidCastException)
            {
                throw new InvalidQueryResultType();
            }
        }

        public String AttributeName
        {
            get
            {
                String name = "";

                // An attribute name that was never set reads as an empty string.
                if (GetParameter(BusinessObjectQueryParameters.attributeName, ref name))
                {
                    return name;
                }

                return "";
            }
        }
    }

}
