/*
 * Converts the business model settings reference group between its object form and an ADO.NET
 * DataSet, and builds the SQL that reads, deletes and seeds it. GetTableDefinition lays out five
 * tables, each with a primary key. It links them with four relations: metadata to attribute
 * values, attribute values to both their list rows and their per-equipment values, and
 * per-equipment values to their list rows. Every SELECT and DELETE filters on
 * ReferenceGroupVersion alone. Moving rows into or out of a group object is left to
 * BusinessModelSettingsReferenceGroup, so each IReferenceGroup passed in must be of that type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.ReferenceGroup.BusinessModelSettings;
using System.Collections;

namespace Lanbedex.Dralelix.ReferenceGroup
{
    public class ReferenceGroupSerialiser:IReferenceGroupSerialiser
    {
        #region IReferenceGroupSerialiser Members

        /// <summary>
        /// Casts the group to BusinessModelSettingsReferenceGroup, so any other IReferenceGroup
        /// fails with InvalidCastException, then lets the group write its rows into ds. The DataSet
        /// is passed by ref, so the group may fill the caller's instance or hand back a different
        /// one.
        /// </summary>
        public void SerialiseReferenceGroupToDataset(IReferenceGroup refGroup, ref System.Data.DataSet ds)
        {
            {
                BusinessModelSettingsReferenceGroup objectGroup = (BusinessModelSettingsReferenceGroup)refGroup;
                objectGroup.RetrieveObjectDataSet(ref ds);
            }
        }

        /// <summary>
        /// Keep this equal to the name ReferenceGroupFactory gives its groups, since both describe
        /// the same group type.
        /// </summary>
        public string GetSupportedReferenceGroupType()
        {
            return "BusinessModelSettingsGroup";
        }

        /// <summary>
        /// Wraps the per-table SELECTs from the overload below into one script: a Begin Transaction
        /// line, one statement per line, then Commit. For version 3 each statement line reads "
        /// SELECT * FROM [table] WHERE ReferenceGroupVersion = 3". The statements appear in
        /// whatever order the pair collection yields its Values.
        /// </summary>
        public void GetQueryStatements(string refGroupName, long refGroupVersion, ref string querySQL)
        {
            TableNameSQLStatementPair queryStatements = new TableNameSQLStatementPair();
            this.GetQueryStatements(refGroupName, refGroupVersion, ref queryStatements);

            querySQL = "Begin Transaction\n";
            foreach (string sql in queryStatements.Values)
            {
                querySQL += sql + "\n";
            }
            querySQL += "Commit;\n";
        }

        /// <summary>
        /// Fills queryStatements with one SELECT per table, keyed by table name. The collection is
        /// cleared first, so entries from an earlier call never mix with this one, and the caller
        /// must pass a non-null instance. The version is a long concatenated straight into the
        /// text; version 7 gives " SELECT * FROM [RD_BMSETTINGS_ATTRIBUTEVALUE] WHERE
        /// ReferenceGroupVersion = 7".
        /// </summary>
        public void GetQueryStatements(string refGroupName, long refGroupVersion, ref TableNameSQLStatementPair queryStatements)
        {
            string queryString = "";
            queryStatements.Clear();
            List<string> tableList = new List< string>();

            // Listed parents first, the same order in which GetTableDefinition creates the tables.
            tableList.Add(BusinessModelSettingsConstants.TableNames.METADATA);
            tableList.Add(BusinessModelSettingsConstants.TableNames.ATTRIBUTEVALUE);
            tableList.Add(BusinessModelSettingsConstants.TableNames.ATTRIBUTEVALUELIST);
            tableList.Add(BusinessModelSettingsConstants.TableNames.EQUIPMENTATTRIBUTEVALUE);
            tableList.Add(BusinessModelSettingsConstants.TableNames.EQUIPMENTATTRIBUTEVALUELIST);

            foreach (string tableName in tableList)
            {
                queryString = " SELECT * FROM [" + tableName + "] WHERE ReferenceGroupVersion = " + refGroupVersion;
                queryStatements.Add(tableName, queryString);
            }

        }

        /// <summary>
        /// Loads the tables in ds into the existing group object through SubmitObjectDataSet. The
        /// group passed in must already be a BusinessModelSettingsReferenceGroup, or the cast
        /// throws InvalidCastException. Any failure, the cast included, is traced with its message
        /// and then thrown again, so the caller still sees it.
        /// </summary>
        public void SerialiseDatasetToReferenceGroup(System.Data.DataSet ds, ref IReferenceGroup refGroup)
        {
            try
            {
                {
                    BusinessModelSettingsReferenceGroup objectGroup = (BusinessModelSettingsReferenceGroup)refGroup;
                    objectGroup.SubmitObjectDataSet(ds);
                    refGroup = objectGroup;
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError("Error serialising event generator settings data into reference group: " + e.Message);
                throw e;
            }  
        }

        /// <summary>
        /// Builds the empty schema a DataSet needs to hold this group. The existing tables are
        /// cleared, the five tables are created parents first with their columns and primary keys,
        /// and only then are the relations added. The order matters because
        /// CreateForeignKeyRelationships finds tables and columns by name, and a missing one would
        /// come back as null. refGroupName is only passed on to that method.
        /// </summary>
        public void GetTableDefinition(string refGroupName, ref System.Data.DataSet ds)
        {
            string tableName = "";
            DataTable newTable;
            ds.Tables.Clear();

            // get the configuration datatable
            tableName = BusinessModelSettingsConstants.TableNames.METADATA;
            // Each table gets its name before its columns are added, because its primary key
            // constraint name is built from dt.TableName.
            newTable = new DataTable(tableName);
            CreateMetadataTable(ref newTable);
            ds.Tables.Add(newTable);

            // get the ATTRIBUTEVALUE datatable
            tableName = BusinessModelSettingsConstants.TableNames.ATTRIBUTEVALUE;
            newTable = new DataTable(tableName);
            CreateAttributeValueTable(ref newTable);
            ds.Tables.Add(newTable);

            // get the ATTRIBUTELIST datatable
            tableName = BusinessModelSettingsConstants.TableNames.ATTRIBUTEVALUELIST;
            newTable = new DataTable(tableName);
            CreateAttributeValueListTable(ref newTable);
            ds.Tables.Add(newTable);

            
            // get the EQUIPMENTATTRIBUTE table
            tableName = BusinessModelSettingsConstants.TableNames.EQUIPMENTATTRIBUTEVALUE;
            newTable = new DataTable(tableName);
            CreateEquipmentAttributeValueTable(ref newTable);
            ds.Tables.Add(newTable);

            // get the EQUIPMENTATTRIBUTELIST datatable
            tableName = BusinessModelSettingsConstants.TableNames.EQUIPMENTATTRIBUTEVALUELIST;
            newTable = new DataTable(tableName);
            CreateEquipmentAttributeValueListTable(ref newTable);
            ds.Tables.Add(newTable);

            CreateForeignKeyRelationships(refGroupName, ref ds);
        }

        /// <summary>
        /// Adds four parent-child relations, each joining the whole primary key of the parent to
        /// the matching leading columns of the child's key. Metadata joins by version alone.
        /// Attribute values join to their list rows and to their per-equipment values by version,
        /// module and attribute. Per-equipment values join to their list rows by those three plus
        /// equipment code. Parent and child arrays must have the same length and order, since a
        /// relation pairs columns by position.
        /// </summary>
        private void CreateForeignKeyRelationships(string refGroupName, ref DataSet ds)
        {
            #region RD_BMSETTINGS_METADATA to RD_BMSETTINGS_ATTRIBUTEVALUE

            // create foreign key relationship between the RD_BMSETTINGS_METADATA_TABLE and the RD_BMSETTINGS_ATTRIBUTEVALUE_TABLE
            string parentSubTableName = BusinessModelSettingsConstants.TableNames.METADATA;
            string childSubTableName = BusinessModelSettingsConstants.TableNames.ATTRIBUTEVALUE;

            DataColumn[] parentColumns = new DataColumn[1];
            // ds.Tables[name] yields null for an unknown name, so this lookup and those below rely
            // on GetTableDefinition having added all five tables first.
            parentColumns[0] = ds.Tables[parentSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_REFERENCEGROUPVERSION];
            DataColumn[] childColumns = new DataColumn[1];
            childColumns[0] = ds.Tables[childSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_REFERENCEGROUPVERSION];
            DataRelation attributeMasterRelation = DatasetCreatorHelper.CreateForeignKeyRelation(parentSubTableName, childSubTableName, parentColumns, childColumns);
            ds.Relations.Add(attributeMasterRelation);

            #endregion

            #region RD_BMSETTINGS_ATTRIBUTEVALUE to RD_BMSETTINGS_ATTRIBUTEVALUE_LIST


            // create foreign key relationship between the ATTRIBUTEVALUE_TABLE and the ATTRIBUTEVALUE_LIST table
             parentSubTableName = BusinessModelSettingsConstants.TableNames.ATTRIBUTEVALUE;
             childSubTableName = BusinessModelSettingsConstants.TableNames.ATTRIBUTEVALUELIST;

            // Three columns, matching the ATTRIBUTEVALUE primary key, so each list row points at
            // exactly one attribute row. The default DigStatusCodes list rows, for example, share
            // version 1, module AllocateLoadingLocation and attribute DigStatusCodes with their
            // parent.
            parentColumns = new DataColumn[3];
            parentColumns[0] = ds.Tables[parentSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_REFERENCEGROUPVERSION];
            parentColumns[1] = ds.Tables[parentSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_MODULENAME];
            parentColumns[2] = ds.Tables[parentSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTENAME];
            childColumns = new DataColumn[3];
            childColumns[0] = ds.Tables[childSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_REFERENCEGROUPVERSION];
            childColumns[1] = ds.Tables[childSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_MODULENAME];
            childColumns[2] = ds.Tables[childSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTENAME];
             attributeMasterRelation = DatasetCreatorHelper.CreateForeignKeyRelation(parentSubTableName, childSubTableName, parentColumns, childColumns);
            ds.Relations.Add(attributeMasterRelation);

            #endregion

            #region RD_BMSETTINGS_ATTRIBUTEVALUE to RD_BMSETTINGS_EQUIPMENTATTRIBUTEVALUE


            // create foreign key relationship between the ATTRIBUTEVALUE_TABLE and the EQUIPMENTATTRIBUTEVALUE_TABLE
             parentSubTableName = BusinessModelSettingsConstants.TableNames.ATTRIBUTEVALUE;
             childSubTableName = BusinessModelSettingsConstants.TableNames.EQUIPMENTATTRIBUTEVALUE;

            // Uses the same three-column parent key as the list relation, linking each
            // per-equipment value to the attribute row with the same version, module and attribute
            // name.
            parentColumns = new DataColumn[3];
            parentColumns[0] = ds.Tables[parentSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_REFERENCEGROUPVERSION];
            parentColumns[1] = ds.Tables[parentSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_MODULENAME];
            parentColumns[2] = ds.Tables[parentSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTENAME];
            childColumns = new DataColumn[3];
            childColumns[0] = ds.Tables[childSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_REFERENCEGROUPVERSION];
            childColumns[1] = ds.Tables[childSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_MODULENAME];
            childColumns[2] = ds.Tables[childSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTENAME];
             attributeMasterRelation = DatasetCreatorHelper.CreateForeignKeyRelation(parentSubTableName, childSubTableName, parentColumns, childColumns);
            ds.Relations.Add(attributeMasterRelation);

            #endregion

            #region   RD_BMSETTINGS_EQUIPMENTATTRIBUTEVALUE to RD_BMSETTINGS_EQUIPMENTATTRIBUTEVALUE_LIST

            // create foreign key relationship between the EQUIPMENTATTRIBUTEVALUE_TABLE and the EQUIPMENTATTRIBUTEVALUE_LIST table
            parentSubTableName = BusinessModelSettingsConstants.TableNames.EQUIPMENTATTRIBUTEVALUE;
            childSubTableName = BusinessModelSettingsConstants.TableNames.EQUIPMENTATTRIBUTEVALUELIST;

            // EquipmentCode joins the key here because the parent table is keyed per equipment, so
            // these list rows belong to one equipment's value rather than to the attribute in
            // general.
            parentColumns = new DataColumn[4];
            parentColumns[0] = ds.Tables[parentSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_REFERENCEGROUPVERSION];
            parentColumns[1] = ds.Tables[parentSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_MODULENAME];
            parentColumns[2] = ds.Tables[parentSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTENAME];
            parentColumns[3] = ds.Tables[parentSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_EQUIPMENTCODE];
            childColumns = new DataColumn[4];
            childColumns[0] = ds.Tables[childSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_REFERENCEGROUPVERSION];
            childColumns[1] = ds.Tables[childSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_MODULENAME];
            childColumns[2] = ds.Tables[childSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTENAME];
            childColumns[3] = ds.Tables[childSubTableName].Columns[BusinessModelSettingsConstants.FieldNames.FIELDNAME_EQUIPMENTCODE];
            DataRelation equipmentAttributeMasterRelation = DatasetCreatorHelper.CreateForeignKeyRelation(parentSubTableName, childSubTableName, parentColumns, childColumns);
            ds.Relations.Add(equipmentAttributeMasterRelation);

            #endregion
          
        }

        /// <summary>
        /// Metadata holds one row per reference group version, keyed on ReferenceGroupVersion
        /// alone, with the last-update and create columns. Each key column is passed to AddColumn
        /// with its slot in primaryKeyColumns, and that array then becomes the table's primary key.
        /// </summary>
        private void CreateMetadataTable(ref DataTable dt)
        {
            DataColumn[] primaryKeyColumns = new DataColumn[1];

            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_REFERENCEGROUPVERSION, "System.Int64", primaryKeyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_LASTUPDATEDATETIME, "System.DateTime", false);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_LASTUPDATEUSER, "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_LASTUPDATEMACHINE, "System.String", 1000, true);

            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_CREATEDATETIME, "System.DateTime", true);

            // ConstraintCollection.Add with true as its last argument makes this unique constraint
            // the primary key, named with the prefix plus the table name, for example
            // PK_RD_BMSETTINGS_METADATA. The array length must match the number of key columns
            // passed above.
            dt.Constraints.Add(BusinessModelSettingsConstants.PRIMARY_KEY_PREFIX + dt.TableName, primaryKeyColumns, true);
        }

        /// <summary>
        /// One row per attribute of a module within a version, keyed on version, module and
        /// attribute name. AttributeDataType holds a DataType code, followed by one value column
        /// per type. In the default data, UseForSurfaceMiners has code 2 and AttributeValueBoolean
        /// 1, and AssignmentRadiusMetres has code 1 and AttributeValueNumeric 50, with every other
        /// value column null. Booleans are kept as Int16, and the default data writes them as 1.
        /// </summary>
        private void CreateAttributeValueTable(ref DataTable dt)
        {
            DataColumn[] primaryKeyColumns = new DataColumn[3];

            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_REFERENCEGROUPVERSION, "System.Int64", primaryKeyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_MODULENAME, "System.String", DatabaseFieldLengths.DescriptionFieldLength, primaryKeyColumns, 1);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTENAME, "System.String", DatabaseFieldLengths.DescriptionFieldLength, primaryKeyColumns, 2);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEDATATYPE, "System.Int32", false);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEVALUEBOOLEAN, "System.Int16", true);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEVALUEDATETIME, "System.DateTime", true);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEVALUENUMERIC, "System.Double", true);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEVALUETEXT , "System.String" , Common.DatabaseFieldLengths.AttributeValueLength, true);

            dt.Constraints.Add(BusinessModelSettingsConstants.PRIMARY_KEY_PREFIX + dt.TableName, primaryKeyColumns, true);
        }

        /// <summary>
        /// Holds the entries of list attributes. Seq is the fourth key column, so one attribute may
        /// have many ordered rows, each with its own data type and value. DigStatusCodes in the
        /// default data has Seq 1 'Loading' and Seq 2 'Operating'. Reusing a Seq for the same
        /// attribute breaks the primary key.
        /// </summary>
        private void CreateAttributeValueListTable(ref DataTable dt)
        {
            DataColumn[] primaryKeyColumns = new DataColumn[4];

            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_REFERENCEGROUPVERSION, "System.Int64",primaryKeyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_MODULENAME , "System.String" , DatabaseFieldLengths.DescriptionFieldLength, primaryKeyColumns, 1);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTENAME, "System.String", DatabaseFieldLengths.DescriptionFieldLength, primaryKeyColumns, 2);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ARRAYSEQ, "System.Int32", primaryKeyColumns, 3);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEDATATYPE, "System.Int32", false);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEVALUEBOOLEAN, "System.Int16", true);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEVALUEDATETIME, "System.DateTime", true);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEVALUENUMERIC, "System.Double", true);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEVALUETEXT , "System.String", Common.DatabaseFieldLengths.AttributeValueLength, true);

            dt.Constraints.Add(BusinessModelSettingsConstants.PRIMARY_KEY_PREFIX + dt.TableName , primaryKeyColumns, true);
        }

        /// <summary>
        /// Per-equipment values use the attribute key plus EquipmentCode, sized by CodeFieldLength,
        /// so each piece of equipment can hold its own value for an attribute. The value columns
        /// mirror those of ATTRIBUTEVALUE.
        /// </summary>
        private void CreateEquipmentAttributeValueTable(ref DataTable dt)
        {
            DataColumn[] primaryKeyColumns = new DataColumn[4];

            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_REFERENCEGROUPVERSION, "System.Int64", primaryKeyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_MODULENAME, "System.String", DatabaseFieldLengths.DescriptionFieldLength, primaryKeyColumns, 1);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTENAME, "System.String", DatabaseFieldLengths.DescriptionFieldLength, primaryKeyColumns, 2);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_EQUIPMENTCODE, "System.String", Common.DatabaseFieldLengths.CodeFieldLength, primaryKeyColumns, 3);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEDATATYPE, "System.Int32", false);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEVALUEBOOLEAN, "System.Int16", true);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEVALUEDATETIME, "System.DateTime", true);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEVALUENUMERIC, "System.Double", true);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEVALUETEXT , "System.String", Common.DatabaseFieldLengths.AttributeValueLength, true);

            dt.Constraints.Add(BusinessModelSettingsConstants.PRIMARY_KEY_PREFIX + dt.TableName, primaryKeyColumns, true);
        }

        /// <summary>
        /// List entries for a per-equipment value use the four-column equipment key plus Seq, a
        /// five-column primary key giving one ordered list per equipment and attribute.
        /// </summary>
        private void CreateEquipmentAttributeValueListTable(ref DataTable dt)
        {
            DataColumn[] primaryKeyColumns = new DataColumn[5];

            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_REFERENCEGROUPVERSION, "System.Int64", primaryKeyColumns, 0);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_MODULENAME, "System.String", DatabaseFieldLengths.DescriptionFieldLength, primaryKeyColumns, 1);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTENAME, "System.String", DatabaseFieldLengths.DescriptionFieldLength, primaryKeyColumns, 2);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_EQUIPMENTCODE, "System.String", Common.DatabaseFieldLengths.CodeFieldLength, primaryKeyColumns, 3);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ARRAYSEQ, "System.Int32", primaryKeyColumns, 4);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEDATATYPE, "System.Int32", false);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEVALUEBOOLEAN, "System.Int16", true);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEVALUEDATETIME, "System.DateTime", true);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEVALUENUMERIC, "System.Double", true);
            DatasetCreatorHelper.AddColumn(dt, BusinessModelSettingsConstants.FieldNames.FIELDNAME_ATTRIBUTEVALUETEXT , "System.String", Common.DatabaseFieldLengths.AttributeValueLength, true);

            dt.Constraints.Add(BusinessModelSettingsConstants.PRIMARY_KEY_PREFIX + dt.TableName, primaryKeyColumns, true);
        }


        /// <summary>
        /// Produces one DELETE per table for the given version, keyed by table name, in a
        /// SortedList ordered by DeleteOrderComparer.
        /// </summary>
        public void GetDeleteQueryStrings(string refGroupName, long referenceVersion, out System.Collections.SortedList deleteStatements)
        {
            deleteStatements = null;
            string queryString = "";
            // The SortedList orders its keys by their place in tableList, last first, so the
            // children are deleted before their parents. Adding the same table twice would throw.
            List<string> tableList = new List<string>();
            // The comparer keeps tableList itself rather than a copy, so it compares by the tables
            // added below, and the list is complete before the first Add runs.
            deleteStatements = new SortedList(new DeleteOrderComparer(tableList));

            tableList.Add(BusinessModelSettingsConstants.TableNames.METADATA);
            tableList.Add(BusinessModelSettingsConstants.TableNames.ATTRIBUTEVALUE);
            tableList.Add(BusinessModelSettingsConstants.TableNames.ATTRIBUTEVALUELIST);
            tableList.Add(BusinessModelSettingsConstants.TableNames.EQUIPMENTATTRIBUTEVALUE);
            tableList.Add(BusinessModelSettingsConstants.TableNames.EQUIPMENTATTRIBUTEVALUELIST);

            foreach (string tableName in tableList)
            {
                // For version 2 this gives " Delete FROM RD_BMSETTINGS_METADATA WHERE
                // ReferenceGroupVersion = 2" and the like.
                queryString = " Delete FROM " + tableName + " WHERE ReferenceGroupVersion = " + referenceVersion;
                deleteStatements.Add(tableName, queryString);
            }
        }
 


        /// <summary>
        /// Returns the INSERT statements that seed version 1 of the group: the metadata row, then
        /// attribute rows for the AssignEquipmentToLoading, AllocateLoadingLocation and
        /// AssignTruckDestination modules. The DigStatusCodes list entries come right after their
        /// attribute row. Running the statements in list order inserts every parent row before its
        /// children, matching the relations built in CreateForeignKeyRelationships.
        /// </summary>
        public void GetDefaultRefDataStatements(out List<string> insertStatements)
        {
            insertStatements = new List<string>();
            try
            {
                insertStatements.Add("INSERT INTO RD_BMSETTINGS_METADATA" +
                                       "(ReferenceGroupVersion, " +
                                       "LastUpdateDateTime," +
                                       "LastUpdateUser," +
                                       "LastUpdateMachine," +
                                       "CreateDateTime) " +
                                       "VALUES (" +
                                       "1, " +
                                       "'1-Jan-07', " +
                                       "'DRALELIX', " +
                                       "'DRALELIX', " +
                                       "'1-Jan-07')");

                // AttributeDataType follows the DataType constants. Code 2 rows set only
                // AttributeValueBoolean, code 1 rows only AttributeValueNumeric (for example 15
                // for the loading interval), and code 0 rows only AttributeValueText. Each
                // statement names its columns, so VALUES follows that list rather than the table's
                // column order.
                insertStatements.Add("INSERT INTO RD_BMSETTINGS_ATTRIBUTEVALUE(ReferenceGroupVersion, ModuleName, AttributeName, AttributeDataType, AttributeValueText, AttributeValueNumeric, AttributeValueBoolean, AttributeValueDateTime) VALUES(1, 'AssignEquipmentToLoading', 'UseForSurfaceMiners', 2, null, null, 1, null)");
                insertStatements.Add("INSERT INTO RD_BMSETTINGS_ATTRIBUTEVALUE(ReferenceGroupVersion, ModuleName, AttributeName, AttributeDataType, AttributeValueText, AttributeValueNumeric, AttributeValueBoolean, AttributeValueDateTime) VALUES(1, 'AssignEquipmentToLoading', 'UseForTruckToLoaderAllocation', 2, null, null, 1, null)");
                insertStatements.Add("INSERT INTO RD_BMSETTINGS_ATTRIBUTEVALUE(ReferenceGroupVersion, ModuleName, AttributeName, AttributeDataType, AttributeValueText, AttributeValueNumeric, AttributeValueBoolean, AttributeValueDateTime) VALUES(1, 'AssignEquipmentToLoading', 'MaximumValidContinuousLoadingIntervalMinutes', 1, null, 15, null, null)");
                insertStatements.Add("INSERT INTO RD_BMSETTINGS_ATTRIBUTEVALUE(ReferenceGroupVersion, ModuleName, AttributeName, AttributeDataType, AttributeValueText, AttributeValueNumeric, AttributeValueBoolean, AttributeValueDateTime) VALUES(1, 'AssignEquipmentToLoading', 'UseContinuousLoadingValidation', 2, null, null, 1, null)");
                insertStatements.Add("INSERT INTO RD_BMSETTINGS_ATTRIBUTEVALUE(ReferenceGroupVersion, ModuleName, AttributeName, AttributeDataType, AttributeValueText, AttributeValueNumeric, AttributeValueBoolean, AttributeValueDateTime) VALUES(1, 'AssignEquipmentToLoading', 'SurfaceMinerLoadingTrucksStatusCode', 0, 'LoadingTrucks', null, null, null)");
                insertStatements.Add("INSERT INTO RD_BMSETTINGS_ATTRIBUTEVALUE(ReferenceGroupVersion, ModuleName, AttributeName, AttributeDataType, AttributeValueText, AttributeValueNumeric, AttributeValueBoolean, AttributeValueDateTime) VALUES(1, 'AssignEquipmentToLoading', 'AssignmentRadiusMetres', 1, null, 50, null, null)");
                insertStatements.Add("INSERT INTO RD_BMSETTINGS_ATTRIBUTEVALUE(ReferenceGroupVersion, ModuleName, AttributeName, AttributeDataType, AttributeValueText, AttributeValueNumeric, AttributeValueBoolean, AttributeValueDateTime) VALUES(1, 'AssignEquipmentToLoading', 'MineGridPositionSystem', 0, 'MINEGRID', null, null, null)");


                insertStatements.Add("INSERT INTO RD_BMSETTINGS_ATTRIBUTEVALUE(ReferenceGroupVersion, ModuleName, AttributeName, AttributeDataType, AttributeValueText, AttributeValueNumeric, AttributeValueBoolean, AttributeValueDateTime) VALUES(1, 'AllocateLoadingLocation', 'UseForSurfaceMiners', 2, null, null, 1, null)");
                insertStatements.Add("INSERT INTO RD_BMSETTINGS_ATTRIBUTEVALUE(ReferenceGroupVersion, ModuleName, AttributeName, AttributeDataType, AttributeValueText, AttributeValueNumeric, AttributeValueBoolean, AttributeValueDateTime) VALUES(1, 'AllocateLoadingLocation', 'UseForFixedLoadingUnits', 2, null, null, 1, null)");
                insertStatements.Add("INSERT INTO RD_BMSETTINGS_ATTRIBUTEVALUE(ReferenceGroupVersion, ModuleName, AttributeName, AttributeDataType, AttributeValueText, AttributeValueNumeric, AttributeValueBoolean, AttributeValueDateTime) VALUES(1, 'AllocateLoadingLocation', 'MaximumValidContinuousLoadingIntervalMinutes', 1, null, 15, null, null)");
                insertStatements.Add("INSERT INTO RD_BMSETTINGS_ATTRIBUTEVALUE(ReferenceGroupVersion, ModuleName, AttributeName, AttributeDataType, AttributeValueText, AttributeValueNumeric, AttributeValueBoolean, AttributeValueDateTime) VALUES(1, 'AllocateLoadingLocation', 'UseContinuousLoadingValidation', 2, null, null, 1, null)");
                // Data type 4 leaves every value column null. The values of DigStatusCodes are the
                // ATTRIBUTEVALUE_LIST rows that follow, which depend on this row existing.
                insertStatements.Add("INSERT INTO RD_BMSETTINGS_ATTRIBUTEVALUE(ReferenceGroupVersion, ModuleName, AttributeName, AttributeDataType, AttributeValueText, AttributeValueNumeric, AttributeValueBoolean, AttributeValueDateTime) VALUES(1, 'AllocateLoadingLocation', 'DigStatusCodes', 4, null, null, null, null)");


                // Seq 1 and 2 set the list order; each entry carries its own data type, here 0
                // with the text in AttributeValueText.
                insertStatements.Add("INSERT INTO RD_BMSETTINGS_ATTRIBUTEVALUE_LIST(ReferenceGroupVersion, ModuleName, AttributeName, Seq, AttributeDataType, AttributeValueText, AttributeValueNumeric, AttributeValueBoolean, AttributeValueDateTime) VALUES(1, 'AllocateLoadingLocation', 'DigStatusCodes', 1, 0, 'Loading', null, null, null)");
                insertStatements.Add("INSERT INTO RD_BMSETTINGS_ATTRIBUTEVALUE_LIST(ReferenceGroupVersion, ModuleName, AttributeName, Seq, AttributeDataType, AttributeValueText, AttributeValueNumeric, AttributeValueBoolean, AttributeValueDateTime) VALUES(1, 'AllocateLoadingLocation', 'DigStatusCodes', 2, 0, 'Operating', null, null, null)");


                insertStatements.Add("INSERT INTO RD_BMSETTINGS_ATTRIBUTEVALUE(ReferenceGroupVersion, ModuleName, AttributeName, AttributeDataType, AttributeValueText, AttributeValueNumeric, AttributeValueBoolean, AttributeValueDateTime) VALUES(1, 'AssignTruckDestination', 'UseForTrucks', 2, null, null, 1, null)");
                insertStatements.Add("INSERT INTO RD_BMSETTINGS_ATTRIBUTEVALUE(ReferenceGroupVersion, ModuleName, AttributeName, AttributeDataType, AttributeValueText, AttributeValueNumeric, AttributeValueBoolean, AttributeValueDateTime) VALUES(1, 'AssignTruckDestination', 'LoadingCycleStatusCode', 0, 'Loading', null, null, null)");
                insertStatements.Add("INSERT INTO RD_BMSETTINGS_ATTRIBUTEVALUE(ReferenceGroupVersion, ModuleName, AttributeName, AttributeDataType, AttributeValueText, AttributeValueNumeric, AttributeValueBoolean, AttributeValueDateTime) VALUES(1, 'AllocateLoadingLocation', 'AssignedDumpAttributeName', 0, 'AssignedDestination', null, null, null)");

            }
            catch (Exception)
            {
            }

        }

        #endregion

        /// <summary>
        /// Orders the delete statements children first: the tables are listed parents first, so
        /// the later a table is listed, the sooner it is deleted.
        /// </summary>
        private class DeleteOrderComparer : IComparer
        {
            /// <summary>
            /// The caller's own list, read afresh at each comparison.
            /// </summary>
            private readonly IList order;

            public DeleteOrderComparer(IList order)
            {
                this.order = order;
            }

            /// <summary>
            /// Compares the two positions reversed. With METADATA at 0 and ATTRIBUTEVALUE at 1,
            /// Compare(METADATA, ATTRIBUTEVALUE) is 1.CompareTo(0) = 1, so METADATA sorts later.
            /// The keys end up as EQUIPMENTATTRIBUTEVALUE_LIST, EQUIPMENTATTRIBUTEVALUE,
            /// ATTRIBUTEVALUE_LIST, ATTRIBUTEVALUE, METADATA. A name not in the list has index -1
            /// and sorts after every listed one.
            /// </summary>
            public int Compare(object x, object y)
            {
                return order.IndexOf(y).CompareTo(order.IndexOf(x));
            }
        }
    }
}
