/*
 * Query for a person's most recent positions. The defaults cover the whole DateTime range, ask for
 * one position and leave the position system empty. Both result methods accept only a non-null
 * ArrayList.
 */
using System;
using System.Collections;

using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
	/// <summary>
	/// To retrieve the last location of the person, code and queue system to search
	/// </summary>
	[Serializable]
	public class BusinessObjectQueryPosition : BusinessObjectQuery
	{
		public BusinessObjectQueryPosition()
			: base()
		{
			m_queryType = BusinessObjectQueryType.position;
			m_queryResultDataType = BusinessModelDataTypeEnum.arrayList;
		}

		protected override void SetDefaultValues()
		{
			// Add default settings for this type of query
            SetParameter(BusinessObjectQueryParameters.startDateTime, DateTime.MinValue);
            SetParameter(BusinessObjectQueryParameters.endDateTime, DateTime.MaxValue);
            SetParameter(BusinessObjectQueryParameters.numberOfPositions, 1);
            SetParameter(BusinessObjectQueryParameters.positionSystem, "");

		}

		public override void SetResult(Object result)
		{
            // The 'as' conversion also yields null for null input, so a missing result is rejected
            // with InvalidQueryResultType.
            ArrayList actualResult = result as ArrayList;
            if (actualResult == null)
            {
                throw (new InvalidQueryResultType());
            }
			m_queryResult = result;
		}

		public override void GetResult(ref ArrayList result)
		{
            // Throws when no result has been set yet, because the stored result is then null.
            ArrayList actualResult = m_queryResult as ArrayList;
            if (actualResult == null)
            {
                throw (new InvalidQueryResultType());
            }
            result = m_queryResult as ArrayList;
		}

		public string PositionSystem
		{
			get
			{
				string codeString = null;
                if (GetParameter(BusinessObjectQueryParameters.positionSystem, ref codeString))
				{
					return codeString;
				}
				return "";
			}
		}
		public int MaximumPositionsRequired
		{
			get
			{
				// Falls back to one position when the parameter is absent; a stored value,
				// including zero or a negative number, is returned as it is.
				int maximumPositions = 1;
                if (GetParameter(BusinessObjectQueryParameters.numberOfPositions, ref maximumPositions))
				{
					return maximumPositions;
				}
				// Defaults to 1
				return 1;
			}
		}

	}
}
