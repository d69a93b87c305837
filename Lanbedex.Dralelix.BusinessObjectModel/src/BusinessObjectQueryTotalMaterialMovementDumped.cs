/*
 * Defines a numeric query for the total material moved by dumps, which seeds default parameters
 * and checks that results convert to a double. SetDefaultValues stores a time range from
 * DateTime.MinValue to DateTime.MaxValue, null location, destination and loading unit code lists,
 * parent-object inclusion set to true, and an empty measure code. The typed properties read those
 * parameters back and fall back to the same defaults when GetParameter reports no value. SetResult
 * stores a result only after it converts, and GetResult converts the stored value again on each
 * read.
 */
using System;
using System.Collections;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	[Serializable]
	public class BusinessObjectQueryTotalMaterialMovementDumped : BusinessObjectQuery
	{
		public BusinessObjectQueryTotalMaterialMovementDumped()
		{
			m_queryType = BusinessObjectQueryType.totalMaterialMovementsDumped;
			m_queryResultDataType = BusinessModelDataTypeEnum.numeric;
		}

		protected override void SetDefaultValues()
		{
			SetParameter(BusinessObjectQueryParameters.startDateTime, DateTime.MinValue);
			SetParameter(BusinessObjectQueryParameters.endDateTime, DateTime.MaxValue);

			// allocations
			ArrayList locationCodes = null;
			ArrayList destinationCodes = null;
			ArrayList loadingEquipmentCodes = null;
			SetParameter(BusinessObjectQueryParameters.locationCodes, locationCodes);
			SetParameter(BusinessObjectQueryParameters.destinationCodes, destinationCodes);
			SetParameter(BusinessObjectQueryParameters.loadingUnitCodes, loadingEquipmentCodes);

			// specified movement new include/ exclude parent objects in the calculations
			SetParameter(BusinessObjectQueryParameters.includeDataFromParentObjects, true);

			//measure code
			SetParameter(BusinessObjectQueryParameters.measureCode,"");
		}

		public override void SetResult(object result)
		{
			try
			{
				// The converted value is discarded, so this call only serves as a check. Only
				// InvalidCastException is turned into InvalidQueryResultType; any other exception
				// from the conversion propagates unchanged.
				Convert.ToDouble(result);
				// success
			}
			catch (InvalidCastException)
			{
				throw new InvalidQueryResultType();	// gets thrown towards the *caller*
			}
			// Reached only once the check passes, so a rejected value leaves the earlier result in
			// place.
			m_queryResult = result;
		}

		public override void GetResult(ref double result)
		{
			try
			{
				result = Convert.ToDouble(m_queryResult);
			}
			catch (InvalidCastException)
			{
				throw new InvalidQueryResultType();	// gets thrown towards the *caller*
			}
		}

		public bool IncludeParentObjectsInCalculations
		{
			get
			{
				bool val = true;
				if(GetParameter(BusinessObjectQueryParameters.includeDataFromParentObjects, ref val))
				{
					return val;
				}
				// A missing parameter gives true, the same as the default set in SetDefaultValues.
				return true;
			}
		}

		public ArrayList LocationCodes
		{
			get
			{
				ArrayList locationCodes = null;
				if(GetParameter(BusinessObjectQueryParameters.locationCodes, ref locationCodes))
				{
					return locationCodes;
				}
				return null;
			}
		}
		public ArrayList DestinationCodes
		{
			get
			{
				ArrayList destinationCodes = null;
				if(GetParameter(BusinessObjectQueryParameters.destinationCodes, ref destinationCodes))
				{
					return destinationCodes;
				}
				return null;
			}
		}
		public ArrayList LoadingEquipmentCodes
		{
			get
			{
				ArrayList loadingEquipmentCodes = null;
				if(GetParameter(BusinessObjectQueryParameters.loadingUnitCodes, ref loadingEquipmentCodes))
				{
					return loadingEquipmentCodes;
				}
				return null;
			}
		}

		public string MeasureCode
		{
			get
			{
				string mcode=null;
				if(GetParameter(BusinessObjectQueryParameters.measureCode, ref mcode))
				{
					return mcode;
				}
				// A missing measure code gives an empty string rather than null, matching the
				// default.
				return "";
			}
		}
	}
}
