using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	/// <summary>
	/// Summary description for BusinessObjectQueryMeasure.
	/// </summary>
	[System.Serializable]
	public class BusinessObjectQueryTotalMeasure : BusinessObjectQuery
	{
		/// <summary>
		/// Query for a measure value; the result is read back as a double.
		/// </summary>
		public BusinessObjectQueryTotalMeasure()
		{
			m_queryType=BusinessObjectQueryType.totalSummedMeasure;
			m_queryResultDataType=BusinessModelDataTypeEnum.numeric;
		}

		protected override void SetDefaultValues()
		{
		}

		#region Parameter Properties

		/// <summary>
		/// The measure referred to by this query.
		/// </summary>
		public string MeasureCode
		{
			get
			{
				// Returns an empty string when the parameter is absent, so callers never see null.
				string myMeasureCode=null;
				if(GetParameter(BusinessObjectQueryParameters.measureCode, ref myMeasureCode))
					return myMeasureCode;
				return "";
			}
		}

		#endregion

		#region Result Methods

		/// <summary>
		/// The measure value.
		/// </summary>
		/// <param name="result"></param>
		public override void SetResult(object result)
		{
			try
			{
				// Conversion is only a validation step; the original object is stored unchanged.
				double val=System.Convert.ToDouble(result);
			}
			catch(System.InvalidCastException)
			{
				throw new InvalidQueryResultType();
			}
			m_queryResult=result;
		}

		/// <summary>
		/// The value of this measure.
		/// </summary>
		/// <param name="result"></param>
		public override void GetResult(ref double result)
		{
			try
			{
				// A null result converts to 0.0.
				result=System.Convert.ToDouble(m_queryResult);
			}
			catch(System.InvalidCastException)
			{
				throw new InvalidQueryResultType();
			}
		}

		#endregion
	}
}
