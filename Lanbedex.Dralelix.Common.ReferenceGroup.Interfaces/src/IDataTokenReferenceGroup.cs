using System;
using System.Collections;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    //***********************************************************************
    // Token object reference groups
    //
    // Token references are implimented by means of DataToken objects.  These
    // are token specific
    //
	public interface IDataTokenReferenceGroup : IDataTokenReferenceGroupReader, IReferenceGroup
    {
        /// <summary>
        /// Factory for tokens of this group. The group name and version passed in become the
        /// token's TokenGroupName and TokenGroupVersion.
        /// </summary>
        IDataToken CreateDataTokenObject(string tokenCode, long tokenId, string referenceGroupName, string defaultDescription, string defaultAbbreviation, Int64 referenceGroupVersion);

        // Query methods
        void GetAllTokenCodes(out ArrayList tokenCodes);
        /// <summary>
        /// Same codes as the ArrayList overload, returned as a typed list.
        /// </summary>
        void GetAllTokenCodes(out System.Collections.Generic.List<string> tokenCodes);
        /// <summary>
        /// Passed by ref, so the caller supplies the list and the method fills it.
        /// </summary>
        void GetAllTokenObjects(ref ArrayList tokenObjects);
        /// <summary>
        /// Returns false when no token has this code. The out token must then not be used.
        /// </summary>
        bool GetTokenObject(string tokenCode, out IDataToken token);

        /// <summary>
        /// Stores the token under its TokenCode.
        /// </summary>
        void StoreTokenObject(IDataToken token);

        // Get the data type of an attribute
        int GetAttributeDataType(string attributeName);

        //New methods for data token attribute definition  management
        bool GetAttributeDefinition(string attributeName, out DataTokenAttributeDefinition attributeDef);
        /// <summary>
        /// Returns false when the definition was not stored.
        /// </summary>
        bool StoreAttributeDefinition(DataTokenAttributeDefinition attributeDef);
        /// <summary>
        /// Returns false when no definitions could be returned.
        /// </summary>
        bool GetAllAttributeDefinitions(out List<DataTokenAttributeDefinition> attributesDefinitions);

        // When did the cache get updated (this was the time of the last update...)
        DateTime LastDateTimeUpdated
        {
            // Time of the last cache update. Callers can compare it to see whether the cache
            // changed.
            get;
            set;
        }

        /// <summary>
        /// Registers a new active list name, which tokens can then join through AddToActiveList.
        /// </summary>
        void AddActiveList(string activeListName);


    }
}
