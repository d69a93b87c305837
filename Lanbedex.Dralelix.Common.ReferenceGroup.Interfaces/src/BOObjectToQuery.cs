/*
 * Three numbered choices of which object a property sheet detail row queries.
 */
namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    public enum BOObjectToQuery
    {
        defaultBusinessObject = 0,
        currentlyAllocatedEquipment = 1,
        currentlyAllocatedLocation = 2
    }
}
