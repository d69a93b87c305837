using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.ReferenceGroup.MainMenuGroup;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.ReferenceGroup
{
    /// <summary>
    /// This class is used by the Reference Group Factory to instantiate main menu reference groups.
    /// </summary>
    public class ReferenceGroupFactory : IReferenceGroupFactory
    {
        /// <summary>
        /// Makes an instance of the specified reference group. Will usually be called with just the name
        /// to get an empty reference groups, but can be called with a reference group object to get 
        /// a populated reference group instance.
        /// </summary>
        /// <param name="referenceGroupName">Name of the reference groups to make.</param>
        /// <param name="referenceGroupVersion">The reference group version</param>
        /// <param name="refGroupInstance">The instantiated reference group that can be returned.</param>
        public void CreateReferenceGroup(string referenceGroupName, long referenceGroupVersion, ref IReferenceGroup refGroupInstance)
        {

            // Only the version argument is used; the name is always set to "MainMenuGroup" and any
            // existing instance passed in by ref is replaced with an empty group.
            MainMenuReferenceGroup newInstance = new MainMenuReferenceGroup();
            newInstance.ReferenceGroupName = "MainMenuGroup";
            newInstance.ReferenceGroupVersion = referenceGroupVersion;
            refGroupInstance = newInstance;
        }

        /// <summary>
        /// Returns the type names reference groups that this factory supports.
        /// </summary>
        public string GetSupportedReferenceGroupType()
        {
            // This string has to match the name CreateReferenceGroup sets, or lookups by supported
            // type would not find the groups this factory makes.
            return "MainMenuGroup";
        }


        /// <summary>
        /// This method is called when a Ref Group instance is needed, but from a reference group object.
        /// Used by backup and restore.
        /// </summary>
        /// <param name="refObject">The object containing data to create a new reference group from.</param>
        /// <param name="refGroupInstance">Return the instance of the reference group that was created.</param>
        public bool CreateReferenceGroup(ReferenceGroupGenericObject refObject, out IReferenceGroup refGroupInstance)
        {
            MainMenuReferenceGroup newInstance = new MainMenuReferenceGroup();
            // Name, version and contents all come from refObject here, unlike the other overload,
            // which sets them directly.
            newInstance.ImportFromReferenceGroupGenericObject(refObject);

            refGroupInstance = newInstance;
            // Always reports success, because nothing in this overload checks whether the import
            // worked.
            return true;
        }
    }
}
