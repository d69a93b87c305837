using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	/// <summary>
	/// Summary description for BusinessObjectQueryAttributeTextValue.
	/// </summary>
	[System.Serializable]
	public class BusinessObjectQueryAttributeTextValue : BusinessObjectQuery
	{
		#region Construtors

		/// <summary>
		/// The result is alphanumeric, so GetResult(ref string) is the matching accessor.
		/// </summary>
		public BusinessObjectQueryAttributeTextValue()
		{
			m_queryType=BusinessObjectQueryType.attributeValueText;
			m_queryResultDataType=BusinessModelDataTypeEnum.text;
		}

		/// <summary>
		/// Attribute name to return.
		/// </summary>
		public string AttributeName
		{
			get
			{
				string myAttributeName="";
				// Returns an empty string when the parameter is absent, so callers never see null
				// from the getter.
				if(GetParameter(BusinessObjectQueryParameters.attributeName, ref myAttributeName))
					return myAttributeName;
				return "";
			}
		}

		/// <summary>
		/// Set parameters which have not been implicitly set/overriden when the object was constructed.
		/// </summary>
		protected override void SetDefaultValues()
		{
			// DateTime.MaxValue as the effective date is the default unless the caller overrides
			// it.
			SetParameter(BusinessObjectQueryParameters.queryDateTime, System.DateTime.MaxValue);
			SetParameter(BusinessObjectQueryParameters.attributeName, "");
		}

		#endregion

		#region Result Methods

		/// <summary>
		/// Assigns a value to the query result.
		/// </summary>
		/// <param name="result">A value</param>
		public override void SetResult(object result)
		{
			// Any object is accepted; GetResult converts it with ToString when read.
			m_queryResult=result;
		}

		/// <summary>
		/// The value of the attribute if found, string.Empty otherwise.
		/// </summary>
		public override void GetResult(ref string result)
		{
			// A missing result reads as an empty string, never null.
			if(m_queryResult==null)
				result="";
			else
				result=m_queryResult.ToString();
		}

		#endregion
	}
}
