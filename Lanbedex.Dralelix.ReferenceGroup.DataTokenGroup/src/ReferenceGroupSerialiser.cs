using Lanbedex.Dralelix.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.ReferenceGroup.DataTokenGroup;
using DataTokenGroup = Lanbedex.Dralelix.ReferenceGroup.DataTokenGroup;

namespace Lanbedex.Dralelix.ReferenceGroup
{
    /// <summary>
    /// This class knows how to serialise a data token group object to a dataset,
    /// how to populate it from a dataset, and how to build the table definitions
    /// and sql statements for a data token group.
    /// </summary>
    public class ReferenceGroupSerialiser : IReferenceGroupSerialiser
    {
        /// <summary>
        /// Serialise the reference group to a dataset.
        /// </summary>
        /// <param name="refGroup">
        /// The reference group that is to be serialised into a dataset.
        /// </param>
        /// <param name="ds">
        /// The data set that will receive the serialised reference group contents.
        /// This should have tables already created using the expectations of this reference group.
        /// </param>
        public void SerialiseReferenceGroupToDataset(IReferenceGroup refGroup, ref DataSet ds)
        {
            // Check that we are able to convert the dynamic reference group into the type that we know.
            DataTokenGroup.DataTokenReferenceGroup dataTokenRefGroup = (DataTokenGroup.DataTokenReferenceGroup)refGroup;
            // The cast throws InvalidCastException when the group is not a
            // DataTokenReferenceGroup. The group object fills the dataset itself, so the dataset
            // should already hold the tables built by GetTableDefinition for this group name.
            dataTokenRefGroup.RetrieveObjectDataSet(ref ds);
        }

        /// <summary>
        /// Retrieves a string that identifies this class as a serialiser 
        /// object for a reference group of type 'DataTokenGroup'.
        /// </summary>
        /// <returns>
        /// A string that identifies this class as a serialiser 
        /// object for a reference group of type 'DataTokenGroup'.
        /// </returns>
        public string GetSupportedReferenceGroupType()
        {
            return "DataTokenGroup";
        }

        /// <summary>
        /// This function retrieves the query statements that retrieve the information
        /// required to create a DataTokenGroup.
        /// </summary>
        /// <param name="refGroupName">
        /// The name of the reference group that we will construct the query statements with.
        /// </param>
        /// <param name="querySQL">
        /// The string representation of the sql query statement for this reference group.
        /// This will be the concatenation of all the statements contained in the collection <c>queryStatements</c>.
        /// </param>
        public void GetQueryStatements(string refGroupName, long refGroupVersion, ref string querySQL)
        {
            // This is a fresh collection, and the overload below clears it anyway. The string form
            // is built entirely from it.
            TableNameSQLStatementPair queryStatements = new TableNameSQLStatementPair();
            GetQueryStatements(refGroupName, refGroupVersion, ref queryStatements);
            // The statements are wrapped in one transaction block, so all the reads for a version
            // run as one batch. Each statement sits on its own line between the begin and the
            // commit.
            querySQL = "Begin Transaction\n";
            // The batch follows whatever order the collection yields its values in. When the
            // collection is empty, the result is just the begin and commit lines.
            foreach (string statement in queryStatements.Values)
                querySQL += statement + "\n";
            querySQL += "Commit;\n";
        }

