/*
 * Holds one reference group of business-model settings as a private DataSet of five tables: a
 * metadata table, model-wide attribute values and their list items, and per-equipment attribute
 * values and their list items. Data enters through SubmitObjectDataSet or
 * ImportFromReferenceGroupGenericObject, and leaves as a copy through RetrieveObjectDataSet or
 * ExportToReferenceGroupGenericObject. One of those two entry calls must come first, because the
 * getters, setters and LastDateTimeUpdated all dereference the held DataSet. The typed GetValue
 * and SetValue overloads pick a value column from a data-type code and delegate to private
 * helpers, and equipment lookups fall back to the model-wide row when no equipment row exists. The
 * last-update time is kept in local time in memory and written in UTC to the metadata tables, and
 * Checksum is taken from it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;


using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.ReferenceGroup.BusinessModelSettings
{
    /// <summary>
    /// Implements the reference-group interface over m_objectDataSet, m_referenceGroupVersion,
    /// m_referenceGroupName and m_lastUpdateDate, which are declared at the end of the class.
    /// </summary>
    public class BusinessModelSettingsReferenceGroup : IBusinessModelSettingsReferenceGroup
    {
        #region IReferenceGroup methods and properties
        /// <summary>
        /// The getter returns the stored field, which starts as the fixed group name and is reset
        /// to the type string on import.
        /// </summary>
        public string ReferenceGroupName
        {
            get { return m_referenceGroupName; }
            // The setter ignores the supplied value and always stores the fixed name
            // "BusinessModelSettingsGroup", so the name can never differ from ReferenceGroupType.
            set { m_referenceGroupName = "BusinessModelSettingsGroup";}
        }

        /// <summary>
        /// This version is stamped into every new value and list row that the setters create, and
        /// into the exported metadata row, so set it before writing values.
        /// </summary>
        public long ReferenceGroupVersion
        {
            get { return m_referenceGroupVersion; }
            set { m_referenceGroupVersion = value; }
        }

        /// <summary>
        /// Constant type string, used in UniqueKey, in the exported metadata row and as the group
        /// name after import.
        /// </summary>
        public string ReferenceGroupType
        {
            get { return "BusinessModelSettingsGroup"; }

        }

        /// <summary>
        /// Reads the in-memory local time; the setter also writes the UTC time into the metadata
        /// table, so it throws if no DataSet has been submitted or imported yet.
        /// </summary>
        public DateTime LastDateTimeUpdated
        {
            get { return m_lastUpdateDate; }
            set { SetLastUpdatedTime(value); }
        }

        /// <summary>
        /// This group has no dependent groups: the list is always empty and the result is always
        /// true.
        /// </summary>
        public bool GetAssociatedReferenceGroups(out List<ReferenceGroupNameTypePair> associatedGroups)
        {
            associatedGroups = new List<ReferenceGroupNameTypePair>();
            return true;
        }

        /// <summary>
        /// Updates the field first and then mirrors the time into the first metadata row, so the
        /// field is already changed even when the table check below throws.
        /// </summary>
        private void SetLastUpdatedTime(DateTime updateTime)
        {
            m_lastUpdateDate = updateTime;
            // The metadata table holds at most one row in practice; only Rows[0] is ever read or
            // written.
            string tableName = "RD_BMSETTINGS_METADATA";
            if (m_objectDataSet.Tables.Contains(tableName))
            {
                // With zero rows a row is created carrying both the time and the current version;
                // with a row present only the time column is rewritten and the stored version is
                // left as it was.
                if (m_objectDataSet.Tables[tableName].Rows.Count == 0)
                {
                    //Don't have a MetaData row yet mustr create one.
                    DataRow metaRow = m_objectDataSet.Tables[tableName].NewRow();
                    // Stored in UTC so that SubmitObjectDataSet can turn it back into local time
                    // with ToLocalTime.
                    metaRow["LastUpdateDateTime"] = updateTime.ToUniversalTime();
                    metaRow["ReferenceGroupVersion"] = m_referenceGroupVersion;
                    m_objectDataSet.Tables[tableName].Rows.Add(metaRow);
                    // AcceptChanges marks the metadata row Unchanged, so only this table's edits
                    // are committed; the value tables keep their pending row states.
                    m_objectDataSet.Tables[tableName].AcceptChanges();
                }
                else
                {
                    //Already have a MetaData row. Update it.
                    m_objectDataSet.Tables[tableName].Rows[0]["LastUpdateDateTime"] = updateTime.ToUniversalTime();
                    m_objectDataSet.Tables[tableName].AcceptChanges();
                }
            }
            else
            {
                // A DataSet without the metadata table is treated as an error, and the exception
                // goes to the caller.
                MMTrace.TraceError("No metadata found in BusinessModelSettings reference group.");
                throw new Exception("No metaData table could be found.");
            }
        }

        /// <summary>
        /// Joins name, type and version with "--##--"; with version 3 this gives
        /// "BusinessModelSettingsGroup--##--BusinessModelSettingsGroup--##--3".
        /// </summary>
        public string UniqueKey
        {
            get { return ReferenceGroupName + "--##--" + ReferenceGroupType + "--##--" + ReferenceGroupVersion; }
        }

        /// <summary>
        /// Emptiness is judged only by the model-wide value table; equipment rows and list rows are
        /// not counted.
        /// </summary>
        public bool GroupIsEmpty()
        {
            bool retVal = true;
            try
            {
                // A null DataSet leaves the result at true.
                if (m_objectDataSet != null)
                {
                    string TableName = "RD_BMSETTINGS_ATTRIBUTEVALUE";
                    // Indexing a missing table yields null, so the Rows access throws and the
                    // catch below reports the group as empty.
                    DataTable tbleProperties = m_objectDataSet.Tables[TableName];
                    if (tbleProperties.Rows.Count > 0) retVal = false;
                }
            }
            catch (Exception)
            {
                // Any failure is read as empty rather than passed to the caller.
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Stores a copy of the caller's DataSet, so later changes on either side do not affect the
        /// other.
        /// </summary>
        public void SubmitObjectDataSet(DataSet ds)
        {
            // The copy replaces the held data before the metadata check, so a DataSet that is then
            // rejected still becomes the current data.
            m_objectDataSet = ds.Copy();
            string tableName = "RD_BMSETTINGS_METADATA";
            if (m_objectDataSet.Tables.Contains(tableName))
            {
                // With an empty metadata table the previous m_lastUpdateDate is kept unchanged.
                if (m_objectDataSet.Tables[tableName].Rows.Count > 0)
                {
                    // The cell passes through its string form and is parsed back with the current
                    // culture.
                    m_lastUpdateDate = Convert.ToDateTime(m_objectDataSet.Tables[tableName].Rows[0]["LastUpdateDateTime"].ToString());
                    // The parsed value is unspecified in kind, which ToLocalTime treats as UTC,
                    // matching the UTC value written by SetLastUpdatedTime.
                    m_lastUpdateDate = m_lastUpdateDate.ToLocalTime();
                }
            }
            else
            {
                // Same rule as in SetLastUpdatedTime: the metadata table must be present,
                // otherwise the error is logged and thrown.
                MMTrace.TraceError("No metadata found in EventGenerator reference group.");
                throw new Exception("No MetaData table could be found.");
            }
        }

        /// <summary>
        /// Hands back a copy, or a new empty DataSet when nothing has been submitted, so the caller
        /// never receives the held instance.
        /// </summary>
        public void RetrieveObjectDataSet(ref DataSet ds)
        {
            if (m_objectDataSet == null)
                ds = new DataSet();
            else
                ds = m_objectDataSet.Copy();
        }

        /// <summary>
        /// Checks only that the DataSet exists and holds all five tables; rows and column contents
        /// are not examined.
        /// </summary>
        public ReferenceGroupValidationResult IsValid()
        {
            ReferenceGroupValidationResult retVal = new ReferenceGroupValidationResult();
            // Starts as Invlaid and becomes Valid only when every condition below holds.
            retVal.ResultType = ReferenceGroupValidationResultType.Invlaid;
            if (m_objectDataSet != null &&
                m_objectDataSet.Tables.Contains("RD_BMSETTINGS_METADATA") &&
                m_objectDataSet.Tables.Contains("RD_BMSETTINGS_ATTRIBUTEVALUE") &&
                m_objectDataSet.Tables.Contains("RD_BMSETTINGS_ATTRIBUTEVALUE_LIST") &&
                m_objectDataSet.Tables.Contains("RD_BMSETTINGS_EQUIPMENTATTRIBUTEVALUE") &&
                m_objectDataSet.Tables.Contains("RD_BMSETTINGS_EQUIPMENTATTRIBUTEVALUE_LIST"))
            {
                retVal.ResultType = ReferenceGroupValidationResultType.Valid;
            }
            return retVal;
        }

        /// <summary>
        /// Shares m_lastUpdateDate with LastDateTimeUpdated, but this setter changes only the field
        /// and does not touch the metadata table.
        /// </summary>
        public DateTime ReferenceGroupVersionDate
        {
            get { return m_lastUpdateDate; }
            set { m_lastUpdateDate = value; }
        }

        /// <summary>
        /// Throws if no DataSet is held, because Copy is called on the field directly.
        /// </summary>
        public bool ExportToReferenceGroupGenericObject(out ReferenceGroupGenericObject genericRefObject)
        {
            DataSet ds = m_objectDataSet.Copy();
            // The generated "RerefernceGroupMetaData" table carries name, type, version and UTC
            // update time; import reads it but does not keep it in m_objectDataSet, so a later
            // export can add a fresh one without a name clash.
            ds.Tables.Add(CreateMetaDataTable());
            genericRefObject = new ReferenceGroupGenericObject(ds, ReferenceGroupType);
            return true;
        }

        /// <summary>
        /// Clears the held tables first, then rebuilds them from the generic object; the result is
        /// false if the generic metadata or any of the five tables is missing.
        /// </summary>
        public bool ImportFromReferenceGroupGenericObject(ReferenceGroupGenericObject genericRefObject)
        {
            bool retVal = true;
            // Tables present in the source are still added even when the result ends up false, so
            // a failed import can leave a partial set of tables.
            if (m_objectDataSet == null)
                m_objectDataSet = new DataSet();
            else
                m_objectDataSet.Tables.Clear();
            DataSet ds = genericRefObject.ReferenceDataSet;
            // Without the generic metadata table no settings tables are copied at all, leaving the
            // DataSet with no tables.
            if (ds.Tables.Contains("RerefernceGroupMetaData"))
            {
                DataTable metaDataTable = ds.Tables["RerefernceGroupMetaData"].Copy();
                m_referenceGroupName = ReferenceGroupType;
                // Reads Rows[0] without a row-count check, so an empty generic metadata table
                // throws out of this method.
                m_referenceGroupVersion = Convert.ToInt64(metaDataTable.Rows[0]["ReferenceGroupVersion"].ToString());
                // The exported time was written in UTC, so the kind is set to Utc before
                // converting back to local time.
                m_lastUpdateDate = DateTime.SpecifyKind(Convert.ToDateTime(metaDataTable.Rows[0]["ReferenceGroupLastUpdate"]), DateTimeKind.Utc);
                m_lastUpdateDate = m_lastUpdateDate.ToLocalTime();
            }
            else
                retVal = false;

            // Each table is copied rather than moved, because a DataTable can belong to only one
            // DataSet at a time.
            if (retVal)
            {
                if (ds.Tables.Contains("RD_BMSETTINGS_METADATA"))
                {
                    DataTable tble = ds.Tables["RD_BMSETTINGS_METADATA"].Copy();
                    m_objectDataSet.Tables.Add(tble);
                }
                else retVal = false;
                if (ds.Tables.Contains("RD_BMSETTINGS_ATTRIBUTEVALUE"))
                {
                    DataTable tble = ds.Tables["RD_BMSETTINGS_ATTRIBUTEVALUE"].Copy();
                    m_objectDataSet.Tables.Add(tble);
                }
                else retVal = false;
                if (ds.Tables.Contains("RD_BMSETTINGS_ATTRIBUTEVALUE_LIST"))
                {
                    DataTable tble = ds.Tables["RD_BMSETTINGS_ATTRIBUTEVALUE_LIST"].Copy();
                    m_objectDataSet.Tables.Add(tble);
                }
                else retVal = false;
                if (ds.Tables.Contains("RD_BMSETTINGS_EQUIPMENTATTRIBUTEVALUE"))
                {
                    DataTable tble = ds.Tables["RD_BMSETTINGS_EQUIPMENTATTRIBUTEVALUE"].Copy();
                    m_objectDataSet.Tables.Add(tble);
                }
                else retVal = false;
                if (ds.Tables.Contains("RD_BMSETTINGS_EQUIPMENTATTRIBUTEVALUE_LIST"))
                {
                    DataTable tble = ds.Tables["RD_BMSETTINGS_EQUIPMENTATTRIBUTEVALUE_LIST"].Copy();
                    m_objectDataSet.Tables.Add(tble);
                }
                else retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Equals the tick count of the local last-update time, so it changes whenever that time
        /// changes; before any time is set it is MinValue with 0 ticks.
        /// </summary>
        public long Checksum
        {
            get { return m_lastUpdateDate.Ticks; }
        }

        #endregion

        #region IBusinessModelSettingsReferenceGroup Members

        #region Getting and Setting Value-Methods applicable through the whole BM.
        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="dateValue">attribute value</param>
        /// <returns></returns>
        public bool GetValue(string businessModelModule, string attributeName, out DateTime dateValue)
        {
            // DateTime.MaxValue is the value left in dateValue whenever false is returned.
            dateValue = DateTime.MaxValue;
            try
            {
                object val = null;
                // The requested type chooses which column is read; the row's AttributeDataType
                // column is not compared, so a row stored as text read here gives whatever the
                // date column holds.
                if (GetValue(businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_DATETIME, out val))
                {
                    // An empty cell arrives as DBNull, which Convert.ToDateTime rejects; the catch
                    // then logs it and false is returned.
                    dateValue = Convert.ToDateTime(val);
                    return true;
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Exception obtaining value from BusinessModelSettings reference group: " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="textValue">attribute value</param>
        /// <returns></returns>
        public bool GetValue(string businessModelModule, string attributeName, out string textValue)
        {
            // The empty string is the value left in textValue whenever false is returned.
            textValue = "";
            try
            {
                object val = null;
                if (GetValue(businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_TEXT, out val))
                {
                    // An empty text cell is DBNull, whose ToString is the empty string, so this
                    // overload returns true with "" where the numeric, date and boolean overloads
                    // return false.
                    textValue = val.ToString();
                    return true;
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Exception obtaining value from BusinessModelSettings reference group: " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="numericValue">attribute value</param>
        /// <returns></returns>
        public bool GetValue(string businessModelModule, string attributeName, out double numericValue)
        {
            // Double.MinValue is the value left in numericValue whenever false is returned.
            numericValue = Double.MinValue;
            try
            {
                object val = null;
                if (GetValue(businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_NUMERIC, out val))
                {
                    numericValue = Convert.ToDouble(val);
                    return true;
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Exception obtaining value from BusinessModelSettings reference group: " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="booleanValue">attribute value</param>
        /// <returns></returns>
        public bool GetValue(string businessModelModule, string attributeName, out bool booleanValue)
        {
            // False is both the default and a possible real value, so only the return value tells
            // whether the setting was found.
            booleanValue = false;
            try
            {
                object val = null;
                if (GetValue(businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_BOOLEAN, out val))
                {
                    booleanValue = Convert.ToBoolean(val);
                    return true;
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Exception obtaining value from BusinessModelSettings reference group: " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="arrayOfStrings">attribute value</param>
        /// <returns></returns>
        public bool GetValue(string businessModelModule, string attributeName, out List<string> arrayOfStrings)
        {
            // Null is the value left in arrayOfStrings whenever false is returned.
            arrayOfStrings = null;
            try
            {
                object val = null;
                // The private lookup returns true with a null list when the attribute row exists
                // but has no list items.
                if (GetValue(businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_LIST, out val))
                {
                    // GetListValues builds a list matching the stored item type, so a
                    // List<double>, List<bool> or List<DateTime>, or a null list, fails this cast
                    // and the method returns false.
                    arrayOfStrings = val as List<string>;
                    return (arrayOfStrings != null);
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Exception obtaining value from BusinessModelSettings reference group: " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="dateValue">attribute value</param>
        public void SetValue(string businessModelModule, string attributeName, DateTime dateValue)
        {
            // Any exception, such as a missing table or a value the column cannot hold, is logged
            // here and not passed on, so callers get no sign of a failed write.
            try
            {
                SetValue(businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_DATETIME, (object)dateValue);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(TraceCategory.ReferenceGroup, "Error setting EventGeneratorSetting value (" + attributeName + "): " + ex.ToString());
            }
        }

        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="textValue">attribute value</param>
        public void SetValue(string businessModelModule, string attributeName, string textValue)
        {
            try
            {
                SetValue(businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_TEXT, (object)textValue);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(TraceCategory.ReferenceGroup, "Error setting EventGeneratorSetting value (" + attributeName + "): " + ex.ToString());
            }
        }

        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="numericValue">attribute value</param>
        public void SetValue(string businessModelModule, string attributeName, double numericValue)
        {
            try
            {
                SetValue(businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_NUMERIC, (object)numericValue);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(TraceCategory.ReferenceGroup, "Error setting EventGeneratorSetting value (" + attributeName + "): " + ex.ToString());
            }
        }

        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="booleanValue">attribute value</param>
        public void SetValue(string businessModelModule, string attributeName, bool booleanValue)
        {
            try
            {
                SetValue(businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_BOOLEAN, (object)booleanValue);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(TraceCategory.ReferenceGroup, "Error setting EventGeneratorSetting value (" + attributeName + "): " + ex.ToString());
            }
        }

        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="arrayOfStringValues">attribute value</param>
        public void SetValue(string businessModelModule, string attributeName, List<string> arrayOfStringValues)
        {
            try
            {
                // The list is not copied here; its items are copied into rows in SetListValues.
                SetValue(businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_LIST, (object)arrayOfStringValues);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(TraceCategory.ReferenceGroup, "Error setting EventGeneratorSetting value (" + attributeName + "): " + ex.ToString());
            }
        }

        #endregion

        #region Getting and Setting value-methods specific to a piece of equipment.
        //These methods look identical to the ones above from a reference group dataset perspective, but we keep them seperate so we can be sure that the
        //message passing these reference groups can use it.


        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="dateValue">attribute value</param>
        /// <returns></returns>
        public bool GetValue(string equipmentCode, string businessModelModule, string attributeName, out DateTime dateValue)
        {
            // DateTime.MaxValue is the value left in dateValue whenever false is returned.
            dateValue = DateTime.MaxValue;
            try
            {
                object val = null;
                // The private lookup returns the model-wide value when this equipment has no row
                // of its own.
                if (GetValue(equipmentCode,businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_DATETIME, out val))
                {
                    dateValue = Convert.ToDateTime(val);
                    return true;
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Exception obtaining value from BusinessModelSettings reference group: " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="textValue">attribute value</param>
        /// <returns></returns>
        public bool GetValue(string equipmentCode, string businessModelModule, string attributeName, out string textValue)
        {
            textValue = "";
            try
            {
                object val = null;
                if (GetValue(equipmentCode, businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_TEXT, out val))
                {
                    // As in the model-wide overload, a DBNull text cell yields "" and true.
                    textValue = val.ToString();
                    return true;
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Exception obtaining value from BusinessModelSettings reference group: " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="numericValue">attribute value</param>
        /// <returns></returns>
        public bool GetValue(string equipmentCode, string businessModelModule, string attributeName, out double numericValue)
        {
            numericValue = Double.MinValue;
            try
            {
                object val = null;
                if (GetValue(equipmentCode, businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_NUMERIC, out val))
                {
                    // A DBNull numeric cell throws here, is logged, and false is returned with
                    // Double.MinValue.
                    numericValue = Convert.ToDouble(val);
                    return true;
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Exception obtaining value from BusinessModelSettings reference group: " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="booleanValue">attribute value</param>
        /// <returns></returns>
        public bool GetValue(string equipmentCode, string businessModelModule, string attributeName, out bool booleanValue)
        {
            booleanValue = false;
            try
            {
                object val = null;
                if (GetValue(equipmentCode, businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_BOOLEAN, out val))
                {
                    booleanValue = Convert.ToBoolean(val);
                    return true;
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Exception obtaining value from BusinessModelSettings reference group: " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="arrayOfStrings">attribute value</param>
        /// <returns></returns>
        public bool GetValue(string equipmentCode, string businessModelModule, string attributeName, out List<string> arrayOfStrings)
        {
            arrayOfStrings = null;
            try
            {
                object val = null;
                // A list is read from the equipment list table only when an equipment row exists;
                // otherwise the model-wide list is used.
                if (GetValue(equipmentCode, businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_LIST, out val))
                {
                    arrayOfStrings = val as List<string>;
                    return (arrayOfStrings != null);
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Exception obtaining value from BusinessModelSettings reference group: " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="dateValue">attribute value</param>
        public void SetValue(string equipmentCode, string businessModelModule, string attributeName, DateTime dateValue)
        {
            try
            {
                // The private setter may also create a model-wide row, so one call can add rows to
                // two tables.
                SetValue(equipmentCode, businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_DATETIME, (object)dateValue);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(TraceCategory.ReferenceGroup, "Error setting EventGeneratorSetting value (" + attributeName + "): " + ex.ToString());
            }
        }

        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="textValue">attribute value</param>
        public void SetValue(string equipmentCode, string businessModelModule, string attributeName, string textValue)
        {
            try
            {
                SetValue(equipmentCode,businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_TEXT, (object)textValue);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(TraceCategory.ReferenceGroup, "Error setting EventGeneratorSetting value (" + attributeName + "): " + ex.ToString());
            }
        }

        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="numericValue">attribute value</param>
        public void SetValue(string equipmentCode, string businessModelModule, string attributeName, double numericValue)
        {
            try
            {
                SetValue(equipmentCode, businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_NUMERIC, (object)numericValue);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(TraceCategory.ReferenceGroup, "Error setting EventGeneratorSetting value (" + attributeName + "): " + ex.ToString());
            }
        }

        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="booleanValue">attribute value</param>
        public void SetValue(string equipmentCode, string businessModelModule, string attributeName, bool booleanValue)
        {
            try
            {
                SetValue(equipmentCode, businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_BOOLEAN, (object)booleanValue);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(TraceCategory.ReferenceGroup, "Error setting EventGeneratorSetting value (" + attributeName + "): " + ex.ToString());
            }
        }

        /// <summary>
        /// Indexer for Businessmodel-specific setting
        /// </summary>
        /// <param name="businessModelModule">ModuleName</param>
        /// <param name="attributeName">attribute desired</param>
        /// <param name="arrayOfStringValues">attribute value</param>
        public void SetValue(string equipmentCode, string businessModelModule, string attributeName, List<string> arrayOfStringValues)
        {
            try
            {
                // Passes the list on for SetListValues, which writes the equipment list items.
                SetValue(equipmentCode, businessModelModule, attributeName, BusinessModelSettingsConstants.DataType.DATATYPE_LIST, (object)arrayOfStringValues);
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(TraceCategory.ReferenceGroup, "Error setting EventGeneratorSetting value (" + attributeName + "): " + ex.ToString());
            }
        }
        #endregion
        #endregion
        #region Private & Internal methods
        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted DataTable.Select literal;
        /// for example it's becomes it''s.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            // Null stays null, and concatenating null into the filter gives an empty string, so
            // the filter then matches the literal ''.
            if (value == null) return null;
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Maps a type code to its value column; the list code and any unknown code fall through to
        /// the text column.
        /// </summary>
        private string GetValueFieldNameFromDataType(int dataType)
        {
            string retFieldName = "AttributeValueText";
            switch (dataType)
            {
                case BusinessModelSettingsConstants.DataType.DATATYPE_TEXT:
                    retFieldName = "AttributeValueText";
                    break;
                case BusinessModelSettingsConstants.DataType.DATATYPE_NUMERIC:
                    retFieldName = "AttributeValueNumeric";
                    break;
                case BusinessModelSettingsConstants.DataType.DATATYPE_DATETIME:
                    retFieldName = "AttributeValueDateTime";
                    break;
                case BusinessModelSettingsConstants.DataType.DATATYPE_BOOLEAN:
                    retFieldName = "AttributeValueBoolean";
                    break;
                default:
                    break;
            }
            return retFieldName;
        }
        
        /// <summary>
        /// Finds the model-wide row by module and attribute name, and returns true with the column
        /// value or list even when that value is DBNull or null.
        /// </summary>
        private bool GetValue(string businessModelModule, string attributeName, int dataType, out object value)
        {
            value = null;
            try
            {
                // A missing table gives null here, so Select throws and the catch turns that into
                // a logged false.
                DataTable table = m_objectDataSet.Tables["RD_BMSETTINGS_ATTRIBUTEVALUE"];
                DataRow[] rows = table.Select("ModuleName = '" + EscapeFilterValue(businessModelModule) + "' AND AttributeName = '" + EscapeFilterValue(attributeName) + "'");
                // No matching row means the setting is unknown, and false is returned with value
                // left null.
                if (rows.GetLength(0) == 0) return false;

                // For lists the main row only proves that the attribute exists; the items come
                // from the list table.
                if (dataType == BusinessModelSettingsConstants.DataType.DATATYPE_LIST)
                {
                    //Get the AttributeValues from BMSETTINGS_ATTRIBUTEVALUE_LIST
                    IList list = null;
                    GetListValues(businessModelModule, attributeName, out list);
                    value = list;
                }
                else
                {
                    // With duplicate rows only the first match returned by Select is read.
                    value = rows[0][GetValueFieldNameFromDataType(dataType)];
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(TraceCategory.ReferenceGroup, "Error reading BusinessModelSettings reference group value: " + ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Looks for an equipment-specific row first and falls back to the model-wide lookup when
        /// none exists.
        /// </summary>
        private bool GetValue(string equipmentCode, string businessModelModule, string attributeName, int dataType, out object value)
        {
            value = null;
            try
            {
                DataTable table = m_objectDataSet.Tables["RD_BMSETTINGS_EQUIPMENTATTRIBUTEVALUE"];
                DataRow[] rows = table.Select("EquipmentCode = '" + EscapeFilterValue(equipmentCode) + "' AND ModuleName = '" + EscapeFilterValue(businessModelModule) + "' AND AttributeName = '" + EscapeFilterValue(attributeName) + "'");
                if (rows.GetLength(0) == 0)
                {
                    // The fallback returns the model-wide result directly, including its false for
                    // an unknown setting.
                    return GetValue(businessModelModule, attributeName, dataType, out value);
                }
                else
                {
                    if (dataType == BusinessModelSettingsConstants.DataType.DATATYPE_LIST)
                    {
                        //Get the AttributeValues from BMSETTINGS_EQUIPMENTATTRIBUTEVALUE_LIST
                        IList list = null;
                        // The list table filter includes the equipment code, so another
                        // equipment's items are never mixed in.
                        GetListValues(equipmentCode, businessModelModule, attributeName, out list);
                        value = list;
                    }
                    else
                    {
                        value = rows[0][GetValueFieldNameFromDataType(dataType)];
                    }
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError(TraceCategory.ReferenceGroup, "Error reading BusinessModelSettings reference group value: " + ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates or updates the model-wide row; exceptions are not caught here but by the public
        /// wrappers.
        /// </summary>
        private void SetValue(string businessModelModule, string attributeName, int dataType, object value)
        {
            DataTable table = m_objectDataSet.Tables["RD_BMSETTINGS_ATTRIBUTEVALUE"];
            DataRow[] rows = table.Select("ModuleName = '" + EscapeFilterValue(businessModelModule) + "' AND AttributeName = '" + EscapeFilterValue(attributeName) + "'");
            // A new row stamps the current version and the given type code; an existing row only
            // gets its value column rewritten, and its stored type code stays as it was.
            if (rows.GetLength(0) == 0)
            {
                DataRow newRow = table.NewRow();
                newRow["ReferenceGroupVersion"] = m_referenceGroupVersion;
                newRow["AttributeName"] = attributeName;
                newRow["ModuleName"] = businessModelModule;
                newRow["AttributeDataType"] = dataType;
                // List rows keep their value column empty, because the items live in the list
                // table.
                if(dataType != BusinessModelSettingsConstants.DataType.DATATYPE_LIST)
                newRow[GetValueFieldNameFromDataType(dataType)] = value;
                table.Rows.Add(newRow);
            }
            else
            {
                if (dataType != BusinessModelSettingsConstants.DataType.DATATYPE_LIST)
                    rows[0][GetValueFieldNameFromDataType(dataType)] = value;
            }

            // Runs after the main row has been handled, so a new row exists even if writing the
            // items throws.
            if (dataType == BusinessModelSettingsConstants.DataType.DATATYPE_LIST)
            {
                //Set the AttributeValues from BMSETTINGS_ATTRIBUTEVALUE_LIST
                SetListValues(businessModelModule, attributeName, (IList)value);
            }
        }

        /// <summary>
        /// Replaces all model-wide list items for this module and attribute by deleting the old
        /// rows and adding one row per item.
        /// </summary>
        private void SetListValues(string businessModelModule, string attributeName, IList value)
        {
            DataTable table = m_objectDataSet.Tables["RD_BMSETTINGS_ATTRIBUTEVALUE_LIST"];
            string queryString = "ModuleName = '" + EscapeFilterValue(businessModelModule) + "' AND AttributeName = '" + EscapeFilterValue(attributeName) + "' ";
            DataRow[] rows = table.Select(queryString);
            // Delete removes newly added rows at once and marks committed rows Deleted, and Select
            // skips deleted rows by default, so a later read sees only the new items.
            foreach (DataRow row in rows)
            {
                row.Delete();
            }
            //Once all rows that match the select statement are deleted, can add the new list-items to the table.
            int attrDataType = BusinessModelSettingsConstants.DataType.DATATYPE_TEXT;
            // The public setters pass only List<string>, so those calls store text items; the
            // other branches cover lists of doubles, booleans or dates.
            if (value is List<double>)
            {
                attrDataType = BusinessModelSettingsConstants.DataType.DATATYPE_NUMERIC;
            }
            else if (value is List<bool>)
            {
                attrDataType = BusinessModelSettingsConstants.DataType.DATATYPE_BOOLEAN;
            }
            else if (value is List<DateTime>)
            {
                attrDataType = BusinessModelSettingsConstants.DataType.DATATYPE_DATETIME;
            }

            DataRow newRow = null;
            // Seq numbers items from zero in list order; for ["a","b","c"] the rows get Seq 0, 1
            // and 2.
            int seq = 0;
            // An empty list leaves no item rows, and GetListValues then returns null, which the
            // List<string> getter reports as false.
            foreach (object attr in value)
            {
                //to instantiate a new row for every value.
                newRow = table.NewRow();
                newRow["ReferenceGroupVersion"] = m_referenceGroupVersion;
                newRow["AttributeName"] = attributeName;
                newRow["Seq"] = seq;
                newRow["ModuleName"] = businessModelModule;
                newRow["AttributeDataType"] = attrDataType;
                // Each item goes into the column for the detected item type, so every item of one
                // call shares the same type code.
                newRow[GetValueFieldNameFromDataType(attrDataType)] = attr;
                table.Rows.Add(newRow);
                ++seq;
            }
        }

        /// <summary>
        /// Same as the model-wide version, but limited to and stamped with the equipment code,
        /// against the equipment list table.
        /// </summary>
        private void SetListValues(string equipmentCode, string businessModelModule, string attributeName, IList value)
        {
            DataTable table = m_objectDataSet.Tables["RD_BMSETTINGS_EQUIPMENTATTRIBUTEVALUE_LIST"];
            string queryString = "ModuleName = '" + EscapeFilterValue(businessModelModule) + "' AND AttributeName = '" + EscapeFilterValue(attributeName) + "' AND EquipmentCode = '" + EscapeFilterValue(equipmentCode) + "'";
            DataRow[] rows = table.Select(queryString);
            foreach (DataRow row in rows)
            {
                row.Delete();
            }
            //Once all rows that match the select statement are deleted, can add the new list-items to the table.
            int attrDataType = BusinessModelSettingsConstants.DataType.DATATYPE_TEXT;
            if (value is List<double>)
            {
                attrDataType = BusinessModelSettingsConstants.DataType.DATATYPE_NUMERIC;
            }
            else if (value is List<bool>)
            {
                attrDataType = BusinessModelSettingsConstants.DataType.DATATYPE_BOOLEAN;
            }
            else if (value is List<DateTime>)
            {
                attrDataType = BusinessModelSettingsConstants.DataType.DATATYPE_DATETIME;
            }

            DataRow newRow = null;
            int seq = 0;
            foreach (object attr in value)
            {
                //to instantiate a new row for every value.
                newRow = table.NewRow();
                newRow["ReferenceGroupVersion"] = m_referenceGroupVersion;
                newRow["AttributeName"] = attributeName;
                newRow["EquipmentCode"] = equipmentCode;
                newRow["Seq"] = seq;
                newRow["ModuleName"] = businessModelModule;
                newRow["AttributeDataType"] = attrDataType;
                newRow[GetValueFieldNameFromDataType(attrDataType)] = attr;
                table.Rows.Add(newRow);
                ++seq;
            }
        }
        
        /// <summary>
        /// Rebuilds a typed list from the model-wide list rows; value stays null when no rows
        /// match.
        /// </summary>
        private void GetListValues(string businessModelModule, string attributeName, out IList value)
        {
            value = null;
            DataTable table = m_objectDataSet.Tables["RD_BMSETTINGS_ATTRIBUTEVALUE_LIST"];
            string queryString = "ModuleName = '" + EscapeFilterValue(businessModelModule) + "' AND AttributeName = '" + EscapeFilterValue(attributeName) + "' ";
            DataRow[] rows = table.Select(queryString);
            if (rows.GetLength(0) == 0) return; //To return if never even gotten attrributes for this. Gets default then.
            // The type code of the first row decides the element type of the whole list.
            int attrDataType = Convert.ToInt32(rows[0]["AttributeDataType"]);
            if (attrDataType == BusinessModelSettingsConstants.DataType.DATATYPE_TEXT)
            {
                value = new List<String>();
            }
            else if (attrDataType == BusinessModelSettingsConstants.DataType.DATATYPE_NUMERIC)
            {
                value = new List<double>();
            }
            else if (attrDataType == BusinessModelSettingsConstants.DataType.DATATYPE_BOOLEAN)
            {
                value = new List<bool>();
            }
            else if (attrDataType == BusinessModelSettingsConstants.DataType.DATATYPE_DATETIME)
            {
                value = new List<DateTime>();
            }

            // An unrecognised type code leaves value null, so Add throws and the calling
            // GetValue's catch turns that into false.
            object newVal = null;
            foreach (DataRow row in rows)
            {
                newVal = row[GetValueFieldNameFromDataType(attrDataType)];
                // Items are added through the non-generic IList, so each cell must hold an object
                // of the list's element type.
                value.Add(newVal);
            }
        }

        /// <summary>
        /// Same as the model-wide version, filtered on the equipment code and reading the equipment
        /// list table.
        /// </summary>
        private void GetListValues(string equipmentCode, string businessModelModule, string attributeName, out IList value)
        {
            value = null;
            DataTable table = m_objectDataSet.Tables["RD_BMSETTINGS_EQUIPMENTATTRIBUTEVALUE_LIST"];
            string queryString = "ModuleName = '" + EscapeFilterValue(businessModelModule) + "' AND EquipmentCode = '" + EscapeFilterValue(equipmentCode) + "' AND AttributeName = '" + EscapeFilterValue(attributeName) + "' ";
            DataRow[] rows = table.Select(queryString);
            if (rows.GetLength(0) == 0) return; //To return if never even gotten attributes for this. Gets default then.
            int attrDataType = Convert.ToInt32(rows[0]["AttributeDataType"]);
            if (attrDataType == BusinessModelSettingsConstants.DataType.DATATYPE_TEXT)
            {
                value = new List<String>();
            }
            else if (attrDataType == BusinessModelSettingsConstants.DataType.DATATYPE_NUMERIC)
            {
                value = new List<double>();
            }
            else if (attrDataType == BusinessModelSettingsConstants.DataType.DATATYPE_BOOLEAN)
            {
                value = new List<bool>();
            }
            else if (attrDataType == BusinessModelSettingsConstants.DataType.DATATYPE_DATETIME)
            {
                value = new List<DateTime>();
            }

            object newVal = null;
            foreach (DataRow row in rows)
            {
                newVal = row[GetValueFieldNameFromDataType(attrDataType)];
                value.Add(newVal);
            }
        }

        /// <summary>
        /// Writes the value for one equipment and, when the model-wide row is missing, first
        /// creates it with the same value so that lookups for other equipment fall back to it.
        /// </summary>
        private void SetValue(string equipmentCode, string businessModelModule, string attributeName, int dataType, object value)
        {
            DataTable table = m_objectDataSet.Tables["RD_BMSETTINGS_ATTRIBUTEVALUE"];
            DataRow[] rows = table.Select("ModuleName = '" + EscapeFilterValue(businessModelModule) + "' AND AttributeName = '" + EscapeFilterValue(attributeName) + "'");
            // Example: setting 5.0 for E1 with no rows creates a model-wide row of 5.0 and an E1
            // row of 5.0; setting 7.0 for E2 later leaves the model-wide 5.0, adds an E2 row, and
            // E3 then reads 5.0.
            if (rows.GetLength(0) == 0)
            {
                // For a list this call also fills the model-wide list table before the equipment
                // list items are written.
                SetValue(businessModelModule, attributeName, dataType, value);
            }

            // The equipment row is created or updated under the same rules as the model-wide row:
            // the type code is written only on creation.
            table = m_objectDataSet.Tables["RD_BMSETTINGS_EQUIPMENTATTRIBUTEVALUE"];
            rows = table.Select("EquipmentCode = '" + EscapeFilterValue(equipmentCode) + "' AND ModuleName = '" + EscapeFilterValue(businessModelModule) + "' AND AttributeName = '" + EscapeFilterValue(attributeName) + "'");
            if (rows.GetLength(0) == 0)
            {
                DataRow newRow = table.NewRow();
                newRow["ReferenceGroupVersion"] = m_referenceGroupVersion;
                newRow["AttributeName"] = attributeName;
                newRow["ModuleName"] = businessModelModule;
                newRow["EquipmentCode"] = equipmentCode;
                newRow["AttributeDataType"] = dataType;
                if (dataType != BusinessModelSettingsConstants.DataType.DATATYPE_LIST)
                  newRow[GetValueFieldNameFromDataType(dataType)] = value;
                table.Rows.Add(newRow);
            }
            else
            {
                if (dataType != BusinessModelSettingsConstants.DataType.DATATYPE_LIST)
                  rows[0][GetValueFieldNameFromDataType(dataType)] = value;
            }

            // The equipment list items are written only to the equipment list table.
            if (dataType == BusinessModelSettingsConstants.DataType.DATATYPE_LIST)
            {
                //Set the AttributeValues from BMSETTINGS_EQUIPMENTATTRIBUTEVALUE_LIST
                SetListValues(equipmentCode, businessModelModule, attributeName, (IList)value);
            }
        }

        /// <summary>
        /// Builds a one-row table with name, type, version and update time for export; import reads
        /// the same column names.
        /// </summary>
        private DataTable CreateMetaDataTable()
        {
            DataTable metaDataTable = new DataTable("RerefernceGroupMetaData");
            metaDataTable.Columns.Add(new DataColumn("ReferenceGroupName", Type.GetType("System.String")));
            metaDataTable.Columns.Add(new DataColumn("ReferenceGroupType", Type.GetType("System.String")));
            metaDataTable.Columns.Add(new DataColumn("ReferenceGroupVersion", Type.GetType("System.Int64")));
            metaDataTable.Columns.Add(new DataColumn("ReferenceGroupLastUpdate", Type.GetType("System.DateTime")));

            DataRow row = metaDataTable.NewRow();
            row["ReferenceGroupName"] = m_referenceGroupName;
            row["ReferenceGroupType"] = ReferenceGroupType;
            row["ReferenceGroupVersion"] = m_referenceGroupVersion;
            // Written in UTC; import marks it as UTC and converts it back to local time.
            row["ReferenceGroupLastUpdate"] = m_lastUpdateDate.ToUniversalTime();
            metaDataTable.Rows.Add(row);

            return metaDataTable;
        }
        #endregion
        /// <summary>
        /// Null until SubmitObjectDataSet or ImportFromReferenceGroupGenericObject runs; most
        /// members dereference it without a null check.
        /// </summary>
        private DataSet m_objectDataSet;
        /// <summary>
        /// Stamped into new value, list and metadata rows.
        /// </summary>
        private long m_referenceGroupVersion = 0;
        private string m_referenceGroupName = "BusinessModelSettingsGroup";
        /// <summary>
        /// Held in local time; MinValue makes Checksum 0 until a time is set.
        /// </summary>
        DateTime m_lastUpdateDate = DateTime.MinValue;
    }
}
