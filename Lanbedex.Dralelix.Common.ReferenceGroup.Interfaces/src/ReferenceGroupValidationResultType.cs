/*
 * Outcome codes for reference group validation, from valid data through missing or extra tables.
 */
namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
        public enum ReferenceGroupValidationResultType
    {
        Valid = 0,
        Invlaid = 1,
        MissingTables = 2,
        NoValidData = 3,
        Updated = 4,
        ExtraTables = 5,
        NoDataObject = 6
    }
}
