using System;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// This class is the query type for BOM queries to get the primary allocation(s) of a business
    /// object instance
    /// </summary>
    [Serializable]
    public class BusinessObjectQueryPrimaryAllocation : BusinessObjectQuery
    {
        /// <summary>
        /// Public constructor
        /// </summary>
        public BusinessObjectQueryPrimaryAllocation()
        {
            m_queryType = BusinessObjectQueryType.primaryAllocation;
            m_queryResultDataType = BusinessModelDataTypeEnum.businessObject;
        }

        /// <summary>
        /// implements super SetDefaultValues
        /// </summary>
        protected override void SetDefaultValues()
        {
            // DateTime.MaxValue as the default query time stands for the latest allocation when no
            // time is given.
            this.SetParameter(BusinessObjectQueryParameters.queryDateTime, DateTime.MaxValue);
            this.SetParameter(BusinessObjectQueryParameters.queryReturnFormat, BusinessObjectQueryReturnFormat.businessObject);
        }

        /// <summary>
        /// implements super SetResult(object)
        /// result must be null, or implement IBusinessObjectReader interface
        /// </summary>
        /// <param name="result">The query result object.</param>
        /// <exception cref="InvalidQueryResultType">If result does not implement IBusinessObjectReader</exception>
        public override void SetResult(object result)
        {
            // The result data type follows the format chosen at the time the result is stored, not
            // the format at construction.
            if (this.QueryResultFormat == BusinessObjectQueryReturnFormat.businessObject)
            {
                this.m_queryResultDataType = BusinessModelDataTypeEnum.businessObject;
            }
            else
            {
                this.m_queryResultDataType = BusinessModelDataTypeEnum.businessObject;
            }

            if (result == null)
            {
                this.m_queryResult = null;
            }
            else if (result is IBusinessObjectReader)
            {
                // For any format other than these two, a reader result leaves the stored result
                // unchanged.
                if (this.QueryResultFormat == BusinessObjectQueryReturnFormat.businessObject)
                {
                    this.m_queryResult = result;
                }
                else if (this.QueryResultFormat == BusinessObjectQueryReturnFormat.codeDescription)
                {
                    // Only the code, description and abbreviation are copied, so the pair does not
                    // track later changes to the reader.
                    this.m_queryResult = new CodeDescriptionPair(
                        (result as IBusinessObjectReader).Code,
                        (result as IBusinessObjectReader).Description,
                        (result as IBusinessObjectReader).Abbreviation);
                }
            }
            else
            {
                throw new InvalidQueryResultType();
            }
        }

        /// <summary>
        /// Gets the query result. implements super GetResult(out IBusinessObjectReader)
        /// </summary>
        /// <param name="result">out returns the results of the query</param>
        /// <exception cref="Lanbedex.Dralelix.BusinessObjectModel.Interfaces.InvalidQueryResultType">Thrown when there is no result available</exception>
        public override void GetResult(ref IBusinessObjectReader result)
        {
            try
            {
                if (this.m_queryResult == null)
                {
                    result = null;
                }
                else
                {
                    // When the format was CODE_DESCRIPTION_PAIR, the stored result is a pair, so
                    // this cast throws, and that is reported as InvalidQueryResultType.
                    result = (IBusinessObjectReader)this.m_queryResult;
                }
            }
            catch (InvalidCastException)
            {
                throw new InvalidQueryResultType();
            }
        }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <param name="result">out returns the results of the query</param>
        /// <exception cref="Lanbedex.Dralelix.BusinessObjectModel.Interfaces.InvalidQueryResultType">
        /// Thrown when there is no result available
        /// </exception>
        public override void GetResult(ref CodeDescriptionPair result)
        {
            // A null result is returned as null, not treated as an error; a reader stored instead
            // of a pair throws.
            if (this.m_queryResult == null)
            {
                result = null;
            }
            else if (this.m_queryResult is CodeDescriptionPair)
            {
                result = this.m_queryResult as CodeDescriptionPair;
            }
            else
            {
                throw new InvalidQueryResultType();
            }
        }
    }
}
