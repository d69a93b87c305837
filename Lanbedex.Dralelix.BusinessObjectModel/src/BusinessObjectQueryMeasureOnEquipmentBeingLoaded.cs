/*
 * Describes a query that returns a numeric measure for equipment being loaded. The measure is
 * chosen by measure code, and defaults cover the entire time range with an undefined return
 * format.
 */
using System;

using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    [Serializable]
    public class BusinessObjectQueryMeasureOnEquipmentBeingLoaded : BusinessObjectQuery
    {

        public BusinessObjectQueryMeasureOnEquipmentBeingLoaded()
            : base()
        {
            m_queryType = BusinessObjectQueryType.measureOnEquipmentBeingLoaded;
            m_queryResultDataType = BusinessModelDataTypeEnum.numeric;
        }

        protected override void SetDefaultValues()
        {
            SetParameter(BusinessObjectQueryParameters.startDateTime, DateTime.MinValue);
            SetParameter(BusinessObjectQueryParameters.endDateTime, DateTime.MaxValue);
            SetParameter(BusinessObjectQueryParameters.queryReturnFormat, BusinessObjectQueryReturnFormat.undefined);
            SetParameter(BusinessObjectQueryParameters.measureCode, "");
        }

        public override void SetResult(object result)
        {
            m_queryResult = result;
        }

        public override void GetResult(ref double result)
        {
            if (m_queryResult == null)
            {
                result = 0;
            }
            try
            {
                result = Convert.ToDouble(m_queryResult);
            }
            catch (Exception)
            {
                throw new InvalidQueryResultType();
            }
        }

        /// <summary>
        /// Returns an empty string when the measure code parameter is absent.
        /// </summary>
        public string MeasureCode
        {
            get
            {
                string val = "";
                if (GetParameter(BusinessObjectQueryParameters.measureCode, ref val))
                    return val;
                return "";
            }
        }
    }
}
