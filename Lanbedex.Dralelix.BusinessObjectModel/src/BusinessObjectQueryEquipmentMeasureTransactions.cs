/*
 * A query of type equipmentMeasureTransactions whose result must be an ArrayList. The type is
 * checked by a cast in SetResult and again in GetResult, and a failed cast becomes
 * InvalidQueryResultType.
 */
using System;
using System.Collections;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    [Serializable()]
	public class BusinessObjectQueryEquipmentMeasureTransactions : BusinessObjectQuery
    {
		public BusinessObjectQueryEquipmentMeasureTransactions() : base()
        {
			m_queryType = BusinessObjectQueryType.equipmentMeasureTransactions;
        }

        /// <summary>
        /// This query type sets no default parameters.
        /// </summary>
        protected override void SetDefaultValues()
		{
		}

        /// <summary>
        /// A null result passes the cast and is stored, so GetResult then returns null. Any object
        /// that is not an ArrayList throws before m_queryResult changes.
        /// </summary>
        public override void SetResult(object result)
        {
            try
            {
                ArrayList temp = (ArrayList)result;
            }
            catch (InvalidCastException)
            {
                throw new InvalidQueryResultType();
            }

            m_queryResult = result;
        }

        public override void GetResult(ref ArrayList result)
        {
            try
            {
                result = (ArrayList)m_queryResult;
            }
            catch (InvalidCastException)
            {
                throw new InvalidQueryResultType();
            }
        }
    }
}
