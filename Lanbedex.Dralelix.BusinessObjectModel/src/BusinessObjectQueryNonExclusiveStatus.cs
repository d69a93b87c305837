/*
 * Describes a query for the non-exclusive status codes, with a query time and a status class as
 * parameters and a list of code/description pairs as its result. The constructor fixes the query
 * type and result data type, and SetDefaultValues fills both parameters. SetResult and GetResult
 * check the result type on the way in and out.
 */
using System;
using System.Collections.Generic;

using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// Query used to get the current non exclusive/informational statuses in the system.
    /// </summary>
    [Serializable()]
    public class BusinessObjectQueryNonExclusiveStatus : BusinessObjectQuery
    {
        public BusinessObjectQueryNonExclusiveStatus()
        {
            m_queryType = BusinessObjectQueryType.statusNonExclusive;
            m_queryResultDataType = BusinessModelDataTypeEnum.businessObject;
        }

        protected override void SetDefaultValues()
        {
            // The defaults are DateTime.MaxValue as the query time and an empty status class; they
            // stay in force until a caller sets other values.
            base.SetParameter(BusinessObjectQueryParameters.queryDateTime, DateTime.MaxValue);
            base.SetParameter(BusinessObjectQueryParameters.statusClass, "");
        }

        /// <summary>
        /// Any object other than a List&lt;CodeDescriptionPair&gt; is rejected with
        /// InvalidQueryResultType, and the stored result is left unchanged.
        /// </summary>
        public override void SetResult(object result)
        {
            if (result is List<CodeDescriptionPair>)
            {
                m_queryResult = result;
            }
            else
            {
                throw new InvalidQueryResultType();
            }
        }

        /// <summary>
        /// The caller must pass a non-null list, which is replaced by the stored result rather than
        /// filled. A null argument throws InvalidQueryResultType.
        /// </summary>
        public override void GetResult(ref List<CodeDescriptionPair> result)
        {
            if (result != null)
            {
                result = (List<CodeDescriptionPair>)m_queryResult;
            }
            else
            {
                throw new InvalidQueryResultType();
            }
        }

        public string StatusCategory
        {
            get
            {
                string retval = "";

                // Falls back to an empty string when the statusClass parameter cannot be read.
                if (base.GetParameter(BusinessObjectQueryParameters.statusClass, ref retval))
                {
                    return retval;
                }
                else
                {
                    return "";
                }
            }
        }
    }
}
