using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using System;
using System.Collections;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	/// <summary>
	/// Summary description for BusinessObjectQueryQueuedTrucks.
	/// </summary>
	[Serializable]
	public class BusinessObjectQueryQueuedTrucks : BusinessObjectQuery
	{
		/// <summary>
		/// Query for queued trucks; the result is always an ArrayList.
		/// </summary>
		public BusinessObjectQueryQueuedTrucks()
		{
			m_queryType=BusinessObjectQueryType.queuedTrucks;
			m_queryResultDataType=BusinessModelDataTypeEnum.arrayList;
		}

		/// <summary>
		/// Set default arguments for this query type.
		/// </summary>
		protected override void SetDefaultValues()
		{
			// DateTime.MaxValue as the effective date is the default unless the caller overrides
			// it.
			SetParameter(BusinessObjectQueryParameters.queryDateTime, DateTime.MaxValue);
		}

		#region Result Methods

		/// <summary>
		/// This method is used to pass a result to the query.
		/// </summary>
		/// <param name="result"></param>
		public override void SetResult(object result)
		{
			// A null result is normalised to an empty list, so callers can iterate without
			// checking for null.
			if(result==null)
			{
				m_queryResult=new ArrayList();
				return;
			}

			if(result is ArrayList)
			{
				m_queryResult=result;
				return;
			}

			// Any type other than ArrayList is rejected, including other IList types.
			throw new InvalidQueryResultType();
		}

		/// <summary>
		/// Get the result of this query.
		/// </summary>
		/// <param name="result"></param>
		public override void GetResult(ref ArrayList result)
		{
			// Before any result is set, a fresh empty list is returned.
			if(m_queryResult==null)
			{
				result=new ArrayList();
				return;
			}

			if(m_queryResult is ArrayList)
			{
				// The stored list itself is returned, so changes made by the caller affect this
				// query's result.
				result=m_queryResult as ArrayList;
				return;
			}

			throw new InvalidQueryResultType();
		}

		#endregion
	}
}
