using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Managed_Datasets.Schemas;

namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Holds the material movement schema for one shift of one business model. The dataset is only
    /// created on request, so it stays null until InitialiseDataSet is called.
    /// </summary>
    public class BMMaterialMovementDataSet
    {
        // internal dataset
        private BMSchemaMaterialMovements m_dataset;

        // our containing business model
        private IBusinessModel m_parentBusinessModel;

        // the specific shift for which we need information
        private Shift m_queryShift;
        private bool m_includeReferenceData;

        /// <summary>
        /// Only stores its arguments. No dataset is created and nothing is queried here.
        /// </summary>
        public BMMaterialMovementDataSet(Shift shift, IBusinessModel businessModel, bool includeReferenceData)
        {
            // set the business model and the shift that we are interested in
            m_parentBusinessModel = businessModel;
            m_queryShift = shift;
            m_includeReferenceData = includeReferenceData;
            
        }

        /// <summary>
        /// create our dataset and store it in the property - don't fill it just yet (fill it when required)
        /// </summary>
        public void InitialiseDataSet()
        {
            // Each call replaces any earlier dataset with a new, empty one.
            m_dataset = new BMSchemaMaterialMovements();
        }

        private void FillDataSet()
        {
        }
    }
}
