/*
 * Query for a zone status at a given time, which defaults to DateTime.MaxValue. Only ZoneStatus
 * objects are accepted as results, and a result can be read back whole or as a comma-separated
 * list of the zones it currently contains.
 */
using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    [Serializable]
    public class BusinessObjectQueryZoneStatus : BusinessObjectQuery
    {
        public BusinessObjectQueryZoneStatus()
            : base()
        {
            m_queryType = BusinessObjectQueryType.zoneStatus;
            m_queryResultDataType = BusinessModelDataTypeEnum.zoneStatus;
        }

        protected override void SetDefaultValues()
        {
            // Add default settings for this type of query
            SetParameter(BusinessObjectQueryParameters.queryDateTime, DateTime.MaxValue);
        }

        public override void SetResult(object result)
        {
            if (result is ZoneStatus)
            {
                m_queryResult = result;
            }
            else
            {
                throw (new InvalidQueryResultType());
            }
        }

        /// <summary>
        /// Joins the zone names with ", ", so zones A and B give "A, B". An empty zone name at the
        /// start adds no separator, because the check looks at the text built so far.
        /// </summary>
        public override void GetResult(ref string result)
        {
            if (m_queryResult == null)
            {
                result = "";
                return;
            }
            List<string> zones = ((ZoneStatus)m_queryResult).CurrentlyContainedZones;

            result = "";
            foreach (string zone in zones)
            {
                if (result != "")
                    result = result + ", ";
                result = result + zone;
            }
        }

        public override void GetResult(ref ZoneStatus result)
        {
            // When no result has been set, this yields null instead of throwing.
            if (m_queryResult == null)
            {
                result = null;
                return;
            }
            result = (ZoneStatus)m_queryResult;
        }

    }
}
