using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.PlatformIndependent;

namespace Lanbedex.Dralelix.ReferenceGroup.ShiftDefinition
{
    /// <summary>
    /// Reference Group concrete class for 
    /// Shift Definition Group.
    /// </summary>
    public class ShiftDefinitionReferenceGroup : IShiftDefinitionReferenceGroup 
    {
        DataSet m_objectDataSet;
        long m_referenceGroupVersion;
        string m_referenceGroupName = "ShiftDefinition";
        DateTime m_lastUpdateDate = DateTime.MinValue;

        #region IReferenceGroup implementation

        /// <summary>
        /// Returns/sets the name of the reference group.
        /// </summary>
        public string ReferenceGroupName
        {
            get
            {
                return m_referenceGroupName;
            }
            set
            {
                m_referenceGroupName = value;
            }
        }

        /// <summary>
        /// Returns/sets the version of the reference group.
        /// </summary>
        public long ReferenceGroupVersion
        {
            get
            {
                return m_referenceGroupVersion;
            }
            set
            {
                m_referenceGroupVersion = value;
            }
        }

        /// <summary>
        /// Returns the name of the reference type.
        /// </summary>
        public string ReferenceGroupType
        {
            get
            {
                return "ShiftDefinition";
            }
        }

        /// <summary>
        /// Returns the unique checksum of the reference group
        /// </summary>
        public long Checksum
        {
            get
            {
                return m_lastUpdateDate.ToUniversalTime().Ticks;
            }
        }
        
        /// <summary>
        /// Returns a unique string that represents the reference group.
        /// </summary>
        public string UniqueKey
        {
            get
            {
                // The key joins name, type and version with "--##--", so a group named "Main" at
                // version 3 gives "Main--##--ShiftDefinition--##--3"; changing the separator
                // changes every key already stored.
                string uniqueKey = ReferenceGroupName
                                   + "--##--"
                                   + ReferenceGroupType
                                   + "--##--"
                                   + ReferenceGroupVersion;

                return uniqueKey;
            }
        }

        /// <summary>
        /// This method determines if the contents of the reference group are empty.
        /// </summary>
        /// <returns>True if the group is empty else false.</returns>
        public bool GroupIsEmpty()
        {
            // Any failure, including a missing shift definition table that leaves dt null, is
            // reported as empty rather than thrown.
            bool isEmpty = true;

            try
            {
                if (m_objectDataSet != null)
                {
                    string tableName = ShiftDefinitionConstants.TABLENAME_SHIFTDEFINITION;
                    DataTable dt =  m_objectDataSet.Tables[tableName];

                    // Only the shift definition table is counted, so a group with rosters but no
                    // shifts still reads as empty.
                    if (dt.Rows.Count > 0)
                    {
                        isEmpty = false;
                    }
                }
            }
            catch (Exception)
            {
                isEmpty = true;
            }

            return isEmpty;
        }

        /// <summary>
        /// This method takes a dataset representing the reference group.
        /// </summary>
        /// <param name="ds">A reference group dataset.</param>
        public void SubmitObjectDataSet(DataSet ds)
        {
            // The incoming set is copied, so later changes by the caller do not reach the group's
            // own data.
            m_objectDataSet = ds.Copy();
            string metaTableName = ShiftDefinitionConstants.METADATA_TABLE_NAME;
            // A submitted set must carry the metadata table; without it nothing is kept usable and
            // the method throws after the copy is already stored.
            if(m_objectDataSet.Tables.Contains(metaTableName))
            {
                // An empty metadata table is accepted and leaves the previous last update date in
                // place.
                if(m_objectDataSet.Tables[metaTableName].Rows.Count > 0)
                {
                    // The stored date is taken as universal time and turned into local time here;
                    // export turns it back with ToUniversalTime.
                    m_lastUpdateDate = Convert.ToDateTime(m_objectDataSet.Tables[metaTableName].Rows[0]["LastUpdateDateTime"].ToString()).ToLocalTime();
                }
            }
            else
            {
                MMTrace.TraceError("No metadata found in  reference group.");
                throw new Exception("No MetaData table could be found.");
            }
        }

