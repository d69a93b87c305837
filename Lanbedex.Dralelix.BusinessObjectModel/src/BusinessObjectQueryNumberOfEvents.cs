/*
 * Query object whose result is an event count. SetResult stores any value Convert.ToInt64 accepts
 * as a 64-bit integer, and the two GetResult overloads read it back as Int64 or double.
 */
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using System;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	[Serializable]
	public class BusinessObjectQueryNumberOfEvents : BusinessObjectQuery
	{
		public BusinessObjectQueryNumberOfEvents()
		{
			m_queryType=BusinessObjectQueryType.numberOfEvents;
			m_queryResultDataType=BusinessModelDataTypeEnum.numeric;
		}

		/// <summary>
		/// Sets the number of events.
		/// </summary>
		/// <param name="result"></param>
		public override void SetResult(object result)
		{
			try
			{
				// Fractional values round to the nearest even number, so 2.5 is stored as 2; a
				// null result is stored as 0.
				Int64 portConfiguration=Convert.ToInt64(result);
				m_queryResult=portConfiguration;
			}
			catch
			{
				// Any conversion failure, including overflow or bad format, becomes
				// InvalidQueryResultType.
				throw new InvalidQueryResultType();
			}
		}

		protected override void SetDefaultValues()
		{
		}

		/// <summary>
		/// The number of events, 0 if no result has been set.
		/// </summary>
		/// <param name="result"></param>
		public override void GetResult(ref Int64 result)
		{
			if(m_queryResult == null)
			{
				// An unset result reads as 0.
				result=0;
			}
			else
			{
			    try
			    {
				    result=Convert.ToInt64(m_queryResult);
			    }
			    catch
			    {
				    throw new InvalidQueryResultType();
			    }
			}
		}

		public override void GetResult(ref double result)
		{
			try
			{
				// A null result also converts to 0 here.
				result=Convert.ToDouble(m_queryResult);
			}
			catch(System.InvalidCastException)
			{
				throw new InvalidQueryResultType();
			}
		}

	}
}
