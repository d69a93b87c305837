using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.Graphics;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

namespace Lanbedex.Dralelix.ReferenceGroup.DataTokenGroup
{
    public class DataTokenReferenceGroup : IDataTokenReferenceGroup, IDataTokenReferenceGroupReader, IReferenceGroup
    {
        private string m_referenceGroupName = "";
        private DateTime m_lastUpdateDate = DateTime.MinValue;
        private DataSet m_objectDataSet;
        private ArrayList m_supportedAttributeNames;
        #region Constants
        private const string DATA_TOKEN_IMAGE = "DataTokenImage";
        #endregion
        #region IDataTokenReferenceGroup Members

        public IDataToken CreateDataTokenObject(string tokenCode, long tokenId, string referenceGroupName, string defaultDescription, string defaultAbbreviation, long referenceGroupVersion)
        {
            return (IDataToken)new DataToken(tokenCode, tokenId, referenceGroupName, referenceGroupVersion, defaultDescription, defaultAbbreviation, this);
        }

        #endregion
        #region IDataTokenReferenceGroupReader Members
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

        public string ReferenceGroupType
        {
            get
            {
                return DataTokenConstants.GroupTypeDescription;
            }
        }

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

        private long m_referenceGroupVersion = 0;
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
        private void SetLastUpdatedTime(DateTime updateTime)
        {
            m_lastUpdateDate = updateTime;
            string metadataTableName = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.metadataTable, m_referenceGroupName);
            if (m_objectDataSet == null)
            {
                throw new Exception("DataToken Groups internal data set is null.");
            }
            else if (m_objectDataSet.Tables.Contains(metadataTableName))
            {
                if (m_objectDataSet.Tables[metadataTableName].Rows.Count == 0)
                {
                    DataRow objectRow = m_objectDataSet.Tables[metadataTableName].NewRow();
                    // Times are stored in UTC. SubmitObjectDataSet converts them back to local
                    // time.
                    objectRow[DataTokenConstants.DataTokenMetadataKey.lastUpdateDateTime] = updateTime.ToUniversalTime();
                    objectRow[DataTokenConstants.DataTokenMetadataKey.referenceGroupVersion] = m_referenceGroupVersion;
                    m_objectDataSet.Tables[metadataTableName].Rows.Add(objectRow);
                    // AcceptChanges marks the row as unchanged, so the timestamp update is not
                    // reported as a pending change.
                    m_objectDataSet.Tables[metadataTableName].AcceptChanges();
                }
                else
                {
                    m_objectDataSet.Tables[metadataTableName].Rows[0][DataTokenConstants.DataTokenMetadataKey.lastUpdateDateTime] = updateTime.ToUniversalTime();
                    m_objectDataSet.Tables[metadataTableName].AcceptChanges();
                }

            }
            else
            {
                throw new Exception("No MetaData table could be found.");
            }
        }

        public string UniqueKey
        {
            get
            {
                // The key joins name, type and version with "--##--". For example, name "Grades"
                // at version 3 gives "Grades--##--<type>--##--3".
                string retKey = ReferenceGroupName + "--##--" + ReferenceGroupType + "--##--" + ReferenceGroupVersion;
                return retKey;
            }
        }
        
        public bool GroupIsEmpty()
        {
            bool retVal = true;
            try
            {
                if (m_objectDataSet != null)
                {
                    string masterTableName = DataTokenConstants.GetTableName(
                        DataTokenConstants.DataTokenGroupTable.masterTable,
                        m_referenceGroupName);

                    DataTable masterTable = m_objectDataSet.Tables[masterTableName];
                    if (masterTable.Rows.Count > 0)
                    {
                        retVal = false;
                    }
                }
            }
            catch (Exception)
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Takes ownership of the given data set rather than copying it. Keys are then added to its
        /// tables in place. The attribute definition, static value and image tables must exist, or
        /// InitialiseDataSetKeys throws.
        /// </summary>
        public void SubmitObjectDataSet(DataSet ds)
        {
            m_objectDataSet = ds;
            string metadataTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.metadataTable,
                m_referenceGroupName);
            if (m_objectDataSet.Tables.Contains(metadataTableName))
            {
                if (m_objectDataSet.Tables[metadataTableName].Rows.Count > 0)
                {
                    // The stored UTC time is converted to local time, matching
                    // SetLastUpdatedTime's conversion the other way.
                    m_lastUpdateDate = Convert.ToDateTime(m_objectDataSet.Tables[metadataTableName].Rows[0][DataTokenConstants.DataTokenMetadataKey.lastUpdateDateTime]).ToLocalTime();
                }
            }
            InitialiseDataSetKeys();
        }

        private void InitialiseDataSetKeys()
        {
            // The supported-name cache is rebuilt from the definition table every time. It holds
            // one entry per definition row, including rows from other versions.
            m_supportedAttributeNames = new ArrayList();
            
            string attributeDefTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.attributeDefinition,
                m_referenceGroupName);

            string attributeNameField = DataTokenConstants.DataTokenAttributeDefKey.attributeName;
            for (int loop = 0; loop < m_objectDataSet.Tables[attributeDefTableName].Rows.Count; loop++)
            {
                m_supportedAttributeNames.Add(m_objectDataSet.Tables[attributeDefTableName].Rows[loop][attributeNameField].ToString());
            }