        /// <summary>
        /// This function retrieves the query statements that retrieve the information
        /// required to create a DataTokenGroup.
        /// </summary>
        /// <param name="refGroupName">
        /// The name of the reference group that we will construct the query statements with.
        /// </param>
        /// <param name="queryStatements">
        /// The collection of sql query statements for this reference group.
        /// This is a collection of string objects that represent the SQL statements.
        /// </param>
        public void GetQueryStatements(string refGroupName, long refGroupVersion, ref TableNameSQLStatementPair queryStatements)
        {
            string querySQL = "";
            string tableName = "";
            /* 1. Clear the query statements collection. */
            queryStatements.Clear();

            /* 2. Create query statements to retrieve all the information associated with a new version of a data token group. */
            ArrayList tableList = new ArrayList();

            /* 2.1. Get all the metadata tables. */
            tableList.Add(DataTokenConstants.DataTokenGroupTable.metadataTable);
            // The tables are listed parents first: metadata, then master, then the tables that
            // hang off tokens and attributes. The select statements are added in this same order.
            tableList.Add(DataTokenConstants.DataTokenGroupTable.masterTable);
            tableList.Add(DataTokenConstants.DataTokenGroupTable.localisedDescription);
            tableList.Add(DataTokenConstants.DataTokenGroupTable.activeListsDefinition);
            tableList.Add(DataTokenConstants.DataTokenGroupTable.activeListContents);
            tableList.Add(DataTokenConstants.DataTokenGroupTable.attributeDefinition);
            tableList.Add(DataTokenConstants.DataTokenGroupTable.staticAttributeValue);
            tableList.Add(DataTokenConstants.DataTokenGroupTable.pointSet);
            tableList.Add(DataTokenConstants.DataTokenGroupTable.imageData);

            /* 2.2. Get the data from each of the tables using and sql statement. */
            foreach (DataTokenConstants.DataTokenGroupTable table in tableList)
            {
                tableName = DataTokenConstants.GetTableName(table, refGroupName);
                // Every column of one version is read, so the rows match the layout from
                // GetTableDefinition. The table name is bracketed because it is built from the
                // group name. For example, with version 7 the condition is "ReferenceGroupVersion
                // = 7".
                querySQL = " SELECT * FROM [" + tableName + "] WHERE ReferenceGroupVersion = " + refGroupVersion;
                // Each entry is keyed by the table name, so each table contributes one statement.
                queryStatements.Add(tableName, querySQL);
            }
        }

        /// <summary>
        /// Convert the data set back to the data token reference group.
        /// </summary>
        /// <param name="ds">
        /// The data set that contains the information that represents the 
        /// data token reference group.
        /// </param>
        /// <param name="refGroup">
        /// The data token reference group that is to be populated with the 
        /// data from the dataset.
        /// </param>
        public void SerialiseDatasetToReferenceGroup(DataSet ds, ref IReferenceGroup refGroup)
        {
            try
            {
                // Only a DataTokenReferenceGroup can be populated here. Any other implementation
                // fails at this cast and reaches the catch below.
                DataTokenGroup.DataTokenReferenceGroup dataTokenRefGroup = (DataTokenGroup.DataTokenReferenceGroup)refGroup;
                // The dataset is handed to the group object, which reads its own rows. The table
                // layout must therefore match the one produced by GetTableDefinition.
                dataTokenRefGroup.SubmitObjectDataSet(ds);
                // This assigns back the same object that came in. It is the same instance the
                // caller passed, now populated.
                refGroup = (IReferenceGroup)dataTokenRefGroup;
            }
            catch (Exception ex)
            {
                // The failure is written to the trace and then rethrown, so the caller still sees
                // the exception and the group may be left partly populated.
                MMTrace.TraceError("Error serialising data token data into reference group: " + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// This function returns the data set template for the reference group named.
        /// </summary>
        /// <param name="refGroupName">
        /// The reference group name that is used to construct the names of the tables.
        /// </param>
        /// <param name="ds">
        /// The data set that is to have all the tables and columns created for this reference group.
        /// </param>
        public void GetTableDefinition(string refGroupName, ref DataSet ds)
        {
            string tableName = "";
            // This starts from an empty table collection, so calling it twice on one dataset does
            // not leave duplicate tables behind.
            ds.Tables.Clear();

            /* 1. Create the 'metadata' table. */
            tableName = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.metadataTable, refGroupName);
            // Every table is added before any relation is created. CreateForeignKeyRelationships
            // looks each table up by name and needs both ends of each link present.
            DataTable dt = new DataTable(tableName);
            CreateMetadataTable(ref dt);
            ds.Tables.Add(dt);

            /* 2. Create the 'master token list' table. */
            tableName = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.masterTable, refGroupName);
            dt = new DataTable(tableName);
            CreateMasterTable(ref dt);
            ds.Tables.Add(dt);

            /* 3. Create the 'localised description' table of descriptions, for each language supported. */
            tableName = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.localisedDescription, refGroupName);
            dt = new DataTable(tableName);
            CreateLocalisedDescriptionTable(ref dt);
            ds.Tables.Add(dt);

            /* 4. Create the 'active list' tables. */
            /* 4.1. Create the 'active list definition' table. */
            tableName = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.activeListsDefinition, refGroupName);
            dt = new DataTable(tableName);
            CreateActiveListTable(ref dt);
            ds.Tables.Add(dt);

