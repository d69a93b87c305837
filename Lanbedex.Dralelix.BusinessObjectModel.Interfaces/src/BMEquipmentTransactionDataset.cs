/*
 * Ties a shift, a business model and a reference-data flag to a BMSchemaEquipmentTransactions
 * dataset that the business model's FillDataSet fills for that shift. InitialiseDataSet must run
 * before any fill, because m_dataset is null until then and is passed unchanged to the model.
 */
using Lanbedex.Dralelix.ReferenceDataStore.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Managed_Datasets.Schemas;
using System.Data.Odbc;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    public class BMEquipmentTransactionDataset
    {
        private BMSchemaEquipmentTransactions m_dataset;
        private IBusinessModel m_parentBusinessModel;
        private Shift m_queryShift;
        private bool m_includeReferenceData;

        public BMEquipmentTransactionDataset(Shift shift, IBusinessModel businessModel, bool includeReferenceData)
        {
            m_parentBusinessModel = businessModel;
            m_queryShift = shift;
            m_includeReferenceData = includeReferenceData;
        }

        /// <summary>
        /// Replaces any earlier dataset with a new, empty one.
        /// </summary>
        public void InitialiseDataSet()
        {
            m_dataset = new BMSchemaEquipmentTransactions();
        }

        private void FillDataSet()
        {
            m_parentBusinessModel.FillDataSet(m_queryShift, m_dataset, m_includeReferenceData);
        }       
    }
}
