/*
 * Builds ShiftDefinitionReferenceGroup objects for callers, either from a name and version or by
 * importing a generic serialised object, and hands each back through a ref or out parameter.
 */
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common.ReferenceGroup;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.ReferenceGroup.ShiftDefinition;

namespace Lanbedex.Dralelix.ReferenceGroup
{
    /// <summary>
    /// The class that instantiates the master reference group objects
    /// and return to the calling program.
    /// </summary>
    public class ReferenceGroupFactory : Common.ReferenceGroup.Interfaces.IReferenceGroupFactory
    {
        /// <summary>
        /// Sets only the name and version on a new group, replacing whatever instance the caller
        /// passed in.
        /// </summary>
        public void CreateReferenceGroup(string referenceGroupName, long referenceGroupVersion, ref IReferenceGroup refGroupInstance)
        {
            ShiftDefinitionReferenceGroup obj = new ShiftDefinitionReferenceGroup();
            obj.ReferenceGroupName = referenceGroupName;
            obj.ReferenceGroupVersion = referenceGroupVersion;
            refGroupInstance = obj;
        }

        public string GetSupportedReferenceGroupType()
        {
            // The reference group type name that this factory serves.
            return "ShiftDefinition";
        }

        /// <summary>
        /// Returns true whenever the import finishes; if the import throws, the exception
        /// propagates and nothing is returned.
        /// </summary>
        public bool CreateReferenceGroup(ReferenceGroupGenericObject refObject, out IReferenceGroup refGroupInstance)
        {
            ShiftDefinitionReferenceGroup obj = new ShiftDefinitionReferenceGroup();
            obj.ImportFromReferenceGroupGenericObject(refObject);
            refGroupInstance = obj;
            return true;
        }
    }
}
