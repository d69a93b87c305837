using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using System;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	/// <summary>
	/// Summary description for BusinessObjectQueryOperatorRole.
	/// </summary>
	[Serializable]
	public class BusinessObjectQueryOperatorRole : BusinessObjectQuery
	{
	
	/// <summary>
	/// The result is a single role code returned as a string.
	/// </summary>
	public BusinessObjectQueryOperatorRole()
	{
			m_queryType=BusinessObjectQueryType.operatorRole;
			m_queryResultDataType=BusinessModelDataTypeEnum.text;
	}

				
		protected override void SetDefaultValues()
		{
			// The default effective date is the moment of construction, not DateTime.MaxValue as
			// in the other queries.
			SetParameter(BusinessObjectQueryParameters.queryDateTime, DateTime.Now);
		}
		
		#region Result Methods

		/// <summary>
		/// Set the string Operator Role.
		/// </summary>
		/// <param name="result"></param>
		public override void SetResult(object result)
		{
			// Null fails the is-check and is rejected.
			if(result is string)
			{
				m_queryResult=result;
				return;
			}

			throw new InvalidQueryResultType();
		}

		/// <summary>
		/// Get the string Operator Role.
		/// </summary>
		/// <param name="result"></param>
		public override void GetResult(ref string result)
		{
			// With no result set this throws rather than returning an empty string.
			if(m_queryResult is string)
			{
				result=m_queryResult.ToString();
				return;
			}

			throw new InvalidQueryResultType();
		}

		#endregion
	
	}
}
