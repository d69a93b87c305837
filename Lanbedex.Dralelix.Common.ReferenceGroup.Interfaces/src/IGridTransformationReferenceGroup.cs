/*
 * Stores grid transformations and finds them by from and to grid pair, by either system alone, or
 * all at once, each lookup returning a bool with an out result.
 */
using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    public interface IGridTransformationReferenceGroup : IReferenceGroup
    {
        bool RetrieveGridTransformation(string fromGrid, string toGrid, out IGridTransformation gridTransformation);

        bool RetreiveAllGridTransformations(out List<IGridTransformation> allGridTransformations);

        bool RetreiveGridTransformationsByFromGridSystem(string fromSystem, out List<IGridTransformation> fromGridTransformations);

        bool RetreivegridTransformationsByToGridSystem(string toSystem, out List<IGridTransformation> toGridTransformations);

        bool StoreGridTransformationObject(IGridTransformation gridTransformation);

    }
}
