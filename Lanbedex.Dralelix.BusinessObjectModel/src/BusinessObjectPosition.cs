/*
 * Empty internal IBusinessObjectPosition implementation with only a parameterless constructor.
 */
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    internal class BusinessObjectPosition : IBusinessObjectPosition
    { 
        public BusinessObjectPosition()
        {
        }
    }
}
