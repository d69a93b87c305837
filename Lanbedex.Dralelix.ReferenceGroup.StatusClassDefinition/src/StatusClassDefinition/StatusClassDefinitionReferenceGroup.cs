/*
 * Holds one versioned status class definition as an in-memory DataSet with a metadata table and a
 * StatusClassDefinition table. It converts between that DataSet, a typed IStatusClassDefinition
 * and a generic exchange object. The dataset stays null until
 * ImportFromReferenceGroupGenericObject or SubmitObjectDataSet fills it. Both take copies, and
 * RetrieveObjectDataSet and the export hand out copies, so callers get no direct reference to the
 * stored tables. GetStatusDefinition reads rows into a StatusClassDefinition, and
 * StoreStatusDefintion writes one back under the current version number. The version date is kept
 * in local time and converted to UTC whenever it is written out or used as the checksum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.ReferenceGroup.StatusClassDefinition
{
    public class StatusClassDefinitionReferenceGroup : IStatusClassDefinitionReferenceGroup
    {
        /// <summary>
        /// Null until an import or submit. Members that do not check for null throw in that case,
        /// and GetStatusDefinition and StoreStatusDefintion rethrow that exception after tracing
        /// it.
        /// </summary>
        private DataSet m_objectDataSet;

        /// <summary>
        /// Read from the exchange header on import and written into every row StoreStatusDefintion
        /// adds; SubmitObjectDataSet does not change it.
        /// </summary>
        private long m_groupVersionNumber;

        /// <summary>
        /// Local time; ToUniversalTime is applied when it goes into the header, the metadata row or
        /// Checksum.
        /// </summary>
        private DateTime m_groupVersionDate;

        /// <summary>
        /// Gets a status class definition from the reference group
        /// </summary>
        /// <param name="statusDefinition">The status class definition from the reference group</param>
        /// <returns></returns>
        public bool GetStatusDefinition(out IStatusClassDefinition statusDefinition)
        {
            // Stays false only on paths that throw, so any value actually returned is true.
            bool retVal = false;

            statusDefinition = null;
            try
            {
                string tableName = StatusClassConstants.GetTableName(StatusClassConstants.StatusClassTables.statusClassDefinitionTable);
                DataTable dt = m_objectDataSet.Tables[tableName];
                DataRow[] commentRows = dt.Select();
                StatusClassDefinition intrRefDef = new StatusClassDefinition();
                foreach (DataRow commentRow in commentRows)
                {
                    // DBNull turns into an empty string through ToString, so a missing value is
                    // caught by the empty checks below.
                    string intrClassName = commentRow[StatusClassConstants.MAIN_FIELDNAME_STATUSCLASSNAME].ToString();
                    bool intrExclusive = false;
                    // Only the stored value 1 counts as exclusive; 0 or any other number gives
                    // false.
                    if (Convert.ToInt16(commentRow[StatusClassConstants.MAIN_FIELDNAME_ISEXCLUSIVE]) == 1) { intrExclusive = true; }
                    string intrDataTokenGroupName = commentRow[StatusClassConstants.MAIN_FIELDNAME_DATATOKENGROUPNAME].ToString();
                    bool hasValues = true;

                    // Incomplete rows are traced and skipped instead of failing the whole read;
                    // both checks run, so a row missing both values logs two messages.
                    if (string.IsNullOrEmpty(intrDataTokenGroupName)) { MMTrace.TraceError("DataTokenName is null or empty"); hasValues = false; }
                    if (string.IsNullOrEmpty(intrClassName)) { MMTrace.TraceError("StatusClassName is null or empty"); hasValues = false; }

                    // AddStatusClass overwrites on a repeated class name, so if two rows share a
                    // name the later row's values win.
                    if (hasValues) { intrRefDef.AddStatusClass(intrClassName, intrExclusive,  intrDataTokenGroupName); }
                }
                statusDefinition = intrRefDef;
                retVal = true;
            }
            catch (Exception theExc)
            {
                MMTrace.TraceError("GetStatusDefinition : An error was encountered.   Error " + theExc.Message);
                throw;
            }

            return retVal;
        }


        /// <summary>
        /// Stores the status class definition in the reference group
        /// </summary>
        /// <param name="statusDefinition"></param>
        /// <returns></returns>
        public bool StoreStatusDefintion(IStatusClassDefinition statusDefinition)
        {
            bool retVal = false;

            try
            {
                string tableName = StatusClassConstants.GetTableName(StatusClassConstants.StatusClassTables.statusClassDefinitionTable);
                DataTable dt = m_objectDataSet.Tables[tableName];
                // Select() returns an array of the rows, so deleting them one by one does not
                // disturb an enumeration of dt.Rows.
                DataRow[] commentRows = dt.Select();
                //
                //  Remove all previous definitions.
                //
                foreach (DataRow commentRow in commentRows)
                {
                    // Delete removes rows added since the last AcceptChanges and marks the others
                    // as Deleted, so the table still records what was removed.
                    commentRow.Delete();
                }
                //
                //  Add the new definitions.
                //
                {
                    List<string> statusClassNames = new List<string>();
                    // Names come back sorted from StatusClassDefinition, so rows are added in that
                    // order; a null statusDefinition throws here and is traced and rethrown.
                    statusDefinition.GetAllStatusClassNames(out statusClassNames);
                    foreach (string className in statusClassNames)
                    {
                        DataRow newRow = dt.NewRow();
                        // Every new row takes the group's current version, so
                        // ReferenceGroupVersion must be set before storing.
                        newRow[StatusClassConstants.FIELDNAME_GROUPVERSION] = m_groupVersionNumber;
                        newRow[StatusClassConstants.MAIN_FIELDNAME_STATUSCLASSNAME] = className;
                        if (statusDefinition.IsStatusClassExclusive(className))
                        {
                            // Example: a class reported as exclusive is stored as 1, which
                            // GetStatusDefinition later reads back as true.
                            newRow[StatusClassConstants.MAIN_FIELDNAME_ISEXCLUSIVE] = 1;
                        }
                        else
                        {
                            newRow[StatusClassConstants.MAIN_FIELDNAME_ISEXCLUSIVE] = 0;
                        }
                        newRow[StatusClassConstants.MAIN_FIELDNAME_DATATOKENGROUPNAME] = statusDefinition.GetDataTokenGroupName(className);
                        dt.Rows.Add(newRow);
                    }
                    // This method returns true when all rows were written; any failure throws
                    // instead.
                    retVal = true;
                }
            }
            catch (Exception theExc)
            {
                MMTrace.TraceError("StoreStatusDefintion : An error was encountered.   Error " + theExc.Message);
                throw;
            }

            return retVal;
        }


        /// <summary>
        /// Creates a new status class definition.
        /// </summary>
        /// <returns></returns>
        public IStatusClassDefinition CreateNewStatusDefinition()
        {
            // Returns an empty definition that is not tied to this group; it reaches the dataset
            // only when passed to StoreStatusDefintion.
            IStatusClassDefinition retDef = new StatusClassDefinition();
            return retDef;
        }


        public string ReferenceGroupName
        {
            // The name is fixed, and assignments through the setter have no effect.
            get { return "StatusClassDefinition"; }
            set { ; }
        }

        public long ReferenceGroupVersion
        {
            get { return m_groupVersionNumber; }
            set { m_groupVersionNumber = value; }
        }

        public DateTime ReferenceGroupVersionDate
        {
            get { return m_groupVersionDate; }
            set { m_groupVersionDate = value; }
        }

        public string ReferenceGroupType
        {
            get { return "StatusClassDefinition"; }
        }

        public string UniqueKey
        {
            // Example: version 3 gives "StatusClassDefinition--##--StatusClassDefinition--##--3".
            get { return ReferenceGroupName + "--##--" + ReferenceGroupType + "--##--" + ReferenceGroupVersion; }
        }

        /// <summary>
        /// Reports empty in three cases: there is no dataset, the StatusClassDefinition table is
        /// missing (the null table throws and the catch returns true), or the table has no rows.
        /// The metadata table is not checked.
        /// </summary>
        public bool GroupIsEmpty()
        {
            bool retVal = true;

            try
            {
                if (m_objectDataSet != null)
                {
                    string tableName = StatusClassConstants.GetTableName(StatusClassConstants.StatusClassTables.statusClassDefinitionTable);
                    DataTable dt = m_objectDataSet.Tables[tableName];
                    // Rows.Count also counts rows marked Deleted by StoreStatusDefintion until
                    // their changes are accepted.
                    if (dt.Rows.Count > 0) { retVal = false; }
                }
            }
            catch (Exception)
            {
                retVal = true;
            }

            return retVal;
        }

        public long Checksum
        {
            // Example: version dates one second apart give checksums that differ by 10,000,000,
            // since a tick is 100 nanoseconds.
            get { return m_groupVersionDate.ToUniversalTime().Ticks; }
        }

        public bool ExportToReferenceGroupGenericObject(out ReferenceGroupGenericObject genericRefObject)
        {
            // Works on a copy so the header table added next does not become part of the stored
            // dataset; the stored dataset must not be null here.
            DataSet importDataSet = m_objectDataSet.Copy();
            importDataSet.Tables.Add(this.CreateMetaDataTable());
            genericRefObject = new ReferenceGroupGenericObject(importDataSet, "StatusClassDefinition");
            return true;
        }

        public bool ImportFromReferenceGroupGenericObject(ReferenceGroupGenericObject genericRefObject)
        {
            bool retVal = true;

            if (m_objectDataSet == null)
            {
                m_objectDataSet = new DataSet();
            }
            else
            {
                // The old tables are dropped before anything is checked. A failed import leaves
                // the group with an empty dataset, or with only the tables read so far.
                m_objectDataSet.Tables.Clear();
            }

            DataSet objectDataSet = (DataSet)genericRefObject.ReferenceDataSet;
            DataTable mainDataTable;

            // This header table name must stay spelled exactly as CreateMetaDataTable writes it,
            // or exported objects will not be recognised here.
            if (objectDataSet.Tables.Contains("RerefernceGroupMetaData"))
            {
                mainDataTable = objectDataSet.Tables["RerefernceGroupMetaData"].Copy();
                // Reads row 0 only; the header holds a single row, and an empty header throws.
                m_groupVersionNumber = Convert.ToInt64(mainDataTable.Rows[0]["ReferenceGroupVersion"].ToString());
                // The stored value is treated as UTC and then converted to local time; on a
                // machine at UTC+2, a stored 10:00 becomes 12:00.
                m_groupVersionDate = DateTime.SpecifyKind(Convert.ToDateTime(mainDataTable.Rows[0]["ReferenceGroupLastUpdate"]), DateTimeKind.Utc).ToLocalTime();
            }
            else
            {
                retVal = false;
            }


            if (retVal)
            {
                string tableName = StatusClassConstants.GetTableName(StatusClassConstants.StatusClassTables.metadataTable);
                if (objectDataSet.Tables.Contains(tableName))
                {
                    // Copy is needed because a DataTable can belong to only one DataSet; adding
                    // the source table itself would throw.
                    m_objectDataSet.Tables.Add(objectDataSet.Tables[tableName].Copy());
                    //
                    //  The last update datetime in the metadata table must match that from the container 
                    //  metadata and therefore be converted as such.
                    //
                    DataTable metaData = m_objectDataSet.Tables[StatusClassConstants.GetTableName(StatusClassConstants.StatusClassTables.metadataTable)];
                    // Row 0 must exist. The value written is the UTC form of the date just read,
                    // so the metadata row ends up equal to the header value.
                    metaData.Rows[0][StatusClassConstants.METADATA_FIELDNAME_LASTUPDATEDATETIME] = m_groupVersionDate.ToUniversalTime();
                }
                else
                {
                    retVal = false;
                }
                // This table is still copied when the metadata table was missing, but the result
                // is false either way.
                tableName = StatusClassConstants.GetTableName(StatusClassConstants.StatusClassTables.statusClassDefinitionTable);
                if (objectDataSet.Tables.Contains(tableName))
                {
                    m_objectDataSet.Tables.Add(objectDataSet.Tables[tableName].Copy());
                }
                else
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        public ReferenceGroupValidationResult IsValid()
        {
            ReferenceGroupValidationResult retVal = new ReferenceGroupValidationResult();
            // Starts valid and is downgraded by each failed check; details accumulate, so a group
            // missing both tables reports two messages.
            retVal.ResultType = ReferenceGroupValidationResultType.Valid;

            string refGroupMetadataTableName = StatusClassConstants.GetTableName(StatusClassConstants.StatusClassTables.metadataTable);
            string statusGroupDefinitionTableName = StatusClassConstants.GetTableName(StatusClassConstants.StatusClassTables.statusClassDefinitionTable);

            if (m_objectDataSet == null)
            {
                // No table checks run without a dataset, so ResultDetailsList stays empty in this
                // case.
                retVal.ResultType = ReferenceGroupValidationResultType.NoDataObject;
            }
            else
            {
                if (m_objectDataSet.Tables.Contains(refGroupMetadataTableName) == false)
                {
                    retVal.ResultType = ReferenceGroupValidationResultType.Invlaid;
                    retVal.ResultDetailsList.Add("Missing MetaData table.");
                }
                else if (m_objectDataSet.Tables[refGroupMetadataTableName].Rows.Count == 0)
                {
                    retVal.ResultType = ReferenceGroupValidationResultType.Invlaid;
                    retVal.ResultDetailsList.Add("Missing MetaData table data.");
                }

                if (m_objectDataSet.Tables.Contains(statusGroupDefinitionTableName) == false)
                {
                    retVal.ResultType = ReferenceGroupValidationResultType.Invlaid;
                    retVal.ResultDetailsList.Add("Missing StatusClassDefinition table.");
                }
                else if (m_objectDataSet.Tables[statusGroupDefinitionTableName].Rows.Count == 0)
                {
                    retVal.ResultType = ReferenceGroupValidationResultType.Invlaid;
                    retVal.ResultDetailsList.Add("Missing StatusClassDefinition table data.");
                }
            }

            return retVal;
        }

        public bool GetAssociatedReferenceGroups(out List<ReferenceGroupNameTypePair> associatedGroups)
        {
            bool retVal = false;

            // Stays null, and false is returned, when there is no dataset, no
            // StatusClassDefinition table or no rows.
            associatedGroups = null;
            // Tables with possible references.
            // Datatokengroup
            string statusGroupDefinitionTableName = StatusClassConstants.GetTableName(StatusClassConstants.StatusClassTables.statusClassDefinitionTable);

            List<string> foundGroups = new List<string>();

            //
            //  Return here if there is not associated reference groups
            //
            if (m_objectDataSet == null) { return retVal; }
            if (m_objectDataSet.Tables.Contains(statusGroupDefinitionTableName) == false) { return retVal; }
            if (m_objectDataSet.Tables[statusGroupDefinitionTableName].Rows.Count == 0) { return retVal; }
            //
            //  Create the list of associated groups.
            //
            associatedGroups = new List<ReferenceGroupNameTypePair>();
            DataRow[] dataRows = m_objectDataSet.Tables[statusGroupDefinitionTableName].Select();
            foreach (DataRow dataRow in dataRows)
            {
                // foundGroups keeps first-seen order and drops repeats: rows PRIMARY/STATUS and
                // CYCLE/STATUS give a single (STATUS, DataTokenGroup) pair.
                if (foundGroups.Contains(dataRow["DataTokenGroupName"].ToString()) == false)
                {
                    associatedGroups.Add(new ReferenceGroupNameTypePair(dataRow["DataTokenGroupName"].ToString(), "DataTokenGroup"));
                    foundGroups.Add(dataRow["DataTokenGroupName"].ToString());
                }
            }

            retVal = true;
            return retVal;
        }

        /// <summary>
        /// Retrieves the dataset for the current reference group.
        /// </summary>
        /// <param name="ds"></param>
        internal void RetrieveObjectDataSet(ref DataSet ds)
        {
            if (m_objectDataSet == null)
            {
                ds = new DataSet();
            }
            else
            {
                // A copy, so the caller can change ds without affecting the group.
                ds = m_objectDataSet.Copy();
            }
        }

        /// <summary>
        /// Submits the dataset from another status class reference group.
        /// </summary>
        /// <param name="ds"></param>
        internal void SubmitObjectDataSet(DataSet ds)
        {
            // Copies first so the submitted dataset stays independent. The copy is kept even when
            // the method then throws for a missing metadata table.
            m_objectDataSet = ds.Copy();

            //
            //	Set the values from the metadata table.
            //
            string metaTableName = StatusClassConstants.GetTableName(StatusClassConstants.StatusClassTables.metadataTable);
            if (m_objectDataSet.Tables.Contains(metaTableName))
            {
                if (m_objectDataSet.Tables[metaTableName].Rows.Count > 0)
                {
                    // The value is parsed from its string form, and ToLocalTime treats an
                    // unspecified kind as UTC, matching the UTC value the import and
                    // CreateMetaDataTable write. An empty metadata table leaves the previous date
                    // in place.
                    m_groupVersionDate = Convert.ToDateTime(m_objectDataSet.Tables[metaTableName].Rows[0][StatusClassConstants.METADATA_FIELDNAME_LASTUPDATEDATETIME].ToString()).ToLocalTime();
                }
            }
            else
            {
                MMTrace.TraceError("No metadata found in StatusClassDefinition reference group.");
                throw new Exception("No MetaData table could be found.");
            }
        }

        /// <summary>
        /// Builds the one-row exchange header that ImportFromReferenceGroupGenericObject reads
        /// back: name, type, version and the UTC version date.
        /// </summary>
        private DataTable CreateMetaDataTable()
        {
            //
            //  Create the header table
            //
            DataTable headerTable = new DataTable("RerefernceGroupMetaData");
            headerTable.Columns.Add(new DataColumn("ReferenceGroupName", Type.GetType("System.String")));
            headerTable.Columns.Add(new DataColumn("ReferenceGroupType", Type.GetType("System.String")));
            headerTable.Columns.Add(new DataColumn("ReferenceGroupVersion", Type.GetType("System.Int64")));
            headerTable.Columns.Add(new DataColumn("ReferenceGroupLastUpdate", Type.GetType("System.DateTime")));
            DataRow newRow = headerTable.NewRow();
            newRow["ReferenceGroupName"] = "StatusClassDefinition";
            newRow["ReferenceGroupType"] = "StatusClassDefinition";
            newRow["ReferenceGroupVersion"] = m_groupVersionNumber;
            newRow["ReferenceGroupLastUpdate"] = m_groupVersionDate.ToUniversalTime();

            headerTable.Rows.Add(newRow);

            return headerTable;
        }
    }
}
