using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    /// <summary>
    /// IReferenceGroup defines basic functionality common to all reference groups
    /// </summary>
    public interface IReferenceGroup
    {

        /// <summary>
        /// Reference Group Name
        /// As programmers we don't always want to use the friendly
        /// name as a string, this gives us an easy route to a string
        /// version - it would be nice to be able to use to strongly connect 
        /// a source code file to it's database location as well as what we 
        /// can do with reflection...
        /// </summary>
        string ReferenceGroupName
        {
            // Name and version together identify one stored copy of a group.
            get;
            set;
        }

        long ReferenceGroupVersion
        {
            // Numeric version. ReferenceGroupVersionDate gives the same version as a date and
            // time.
            get;
            set;
        }
        // datetime representation of the version
        DateTime ReferenceGroupVersionDate
        {
            get;
            set;
        }

        string ReferenceGroupType
        {
            // Read-only type string, which factories and serialisers match through
            // GetSupportedReferenceGroupType.
            get;
        }
        
        //Access to unique key
        string UniqueKey
        {
            // Read-only key that identifies this group.
            get;
        }

        // Is the group empty?
        bool GroupIsEmpty();

        #region checksum
         /// <summary>
         /// Read-only checksum, used to compare groups.
         /// </summary>
         Int64 Checksum
        {
            get;
        }
        #endregion

        //Export to generic object
        bool ExportToReferenceGroupGenericObject(out ReferenceGroupGenericObject genericRefObject);
        
        //Import from generic object
        bool ImportFromReferenceGroupGenericObject(ReferenceGroupGenericObject genericRefObject);

        // Access a list of associated reference groups
        // -- when we do a backup or before executing a group version switch, we
        // need to know the corresponding reference groups for all versions of the
        // reference group that we have loaded...
        bool GetAssociatedReferenceGroups(out List<ReferenceGroupNameTypePair> associatedGroups);

        // Standard interface to post-validate a reference group - used during comparison
        // operations and import to check that references are intact and data structures are valid...
        ReferenceGroupValidationResult IsValid();
	}
}
