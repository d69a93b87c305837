using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.ReferenceGroup.StatusClassDefinition;

namespace Lanbedex.Dralelix.ReferenceGroup
{
    /// <summary>
    /// Factory that builds status class definition reference groups, either empty for a given
    /// version or filled from a generic exchange object.
    /// </summary>
    public class ReferenceGroupFactory : IReferenceGroupFactory
    {
        /// <summary>
        /// Implementation of <see cref="Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupFactory.CreateReferenceGroup"/>
        /// </summary>
        /// <param name="referenceGroupName"></param>
        /// <param name="referenceGroupVersion"></param>
        /// <param name="refGroupInstance"></param>
        /// <remarks>
        /// Implementation of <see cref="Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupFactory.CreateReferenceGroup"/>
        /// </remarks>
        public void CreateReferenceGroup(string referenceGroupName, long referenceGroupVersion, ref IReferenceGroup refGroupInstance)
        {
            // The requested group name is not used; the instance always reports its own fixed
            // name, and the name assigned below is discarded by the property setter.
            StatusClassDefinitionReferenceGroup refGroup = new StatusClassDefinitionReferenceGroup();
            refGroup.ReferenceGroupName = "PropertySheetDefinitionGroup";
            // Only the version is taken from the caller, so the new group starts with no dataset
            // until data is submitted or imported.
            refGroup.ReferenceGroupVersion = referenceGroupVersion;
            refGroupInstance = refGroup;
        }

        /// <summary>
        /// Implementation of <see cref="Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupFactory.GetSupportedReferenceGroupType"/>
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// Implementation of <see cref="Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupFactory.GetSupportedReferenceGroupType"/>
        /// </remarks>
        public string GetSupportedReferenceGroupType()
        {
            // This type string must match the one returned by the serialiser and the reference
            // group so the host pairs them up.
            return "StatusClassDefinition";
        }

        /// <summary>
        /// Implementation of <see cref="Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupFactory.CreateReferenceGroup"/>
        /// </summary>
        /// <param name="refObject">The generic reference group object to use when creating the datatoken group.</param>
        /// <param name="refGroupInstance">The reference group instance which has been created for this reference group type.</param>
        /// <returns></returns>
        /// <remarks>
        /// Implementation of <see cref="Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupFactory.CreateReferenceGroup"/>
        /// </remarks>
        public bool CreateReferenceGroup(ReferenceGroupGenericObject refObject, out IReferenceGroup refGroupInstance)
        {
            // The import result is ignored and true is always returned, so a caller gets an
            // instance even when tables were missing; check IsValid on it.
            StatusClassDefinitionReferenceGroup refGroup = new StatusClassDefinitionReferenceGroup();
            refGroup.ImportFromReferenceGroupGenericObject(refObject);
            refGroupInstance = refGroup;
            return true;
        }
    }
}
