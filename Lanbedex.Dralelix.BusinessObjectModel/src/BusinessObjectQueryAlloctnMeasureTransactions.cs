using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using System;
using System.Collections;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	/// <summary>
	/// Summary description for BusinessObjectQueryAlloctnMeasureTransactions.
	/// </summary>
	[Serializable]
	public class BusinessObjectQueryAlloctnMeasureTransactions : BusinessObjectQuery
	{
		/// <summary>
		/// No result data type is set here, so it keeps the base class default.
		/// </summary>
		public BusinessObjectQueryAlloctnMeasureTransactions()
		{
			m_queryType=BusinessObjectQueryType.alloctnMeasureTransactions;
		}
		
		/// <summary>
		/// No parameters expected
		/// </summary>
		protected override void SetDefaultValues()
		{
		}		

		#region Result Methods

		/// <summary>
		/// This method sets the result of this query object.
		/// </summary>
		/// <param name="result"></param>
		public override void SetResult(object result)
		{
			try
			{
				// The cast only validates the type; a null result passes the cast and is stored as
				// null.
				ArrayList listOfEquipment = (ArrayList)result;
			}
			catch(InvalidCastException)
			{
				throw new InvalidQueryResultType();
			}

			m_queryResult=result;
		}

		/// <summary>
		/// This method returns the result of this query object.
		/// </summary>
		/// <param name="result"></param>
		public override void GetResult(ref ArrayList result)
		{
			try
			{
				// A null stored result is returned as null, not as an empty list.
				result = (ArrayList)m_queryResult;
			}
			catch(InvalidCastException)
			{
				throw new InvalidQueryResultType();
			}
		}

		#endregion
	}
}
