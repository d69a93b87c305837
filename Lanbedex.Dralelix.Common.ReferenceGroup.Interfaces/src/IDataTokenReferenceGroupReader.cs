using System.Collections;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{

    //***********************************************************************
    // Token object reference groups
    //
    // Token references are implimented by means of DataToken objects.  These
    // are token specific
    //
    public interface IDataTokenReferenceGroupReader : IReferenceGroup
    {
        // Active list related methods
        void GetActiveListNames(ref ArrayList activeListNames);
        /// <summary>
        /// Returns false when the list name is unknown. The ref SortedList is supplied by the
        /// caller.
        /// </summary>
        bool GetActiveListContents(string activeListName, ref SortedList contents);
        /// <summary>
        /// Typed overload that gives the list contents as strings.
        /// </summary>
        bool GetActiveListContents(string activeListName, out System.Collections.Generic.List<string> contents);

        // Get the attribute names
        // Provided mainly for serialisation purposes
        void GetSupportedAttributeNames(ref ArrayList attributeNames);
        /// <summary>
        /// Dynamic and static names are split from the full set, for serialisation that treats the
        /// two kinds apart.
        /// </summary>
        void GetSupportedDynamicAttributeNames(ref ArrayList attributeNames);
        void GetSupportedStaticAttributeNames(ref ArrayList attributeNames);
    }
}
