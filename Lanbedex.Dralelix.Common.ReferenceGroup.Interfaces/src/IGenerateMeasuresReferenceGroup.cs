/*
 * A reference group that returns all of its generate-measure definitions in one list.
 */
using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    public interface IGenerateMeasuresReferenceGroup : IReferenceGroup
    {
        void GetGenerateMeasureDefinitions(out List<IGenerateMeasureDefinition> definitions);
    }
}