            string staticValueTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.staticAttributeValue,
                m_referenceGroupName);

            DataTable staticValueTable = m_objectDataSet.Tables[staticValueTableName];
            if ((staticValueTable.PrimaryKey == null) ||
                (staticValueTable.PrimaryKey.Length == 0))
            {
                // The static value table is keyed on version, attribute name and token id, so
                // Rows.Find can be used in ReadStaticAttributeValues. The key is added only if the
                // table has none, because a key loaded from the source must not be replaced.
                staticValueTable.PrimaryKey =
                    new DataColumn[3] {staticValueTable.Columns[DataTokenConstants.DataTokenAttributeKey.referenceGroupVersion],
                staticValueTable.Columns[DataTokenConstants.DataTokenAttributeKey.attributeName],
                staticValueTable.Columns[DataTokenConstants.DataTokenAttributeKey.tokenId]};

            }

            string imageTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.imageData,
                m_referenceGroupName);

            DataTable imageTable = m_objectDataSet.Tables[imageTableName];
            if ((imageTable.PrimaryKey == null) ||
                (imageTable.PrimaryKey.Length == 0))
            {
                // The image table uses the same three-part key as the static value table. This
                // lets ReadStaticAttributeValues find an image with the same key array.
                imageTable.PrimaryKey =
                    new DataColumn[3] { imageTable.Columns[DataTokenConstants.DataTokenAttributeKey.referenceGroupVersion],
                imageTable.Columns[DataTokenConstants.DataTokenAttributeKey.attributeName],
                imageTable.Columns[DataTokenConstants.DataTokenAttributeKey.tokenId]};

            }

            string attrDefTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.attributeDefinition,
                m_referenceGroupName);

            DataTable attrDefTable = m_objectDataSet.Tables[attrDefTableName];
            if ((attrDefTable.PrimaryKey == null) ||
                (attrDefTable.PrimaryKey.Length == 0))
            {

                // The attribute definition table is keyed on version and name.
                // GetAttributeDataType relies on this key for Rows.Find.
                attrDefTable.PrimaryKey =
                    new DataColumn[2] {
            attrDefTable.Columns[DataTokenConstants.DataTokenAttributeDefKey.referenceGroupVersion],
            attrDefTable.Columns[DataTokenConstants.DataTokenAttributeDefKey.attributeName]};

            }
            
        }

        public void RetrieveObjectDataSet(ref DataSet ds)
        {
            if (m_objectDataSet != null)
            {
                /*Updates go back to v8.1.3 with backwards compatibility to update the field length in the data set.json files for reference groups if they exist*/
                string staticValueTableName = DataTokenConstants.GetTableName(
                    DataTokenConstants.DataTokenGroupTable.staticAttributeValue,
                    m_referenceGroupName);
                if (m_objectDataSet.Tables.Contains(staticValueTableName))
                {
                    // The text value column's maximum length is widened to the description field
                    // length before the copy, so the copy carries the wider limit.
                    m_objectDataSet.Tables[staticValueTableName].Columns[DataTokenConstants.DataTokenAttributeValueKey.textValue].MaxLength = DatabaseFieldLengths.DescriptionFieldLength;
                }
                // Callers receive a copy. Changes they make never reach this group.
                ds = m_objectDataSet.Copy();
            }
            else
            {
                ds = new DataSet();
            }
        }

        private static string EscapeFilterValue(string value)
        {
            // Single quotes are doubled so a value can sit inside a quoted DataView filter
            // literal. For example, O'Brien becomes O''Brien. Null stays null and becomes an empty
            // literal.
            return value == null ? null : value.Replace("'", "''");
        }

        public bool GetAttributeDefinition(string attributeName, out DataTokenAttributeDefinition attributeDef)
        {
            attributeDef = null;
            if (m_objectDataSet == null)
            {
                return false;
            }
            string attrDefTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.attributeDefinition,
                m_referenceGroupName);

            DataTable attributeDefinitionTable = m_objectDataSet.Tables[attrDefTableName];
            string selectExpresion = DataTokenConstants.DataTokenAttributeDefKey.attributeName +
                " = '" + EscapeFilterValue(attributeName) + "'";
            DataRow[] defRows = attributeDefinitionTable.Select(selectExpresion);

            if (defRows.GetLength(0) > 0)
            {
                attributeDef = new DataTokenAttributeDefinition();
                attributeDef.AttributeName = defRows[0][DataTokenConstants.DataTokenAttributeDefKey.attributeName].ToString();
                attributeDef.ReferenceGroupName = m_referenceGroupName;
                attributeDef.ReferenceGroupVersion = m_referenceGroupVersion;
                // Any data type code not listed here is read as Text.
                if (Convert.ToInt32(defRows[0][DataTokenConstants.DataTokenAttributeDefKey.dataType]) == (int)DataTokenConstants.DataType.numeric)
                {
                    attributeDef.AttributeDataType = DataTokenAttributeDefinition.DataType.Numeric;
                }
                else if (Convert.ToInt32(defRows[0][DataTokenConstants.DataTokenAttributeDefKey.dataType]) == (int)DataTokenConstants.DataType.setOfPoints)
                {
                    attributeDef.AttributeDataType = DataTokenAttributeDefinition.DataType.SetOfPoints;
                }
                else if (Convert.ToInt32(defRows[0][DataTokenConstants.DataTokenAttributeDefKey.dataType]) == (int)DataTokenConstants.DataType.colour)
                {
                    attributeDef.AttributeDataType = DataTokenAttributeDefinition.DataType.Colour;
                }
                else if (Convert.ToInt32(defRows[0][DataTokenConstants.DataTokenAttributeDefKey.dataType]) == (int)DataTokenConstants.DataType.dateTime)
                {
                    attributeDef.AttributeDataType = DataTokenAttributeDefinition.DataType.DateTime;
                }
                else if (Convert.ToInt32(defRows[0][DataTokenConstants.DataTokenAttributeDefKey.dataType]) == (int)DataTokenConstants.DataType.activeList)
                {
                    attributeDef.AttributeDataType = DataTokenAttributeDefinition.DataType.ActiveList;
                }
                else if (Convert.ToInt32(defRows[0][DataTokenConstants.DataTokenAttributeDefKey.dataType]) == (int)DataTokenConstants.DataType.image)
                {
                    attributeDef.AttributeDataType = DataTokenAttributeDefinition.DataType.Image;
                }
                else
                {
                    attributeDef.AttributeDataType = DataTokenAttributeDefinition.DataType.Text;
                }


                // The lookup type integer is cast straight to the enum, with no range check.
                attributeDef.AttributeLookupType = (DataTokenAttributeDefinition.LookupType)Convert.ToInt32(defRows[0][DataTokenConstants.DataTokenAttributeDefKey.lookupType]);

                if (defRows[0][DataTokenConstants.DataTokenAttributeDefKey.associatedDataTokenGroup] != DBNull.Value)
                {
                    attributeDef.AssociatedDataTokenGroupName = defRows[0][DataTokenConstants.DataTokenAttributeDefKey.associatedDataTokenGroup].ToString();
                }
                if (defRows[0][DataTokenConstants.DataTokenAttributeDefKey.associatedActiveList] != DBNull.Value)
                {
                    attributeDef.AssociatedActiveListName = defRows[0][DataTokenConstants.DataTokenAttributeDefKey.associatedActiveList].ToString();
                }

                //default values for text
                if ((attributeDef.AttributeDataType == DataTokenAttributeDefinition.DataType.Text) ||
                    (attributeDef.AttributeDataType == DataTokenAttributeDefinition.DataType.ActiveList))

                {
                    if (defRows[0][DataTokenConstants.DataTokenAttributeDefKey.textDefaultValue] != DBNull.Value)
                    {
                        attributeDef.TextDefaultValue = defRows[0][DataTokenConstants.DataTokenAttributeDefKey.textDefaultValue].ToString();
                    }
                    else
                    {
                        attributeDef.TextDefaultValue = "";
                        MMTrace.TraceWarning("DataTokenGroup : " + m_referenceGroupName + " " + m_referenceGroupVersion + " : No Default Text Value set.");
                    }
                }
                // default values for numerics
                if (attributeDef.AttributeDataType == DataTokenAttributeDefinition.DataType.Numeric)
                {
                    if (defRows[0][DataTokenConstants.DataTokenAttributeDefKey.numericMinimum] != DBNull.Value)
                    {
                        attributeDef.NumericMinimum = Convert.ToDouble(defRows[0][DataTokenConstants.DataTokenAttributeDefKey.numericMinimum]);
                    }
                    else
                    {
                        attributeDef.NumericMinimum = 0.0;
                        MMTrace.TraceWarning("DataTokenGroup : " + m_referenceGroupName + " " + m_referenceGroupVersion + " : No Numeric Minimum set.");
                    }
                    if (defRows[0][DataTokenConstants.DataTokenAttributeDefKey.numericMaximum] != DBNull.Value)
                    {
                        attributeDef.NumericMaximum = Convert.ToDouble(defRows[0][DataTokenConstants.DataTokenAttributeDefKey.numericMaximum]);
                    }
                    else
                    {
                        attributeDef.NumericMaximum = 1.0;
                        MMTrace.TraceWarning("DataTokenGroup : " + m_referenceGroupName + " " + m_referenceGroupVersion + " : No Numeric Maximum set.");
                    }
                    if (defRows[0][DataTokenConstants.DataTokenAttributeDefKey.numericDecimalPlaces] != DBNull.Value)
                    {
                        attributeDef.NumericDecimalPlaces = Convert.ToInt32(defRows[0][DataTokenConstants.DataTokenAttributeDefKey.numericDecimalPlaces]);
                    }
                    else
                    {
                        attributeDef.NumericDecimalPlaces = 1;
                        MMTrace.TraceWarning("DataTokenGroup : " + m_referenceGroupName + " " + m_referenceGroupVersion + " : No Decimal Places set.");
                    }
                    if (defRows[0][DataTokenConstants.DataTokenAttributeDefKey.numericDefaultValue] != DBNull.Value)
                    {
                        attributeDef.NumericDefaultValue = Convert.ToDouble(defRows[0][DataTokenConstants.DataTokenAttributeDefKey.numericDefaultValue]);
                    }
                    else
                    {
                        attributeDef.NumericDefaultValue = 0.0;
                        MMTrace.TraceWarning("DataTokenGroup : " + m_referenceGroupName + " " + m_referenceGroupVersion + " : No Numeric Default Value set.");
                    }
                    if (defRows[0][DataTokenConstants.DataTokenAttributeDefKey.numericInterval] != DBNull.Value)
                    {
                        attributeDef.NumericInterval = Convert.ToDouble(defRows[0][DataTokenConstants.DataTokenAttributeDefKey.numericInterval]);
                    }
                    else
                    {
                        attributeDef.NumericInterval = 1.0;
                        MMTrace.TraceWarning("DataTokenGroup : " + m_referenceGroupName + " " + m_referenceGroupVersion + " : No Numeric Interval set.");
                    }
                }

                if (attributeDef.AttributeDataType == DataTokenAttributeDefinition.DataType.Colour)
                {

                    // Colour and date defaults share the numeric default column. Colour stores an
                    // ARGB integer and date stores UTC ticks, matching StoreAttributeDefinition.
                    if (defRows[0][DataTokenConstants.DataTokenAttributeDefKey.numericDefaultValue] != DBNull.Value)
                    {
                        Color newColour = Color.FromArgb(Convert.ToInt32(defRows[0][DataTokenConstants.DataTokenAttributeDefKey.numericDefaultValue]));
                        attributeDef.DefaultColourValue = newColour;
                    }
                    else
                    {
                        attributeDef.DefaultColourValue = Color.Empty;
                        MMTrace.TraceWarning("DataTokenGroup : " + m_referenceGroupName + " " + m_referenceGroupVersion + " : No Default Colour set.");
                    }
                }

                if (attributeDef.AttributeDataType == DataTokenAttributeDefinition.DataType.DateTime)
                {

                    if (defRows[0][DataTokenConstants.DataTokenAttributeDefKey.numericDefaultValue] != DBNull.Value)
                    {
                        long val = Convert.ToInt64(defRows[0][DataTokenConstants.DataTokenAttributeDefKey.numericDefaultValue]);
                        // The stored ticks are treated as UTC and shown in local time.
                        attributeDef.DefaultDateTimeValue = (new DateTime(val, DateTimeKind.Utc)).ToLocalTime();
                    }
                    else
                    {
                        attributeDef.DefaultDateTimeValue = DateTime.MinValue;
                        MMTrace.TraceWarning("DataTokenGroup : " + m_referenceGroupName + " " + m_referenceGroupVersion + " : No Default DateTime set.");
                    }
                }

                // Flags are stored as integers compared with booleanTrue. Any other value,
                // including booleanFalse, reads as false.
                if (Convert.ToInt32(defRows[0][DataTokenConstants.DataTokenAttributeDefKey.isDynamicAttribute]) == DataTokenConstants.booleanTrue)
                {
                    attributeDef.IsDynamicAttribute = true;
                }
                else
                {
                    attributeDef.IsDynamicAttribute = false;
                }
                if (Convert.ToInt32(defRows[0][DataTokenConstants.DataTokenAttributeDefKey.allowFreeFormEntry]) == DataTokenConstants.booleanTrue)
                {
                    attributeDef.AllowFreeFormEntry = true;
                }
                else
                {
                    attributeDef.AllowFreeFormEntry = false;
                }
                if (Convert.ToInt32(defRows[0][DataTokenConstants.DataTokenAttributeDefKey.validateFreeFormEntry]) == DataTokenConstants.booleanTrue)
                {
                    attributeDef.ValidateFreeFormEntry = true;
                }
                else
                {
                    attributeDef.ValidateFreeFormEntry = false;
                }
                return true;
            }
            return false;
        }

        public bool StoreAttributeDefinition(DataTokenAttributeDefinition attributeDef)
        {
            if (m_objectDataSet == null)
            {
                return false;
            }
            string attrDefTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.attributeDefinition,
                m_referenceGroupName);

            DataTable attributeDefinitionTable = m_objectDataSet.Tables[attrDefTableName];
            string selectExpresion = DataTokenConstants.DataTokenAttributeDefKey.attributeName +
                " = '" + EscapeFilterValue(attributeDef.AttributeName) + "'";

            DataRow[] defRows = attributeDefinitionTable.Select(selectExpresion);
            // Storing a definition replaces the first row with the same name, whatever its
            // version. Any further rows with that name stay.
            if (defRows.GetLength(0) > 0)
            {
                attributeDefinitionTable.Rows.Remove(defRows[0]);
            }

            DataRow dataRow = attributeDefinitionTable.NewRow();

            dataRow[DataTokenConstants.DataTokenAttributeDefKey.attributeName]
                = attributeDef.AttributeName;

            dataRow[DataTokenConstants.DataTokenAttributeDefKey.referenceGroupVersion]
                = attributeDef.ReferenceGroupVersion;

            if (attributeDef.AttributeDataType == DataTokenAttributeDefinition.DataType.Numeric)
            {
                dataRow[DataTokenConstants.DataTokenAttributeDefKey.dataType]
                    = (int)DataTokenConstants.DataType.numeric;
            }
            else if (attributeDef.AttributeDataType == DataTokenAttributeDefinition.DataType.SetOfPoints)
            {
                dataRow[DataTokenConstants.DataTokenAttributeDefKey.dataType]
                    = (int)DataTokenConstants.DataType.setOfPoints;
            }
            else if (attributeDef.AttributeDataType == DataTokenAttributeDefinition.DataType.Colour)
            {
                dataRow[DataTokenConstants.DataTokenAttributeDefKey.dataType]
                    = (int)DataTokenConstants.DataType.colour;
            }
            else if (attributeDef.AttributeDataType == DataTokenAttributeDefinition.DataType.DateTime)
            {
                dataRow[DataTokenConstants.DataTokenAttributeDefKey.dataType]
                    = (int)DataTokenConstants.DataType.dateTime;
            }
            else if (attributeDef.AttributeDataType == DataTokenAttributeDefinition.DataType.ActiveList)
            {
                dataRow[DataTokenConstants.DataTokenAttributeDefKey.dataType]
                    = (int)DataTokenConstants.DataType.activeList;
            }
            else if (attributeDef.AttributeDataType == DataTokenAttributeDefinition.DataType.Image)
            {
                dataRow[DataTokenConstants.DataTokenAttributeDefKey.dataType]
                    = (int)DataTokenConstants.DataType.image;
            }
            else
            {
                dataRow[DataTokenConstants.DataTokenAttributeDefKey.dataType]
                    = (int)DataTokenConstants.DataType.text;
            }

            dataRow[DataTokenConstants.DataTokenAttributeDefKey.lookupType]
                = attributeDef.AttributeLookupType;

            dataRow[DataTokenConstants.DataTokenAttributeDefKey.associatedDataTokenGroup]
                = attributeDef.AssociatedDataTokenGroupName;

            dataRow[DataTokenConstants.DataTokenAttributeDefKey.associatedActiveList]
                = attributeDef.AssociatedActiveListName;

            dataRow[DataTokenConstants.DataTokenAttributeDefKey.numericMinimum]
                = attributeDef.NumericMinimum;

            dataRow[DataTokenConstants.DataTokenAttributeDefKey.numericMaximum]
                = attributeDef.NumericMaximum;

            dataRow[DataTokenConstants.DataTokenAttributeDefKey.numericDecimalPlaces]
                = attributeDef.NumericDecimalPlaces;

            // The numeric default column is written first and then overwritten below for Colour
            // and DateTime, which reuse it.
            dataRow[DataTokenConstants.DataTokenAttributeDefKey.numericDefaultValue]
                = attributeDef.NumericDefaultValue;

            dataRow[DataTokenConstants.DataTokenAttributeDefKey.numericInterval]
                = attributeDef.NumericInterval;

            dataRow[DataTokenConstants.DataTokenAttributeDefKey.textDefaultValue]
                = attributeDef.TextDefaultValue;

            if (attributeDef.AttributeDataType == DataTokenAttributeDefinition.DataType.Colour)
            {

                dataRow[DataTokenConstants.DataTokenAttributeDefKey.numericDefaultValue]
                    = attributeDef.DefaultColourValue.ToArgb();
            }

            if (attributeDef.AttributeDataType == DataTokenAttributeDefinition.DataType.DateTime)
            {

                // Stored as UTC ticks. GetAttributeDefinition turns these back into local time.
                dataRow[DataTokenConstants.DataTokenAttributeDefKey.numericDefaultValue]
                    = attributeDef.DefaultDateTimeValue.ToUniversalTime().Ticks;
            }

            if (attributeDef.IsDynamicAttribute)
            {
                dataRow[DataTokenConstants.DataTokenAttributeDefKey.isDynamicAttribute]
                    = DataTokenConstants.booleanTrue;
            }
            else
            {
                dataRow[DataTokenConstants.DataTokenAttributeDefKey.isDynamicAttribute]
                    = DataTokenConstants.booleanFalse;
            }

            if (attributeDef.AllowFreeFormEntry)
            {
                dataRow[DataTokenConstants.DataTokenAttributeDefKey.allowFreeFormEntry]
                    = DataTokenConstants.booleanTrue;
            }
            else
            {
                dataRow[DataTokenConstants.DataTokenAttributeDefKey.allowFreeFormEntry]
                    = DataTokenConstants.booleanFalse;
            }
            if (attributeDef.ValidateFreeFormEntry)
            {
                dataRow[DataTokenConstants.DataTokenAttributeDefKey.validateFreeFormEntry]
                    = DataTokenConstants.booleanTrue;
            }
            else
            {
                dataRow[DataTokenConstants.DataTokenAttributeDefKey.validateFreeFormEntry]
                    = DataTokenConstants.booleanFalse;
            }
            m_objectDataSet.Tables[attrDefTableName].Rows.Add(dataRow);

            // The cache is updated here because the definition table was changed directly rather
            // than reloaded through InitialiseDataSetKeys.
            if (!m_supportedAttributeNames.Contains(attributeDef.AttributeName))
            {
                m_supportedAttributeNames.Add(attributeDef.AttributeName);
            }
            return true;
        }
        private DataTable CreateMetaDataTable()
        {
            // This name is the one the import looks for. Both places must keep the same spelling.
            DataTable metaDataTable = new DataTable("RerefernceGroupMetaData");
            metaDataTable.Columns.Add(new DataColumn("ReferenceGroupName", Type.GetType("System.String")));
            metaDataTable.Columns.Add(new DataColumn("ReferenceGroupType", Type.GetType("System.String")));
            metaDataTable.Columns.Add(new DataColumn("ReferenceGroupVersion", Type.GetType("System.Int64")));
            metaDataTable.Columns.Add(new DataColumn("ReferenceGroupLastUpdate", Type.GetType("System.DateTime")));
            DataRow metaDataRow = metaDataTable.NewRow();

            metaDataRow["ReferenceGroupName"] = m_referenceGroupName;
            metaDataRow["ReferenceGroupType"] = DataTokenConstants.GroupTypeDescription;
            metaDataRow["ReferenceGroupVersion"] = m_referenceGroupVersion;
            metaDataRow["ReferenceGroupLastUpdate"] = this.m_lastUpdateDate;

            metaDataTable.Rows.Add(metaDataRow);
            return metaDataTable;
        }

        public void AddActiveList(string activeListName)
        {
            string activeListDefTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.activeListsDefinition,
                m_referenceGroupName);
            if (m_objectDataSet.Tables.Contains(activeListDefTableName))
            {
                DataRow dataRow = m_objectDataSet.Tables[activeListDefTableName].NewRow();
                dataRow[DataTokenConstants.DataTokenActiveListKey.referenceGroupVersion] = m_referenceGroupVersion;
                dataRow[DataTokenConstants.DataTokenActiveListKey.activeListName] = activeListName;
                m_objectDataSet.Tables[activeListDefTableName].Rows.Add(dataRow);
            }
        }

        public void GetActiveListNames(ref ArrayList activeListNames)
        {
            // Stays null when the active list definition table is missing. Callers test for null.
            activeListNames = null;
            string activeListDefTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.activeListsDefinition,
                m_referenceGroupName);
            if (m_objectDataSet.Tables.Contains(activeListDefTableName))
            {
                activeListNames = new ArrayList();
                for (int loop = 0; loop < m_objectDataSet.Tables[activeListDefTableName].Rows.Count; loop++)
                {
                    activeListNames.Add(m_objectDataSet.Tables[activeListDefTableName].Rows[loop][DataTokenConstants.DataTokenActiveListKey.activeListName].ToString());
                }
            }
        }

        public bool GetActiveListContents(string activeListName, out List<string> contents)
        {
            contents = new List<string>();
            SortedList contentList = new SortedList();
            // The SortedList overload returns keys only, so the list is sorted by key, which is
            // the token code.
            if (!GetActiveListContents(activeListName, ref contentList))
            {
                return false;
            }
            foreach (string key in contentList.Keys)
            {
                contents.Add(key);
            }
            return true;
        }

        public bool GetActiveListContents(string activeListName, ref SortedList contents)
        {
            bool foundList = false;
            contents = null;
            ArrayList activeListNames = null;
            GetActiveListNames(ref activeListNames);
            if (activeListNames != null)
            {
                if (activeListNames.Contains(activeListName))
                {
                    string activeListContentTableName = DataTokenConstants.GetTableName(
                        DataTokenConstants.DataTokenGroupTable.activeListContents,
                        m_referenceGroupName);
                    string localisedDescriptionTableName = DataTokenConstants.GetTableName(
                        DataTokenConstants.DataTokenGroupTable.localisedDescription,
                        m_referenceGroupName);
                    string masterTableName = DataTokenConstants.GetTableName(
                        DataTokenConstants.DataTokenGroupTable.masterTable,
                        m_referenceGroupName);


                    if (m_objectDataSet.Tables.Contains(activeListContentTableName) &&
                        m_objectDataSet.Tables.Contains(localisedDescriptionTableName) &&
                        m_objectDataSet.Tables.Contains(masterTableName))
                    {
                        string expression = DataTokenConstants.DataTokenActiveListContentKey.activeListName + " = " + "'" + EscapeFilterValue(activeListName) + "'";
                        DataRow[] listContentsDataRows = m_objectDataSet.Tables[activeListContentTableName].Select(expression);
                        if (listContentsDataRows != null)
                        {
                            string tokenCodeSelect = "";
                            
                            contents = new SortedList();

                            // An empty list still counts as found and returns an empty SortedList.
                            if (listContentsDataRows.Length > 0)
                            {
                                // Builds a filter of the form "tokenId IN ( '3', '7' )", with one
                                // quoted entry per list row. The same clause is reused in the
                                // localised description filter.
                                tokenCodeSelect = DataTokenConstants.DataTokenMasterTableKey.tokenId + " IN ( '";
                                for (int loop = 0; loop < listContentsDataRows.Length; loop++)
                                {
                                    tokenCodeSelect += listContentsDataRows[loop][DataTokenConstants.DataTokenActiveListContentKey.tokenId].ToString() + "'";
                                    if (loop < listContentsDataRows.Length - 1)
                                    {
                                        tokenCodeSelect += ", '";
                                    }
                                }
                                tokenCodeSelect += " )";

                                DataRow[] tokenCodeDataRows = m_objectDataSet.Tables[masterTableName].Select(tokenCodeSelect);
                                int nMasterRows = tokenCodeDataRows.Length;

                                // The culture name is not escaped. It is placed in the filter as
                                // it stands.
                                string localeKeyValue = LocalMachineInformation.CurrentCulture;
                                string localeExpresion = 
                                    DataTokenConstants.DataTokenDescriptionKey.locale + " = '" 
                                    + localeKeyValue + "' and " + tokenCodeSelect;

                                DataRow[] tokenCodeDataRows2 = m_objectDataSet.Tables[localisedDescriptionTableName].Select(localeExpresion);
                                if (tokenCodeDataRows2.Length > 0)
                                {
                                    for (int loop = 0; loop < tokenCodeDataRows2.Length; loop++)
                                    {
                                        string tokenId = tokenCodeDataRows2[loop][DataTokenConstants.DataTokenDescriptionKey.tokenId].ToString();
                                        string tokenCode = Array.Find(tokenCodeDataRows, row => row[DataTokenConstants.DataTokenMasterTableKey.tokenId].ToString() == tokenId)[DataTokenConstants.DataTokenMasterTableKey.tokenCode].ToString();
                                        if (!contents.ContainsKey(tokenCode))
                                        {
                                            contents.Add(tokenCode, tokenCodeDataRows2[loop][DataTokenConstants.DataTokenDescriptionKey.description].ToString());
                                        }
                                    }
                                }
                                // The fallback runs only when some tokens lacked a description for
                                // the current culture. It fills in their default descriptions.
                                if (contents.Count != nMasterRows)
                                {
                                    for (int loop = 0; loop < nMasterRows; loop++)
                                    {
                                        string tokenCode = tokenCodeDataRows[loop][DataTokenConstants.DataTokenMasterTableKey.tokenCode].ToString();
                                        if (!contents.ContainsKey(tokenCode))
                                        {
                                            contents.Add(tokenCode, tokenCodeDataRows[loop][DataTokenConstants.DataTokenMasterTableKey.defaultDescription].ToString());
                                        }
                                    }
                                }
                            }
                            foundList = true;
                        }
                    }
                }
            }
            return foundList;
        }

        public void GetSupportedAttributeNames(ref ArrayList attributeNames)
        {
            attributeNames = m_supportedAttributeNames;
        }

        public void GetSupportedDynamicAttributeNames(ref ArrayList attributeNames)
        {
            attributeNames = new ArrayList();
        }

        public void GetSupportedStaticAttributeNames(ref ArrayList attributeNames)
        {
        }

        public void GetAllTokenCodes(out List<string> tokenCodes)
        {
            tokenCodes = new List<string>();
            ArrayList codesAsArrayList=null;
            GetAllTokenCodes(out codesAsArrayList);
            // The ArrayList overload always returns a list, possibly empty, so no null check is
            // needed.
            foreach (string code in codesAsArrayList)
                tokenCodes.Add(code);
        }

        public void GetAllTokenCodes(out ArrayList tokenCodes)
        {
            tokenCodes = new ArrayList();
            if (m_objectDataSet == null)
            {
                return;
            }
            try
            {
                string masterTableName = DataTokenConstants.GetTableName(
                    DataTokenConstants.DataTokenGroupTable.masterTable,
                    m_referenceGroupName);

                DataTable dataTable = m_objectDataSet.Tables[masterTableName];
                String tmpTokenCode="";
                foreach (DataRow row in dataTable.Rows)
                {
                    tmpTokenCode = row[DataTokenConstants.DataTokenMasterTableKey.tokenCode].ToString();
                    tokenCodes.Add(tmpTokenCode);
                }

                
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("Error reading token codes: " + ex.Message);
                throw ex;
            }
        }

        public void GetAllTokenObjects(ref ArrayList tokenObjects)
        {
            ArrayList tokenCodes = null;
            GetAllTokenCodes(out tokenCodes);
            IDataToken token = null;
            tokenObjects = new ArrayList();

            foreach (string code in tokenCodes)
            {
                if (GetTokenObject(code, out token))
                {
                    tokenObjects.Add(token);
                }
            }
        }

        /// <summary>
        /// Retrieve the attribute data type for the attribute name in this referenceGroupVersion
        /// </summary>
        /// <param name="attributeName"></param>
        public int GetAttributeDataType(string attributeName)
        {
            int retVal = 0;

            string attrDefTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.attributeDefinition,
                m_referenceGroupName);

            DataTable attributeDefinitionTable = m_objectDataSet.Tables[attrDefTableName];
            // Find needs the two-part key set in InitialiseDataSetKeys, with version first. A
            // missing definition returns 0.
            DataRow foundRow = attributeDefinitionTable.Rows.Find(new object[] { this.m_referenceGroupVersion, attributeName });
            if(foundRow != null)
            {
                retVal = Convert.ToInt32(foundRow[DataTokenConstants.DataTokenAttributeDefKey.dataType]) ;
            }
            return retVal;
        }

        public bool GetTokenObject(string tokenCode, out IDataToken token)
        {
            bool foundToken = false;
            token = null;
            if (m_objectDataSet == null)
            {
                return false;
            }

            string masterTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.masterTable,
                m_referenceGroupName);

            DataTable masterTable = m_objectDataSet.Tables[masterTableName];

            string tkCode = tokenCode;
            // Quotes are doubled for the filter literal. The token is still built with the
            // original code.
            if (tokenCode.Contains("'"))
            {
                tkCode = tokenCode.Replace("'", "''");
            }

            string selectExpresion = DataTokenConstants.DataTokenMasterTableKey.tokenCode +
                " = '" + tkCode + "'";
            DataRow[] masterRows = masterTable.Select(selectExpresion);

            if (masterRows.GetLength(0) > 0)
            {
                foundToken = true;

                long tokenId = Convert.ToInt64(masterRows[0][DataTokenConstants.DataTokenMasterTableKey.tokenId]);
                string defaultDescription = masterRows[0][DataTokenConstants.DataTokenMasterTableKey.defaultDescription].ToString();
                string defaultAbbreviation =
                    masterRows[0][DataTokenConstants.DataTokenMasterTableKey.defaultAbbreviation].ToString();
                token = this.CreateDataTokenObject(tokenCode, tokenId,
                    m_referenceGroupName, defaultDescription,
                    defaultAbbreviation,m_referenceGroupVersion);

                // Descriptions are read first, then attribute values, then list membership. Each
                // step fills a different part of the same token.
                ReadLocalisedDescriptionDetails(ref token, tokenId);
                ReadStaticAttributeValues(ref token, tokenId);
                ReadActiveListDetails(ref token, tokenId);

            }
            return foundToken;
        }

        public void StoreTokenObject(IDataToken token)
        {
            DataRow objectRow = null;
            // The update time is stamped before the checks, so a token that is rejected still
            // moves the checksum.
            this.m_lastUpdateDate = DateTime.Now;
            if (m_objectDataSet == null)
            {
                return;
            }
            // A token from another group or version is ignored, which keeps rows of this group's
            // tables on a single version.
            if (token.TokenGroupName != m_referenceGroupName ||
                token.TokenGroupVersion != m_referenceGroupVersion)
            {
                return;
            }

            string metadataTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.metadataTable,
                m_referenceGroupName);
            DataTable metadataTable = m_objectDataSet.Tables[metadataTableName];
            if (metadataTable.Rows.Count > 0)
            {
                metadataTable.Rows[0][DataTokenConstants.DataTokenMetadataKey.lastUpdateDateTime]
                    = m_lastUpdateDate.ToUniversalTime();
            }
            else
            {
                objectRow = metadataTable.NewRow();
                objectRow[DataTokenConstants.DataTokenMetadataKey.referenceGroupVersion]
                    = m_referenceGroupVersion;
                this.m_lastUpdateDate = DateTime.Now;
                objectRow[DataTokenConstants.DataTokenMetadataKey.lastUpdateDateTime]
                    = m_lastUpdateDate.ToUniversalTime();
                metadataTable.Rows.Add(objectRow);
            }

            string masterTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.masterTable,
                m_referenceGroupName);

            DataTable masterTable = m_objectDataSet.Tables[masterTableName];

            string selectExpresion = DataTokenConstants.DataTokenMasterTableKey.tokenCode +
                " = '" + EscapeFilterValue(token.TokenCode) + "'";

            // Every row with this code is removed, so at most one master row per code remains
            // after storing.
            DataRow[] toRemove = masterTable.Select(selectExpresion);
            foreach (DataRow x in toRemove)
            {
                masterTable.Rows.Remove(x);
            }

            objectRow = masterTable.NewRow();
            objectRow[DataTokenConstants.DataTokenMasterTableKey.tokenCode] = token.TokenCode;
            objectRow[DataTokenConstants.DataTokenMasterTableKey.tokenId] = token.TokenId;
            objectRow[DataTokenConstants.DataTokenMasterTableKey.defaultDescription] = token.DefaultDescription;
            objectRow[DataTokenConstants.DataTokenMasterTableKey.defaultAbbreviation] = token.DefaultAbbreviation;
            objectRow[DataTokenConstants.DataTokenMasterTableKey.referenceGroupVersion] = token.TokenGroupVersion;
            masterTable.Rows.Add(objectRow);

            //Write the Localised Description Details
            WriteLocalisedDescriptionDetails(token);

            //Write the Static Attribute Detail
            WriteStaticAttributeValues(token);

            //Write the Active List Content    
            WriteActiveListDetails(token);
        }

        public long Checksum
        {
            get
            {
                // The checksum changes whenever the update time changes. It is compared as UTC
                // ticks, so it does not depend on the time zone.
                return m_lastUpdateDate.ToUniversalTime().Ticks;
            }
        }

        public bool GetAllAttributeDefinitions(out List<DataTokenAttributeDefinition> attributesDefinitions)
        {
            string attrDefTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.attributeDefinition,
                m_referenceGroupName);
            bool retVal = false;
            attributesDefinitions = new List<DataTokenAttributeDefinition>();
            if (m_objectDataSet.Tables.Contains(attrDefTableName))
            {
                for (int loop = 0; loop < m_objectDataSet.Tables[attrDefTableName].Rows.Count; loop++)
                {
                    DataTokenAttributeDefinition attributeDef = null;
                    // The returned flag is ignored. A name that matches no definition adds a null
                    // entry.
                    GetAttributeDefinition(m_objectDataSet.Tables[attrDefTableName].Rows[loop][DataTokenConstants.DataTokenAttributeDefKey.attributeName].ToString(), out attributeDef);
                    attributesDefinitions.Add(attributeDef);
                }
                retVal = true;
            }
            return retVal;
        }
        #endregion

        private void WriteActiveListDetails(IDataToken token)
        {

            string activeListTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.activeListContents,
                m_referenceGroupName);

            DataTable activeListContent = m_objectDataSet.Tables[activeListTableName];

            string selectExpresion = DataTokenConstants.DataTokenActiveListContentKey.tokenId +
                " = " + token.TokenId.ToString();

            DataRow[] acLRows = activeListContent.Select(selectExpresion);
            foreach (DataRow T in acLRows)
            {
                activeListContent.Rows.Remove(T);
            }

            ArrayList activeLists;
            DataRow objectRow;
            token.GetContainingActiveLists(out activeLists);
            foreach (string listName in activeLists)
            {
                objectRow = activeListContent.NewRow();
                objectRow[DataTokenConstants.DataTokenActiveListContentKey.activeListName] = listName;
                objectRow[DataTokenConstants.DataTokenActiveListContentKey.tokenId] = token.TokenId;
                objectRow[DataTokenConstants.DataTokenActiveListContentKey.referenceGroupVersion] = token.TokenGroupVersion;

                activeListContent.Rows.Add(objectRow);
            }
        }

        private void WriteStaticAttributeValues(IDataToken token)
        {
            string staticAttrTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.staticAttributeValue,
                m_referenceGroupName);
            DataTable staticAttributeValue = m_objectDataSet.Tables[staticAttrTableName];

            string pointSetTableName = DataTokenConstants.GetTableName(
                    DataTokenConstants.DataTokenGroupTable.pointSet,
                    m_referenceGroupName);
            DataTable pointSetTable = m_objectDataSet.Tables[pointSetTableName];

            // Token id and version are compared as quoted strings, which the DataView filter
            // converts to each column's type. The same filter is used for the static value, point
            // set and image tables, so all three need columns with these names.
            string selectExpresion = DataTokenConstants.DataTokenAttributeValueKey.tokenId +
                " = '" + token.TokenId +
                "' and " + DataTokenConstants.DataTokenAttributeDefKey.referenceGroupVersion +
                " = '" + token.TokenGroupVersion + "'";

            DataRow[] attrRows = staticAttributeValue.Select(selectExpresion);
            foreach (DataRow T in attrRows)
            {
                staticAttributeValue.Rows.Remove(T);
            }


            //Add setpoint removal 
            DataRow[] setPointRows = pointSetTable.Select(selectExpresion);
            // Old points and images are removed before the new ones are written. Otherwise the
            // three-part primary keys on the static and image tables would reject the new rows.
            foreach (DataRow setPointRow in setPointRows)
            {
                pointSetTable.Rows.Remove(setPointRow);
            }

            // Add image table removal
            string imageTableName = DataTokenConstants.GetTableName(
                    DataTokenConstants.DataTokenGroupTable.imageData,
                    m_referenceGroupName);
            DataTable imageTable = m_objectDataSet.Tables[imageTableName];
            DataRow[] imageDataRows = imageTable.Select(selectExpresion);

            foreach (DataRow imageDataRow in imageDataRows)
            {
                imageTable.Rows.Remove(imageDataRow);
            }

            SortedList textValues = null;
            token.GetTextAttributeValues(out textValues);

            for (int loop = 0; loop < textValues.Count; loop++)
            {
                DataRow objectRow = staticAttributeValue.NewRow();
                objectRow[DataTokenConstants.DataTokenAttributeValueKey.attributeName] = textValues.GetKey(loop);
                objectRow[DataTokenConstants.DataTokenAttributeValueKey.textValue] = textValues.GetByIndex(loop);
                objectRow[DataTokenConstants.DataTokenAttributeValueKey.tokenId] = token.TokenId;
                objectRow[DataTokenConstants.DataTokenAttributeValueKey.referenceGroupVersion] = token.TokenGroupVersion;
                staticAttributeValue.Rows.Add(objectRow);
            }

            SortedList numericValues = null;
            token.GetNumericAttributeValues(out numericValues);

            for (int loop = 0; loop < numericValues.Count; loop++)
            {
                DataRow objectRow = staticAttributeValue.NewRow();
                objectRow[DataTokenConstants.DataTokenAttributeValueKey.attributeName] = numericValues.GetKey(loop);
                objectRow[DataTokenConstants.DataTokenAttributeValueKey.numericValue] = numericValues.GetByIndex(loop);
                objectRow[DataTokenConstants.DataTokenAttributeValueKey.tokenId] = token.TokenId;
                objectRow[DataTokenConstants.DataTokenAttributeValueKey.referenceGroupVersion] = token.TokenGroupVersion;
                staticAttributeValue.Rows.Add(objectRow);
            }

            SortedList dateTimeValues = null;
            token.GetDateTimeAttributeValues(out dateTimeValues);

            for (int loop = 0; loop < dateTimeValues.Count; loop++)
            {
                DataRow objectRow = staticAttributeValue.NewRow();
                objectRow[DataTokenConstants.DataTokenAttributeValueKey.attributeName] = dateTimeValues.GetKey(loop);
                // Date values arrive as local-time ticks. They are stored as UTC ticks, and
                // ReadStaticAttributeValues reverses this with DateTimeKind.Utc and ToLocalTime.
                // For example, 10:00 local time at UTC+2 is stored as the ticks for 08:00.
                DateTime tempDate = DateTime.SpecifyKind(new DateTime(Convert.ToInt64(dateTimeValues.GetByIndex(loop))), DateTimeKind.Local);
                objectRow[DataTokenConstants.DataTokenAttributeValueKey.numericValue] = tempDate.ToUniversalTime().Ticks;
                objectRow[DataTokenConstants.DataTokenAttributeValueKey.tokenId] = token.TokenId;
                objectRow[DataTokenConstants.DataTokenAttributeValueKey.referenceGroupVersion] = token.TokenGroupVersion;
                staticAttributeValue.Rows.Add(objectRow);
            }

            SortedList colourValues = null;
            token.GetColourAttributeValues(out colourValues);

            for (int loop = 0; loop < colourValues.Count; loop++)
            {
                DataRow objectRow = staticAttributeValue.NewRow();
                objectRow[DataTokenConstants.DataTokenAttributeValueKey.attributeName] = colourValues.GetKey(loop);
                // Colour values are stored as ARGB integers in the numeric column. On reading,
                // they are rebuilt with Color.FromArgb.
                objectRow[DataTokenConstants.DataTokenAttributeValueKey.numericValue] = colourValues.GetByIndex(loop);
                objectRow[DataTokenConstants.DataTokenAttributeValueKey.tokenId] = token.TokenId;
                objectRow[DataTokenConstants.DataTokenAttributeValueKey.referenceGroupVersion] = token.TokenGroupVersion;
                staticAttributeValue.Rows.Add(objectRow);
            }

            SortedList<string, SortedList<long, Point3D>> point3DValueList;
            token.GetPoint3DAttributeValues(out point3DValueList);

            string[] listKeys = new string[point3DValueList.Keys.Count];
            point3DValueList.Keys.CopyTo(listKeys, 0);

            for (int loop = 0; loop < listKeys.Length; loop++)
            {
                // A point-set attribute keeps a placeholder row in the static table, with no text
                // or numeric value. The points themselves go in the point-set table, one row per
                // sequence number.
                DataRow objectRow = staticAttributeValue.NewRow();
                objectRow[DataTokenConstants.DataTokenAttributeValueKey.attributeName] = listKeys[loop];
                objectRow[DataTokenConstants.DataTokenAttributeValueKey.tokenId] = token.TokenId;
                objectRow[DataTokenConstants.DataTokenAttributeValueKey.referenceGroupVersion] = token.TokenGroupVersion;
                staticAttributeValue.Rows.Add(objectRow);

                // add the set point data 
                SortedList<long, Point3D> seqPointSet = point3DValueList[listKeys[loop]];
                long[] seqNumbers = new long[seqPointSet.Keys.Count];
                seqPointSet.Keys.CopyTo(seqNumbers, 0);
                for (int i = 0; i < seqNumbers.Length; i++)
                {
                    DataRow setPointRow = pointSetTable.NewRow();
                    setPointRow[DataTokenConstants.DataTokenPointSetTableKey.attributeName] = listKeys[loop];
                    setPointRow[DataTokenConstants.DataTokenPointSetTableKey.tokenId] = token.TokenId;
                    setPointRow[DataTokenConstants.DataTokenPointSetTableKey.referenceGroupVersion] = token.TokenGroupVersion;
                    long seqNum = seqNumbers[i];
                    setPointRow[DataTokenConstants.DataTokenPointSetTableKey.seqNumber] = seqNum;
                    setPointRow[DataTokenConstants.DataTokenPointSetTableKey.pointXCoord] = seqPointSet[seqNum].XCoordinate;
                    setPointRow[DataTokenConstants.DataTokenPointSetTableKey.pointYCoord] = seqPointSet[seqNum].YCoordinate;
                    setPointRow[DataTokenConstants.DataTokenPointSetTableKey.pointZCoord] = seqPointSet[seqNum].ZCoordinate;
                    pointSetTable.Rows.Add(setPointRow);
                }
            }
            // add image data
            SortedList<string, Bitmap> imageSet;
            token.GetImageAttributeValues(out imageSet);

            foreach (KeyValuePair<string, Bitmap> pair in imageSet)
            {
                // An image attribute also keeps a placeholder static row. The reader looks for
                // this row before it reads from the image table.
                DataRow row = staticAttributeValue.NewRow();
                Bitmap image = pair.Value;

                row[DataTokenConstants.DataTokenAttributeValueKey.attributeName] = pair.Key;
                row[DataTokenConstants.DataTokenAttributeValueKey.tokenId] = token.TokenId;
                row[DataTokenConstants.DataTokenAttributeValueKey.referenceGroupVersion] = token.TokenGroupVersion;

                staticAttributeValue.Rows.Add(row);

                byte[] imageByteData;
                BitmapHelper.RetrieveBitmapByteData(image, out imageByteData);

                DataRow imageRow = imageTable.NewRow();
                imageRow[DataTokenConstants.DataTokenAttributeValueKey.referenceGroupVersion] = token.TokenGroupVersion;
                imageRow[DataTokenConstants.DataTokenAttributeValueKey.attributeName] = pair.Key;
                imageRow[DataTokenConstants.DataTokenAttributeValueKey.tokenId] = token.TokenId;
                imageRow[DataTokenConstants.DataTokenAttributeValueKey.imageData] = imageByteData;
                imageRow[DataTokenConstants.DataTokenAttributeValueKey.imageHeight] = image.Height;
                imageRow[DataTokenConstants.DataTokenAttributeValueKey.imageWidth] = image.Width;
                // Pixel format, height and width are stored so that the raw bytes can be turned
                // back into a Bitmap by ConvertByteArrayToBitmap.
                imageRow[DataTokenConstants.DataTokenAttributeValueKey.pixelFormat] = BitmapHelper.ConvertPixelToInt(image.PixelFormat);
                imageTable.Rows.Add(imageRow);

            }
        }

        private void WriteLocalisedDescriptionDetails(IDataToken token)
        {
            string localisedDescriptionName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.localisedDescription,
                m_referenceGroupName);

            DataTable localisedDescription = m_objectDataSet.Tables[localisedDescriptionName];
            string selectExpresion = DataTokenConstants.DataTokenDescriptionKey.tokenId +
                " = " + token.TokenId.ToString();

            DataRow[] descRows = localisedDescription.Select(selectExpresion);
            foreach (DataRow T in descRows)
            {
                localisedDescription.Rows.Remove(T);
            }

            SortedList<string, string> descriptions = null;
            token.GetDescriptionsDictionary(out descriptions);
            string[] localesArray = new string[descriptions.Keys.Count];
            descriptions.Keys.CopyTo(localesArray, 0);

            for (int loop = 0; loop < localesArray.Length; loop++)
            {
                DataRow objectRow = localisedDescription.NewRow();
                objectRow[DataTokenConstants.DataTokenDescriptionKey.locale] = localesArray[loop];
                objectRow[DataTokenConstants.DataTokenDescriptionKey.description] = descriptions[localesArray[loop]];
                objectRow[DataTokenConstants.DataTokenDescriptionKey.tokenId] = token.TokenId;
                objectRow[DataTokenConstants.DataTokenDescriptionKey.referenceGroupVersion] = token.TokenGroupVersion;
                string abbr = "";
                token.GetTokenAbbreviation(localesArray[loop], out abbr);
                // Each locale row takes its abbreviation from the token at the same time as its
                // description. A locale that has only an abbreviation and no description is never
                // written.
                objectRow[DataTokenConstants.DataTokenDescriptionKey.abbreviation] = abbr;
                localisedDescription.Rows.Add(objectRow);
            }
        }

        /// <summary>
        /// Returns the selection criteria used to retrieve the ActiveListDetails from the activeListContents.
        /// </summary>
        /// <param name="token"></param>
        /// <param name="tokenId"></param>
        private string ReadActiveListDetails(ref IDataToken token, long tokenId)
        {
            string activeListTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.activeListContents,
                m_referenceGroupName);

            DataTable activeListContent = m_objectDataSet.Tables[activeListTableName];

            string selectExpresion = DataTokenConstants.DataTokenActiveListContentKey.tokenId +
                " = " + tokenId.ToString();

            DataRow[] acLRows = activeListContent.Select(selectExpresion);
            string listName = "";
            foreach (DataRow r in acLRows)
            {
                listName = r[DataTokenConstants.DataTokenActiveListContentKey.activeListName].ToString();
                token.AddToActiveList(listName);
            }
            // The filter string is returned only for the caller's use; the read has already been
            // applied to the token.
            return selectExpresion;
        }

        /// <summary>
        /// Returns the selection criteria that was used to retrieve the points from the point table
        /// </summary>
        /// <param name="token"></param>
        /// <param name="tokenId"></param>
        /// <param name="attributeName"></param>
        private string ReadSetPointDetails(ref IDataToken token, long tokenId, string attributeName)
        {
            string pointTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.pointSet,
                m_referenceGroupName);

            string expression = DataTokenConstants.DataTokenPointSetTableKey.tokenId +
                             " = '" + tokenId.ToString() +
                             "' and " + DataTokenConstants.DataTokenAttributeDefKey.attributeName +
                             " = '" + EscapeFilterValue(attributeName) + "'";

            string sortBy = DataTokenConstants.DataTokenPointSetTableKey.seqNumber + " ASC";

            DataTable pointSetTable = m_objectDataSet.Tables[pointTableName];

            // Rows come back sorted by sequence number. The SortedList would order them anyway.
            DataRow[] foundRows = pointSetTable.Select(expression, sortBy);

            SortedList<long, Point3D> points = new SortedList<long, Point3D>();

            foreach (DataRow row in foundRows)
            {
                // Duplicate sequence numbers break the rule that each point in a set has its own
                // number. The whole read is aborted rather than a point being silently dropped.
                if (points.ContainsKey(Convert.ToInt64(row[DataTokenConstants.DataTokenPointSetTableKey.seqNumber])))
                {
                    throw new Exception("Point List Primary key violated.");
                }
                points.Add(Convert.ToInt64(row[DataTokenConstants.DataTokenPointSetTableKey.seqNumber]),
                    new Point3D( Convert.ToDouble(row[DataTokenConstants.DataTokenPointSetTableKey.pointXCoord]),
                    Convert.ToDouble(row[DataTokenConstants.DataTokenPointSetTableKey.pointYCoord]),
                    Convert.ToDouble(row[DataTokenConstants.DataTokenPointSetTableKey.pointZCoord])));
            }
            token.SetAttributeValue(attributeName, points);
            return expression;
        }

        private void ReadStaticAttributeValues(ref IDataToken token, long tokenId)
        {
            string staticValueTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.staticAttributeValue,
                m_referenceGroupName);
            DataTable staticAttributeValue = m_objectDataSet.Tables[staticValueTableName];

            string attributeDefTableName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.attributeDefinition,
                m_referenceGroupName);
            DataTable attributeDefinitionTable = m_objectDataSet.Tables[attributeDefTableName];

            DataRow[] attrDefRows = attributeDefinitionTable.Select();
            string textValue = "";
            double numericValue = 0.0;
            string attributeName = "";
            int dataType = 0;
            DateTime dateTimeValue = DateTime.MinValue;
            Color colourValue = Color.Empty;
            Bitmap image = null;
            foreach (DataRow attrRow in attrDefRows)
            {
                image = null;
                colourValue = Color.Empty;
                dateTimeValue = DateTime.MinValue;
               attributeName = attrRow[DataTokenConstants.DataTokenAttributeDefKey.attributeName].ToString();
                dataType = Convert.ToInt32(attrRow[DataTokenConstants.DataTokenAttributeDefKey.dataType]);
                // The lookup key order is version, attribute name, token id, matching the primary
                // key set in InitialiseDataSetKeys. The token id is passed as a string, and Find
                // converts it to the column type.
                DataRow foundRow = staticAttributeValue.Rows.Find(new object[] { m_referenceGroupVersion, attributeName, tokenId.ToString() });

                // Values start at the definition defaults. A stored value row replaces them.
                textValue = attrRow[DataTokenConstants.DataTokenAttributeDefKey.textDefaultValue].ToString();
                if (attrRow[DataTokenConstants.DataTokenAttributeDefKey.numericDefaultValue] == DBNull.Value)
                {
                    numericValue = 0.0;
                }
                else
                {
                    numericValue = Convert.ToDouble(attrRow[DataTokenConstants.DataTokenAttributeDefKey.numericDefaultValue]);
                }
                if (foundRow != null)
                {
                    textValue = foundRow[DataTokenConstants.DataTokenAttributeValueKey.textValue].ToString();

                    // When a value row exists but its numeric field is null, the result is 0
                    // rather than the definition default.
                    if (foundRow[DataTokenConstants.DataTokenAttributeValueKey.numericValue] == DBNull.Value)
                    {
                        numericValue = 0.0;
                    }
                    else
                    {
                        numericValue = Convert.ToDouble(foundRow[DataTokenConstants.DataTokenAttributeValueKey.numericValue]);
                    }
                }

                // Colour and date values come from the stored value, else from the definition
                // default; with neither they stay Empty and MinValue.
                if (foundRow != null || attrRow[DataTokenConstants.DataTokenAttributeDefKey.numericDefaultValue] != DBNull.Value)
                {
                    if (dataType == (int)DataTokenConstants.DataType.colour)
                    {
                        Int32 temp = Convert.ToInt32(numericValue);
                        colourValue = Color.FromArgb(temp);
                    }
                    if (dataType == (int)DataTokenConstants.DataType.dateTime)
                    {
                        long val = Convert.ToInt64(numericValue);
                        dateTimeValue = (new DateTime(val, DateTimeKind.Utc)).ToLocalTime();
                    }
                }
                if (foundRow != null)
                {
                    if (dataType == (int)DataTokenConstants.DataType.image)
                    {
                        string imageTableName = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.imageData, m_referenceGroupName);

                        // This assumes an image row exists whenever a static row exists for an
                        // image attribute. A null imageRow would throw on the next line.
                        var imageRow = m_objectDataSet.Tables[imageTableName].Rows.Find(new object[] { m_referenceGroupVersion, attributeName, tokenId.ToString() });
                        byte[] byteData = (byte[])imageRow[DataTokenConstants.DataTokenAttributeValueKey.imageData];
                        int imageHeight = Convert.ToInt32(imageRow[DataTokenConstants.DataTokenAttributeValueKey.imageHeight]);
                        int imageWidth = Convert.ToInt32(imageRow[DataTokenConstants.DataTokenAttributeValueKey.imageWidth]);
                        int nPixel = Convert.ToInt32(imageRow[DataTokenConstants.DataTokenAttributeValueKey.pixelFormat]);
                        System.Drawing.Imaging.PixelFormat pixelFormat = BitmapHelper.ConvertIntToPixelFormat(nPixel);

                        BitmapHelper.ConvertByteArrayToBitmap(byteData, imageHeight, imageWidth, pixelFormat, out image);
                    }
                }
                
                // The associated group is set before the value, because the active-list branch
                // passes the same group name.
                string associatedGroup = attrRow[DataTokenConstants.DataTokenAttributeDefKey.associatedDataTokenGroup].ToString();
                if (!String.IsNullOrEmpty(associatedGroup))
                {
                    token.SetAssociatedDataTokenGroupName(attributeName, associatedGroup);
                    
                }
                if(dataType == (int)DataTokenConstants.DataType.numeric)
                {
                    token.SetAttributeValue(attributeName, numericValue);
                }
                else if (dataType == (int)DataTokenConstants.DataType.setOfPoints)
                {
                    ReadSetPointDetails(ref token, tokenId, attributeName);
                }
                else if (dataType == (int)DataTokenConstants.DataType.colour)
                {
                    token.SetAttributeValue(attributeName, colourValue);
                }
                else if (dataType == (int)DataTokenConstants.DataType.dateTime)
                {
                    token.SetAttributeValue(attributeName, dateTimeValue);
                }
                else if (dataType == (int)DataTokenConstants.DataType.activeList)
                {

                    token.SetAttributeActivelistDetails(attributeName, associatedGroup, textValue);
                }
                else if (dataType == (int)DataTokenConstants.DataType.image)
                {

                    // An image attribute with no stored value is left unset on the token.
                    if (image != null)
                    {
                        token.SetAttributeValue(attributeName, image);
                    }

                }
                else
                {
                    token.SetAttributeValue(attributeName, textValue);
                }
            }
        }

        private void ReadLocalisedDescriptionDetails(
            ref IDataToken token, long tokenId)
        {
            string localisedDescriptionName = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.localisedDescription,
                m_referenceGroupName);

            DataTable localisedDescription = m_objectDataSet.Tables[localisedDescriptionName];

            string expression = DataTokenConstants.DataTokenDescriptionKey.tokenId +
                " = " + tokenId.ToString();
            DataRow[] descRows = localisedDescription.Select(expression);
            string locale = "";
            string description = "";
            string abbreviation = "";
            foreach (DataRow row in descRows)
            {
                locale = row[DataTokenConstants.DataTokenDescriptionKey.locale].ToString();
                description = row[DataTokenConstants.DataTokenDescriptionKey.description].ToString();
                abbreviation = row[DataTokenConstants.DataTokenDescriptionKey.abbreviation].ToString();

                token.SetTokenDescription(locale, description);
                token.SetTokenAbbreviation(locale, abbreviation);
            }
        }

        /// <summary>
        /// Turns this data token into a Reference Group Generic Object,
        /// This object contains the data items as defined by this group, can be serialised, and can
        /// then be used to construct another instance of this reference group and all its contents. 
        /// Uses: Importing and Exporting from json files. 
        /// </summary>
        /// <param name="genericRefObject"></param>
        /// <returns></returns>
        public bool ExportToReferenceGroupGenericObject(
            out ReferenceGroupGenericObject genericRefObject)
        {
            // The export works on a copy, so adding the extra metadata table never alters the live
            // data set. The copy is taken before CreateGenericParameters runs.
            DataSet dataSetCopy = m_objectDataSet.Copy();
            dataSetCopy.Tables.Add(this.CreateMetaDataTable());

            ReferenceGroupGenericParameter[] genericParams;
            // Image bytes travel as separate generic parameters next to the data set. The
            // two-argument constructor is used when they cannot be built.
            if (this.CreateGenericParameters(dataSetCopy, out genericParams))
            {
                genericRefObject = new Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.
                    ReferenceGroupGenericObject(dataSetCopy,
                    DataTokenConstants.GroupTypeDescription, genericParams);
            }
            else
            {
                genericRefObject = new Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects.
                    ReferenceGroupGenericObject(dataSetCopy,
                    DataTokenConstants.GroupTypeDescription);
            }
            return true;
        }

        /// <summary>
        /// Constructs this reference group from the reference group in the generic object, to be 
        /// serialised from a different source. 
        /// Uses: Importing and Exporting from json files.
        /// </summary>
        /// <param name="genericRefObject"></param>
        /// <returns></returns>
        public bool ImportFromReferenceGroupGenericObject(
            ReferenceGroupGenericObject genericRefObject)
        {
            bool retVal = true;
            if (m_objectDataSet == null)
            {
                // Existing tables are cleared before the import. On a partial failure the group is
                // left holding only the tables that were found.
                m_objectDataSet = new DataSet();
            }
            else
            {
                m_objectDataSet.Tables.Clear();
            }
            DataSet sourceDataSet = genericRefObject.ReferenceDataSet;
            // The table name "RerefernceGroupMetaData" must match CreateMetaDataTable letter for
            // letter, misspelling included, or no export made by this class can be imported. The
            // group name read here also decides every per-group table name that follows, so it has
            // to be read first.
            if (sourceDataSet.Tables.Contains("RerefernceGroupMetaData"))
            {
                DataTable metaDataTable = sourceDataSet.Tables["RerefernceGroupMetaData"].Copy();
                m_referenceGroupName = metaDataTable.Rows[0]["ReferenceGroupName"].ToString();
                m_referenceGroupVersion = Convert.ToInt64(metaDataTable.Rows[0]["ReferenceGroupVersion"].ToString());
                // The timestamp is parsed from the row's string form, which depends on the current
                // culture. The parsed value is not converted between UTC and local time, so both
                // trace lines show the same value.
                DateTime templastUpdate = DateTime.Parse(metaDataTable.Rows[0]["ReferenceGroupLastUpdate"].ToString());
                
                MMTrace.TraceInformation("Reference Group Last Update Time UTC : " + templastUpdate.ToShortDateString() + " " + templastUpdate.ToShortTimeString());
                this.m_lastUpdateDate = DateTime.SpecifyKind(Convert.ToDateTime(metaDataTable.Rows[0]["ReferenceGroupLastUpdate"]), DateTimeKind.Unspecified);
                MMTrace.TraceInformation("Reference Group Last Update Time Local : " + this.m_lastUpdateDate.ToShortDateString() + " " + this.m_lastUpdateDate.ToShortTimeString());
            }
            else
            {
                retVal = false;
            }
            if (retVal)
            {
                string metadataTableKey = DataTokenConstants.GetTableName(
                   DataTokenConstants.DataTokenGroupTable.metadataTable,
                   m_referenceGroupName);
                string masterTableKey = DataTokenConstants.GetTableName(
                   DataTokenConstants.DataTokenGroupTable.masterTable,
                   m_referenceGroupName);
                string localisedDescriptionKey = DataTokenConstants.GetTableName(
                  DataTokenConstants.DataTokenGroupTable.localisedDescription,
                  m_referenceGroupName);
                string activeListDefinitionKey = DataTokenConstants.GetTableName(
                  DataTokenConstants.DataTokenGroupTable.activeListsDefinition,
                  m_referenceGroupName);
                string activeListContentKey = DataTokenConstants.GetTableName(
                  DataTokenConstants.DataTokenGroupTable.activeListContents,
                  m_referenceGroupName);
                string attributeDefinitionKey = DataTokenConstants.GetTableName(
                  DataTokenConstants.DataTokenGroupTable.attributeDefinition,
                  m_referenceGroupName);
                string staticAttributeValueKey = DataTokenConstants.GetTableName(
                  DataTokenConstants.DataTokenGroupTable.staticAttributeValue,
                  m_referenceGroupName);
                string setOfPointsKey = DataTokenConstants.GetTableName(
                  DataTokenConstants.DataTokenGroupTable.pointSet,
                  m_referenceGroupName);
                string imageKey = DataTokenConstants.GetTableName(
                  DataTokenConstants.DataTokenGroupTable.imageData,
                  m_referenceGroupName);


                if (sourceDataSet.Tables.Contains(metadataTableKey))
                {
                    m_objectDataSet.Tables.Add(sourceDataSet.Tables[metadataTableKey].Copy());
                    DataTable metadataTable = m_objectDataSet.Tables[metadataTableKey];
                    // The imported metadata row is stamped with the last-update time read above,
                    // stored as UTC. The copied table must already have at least one row, or
                    // Rows[0] throws.
                    metadataTable.Rows[0][DataTokenConstants.DataTokenMetadataKey.lastUpdateDateTime] = m_lastUpdateDate.ToUniversalTime();
                }
                else
                {
                    retVal = false;
                }
                if (sourceDataSet.Tables.Contains(masterTableKey))
                {
                    m_objectDataSet.Tables.Add(sourceDataSet.Tables[masterTableKey].Copy());
                }
                else
                {
                    retVal = false;
                }
                if (sourceDataSet.Tables.Contains(localisedDescriptionKey))
                {
                    m_objectDataSet.Tables.Add(sourceDataSet.Tables[localisedDescriptionKey].Copy());
                }
                else
                {
                    retVal = false;
                }
                if (sourceDataSet.Tables.Contains(activeListDefinitionKey))
                {
                    m_objectDataSet.Tables.Add(sourceDataSet.Tables[activeListDefinitionKey].Copy());
                }
                else
                {
                    retVal = false;
                }
                if (sourceDataSet.Tables.Contains(activeListContentKey))
                {
                    m_objectDataSet.Tables.Add(sourceDataSet.Tables[activeListContentKey].Copy());
                }
                else
                {
                    retVal = false;
                }
                if (sourceDataSet.Tables.Contains(attributeDefinitionKey))
                {
                    m_objectDataSet.Tables.Add(sourceDataSet.Tables[attributeDefinitionKey].Copy());
                }
                else
                {
                    retVal = false;
                }
                if (sourceDataSet.Tables.Contains(staticAttributeValueKey))
                {
                    m_objectDataSet.Tables.Add(sourceDataSet.Tables[staticAttributeValueKey].Copy());
                }
                else
                {
                    retVal = false;
                }
                if (sourceDataSet.Tables.Contains(setOfPointsKey))
                {
                    m_objectDataSet.Tables.Add(sourceDataSet.Tables[setOfPointsKey].Copy());
                }
                else
                {
                    retVal = false;
                }
                if (sourceDataSet.Tables.Contains(imageKey))
                {
                    ReferenceGroupSerialiser serialiser = new ReferenceGroupSerialiser();

                    string tableName = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.imageData, m_referenceGroupName);
                    DataTable targetTable = new DataTable(tableName);
                    serialiser.CreateImageDataTable(ref targetTable);

                    DataTable sourceTable = sourceDataSet.Tables[tableName];
                    // Only the key and dimension columns are copied here. The pixel bytes reach
                    // the image table later, from the generic parameters, through
                    // RetrieveImagesFromGenericParameters. This image table must therefore be
                    // added to the data set before that call.
                    for (int i = 0; i < sourceTable.Rows.Count; i++)
                    {
                        DataRow newRow = targetTable.NewRow();
                        newRow[DataTokenConstants.DataTokenAttributeValueKey.referenceGroupVersion]
                            = sourceTable.Rows[i][DataTokenConstants.DataTokenAttributeValueKey.referenceGroupVersion];
                        newRow[DataTokenConstants.DataTokenAttributeValueKey.attributeName]
                            = sourceTable.Rows[i][DataTokenConstants.DataTokenAttributeValueKey.attributeName];
                        newRow[DataTokenConstants.DataTokenAttributeValueKey.tokenId]
                            = sourceTable.Rows[i][DataTokenConstants.DataTokenAttributeValueKey.tokenId];
                        newRow[DataTokenConstants.DataTokenAttributeValueKey.imageHeight]
                            = sourceTable.Rows[i][DataTokenConstants.DataTokenAttributeValueKey.imageHeight];
                        newRow[DataTokenConstants.DataTokenAttributeValueKey.imageWidth]
                            = sourceTable.Rows[i][DataTokenConstants.DataTokenAttributeValueKey.imageWidth];
                        newRow[DataTokenConstants.DataTokenAttributeValueKey.pixelFormat]
                            = sourceTable.Rows[i][DataTokenConstants.DataTokenAttributeValueKey.pixelFormat];

                        targetTable.Rows.Add(newRow);
                    }
                    m_objectDataSet.Tables.Add(targetTable);

                }
                else
                {
                    // A group older than images has no image table; it gets an empty one, which
                    // the key setup and the token stores read.
                    DataTable targetTable = new DataTable(imageKey);
                    new ReferenceGroupSerialiser().CreateImageDataTable(ref targetTable);
                    m_objectDataSet.Tables.Add(targetTable);
                }
                // Images are restored only when every required table was found. A group exported
                // without image rows carries an empty or null parameter array and skips this step.
                if ((retVal) && genericRefObject.GenericParameters != null && genericRefObject.GenericParameters.Length > 0)
                {
                    retVal = RetrieveImagesFromGenericParameters(genericRefObject.GenericParameters);
                }
            }
            // Keys and the supported-name cache are rebuilt only after a fully successful import.
            // After a failed import they still describe the earlier data.
            if (retVal)
            {
                this.InitialiseDataSetKeys();
            }
            return retVal;
        }

        public ReferenceGroupValidationResult IsValid()
        {
            int nExpectedTables = 9;
            ReferenceGroupValidationResult Result = new ReferenceGroupValidationResult();
            string masterTableKey = DataTokenConstants.GetTableName(
              DataTokenConstants.DataTokenGroupTable.masterTable,
              m_referenceGroupName);
            string activeListContentKey = DataTokenConstants.GetTableName(
              DataTokenConstants.DataTokenGroupTable.activeListContents,
              m_referenceGroupName);
            string activeListDefinitionKey = DataTokenConstants.GetTableName(
              DataTokenConstants.DataTokenGroupTable.activeListsDefinition,
              m_referenceGroupName);
            string attributeDefinitionKey = DataTokenConstants.GetTableName(
              DataTokenConstants.DataTokenGroupTable.attributeDefinition,
              m_referenceGroupName);
            string localisedDescriptionKey = DataTokenConstants.GetTableName(
              DataTokenConstants.DataTokenGroupTable.localisedDescription,
              m_referenceGroupName);
            string metadataTableKey = DataTokenConstants.GetTableName(
              DataTokenConstants.DataTokenGroupTable.metadataTable,
              m_referenceGroupName);
            string setOfPointsKey = DataTokenConstants.GetTableName(
              DataTokenConstants.DataTokenGroupTable.pointSet,
              m_referenceGroupName);
            string staticAttributeValueKey = DataTokenConstants.GetTableName(
              DataTokenConstants.DataTokenGroupTable.staticAttributeValue,
              m_referenceGroupName);
            string imageTableKey = DataTokenConstants.GetTableName(
                DataTokenConstants.DataTokenGroupTable.imageData,
                m_referenceGroupName);

            if (m_objectDataSet == null)
            {
                Result.ResultDetailsList.Add("The Reference Group is missing the object data.");
                Result.ResultType = ReferenceGroupValidationResultType.NoDataObject;
                return Result;
            }
            // check for special case
            if (m_objectDataSet.Tables.Count < nExpectedTables) // could be an old one and need to be upgraded
            {
                Result.ResultDetailsList.Add("The Reference Group is missing data tables.");
                Result.ResultType = ReferenceGroupValidationResultType.MissingTables;
                if (!m_objectDataSet.Tables.Contains(masterTableKey))
                {
                    Result.ResultDetailsList.Add(masterTableKey);
                    Result.ResultType = ReferenceGroupValidationResultType.Updated;
                }
                if (!m_objectDataSet.Tables.Contains(activeListContentKey))
                {
                    Result.ResultDetailsList.Add(activeListContentKey);
                    Result.ResultType = ReferenceGroupValidationResultType.Updated;
                }
                if (!m_objectDataSet.Tables.Contains(activeListDefinitionKey))
                {
                    Result.ResultDetailsList.Add(activeListDefinitionKey);
                    Result.ResultType = ReferenceGroupValidationResultType.Updated;
                }
                if (!m_objectDataSet.Tables.Contains(attributeDefinitionKey))
                {
                    Result.ResultDetailsList.Add(attributeDefinitionKey);
                    Result.ResultType = ReferenceGroupValidationResultType.Updated;
                }
                if (!m_objectDataSet.Tables.Contains(localisedDescriptionKey))
                {
                    Result.ResultDetailsList.Add(localisedDescriptionKey);
                    Result.ResultType = ReferenceGroupValidationResultType.Updated;
                }
                if (!m_objectDataSet.Tables.Contains(metadataTableKey))
                {
                    Result.ResultDetailsList.Add(metadataTableKey);
                    Result.ResultType = ReferenceGroupValidationResultType.Updated;
                }
                if (!m_objectDataSet.Tables.Contains(staticAttributeValueKey))
                {
                    Result.ResultDetailsList.Add(staticAttributeValueKey);
                    Result.ResultType = ReferenceGroupValidationResultType.Updated;
                }
                if (!m_objectDataSet.Tables.Contains(setOfPointsKey))
                {
                    if (Result.ResultType == ReferenceGroupValidationResultType.MissingTables)
                    {
                        Result.ResultDetailsList.Add("The Reference Group is missing new data tables.");
                    }
                    Result.ResultDetailsList.Add(setOfPointsKey);
                }
                if (!m_objectDataSet.Tables.Contains(imageTableKey))
                {
                    if (Result.ResultType == ReferenceGroupValidationResultType.MissingTables)
                    {
                        Result.ResultDetailsList.Add("The Reference Group is missing new data tables.");
                    }
                    Result.ResultDetailsList.Add(imageTableKey);
                }

            }
            else if (m_objectDataSet.Tables.Count > nExpectedTables)
            { // more tables to what we expected
                for (int i = 0; i < m_objectDataSet.Tables.Count; i++)
                {
                    string key = m_objectDataSet.Tables[i].TableName;
                    if (key != masterTableKey && key != activeListContentKey && key != activeListDefinitionKey &&
                    key != attributeDefinitionKey && key != localisedDescriptionKey && key != setOfPointsKey &&
                    key != metadataTableKey && key != staticAttributeValueKey && key != imageTableKey)
                    {
                        Result.ResultDetailsList.Add(m_objectDataSet.Tables[i].TableName);
                    }
                }
                Result.ResultType = ReferenceGroupValidationResultType.ExtraTables;

            }
            else
            { // all the tables are there
                if (m_objectDataSet.Tables[masterTableKey].Rows.Count == 0)
                {
                    Result.ResultDetailsList.Add("No Data in the master table");
                    // When both tables are empty, the metadata check overwrites the result type,
                    // but both messages are kept.
                    Result.ResultType = ReferenceGroupValidationResultType.NoValidData;
                }
                if (m_objectDataSet.Tables[metadataTableKey].Rows.Count == 0)
                {
                    Result.ResultDetailsList.Add("No meta data information");
                    Result.ResultType = ReferenceGroupValidationResultType.NoValidData;
                }
            }

            return Result;
        }

        #region IReferenceGroupImportExport Members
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

        public bool GetAssociatedReferenceGroups(out List<ReferenceGroupNameTypePair> associatedGroups)
        {
            List<DataTokenAttributeDefinition> attribDefs = null;
            associatedGroups = null;
            bool retVal = false;
            if (GetAllAttributeDefinitions(out attribDefs))
            {
                associatedGroups = new List<ReferenceGroupNameTypePair>();
                for (int loop = 0; loop < attribDefs.Count; loop++)
                {
                    // Self-references are skipped, comparing names without regard to case. The
                    // same group name may be added more than once.
                    if ((!String.IsNullOrEmpty(attribDefs[loop].AssociatedDataTokenGroupName)) &&
                        attribDefs[loop].AssociatedDataTokenGroupName.ToUpper() != m_referenceGroupName.ToUpper())
                    {
                        associatedGroups.Add(new ReferenceGroupNameTypePair(attribDefs[loop].AssociatedDataTokenGroupName, DataTokenConstants.GroupTypeDescription));
                    }
                }
                retVal = true;
            }
            return retVal;
        }
        #endregion

        private bool RetrieveImagesFromGenericParameters(ReferenceGroupGenericParameter[] genericParams)
        {
            bool valid = false;

            // A null parameter array means the group has no images, which counts as success.
            if (genericParams == null)
            { // a reference group may not have any generic parameters
                valid = true;
            }
            else
            {
                string imageTableKey = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.imageData, m_referenceGroupName);
                string selectExpresion = "";
                foreach (ReferenceGroupGenericParameter param in genericParams)
                {
                    if (param.Type == DataTokenReferenceGroup.DATA_TOKEN_IMAGE)
                    {
                        string attributeName = param.Identifier.Substring(0, param.Identifier.LastIndexOf("_"));
                        string tokenId = param.Identifier.Substring(param.Identifier.LastIndexOf("_") + 1, param.Identifier.Length - param.Identifier.LastIndexOf("_") - 1);
                        selectExpresion = DataTokenConstants.DataTokenAttributeValueKey.attributeName +
                                                            " = '" + attributeName +
                                                            "' and " + DataTokenConstants.DataTokenAttributeValueKey.tokenId +
                                                            " = '" + tokenId + "'";
                        var foundRows = m_objectDataSet.Tables[imageTableKey].Select(selectExpresion);
                        if (foundRows.Length > 0)
                        {
                            foundRows[0][DataTokenConstants.DataTokenAttributeValueKey.imageData] = param.Parameter;
                        }
                    }
                }
                valid = true;
            }
            return valid;
        }

        private bool CreateGenericParameters(DataSet exportDataSet, out ReferenceGroupGenericParameter[] genericParams)
        {
            bool retVal = false;
            genericParams = null;

            try
            {
                string tableKey = DataTokenConstants.GetTableName(DataTokenConstants.DataTokenGroupTable.imageData, m_referenceGroupName);

                DataTable imageTable = exportDataSet.Tables[tableKey];

                // Only image rows of the current group version become parameters. Rows stored
                // under another version are left out of the export.
                string selectExpresion = DataTokenConstants.DataTokenAttributeValueKey.referenceGroupVersion +
                    " = '" + this.m_referenceGroupVersion.ToString() + "'";
                DataRow[] foundRows = imageTable.Select(selectExpresion);
                List<ReferenceGroupGenericParameter> paramList = new List<ReferenceGroupGenericParameter>();
                foreach (DataRow row in foundRows)
                {
                    if (row[DataTokenConstants.DataTokenAttributeValueKey.imageData] != DBNull.Value)
                    {
                        ReferenceGroupGenericParameter param = new ReferenceGroupGenericParameter();
                        // The identifier joins the attribute name and the token id with "_".
                        // RetrieveImagesFromGenericParameters splits it back at the last
                        // underscore, so the two methods must keep the same format. For example,
                        // attribute "Photo" with token id 42 gives "Photo_42".
                        string tempID = row[DataTokenConstants.DataTokenAttributeValueKey.attributeName].ToString() + "_" + row[DataTokenConstants.DataTokenAttributeValueKey.tokenId].ToString();
                        param.Identifier = tempID;
                        param.Parameter = row[DataTokenConstants.DataTokenAttributeValueKey.imageData];
                        row[DataTokenConstants.DataTokenAttributeValueKey.imageData] = null;
                        param.Type = DATA_TOKEN_IMAGE;
                        paramList.Add(param);
                    }
                }
                genericParams = new ReferenceGroupGenericParameter[paramList.Count];
                paramList.CopyTo(genericParams);
                retVal = true;
            }
            catch (Exception)
            {
                    //ignore exception
            }
            return retVal;
        }
    }
}
