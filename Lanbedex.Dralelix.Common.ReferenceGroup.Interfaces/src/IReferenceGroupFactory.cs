using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    /// <summary>
    /// Creates reference groups of one type, either empty by name and version or filled from a
    /// generic object.
    /// </summary>
    public interface IReferenceGroupFactory
    {
        // Reference group Selector
        void CreateReferenceGroup(string referenceGroupName, Int64 referenceGroupVersion, ref IReferenceGroup refGroupInstance);

        // Get Supported Reference Group Type
        string GetSupportedReferenceGroupType();

        //Create a reference group object, passing a generic
        bool CreateReferenceGroup(ReferenceGroupGenericObject refObject,out IReferenceGroup refGroupInstance);
    }
}
