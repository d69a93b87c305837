/*
 * Converts a grid transformation reference group to and from a DataSet and produces the SQL text
 * that queries, deletes and seeds its two tables. Serialising in either direction casts the
 * IReferenceGroup to GridTransformationReferenceGroup and passes the DataSet to that object's
 * RetrieveObjectDataSet or SubmitObjectDataSet. Every table name comes from
 * GridTransformationConstants.GetTableName, and each statement builder lists the metadata table
 * before the main table. GetTableDefinition builds the schema: a metadata table keyed on
 * ReferenceGroupVersion, and a main table keyed on version, transformation name and the from and
 * to position systems.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;

using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.ReferenceGroup.GridTransformationGroup;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.ReferenceGroup
{
    /// <summary>
    /// 
    /// desc.:   Grid Transformation Reference Group Serialiser
    /// 
    /// </summary>
    public class ReferenceGroupSerialiser : IReferenceGroupSerialiser
    {
        #region Constructors
        /// <summary>
        /// default constructor
        /// </summary>
        public ReferenceGroupSerialiser()
        {

        }
        #endregion Constructors
        #region IReferenceGroupSerialiser Members


        /// <summary>
        /// The cast is direct, so a reference group of any other type throws InvalidCastException.
        /// The group object fills ds itself.
        /// </summary>
        public void SerialiseReferenceGroupToDataset(IReferenceGroup refGroup, ref DataSet ds)
        {

            GridTransformationReferenceGroup theGridTransformationRefGroup = ((GridTransformationReferenceGroup)(refGroup));

            theGridTransformationRefGroup.RetrieveObjectDataSet(ref  ds);

        }

        public string GetSupportedReferenceGroupType()
        {
            return "GridTransformationGroup";
        }
        #endregion

        #region IReferenceGroupSerialiser Members

        /// <summary>
        /// Builds one SELECT per table, stored under its table name, and filters only on
        /// ReferenceGroupVersion; refGroupName is not used. Example: version 3 gives " SELECT *
        /// FROM [RD_GRIDTRANSFORMATION_MetaData] WHERE ReferenceGroupVersion = 3".
        /// </summary>
        public void GetQueryStatements(string refGroupName, long refGroupVersion, ref TableNameSQLStatementPair queryStatements)
        {
            string sqlQuery = "";
            string tableName = "";


            // The caller's collection is emptied first, so that afterwards it holds only the two
            // statements built here.
            queryStatements.Clear();

            ArrayList tableList = new ArrayList();
            tableList.Add(GridTransformationConstants.GridTransformationGroupTable.metadataTable);
            tableList.Add(GridTransformationConstants.GridTransformationGroupTable.gridTransformation);



            // Each entry is unboxed back to the enum; the metadata table is handled before the
            // main table.
            foreach (GridTransformationConstants.GridTransformationGroupTable anIter in tableList)
            {
                tableName = GridTransformationConstants.GetTableName(anIter);
                sqlQuery = " SELECT * FROM [" +
                                tableName +
                                "] WHERE ReferenceGroupVersion = " +
                                refGroupVersion;
                queryStatements.Add(tableName, sqlQuery);
            }

        }

        /// <summary>
        /// Wraps the statements from the other overload in a single batch: "Begin Transaction" on
        /// the first line, one SELECT per line, then "Commit;". The SELECTs appear in whatever
        /// order sqlQuery.Values yields them.
        /// </summary>
        public void GetQueryStatements(string refGroupName, long refGroupVersion, ref string querySQL)
        {

            TableNameSQLStatementPair sqlQuery = new TableNameSQLStatementPair();

            this.GetQueryStatements(refGroupName, refGroupVersion, ref sqlQuery);


            querySQL = "Begin Transaction\n";

            foreach (string stmnt in sqlQuery.Values)
            {
                querySQL += (stmnt + "\n");
            }

            querySQL += "Commit;\n";

        }

        /// <summary>
        /// The group loads its own state from ds. Assigning it back to refGroup returns the same
        /// object through the ref parameter. Any failure, including a failed cast, is traced with
        /// its message and then rethrown.
        /// </summary>
        public void SerialiseDatasetToReferenceGroup(DataSet ds, ref IReferenceGroup refGroup)
        {
            try
            {
                GridTransformationReferenceGroup theRefGroup = ((GridTransformationReferenceGroup)(refGroup));

                theRefGroup.SubmitObjectDataSet(ds);

                refGroup = theRefGroup;
            }
            catch (System.Exception err)
            {
                MMTrace.TraceError("Error serialising data token data into reference group: " + err.Message);
                throw err;
            }


        }

        #endregion

        #region IReferenceGroupSerialiser Members

        /// <summary>
        /// Replaces whatever tables ds already holds with the two empty table definitions;
        /// refGroupName is not used.
        /// </summary>
        public void GetTableDefinition(string refGroupName, ref DataSet ds)
        {

            string tableName;

            // Clearing first prevents a DuplicateNameException from DataTableCollection.Add when
            // ds already contains tables with these names.
            ds.Tables.Clear();

            tableName = GridTransformationConstants.GetTableName(GridTransformationConstants.GridTransformationGroupTable.metadataTable);
            DataTable paramMetaDataTable = new DataTable(tableName);
            CreateMetaDataTable(ref paramMetaDataTable);
            ds.Tables.Add(paramMetaDataTable);


            tableName = GridTransformationConstants.GetTableName(GridTransformationConstants.GridTransformationGroupTable.gridTransformation);
            DataTable theDataTable = new DataTable(tableName);
            CreateMainTable(ref theDataTable);
            ds.Tables.Add(theDataTable);


        }
        #endregion

        #region IReferenceGroupSerialiser Members

        /// <summary>
        /// Builds one DELETE per table for the given version, stored under its table name. Unlike
        /// the SELECTs, the table name here is not bracketed. SortedList enumerates by key, so the
        /// GridTransformation statement comes before the MetaData one, which is the reverse of the
        /// order they were added.
        /// </summary>
        public void GetDeleteQueryStrings(string refGroupName, long referenceVersion, out SortedList deleteStatements)
        {
            deleteStatements = null;
            string deleteStatement = "";
            string tableName = "";

            deleteStatements = new SortedList();

            ArrayList tableList = new ArrayList();
            tableList.Add(GridTransformationConstants.GridTransformationGroupTable.metadataTable);
            tableList.Add(GridTransformationConstants.GridTransformationGroupTable.gridTransformation);
            

            foreach (GridTransformationConstants.GridTransformationGroupTable anIter in tableList)
            {
                tableName = GridTransformationConstants.GetTableName(anIter);
                deleteStatement = " Delete FROM " +
                                    tableName +
                                    " WHERE ReferenceGroupVersion = " + referenceVersion;
                // SortedList.Add throws ArgumentException on a duplicate key; the two table names
                // differ, so each is added once.
                deleteStatements.Add(tableName, deleteStatement);
            }

        }
        #endregion

        /// <summary>
        /// The call that passes pks and an index places ReferenceGroupVersion in slot 0 of pks.
        /// That single-column array becomes the table's primary key below.
        /// </summary>
        private void CreateMetaDataTable(ref DataTable metaTable)
        {
            DataColumn[] pks = new DataColumn[1];
            DatasetCreatorHelper.AddColumn(metaTable, "ReferenceGroupVersion", "System.Int64", pks, System.Convert.ToInt32(0));
            DatasetCreatorHelper.AddColumn(metaTable, "LastUpdateDateTime", "System.DateTime", false);
            DatasetCreatorHelper.AddColumn(metaTable, "LasUpdateUser", "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(metaTable, "LastUpdateMachine", "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(metaTable, "CreateDateTime", "System.DateTime", true);

            // The third argument true makes this the primary key constraint; its name is "PK_"
            // plus the table name, for example "PK_RD_GRIDTRANSFORMATION_MetaData".
            metaTable.Constraints.Add("PK_" + metaTable.TableName, pks, true);
        }

        private void CreateMainTable(ref DataTable mainTable)
        {

            // Four key slots, filled in order 0 to 3 by the four calls below. A slot left unfilled
            // would leave a null in pks when the constraint is added.
            DataColumn[] pks = new DataColumn[4];
            DatasetCreatorHelper.AddColumn(mainTable, "ReferenceGroupVersion", "System.Int64", pks, System.Convert.ToInt32(0));
            DatasetCreatorHelper.AddColumn(mainTable, "TransformationName", "System.String", DatabaseFieldLengths.ReferenceGroupNameLength, pks, System.Convert.ToInt32(1));
            DatasetCreatorHelper.AddColumn(mainTable, "PositionSystemFrom", "System.String", DatabaseFieldLengths.AttributeValueLength, pks, System.Convert.ToInt32(2));
            DatasetCreatorHelper.AddColumn(mainTable, "PositionSystemTo", "System.String", DatabaseFieldLengths.AttributeValueLength , pks, System.Convert.ToInt32(3));

            // The remaining columns are not part of the key; their names must stay aligned with
            // the column list in GetDefaultRefDataStatements.
            DatasetCreatorHelper.AddColumn(mainTable, "MajorSemiAxisMetre", "System.Double", false);
            DatasetCreatorHelper.AddColumn(mainTable, "Flattening", "System.Double", false);
            DatasetCreatorHelper.AddColumn(mainTable, "DeltaXMetres", "System.Double", false);
            DatasetCreatorHelper.AddColumn(mainTable, "DeltaYMetres", "System.Double", false);
            DatasetCreatorHelper.AddColumn(mainTable, "DeletaZMetres", "System.Double", false);
            DatasetCreatorHelper.AddColumn(mainTable, "CentralScaleFactor", "System.Double", false);
            DatasetCreatorHelper.AddColumn(mainTable, "FalseEast", "System.Double", false);
            DatasetCreatorHelper.AddColumn(mainTable, "FalseNorth", "System.Double", false);
            DatasetCreatorHelper.AddColumn(mainTable, "CentralMedianRad", "System.Double", false);
            DatasetCreatorHelper.AddColumn(mainTable, "LatOriginRad", "System.Double", false);
            DatasetCreatorHelper.AddColumn(mainTable, "FromGridPt1East", "System.Double", false);
            DatasetCreatorHelper.AddColumn(mainTable, "FromGridPt1North", "System.Double", false);
            DatasetCreatorHelper.AddColumn(mainTable, "FromGridPt2East", "System.Double", false);
            DatasetCreatorHelper.AddColumn(mainTable, "FromGridPt2North", "System.Double", false);
            DatasetCreatorHelper.AddColumn(mainTable, "ToGridPt1East", "System.Double", false);
            DatasetCreatorHelper.AddColumn(mainTable, "ToGridPt1North", "System.Double", false);
            DatasetCreatorHelper.AddColumn(mainTable, "ToGridPt2East", "System.Double", false);
            DatasetCreatorHelper.AddColumn(mainTable, "ToGridPt2North", "System.Double", false);

            DatasetCreatorHelper.AddColumn(mainTable, "HeightAdjustment", "System.Double", true);
            // Holds the integer form of a transformation type. For example, the seeded 0 is the
            // value that GetTransformationType maps back to GPSLLToLocalLL.
            DatasetCreatorHelper.AddColumn(mainTable, "TransformationType", "System.Int32", false);

            // The composite primary key is version, name, from system and to system, so one
            // version can hold several transformations that differ in any of these.
            mainTable.Constraints.Add("PK_" + mainTable.TableName, pks, true);

        }

        #region IReferenceGroupSerialiser Members

        /// <summary>
        /// Returns seed SQL: the metadata row, then one transformation row, both at
        /// ReferenceGroupVersion 1, so GetQueryStatements with version 1 selects both. The column
        /// list follows the order of the columns in CreateMainTable.
        /// </summary>
        public void GetDefaultRefDataStatements(out List<string> insertStatements)
        {
            // I am creating a few grid transformations
            insertStatements = new List<string>();

            try
            {
                string insertStmnt = "INSERT INTO RD_GRIDTRANSFORMATION_MetaData (ReferenceGroupVersion, LastUpdateDateTime, LasUpdateUser, LastUpdateMachine, CreateDateTime) VALUES (1, '1-Jan-07', 'DRALELIX', 'DRALELIX', '1-Jan-07')";
                insertStatements.Add(insertStmnt);

                // I am creating a GPSGrids values
                insertStmnt = "INSERT INTO RD_GRIDTRANSFORMATION_GridTransformation (ReferenceGroupVersion,TransformationName,PositionSystemFrom,PositionSystemTo,MajorSemiAxisMetre,Flattening,DeltaXMetres,DeltaYMetres,DeletaZMetres,CentralScaleFactor,FalseEast,FalseNorth,CentralMedianRad,LatOriginRad,FromGridPt1East,FromGridPt1North,FromGridPt2East,FromGridPt2North,ToGridPt1East,ToGridPt1North,ToGridPt2East,ToGridPt2North,HeightAdjustment,TransformationType) VALUES (1,'GPStoGRID','GPS','MINEGRID',6378160,298.25,-128.5,-53,153.4,0.9996,500000,10000000,123,0, 1, 1, 2, 2, 1, 1, 2, 2, 0, 0)";
                // The final two values fill HeightAdjustment and TransformationType. The
                // TransformationType of 0 makes the seeded transformation read back as
                // GPSLLToLocalLL.
                insertStatements.Add(insertStmnt);


            }
            catch (System.Exception)
            {
                // no default point has been created
            }

        }

        #endregion
    }
}
