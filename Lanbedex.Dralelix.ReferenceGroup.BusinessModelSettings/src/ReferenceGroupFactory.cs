/*
 * Creates BusinessModelSettingsReferenceGroup instances, either empty for a given version or
 * filled from a generic serialised object. Both paths return the group through a ref or out
 * parameter, and GetSupportedReferenceGroupType gives the type name this factory answers for.
 */
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.ReferenceGroup.BusinessModelSettings;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.ReferenceGroup
{
    public class ReferenceGroupFactory:IReferenceGroupFactory
    {
        #region IReferenceGroupFactory Members

        /// <summary>
        /// The group is always named BusinessModelSettingsGroup whatever name is passed in; only
        /// the version is taken from the caller.
        /// </summary>
        public void CreateReferenceGroup(string referenceGroupName, long referenceGroupVersion, ref IReferenceGroup refGroupInstance)
        {
            IReferenceGroup refGroup = new BusinessModelSettingsReferenceGroup();
            refGroup.ReferenceGroupName = "BusinessModelSettingsGroup";
            refGroup.ReferenceGroupVersion = referenceGroupVersion;
            refGroupInstance = refGroup;
        }

        public string GetSupportedReferenceGroupType()
        {
            return "BusinessModelSettingsGroup";
        }

        #endregion

        #region IReferenceGroupFactory Members

        /// <summary>
        /// Returns true whenever ImportFromReferenceGroupGenericObject returns without throwing. If
        /// the import throws, the exception reaches the caller and refGroupInstance is never
        /// assigned.
        /// </summary>
        public bool CreateReferenceGroup(ReferenceGroupGenericObject refObject, out IReferenceGroup refGroupInstance)
        {
                // deserialise the data into our custom reference group
                BusinessModelSettingsReferenceGroup newRefGroup = new BusinessModelSettingsReferenceGroup();
                newRefGroup.ImportFromReferenceGroupGenericObject(refObject);
                refGroupInstance = newRefGroup;  
                return true;
        }


        #endregion
    }
}
