/*
 * Creates property-sheet reference groups and returns them through the IReferenceGroup interface,
 * either empty with a given version or filled from a serialised generic object.
 * GetSupportedReferenceGroupType reports the same type name that the first overload stamps on the
 * groups it creates.
 */
using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.ReferenceGroup
{
	public class ReferenceGroupFactory : Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroupFactory
	{
		public void CreateReferenceGroup(System.String referenceGroupName,
										 System.Int64 referenceGroupVersion,
										 ref Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroup refGroupInstance)
		{
			PropertySheetGroup.PropertySheetReferenceGroup newReferenceGroup = new PropertySheetGroup.PropertySheetReferenceGroup();
            // The group name is set to the fixed type string that GetSupportedReferenceGroupType
            // returns, whatever referenceGroupName holds.
            newReferenceGroup.ReferenceGroupName = "PropertySheetDefinitionGroup";
			newReferenceGroup.ReferenceGroupVersion = referenceGroupVersion;
			
			refGroupInstance = (Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroup)newReferenceGroup;
		}

        public System.String GetSupportedReferenceGroupType()
        {
            return "PropertySheetDefinitionGroup";
        }

		#region CreateReferenceGroup method
		/// <summary>
		/// All group contents come from ImportFromReferenceGroupGenericObject. Every path that
		/// finishes returns true, and an exception from the import leaves this method without a
		/// result.
		/// </summary>
		public System.Boolean CreateReferenceGroup(ReferenceGroupGenericObject refObject,
												out Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroup refGroupInstance)
		{
			PropertySheetGroup.PropertySheetReferenceGroup newReferenceGroup = new PropertySheetGroup.PropertySheetReferenceGroup();
            newReferenceGroup.ImportFromReferenceGroupGenericObject(refObject);

            refGroupInstance = (Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IReferenceGroup)newReferenceGroup;

            return true;
		}
		#endregion

	}
}
