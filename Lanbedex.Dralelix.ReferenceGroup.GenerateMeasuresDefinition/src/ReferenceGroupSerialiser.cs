/*
 * Converts generated-measures reference groups to and from DataSets and produces the SQL text to
 * read, delete and seed their tables. GetTableDefinition builds a five-table schema with primary
 * keys and four foreign key relations. The dataset methods exchange data in that shape with
 * GenerateMeasuresDefinitionReferenceGroup. Every query and delete statement filters on
 * ReferenceGroupVersion alone, so one version number picks out a whole group across all tables.
 * Deletes run children first and seed inserts run parents first, which matches the relations.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using System.Data;
using Lanbedex.Dralelix.ReferenceGroup.GenerateMeasuresDefinition;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.ReferenceGroup
{
    public class ReferenceGroupSerialiser : IReferenceGroupSerialiser
    {

        #region IReferenceGroupSerialiser Members

        public void SerialiseReferenceGroupToDataset(IReferenceGroup refGroup, ref DataSet ds)
        {
            // Assumes the group is a GenerateMeasuresDefinitionReferenceGroup; any other type
            // makes this cast throw InvalidCastException. The group then writes its own rows into
            // ds.
            GenerateMeasuresDefinitionReferenceGroup standardRefGroup = (GenerateMeasuresDefinitionReferenceGroup)refGroup;
            standardRefGroup.RetrieveObjectDataSet(ref ds);
        }

        public string GetSupportedReferenceGroupType()
        {
            return "GenerateMeasuresDefinitionGroup";
        }

        /// <summary>
        /// Wraps the per-table SELECTs in one transaction batch, one statement per line, in the
        /// order the TableNameSQLStatementPair yields its values. For version 3, the Metadata line
        /// reads SELECT * FROM [RD_GENERATEDMEASURES_Metadata] WHERE ReferenceGroupVersion = 3.
        /// </summary>
        public void GetQueryStatements(string refGroupName, long refGroupVersion, ref string querySQL)
        {
            TableNameSQLStatementPair stateTableStatements = new TableNameSQLStatementPair();
            GetQueryStatements(refGroupName, refGroupVersion, ref stateTableStatements);
            querySQL = "Begin Transaction\n";
            foreach (string statement in stateTableStatements.Values)
            {
                querySQL += statement + "\n";
            }
            querySQL += "Commit;\n";
        }
        /// <summary>
        /// Clears the pair first, then adds one SELECT per table, keyed by table name. The version
        /// is a long, so it goes into the text as plain digits, and the group name plays no part in
        /// the filter.
        /// </summary>
        public void GetQueryStatements(string refGroupName, long refGroupVersion, ref TableNameSQLStatementPair queryStatements)
        {
            string statement = "";
            string tableName = "";
            queryStatements.Clear();

            ArrayList tableTypes = new ArrayList();
            tableTypes.Add(GenerateMeasuresConstants.GenerateMeasuresTable.metadataTable);
            tableTypes.Add(GenerateMeasuresConstants.GenerateMeasuresTable.masterTable);
            tableTypes.Add(GenerateMeasuresConstants.GenerateMeasuresTable.ruleSet);
            tableTypes.Add(GenerateMeasuresConstants.GenerateMeasuresTable.ruleSetCalculation);
            tableTypes.Add(GenerateMeasuresConstants.GenerateMeasuresTable.measureMapping);
            
            // The list names each parent table before its children.
            foreach (GenerateMeasuresConstants.GenerateMeasuresTable table in tableTypes)
            {
                tableName = GenerateMeasuresConstants.GetTableName(table);
                statement = " SELECT * FROM [" + tableName + "]";
                statement += " WHERE " + GenerateMeasuresConstants.FIELDNAME_GROUPVERSION + " = " + refGroupVersion;
                queryStatements.Add(tableName, statement);  
            }
        }

        /// <summary>
        /// Loads ds into the given group. The cast fails for any group type other than
        /// GenerateMeasuresDefinitionReferenceGroup; that failure, like any error from
        /// SubmitObjectDataSet, is traced and rethrown.
        /// </summary>
        public void SerialiseDatasetToReferenceGroup(DataSet ds, ref IReferenceGroup refGroup)
        {
            try
            {
                GenerateMeasuresDefinitionReferenceGroup stateTables = (GenerateMeasuresDefinitionReferenceGroup)refGroup;
                stateTables.SubmitObjectDataSet(ds);
                refGroup = stateTables;
            }
            catch (Exception e)
            {
                MMTrace.TraceError("Error serialising generate measure data into reference group: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Rebuilds ds from scratch: the five tables with their columns and primary keys, then the
        /// relations between them. The relations have to come last, because
        /// CreateForeignKeyRelationships looks up tables and columns by name in ds.
        /// </summary>
        public void GetTableDefinition(string refGroupName, ref DataSet ds)
        {
            string tableName = "";
            ds.Tables.Clear();
            
            // reference tables 
            tableName = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.metadataTable);
            DataTable metadataTable = new DataTable(tableName);
            CreateMetadataTable(ref metadataTable);
            ds.Tables.Add(metadataTable);

            tableName = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.masterTable);
            DataTable masterTable = new DataTable(tableName);
            CreateMasterTable(ref masterTable);
            ds.Tables.Add(masterTable); 

            tableName = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.measureMapping);
            DataTable measureMappingTable = new DataTable(tableName);
            CreateMeasureMappingTable(ref measureMappingTable);
            ds.Tables.Add(measureMappingTable);

            tableName = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.ruleSet);
            DataTable ruleSetTable = new DataTable(tableName);
            CreateRuleSetTable(ref ruleSetTable);
            ds.Tables.Add(ruleSetTable);

            tableName = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.ruleSetCalculation);
            DataTable ruleSetCalc = new DataTable(tableName);
            CreateRuleSetCalculationTable(ref ruleSetCalc);
            ds.Tables.Add(ruleSetCalc);

            CreateForeignKeyRelationships(ref ds);

        }



        /// <summary>
        /// Adds four parent-child relations, each joining on the parent's full primary key.
        /// Metadata links to Definition on the version, and Definition to SourceMeasureMapping on
        /// version and derived measure code. RuleSet links to both SourceMeasureMapping and
        /// RuleSetCalculation on version and rule set name. A mapping row therefore needs both a
        /// Definition row and a RuleSet row in the same version.
        /// </summary>
        void CreateForeignKeyRelationships(ref DataSet ds)
        {
            string table1Name = "";
            string table2Name = "";
            DataColumn[] parentColumns;
            DataColumn[] childColumns;
            DataRelation dr;

            // Metadata to Master
            table1Name = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.metadataTable);
            table2Name = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.masterTable);

            // The Metadata key has a single column, so this relation uses one-element arrays;
            // parent and child columns are paired by array position.
            parentColumns = new DataColumn[1];
            childColumns = new DataColumn[1];
            parentColumns[0] = ds.Tables[table1Name].Columns[GenerateMeasuresConstants.FIELDNAME_GROUPVERSION];
            childColumns[0] = ds.Tables[table2Name].Columns[GenerateMeasuresConstants.FIELDNAME_GROUPVERSION];
            dr = DatasetCreatorHelper.CreateForeignKeyRelation(table1Name, table2Name, parentColumns, childColumns);
            ds.Relations.Add(dr);

            // Master to MeasureMapping
            table1Name = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.masterTable);
            table2Name = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.measureMapping);

            // Version in slot 0 and derived code in slot 1 follow the column order of the
            // Definition primary key.
            parentColumns = new DataColumn[2];
            childColumns = new DataColumn[2];
            parentColumns[0] = ds.Tables[table1Name].Columns[GenerateMeasuresConstants.FIELDNAME_GROUPVERSION];
            parentColumns[1] = ds.Tables[table1Name].Columns[GenerateMeasuresConstants.FIELDNAME_DERIVEDMEASURECODE];
            childColumns[0] = ds.Tables[table2Name].Columns[GenerateMeasuresConstants.FIELDNAME_GROUPVERSION];
            childColumns[1] = ds.Tables[table2Name].Columns[GenerateMeasuresConstants.FIELDNAME_DERIVEDMEASURECODE];

            dr = DatasetCreatorHelper.CreateForeignKeyRelation(table1Name, table2Name, parentColumns, childColumns);
            ds.Relations.Add(dr);

            // RuleSet to MeasureMapping
            table1Name = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.ruleSet);
            table2Name = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.measureMapping);

            parentColumns = new DataColumn[2];
            childColumns = new DataColumn[2];
            parentColumns[0] = ds.Tables[table1Name].Columns[GenerateMeasuresConstants.FIELDNAME_GROUPVERSION];
            parentColumns[1] = ds.Tables[table1Name].Columns[GenerateMeasuresConstants.FIELDNAME_RULESETNAME];
            childColumns[0] = ds.Tables[table2Name].Columns[GenerateMeasuresConstants.FIELDNAME_GROUPVERSION];
            childColumns[1] = ds.Tables[table2Name].Columns[GenerateMeasuresConstants.FIELDNAME_RULESETNAME];

            dr = DatasetCreatorHelper.CreateForeignKeyRelation(table1Name, table2Name, parentColumns, childColumns);
            ds.Relations.Add(dr);

            // RuleSet to RuleSetCalc
            table1Name = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.ruleSet);
            table2Name = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.ruleSetCalculation);

            parentColumns = new DataColumn[2];
            childColumns = new DataColumn[2];
            parentColumns[0] = ds.Tables[table1Name].Columns[GenerateMeasuresConstants.FIELDNAME_GROUPVERSION];
            parentColumns[1] = ds.Tables[table1Name].Columns[GenerateMeasuresConstants.FIELDNAME_RULESETNAME];
            childColumns[0] = ds.Tables[table2Name].Columns[GenerateMeasuresConstants.FIELDNAME_GROUPVERSION];
            childColumns[1] = ds.Tables[table2Name].Columns[GenerateMeasuresConstants.FIELDNAME_RULESETNAME];

            dr = DatasetCreatorHelper.CreateForeignKeyRelation(table1Name, table2Name, parentColumns, childColumns);
            ds.Relations.Add(dr);
        }

        /// <summary>
        /// One row per version, because the version is the only key column. The final true passed
        /// to Constraints.Add makes the unique constraint the table's primary key.
        /// </summary>
        void CreateMetadataTable(ref DataTable dt)
        {
            DataColumn[] tableKey = new DataColumn[1];
            // The trailing index puts the column into that slot of tableKey, and that array later
            // becomes the primary key.
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_GROUPVERSION, "System.Int64", tableKey, 0);
            // last update date time etc
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_LASTUPDATEDATETIME, "System.DateTime", false);
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_LASTUPDATEUSER, "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_LASTUPDATEMACHINE, "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_CREATEDATETIME, "System.DateTime", true);

            // Define the primary key for the table
            dt.Constraints.Add(GenerateMeasuresConstants.PRIMARY_KEY_PREFIX + dt.TableName, tableKey, true);
        }

        /// <summary>
        /// Keyed on version and derived measure code, so a version lists each derived measure once.
        /// </summary>
        void CreateMasterTable(ref DataTable dt)
            {
            DataColumn[] tableKey = new DataColumn[2];
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_GROUPVERSION, "System.Int64", tableKey, 0);
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_DERIVEDMEASURECODE, "System.String", DatabaseFieldLengths.CodeFieldLength, tableKey, 1);

            // Define the primary key for the table
            dt.Constraints.Add(GenerateMeasuresConstants.PRIMARY_KEY_PREFIX + dt.TableName, tableKey, true);
        }

        /// <summary>
        /// The three key columns allow one row per source measure, per derived measure, per
        /// version. That row names a single rule set, since RuleSetName is not part of the key.
        /// </summary>
        void CreateMeasureMappingTable(ref DataTable dt)
        {
            DataColumn[] tableKey = new DataColumn[3];
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_GROUPVERSION, "System.Int64", tableKey, 0);
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_DERIVEDMEASURECODE, "System.String", DatabaseFieldLengths.CodeFieldLength, tableKey, 1);
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_SOURCEMEASURECODE, "System.String", DatabaseFieldLengths.CodeFieldLength, tableKey, 2);
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_RULESETNAME, "System.String", DatabaseFieldLengths.CodeFieldLength, false);

            // Define the primary key for the table
            dt.Constraints.Add(GenerateMeasuresConstants.PRIMARY_KEY_PREFIX + dt.TableName, tableKey, true);
        }

        /// <summary>
        /// Rule set names need to be unique only within a version.
        /// </summary>
        void CreateRuleSetTable(ref DataTable dt)
        {
            // key = GroupVersion, RuleSetName
            DataColumn[] tableKey = new DataColumn[2];
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_GROUPVERSION, "System.Int64", tableKey, 0);
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_RULESETNAME, "System.String", DatabaseFieldLengths.CodeFieldLength, tableKey, 1);

            // Define the primary key for the table
            dt.Constraints.Add(GenerateMeasuresConstants.PRIMARY_KEY_PREFIX + dt.TableName, tableKey, true);
        }

        /// <summary>
        /// CalculationSequence is part of the key and numbers the steps of one rule set, so a rule
        /// set cannot hold two steps with the same number. The four columns after the key hold each
        /// step's values.
        /// </summary>
        void CreateRuleSetCalculationTable(ref DataTable dt)
        {
            // key = GroupVersion, RuleSetName, CalculationSequence
            DataColumn[] tableKey = new DataColumn[3];
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_GROUPVERSION, "System.Int64", tableKey, 0);
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_RULESETNAME, "System.String", DatabaseFieldLengths.CodeFieldLength, tableKey, 1);
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_CALCULATIONSEQUENCE, "System.Int64", tableKey, 2);

            // standard
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_TRANSACTIONOBJECT, "System.Int32", true);
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_ATTRIBUTENAME, "System.String", DatabaseFieldLengths.CodeFieldLength, true);
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_CONSTANTMULTIPLIER, "System.Double", true);
            DatasetCreatorHelper.AddColumn(dt, GenerateMeasuresConstants.FIELDNAME_CONSTANTADDITION, "System.Double", true);

            // Define the primary key for the table
            dt.Constraints.Add(GenerateMeasuresConstants.PRIMARY_KEY_PREFIX + dt.TableName, tableKey, true);
        }

        /// <summary>
        /// Builds one DELETE per table for the version, keyed by table name and sorted by
        /// DeleteOrderComparer. The result is SourceMeasureMapping, RuleSetCalculation, RuleSet,
        /// Definition, then Metadata, so child rows go before the rows their relations point to.
        /// For version 2, the first statement is Delete FROM
        /// RD_GENERATEDMEASURES_SourceMeasureMapping WHERE ReferenceGroupVersion = 2.
        /// </summary>
        public void GetDeleteQueryStrings(string refGroupName, long referenceVersion, out SortedList deleteStatements)
        {
            deleteStatements = null;
            string tableName = "";
            string statement = "";

            // The SortedList orders the entries by the order the table names are added below, so
            // the children come before Definition and Metadata.
            ArrayList tableOrder = new ArrayList();
            // The comparer keeps a reference to tableOrder, so names added to that list afterwards
            // still steer the sort.
            deleteStatements = new SortedList(new DeleteOrderComparer(tableOrder));

            ArrayList tableTypes = new ArrayList();
            tableTypes.Add(GenerateMeasuresConstants.GenerateMeasuresTable.measureMapping);
            tableTypes.Add(GenerateMeasuresConstants.GenerateMeasuresTable.ruleSetCalculation);
            tableTypes.Add(GenerateMeasuresConstants.GenerateMeasuresTable.ruleSet);
            tableTypes.Add(GenerateMeasuresConstants.GenerateMeasuresTable.masterTable);
            tableTypes.Add(GenerateMeasuresConstants.GenerateMeasuresTable.metadataTable);
            
            foreach (GenerateMeasuresConstants.GenerateMeasuresTable table in tableTypes)
            {
                tableName = GenerateMeasuresConstants.GetTableName(table);
                statement = " Delete FROM " + tableName;
                statement += " WHERE " + GenerateMeasuresConstants.FIELDNAME_GROUPVERSION + " = " + referenceVersion;
                // The name has to be in tableOrder before the Add. Otherwise the comparer sees
                // index -1 for it and sorts it ahead of every table already listed.
                tableOrder.Add(tableName);
                deleteStatements.Add(tableName, statement);  
            }
        }
        #endregion

        #region IReferenceGroupSerialiser Members



        /// <summary>
        /// Returns seed rows for version 1: one derived measure, Tonne, built by the rule set
        /// TonnesFromMovement with two calculation steps and mapped from two source measures. The
        /// inserts go parent before child (Metadata, Definition, RuleSet, RuleSetCalculation,
        /// SourceMeasureMapping), so each row's parent rows already exist.
        /// </summary>
        public void GetDefaultRefDataStatements(out List<string> insertStatements)
        {
           insertStatements = new List<string>();
           try
           {
               // versions must be unique - use only version 1 for everything
               insertStatements.Add("insert into RD_GENERATEDMEASURES_METADATA(ReferenceGroupVersion, LastUpdateDateTime, CreateDateTime, LastUpdateUser, LastUpdateMachine) VALUES(1, '1-Jan-2007', '1-Jan-2007', 'Example', 'Example')");

               // Define the derived measure
               insertStatements.Add("insert into RD_GENERATEDMEASURES_DEFINITION(ReferenceGroupVersion, DerivedMeasureCode) Values(1, 'Tonne')");

                insertStatements.Add("insert into RD_GENERATEDMEASURES_RULESET(ReferenceGroupVersion, RuleSetName) values (1, 'TonnesFromMovement')");

               // Sequence numbers 1 and 2 order the two steps of the rule set; each step has
               // multiplier 1 and addition 0.
               insertStatements.Add("insert into RD_GENERATEDMEASURES_RULESETCALCULATION(ReferenceGroupVersion, RuleSetName, CalculationSequence, TransactionObject, AttributeName, ConstantMultiplier, ConstantAddition) Values (1, 'TonnesFromMovement', 1, 3, 'Capacity', 1, 0)");
               insertStatements.Add("insert into RD_GENERATEDMEASURES_RULESETCALCULATION(ReferenceGroupVersion, RuleSetName, CalculationSequence, TransactionObject, AttributeName, ConstantMultiplier, ConstantAddition) Values (1, 'TonnesFromMovement', 2, 1, 'Density', 1, 0)");

               // Both source measures map to Tonne through the same rule set.
               insertStatements.Add("insert into RD_GENERATEDMEASURES_SOURCEMEASUREMAPPING(ReferenceGroupVersion, DerivedMeasureCode, SourceMeasureCode, RuleSetName) values (1, 'Tonne', 'TruckDump', 'TonnesFromMovement')");
               insertStatements.Add("insert into RD_GENERATEDMEASURES_SOURCEMEASUREMAPPING(ReferenceGroupVersion, DerivedMeasureCode, SourceMeasureCode, RuleSetName) values (1, 'Tonne', 'LoaderBucket', 'TonnesFromMovement')");


              }
           catch (Exception)
           {
           }
        }

        #endregion

        /// <summary>
        /// Sorts keys by their position in the shared order list; for example, a name added third
        /// sorts after one added first. A key missing from the list gets index -1 and sorts first,
        /// and two missing keys compare as equal, which SortedList treats as a duplicate key.
        /// </summary>
        private class DeleteOrderComparer : IComparer
        {
            private readonly ArrayList order;

            public DeleteOrderComparer(ArrayList order)
            {
                this.order = order;
            }

            public int Compare(object x, object y)
            {
                return order.IndexOf(x).CompareTo(order.IndexOf(y));
            }
        }
    }
}
