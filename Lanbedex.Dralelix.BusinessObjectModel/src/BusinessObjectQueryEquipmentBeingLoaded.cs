using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using System;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	/// <summary>
	/// Summary description for BusinessObjectQueryEquipmentBeingLoaded.
	/// </summary>
	[Serializable]
	public class BusinessObjectQueryEquipmentBeingLoaded : BusinessObjectQuery
	{
		public BusinessObjectQueryEquipmentBeingLoaded()
		{
			m_queryType=BusinessObjectQueryType.equipmentBeingLoaded;
			m_queryResultDataType=BusinessModelDataTypeEnum.text;
		}
		
		/// <summary>
		/// Set default parameter values for the query.
		/// </summary>
		protected override void SetDefaultValues()
		{
			// Defaults ask for a description-format result at DateTime.MaxValue as the effective
			// date.
			SetParameter(BusinessObjectQueryParameters.queryDateTime, DateTime.MaxValue);
			SetParameter(BusinessObjectQueryParameters.queryReturnFormat, BusinessObjectQueryReturnFormat.codeDescription);
		}

		#region Result Methods

		/// <summary>
		/// Set the result of the query. This must be a CodeDescriptionPair object
		/// representing the Load location code, description.
		/// </summary>
		/// <param name="result"></param>
		public override void SetResult(object result)
		{
			// Null is rejected here, even though GetResult treats an unset result as null.
			if(result is CodeDescriptionPair)
			{
				m_queryResult=result;
				return;
			}

			throw new InvalidQueryResultType();
		}

		/// <summary>
		/// Get the result of the query. This must be a CodeDescriptionPair object representing the
		/// current Load location code description. Which can be null if the truck is not being loaded.
		/// </summary>
		/// <param name="result"></param>
		public override void GetResult(ref CodeDescriptionPair result)
		{
			// A null result means no result has been set and is returned as null without error.
			if(m_queryResult==null)
			{
				result=null;
				return;
			}

			if(m_queryResult is CodeDescriptionPair)
			{
				result=m_queryResult as CodeDescriptionPair;
				return;
			}

			throw new InvalidQueryResultType();
		}

		#endregion
	}
}
