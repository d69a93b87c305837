using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.ReferenceGroup.PropertySheetGroup
{

    /// <summary>
    /// <para>Implementation of a concrete PropertySheetDefinitions reference group.</para>
    /// <para>It splits the properties and methods into three distinct sub-sections:</para>
    /// <para>IReferenceGroup - required to be compliant with being part of the entire references data set.</para>
    /// <para>IPropertySheetReferenceGroup - the properties and methods needed to be compliant with being a part of the property sheets reference group.</para>
    /// <para>PropertySheetReferenceGroup - this group shows any other properties and methods that are relevant to this PropertySheetReferenceGroup only.</para>
    /// </summary>
    public class PropertySheetReferenceGroup : IPropertySheetReferenceGroup
    {

        private DataSet m_objectDataSet = null;
        private string m_referenceGroupName = "PropertySheetDefinitionGroup";
        private DateTime m_lastUpdateDate = DateTime.MinValue;
        private long m_referenceGroupVersion = 0;


        #region IPropertySheetReferenceGroup Interface members

        public IPropertySheetDefinition CreatePropertySheetDefinition(string definitionName,long referenceGroupVersion)
        {
            return new PropertySheetDefinition(referenceGroupVersion, definitionName);
        }
        #endregion


        #region IReferenceGroup Interface members
        /// <summary>
        /// The name of this group as it will appear in the repository.
        /// </summary>
        public string ReferenceGroupName
        {
            get
            {
                return m_referenceGroupName;
            }
            set
            {
                m_referenceGroupName = "PropertySheetDefinitionGroup";
            }
        }


        /// <summary>
        /// The version of the group being stored in the repository. This should be variable
        /// throughout the system to be sure the group data is up to date.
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
        /// The seminal kind of this Reference Group.
        /// </summary>
        public string ReferenceGroupType
        {
            get
            {
                return "PropertySheetDefinitionGroup";
            }
        }


        /// <summary>
        /// The date the contents of this particular instance of the group was last updated. This allows searching for 
        /// the latest version of the group contents.
        /// </summary>
        public DateTime LastDateTimeUpdated
        {
            get
            {
                return m_lastUpdateDate;
            }
            set
            {
                SetLastUpdatedTime(value);
            }
        }


        /// <summary>
        /// <para>The reference groups which are associated with this instance of the property sheets reference group. The array is designed to be used 
        /// as input when retrieving the latest data from the repository for each group which is included in the referencing list.</para>
        /// <para>For the property sheets group, 0 associated groups need to be retrieved in order to define a property sheets group. 
        /// This is because property sheets definitions are simply cascaded down in visibility until they are defined by the rest of the application.</para>
        /// </summary>
        /// <returns>true if no errors were encountered.</returns>
        public bool GetAssociatedReferenceGroups(out List<ReferenceGroupNameTypePair> associatedGroups)
        {
            bool returnResult = true;
            associatedGroups = new List<ReferenceGroupNameTypePair>();

            // no associated reference groups in this case

            return returnResult;
        }


        /// <summary>
        /// Sets the time when the reference group is last updated. This updates the meta data table in the referenece group as well.
        /// </summary>
        /// <param name="updateTime"></param>
        void SetLastUpdatedTime(DateTime updateTime)
        {
            m_lastUpdateDate = updateTime;

            string metaTableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.metadataTable);
            if (m_objectDataSet.Tables.Contains(metaTableName))
            {
                if (m_objectDataSet.Tables[metaTableName].Rows.Count == 0)
                {
                    DataRow newRow = m_objectDataSet.Tables[metaTableName].NewRow();
                    newRow["LastUpdateDateTime"] = updateTime.ToUniversalTime();
                    newRow["ReferenceGroupVersion"] = m_referenceGroupVersion;
                    
                    m_objectDataSet.Tables[metaTableName].Rows.Add(newRow);

                    m_objectDataSet.Tables[metaTableName].AcceptChanges();
                }
                else
                {
                    m_objectDataSet.Tables[metaTableName].Rows[0]["LastUpdateDateTime"] = updateTime.ToUniversalTime();
                    m_objectDataSet.Tables[metaTableName].AcceptChanges();
                }
            }
            else
            {
                MMTrace.TraceError("No metadata found in PropertySheetDefinition reference group.");
                throw (new Exception("No metaData table could be found."));
            }
        }

        /// <summary>
        /// A unique identifier for this reference group. This unique key should be used in caches etc. Once an instance of this group has been de-serialised and the system needs
        /// to perform complext logic on this instance (not others) it should retrieve this unique key in order to determine if this instance needs to be refreshed or not.
        /// </summary>
        public string UniqueKey
        {
            get
            {
                return ReferenceGroupName + "--##--" +
                ReferenceGroupType + "--##--" +
                ReferenceGroupVersion;
            }
        }


        public bool GroupIsEmpty()
        {
            bool returnResult = true;
            try
            {
                // return true only if there are no records in this group
                if (m_objectDataSet != null)
                {
                    string tableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.sheetDefinition);
                    DataTable objTable = m_objectDataSet.Tables[tableName];
                    if (objTable.Rows.Count > 0)
                    {
                        returnResult = false;
                    }
                }
            }
            catch (System.Exception) // any exceptions mean the reference object is empty
            {
                returnResult = true;
            }

            return returnResult;
        }


        /// <summary>
        /// Submits an object dataset to be referenced from this reference group instance.
        /// </summary>
        /// <param name="ds"></param>
        public void SubmitObjectDataSet(DataSet ds)
        {
            m_objectDataSet = ds.Copy();

            string metaTableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.metadataTable);
            if (m_objectDataSet.Tables.Contains(metaTableName))
            {
                if (m_objectDataSet.Tables[metaTableName].Rows.Count > 0)
                {
                    m_lastUpdateDate = (Convert.ToDateTime(m_objectDataSet.Tables[metaTableName].Rows[0]["LastUpdateDateTime"].ToString())).ToLocalTime();
                }
            }
            else
            {
                MMTrace.TraceError("No metadata found in PropertySheetDefinition reference group.");
                throw (new Exception("No MetaData table could be found."));
            }
        }


        /// <summary>
        /// Gets the final object dataset.
        /// </summary>
        /// <param name="ds"></param>
        public void RetrieveObjectDataSet(ref DataSet ds)
        {
            if (m_objectDataSet == null)
            {
                ds = new DataSet();
            }
            else
            {
                ds = m_objectDataSet.Copy();
            }
        }


        #endregion


        #region local methods
        public bool GetPropertySheetNames(out ArrayList sheetNames)
        {
            sheetNames = new ArrayList();
            if (m_objectDataSet == null)
            {
                return false;
            }

            string tableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.sheetDefinition);
            DataTable objTable = m_objectDataSet.Tables[tableName];
            DataRowCollection rows = objTable.Rows;
            string sheetName = "";

            for (int index = 0; index < rows.Count; index++)
            {
                sheetName = rows[index]["SheetName"].ToString();
                sheetNames.Add(sheetName);
            }

            return true;
        }


        public bool GetPropertySheetNames(string applicationName, out ArrayList sheetNames)
        {
            sheetNames = new ArrayList();
            if (m_objectDataSet == null)
            {
                return false;
            }

            string tableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.sheetApplications);
            DataTable objTable = m_objectDataSet.Tables[tableName];
            DataRowCollection rows = objTable.Rows;
            string sheetName = "";
            string app = "";

            for (int index = 0; index < rows.Count; index++)
            {
                app = rows[index]["Application"].ToString();
                if (app == applicationName)
                {
                    sheetName = rows[index]["SheetName"].ToString();
                    sheetNames.Add(sheetName);
                }
            }

            return true;
        }


        public bool GetPropertySheetDefinition(string sheetName, out IPropertySheetDefinition sheetDefinition)
        {
            try
            {
                sheetDefinition = null;
                if (m_objectDataSet == null)
                {
                    return false;
                }

                string tableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.sheetDefinition);
                DataTable objTable = m_objectDataSet.Tables[tableName];

                // strip out a definition row based on sheet name
                string selectExpression = "SheetName = '" + EscapeFilterValue(sheetName) + "'";
                DataRow[] rows = objTable.Select(selectExpression);
                if (rows.GetLength(0) <= 0)
                {
                    // this sheet is not defined
                    return false;
                }

                sheetDefinition = new PropertySheetDefinition(m_referenceGroupVersion, sheetName);

                // now get any localised descriptions for this sheet
                tableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.localisedSheetName);
                DataTable localisedNameTable = m_objectDataSet.Tables[tableName];
                selectExpression = "SheetName = '" + EscapeFilterValue(sheetName) + "'";
                rows = localisedNameTable.Select(selectExpression);
                int index = 0;
                string locale = "";
                string localisedName = "";
                for (index = 0; index < rows.GetLength(0); index++)
                {
                    locale = rows[index]["Locale"].ToString();
                    localisedName = rows[index]["LocalisedName"].ToString();
                    sheetDefinition.SetSheetDisplayName(locale, localisedName);
                }

                // now get any supported applications for this sheet
                tableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.sheetApplications);
                DataTable sheetAppsTable = m_objectDataSet.Tables[tableName];
                selectExpression = "SheetName = '" + EscapeFilterValue(sheetName) + "'";
                rows = sheetAppsTable.Select(selectExpression);
                ArrayList apps = new ArrayList();
                for (index = 0; index < rows.GetLength(0); index++)
                {
                    apps.Add(rows[index]["Application"].ToString());
                }
                sheetDefinition.StoreSupportedApplications(apps);

                // now get the detail row definitions for this sheet
                ReadDetailDefinitions(sheetName, ref sheetDefinition);

                // and finally get any box definitions for this sheet
                List<IPropertySheetBox> sheetBoxes = new List<IPropertySheetBox>();
                tableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.boxDefinition);
                DataTable boxTable = m_objectDataSet.Tables[tableName];
                if (boxTable != null)
                {
                    selectExpression = "SheetName = '" + EscapeFilterValue(sheetName) + "'";
                    rows = boxTable.Select(selectExpression);
                    int left = 0;
                    int right = 0;
                    int top = 0;
                    int bottom = 0;
                    int fillMode = 0;
                    Color dayColour = Color.Transparent;
                    Color nightColour = Color.Transparent;
                    for (index = 0; index < rows.GetLength(0); index++)
                    {
                        left = 0;
                        right = 0;
                        top = 0;
                        bottom = 0;
                        fillMode = 0;
                        dayColour = Color.Transparent;
                        nightColour = Color.Transparent;
                        if (rows[index]["BoxLeft"] != System.DBNull.Value)
                        {
                            left = Convert.ToInt32(rows[index]["BoxLeft"]);
                        }

                        if (rows[index]["BoxTop"] != System.DBNull.Value)
                        {
                            top = Convert.ToInt32(rows[index]["BoxTop"]);
                        }

                        if (rows[index]["BoxRight"] != System.DBNull.Value)
                        {
                            right = Convert.ToInt32(rows[index]["BoxRight"]);
                        }

                        if (rows[index]["BoxBottom"] != System.DBNull.Value)
                        {
                            bottom = Convert.ToInt32(rows[index]["BoxBottom"]);
                        }

                        if (rows[index]["FillMode"] != System.DBNull.Value)
                        {
                            fillMode = Convert.ToInt16(rows[index]["FillMode"]);
                        }

                        if (rows[index]["ColourDay"] != System.DBNull.Value)
                        {
                            dayColour = Color.FromArgb(Convert.ToInt32(rows[index]["ColourDay"]));
                        }

                        if (rows[index]["ColourNight"] != System.DBNull.Value)
                        {
                            nightColour = Color.FromArgb(Convert.ToInt32(rows[index]["ColourNight"]));
                        }

                        sheetBoxes.Add(new PropertySheetBox(left, top, right, bottom, dayColour, nightColour, fillMode == 1));
                    }
                }
                sheetDefinition.SetBoxes(sheetBoxes);
            }
            catch (Exception err)
            {
                MMTrace.TraceError("Error reading Property Sheet Definitions: " + err.ToString());
                throw (err);
            }

            return true;
        }

        /// <summary>
        /// This private method reads the detail definitions for a given sheet into a given sheet definition.
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="sheetDefinition"></param>
        private void ReadDetailDefinitions(string sheetName, ref IPropertySheetDefinition sheetDefinition)
        {
            try
            {
                string selectExpression = "";

                // now get the detail row definitions for this sheet
                string tableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.detailRows);
                DataTable detailRows = m_objectDataSet.Tables[tableName];
                tableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.detailLocalisedNames);
                DataTable detailNames = m_objectDataSet.Tables[tableName];
                tableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.detailQueryParameters);
                DataTable detailParameters = m_objectDataSet.Tables[tableName];
                selectExpression = "SheetName = '" + EscapeFilterValue(sheetName) + "'";
                string sortOrder = "DisplaySequence ASC";
                DataRow[] rows = detailRows.Select(selectExpression, sortOrder);
                ArrayList detailRowDefinitions = new ArrayList();
                PropertySheetDetail sheetDetail = null;
                string detailRowName = "";
                string localisedName = "";
                string locale = "";
                string parameterName = "";
                int parameterType = 0;
                string paramTextValue = "";
                double paramNumericValue = 0;
                SortedList parameters = null;
                bool SPDetailsColumnExists = detailRows.Columns.Contains("ObjectToQuery");

                for (int index = 0; index < rows.GetLength(0); index++)
                {
                    detailRowName = rows[index]["DetailName"].ToString();
                    sheetDetail = new PropertySheetDetail(detailRowName);
                    sheetDetail.NumericFormatString = rows[index]["NumericFormat"].ToString();
                    sheetDetail.BusinessQueryObjectCategory = rows[index]["BusinessModelDataElement"].ToString();
                    sheetDetail.BusinessQueryObjectType = rows[index]["BusinessQueryObjectType"].ToString();

                    // the following field is not mandatory but useful when using this reference group 
                    // as an authoring environment
                    if (rows[index]["DefaultDisplayName"] != System.DBNull.Value)
                    {
                        sheetDetail.DefaultDisplayName = rows[index]["DefaultDisplayName"].ToString();
                    }

                    if (rows[index]["RowLabelFontName"] != System.DBNull.Value)
                    {
                        sheetDetail.RowLabelFontName = rows[index]["RowLabelFontName"].ToString();
                    }

                    if (rows[index]["RowLabelFontSize"] != System.DBNull.Value)
                    {
                        sheetDetail.RowLabelFontSize = Convert.ToInt32(rows[index]["RowLabelFontSize"]);
                    }

                    if (rows[index]["RowLabelLeftPosition"] != System.DBNull.Value)
                    {
                        sheetDetail.RowLabelLeft = Convert.ToInt32(rows[index]["RowLabelLeftPosition"]);
                    }

                    if (rows[index]["RowLabelTopPosition"] != System.DBNull.Value)
                    {
                        sheetDetail.RowLabelTop = Convert.ToInt32(rows[index]["RowLabelTopPosition"]);
                    }

                    if (rows[index]["RowLabelWidth"] != System.DBNull.Value)
                    {
                        sheetDetail.RowLabelWidth = Convert.ToInt32(rows[index]["RowLabelWidth"]);
                    }

                    if (rows[index]["RowLabelHeight"] != System.DBNull.Value)
                    {
                        sheetDetail.RowLabelHeight = Convert.ToInt32(rows[index]["RowLabelHeight"]);
                    }

                    if (rows[index]["RowValueFontName"] != System.DBNull.Value)
                    {
                        sheetDetail.RowValueFontName = rows[index]["RowValueFontName"].ToString();
                    }

                    if (rows[index]["RowValueFontSize"] != System.DBNull.Value)
                    {
                        sheetDetail.RowValueFontSize = Convert.ToInt32(rows[index]["RowValueFontSize"]);
                    }

                    if (rows[index]["RowValueLeftPosition"] != System.DBNull.Value)
                    {
                        sheetDetail.RowValueLeft = Convert.ToInt32(rows[index]["RowValueLeftPosition"]);
                    }

                    if (rows[index]["RowValueTopPosition"] != System.DBNull.Value)
                    {
                        sheetDetail.RowValueTop = Convert.ToInt32(rows[index]["RowValueTopPosition"]);
                    }

                    if (rows[index]["RowValueWidth"] != System.DBNull.Value)
                    {
                        sheetDetail.RowValueWidth = Convert.ToInt32(rows[index]["RowValueWidth"]);
                    }

                    if (rows[index]["RowValueHeight"] != System.DBNull.Value)
                    {
                        sheetDetail.RowValueHeight = Convert.ToInt32(rows[index]["RowValueHeight"]);
                    }

                    int rowSource = Convert.ToInt32(rows[index]["QuerySource"]);
                    sheetDetail.QuerySource = (BMQuerySource)rowSource;

                    // N.B. the following field only exists when SP details table also exists
                    int objQueryMode = 0;
                    if (SPDetailsColumnExists)
                    {
                        if (rows[index]["ObjectToQuery"] != System.DBNull.Value)
                        {
                            objQueryMode = Convert.ToInt32(rows[index]["ObjectToQuery"]);
                        }
                        sheetDetail.ObjectQueryMode = (BOObjectToQuery)objQueryMode;
                    }

                    // strip out localised names for this detail row
                    selectExpression = "SheetName = '" + EscapeFilterValue(sheetName) + "' AND DetailName = '" + EscapeFilterValue(detailRowName) + "'";
                    DataRow[] localisedRows = detailNames.Select(selectExpression);
                    int localeIndex = 0;
                    for (localeIndex = 0; localeIndex < localisedRows.GetLength(0); localeIndex++)
                    {
                        locale = localisedRows[localeIndex]["Locale"].ToString();
                        localisedName = localisedRows[localeIndex]["LocalisedDisplayName"].ToString();
                        sheetDetail.SetLocalisedDetailName(locale, localisedName);
                    }

                    // strip out any business object query parameters for this Business Query Object
                    selectExpression = "SheetName = '" + EscapeFilterValue(sheetName) + "' AND DetailName = '" + EscapeFilterValue(detailRowName) + "'";
                    DataRow[] parameterRows = detailParameters.Select(selectExpression);
                    parameters = new SortedList();
                    for (localeIndex = 0; localeIndex < parameterRows.GetLength(0); localeIndex++)
                    {
                        if (parameterRows[localeIndex]["BusinessObjectQueryParameterName"] == System.DBNull.Value)
                        {
                            parameterName = "";
                        }
                        else
                        {
                            parameterName = parameterRows[localeIndex]["BusinessObjectQueryParameterName"].ToString();
                        }
                        if (parameterRows[localeIndex]["BusinessObjectQueryParameterDataType"] == System.DBNull.Value)
                        {
                            parameterType = 0;
                        }
                        else
                        {
                            parameterType = Convert.ToInt32(parameterRows[localeIndex]["BusinessObjectQueryParameterDataType"]);
                        }
                        if (parameterRows[localeIndex]["BusinessObjectQueryParameterTextValue"] == System.DBNull.Value)
                        {
                            paramTextValue = "";
                        }
                        else
                        {
                            paramTextValue = parameterRows[localeIndex]["BusinessObjectQueryParameterTextValue"].ToString();
                        }
                        if (parameterRows[localeIndex]["BusinessObjectQueryParameterNumericValue"] == System.DBNull.Value)
                        {
                            paramNumericValue = 0;
                        }
                        else
                        {
                            paramNumericValue = Convert.ToDouble(parameterRows[localeIndex]["BusinessObjectQueryParameterNumericValue"]);
                        }

                        if (parameterType == 0)
                        {
                            parameters.Add(parameterName, paramTextValue);
                        }
                        else
                        {
                            parameters.Add(parameterName, paramNumericValue);
                        }
                    }
                    sheetDetail.SetQueryParametersCollection(parameters);

                    detailRowDefinitions.Add(sheetDetail);
                }

                sheetDefinition.StoreDetailRowDefinitions(detailRowDefinitions);
            }
            catch (Exception innError)
            {
                throw (innError);
            }
        }

        /// <summary>
        /// This method writes a given property sheet definition to the reference group.
        /// </summary>
        /// <param name="sheetDefinition"></param>
        public void StorePropertySheetDefinition(IPropertySheetDefinition sheetDefinition)
        {
            DataRow objDataRow = null;
            if (m_objectDataSet == null)
            {
                return;
            }

            if (sheetDefinition.ReferenceGroupVersion != m_referenceGroupVersion)
            {
                // this sheet definition does not match the version of this reference group
                return;
            }

            // update the property sheet metadata with a new unchangable tick time
            // N.B. this time is NOT changable by end users (needs to be a master change)
            string tableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.metadataTable);
            DataTable objTable = m_objectDataSet.Tables[tableName];
            if (objTable.Rows.Count > 0)
            {
                objTable.Rows[0]["LastUpdateDateTime"] = m_lastUpdateDate.ToUniversalTime();
            }
            else
            {
                objDataRow = objTable.NewRow();
                objDataRow["ReferenceGroupVersion"] = m_referenceGroupVersion;
                objDataRow["LastUpdateDateTime"] = m_lastUpdateDate.ToUniversalTime();
                objTable.Rows.Add(objDataRow);
            }

            // strip out a definition row based on sheet name
            tableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.sheetDefinition);
            DataTable sheetTable = m_objectDataSet.Tables[tableName];
            string selectExpression = "SheetName = '" + EscapeFilterValue(sheetDefinition.SheetName) + "'";
            DataRow[] rows = sheetTable.Select(selectExpression);
            foreach (DataRow row in rows)
            {
                sheetTable.Rows.Remove(row);
            }

            objDataRow = sheetTable.NewRow();
            objDataRow["SheetName"] = sheetDefinition.SheetName;
            objDataRow["ReferenceGroupVersion"] = sheetDefinition.ReferenceGroupVersion;
            sheetTable.Rows.Add(objDataRow);

            WriteLocalisedSheetNameDescriptions(sheetDefinition);
            WriteSupportedApplications(sheetDefinition);
            WriteDetailDefinitions(sheetDefinition);
            WriteBoxDetails(sheetDefinition);
        }


        /// <summary>
        /// Creates an empty metadata table.
        /// </summary>
        /// <returns></returns>
        DataTable CreateMetaDataTable()
        {
            DataTable metaTable = new DataTable("RerefernceGroupMetaData");
            metaTable.Columns.Add(new DataColumn("ReferenceGroupName", System.Type.GetType("System.String")));
            metaTable.Columns.Add(new DataColumn("ReferenceGroupType", System.Type.GetType("System.String")));
            metaTable.Columns.Add(new DataColumn("ReferenceGroupVersion", System.Type.GetType("System.Int64")));
            metaTable.Columns.Add(new DataColumn("ReferenceGroupLastUpdate", System.Type.GetType("System.DateTime")));
            DataRow objDataRow = metaTable.NewRow();
            objDataRow["ReferenceGroupName"] = m_referenceGroupName;
            objDataRow["ReferenceGroupType"] = "PropertySheetDefinitionGroup";
            objDataRow["ReferenceGroupVersion"] = m_referenceGroupVersion;
            objDataRow["ReferenceGroupLastUpdate"] = m_lastUpdateDate.ToUniversalTime();
            metaTable.Rows.Add(objDataRow);
            return metaTable;
        }

        /// <summary>
        /// Escapes a value so it can be placed between single quotes in a row filter expression.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Updates the localised sheet names in the data set for this sheet defintion.
        /// </summary>
        /// <param name="sheetDefinition"></param>
        void WriteLocalisedSheetNameDescriptions(IPropertySheetDefinition sheetDefinition)
        {
            string tableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.localisedSheetName);
            DataTable localisedNameTable = m_objectDataSet.Tables[tableName];
            string selectExpression = "SheetName = '" + EscapeFilterValue(sheetDefinition.SheetName) + "'";
            DataRow[] rows = localisedNameTable.Select(selectExpression);
            foreach (DataRow row in rows)
            {
                localisedNameTable.Rows.Remove(row);
            }

            SortedList<string, string> localisedNames;
            sheetDefinition.GetLocalisedDescriptions(out localisedNames);
            string[] locales = new string[localisedNames.Keys.Count];
            localisedNames.Keys.CopyTo(locales, 0);
            int localeIndex = 0;
            DataRow objDataRow;
            for (localeIndex = 0; localeIndex < locales.Length; localeIndex++)
            {
                objDataRow = localisedNameTable.NewRow();
                objDataRow["SheetName"] = sheetDefinition.SheetName;
                objDataRow["Locale"] = locales[localeIndex];
                objDataRow["LocalisedName"] = localisedNames[locales[localeIndex]];
                localisedNameTable.Rows.Add(objDataRow);
            }
        }

        /// <summary>
        /// Updates the supported applications in the data set for this sheet defintion.
        /// </summary>
        /// <param name="sheetDefinition"></param>
        void WriteSupportedApplications(IPropertySheetDefinition sheetDefinition)
        {
            string tableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.sheetApplications);
            DataTable sheetAppTable = m_objectDataSet.Tables[tableName];
            string selectExpression = "SheetName = '" + EscapeFilterValue(sheetDefinition.SheetName) + "'";
            DataRow[] rows = sheetAppTable.Select(selectExpression);
            foreach (DataRow row in rows)
            {
                sheetAppTable.Rows.Remove(row);
            }

            ArrayList applications;
            sheetDefinition.GetSupportedApplications(out applications);
            int applicationIndex = 0;
            DataRow objDataRow;
            for (applicationIndex = 0; applicationIndex < applications.Count; applicationIndex++)
            {
                objDataRow = sheetAppTable.NewRow();
                objDataRow["SheetName"] = sheetDefinition.SheetName;
                objDataRow["Application"] = applications[applicationIndex];
                sheetAppTable.Rows.Add(objDataRow);
            }
        }


        /// <summary>
        /// Writes details for each detail row defintion for this sheet to the dataset.
        /// </summary>
        /// <param name="sheetDefinition"></param>
        void WriteDetailDefinitions(IPropertySheetDefinition sheetDefinition)
        {
            string tableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.detailRows);
            DataTable detailRowTable = m_objectDataSet.Tables[tableName];
            tableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.detailLocalisedNames);
            DataTable detailLocalisedTable = m_objectDataSet.Tables[tableName];
            tableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.detailQueryParameters);
            DataTable detailParametersTable = m_objectDataSet.Tables[tableName];
            string selectExpression = "SheetName = '" + EscapeFilterValue(sheetDefinition.SheetName) + "'";
            DataRow[] rows = detailLocalisedTable.Select(selectExpression);
            foreach (DataRow row in rows)
            {
                detailLocalisedTable.Rows.Remove(row);
            }

            rows = detailParametersTable.Select(selectExpression);
            foreach (DataRow row in rows)
            {
                detailParametersTable.Rows.Remove(row);
            }

            rows = detailRowTable.Select(selectExpression);
            foreach (DataRow row in rows)
            {
                detailRowTable.Rows.Remove(row);
            }

            ArrayList detailDefinitions;
            sheetDefinition.GetDetailRowDefinitions(out detailDefinitions);
            foreach (PropertySheetDetail detailRow in detailDefinitions)
            {
                DataRow objDataRow = detailRowTable.NewRow();
                objDataRow["SheetName"] = sheetDefinition.SheetName;
                objDataRow["DetailName"] = detailRow.DetailRowName;
                objDataRow["DefaultDisplayName"] = detailRow.DefaultDisplayName;
                objDataRow["ReferenceGroupVersion"] = sheetDefinition.ReferenceGroupVersion;
                objDataRow["DisplaySequence"] = detailRowTable.Rows.Count + 1;
                objDataRow["BusinessQueryObjectType"] = detailRow.BusinessQueryObjectType;
                objDataRow["BusinessModelDataElement"] = detailRow.BusinessQueryObjectCategory;
                objDataRow["NumericFormat"] = detailRow.NumericFormatString;
                objDataRow["QuerySource"] = (int)detailRow.QuerySource;
                // The column is optional: the reader allows detail rows without it
                if (detailRowTable.Columns.Contains("ObjectToQuery"))
                {
                    objDataRow["ObjectToQuery"] = (int)detailRow.ObjectQueryMode;
                }
                objDataRow["RowLabelFontName"] = detailRow.RowLabelFontName;
                objDataRow["RowLabelFontSize"] = detailRow.RowLabelFontSize;
                objDataRow["RowLabelLeftPosition"] = detailRow.RowLabelLeft;
                objDataRow["RowLabelTopPosition"] = detailRow.RowLabelTop;
                objDataRow["RowLabelWidth"] = detailRow.RowLabelWidth;
                objDataRow["RowLabelHeight"] = detailRow.RowLabelHeight;
                objDataRow["RowValueFontName"] = detailRow.RowValueFontName;
                objDataRow["RowValueFontSize"] = detailRow.RowValueFontSize;
                objDataRow["RowValueLeftPosition"] = detailRow.RowValueLeft;
                objDataRow["RowValueTopPosition"] = detailRow.RowValueTop;
                objDataRow["RowValueWidth"] = detailRow.RowValueWidth;
                objDataRow["RowValueHeight"] = detailRow.RowValueHeight;
                detailRowTable.Rows.Add(objDataRow);


                SortedList<string, string> localisedNames;
                detailRow.GetLocalisedDetailNameCollection(out localisedNames);
                string[] keys = new string[localisedNames.Keys.Count];
                localisedNames.Keys.CopyTo(keys, 0);
                int keyIndex = 0;
                DataRow detailRowName;
                for (keyIndex = 0; keyIndex < keys.Length; keyIndex++)
                {
                    detailRowName = detailLocalisedTable.NewRow();
                    detailRowName["SheetName"] = sheetDefinition.SheetName;
                    detailRowName["DetailName"] = detailRow.DetailRowName;
                    detailRowName["ReferenceGroupVersion"] = sheetDefinition.ReferenceGroupVersion;
                    detailRowName["Locale"] = (string)keys[keyIndex];
                    detailRowName["LocalisedDisplayName"] = localisedNames[keys[keyIndex]];
                    detailLocalisedTable.Rows.Add(detailRowName);
                }

                SortedList detailParameters;
                detailRow.GetQueryParametersCollection(out detailParameters);
                int parameterIndex = 0;
                DataRow parameterRow;
                for (parameterIndex = 0; parameterIndex < detailParameters.Count; parameterIndex++)
                {
                    parameterRow = detailParametersTable.NewRow();
                    parameterRow["SheetName"] = sheetDefinition.SheetName;
                    parameterRow["DetailName"] = detailRow.DetailRowName;
                    parameterRow["ReferenceGroupVersion"] = sheetDefinition.ReferenceGroupVersion;
                    parameterRow["BusinessObjectQueryParameterName"] = detailParameters.GetKey(parameterIndex).ToString();
                    if ((detailParameters.GetByIndex(parameterIndex) is string))
                    {
                        parameterRow["BusinessObjectQueryParameterDataType"] = 0;
                        parameterRow["BusinessObjectQueryParameterTextValue"] = detailParameters.GetByIndex(parameterIndex);
                        parameterRow["BusinessObjectQueryParameterNumericValue"] = 0d;
                    }
                    else
                    {
                        parameterRow["BusinessObjectQueryParameterDataType"] = 1;
                        parameterRow["BusinessObjectQueryParameterTextValue"] = "";
                        parameterRow["BusinessObjectQueryParameterNumericValue"] = Convert.ToDouble(detailParameters.GetByIndex(parameterIndex));
                    }

                    detailParametersTable.Rows.Add(parameterRow);
                }
            }
        }


        /// <summary>
        /// Writes a collection of property sheet boxes to the backing datastructure (overwrites any existign definitions in the reference group)
        /// </summary>
        /// <param name="sheetDefinition"></param>
        void WriteBoxDetails(IPropertySheetDefinition sheetDefinition)
        {
            string tableName = PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.boxDefinition);
            DataTable boxDetailsTable = m_objectDataSet.Tables[tableName];
            string selectExpression = "SheetName = '" + EscapeFilterValue(sheetDefinition.SheetName) + "'";
            DataRow[] rows = boxDetailsTable.Select(selectExpression);
            foreach (DataRow row in rows)
            {
                boxDetailsTable.Rows.Remove(row);
            }

            List<IPropertySheetBox> sheetBoxes = new List<IPropertySheetBox>();
            sheetDefinition.GetBoxes(out sheetBoxes);
            int boxIndex = 0;
            Rectangle rect;
            foreach (PropertySheetBox sheetBox in sheetBoxes)
            {
                sheetBox.GetDimensions(out rect);
                boxIndex = boxIndex + 1;
                DataRow objDataRow = boxDetailsTable.NewRow();
                objDataRow["SheetName"] = sheetDefinition.SheetName;
                objDataRow["ReferenceGroupVersion"] = sheetDefinition.ReferenceGroupVersion;
                objDataRow["BoxNumber"] = boxIndex;
                objDataRow["BoxLeft"] = rect.Left;
                objDataRow["BoxTop"] = rect.Top;
                objDataRow["BoxRight"] = rect.Left + rect.Width;
                objDataRow["BoxBottom"] = rect.Top + rect.Height;
                objDataRow["ColourDay"] = sheetBox.FillColourDayMode().ToArgb();
                objDataRow["ColourNight"] = sheetBox.FillColourNightMode().ToArgb();
                objDataRow["FillMode"] = sheetBox.FillMode();
                boxDetailsTable.Rows.Add(objDataRow);
            }
        }


        #endregion



        #region Platform Independent Serialisation Methods/Properties
        /// <summary>
        /// A checksum that helps guarantee the de-serialised group is a match to its referenceGroupVersion.
        /// </summary>
        public long Checksum
        {
            get
            {
                // return the tick count of the last update
                return m_lastUpdateDate.ToUniversalTime().Ticks;
            }
        }

        /// <summary>
        /// Exports this Reference Group Instance to a platfrom independent object that can be serialised to file or used as a return parameter for web-services.
        /// </summary>
        /// <returns>An object that can be serialised to file or used as a return parameter for web-services.</returns>
        public bool ExportToReferenceGroupGenericObject(out ReferenceGroupGenericObject genericRefObject)
        {
            DataSet referenceData = m_objectDataSet.Copy();

            // Not all serialisation mechanisms support DatTables in MS serialisation sense, so for DataSets containing tables
            // to be serialised we need to add a non serialisalbe table (ie. does not have all data in record type pattern).
            // This non-serialisable table will carry meta data in data format, but unknown column structure.
            // The de-serialisation mechanism can safely ignore the non-serialisable tables using the convention of naming
            // all serialisable tables as table_#. numbers are ascending ints.
            referenceData.Tables.Add(CreateMetaDataTable());

            genericRefObject = new ReferenceGroupGenericObject(referenceData, ReferenceGroupType);
            return true;
        }


        /// <summary>
        /// De-serialises a <see cref="ReferenceGroupGenericObject"/> instance and initialises this concrete reference group.
        /// </summary>
        /// <param name="genericRefObject">A platform independent serialisation object containing all of the information needed to define this reference group.</param>
        /// <returns>true if this reference group could be initialised in the <see cref="ReferenceGroupGenericObject"/> object, else false.</returns>
        public bool ImportFromReferenceGroupGenericObject(ReferenceGroupGenericObject genericRefObject)
        {
            bool returnValue = true;
            if (m_objectDataSet == null)
            {
                m_objectDataSet = new DataSet();
            }
            else
            {
                m_objectDataSet.Tables.Clear();
            }

            DataSet referenceData = genericRefObject.ReferenceDataSet;

            if (referenceData.Tables.Contains("RerefernceGroupMetaData"))
            {
                DataTable metaDataTable = referenceData.Tables["RerefernceGroupMetaData"].Copy();
                m_referenceGroupName = "PropertySheetDefinitionGroup";
                m_referenceGroupVersion = Convert.ToInt64(metaDataTable.Rows[0]["ReferenceGroupVersion"].ToString());
                m_lastUpdateDate = (DateTime.SpecifyKind(Convert.ToDateTime(metaDataTable.Rows[0]["ReferenceGroupLastUpdate"]), DateTimeKind.Utc)).ToLocalTime();
            }
            else
            {
                returnValue = false;
            }

            if (returnValue == true)
            {
                // now add all of the data tables to this ref data object
                if (referenceData.Tables.Contains(PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.metadataTable)))
                {
                    m_objectDataSet.Tables.Add(referenceData.Tables[PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.metadataTable)].Copy());
                    DataTable objTable = m_objectDataSet.Tables[PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.metadataTable)];

                    objTable.Rows[0]["LastUpdateDateTime"] = m_lastUpdateDate.ToUniversalTime();
                }
                else
                {
                    returnValue = false;
                }

                if (referenceData.Tables.Contains(PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.sheetDefinition)))
                {
                    m_objectDataSet.Tables.Add(referenceData.Tables[PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.sheetDefinition)].Copy());
                }
                else
                {
                    returnValue = false;
                }

                if (referenceData.Tables.Contains(PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.boxDefinition)))
                {
                    m_objectDataSet.Tables.Add(referenceData.Tables[PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.boxDefinition)].Copy());
                }
                else
                {
                    returnValue = false;
                }

                if (referenceData.Tables.Contains(PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.localisedSheetName)))
                {
                    m_objectDataSet.Tables.Add(referenceData.Tables[PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.localisedSheetName)].Copy());
                }
                else
                {
                    returnValue = false;
                }

                if (referenceData.Tables.Contains(PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.sheetApplications)))
                {
                    m_objectDataSet.Tables.Add(referenceData.Tables[PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.sheetApplications)].Copy());
                }
                else
                {
                    returnValue = false;
                }

                if (referenceData.Tables.Contains(PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.detailRows)))
                {
                    m_objectDataSet.Tables.Add(referenceData.Tables[PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.detailRows)].Copy());
                }
                else
                {
                    returnValue = false;
                }

                if (referenceData.Tables.Contains(PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.detailLocalisedNames)))
                {
                    m_objectDataSet.Tables.Add(referenceData.Tables[PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.detailLocalisedNames)].Copy());
                }
                else
                {
                    returnValue = false;
                }

                if (referenceData.Tables.Contains(PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.detailQueryParameters)))
                {
                    m_objectDataSet.Tables.Add(referenceData.Tables[PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.detailQueryParameters)].Copy());
                }
                else
                {
                    returnValue = false;
                }
            }

            return returnValue;
        }


        /// <summary>
        /// This method performs validation actions on the input data. 
        /// This is to be used by external programs to determine if their input data meets the criteria
        /// of the source reference group.
        /// </summary>
        /// <returns>A <see cref="ReferenceGroupValidationResult"/> indicating what errors have been encountered during the validation process.</returns>
        public ReferenceGroupValidationResult IsValid()
        {
            ReferenceGroupValidationResult returnValue = new ReferenceGroupValidationResult();
            returnValue.ResultType = ReferenceGroupValidationResultType.Invlaid;

            if (m_objectDataSet != null &&
                m_objectDataSet.Tables.Contains(PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.metadataTable))
                && m_objectDataSet.Tables.Contains(PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.sheetDefinition))
                && m_objectDataSet.Tables.Contains(PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.sheetApplications))
                && m_objectDataSet.Tables.Contains(PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.localisedSheetName))
                && m_objectDataSet.Tables.Contains(PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.detailRows))
                && m_objectDataSet.Tables.Contains(PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.detailLocalisedNames))
                && m_objectDataSet.Tables.Contains(PropertySheetConstants.GetTableName(PropertySheetConstants.PropertySheetGroupTable.detailQueryParameters)))
            {
                returnValue.ResultType = ReferenceGroupValidationResultType.Valid;
            }

            return returnValue;
        }


        #endregion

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
    }
}
