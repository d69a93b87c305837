using System;
using System.Collections.Generic;
using System.Data;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    // Serialiser interface - for serialising and deserialising reference
    // groups from a dataset into a reference group Object and vice versa
    public interface IReferenceGroupSerialiser
    {
       
        // Serialises a reference group to a dataset for storage
        void SerialiseReferenceGroupToDataset(IReferenceGroup refGroup, ref DataSet ds);
        // Reference group type
            string GetSupportedReferenceGroupType();

        // For a given reference group name and version return the DB query
        // suitable for
        void GetQueryStatements(string refGroupName, Int64 refGroupVersion,
            ref TableNameSQLStatementPair queryStatements);

        /// <summary>
        /// Single-string form of the same query.
        /// </summary>
        void GetQueryStatements(string refGroupName, Int64 refGroupVersion,
            ref string querySQL);

        // Deserialise from a dataset into a reference group object
        // This method will load into the reference group passed to it
        // and can be used for deserialising from the database, but
        // also is useful for constructing smoke tests

        void SerialiseDatasetToReferenceGroup(DataSet ds,
            ref IReferenceGroup refGroup);

        //Get the table definition
        void GetTableDefinition(string refGroupName, ref DataSet ds);


        // Get a delete statement list for the data group
        void GetDeleteQueryStrings(string refGroupName, Int64 referenceVersion,
            out System.Collections.SortedList deleteStatements);

        // Get the statements that insert the default reference data
        void GetDefaultRefDataStatements(out List<string> insertStatements);
    }

}
