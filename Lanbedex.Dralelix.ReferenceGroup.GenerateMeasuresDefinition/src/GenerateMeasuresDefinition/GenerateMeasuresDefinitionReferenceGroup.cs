using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.ReferenceGroup.GenerateMeasuresDefinition
{
    /// <summary>
    /// Reference Group declaration for the GenerateMeasures Reference Group Type. 
    /// </summary>
    class GenerateMeasuresDefinitionReferenceGroup : IGenerateMeasuresReferenceGroup
    {
        // data members:
        private string m_referenceGroupName = "";
        private long m_referenceGroupVersion = 0;
        private DateTime m_lastUpdateDate = DateTime.MinValue;
        DataSet m_objectDataSet;
             
        #region region Interface Methods

        /// <summary>
        /// Retrieves the Reference Group Name.
        /// </summary>
        public string ReferenceGroupName 
        { 
            get{ return m_referenceGroupName;} 
            set{ m_referenceGroupName = value;} 
        }

        /// <summary>
        /// Retrieves the Reference Group Version.
        /// </summary>
        public long ReferenceGroupVersion 
        { 
            get { return m_referenceGroupVersion; } 
            set { m_referenceGroupVersion = value; } 
        } 

        /// <summary>
        /// Retrieves the Reference Group Type.
        /// </summary>
        public string ReferenceGroupType
        {
            // This string must match the type written in CreateMetaDataTable and passed when
            // exporting.
            get { return "GenerateMeasuresDefinitionGroup"; }
        }
 
        /// <summary>
        /// Retrieves the Unique Key of the Reference Group.
        /// Returns a string that the client can use to represent the Unique ID if the
        /// interface is ever cast down to the UI level.  
        /// </summary>
        public string UniqueKey
        {
            // For example, name "Alpha" at version 3 gives
            // "Alpha--##--GenerateMeasuresDefinitionGroup--##--3".
            get { return ReferenceGroupName + "--##--" + ReferenceGroupType + "--##--" + ReferenceGroupVersion; }
        }

        /// <summary>
        /// Retrieves the Reference Group Version Date.
        /// </summary>
        public DateTime ReferenceGroupVersionDate 
        { 
            get { return m_lastUpdateDate; }
            set { m_lastUpdateDate = value; }
        }

        /// <summary>
        /// Determines whether or not the reference group has been populated
        /// with any data.
        /// </summary>
        /// <returns>True if empty. False if otherwise.</returns>
        public bool GroupIsEmpty()
        {
            bool groupIsEmpty = true;

            try
            {
                if (m_objectDataSet != null)
                {
                    string masterTableName = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.masterTable);
                    DataTable masterTable = m_objectDataSet.Tables[masterTableName];
                    // If the master table is absent the indexer gives null and the row count
                    // throws. The catch below then reports the group as empty.
                    if (masterTable.Rows.Count > 0)
                    {
                        groupIsEmpty = false;
                    }
                }
            }
            catch (Exception )
            {
                // Any failure reading the table counts as empty, never as populated.
                groupIsEmpty = true;
            }

            return groupIsEmpty;
        }

        /// <summary>
        /// Returns a checksum based on the last update date of the Reference Group.
        /// </summary>
        public Int64 Checksum
        {
            get 
            {
                // The time is taken in UTC before reading Ticks, so the checksum does not depend
                // on the local time zone of the machine computing it.
                return m_lastUpdateDate.ToUniversalTime().Ticks;
            }
        }

        /// <summary>
        /// Create a ReferenceGroupGenericObject of this specific type. The purpose of this method
        /// is to allow this class to be serialised to a ReferenceGroupGenericObject. The returned
        /// object is a well described data object that describes both itself and its contents:
        /// metadata and contents are distinct.
        /// </summary>
        /// <returns>True once the object has been exported.</returns>
        public bool ExportToReferenceGroupGenericObject(out ReferenceGroupGenericObject genericRefObject)
        {
            // The header is added to a copy, not to the group's own data set. Otherwise the
            // internal set would gain a sixth table and IsValid would report AdditionalTables.
            // Object data must be present before exporting.
            DataSet exportSet = m_objectDataSet.Copy();
            
            exportSet.Tables.Add(CreateMetaDataTable());
            genericRefObject = new ReferenceGroupGenericObject(exportSet, "GenerateMeasuresDefinitionGroup");

            return true;
        }

        /// <summary>
        /// Populate the object data of the Reference Group from the information within the dataset
        /// that is stored within the ReferenceGroupGenericObject. This function essentually allows
        /// for the de-serialisation of the class from a ReferenceGroupGenericObject.
        /// </summary>
        /// <param name="genericRefObject">The ReferenceGroupGenericObject to de-serialise its values from.</param>
        public bool ImportFromReferenceGroupGenericObject(ReferenceGroupGenericObject genericRefObject)
        {
            bool success = true;
            if (m_objectDataSet == null)
            {
                m_objectDataSet = new DataSet();
            }
            else
            {
                // Existing tables are removed first, so an import fully replaces earlier object
                // data and never merges with it.
                m_objectDataSet.Tables.Clear();
            }

            DataSet copyOfImportSet = genericRefObject.ReferenceDataSet;

            // Load the import meta data into the reference group.
            //
            DataTable importTable;
            // The header table name must match the one CreateMetaDataTable writes, spelling
            // included. Without the header, no object tables are loaded. The object data set was
            // already emptied above, so a failed import leaves the group with no tables.
            if (copyOfImportSet.Tables.Contains("RerefernceGroupMetaData"))
            {
                importTable = copyOfImportSet.Tables["RerefernceGroupMetaData"].Copy();

                m_referenceGroupName = importTable.Rows[0]["ReferenceGroupName"].ToString();
                m_referenceGroupVersion = Convert.ToInt64(importTable.Rows[0]["ReferenceGroupVersion"].ToString());
                // Export writes this time in UTC (see CreateMetaDataTable), so it is turned back
                // to local time here. Local time then goes to UTC on export and back to local on
                // import.
                m_lastUpdateDate = DateTime.SpecifyKind(Convert.ToDateTime(importTable.Rows[0]["ReferenceGroupLastUpdate"]), DateTimeKind.Utc).ToLocalTime();
            }
            else
            {
                success = false;
            }

            DataTable dtTable;
            // Once the header is read, every table is still tried even if an earlier one is
            // missing. The result is false, but the tables that were found stay loaded.
            if (success)
            {

                if (copyOfImportSet.Tables.Contains(GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.metadataTable)))
                {
                    // Each table is added as a copy because an ADO.NET DataTable can belong to
                    // only one DataSet. Adding the import set's own table would throw.
                    m_objectDataSet.Tables.Add(copyOfImportSet.Tables[GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.metadataTable)].Copy());
                    dtTable = m_objectDataSet.Tables[GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.metadataTable)]; 
                    // The object metadata row takes the header's update time in UTC. This keeps
                    // LastUpdateDateTime in step with m_lastUpdateDate, which SubmitObjectDataSet
                    // later reads back. It expects at least one row in that table.
                    dtTable.Rows[0]["LastUpdateDateTime"] = m_lastUpdateDate.ToUniversalTime();    
                }
                else
                {
                    success = false;
                }
                    
                // Master Table - Input
                //
                if (copyOfImportSet.Tables.Contains(GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.masterTable)))
                {
                    m_objectDataSet.Tables.Add(copyOfImportSet.Tables[GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.masterTable)].Copy());
                }
                else
                {
                    success = false;
                }

                // Rule Set - Input
                //
                if (copyOfImportSet.Tables.Contains(GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.ruleSet)))
                {
                    m_objectDataSet.Tables.Add(copyOfImportSet.Tables[GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.ruleSet)].Copy());
                }
                else
                {
                    success = false;
                }

                // Rule Set Calculation - Input
                //
                if (copyOfImportSet.Tables.Contains(GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.ruleSetCalculation)))
                {
                    m_objectDataSet.Tables.Add(copyOfImportSet.Tables[GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.ruleSetCalculation)].Copy());
                }
                else
                {
                    success = false;
                }

                // Measure Mapping - Input
                //
                if (copyOfImportSet.Tables.Contains(GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.measureMapping)))
                {
                    m_objectDataSet.Tables.Add(copyOfImportSet.Tables[GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.measureMapping)].Copy());
                }
                else
                {
                    success = false;
                }

            }

            return success;
        }

        /// <summary>
        /// Copies the Reference Group object data into the referenced dataset.
        /// </summary>
        /// <param name="ds">A DataSet made reference because it is big and we don't want to be copying memory everwhere!</param>
        public void RetrieveObjectDataSet(ref DataSet ds)
        {
            if (m_objectDataSet == null)
            {
                // With no object data, the caller gets an empty set rather than null.
                ds = new DataSet();
                return;
            }
            // A copy is handed out so that changes made by the caller do not alter the group's
            // data.
            ds = m_objectDataSet.Copy();
        }

        /// <summary>
        /// Submits the object dataset of the referenced dataset into the Reference Group (This will essentially
        /// over-write any object data).
        /// </summary>
        /// <param name="ds">The DataSet to copy into the Reference Group.</param>
        public void SubmitObjectDataSet(DataSet ds)
        {
            // The group keeps its own copy, so later changes to the caller's set do not reach it.
            m_objectDataSet = 	ds.Copy();

            // Importantly update the last update date here too.
            string metadataTableName = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.metadataTable);
            if (m_objectDataSet.Tables.Contains(metadataTableName))
            {
                if (m_objectDataSet.Tables[metadataTableName].Rows.Count > 0)
                {
                    // LastUpdateDateTime is stored in UTC, so it is turned to local time to match
                    // m_lastUpdateDate. When the metadata table is absent or empty, the previous
                    // date is kept.
                    m_lastUpdateDate = Convert.ToDateTime(m_objectDataSet.Tables[metadataTableName].Rows[0]["LastUpdateDateTime"]).ToLocalTime();
                }
            }
        }

        /// <summary>
        /// Determines whether or not the reference group is valid.
        /// </summary>
        public ReferenceGroupValidationResult IsValid()
        {
            // The table count alone picks the branch: fewer than five lists the missing names,
            // more than five lists the extra names, and exactly five checks row counts.
            int EXPTECTED_TABLE_COUNT = 5;
            ReferenceGroupValidationResult result = new ReferenceGroupValidationResult();

            string masterTableName = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.masterTable);
            string measureMappingTableName = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.measureMapping);           
            string ruleSetTableName = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.ruleSet);            
            string ruleCalculationTableName = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.ruleSetCalculation);
            string metadataTableName = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.metadataTable);

           
            if (m_objectDataSet == null)
            {
                result.ResultDetailsList.Add("The Reference Group is missing the object data.");
                result.ResultType = ReferenceGroupValidationResultType.NoDataObject;
                return result;
            }

            if (m_objectDataSet.Tables.Count < EXPTECTED_TABLE_COUNT)
            {
                result.ResultDetailsList.Add("The Reference Group is missing data tables.");
                result.ResultType = ReferenceGroupValidationResultType.MissingTables;

                // ResultType stays MissingTables; each absent name is added to the details.
                if (!m_objectDataSet.Tables.Contains(masterTableName))
                {
                    result.ResultDetailsList.Add(masterTableName);
                    result.ResultType = ReferenceGroupValidationResultType.MissingTables;
                }
                if (!m_objectDataSet.Tables.Contains(measureMappingTableName))
                {
                    result.ResultDetailsList.Add(measureMappingTableName);
                    result.ResultType = ReferenceGroupValidationResultType.MissingTables;
                }
                if (!m_objectDataSet.Tables.Contains(ruleSetTableName))
                {
                    result.ResultDetailsList.Add(ruleSetTableName);
                    result.ResultType = ReferenceGroupValidationResultType.MissingTables;
                }
                if (!m_objectDataSet.Tables.Contains(ruleCalculationTableName))
                {
                    result.ResultDetailsList.Add(ruleCalculationTableName);
                    result.ResultType = ReferenceGroupValidationResultType.MissingTables;
                }
                if (!m_objectDataSet.Tables.Contains(metadataTableName))
                {
                    result.ResultDetailsList.Add(metadataTableName);
                    result.ResultType = ReferenceGroupValidationResultType.MissingTables;
                }
            }
            else if (m_objectDataSet.Tables.Count > EXPTECTED_TABLE_COUNT)
            {
                // Only names outside the five expected tables are listed, so the details show just
                // the extra tables.
                for (int i = 0; i < m_objectDataSet.Tables.Count; i++)
                {
                    string tableName = m_objectDataSet.Tables[i].TableName;
                    if (!(tableName == masterTableName ||
                         tableName == measureMappingTableName ||
                         tableName == ruleSetTableName ||
                         tableName == ruleCalculationTableName || 
                         tableName == metadataTableName))
                    {
                        result.ResultDetailsList.Add(m_objectDataSet.Tables[i].TableName);                      
                    }
                }

                result.ResultType = ReferenceGroupValidationResultType.ExtraTables;
            }
            else
            {
                // Both checks set MissingDetails, so either empty table alone is enough to flag
                // the group.
                if (m_objectDataSet.Tables[masterTableName].Rows.Count == 0) 
                {
                    result.ResultDetailsList.Add("No Data in the master table");
                    result.ResultType = ReferenceGroupValidationResultType.NoValidData;
                }
                if (m_objectDataSet.Tables[metadataTableName].Rows.Count == 0)
                {
                    result.ResultDetailsList.Add("No meta data information");
                    result.ResultType = ReferenceGroupValidationResultType.NoValidData;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the list of associated Reference Group Types and Names that are used
        /// within this Reference Group.
        /// </summary>
        public bool GetAssociatedReferenceGroups(out List<ReferenceGroupNameTypePair> associatedGroups)
        {
            // This group type has no dependencies, so the list is always empty and the call always
            // succeeds.
            associatedGroups = new List<ReferenceGroupNameTypePair>(); // No Associated Reference Groups
            return true;
        }

        #endregion

        #region Generate Measures Definitions methods
        /// <summary>
        /// Creates a list of GenerateMeasureDefinition objects.
        /// </summary>
        /// <param name="definitions">The definitions read from the master table.</param>
        public void GetGenerateMeasureDefinitions(out List<IGenerateMeasureDefinition> definitions)
        {
            try
            {
                definitions = new List<IGenerateMeasureDefinition>();

                // Obtain the rows from the master table.                
                DataTable masterTable = m_objectDataSet.Tables[GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.masterTable)];
                // Obtain the rows to create for each definition

                string derivedMeasure = "";
                GenerateMeasureDefinition genMeasureDefn = null;

                foreach (DataRow row in masterTable.Rows)
                {
                    derivedMeasure = row["DerivedMeasureCode"].ToString();
                    genMeasureDefn = new GenerateMeasureDefinition(derivedMeasure);
                    // A derived code with no rows in the mapping table still gives a definition,
                    // just with no source measures.
                    ReadSourceMeasureMappingTable(genMeasureDefn);
                    definitions.Add(genMeasureDefn);
                }


            }
            catch (Exception ex)
            {
                Common.MMTrace.TraceError("Error obtaining GenerateMeasureDefinition objects from reference data: " + ex.Message);
                // The error is traced before being passed on, so callers still get the exception.
                throw ex;
            }
        }

        /// <summary>
        /// Private method for adding attributes from the measure mapping objects.
        /// </summary>
        /// <param name="definition">The definition to add the source measures to.</param>
        private void ReadSourceMeasureMappingTable(GenerateMeasureDefinition definition)
        {
            // Quotes in the code are doubled for the filter syntax, so A'B becomes 'A''B'. Without
            // this, a single quote would end the literal and break the Select expression.
            string findMapping = "DerivedMeasureCode = '" + EscapeFilterValue(definition.DerivedMeasure) + "'";
            string measureMappingTableName = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.measureMapping);
            DataTable measureMappingTable = m_objectDataSet.Tables[measureMappingTableName];
            DataRow[] foundRows = measureMappingTable.Select(findMapping);

            string ruleCalculationTableName = GenerateMeasuresConstants.GetTableName(GenerateMeasuresConstants.GenerateMeasuresTable.ruleSetCalculation);
            DataTable ruleCalculationTable = m_objectDataSet.Tables[ruleCalculationTableName];            
            DataRow[] rowsToProcess = null;
            string sourceMeasure = "";
            string ruleSetName = "";
            int transactionObject = 0;
            string attributeName = "";
            double multiplier = 1.0;
            double addition = 0.0;
            // foreach row found:
            List<GenerateMeasureRule> rules = null;

            foreach (DataRow row in foundRows)
            {
                sourceMeasure = row["SourceMeasureCode"].ToString();
                ruleSetName = row["RuleSetName"].ToString();
                findMapping = "RuleSetName = '" + EscapeFilterValue(ruleSetName) + "' ";

                // find all the calculation rows from the rule set table
                rowsToProcess = ruleCalculationTable.Select(findMapping, "CalculationSequence ASC");
                // Each source measure gets a new list. A rule set with no calculation rows gives
                // that source measure an empty rule list.
                rules = new List<GenerateMeasureRule>();
                foreach (DataRow calcRow in rowsToProcess)
                {
                    // Every field is set in both branches, so nothing carries over from the
                    // previous calculation row even though the variables are declared outside the
                    // loop.
                    if (calcRow["TransactionObject"] == DBNull.Value)
                    {
                        transactionObject = 0;
                    }
                    else
                    {
                        transactionObject = Convert.ToInt32(calcRow["TransactionObject"]);
                    }

                    if (calcRow["AttributeName"] == DBNull.Value)
                    {
                        attributeName = "";
                    }
                    else
                    {
                        attributeName = calcRow["AttributeName"].ToString();
                    }

                    // A null multiplier becomes 1.0 and a null addition becomes 0.0. A row with
                    // both null leaves the value unchanged: for example 7 * 1.0 + 0.0 = 7.
                    if (calcRow["ConstantMultiplier"] == DBNull.Value)
                    {
                        multiplier = 1.0;
                    }
                    else
                    {
                        multiplier = Convert.ToDouble(calcRow["ConstantMultiplier"]);
                    }

                    if (calcRow["ConstantAddition"] == DBNull.Value)
                    {
                        addition = 0.0;
                    }
                    else
                    {
                        addition = Convert.ToDouble(calcRow["ConstantAddition"]);
                    }

                    rules.Add(new GenerateMeasureRule(transactionObject, attributeName, multiplier, addition));
                    
                }

                definition.AddSourceMeasure(sourceMeasure, rules);
            }
        }
        #endregion

        #region Helper Functions

        /// <summary>
        /// Creates the meta data table describing this Reference Group.
        /// </summary>
        private DataTable CreateMetaDataTable()
        {
            DataTable table = new DataTable("RerefernceGroupMetaData");
            table.Columns.Add(new DataColumn("ReferenceGroupName", System.Type.GetType("System.String")));
            table.Columns.Add(new DataColumn("ReferenceGroupType", System.Type.GetType("System.String")));
            table.Columns.Add(new DataColumn("ReferenceGroupVersion", System.Type.GetType("System.Int64")));
            table.Columns.Add(new DataColumn("ReferenceGroupLastUpdate", System.Type.GetType("System.DateTime")));

            //insert the data row
            DataRow metaDataRow = table.NewRow();
            metaDataRow["ReferenceGroupName"] = m_referenceGroupName;
            metaDataRow["ReferenceGroupType"] = "GenerateMeasuresDefinitionGroup";
            metaDataRow["ReferenceGroupVersion"] = m_referenceGroupVersion;
            // The time is written in UTC, and ImportFromReferenceGroupGenericObject converts it
            // back to local time.
            metaDataRow["ReferenceGroupLastUpdate"] = m_lastUpdateDate.ToUniversalTime();
            table.Rows.Add(metaDataRow);

            return table;
        }

        /// <summary>
        /// Escapes a value for use inside a quoted DataTable filter expression.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            // A null value is treated as an empty string, so the filter never sees a null.
            return (value ?? "").Replace("'", "''");
        }

        #endregion

    }
}
