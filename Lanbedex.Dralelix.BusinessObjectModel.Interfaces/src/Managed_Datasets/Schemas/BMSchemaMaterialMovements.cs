/*
 * Declares an internal class whose only member is an empty public constructor.
 */
namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces.Managed_Datasets.Schemas {
    class BMSchemaMaterialMovements {
        public BMSchemaMaterialMovements() {
            
        }
    }
}
