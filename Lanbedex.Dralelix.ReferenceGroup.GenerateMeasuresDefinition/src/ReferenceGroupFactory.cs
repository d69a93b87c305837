/*
 * Builds GenerateMeasuresDefinitionReferenceGroup instances for the type name it reports, which is
 * the same string the serialiser reports. One overload makes a group that carries only a name and
 * a version. The other fills a new group from a ReferenceGroupGenericObject and always returns
 * true.
 */
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

namespace Lanbedex.Dralelix.ReferenceGroup
{
    public class ReferenceGroupFactory : IReferenceGroupFactory
    {

        /// <summary>
        /// The caller's reference is overwritten with the new group; whatever it pointed to before
        /// is not read.
        /// </summary>
        public void CreateReferenceGroup(string referenceGroupName, long referenceGroupVersion, ref IReferenceGroup refGroupInstance)
        {
            ReferenceGroup.GenerateMeasuresDefinition.GenerateMeasuresDefinitionReferenceGroup referenceGroup = new ReferenceGroup.GenerateMeasuresDefinition.GenerateMeasuresDefinitionReferenceGroup();
            referenceGroup.ReferenceGroupName = referenceGroupName;
            referenceGroup.ReferenceGroupVersion = referenceGroupVersion;
            refGroupInstance = referenceGroup;
        }

        public string GetSupportedReferenceGroupType()
        {
            return "GenerateMeasuresDefinitionGroup";
        }

        public bool CreateReferenceGroup(ReferenceGroupGenericObject refObject, out IReferenceGroup refGroupInstance)
        {
            ReferenceGroup.GenerateMeasuresDefinition.GenerateMeasuresDefinitionReferenceGroup referenceGroup = new ReferenceGroup.GenerateMeasuresDefinition.GenerateMeasuresDefinitionReferenceGroup();
            referenceGroup.ImportFromReferenceGroupGenericObject(refObject);
            refGroupInstance = referenceGroup;
            return true;
        }
    }
}