        /// <summary>
        /// This method submits a reference to a dataset that needs to be filled with the data from
        /// the reference group.
        /// </summary>
        /// <param name="ds">An empty dataset.</param>
        public void RetrieveObjectDataSet(ref DataSet ds)
        {
            if (m_objectDataSet != null)
            {
                // The caller gets a copy, so edits to the returned set never change the group.
                ds = m_objectDataSet.Copy();
                return;
            }
            // With no data yet the caller receives an empty set rather than null.
            ds = new DataSet();
        }

        /// <summary>
        /// Always succeeds and always hands back a null parameter array, so export takes the
        /// three-argument constructor with null parameters.
        /// </summary>
        bool CreateGenericParameters(out ReferenceGroupGenericParameter[] genericParams)
        {
            bool bReturn = false;
            genericParams = null;
            try
            {
                bReturn = true;
            }
            catch (Exception)
            {
            }
            return bReturn;
        }

        /// <summary>
        /// This method takes the existing reference group datasets and places all the tables into
        /// a single dataset that is then serialised to a byte array.
        /// </summary>
        public bool ExportToReferenceGroupGenericObject(out ReferenceGroupGenericObject genericRefObject)
        {
            // Throws if no data has been submitted or imported, since m_objectDataSet is then
            // null.
            DataSet genericSet = m_objectDataSet.Copy();
            // The generic metadata table is added alongside the shift metadata table; import reads
            // both, so neither can be dropped.
            genericSet.Tables.Add(CreateMetaDataTable());

            ReferenceGroupGenericParameter[] genericParams;
            if (CreateGenericParameters(out genericParams))
            {
                genericRefObject = new ReferenceGroupGenericObject(genericSet, ReferenceGroupType, genericParams);
            }
            else
            {
                genericRefObject = new ReferenceGroupGenericObject(genericSet, ReferenceGroupType);
            }
            return true;
        }

        /// <summary>
        /// This method takes a generic ref group object and exports into specific 
        /// reference group types.
        /// 
        /// The expectation will be that the implementing reference group object knows
        /// how to extract its tables, using the reference group type in the generic 
        /// object to identify the specific reference group type that is being requested.
        /// </summary>
        /// <param name="genericRefObject">Generic reference group object.</param>
        public bool ImportFromReferenceGroupGenericObject(ReferenceGroupGenericObject genericRefObject)
        {
            // Existing tables are cleared before the source is checked, so a failed import leaves
            // the group empty or partly filled.
            bool bSuccess = true;

            //Reinitialise dataset.
            //
            if (m_objectDataSet == null)
            {
                m_objectDataSet = new DataSet();
            }
            else
            {
                m_objectDataSet.Tables.Clear();
            }

            DataSet dsSource = genericRefObject.ReferenceDataSet;

            //Read and extract the metadata.
            //
            if (dsSource.Tables.Contains("RerefernceGroupMetaData"))
            {
                DataTable dtMeta = dsSource.Tables["RerefernceGroupMetaData"].Copy();
                // Only the first metadata row is read; an empty metadata table throws here.
                m_referenceGroupName = dtMeta.Rows[0]["ReferenceGroupName"].ToString();
                m_referenceGroupVersion = Convert.ToInt64(dtMeta.Rows[0]["ReferenceGroupVersion"].ToString());
                m_lastUpdateDate = DateTime.SpecifyKind(Convert.ToDateTime(dtMeta.Rows[0]["ReferenceGroupLastUpdate"]), DateTimeKind.Utc).ToLocalTime();
            }
            else
                bSuccess = false;

            if (bSuccess)
            {
                //Process shift definition tables.
                //
                if (dsSource.Tables.Contains(ShiftDefinitionConstants.TABLENAME_SHIFTROSTER))
                    m_objectDataSet.Tables.Add(dsSource.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTROSTER].Copy());
                else
                    bSuccess = false;

                // Each table missing from the source clears the success flag but the remaining
                // tables are still copied.
                if (dsSource.Tables.Contains(ShiftDefinitionConstants.METADATA_TABLE_NAME))
                {
                    m_objectDataSet.Tables.Add(dsSource.Tables[ShiftDefinitionConstants.METADATA_TABLE_NAME].Copy());
                    // The shift metadata date is overwritten with the generic date in universal
                    // time, keeping both copies in step.
                    m_objectDataSet.Tables[ShiftDefinitionConstants.METADATA_TABLE_NAME].Rows[0]["LastUpdateDateTime"] = m_lastUpdateDate.ToUniversalTime();
                }
                else
                    bSuccess = false;

                if (dsSource.Tables.Contains(ShiftDefinitionConstants.TABLENAME_SHIFTROSTERLOCALISED))
                    m_objectDataSet.Tables.Add(dsSource.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTROSTERLOCALISED].Copy());
                else
                    bSuccess = false;

