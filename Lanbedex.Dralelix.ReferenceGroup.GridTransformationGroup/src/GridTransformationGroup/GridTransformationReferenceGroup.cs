/*
 * Holds a set of grid transformation definitions in an in-memory DataSet, with a master table of
 * transformation rows and a local metadata table, and hands them out as IGridTransformation
 * objects. Data comes in through ImportFromReferenceGroupGenericObject or SubmitObjectDataSet,
 * which replace the held tables with copies of the supplied ones. Data goes out through
 * ExportToReferenceGroupGenericObject or RetrieveObjectDataSet, which return copies; export also
 * adds a newly built group metadata table. Lookups build DataTable.Select filter strings on the
 * from-system and to-system columns and turn each matching row into a GridTransformation through
 * ConvertToGridTransformation. StoreGridTransformationObject replaces any row with the same name,
 * systems and group version. The lookup and store methods return false until import or submit has
 * created the DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.ReferenceGroup.GridTransformationGroup
{
	/// <summary>
	/// Reference group holding grid transformation definitions.
	/// </summary>
	public class GridTransformationReferenceGroup: IGridTransformationReferenceGroup, IReferenceGroup
	{
		/// <summary>
		/// Group name used in UniqueKey and in the exported metadata row; import writes the same
		/// fixed text back here.
		/// </summary>
		string m_groupName = "GridTransformationGroup";
		/// <summary>
		/// Group version: it goes into UniqueKey and the export metadata, it is written into every
		/// row that StoreGridTransformationObject adds, and it is part of that method's match
		/// filter.
		/// </summary>
		long m_groupVersion;
		/// <summary>
		/// Held in local time and converted to UTC whenever it is written to a table; it keeps the
		/// default DateTime value until import, submit or the property sets it.
		/// </summary>
		DateTime m_lastPublishedTime = new DateTime();

		/// <summary>
		/// Null until ImportFromReferenceGroupGenericObject or SubmitObjectDataSet runs; each query
		/// method checks for null and returns false instead of reading it.
		/// </summary>
		DataSet m_objectDataSet = null;

		#region "Public Properties"

		public string ReferenceGroupName{
			get{
				return m_groupName;
			}
			set{
				m_groupName = "GridTransformationGroup";
			}
		}

		public long ReferenceGroupVersion{
			get{
				return m_groupVersion;
			}
			set{
				m_groupVersion = value;
			}
		}

		public DateTime ReferenceGroupVersionDate{
			get{
				return m_lastPublishedTime;
			}
			set{
				m_lastPublishedTime = value;
			}
		}

		public string ReferenceGroupType{
			get{
				return "GridTransformationGroup";
			}
		}

		/// <summary>
		/// Joins name, type and version with a fixed separator; for version 7 this gives
		/// "GridTransformationGroup--##--GridTransformationGroup--##--7".
		/// </summary>
		public string UniqueKey{
			get{
				return ReferenceGroupName + "--##--" + ReferenceGroupType + "--##--" + ReferenceGroupVersion;
			}
		}

		/// <summary>
		/// Reports not empty only when the DataSet exists, contains the master table and that table
		/// has at least one row; any exception on the way is reported as empty.
		/// </summary>
		public bool GroupIsEmpty()
		{
			bool retVal = true;
			try{
				if(m_objectDataSet != null){
					string masterTableName = GridTransformationConstants.GetTableName(
						GridTransformationConstants.GridTransformationGroupTable.gridTransformation);
					if(m_objectDataSet.Tables.Contains(masterTableName)){
						DataTable containerMasterTable = m_objectDataSet.Tables[masterTableName];
						if(containerMasterTable.Rows.Count > 0){
							retVal = false;
						}
					}
				}
			}
			catch(Exception){
				retVal = true;
			}
			return retVal;
		}

		public long Checksum{
			get
			{
				// Derived only from the published time, so storing or replacing transformation
				// rows leaves the checksum unchanged until the published time itself changes.
				return m_lastPublishedTime.ToUniversalTime().Ticks;
			}
		}

		#endregion //Public Properties

		#region "ISerializableType Interface Methods"

		public bool ExportToReferenceGroupGenericObject(out ReferenceGroupGenericObject genericRefObject)
		{
			// Make a copy of the dataset.
			DataSet exportDataSet = this.m_objectDataSet.Copy();

			// Add the reference group meta data table separately.
			exportDataSet.Tables.Add(CreateGenericObjectMetaDataTable());

			// Create the ReferenceGroupGenericObject.
			genericRefObject = new ReferenceGroupGenericObject(exportDataSet, "GridTransformationGroup");
			// There is no failure path that returns false; the result is always true once the copy
			// succeeds.
			return true;
		}

		/// <summary>
		/// Clears the held tables before checking the input, so an import that returns false still
		/// leaves the group with only whatever tables were loaded up to that point.
		/// </summary>
		public bool ImportFromReferenceGroupGenericObject(ReferenceGroupGenericObject genericRefObject)
		{
			bool retval = true;

			//Load the Data Table 
			if(this.m_objectDataSet == null){
				this.m_objectDataSet = new DataSet();
			}
			else{
				// Clearing keeps the same DataSet instance rather than allocating a new one, and
				// drops every table that was held before.
				this.m_objectDataSet.Tables.Clear();
			}

			DataSet tempDataSet = genericRefObject.ReferenceDataSet;

			// Read the meta data
			DataTable tempTable;
			// The group metadata is read first because its time is needed below to overwrite the
			// local metadata row; if it is absent, no other table is loaded.
			if (tempDataSet.Tables.Contains("RerefernceGroupMetaData")) {
				tempTable = (tempDataSet.Tables["RerefernceGroupMetaData"]).Copy() as DataTable;
				m_groupName = "GridTransformationGroup";
				// Only the first row is read and the version is parsed from its string form; an
				// empty metadata table or a non-numeric version throws out of this method, because
				// nothing here catches it.
				m_groupVersion = Convert.ToInt64(tempTable.Rows[0]["ReferenceGroupVersion"].ToString());
				// The stored value is taken as UTC whatever its Kind and then shown in local time;
				// this mirrors the ToUniversalTime call on export, so a round trip keeps the same
				// instant.
				m_lastPublishedTime = DateTime.SpecifyKind(Convert.ToDateTime(tempTable.Rows[0]["ReferenceGroupLastUpdate"]), DateTimeKind.Utc).ToLocalTime();
			}
			else {
				retval = false;
			}

			if (retval) {
				// The local metadata table and the master table are checked separately, so a
				// missing metadata table still lets the master table load while the result becomes
				// false.
				if (tempDataSet.Tables.Contains(GridTransformationConstants.GetTableName(GridTransformationConstants.GridTransformationGroupTable.metadataTable))) {
					m_objectDataSet.Tables.Add(
						(tempDataSet.Tables[GridTransformationConstants.GetTableName(
							GridTransformationConstants.GridTransformationGroupTable.metadataTable)]).Copy() as DataTable);
					DataTable localMetaData = m_objectDataSet.Tables[GridTransformationConstants.GetTableName(
						GridTransformationConstants.GridTransformationGroupTable.metadataTable)];
					// Row 0 must exist; its LastUpdateDateTime is overwritten with the group's
					// published time in UTC, so SubmitObjectDataSet later reads back the same
					// instant.
					localMetaData.Rows[0]["LastUpdateDateTime"] = m_lastPublishedTime.ToUniversalTime();
				}
				else {
					retval = false;
				}

				if (tempDataSet.Tables.Contains(GridTransformationConstants.GetTableName(
					GridTransformationConstants.GridTransformationGroupTable.gridTransformation))) {
					m_objectDataSet.Tables.Add(
						(tempDataSet.Tables[GridTransformationConstants.GetTableName(
							GridTransformationConstants.GridTransformationGroupTable.gridTransformation)]).Copy() as DataTable);
				}
				else {
					retval = false;
				}
			}
			return retval;
		}

		#endregion //ISerializableType

		#region "IReferenceGroup Interface"

		/// <summary>
		/// Only one of the four branches runs, chosen by table count: no DataSet, too few tables,
		/// too many tables, or exactly two tables with a row-count check. For example, with the two
		/// expected tables plus one named "Extra", the details hold "Extra" and the type is
		/// ExtraTables.
		/// </summary>
		public ReferenceGroupValidationResult IsValid()
		{
			// Two tables are expected: the master transformation table and the local metadata
			// table.
			int expectedTableCount = 2;
			ReferenceGroupValidationResult validationResult = new ReferenceGroupValidationResult();
			string gridTransformationTableName = GridTransformationConstants.GetTableName(GridTransformationConstants.GridTransformationGroupTable.gridTransformation);
			string metaDataTableName = GridTransformationConstants.GetTableName(GridTransformationConstants.GridTransformationGroupTable.metadataTable);

			if(m_objectDataSet == null){
				validationResult.ResultDetailsList.Add("The Reference Group is missing the object data.");
				validationResult.ResultType = ReferenceGroupValidationResultType.NoDataObject;
			}
			else if(m_objectDataSet.Tables.Count < expectedTableCount){
				validationResult.ResultDetailsList.Add("The Reference Group is missing data tables.");
				validationResult.ResultType = ReferenceGroupValidationResultType.MissingTables;

				// When tables are missing, each missing expected name is appended after the
				// general message, and the result type is overwritten from MissingTables.
				if(!m_objectDataSet.Tables.Contains(gridTransformationTableName)){
					validationResult.ResultDetailsList.Add(gridTransformationTableName);
					validationResult.ResultType = ReferenceGroupValidationResultType.Invlaid;
				}
				if(!m_objectDataSet.Tables.Contains(metaDataTableName)){
					validationResult.ResultDetailsList.Add(metaDataTableName);
					validationResult.ResultType = ReferenceGroupValidationResultType.Invlaid;
				}
			}
			else if(m_objectDataSet.Tables.Count > expectedTableCount){
				// Collects every table name other than the two expected ones, in the DataSet's
				// table order.
				for(int tableIndex = 0; tableIndex < m_objectDataSet.Tables.Count; tableIndex++){
					string currentTableName = m_objectDataSet.Tables[tableIndex].TableName;
					if(currentTableName != metaDataTableName && currentTableName != gridTransformationTableName)
						validationResult.ResultDetailsList.Add(m_objectDataSet.Tables[tableIndex].TableName);
				}
				validationResult.ResultType = ReferenceGroupValidationResultType.ExtraTables;
			}
			else{
				// As the correct number of tables exists we check that they contain data where necessary.
				if(m_objectDataSet.Tables[gridTransformationTableName].Rows.Count == 0){
					validationResult.ResultDetailsList.Add("No Data in the master table");
					validationResult.ResultType = ReferenceGroupValidationResultType.NoValidData;
				}
				if(m_objectDataSet.Tables[metaDataTableName].Rows.Count == 0){
					validationResult.ResultDetailsList.Add("No meta data information");
					validationResult.ResultType = ReferenceGroupValidationResultType.NoValidData;
				}
			}
			return validationResult;
		}

		/// <summary>
		/// This group depends on no other reference groups, so it returns an empty list and true.
		/// </summary>
		public bool GetAssociatedReferenceGroups(out List<ReferenceGroupNameTypePair> associatedGroups)
		{
			associatedGroups = new List<ReferenceGroupNameTypePair>();
			return true;
		}

		#endregion //IReferenceGroup Interface

		#region "IGridTransformationReferenceGroup Interface"
		/// <returns>
		/// <c>true</c> in the event that an entry for the named transformation was found.
		/// </returns>
		public bool RetrieveGridTransformation(string fromGrid, string toGrid, out IGridTransformation gridTransformation)
		{
			gridTransformation = null;
			bool retVal = false;
			if(m_objectDataSet != null){
				// Quotes in the inputs are doubled so that they survive inside the quoted filter
				// literals; a from-system of Zone 'A' becomes PositionSystemFrom = 'Zone ''A'''.
				string filter = "PositionSystemFrom" + " = '" + EscapeFilterValue(fromGrid) + "' AND "
					+ "PositionSystemTo" + " = '" + EscapeFilterValue(toGrid) + "'";
				string gridTransformationTableName = GridTransformationConstants.GetTableName(GridTransformationConstants.GridTransformationGroupTable.gridTransformation);
				DataRow[] gridTransformationRowSet = m_objectDataSet.Tables[gridTransformationTableName].Select(filter);
				// Exactly one match is required; no match, or two rows for the same pair (for
				// example under different group versions, which Store keeps apart), returns false
				// with a null result.
				if(gridTransformationRowSet != null && gridTransformationRowSet.Length == 1){
					GridTransformation retrievedGridTransformation = null;
					// A row that matched but fails conversion still gives false.
					if(ConvertToGridTransformation(gridTransformationRowSet[0], out retrievedGridTransformation)){
						gridTransformation = retrievedGridTransformation;
						retVal = true;
					}
				}
			}
			return retVal;
		}

		/// <returns>
		/// <c>true</c> in the event that any transformation entries were found.
		/// </returns>
		public bool RetreiveAllGridTransformations(out List<IGridTransformation> allGridTransformations)
		{
			// The out list stays null when the table has no rows.
			allGridTransformations = null;
			bool retVal = false;
			if(m_objectDataSet != null){
				string gridTransformationTableName = GridTransformationConstants.GetTableName(
					GridTransformationConstants.GridTransformationGroupTable.gridTransformation);
				// Select with no filter returns every row in the table.
				DataRow[] gridTransformationRowSet = m_objectDataSet.Tables[gridTransformationTableName].Select();
				if(gridTransformationRowSet != null && gridTransformationRowSet.Length > 0){
					allGridTransformations = new List<IGridTransformation>();
					foreach(DataRow gridTransformationRow in gridTransformationRowSet){

						GridTransformation retrievedGridTransformation = null;
						// Rows that fail conversion are skipped without notice; the method still
						// returns true when rows existed, even if the list ends up empty.
						if(ConvertToGridTransformation(gridTransformationRow, out retrievedGridTransformation)){
							allGridTransformations.Add(retrievedGridTransformation);
						}
					}
					retVal = true;
				}
			}

			return retVal;
		}

		/// <returns>
		/// <c>true</c> in the event that entries for the source grid system were found.
		/// </returns>
		public bool RetreiveGridTransformationsByFromGridSystem(string fromSystem, out List<IGridTransformation> fromGridTransformations)
		{
			fromGridTransformations = null;
			bool retVal = false;
		    try
		    {
		        if (m_objectDataSet != null)
		        {
		            // Same pattern as the to-system lookup, but filtered on the source system
		            // alone.
		            string filter = "PositionSystemFrom" + " = '" + EscapeFilterValue(fromSystem) + "'";
		            string gridTransformationTableName = GridTransformationConstants.GetTableName(GridTransformationConstants.GridTransformationGroupTable.gridTransformation);
		            DataRow[] gridTransformationRowSet = m_objectDataSet.Tables[gridTransformationTableName].Select(filter);
		            if (gridTransformationRowSet != null && gridTransformationRowSet.Length > 0)
		            {
		                fromGridTransformations = new List<IGridTransformation>();
		                foreach (DataRow gridTransformationRow in gridTransformationRowSet)
		                {
		                    GridTransformation retrievedGridTransformation = null;
		                    if (ConvertToGridTransformation(gridTransformationRow, out retrievedGridTransformation))
		                    {
		                        fromGridTransformations.Add(retrievedGridTransformation);
		                    }
		                }
		                // True means at least one row matched, not that any row converted; the
		                // list may be empty.
		                retVal = true;
		            }
		        }
		    }
		    catch (Exception)
		    {
		        throw;
		    }

		    return retVal;
		}

		/// <returns>
		/// <c>true</c> in the event that entries for the target grid system were found.
		/// </returns>
		public bool RetreivegridTransformationsByToGridSystem(string toSystem, out List<IGridTransformation> toGridTransformations)
		{
			toGridTransformations = null;
			bool retVal = false;
			if(m_objectDataSet != null){
				// Matches on the target system only; the out list stays null when nothing matches.
				string filter = "PositionSystemTo" + " = '" + EscapeFilterValue(toSystem) + "'";
				string gridTransformationTableName = GridTransformationConstants.GetTableName(GridTransformationConstants.GridTransformationGroupTable.gridTransformation);
				DataRow[] gridTransformationRowSet = m_objectDataSet.Tables[gridTransformationTableName].Select(filter);
				if(gridTransformationRowSet != null && gridTransformationRowSet.Length > 0){
					toGridTransformations = new List<IGridTransformation>();
					foreach(DataRow gridTransformationRow in gridTransformationRowSet){
						GridTransformation retrievedGridTransformation = null;
						if(ConvertToGridTransformation(gridTransformationRow, out retrievedGridTransformation)){
							toGridTransformations.Add(retrievedGridTransformation);
						}
					}
					retVal = true;
				}
			}
			return retVal;
		}

		///<Summary>
		///Store the transformation object.
		///</Summary>
		/// <returns>
		/// <c>true</c> in the event that the transformation was stored.
		/// </returns>
		public bool StoreGridTransformationObject(IGridTransformation gridTransformation)
		{
			bool retVal = false;
			if(m_objectDataSet != null){
				// Name, target system and source system must all differ from the empty string, and
				// the DataSet must exist; otherwise nothing is written and false is returned.
				if(gridTransformation.GridTransformationName != "" 
				   && gridTransformation.ToGridSystem != "" 
				   && gridTransformation.FromGridSystem != ""){

					// Replace the data in the table.

					string filter = "ReferenceGroupVersion" + " = " + m_groupVersion.ToString()
						+ " AND " + "TransformationName" + " = '" + EscapeFilterValue(gridTransformation.GridTransformationName) + "'"
						+ " AND " + "PositionSystemTo" + " = '" + EscapeFilterValue(gridTransformation.ToGridSystem) + "'"
						+ " AND " + "PositionSystemFrom" + " = '" + EscapeFilterValue(gridTransformation.FromGridSystem) + "'";
					// For version 3, name T1, target B and source A the filter reads
					// ReferenceGroupVersion = 3 AND TransformationName = 'T1' AND PositionSystemTo
					// = 'B' AND PositionSystemFrom = 'A'.
					string gridTransformationTableName = GridTransformationConstants.GetTableName(
						GridTransformationConstants.GridTransformationGroupTable.gridTransformation);
					if(m_objectDataSet.Tables.Contains(gridTransformationTableName)){
						DataTable gridTransformationTable = m_objectDataSet.Tables[gridTransformationTableName];

						// Remove any existing entries that match the critieria
						DataRow[] gridTransformationRowSet = gridTransformationTable.Select(filter);
						// Select returns an array detached from the row collection, so removing
						// rows while iterating it is allowed; Remove takes the rows out entirely
						// rather than marking them deleted.
						foreach(DataRow gridTransformationRow in gridTransformationRowSet){
							gridTransformationTable.Rows.Remove(gridTransformationRow);
						}

						// Create a transformation entry
						DataRow newEntry = gridTransformationTable.NewRow();
						// These column names, spelled as the table's schema spells them, must stay
						// identical to the ones ConvertToGridTransformation reads, or stored rows
						// will not convert back.
						newEntry["CentralMedianRad"] = gridTransformation.CentralMeridianRad;
						newEntry["CentralScaleFactor"] = gridTransformation.CentralScaleFactor;
						newEntry["DeltaXMetres"] = gridTransformation.DeltaXMetres;
						newEntry["DeltaYMetres"] = gridTransformation.DeltaYMetres;
						newEntry["DeletaZMetres"] = gridTransformation.DeltaZMetres;
						newEntry["FalseEast"] = gridTransformation.FalseEast;
						newEntry["FalseNorth"] = gridTransformation.FalseNorth;
						newEntry["Flattening"] = gridTransformation.Flattening;
						newEntry["FromGridPt1East"] = gridTransformation.FromGridPt1East;
						newEntry["FromGridPt1North"] = gridTransformation.FromGridPt1North;
						newEntry["FromGridPt2East"] = gridTransformation.FromGridPt2East;
						newEntry["FromGridPt2North"] = gridTransformation.FromGridPt2North;
						newEntry["LatOriginRad"] = gridTransformation.LatOriginRad;
						newEntry["MajorSemiAxisMetre"] = gridTransformation.MajorSemiAxisMetres;
						newEntry["PositionSystemFrom"] = gridTransformation.FromGridSystem;
						newEntry["PositionSystemTo"] = gridTransformation.ToGridSystem;
						newEntry["ToGridPt1East"] = gridTransformation.ToGridPt1East;
						newEntry["ToGridPt1North"] = gridTransformation.ToGridPt1North;
						newEntry["ToGridPt2East"] = gridTransformation.ToGridPt2East;
						newEntry["ToGridPt2North"] = gridTransformation.ToGridPt2North;
						newEntry["TransformationName"] = gridTransformation.GridTransformationName;
						newEntry["ReferenceGroupVersion"] = m_groupVersion;
						// NaN is stored as DBNull, and ConvertToGridTransformation turns DBNull
						// back into NaN, so a missing height adjustment survives a store and
						// retrieve.
						if(Double.IsNaN(gridTransformation.HeightAdjustment)){
							newEntry["HeightAdjustment"] = DBNull.Value;
						}
						else{
							newEntry["HeightAdjustment"] = gridTransformation.HeightAdjustment;
						}
						// The enum is stored as its numeric code through
						// GridTransformationConstants; reading converts the code back with
						// GetTransformationType.
						newEntry["TransformationType"] = GridTransformationConstants.GetTransformationValue(gridTransformation.TransformationType);

						// Add the entry to the table
						gridTransformationTable.Rows.Add(newEntry);
						// The new row stays in the Added state, and neither the published time nor
						// the Checksum changes as a result of storing.
						retVal = true;
					}
				}
			}
			return retVal;
		}

		#endregion //IGridTransformationReferenceGroup Interface

		#region "Internal Methods"

		/// <summary>
		/// Hands the caller a copy, so edits made by the caller never reach the held tables.
		/// </summary>
		internal void RetrieveObjectDataSet(ref DataSet objectDataSet)
		{
			objectDataSet = m_objectDataSet.Copy ();
		}

		internal void SubmitObjectDataSet (DataSet objectDataSet)
		{
			// Replaces everything held with a copy of the supplied DataSet; the group version
			// field is not read from it and keeps its previous value.
			m_objectDataSet = objectDataSet.Copy ();

			string metaDataTableName = GridTransformationConstants.GetTableName(
				GridTransformationConstants.GridTransformationGroupTable.metadataTable);
			// The published time changes only if the metadata table exists and has a row;
			// otherwise the previous time is kept.
			if(m_objectDataSet.Tables.Contains(metaDataTableName)){
				if(m_objectDataSet.Tables[metaDataTableName].Rows.Count > 0){
					// ToLocalTime treats an Unspecified kind as UTC, which matches the UTC values
					// written by import and SetLastUpdatedTime.
					m_lastPublishedTime =
						Convert.ToDateTime(m_objectDataSet.Tables[metaDataTableName].Rows[0]["LastUpdateDateTime"]).ToLocalTime();
				}
			}
		}
		#endregion

		#region "Private Methods"

		///<Summary>
		///Creates a DataTable that represents the reference groups meta data.
		///</Summary>
		DataTable CreateGenericObjectMetaDataTable()
		{
			// This table name must stay identical to the one ImportFromReferenceGroupGenericObject
			// checks, or exports cannot be imported.
			DataTable metaDataTable = new DataTable("RerefernceGroupMetaData");

			// Add the columns
			metaDataTable.Columns.Add(new DataColumn(
				"ReferenceGroupName", Type.GetType("System.String")));
			metaDataTable.Columns.Add(new DataColumn(
				"ReferenceGroupType", Type.GetType("System.String")));
			metaDataTable.Columns.Add(new DataColumn(
				"ReferenceGroupVersion", Type.GetType("System.Int64")));
			metaDataTable.Columns.Add(new DataColumn(
				"ReferenceGroupLastUpdate", Type.GetType("System.DateTime")));

			// Build and add the row
			DataRow metaDataRow = metaDataTable.NewRow();
			metaDataRow["ReferenceGroupName"] = m_groupName;
			metaDataRow["ReferenceGroupType"] = "GridTransformationGroup";
			metaDataRow["ReferenceGroupVersion"] = m_groupVersion;
			// Written in UTC; import converts it back to local time.
			metaDataRow["ReferenceGroupLastUpdate"] = m_lastPublishedTime.ToUniversalTime();
			metaDataTable.Rows.Add(metaDataRow);

			return metaDataTable;
		}

		///<Summary>
		///Sets the last updated time for this group
		///This is also stored in the local meta data table.
		///</Summary>
		void SetLastUpdatedTime(DateTime updateTime)
		{
			// Needs the DataSet to exist and throws if it has no metadata table; it either creates
			// the first row or overwrites row 0.
			m_lastPublishedTime = updateTime;
			string metaDataTableName = GridTransformationConstants.GetTableName(
				GridTransformationConstants.GridTransformationGroupTable.metadataTable);
			if(m_objectDataSet.Tables.Contains(metaDataTableName)){
				if(m_objectDataSet.Tables[metaDataTableName].Rows.Count == 0){
					// Need to create a time entry as if neither a create or update has been called there will be no entry to update.
					DataRow metaDataRow = m_objectDataSet.Tables[metaDataTableName].NewRow();
					metaDataRow["LastUpdateDateTime"] = updateTime.ToUniversalTime();
					metaDataRow["ReferenceGroupVersion"] = m_groupVersion;
					m_objectDataSet.Tables[metaDataTableName].Rows.Add(metaDataRow);
					// AcceptChanges commits the metadata table's pending edits, so these rows no
					// longer show as added or modified.
					m_objectDataSet.Tables[metaDataTableName].AcceptChanges();
				}
				else{
					m_objectDataSet.Tables[metaDataTableName].Rows[0]["LastUpdateDateTime"] = updateTime.ToUniversalTime();
					m_objectDataSet.Tables[metaDataTableName].AcceptChanges();
				}
			}
			else{
				throw new Exception("No MetaData table could be found.");
			}
		}

		///<Summary>
		///Escapes a value for use inside a quoted DataTable filter literal.
		///</Summary>
		static string EscapeFilterValue(string value)
		{
			// Doubling single quotes keeps the value inside its quoted literal: A'B becomes A''B.
			// Null passes through unchanged.
			return value == null ? null : value.Replace("'", "''");
		}

		bool ConvertToGridTransformation(DataRow gridTransformationRow, out GridTransformation gridTransformation)
		{
			// Every column except HeightAdjustment must be non-null. A null column clears the
			// result flag but reading goes on, and the out value is set only when the whole row
			// converted.
			gridTransformation = null;
			bool retVal = false;
			try{
				if(gridTransformationRow != null){
					GridTransformation gridTrans = new GridTransformation();

					retVal = true;
					if(gridTransformationRow["TransformationName"] != DBNull.Value){
						gridTrans.GridTransformationName = gridTransformationRow["TransformationName"].ToString();
					}
					else{
						retVal = false;
					}
					if(gridTransformationRow["PositionSystemFrom"] != DBNull.Value){
						gridTrans.FromGridSystem = gridTransformationRow["PositionSystemFrom"].ToString();
					}
					else{
						retVal = false;
					}
					if(gridTransformationRow["PositionSystemTo"] != DBNull.Value){
						gridTrans.ToGridSystem = gridTransformationRow["PositionSystemTo"].ToString();
					}
					else{
						retVal = false;
					}

					if(gridTransformationRow["CentralMedianRad"] != DBNull.Value){
						gridTrans.CentralMeridianRad = Convert.ToDouble(gridTransformationRow["CentralMedianRad"]);
					}
					else{
						retVal = false;
					}
					if(gridTransformationRow["CentralScaleFactor"] != DBNull.Value){
						gridTrans.CentralScaleFactor = Convert.ToDouble(gridTransformationRow["CentralScaleFactor"]);
					}
					else{
						retVal = false;
					}
					if(gridTransformationRow["DeltaXMetres"] != DBNull.Value){
						gridTrans.DeltaXMetres = Convert.ToDouble(gridTransformationRow["DeltaXMetres"]);
					}
					else{
						retVal = false;
					}
					if(gridTransformationRow["DeltaYMetres"] != DBNull.Value){
						gridTrans.DeltaYMetres = Convert.ToDouble(gridTransformationRow["DeltaYMetres"]);
					}
					else{
						retVal = false;
					}
					if(gridTransformationRow["DeletaZMetres"] != DBNull.Value){
						gridTrans.DeltaZMetres = Convert.ToDouble(gridTransformationRow["DeletaZMetres"]);
					}
					else{
						retVal = false;
					}
					if(gridTransformationRow["FalseEast"] != DBNull.Value){
						gridTrans.FalseEast = Convert.ToDouble(gridTransformationRow["FalseEast"]);
					}
					else{
						retVal = false;
					}
					if(gridTransformationRow["FalseNorth"] != DBNull.Value){
						gridTrans.FalseNorth = Convert.ToDouble(gridTransformationRow["FalseNorth"]);
					}
					else{
						retVal = false;
					}
					if(gridTransformationRow["Flattening"] != DBNull.Value){
						gridTrans.Flattening = Convert.ToDouble(gridTransformationRow["Flattening"]);
					}
					else{
						retVal = false;
					}
					if(gridTransformationRow["FromGridPt1East"] != DBNull.Value){
						gridTrans.FromGridPt1East = Convert.ToDouble(gridTransformationRow["FromGridPt1East"]);
					}
					else{
						retVal = false;
					}
					if(gridTransformationRow["FromGridPt1North"] != DBNull.Value){
						gridTrans.FromGridPt1North = Convert.ToDouble(gridTransformationRow["FromGridPt1North"]);
					}
					else{
						retVal = false;
					}
					if(gridTransformationRow["FromGridPt2East"] != DBNull.Value){
						gridTrans.FromGridPt2East = Convert.ToDouble(gridTransformationRow["FromGridPt2East"]);
					}
					else{
						retVal = false;
					}
					if(gridTransformationRow["FromGridPt2North"] != DBNull.Value){
						gridTrans.FromGridPt2North = Convert.ToDouble(gridTransformationRow["FromGridPt2North"]);
					}
					else{
						retVal = false;
					}
					if(gridTransformationRow["LatOriginRad"] != DBNull.Value){
						gridTrans.LatOriginRad = Convert.ToDouble(gridTransformationRow["LatOriginRad"]);
					}
					else{
						retVal = false;
					}
					if(gridTransformationRow["MajorSemiAxisMetre"] != DBNull.Value){
						gridTrans.MajorSemiAxisMetres = Convert.ToDouble(gridTransformationRow["MajorSemiAxisMetre"]);
					}
					else{
						retVal = false;
					}
					if(gridTransformationRow["ToGridPt1East"] != DBNull.Value){
						gridTrans.ToGridPt1East = Convert.ToDouble(gridTransformationRow["ToGridPt1East"]);
					}
					else{
						retVal = false;
					}
					if(gridTransformationRow["ToGridPt1North"] != DBNull.Value){
						gridTrans.ToGridPt1North = Convert.ToDouble(gridTransformationRow["ToGridPt1North"]);
					}
					else{
						retVal = false;
					}
					if(gridTransformationRow["ToGridPt2East"] != DBNull.Value){
						gridTrans.ToGridPt2East = Convert.ToDouble(gridTransformationRow["ToGridPt2East"]);
					}
					else{
						retVal = false;
					}
					if(gridTransformationRow["ToGridPt2North"] != DBNull.Value){
						gridTrans.ToGridPt2North = Convert.ToDouble(gridTransformationRow["ToGridPt2North"]);
					}
					else{
						retVal = false;
					}
					// HeightAdjustment is the one optional column; a null value becomes NaN rather
					// than failing the row.
					if(gridTransformationRow["HeightAdjustment"] != DBNull.Value){
						gridTrans.HeightAdjustment = Convert.ToDouble(gridTransformationRow["HeightAdjustment"]);
					}
					else{
						// For schema comaptibility reasons, if no value is known on a read, set the value to NaN
						gridTrans.HeightAdjustment = Double.NaN;
					}
					if(gridTransformationRow["TransformationType"] != DBNull.Value){
						int transformationValue = Convert.ToInt32(gridTransformationRow["TransformationType"]);
						// The stored numeric code is mapped back through the same constants class
						// that StoreGridTransformationObject used to write it.
						gridTrans.TransformationType = GridTransformationConstants.GetTransformationType(transformationValue);
					}
					else{
						retVal = false;
					}

					if(retVal){
						gridTransformation = gridTrans;
					}
				}
			}
			catch(Exception e){
				// A missing column or an unconvertible value lands here; the error is traced and
				// the row is reported as not convertible instead of the exception being passed on.
				MMTrace.TraceError("Error in ConvertToGridTransformation() : " + e.Message);
				retVal = false;
			}
			return retVal;
		}

		#endregion
	}
}
