/*
 * Creates DataTokenReferenceGroup instances behind the IReferenceGroupFactory interface. It makes
 * either an empty group stamped with a name and version, or a group filled by importing a
 * ReferenceGroupGenericObject. The type string it reports equals
 * DataTokenConstants.GroupTypeDescription.
 */
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.ReferenceGroup
{
    public class ReferenceGroupFactory : Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupFactory
    {
        #region IReferenceGroupFactory Members

        /// <summary>
        /// Sets only the name and version on a newly constructed group before handing it out
        /// through ref.
        /// </summary>
        public void CreateReferenceGroup(string referenceGroupName, long referenceGroupVersion, ref IReferenceGroup refGroupInstance)
        {
            ReferenceGroup.DataTokenGroup.DataTokenReferenceGroup referenceGroup = new ReferenceGroup.DataTokenGroup.DataTokenReferenceGroup();
            referenceGroup.ReferenceGroupName = referenceGroupName;
            referenceGroup.ReferenceGroupVersion = referenceGroupVersion;
            refGroupInstance = referenceGroup;
        }

        public string GetSupportedReferenceGroupType()
        {
            return "DataTokenGroup";
        }

        /// <summary>
        /// The return value does not depend on the import, since true is returned unconditionally
        /// after ImportFromReferenceGroupGenericObject completes.
        /// </summary>
        public bool CreateReferenceGroup(Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ReferenceGroupGenericObject refObject, out Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroup refGroupInstance)
        {
            ReferenceGroup.DataTokenGroup.DataTokenReferenceGroup referenceGroup = new ReferenceGroup.DataTokenGroup.DataTokenReferenceGroup();
            referenceGroup.ImportFromReferenceGroupGenericObject(refObject);

            refGroupInstance = referenceGroup;
            return true;
        }


        #endregion
    }
}
