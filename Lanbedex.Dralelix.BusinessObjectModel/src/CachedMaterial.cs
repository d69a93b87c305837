/*
 * Keeps the latest material CodeDescriptionPair for one piece of equipment. It listens to the
 * business model's query-result event and takes the results of material queries whose id is the
 * equipment code followed by "-cache_material". It starts as the null pair and changes only when
 * such a result arrives.
 */
using System;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    public class CachedMaterial
    {
        CodeDescriptionPair m_cachedMaterial;
        DateTime m_lastUpdateTime;

        IBusinessObjectEquipment m_parentEquipment;

        public CachedMaterial(BusinessModel parentBusinessModel, IBusinessObjectEquipment parentBusinessObject)
        {
            m_parentEquipment = parentBusinessObject;

            m_cachedMaterial = CodeDescriptionPair.NullCDP;
            m_lastUpdateTime = DateTime.MinValue;

            parentBusinessModel.OnQueryResultReturned += new BusinessModelAsyncQueryResultDelegate(parentBusinessModel_OnQueryResultReturned);
        }

        void parentBusinessModel_OnQueryResultReturned(DateTime querySubmitTime, object queryId, BusinessObjectQuery queryObject)
        {
            // For equipment with code E1, the id must be exactly "E1-cache_material". Results with
            // other ids or query types are ignored.
            if ((queryId.ToString() == m_parentEquipment.Code + "-cache_material") && (queryObject.QueryType == BusinessObjectQueryType.material))
            {
                BusinessObjectQueryMaterial boq = queryObject as BusinessObjectQueryMaterial;
                CodeDescriptionPair tmpCDP = CodeDescriptionPair.NullCDP;
                boq.GetResult(ref tmpCDP);

                // A result submitted earlier than the cached one is dropped, so an older query
                // that answers late cannot overwrite a newer one. A result with an equal
                // submission time replaces the cached one.
                if (querySubmitTime >= m_lastUpdateTime)
                {
                    m_cachedMaterial = tmpCDP;
                    m_lastUpdateTime = querySubmitTime;
                }
            }
        }

        public CodeDescriptionPair CurrentMaterial
        {
            get { return m_cachedMaterial; }
        }
    }
}
