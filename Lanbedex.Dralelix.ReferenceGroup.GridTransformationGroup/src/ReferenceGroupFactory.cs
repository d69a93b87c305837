/*
 * Builds grid transformation reference groups for a caller that works only through the
 * IReferenceGroupFactory and IReferenceGroup interfaces. A group can be created empty with a
 * version, or filled from a serialised generic object.
 */
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

namespace Lanbedex.Dralelix.ReferenceGroup
{
    public class ReferenceGroupFactory : IReferenceGroupFactory
    {
        public void CreateReferenceGroup(string referenceGroupName, long referenceGroupVersion, ref IReferenceGroup refGroupInstance)
        {
            ReferenceGroup.GridTransformationGroup.GridTransformationReferenceGroup refGroup = new ReferenceGroup.GridTransformationGroup.GridTransformationReferenceGroup();
            // The name is always fixed to the value returned by GetSupportedReferenceGroupType;
            // the referenceGroupName argument is not used.
            refGroup.ReferenceGroupName = "GridTransformationGroup";
            refGroup.ReferenceGroupVersion = referenceGroupVersion;
            refGroupInstance = refGroup;
        }

        public string GetSupportedReferenceGroupType()
        {
            return "GridTransformationGroup";
        }

        public bool CreateReferenceGroup(ReferenceGroupGenericObject refObject, out IReferenceGroup refGroupInstance)
        {
            ReferenceGroup.GridTransformationGroup.GridTransformationReferenceGroup refGroup =
                new ReferenceGroup.GridTransformationGroup.GridTransformationReferenceGroup();
            refGroup.ImportFromReferenceGroupGenericObject(refObject);
            refGroupInstance = refGroup;

            // Returns true whatever the import did, since no result from
            // ImportFromReferenceGroupGenericObject is checked.
            return true;
        }
    }
}
