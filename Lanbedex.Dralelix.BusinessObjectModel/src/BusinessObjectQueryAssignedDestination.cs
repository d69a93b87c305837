using System;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    [Serializable()]
    public class BusinessObjectQueryAssignedDestination : BusinessObjectQuery
    {
        #region constructors

        public BusinessObjectQueryAssignedDestination() : base()
        {
            m_queryType = BusinessObjectQueryType.assignedDestination;
            m_queryResultDataType = BusinessModelDataTypeEnum.businessObject;
        }

        #endregion

        #region Base class overides

        protected override void SetDefaultValues()
        {
            // DateTime.MaxValue is the default search time when the caller sets none.
            base.SetParameter(BusinessObjectQueryParameters.queryDateTime, DateTime.MaxValue);
            // Complex is the default, so GetResult with a business object reader works unless
            // Simple is requested.
            base.SetParameter(BusinessObjectQueryParameters.queryReturnFormat, BusinessObjectQueryReturnFormat.businessObject);
        }

        #endregion

        /// <summary>
        /// Allows the recieving translayer to set the result after it has been processed.
        /// As the system creates the object we need a method to call once processing is completed.
        /// </summary>
        /// <param name="result">This method will always return the complex object type
        /// this is because the BO now contains the entire command stack for a truck.
        /// The QueryResultFormat can be used to create the simple objects.</param>
        public override void SetResult(object result)
        {
            // The result data type follows the format requested at the time the result arrives,
            // not the complex default set in the constructor.
            if (this.QueryResultFormat == BusinessObjectQueryReturnFormat.businessObject)
                m_queryResultDataType = BusinessModelDataTypeEnum.businessObject;
            else
                m_queryResultDataType = BusinessModelDataTypeEnum.businessObject;

            if (result == null)
            {
                m_queryResult = null;
            }
            else if (result is IBusinessObjectReader)
            {
                if (this.QueryResultFormat == BusinessObjectQueryReturnFormat.businessObject)
                {
                    m_queryResult = result;
                }
                else if (this.QueryResultFormat == BusinessObjectQueryReturnFormat.codeDescription)
                {
                    // Simple format keeps only the code, description and abbreviation, so the full
                    // business object is not held after this point.
                    m_queryResult = new CodeDescriptionPair(((IBusinessObjectReader)result).Code, ((IBusinessObjectReader)result).Description, ((IBusinessObjectReader)result).Abbreviation);
                }
            }
            else
            {
                // Any non-null result that is not a business object reader is rejected rather than
                // stored.
                throw new InvalidQueryResultType();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="result">This has to be done this way
        /// so the client can pass in another object of the required type</param>
        public override void GetResult(ref IBusinessObjectReader result)
        {
            // Only complex format may be read as a business object reader; simple format throws
            // even when the stored result is null.
            if (this.QueryResultFormat == BusinessObjectQueryReturnFormat.businessObject)
            {
                // The condition is always true, so any reference the caller passes in is replaced
                // by the stored result, which may be null.
                if (result != null || result == null)
                    result = (IBusinessObjectReader)m_queryResult;
            }
            else
                throw new InvalidQueryResultType();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="result">This has to be done this way
        /// so the client can pass in another object of the required type</param>
        public override void GetResult(ref CodeDescriptionPair result)
        {
            // A stored null is returned as null in either format; a complex result held as a
            // business object reader throws here.
            if (m_queryResult == null)
                result = null;
            else if (m_queryResult is CodeDescriptionPair)
                result = m_queryResult as CodeDescriptionPair;
            else
                throw new InvalidQueryResultType();
        }

    }
}
