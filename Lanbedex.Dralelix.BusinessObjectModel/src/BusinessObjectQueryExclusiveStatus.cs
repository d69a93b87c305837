using System;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	/// <summary>
	/// To retrieve the last Status of the person
	/// </summary>
	[Serializable]
	public class BusinessObjectQueryExclusiveStatus : BusinessObjectQuery
	{
		/// <summary>
		/// Queries a person's latest exclusive status as a code and description pair.
		/// </summary>
		public BusinessObjectQueryExclusiveStatus() : base()
		{
			m_queryType	= BusinessObjectQueryType.statusExclusive;
            m_queryResultDataType = BusinessModelDataTypeEnum.businessObject;
		}

		protected override void SetDefaultValues()
		{
			// Add default settings for this type of query
			SetParameter(BusinessObjectQueryParameters.queryDateTime, DateTime.MaxValue);
			// An empty status class is the default, so the getter normally finds a value.
			SetParameter(BusinessObjectQueryParameters.statusClass, "");
            SetParameter(BusinessObjectQueryParameters.queryReturnFormat, BusinessObjectQueryReturnFormat.codeDescription);
		 }

		public override void SetResult(Object result)
		{
			// A null result fails this type test and throws, so a set result is never null.
			if (result is CodeDescriptionPair)
			{
				m_queryResult = result;
			}
			else
			{
				throw (new InvalidQueryResultType());
			}
		}

		public override void GetResult(ref CodeDescriptionPair result)
		{
			// Null means no result has been set, which callers receive as a null pair rather than
			// an exception.
			if (m_queryResult == null)
			{
				result = null;
			}
			else
			{
				if (m_queryResult is CodeDescriptionPair)
				{
					result = m_queryResult as CodeDescriptionPair;
				}
				else
				{
					throw (new InvalidQueryResultType());
				}
			}
		}

		public string StatusClass
		{
			get
			{
				string statusClass = string.Empty;
                if (GetParameter(BusinessObjectQueryParameters.statusClass, ref statusClass))
				{
					// Found it - return it
					return statusClass;
				}
				else
				{
					// Not found - return an empty string
					// When initialised, the class attribute is set to empty, so this case doesn't happen.
					return "";
				}
			}
		}
	}
}
