/*
 * A material query whose result is a CodeDescriptionPair. By default it queries at
 * DateTime.MaxValue and asks for the code-description format. SetResult and GetResult reject any
 * other result type with InvalidQueryResultType.
 */
using System;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    [Serializable()]
    public class BusinessObjectQueryMaterial : BusinessObjectQuery
    {

        public BusinessObjectQueryMaterial()
            : base()
        {
            m_queryType = BusinessObjectQueryType.material;
            m_queryResultDataType = BusinessModelDataTypeEnum.businessObject;
        }

        protected override void SetDefaultValues()
        {
            SetParameter(BusinessObjectQueryParameters.queryDateTime, DateTime.MaxValue);
            SetParameter(BusinessObjectQueryParameters.queryReturnFormat, BusinessObjectQueryReturnFormat.codeDescription);
        }

        /// <summary>
        /// A null result is stored as CodeDescriptionPair.NullCDP, so it reads back as the null
        /// pair and not as null.
        /// </summary>
        public override void SetResult(object result)
        {
            if (result == null)
            {
                m_queryResult = CodeDescriptionPair.NullCDP;
                return;
            }

            if (result is CodeDescriptionPair)
            {
                m_queryResult = result;
                return;
            }
            else
            {
                throw new InvalidQueryResultType();
            }
        }

        /// <summary>
        /// This returns null only when no result is stored at all. A stored value that is not a
        /// pair throws.
        /// </summary>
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
