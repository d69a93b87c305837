/*
 * A primary operator query that returns either the business object itself or a CodeDescriptionPair
 * built from it, as chosen by the query's return format parameter. By default that parameter asks
 * for the business object, and the query time is DateTime.MaxValue. SetResult converts the reader
 * into the requested shape, and the caller must use the matching GetResult overload: the reader
 * overload throws InvalidQueryResultType when a pair is stored, and the pair overload throws when
 * a reader is stored.
 */
using System;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    [Serializable()]
	public class BusinessObjectQueryPrimaryOperator : BusinessObjectQuery
    {

		public BusinessObjectQueryPrimaryOperator() : base()
        {
			m_queryType = BusinessObjectQueryType.primaryOperator;

            // default return type is the full business object.  can be overridden with the QueryResultFormat query parameter
            m_queryResultDataType = BusinessModelDataTypeEnum.businessObject;
        }

        protected override void SetDefaultValues()
		{
            SetParameter(BusinessObjectQueryParameters.queryDateTime, DateTime.MaxValue);
            SetParameter(BusinessObjectQueryParameters.queryReturnFormat, BusinessObjectQueryReturnFormat.businessObject);
		}

        public override void SetResult(object result)
        {
            if (QueryResultFormat == BusinessObjectQueryReturnFormat.businessObject)
                m_queryResultDataType = BusinessModelDataTypeEnum.businessObject;
            else
                m_queryResultDataType = BusinessModelDataTypeEnum.businessObject;

            // A null result is stored as null, and both GetResult overloads then return null.
            if (result == null)
            {
                m_queryResult = null;
                return;
            }

            // a CDP or a IBusinessObject can be returned (the package user can specify what is required by setting the Return format parameter).
            if (result is IBusinessObjectReader)
            {
                // The conversion happens here, when the result is stored. Any format other than
                // these two leaves m_queryResult as it was.
                if (QueryResultFormat == BusinessObjectQueryReturnFormat.businessObject)
                {
                    m_queryResult = result;
                    return;
                }
                else if (QueryResultFormat == BusinessObjectQueryReturnFormat.codeDescription)
                {
                    // Only the code, description and abbreviation are copied; the reader itself is
                    // not kept.
                    m_queryResult = new CodeDescriptionPair(((IBusinessObjectReader)result).Code, ((IBusinessObjectReader)result).Description, ((IBusinessObjectReader)result).Abbreviation);
                    return;
                }
            }
            else
            {
                // Anything that is not an IBusinessObjectReader is rejected, whatever the format.
                throw new InvalidQueryResultType();
            }
        }

        /// <summary>
        /// A stored CodeDescriptionPair fails the cast and comes out as InvalidQueryResultType.
        /// </summary>
        public override void GetResult(ref IBusinessObjectReader result)
        {
            try
            {
                if (m_queryResult == null)
                    result = null;
                else
                    result = (IBusinessObjectReader)m_queryResult;
            }
            catch (InvalidCastException)
            {
                throw new InvalidQueryResultType();
            }
        }

        public override void GetResult(ref CodeDescriptionPair result)
        {
            if (m_queryResult == null)
            {
                result = null;
                return;
            }

            if (m_queryResult is CodeDescriptionPair)
            {
                result = m_queryResult as CodeDescriptionPair;
                return;
            }
            else
            {
                throw new InvalidQueryResultType();
            }
        }
    }
}