                if (dsSource.Tables.Contains(ShiftDefinitionConstants.TABLENAME_SHIFTDEFINITION))
                    m_objectDataSet.Tables.Add(dsSource.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTDEFINITION].Copy());
                else
                    bSuccess = false;

                if (dsSource.Tables.Contains(ShiftDefinitionConstants.TABLENAME_SHIFTLOCALISEDDESCRIPTION))
                    m_objectDataSet.Tables.Add(dsSource.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTLOCALISEDDESCRIPTION].Copy());
                else
                    bSuccess = false;
            }
            return bSuccess;
        }

        private DataTable CreateMetaDataTable()
        {
            DataTable dtMeta = new DataTable("RerefernceGroupMetaData");
            DataColumn col;
            col = new DataColumn("ReferenceGroupName", Type.GetType("System.String"));
            dtMeta.Columns.Add(col);
            col = new DataColumn("ReferenceGroupType", Type.GetType("System.String"));
            dtMeta.Columns.Add(col);
            col = new DataColumn("ReferenceGroupVersion", Type.GetType("System.Int64"));
            dtMeta.Columns.Add(col);
            col = new DataColumn("ReferenceGroupLastUpdate", Type.GetType("System.DateTime"));
            dtMeta.Columns.Add(col);

            DataRow metaRow = dtMeta.NewRow();
            metaRow["ReferenceGroupName"] = m_referenceGroupName;
            metaRow["ReferenceGroupType"] = ReferenceGroupType;
            metaRow["ReferenceGroupVersion"] = m_referenceGroupVersion;
            metaRow["ReferenceGroupLastUpdate"] = m_lastUpdateDate.ToUniversalTime();
            dtMeta.Rows.Add(metaRow);

            return dtMeta;
        }

        /// <summary>
        /// This method ensures the integrity and validity of the reference 
        /// group.
        /// </summary>
        /// <returns>ReferenceGroupValidationResult </returns>
        public ReferenceGroupValidationResult IsValid()
        {
            ReferenceGroupValidationResult refGroupResult = new ReferenceGroupValidationResult();
            refGroupResult.ResultType = ReferenceGroupValidationResultType.Valid;

            // NoDataObject is returned only when nothing has been submitted; an empty set with no tables
            // is Invlaid.
            if (m_objectDataSet == null)
            {
                refGroupResult.ResultType = ReferenceGroupValidationResultType.NoDataObject;
                return refGroupResult;
            }

            //Are these the expected data tables?.
            //
            if (!m_objectDataSet.Tables.Contains(ShiftDefinitionConstants.TABLENAME_SHIFTROSTER))
            {
                refGroupResult.ResultType = ReferenceGroupValidationResultType.Invlaid;
                refGroupResult.ResultDetailsList.Add("Missing SHIFTROSTER table.");
                return refGroupResult;
            }
            if (!m_objectDataSet.Tables.Contains(ShiftDefinitionConstants.TABLENAME_SHIFTDEFINITION))
            {
                refGroupResult.ResultType = ReferenceGroupValidationResultType.Invlaid;
                refGroupResult.ResultDetailsList.Add("Missing SHIFTDEFINITION table.");
                return refGroupResult;
            }
            if (!m_objectDataSet.Tables.Contains(ShiftDefinitionConstants.TABLENAME_SHIFTLOCALISEDDESCRIPTION))
            {
                refGroupResult.ResultType = ReferenceGroupValidationResultType.Invlaid;
                refGroupResult.ResultDetailsList.Add("Missing LOCALISEDSHIFTDEFINITION table.");
                return refGroupResult;
            }
            if (!m_objectDataSet.Tables.Contains(ShiftDefinitionConstants.TABLENAME_SHIFTROSTERLOCALISED))
            {
                refGroupResult.ResultType = ReferenceGroupValidationResultType.Invlaid;
                refGroupResult.ResultDetailsList.Add("Missing LOCALISEDSHIFTROSTER table.");
                return refGroupResult;
            }

            //Are there any records in the tables?
            //
            if (m_objectDataSet.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTROSTER].Rows.Count == 0)
            {
                refGroupResult.ResultType = ReferenceGroupValidationResultType.Invlaid;
                refGroupResult.ResultDetailsList.Add("No data in SHIFTROSTER table.");
            }

            if (m_objectDataSet.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTDEFINITION].Rows.Count == 0)
            {
                refGroupResult.ResultType = ReferenceGroupValidationResultType.Invlaid;
                refGroupResult.ResultDetailsList.Add("No data in SHIFTDEFINITION table.");
            }

            return refGroupResult;
        }

        /// <summary>
        /// Property to return the refernece group version date.
        /// </summary>
        public DateTime ReferenceGroupVersionDate
        {
            get
            {
                return m_lastUpdateDate;
            }
            set
            {
                m_lastUpdateDate = value;
            }
        }

        /// <summary>
        /// Gets the names and types of the additional reference groups that this reference group
        /// requires.
        /// </summary>
        /// <param name="associatedGroups">List of associated reference group name, type pairs,
        /// can be empty.</param>
        /// <returns></returns>
        public bool GetAssociatedReferenceGroups(out List<ReferenceGroupNameTypePair> associatedGroups)
        {
            // This group depends on no other reference groups, so the list is always empty.
            associatedGroups = new List<ReferenceGroupNameTypePair>();
            return true;
        }


        /// <summary>
        /// This method returns the rosters found in the reference group
        /// </summary>
        /// <param name="rosterDefinitions">The list of rosters from the ref group</param>
        public void GetRosterDefinitions(out List<ShiftRoster> rosterDefinitions)
        {
            rosterDefinitions = new List<ShiftRoster>();

            try
            {
                // A null data set or missing table throws; the error is logged, asserted and
                // rethrown rather than swallowed.
                DataTable objectTable = m_objectDataSet.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTROSTER];

                ShiftRoster roster = null;
                string strRosterCode = "";
                char rosterCode = ' ';
                string defaultDescription = "";

                foreach (DataRow row in objectTable.Rows)
                {
                    strRosterCode = row[ShiftDefinitionConstants.FIELDNAME_SHIFTROSTERCODE].ToString();
                    // Only the first character of the code is used, matching the one-character
                    // code column; an empty code throws here.
                    rosterCode = strRosterCode.ToCharArray()[0];
                    defaultDescription = row[ShiftDefinitionConstants.FIELDNAME_DEFAULTDESCRIPTION].ToString();
                    roster = new ShiftRoster(rosterCode, defaultDescription);

                    GetLocalisedRosterDescriptions(roster);
                    GetShiftDefinitionObjects(roster);
                    rosterDefinitions.Add(roster);
                }
            }
            catch (Exception e)
            {
                MMTrace.TraceError("Exception while reading Shift Roster Definitions: " + e.ToString());
                MMDebug.Assert(false);
                throw;
            }
        }

        /// <summary>
        /// This method fills the reference to the roster with all the registered
        /// localised descriptions.
        /// </summary>
        /// <param name="roster">The roster definition</param>
        private void GetLocalisedRosterDescriptions(ShiftRoster roster)
        {
            DataTable objectTable = m_objectDataSet.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTROSTERLOCALISED];

            // The code is quoted in the filter, so a roster code of a single quote would break the
            // expression.
            string filterExpression = ShiftDefinitionConstants.FIELDNAME_SHIFTROSTERCODE
                                         + " = '" + roster.RosterCode.ToString() + "'";

            DataRow[] descriptionRows = objectTable.Select(filterExpression);
            string locale = "";
            string description = "";
            foreach (DataRow row in descriptionRows)
            {
                locale = row[ShiftDefinitionConstants.FIELDNAME_LOCALEID].ToString();
                description = row[ShiftDefinitionConstants.FIELDNAME_DESCRIPTION].ToString();

                roster.AddRosterDescription(locale, description);
            }
        }

        /// <summary>
        /// This method fills the roster definitions with all the shift definitions
        /// </summary>
        /// <param name="roster">The roster definition</param>
        private void GetShiftDefinitionObjects(ShiftRoster roster)
        {
            DataTable objectTable = m_objectDataSet.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTDEFINITION];

            string filterExpression = ShiftDefinitionConstants.FIELDNAME_SHIFTROSTERCODE
                                    + " = '" + roster.RosterCode.ToString() + "'";

            DataRow[] shiftDefRows = objectTable.Select(filterExpression);
            int shiftNumber = 0;
            string defaultDesc = "";
            // These values are reset for each shift, so a null time or flag gives the default.
            DateTime startTime = DateTime.MinValue;
            DateTime endTime = DateTime.MaxValue;
            int autoShiftFlag = 0;
            Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ShiftDefinition shiftDef = null;
            foreach (DataRow row in shiftDefRows)
            {
                startTime = DateTime.MinValue;
                endTime = DateTime.MaxValue;
                autoShiftFlag = 0;
                shiftNumber = Convert.ToInt32(row[ShiftDefinitionConstants.FIELDNAME_SHIFTNUMBER]);
                defaultDesc = row[ShiftDefinitionConstants.FIELDNAME_DEFAULTDESCRIPTION].ToString();
                if (row[ShiftDefinitionConstants.FIELDNAME_SCHEDULEDSTARTTIME] != DBNull.Value)
                {
                    startTime = Convert.ToDateTime(row[ShiftDefinitionConstants.FIELDNAME_SCHEDULEDSTARTTIME]);
                }
                if (row[ShiftDefinitionConstants.FIELDNAME_SCHEDULEDENDTIME] != DBNull.Value)
                {
                    endTime = Convert.ToDateTime(row[ShiftDefinitionConstants.FIELDNAME_SCHEDULEDENDTIME]);
                }
                if (row[ShiftDefinitionConstants.FIELDNAME_AUTOSHIFTSTART] != DBNull.Value)
                {
                    autoShiftFlag = Convert.ToInt32(row[ShiftDefinitionConstants.FIELDNAME_AUTOSHIFTSTART]);
                }
                // Only a flag of exactly 1 turns automatic start on; any other number counts as
                // off.
                shiftDef = new Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ShiftDefinition(roster.RosterCode, shiftNumber, startTime, endTime, defaultDesc, (autoShiftFlag == 1 ? true : false));
                GetLocalisedShiftDefinitionDescriptions(shiftDef);
                roster.AddShift(shiftDef);
            }
        }

        /// <summary>
        /// This method fills the shift definition objects with the available localised descriptions.
        /// </summary>
        /// <param name="shiftDef">The shift definition</param>
        private void GetLocalisedShiftDefinitionDescriptions(Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.ShiftDefinition shiftDef)
        {
            DataTable descTable = m_objectDataSet.Tables[ShiftDefinitionConstants.TABLENAME_SHIFTLOCALISEDDESCRIPTION];

            string filterExpression = ShiftDefinitionConstants.FIELDNAME_SHIFTROSTERCODE
                                        + " = '" + shiftDef.RosterCode.ToString() + "'"
                                        + " AND " + ShiftDefinitionConstants.FIELDNAME_SHIFTNUMBER
                                        + " = " + shiftDef.ShiftNumber;

            DataRow[] descRows = descTable.Select(filterExpression);
            string locale = "";
            string description = "";
            foreach (DataRow row in descRows)
            {
                // Rows with no locale or description are skipped instead of adding blank entries.
                if (row[ShiftDefinitionConstants.FIELDNAME_LOCALEID] != DBNull.Value
                   && row[ShiftDefinitionConstants.FIELDNAME_DESCRIPTION] != DBNull.Value)
                {
                    locale = row[ShiftDefinitionConstants.FIELDNAME_LOCALEID].ToString();
                    description = row[ShiftDefinitionConstants.FIELDNAME_DESCRIPTION].ToString();

                    shiftDef.AddLocalisedDescription(locale, description);
                }
            }
        }
        #endregion
    }
}