            /* 4.2. Create the 'active list contents' table. */
            tableName = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.activeListContents, refGroupName);
            dt = new DataTable(tableName);
            CreateActiveListContentsTable(ref dt);
            ds.Tables.Add(dt);

            /* 5. Create the 'attribute' tables. */
            /* 5.1. Create the 'Attribute Definition' table. */
            tableName = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.attributeDefinition, refGroupName);
            dt = new DataTable(tableName);
            CreateAttributeDefinitionTable(ref dt);
            ds.Tables.Add(dt);

            /* 5.2. Create the 'Static Attribute Value' table. */
            tableName = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.staticAttributeValue, refGroupName);
            dt = new DataTable(tableName);
            CreateStaticAttributeValueTable(ref dt);
            ds.Tables.Add(dt);

            /* 5.3. Create the 'Point Set' table. */
            tableName = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.pointSet, refGroupName);
            dt = new DataTable(tableName);
            CreatePointSetTable(ref dt);
            ds.Tables.Add(dt);

            /* 5.4. Create the ImageData table. */
            tableName = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.imageData, refGroupName);
            dt = new DataTable(tableName);
            CreateImageDataTable(ref dt);
            ds.Tables.Add(dt);

            /* 6 Create the foreign key constraints. */
            CreateForeignKeyRelationships(refGroupName, ref ds);
        }

        /// <summary>
        /// Create the foreign key relationships that exist between the database tables.
        /// </summary>
        /// <param name="refGroupName">
        /// The reference group name that is used to extract the table names.
        /// </param>
        /// <param name="ds">
        /// The dataset that refers to the tables.
        /// </param>
        void CreateForeignKeyRelationships(string refGroupName, ref DataSet ds)
        {
            string parentTable = "";
            string childTable = "";

            /* Create  the foreign keys. */
            DataColumn[] parentTableKeys = new DataColumn[1];
            DataColumn[] childTableKeys = new DataColumn[1];

            /* 1. Create the relationship between tables - Metadata and Master. */
            parentTable = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.metadataTable, refGroupName);
            childTable = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.masterTable, refGroupName);
            // Each relation pairs key columns by position, so slot 0 of the parent must hold the
            // same meaning as slot 0 of the child. A table or column missing from the dataset
            // gives null here.
            parentTableKeys[0] = ds.Tables[parentTable].Columns["ReferenceGroupVersion"];
            childTableKeys[0] = ds.Tables[childTable].Columns["ReferenceGroupVersion"];

            // Metadata is the root. Every master row must point at a metadata row with the same
            // version.
            DataRelation dr = DatasetCreatorHelper.CreateForeignKeyRelation(parentTable, childTable, parentTableKeys, childTableKeys);
            ds.Relations.Add(dr);

            /* 2. Create the relationship between tables - Master and Description. */
            parentTable = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.masterTable, refGroupName);
            childTable = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.localisedDescription, refGroupName);
            // The arrays are reallocated because this link and the ones after it use two or three
            // key columns instead of one.
            parentTableKeys = new DataColumn[2];
            childTableKeys = new DataColumn[2];

            parentTableKeys[0] = ds.Tables[parentTable].Columns["ReferenceGroupVersion"];
            // A token is identified by version plus TokenId, which matches the master primary key.
            // A description, active list entry or static value cannot exist for a token that is
            // absent from master.
            parentTableKeys[1] = ds.Tables[parentTable].Columns["TokenId"];
            childTableKeys[0] = ds.Tables[childTable].Columns["ReferenceGroupVersion"];
            childTableKeys[1] = ds.Tables[childTable].Columns["TokenId"];

            dr = DatasetCreatorHelper.CreateForeignKeyRelation(parentTable, childTable, parentTableKeys, childTableKeys);
            ds.Relations.Add(dr);

            /* 3. Create the relationship between tables - Master and ActiveListContents. */
            parentTable = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.masterTable, refGroupName);
            childTable = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.activeListContents, refGroupName);
            parentTableKeys = new DataColumn[2];
            childTableKeys = new DataColumn[2];

            parentTableKeys[0] = ds.Tables[parentTable].Columns["ReferenceGroupVersion"];
            parentTableKeys[1] = ds.Tables[parentTable].Columns["TokenId"];
            childTableKeys[0] = ds.Tables[childTable].Columns["ReferenceGroupVersion"];
            childTableKeys[1] = ds.Tables[childTable].Columns["TokenId"];

            dr = DatasetCreatorHelper.CreateForeignKeyRelation(parentTable, childTable, parentTableKeys, childTableKeys);
            ds.Relations.Add(dr);

            /* 4. Create the relationship between tables - Master and StaticAttributeValue. */
            parentTable = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.masterTable, refGroupName);
            childTable = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.staticAttributeValue, refGroupName);
            parentTableKeys = new DataColumn[2];
            childTableKeys = new DataColumn[2];

            parentTableKeys[0] = ds.Tables[parentTable].Columns["ReferenceGroupVersion"];
            parentTableKeys[1] = ds.Tables[parentTable].Columns["TokenId"];
            childTableKeys[0] = ds.Tables[childTable].Columns["ReferenceGroupVersion"];
            childTableKeys[1] = ds.Tables[childTable].Columns["TokenId"];

            dr = DatasetCreatorHelper.CreateForeignKeyRelation(parentTable, childTable, parentTableKeys, childTableKeys);
            ds.Relations.Add(dr);

            /* 5. Create the relationship between tables - AttributeDefinition and StaticAttributeValue. */
            parentTable = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.attributeDefinition, refGroupName);
            childTable = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.staticAttributeValue, refGroupName);
            parentTableKeys = new DataColumn[2];
            childTableKeys = new DataColumn[2];

            parentTableKeys[0] = ds.Tables[parentTable].Columns["ReferenceGroupVersion"];
            // Attribute values are tied to their definition by version plus AttributeName, as well
            // as to their token. A value row therefore needs both a definition and a master row.
            parentTableKeys[1] = ds.Tables[parentTable].Columns["AttributeName"];
            childTableKeys[0] = ds.Tables[childTable].Columns["ReferenceGroupVersion"];
            childTableKeys[1] = ds.Tables[childTable].Columns["AttributeName"];

            dr = DatasetCreatorHelper.CreateForeignKeyRelation(parentTable, childTable, parentTableKeys, childTableKeys);
            ds.Relations.Add(dr);

            /* 6. Create the relationship between tables - ActiveListsDefinition and ActiveListContents. */
            parentTable = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.activeListsDefinition, refGroupName);
            childTable = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.activeListContents, refGroupName);
            parentTableKeys = new DataColumn[2];
            childTableKeys = new DataColumn[2];

            parentTableKeys[0] = ds.Tables[parentTable].Columns["ReferenceGroupVersion"];
            // An active list entry must name a list that is defined in the same version.
            parentTableKeys[1] = ds.Tables[parentTable].Columns["ActiveListName"];
            childTableKeys[0] = ds.Tables[childTable].Columns["ReferenceGroupVersion"];
            childTableKeys[1] = ds.Tables[childTable].Columns["ActiveListName"];

            dr = DatasetCreatorHelper.CreateForeignKeyRelation(parentTable, childTable, parentTableKeys, childTableKeys);
            ds.Relations.Add(dr);

            /* 7. Create the relationship between tables - StaticAttributeValue and PointSet. */
            parentTable = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.staticAttributeValue, refGroupName);
            childTable = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.pointSet, refGroupName);
            parentTableKeys = new DataColumn[3];
            childTableKeys = new DataColumn[3];

            // The three columns follow the same order as the static attribute value primary key:
            // version, attribute, token. Points exist only for a token and attribute that have a
            // static value row.
            parentTableKeys[0] = ds.Tables[parentTable].Columns["ReferenceGroupVersion"];
            parentTableKeys[1] = ds.Tables[parentTable].Columns["AttributeName"];
            parentTableKeys[2] = ds.Tables[parentTable].Columns["TokenId"];
            childTableKeys[0] = ds.Tables[childTable].Columns["ReferenceGroupVersion"];
            childTableKeys[1] = ds.Tables[childTable].Columns["AttributeName"];
            childTableKeys[2] = ds.Tables[childTable].Columns["TokenId"];

            dr = DatasetCreatorHelper.CreateForeignKeyRelation(parentTable, childTable, parentTableKeys, childTableKeys);
            ds.Relations.Add(dr);
        }

        /// <summary>
        /// This function creates the 'metadata' table.
        /// </summary>
        /// <param name="dt">
        /// The table that receives the columns of the 'metadata' table.
        /// </param>
        void CreateMetadataTable(ref DataTable dt)
        {
            DataColumn[] keyColumns = new DataColumn[1];
            // The column is passed together with its slot in the key array. The primary key added
            // at the end of the method uses that array.
            DatasetCreatorHelper.AddColumn(dt, "ReferenceGroupVersion", "System.Int64", keyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, "LastUpdateDateTime", "System.DateTime", false);
            // Both user and machine allow null and are limited to 1000 characters. Only
            // LastUpdateDateTime is required here.
            DatasetCreatorHelper.AddColumn(dt, "LasUpdateUser", "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(dt, "LastUpdateMachine", "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(dt, "CreateDateTime", "System.DateTime", true);

            // The final argument true makes this unique constraint the primary key. The name is
            // built as "PK_" followed by the table name, so it stays unique across the tables of
            // one dataset.
            dt.Constraints.Add("PK_" + dt.TableName, keyColumns, true);
        }

        /// <summary>
        /// This function creates the 'master' table.
        /// </summary>
        /// <param name="dt">
        /// The table that receives the columns of the 'master' table.
        /// </param>
        void CreateMasterTable(ref DataTable dt)
        {
            DataColumn[] keyColumns = new DataColumn[2];
            DatasetCreatorHelper.AddColumn(dt, "ReferenceGroupVersion", "System.Int64", keyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, "TokenId", "System.Int64", keyColumns, 1);
            // TokenCode is not part of the key. Tokens are keyed by their numeric id, and the code
            // is made unique separately below.
            DatasetCreatorHelper.AddColumn(dt, "TokenCode", "System.String", DatabaseFieldLengths.CodeFieldLength, false);
            DatasetCreatorHelper.AddColumn(dt, "DefaultDescription", "System.String", DatabaseFieldLengths.DescriptionFieldLength, false);
            DatasetCreatorHelper.AddColumn(dt, "DefaultAbbreviation", "System.String", DatabaseFieldLengths.DescriptionFieldLength, false);
            dt.Constraints.Add("PK_" + dt.TableName, keyColumns, true);

            DataColumn[] uniqueColumns = new DataColumn[2];
            uniqueColumns[0] = dt.Columns["ReferenceGroupVersion"];
            uniqueColumns[1] = dt.Columns["TokenCode"];
            string constraintName = "UC_" + dt.TableName + "_ReferenceGroupVersion_TokenCode";
            // The false argument makes this a plain unique constraint rather than a second primary
            // key. A code may appear once per version. For example, version 3 and version 4 can
            // each hold the same code, but version 3 cannot hold it twice.
            dt.Constraints.Add(constraintName, uniqueColumns, false);
        }

        /// <summary>
        /// This function creates the 'description' table.
        /// </summary>
        /// <param name="dt">
        /// The table that receives the columns of the 'description' table.
        /// </param>
        void CreateLocalisedDescriptionTable(ref DataTable dt)
        {
            DataColumn[] keyColumns = new DataColumn[3];
            DatasetCreatorHelper.AddColumn(dt, "ReferenceGroupVersion", "System.Int64", keyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, "TokenId", "System.Int64", keyColumns, 1);
            // Locale is part of the key, so each token has at most one description row per locale
            // in a version. The default text itself lives on the master row.
            DatasetCreatorHelper.AddColumn(dt, "Locale", "System.String", DatabaseFieldLengths.LocaleFieldLength, keyColumns, 2);
            DatasetCreatorHelper.AddColumn(dt, "Description", "System.String", DatabaseFieldLengths.DescriptionFieldLength, false);
            DatasetCreatorHelper.AddColumn(dt, "Abbreviation", "System.String", DatabaseFieldLengths.DescriptionFieldLength, false);

            dt.Constraints.Add("PK_" + dt.TableName, keyColumns, true);
        }

        /// <summary>
        /// This function creates the 'active list' table.
        /// </summary>
        /// <param name="dt">
        /// The table that receives the columns of the 'active list' table.
        /// </param>
        void CreateActiveListTable(ref DataTable dt)
        {
            DataColumn[] keyColumns = new DataColumn[2];
            DatasetCreatorHelper.AddColumn(dt, "ReferenceGroupVersion", "System.Int64", keyColumns, 0);
            // An active list is identified only by its name within a version and has no further
            // columns. Its members are held in the contents table.
            DatasetCreatorHelper.AddColumn(dt, "ActiveListName", "System.String", DatabaseFieldLengths.ActiveListNameLength, keyColumns, 1);
            dt.Constraints.Add("PK_" + dt.TableName, keyColumns, true);
        }

        /// <summary>
        /// This function creates the 'active list contents' table.
        /// </summary>
        /// <param name="dt">
        /// The table that receives the columns of the 'active list contents' table.
        /// </param>
        void CreateActiveListContentsTable(ref DataTable dt)
        {
            DataColumn[] keyColumns = new DataColumn[3];
            DatasetCreatorHelper.AddColumn(dt, "ReferenceGroupVersion", "System.Int64", keyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, "ActiveListName", "System.String", DatabaseFieldLengths.ActiveListNameLength, keyColumns, 1);
            // Including TokenId in the key lets one token belong to many lists, but only once per
            // list.
            DatasetCreatorHelper.AddColumn(dt, "TokenId", "System.Int64", keyColumns, 2);
            dt.Constraints.Add("PK_" + dt.TableName, keyColumns, true);
        }

        /// <summary>
        /// This function creates the 'attribute definition' table.
        /// </summary>
        /// <param name="dt">
        /// The table that receives the columns of the 'attribute definition' table.
        /// </param>
        void CreateAttributeDefinitionTable(ref DataTable dt)
        {
            DataColumn[] keyColumns = new DataColumn[2];
            DatasetCreatorHelper.AddColumn(dt, "ReferenceGroupVersion", "System.Int64", keyColumns, 0);
            // AttributeName uses the code length, and the static value, point set and image tables
            // use the same length. This keeps the linked key columns the same size.
            DatasetCreatorHelper.AddColumn(dt, "AttributeName", "System.String", DatabaseFieldLengths.CodeFieldLength, keyColumns, 1);
            DatasetCreatorHelper.AddColumn(dt, "DataType", "System.Int32", false);
            DatasetCreatorHelper.AddColumn(dt, "LookupType", "System.Int32", false);
            // The associated group and list allow null, as do the numeric limits and defaults.
            // They only apply to some data types and lookup types.
            DatasetCreatorHelper.AddColumn(dt, "AssociatedDataTokenGroup", "System.String", DatabaseFieldLengths.CodeFieldLength, true);
            DatasetCreatorHelper.AddColumn(dt, "AssociatedActiveList", "System.String", DatabaseFieldLengths.CodeFieldLength, true);
            DatasetCreatorHelper.AddColumn(dt, "NumericMinimum", "System.Double", true);
            DatasetCreatorHelper.AddColumn(dt, "NumericMaximum", "System.Double", true);
            DatasetCreatorHelper.AddColumn(dt, "NumericDecimalPlaces", "System.Int32", true);
            DatasetCreatorHelper.AddColumn(dt, "NumericDefaultValue", "System.Double", true);
            DatasetCreatorHelper.AddColumn(dt, "NumericInterval", "System.Double", true);
            DatasetCreatorHelper.AddColumn(dt, "TextDefaultValue", "System.String", DatabaseFieldLengths.AttributeValueLength, true);
            // These three flags are stored as Int16 rather than Boolean and are always required.
            DatasetCreatorHelper.AddColumn(dt, "IsDynamicAttribute", "System.Int16", false);
            DatasetCreatorHelper.AddColumn(dt, "AllowFreeFormEntry", "System.Int16", false);
            DatasetCreatorHelper.AddColumn(dt, "ValidateFreeFormEntry", "System.Int16", false);

            dt.Constraints.Add("PK_" + dt.TableName, keyColumns, true);
        }

        /// <summary>
        /// This function creates the 'static attribute value' table.
        /// </summary>
        /// <param name="dt">
        /// The table that receives the columns of the 'static attribute value' table.
        /// </param>
        void CreateStaticAttributeValueTable(ref DataTable dt)
        {
            DataColumn[] keyColumns = new DataColumn[3];
            DatasetCreatorHelper.AddColumn(dt, "ReferenceGroupVersion", "System.Int64", keyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, "AttributeName", "System.String", DatabaseFieldLengths.CodeFieldLength, keyColumns, 1);
            DatasetCreatorHelper.AddColumn(dt, "TokenId", "System.Int64", keyColumns, 2);
            // Either the numeric or the text value may be null, because one row carries whichever
            // form the attribute's data type uses.
            DatasetCreatorHelper.AddColumn(dt, "NumericValue", "System.Double", true);
            DatasetCreatorHelper.AddColumn(dt, "TextValue", "System.String", DatabaseFieldLengths.AttributeValueLength, true);

            dt.Constraints.Add("PK_" + dt.TableName, keyColumns, true);
        }

        /// <summary>
        /// This function creates the 'point set' table.
        /// </summary>
        /// <param name="dt">
        /// The table that receives the columns of the 'point set' table.
        /// </param>
        void CreatePointSetTable(ref DataTable dt)
        {
            DataColumn[] keyColumns = new DataColumn[4];
            DatasetCreatorHelper.AddColumn(dt, "ReferenceGroupVersion", "System.Int64", keyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, "AttributeName", "System.String", DatabaseFieldLengths.CodeFieldLength, keyColumns, 1);
            DatasetCreatorHelper.AddColumn(dt, "TokenId", "System.Int64", keyColumns, 2);
            // Sequence completes the key, so one token and attribute pair can hold many points,
            // each with a distinct sequence number.
            DatasetCreatorHelper.AddColumn(dt, "Sequence", "System.Int64", keyColumns, 3);
            // All three coordinates are required, so a two-dimensional point still needs a Z
            // value.
            DatasetCreatorHelper.AddColumn(dt, "XCoord", "System.Double", false);
            DatasetCreatorHelper.AddColumn(dt, "YCoord", "System.Double", false);
            DatasetCreatorHelper.AddColumn(dt, "ZCoord", "System.Double", false);
            dt.Constraints.Add("PK_" + dt.TableName, keyColumns, true);
        }

        /// <summary>
        /// This function creates the 'image data' table.
        /// </summary>
        /// <param name="dt">
        /// The table that receives the columns of the 'image data' table.
        /// </param>
        public void CreateImageDataTable(ref DataTable dt)
        {
            // Image rows share the static value key of version, attribute and token. This allows
            // at most one image per token and attribute.
            DataColumn[] keyColumns = new DataColumn[3];
            DatasetCreatorHelper.AddColumn(dt, "ReferenceGroupVersion", "System.Int64", keyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, "AttributeName", "System.String", DatabaseFieldLengths.CodeFieldLength, keyColumns, 1);
            DatasetCreatorHelper.AddColumn(dt, "TokenId", "System.Int64", keyColumns, 2);
            // The image bytes may be null, while height, width and pixel format are always
            // required.
            DatasetCreatorHelper.AddColumn(dt, "ImageData", "System.Byte[]", true);
            DatasetCreatorHelper.AddColumn(dt, "ImageHeight", "System.Int32", false);
            DatasetCreatorHelper.AddColumn(dt, "ImageWidth", "System.Int32", false);
            DatasetCreatorHelper.AddColumn(dt, "PixelFormat", "System.Int32", false);

            dt.Constraints.Add("PK_" + dt.TableName, keyColumns, true);
        }

        /// <summary>
        /// Return the sql strings that delete the specified reference group instance.
        /// </summary>
        /// <param name="refGroupName">The name of the reference group we are retrieving the sql for.</param>
        /// <param name="deleteStatements">The sql commands, keyed by table name, that delete all the entities from the database with the reference 
        /// version specified.</param>
        public void GetDeleteQueryStrings(string refGroupName, long referenceVersion, out SortedList deleteStatements)
        {
            // The out parameter is assigned at once and then replaced by the list below. The
            // caller never receives null unless an exception is thrown.
            deleteStatements = null;

            string tableName = "";
            string deleteQuery = "";

            ArrayList tableOrder = new ArrayList();
            deleteStatements = new SortedList(new DeleteOrderComparer(tableOrder));

            /* 1. Build the statement to delete the referene group. */
            /* 1.1. Create a list of tables involved in the reference group being deleted. */
            List<DataTokenConstants.DataTokenGroupTable> tableList = new List<DataTokenConstants.DataTokenGroupTable>();
            // The tables are listed parents first; the SortedList gives them back in the reverse
            // order, so children are deleted before their parents.
            tableList.Add(DataTokenConstants.DataTokenGroupTable.metadataTable);
            tableList.Add(DataTokenConstants.DataTokenGroupTable.masterTable);
            tableList.Add(DataTokenConstants.DataTokenGroupTable.localisedDescription);
            tableList.Add(DataTokenConstants.DataTokenGroupTable.activeListsDefinition);
            tableList.Add(DataTokenConstants.DataTokenGroupTable.activeListContents);
            tableList.Add(DataTokenConstants.DataTokenGroupTable.attributeDefinition);
            tableList.Add(DataTokenConstants.DataTokenGroupTable.staticAttributeValue);
            tableList.Add(DataTokenConstants.DataTokenGroupTable.pointSet);
            tableList.Add(DataTokenConstants.DataTokenGroupTable.imageData);

            /* 1.2. Create the delete query for the tables involved. */
            foreach (DataTokenConstants.DataTokenGroupTable table in tableList)
            {
                tableName = DataTokenConstants.GetTableName(table, refGroupName);
                // This removes every row of the given version from one table. Other versions in
                // the same table are left alone, because every table carries ReferenceGroupVersion
                // in its key.
                deleteQuery = " Delete FROM " + tableName + " WHERE ReferenceGroupVersion = " + referenceVersion;
                // SortedList.Add throws ArgumentException on a duplicate key, so two table kinds
                // that resolve to the same name would stop the build here.
                tableOrder.Add(tableName);
                deleteStatements.Add(tableName, deleteQuery);
            }
        }


        public void GetDefaultRefDataStatements(out List<string> insertStatements)
        {
            // A data token group has no default rows, so an empty list is returned rather than
            // null.
            insertStatements = new List<string>();
        }

        /// <summary>
        /// Orders the delete statements children first: the tables are listed parents first, so
        /// the later a table is listed, the sooner it is deleted.
        /// </summary>
        private class DeleteOrderComparer : IComparer
        {
            private readonly IList order;

            public DeleteOrderComparer(IList order)
            {
                this.order = order;
            }

            public int Compare(object x, object y)
            {
                return order.IndexOf(y).CompareTo(order.IndexOf(x));
            }
        }
    }
}
