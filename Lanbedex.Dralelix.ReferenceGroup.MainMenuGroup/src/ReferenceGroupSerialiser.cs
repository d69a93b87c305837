/*
 * Moves main-menu reference data between a MainMenuReferenceGroup object, an ADO.NET DataSet and
 * SQL text, with every table scoped by a ReferenceGroupVersion column. GetTableDefinition builds
 * an empty schema of thirteen tables, each with a primary key, and then links them with six
 * relations. A caller fills that DataSet and passes it to SerialiseDatasetToReferenceGroup, or
 * gets it back filled from SerialiseReferenceGroupToDataset. GetQueryStatements and
 * GetDeleteQueryStrings emit one SELECT or DELETE per table for a single version, and the nested
 * DeleteOrderComparer orders the deletes children before parents. The thirteen-table list is
 * written out separately in the select, schema and delete builders, so a table added to one must
 * be added to the other two.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.ReferenceGroup.MainMenuGroup;
// ReSharper disable once CheckNamespace

namespace Lanbedex.Dralelix.ReferenceGroup
{
    /// <summary>
    /// Has no fields, so every member builds its result only from constants and its arguments, and
    /// one instance can serve any number of calls.
    /// </summary>
    public class ReferenceGroupSerialiser : IReferenceGroupSerialiser
    {

        /// <summary>
        /// Writes the input mainMenu's object dataset to the ds parameter
        /// </summary>
        /// <param name="refGroup"></param>
        /// <param name="ds"></param>
        /// <remarks></remarks>

        public void SerialiseReferenceGroupToDataset(IReferenceGroup refGroup, ref DataSet ds)
        {
            // The cast throws InvalidCastException for any other IReferenceGroup implementation. A
            // null refGroup passes the cast and then fails on the next line with
            // NullReferenceException.
            var mainMenu = (MainMenuGroup.MainMenuReferenceGroup) refGroup;
            // ds is passed by ref, so the group may fill the caller's DataSet or hand back a
            // different instance. Either way the caller sees the result through its own variable.
            mainMenu.RetrieveObjectDataSet(ref ds);
        }

        /// <summary>
        /// Returns the Type name of the reference group type that is supported by this serialiser 
        /// </summary>
        /// <returns></returns>
        /// <remarks></remarks>
        public string GetSupportedReferenceGroupType()
        {
            // A fixed literal that is not derived from the MainMenuReferenceGroup type, so
            // renaming that class leaves this value unchanged.
            return "MainMenuGroup";

        }

        /// <summary>
        /// Returns the statements to select data from the database for a given reference version.
        /// The result is returned as a map keyed by the table name with the SQL string as the mapped object.
        /// </summary>
        /// <param name="refGroupName"></param>
        /// <param name="refGroupVersion"></param>
        /// <param name="queryStatements"></param>
        /// <remarks></remarks>
        public void GetQueryStatements(string refGroupName, Int64 refGroupVersion, ref TableNameSQLStatementPair queryStatements)
        {
            string tableName = "";
            string sql = "";
            // Clear all current entries
            queryStatements.Clear();

            // Same thirteen tables, in the same order, as GetTableDefinition and
            // GetDeleteQueryStrings. Here the order only decides the sequence of Add calls into
            // queryStatements.
            ArrayList mainMenuTables = new ArrayList();

            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.metadata);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.menuDisplayConfiguration);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.mainMenu);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.localisedMainMenu);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.mainmenuitem);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.localisedMainMenuItem);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.fixeddataelement);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.screen);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.localisedScreenDisplayName);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.staticlist);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.localisedStaticListItem);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.screensequence);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.eventTokenSelection);

            // The foreach casts each boxed ArrayList element back to MainMenuTableTypes. Only enum
            // values are added above, so the cast cannot fail.
            foreach (MainMenuConstants.MainMenuTableTypes tableType in mainMenuTables)
            {
                // Uses the same GetTableName mapping as the schema builder, so each key added
                // below equals the name of the matching DataTable in GetTableDefinition.
                tableName = MainMenuConstants.GetTableName(tableType);
                // With refGroupVersion 7 and a table named T this gives " SELECT * FROM [T] WHERE
                // ReferenceGroupVersion = 7". The Int64 is turned into digits by concatenation,
                // and the brackets quote the table name as an identifier.
                sql = " SELECT * FROM [" + tableName + "] WHERE ReferenceGroupVersion = " + refGroupVersion;
                // Each table contributes exactly one entry. queryStatements was cleared above, so
                // after the loop it holds only these thirteen statements and nothing left over
                // from earlier calls.
                queryStatements.Add(tableName, sql);
            }
        }

        /// <summary>
        /// Returns the Sql Query to select all records for a given reference group name and version.
        /// The Sql transaction is returned within a Begin and Commit transaction for reading
        /// </summary>
        /// <param name="refGroupName"></param>
        /// <param name="refGroupVersion"></param>
        /// <param name="querySQL"></param>
        /// <remarks></remarks>
        public void GetQueryStatements(string refGroupName, Int64 refGroupVersion, ref string querySQL)
        {
            // Reuses the map-building overload, so the per-table SELECT text is defined in one
            // place. refGroupName and refGroupVersion are passed through unchanged.
            TableNameSQLStatementPair statements = new TableNameSQLStatementPair();
            this.GetQueryStatements(refGroupName, refGroupVersion, ref statements);
            // For two tables A and B at version 3 the result is "Begin Transaction\n SELECT * FROM
            // [A] WHERE ReferenceGroupVersion = 3\n SELECT * FROM [B] WHERE ReferenceGroupVersion
            // = 3\nCommit;\n". The statements appear in whatever order statements.Values
            // enumerates them.
            querySQL = "Begin Transaction" + "\n";
            foreach (string sql in statements.Values)
            {
                // Each statement keeps its leading space and is followed by a newline, so
                // consecutive statements never run together on one line.
                querySQL = querySQL + sql + "\n";
            }
            // The batch text is only assigned to querySQL, overwriting whatever the caller passed
            // in. Nothing is executed against a database here.
            querySQL = querySQL + "Commit;" + "\n";
        }

        /// <summary>
        /// Populates a mainMenu from the mainMenu object contained in the dataset.
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="refGroup"></param>
        /// <remarks></remarks>
        public void SerialiseDatasetToReferenceGroup(DataSet ds, ref IReferenceGroup refGroup)
        {
            // The try covers both the cast and the submit, so a wrong group type is traced the
            // same way as a data error before it propagates.
            try
            {
                var mainMenu = (MainMenuGroup.MainMenuReferenceGroup) refGroup;
                mainMenu.SubmitObjectDataSet(ds);
                // A reference cast creates no new object, so this assigns back the same instance
                // that came in. The caller's variable keeps its identity and only the object's
                // contents have changed.
                refGroup = mainMenu;
            }
            catch (Exception ex)
            {
                // Only ex.Message goes into the trace text. The exception type and any inner
                // exception are not written here.
                MMTrace.TraceError("Error serialising data token data into reference group: " + ex.Message);
                // Rethrows to the caller after tracing, so a failed submit is never swallowed by
                // this method.
                throw ex;
            }
        }

        /// <summary>
        /// Populates the dataset with the table based on the group name
        /// </summary>
        /// <param name="refGroupName"></param>
        /// <param name="ds"></param>
        /// <remarks></remarks>
        public void GetTableDefinition(string refGroupName, ref DataSet ds)
        {
            string tableName = "";
            // Existing tables are dropped first, because ds.Tables.Add rejects a second table
            // whose name is already in the collection.
            ds.Tables.Clear();

            // Create the meta data table.
            tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.metadata);
            // Each table is built in the same three steps: take its name from MainMenuConstants,
            // let a Create method add the columns and primary key, then add it to ds. The relation
            // step at the end finds the tables by these same names.
            DataTable metaTable = new DataTable(tableName);
            CreateMetaDataTable(ref metaTable);
            ds.Tables.Add(metaTable);
            // Menu Display Configuration Table is created
            tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.menuDisplayConfiguration);
            DataTable menuTable = new DataTable(tableName);
            CreateMenuDisplayConfigurationTable(ref menuTable);
            ds.Tables.Add(menuTable);

            // Main Menu Table is created
            tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainMenu);
            DataTable mainMenuDetailTable = new DataTable(tableName);
            CreateMainMenuTable(ref mainMenuDetailTable);
            ds.Tables.Add(mainMenuDetailTable);

            // Localised Main Menu Table is created
            tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedMainMenu);
            DataTable localisedMainMenuTable = new DataTable(tableName);
            CreateLocalisedMainMenu(ref localisedMainMenuTable);
            ds.Tables.Add(localisedMainMenuTable);

            // the main menu item table
            tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainmenuitem);
            DataTable mainMenuTable = new DataTable(tableName);
            CreateMainMenuItemTable(ref mainMenuTable);
            ds.Tables.Add(mainMenuTable);

            // the localised main menu item table
            tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedMainMenuItem);
            DataTable localisedMenuItemTable = new DataTable(tableName);
            CreateLocalisedMainMenuItem(ref localisedMenuItemTable);
            ds.Tables.Add(localisedMenuItemTable);

            // the fixed data element table
            tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.fixeddataelement);
            DataTable elementTable = new DataTable(tableName);
            CreateFixedDataElement(ref elementTable);
            ds.Tables.Add(elementTable);

            // the screen definition table
            tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.screen);
            DataTable screenTable = new DataTable(tableName);
            CreateScreenTable(ref screenTable);
            ds.Tables.Add(screenTable);

            // the localised screen display name table
            tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedScreenDisplayName);
            DataTable localisedScreenTable = new DataTable(tableName);
            CreateLocalisedScreenDisplayName(ref localisedScreenTable);
            ds.Tables.Add(localisedScreenTable);

            // the static list table
            tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.staticlist);
            DataTable listTable = new DataTable(tableName);
            CreateStaticListTable(ref listTable);
            ds.Tables.Add(listTable);

            // the localised static list item table
            tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedStaticListItem);
            DataTable localisedStaticItemTable = new DataTable(tableName);
            CreateLocalisedStaticListTable(ref localisedStaticItemTable);
            ds.Tables.Add(localisedStaticItemTable);

            // the screen sequence table
            tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.screensequence);
            DataTable sequenceTable = new DataTable(tableName);
            CreateSequenceTable(ref sequenceTable);
            ds.Tables.Add(sequenceTable);

            // the menu event token selection definition table
            tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.eventTokenSelection);
            var eventSelectTable = new DataTable(tableName);
            CreateEventSelectionTable(ref eventSelectTable);
            // Every table must already be in ds before the relation step.
            // CreateForeignKeyRelationships indexes ds.Tables by name, and that indexer returns
            // null for a table not yet added, which would then fail with NullReferenceException.
            ds.Tables.Add(eventSelectTable);

            // Create the foreign key relationships
            CreateForeignKeyRelationships(ref ds);
        }

        /// <summary>
        /// Returns the delete queries for all tables
        /// </summary>
        /// <param name="refGroupName"></param>
        /// <param name="referenceVersion"></param>
        /// <param name="deleteStatements"></param>
        /// <remarks></remarks>
        public void GetDeleteQueryStrings(string refGroupName, Int64 referenceVersion, out SortedList deleteStatements)
        {
            // An out parameter must be assigned on every path. The real list replaces this null
            // once the comparer exists.
            deleteStatements = null;
            // The leading space lets the table name and WHERE clause be appended straight after
            // it. Unlike the SELECT builder, the table name is not bracketed.
            const string deleteFromStatement = " Delete FROM ";
            string tableName = "";
            string tableQueryString = "";

            // The tables are listed parents first; the SortedList gives them back in the reverse
            // order, so children are deleted before their parents.
            ArrayList tableOrder = new ArrayList();
            // The comparer holds a reference to tableOrder, not a copy. Names appended to
            // tableOrder later in the loop are therefore seen by every comparison the SortedList
            // makes afterwards.
            deleteStatements = new SortedList(new DeleteOrderComparer(tableOrder));

            // Same thirteen tables as GetTableDefinition. Every relation parent (metadata, main
            // menu item, screen) appears before each of its children, which is what the reversed
            // sort relies on.
            ArrayList mainMenuTables = new ArrayList();

            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.metadata);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.menuDisplayConfiguration);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.mainMenu);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.localisedMainMenu);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.mainmenuitem);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.localisedMainMenuItem);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.fixeddataelement);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.screen);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.localisedScreenDisplayName);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.staticlist);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.localisedStaticListItem);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.screensequence);
            mainMenuTables.Add(MainMenuConstants.MainMenuTableTypes.eventTokenSelection);

            foreach (MainMenuConstants.MainMenuTableTypes tableType in mainMenuTables)
            {
                tableName = MainMenuConstants.GetTableName(tableType);
                // For a table T at version 4 this gives " Delete FROM T WHERE
                // ReferenceGroupVersion = 4". Only rows of that single version are targeted.
                tableQueryString = deleteFromStatement + tableName + " WHERE ReferenceGroupVersion = " + referenceVersion;
                // This must run before the Add on the next line, because Add binary-searches by
                // comparing the new key with the keys already stored. Example: the
                // eventTokenSelection name is at index 12, so against metadata Compare(new,
                // metadata) = 0.CompareTo(12) = -1 and it sorts first. Before it is listed its
                // index would be -1, giving 0.CompareTo(-1) = 1, and it would sort last.
                tableOrder.Add(tableName);
                // SortedList.Add throws ArgumentException for a key that compares equal to a
                // stored one, so GetTableName must yield thirteen distinct names. The finished
                // list enumerates the eventTokenSelection table first and the metadata table last.
                deleteStatements.Add(tableName, tableQueryString);
            }
        }

        /// <summary>
        /// Creates the metadata record table that defines the mainMenu's state at a given version.
        /// </summary>
        /// <param name="metaTable"></param>
        /// <remarks></remarks>
        private void CreateMetaDataTable(ref DataTable metaTable)
        {
            // One key column means at most one metadata row per version. That row is the parent of
            // the version-only relation to the main menu item table.
            DataColumn[] primaryKeys = new DataColumn [1];

            // The final 0 is a slot index into primaryKeys. In every Create method the key calls
            // use slots 0 to the array size minus one, with none skipped or repeated.
            DatasetCreatorHelper.AddColumn(metaTable, "ReferenceGroupVersion", "System.Int64", primaryKeys, 0);
            DatasetCreatorHelper.AddColumn(metaTable, "LastUpdateDateTime", "System.DateTime", false);
            // The column is spelled LasUpdateUser, and the metadata insert in
            // GetDefaultRefDataStatements uses that same spelling, so the two must change
            // together.
            DatasetCreatorHelper.AddColumn(metaTable, "LasUpdateUser", "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(metaTable, "LastUpdateMachine", "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(metaTable, "CreateDateTime", "System.DateTime", true);
            // The true argument makes this UniqueConstraint the table's primary key, so
            // DataTable.PrimaryKey and Rows.Find work on these columns. Each Create method ends
            // with the same call under the name "PK_" plus the table name.
            metaTable.Constraints.Add("PK_" + metaTable.TableName, primaryKeys, true);
        }

        /// <summary>
        /// Creates the main menu item table
        /// </summary>
        /// <param name="mainTable"></param>
        /// <remarks></remarks>
        internal void CreateMainMenuItemTable(ref DataTable mainTable)
        {
            // The key MenuName + DisplaySequence + ReferenceGroupVersion allows one item per
            // position of a menu per version. These three columns are the parent side of the fixed
            // data element, screen sequence and event selection relations.
            DataColumn[] primaryKeys = new DataColumn [3];

            DatasetCreatorHelper.AddColumn(mainTable, "MenuName", "System.String", 1000, primaryKeys, 0);
            DatasetCreatorHelper.AddColumn(mainTable, "DisplaySequence", "System.Int64", primaryKeys, 1);
            DatasetCreatorHelper.AddColumn(mainTable, "ReferenceGroupVersion", "System.Int64", primaryKeys, 2);
            DatasetCreatorHelper.AddColumn(mainTable, "DisplayText", "System.String", 1000, false);
            DatasetCreatorHelper.AddColumn(mainTable, "DisplayImage", "System.Byte[]", true);
            DatasetCreatorHelper.AddColumn(mainTable, "EventId", "System.Int32", false);
            DatasetCreatorHelper.AddColumn(mainTable, "NextMenuId", "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(mainTable, "DisplayImageHeight", "System.Int32", true);
            DatasetCreatorHelper.AddColumn(mainTable, "DisplayImageWidth", "System.Int32", true);
            DatasetCreatorHelper.AddColumn(mainTable, "DisplayImagePixelFormat", "System.Int32", true);
            // ShortcutSequence, ShortcutColour, MenuHide and the PrimaryToken columns are outside
            // the key. They describe the item and do not take part in any relation.
            DatasetCreatorHelper.AddColumn(mainTable, "ShortcutSequence", "System.Int32", true);
            DatasetCreatorHelper.AddColumn(mainTable, "ShortcutColour", "System.Int64", true);
            DatasetCreatorHelper.AddColumn(mainTable, "MenuHide", "System.Int16", true);
            DatasetCreatorHelper.AddColumn(mainTable, "PrimaryTokenMode", "System.Int32", true);
            DatasetCreatorHelper.AddColumn(mainTable, "PrimaryToken", "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(mainTable, "PrimaryTokenType", "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(mainTable, "PrimaryTokenSelectionScreenId", "System.String", 1000, true);

            mainTable.Constraints.Add("PK_" + mainTable.TableName, primaryKeys, true);
        }

        /// <summary>
        /// Creates the screen definition table
        /// </summary>
        /// <param name="screenTable"></param>
        /// <remarks></remarks>
        private void CreateScreenTable(ref DataTable screenTable)
        {
            // The key ScreenId + ReferenceGroupVersion is the parent side of both the static list
            // relation and the screen sequence relation.
            DataColumn[] primaryKeys = new DataColumn [2];

            DatasetCreatorHelper.AddColumn(screenTable, "ScreenId", "System.String", 1000, primaryKeys, 0);
            DatasetCreatorHelper.AddColumn(screenTable, "ReferenceGroupVersion", "System.Int64", primaryKeys, 1);
            DatasetCreatorHelper.AddColumn(screenTable, "ScreenType", "System.Int32", false);
            DatasetCreatorHelper.AddColumn(screenTable, "ScreenDisplayName", "System.String", 1000, false);
            DatasetCreatorHelper.AddColumn(screenTable, "DataElementName", "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(screenTable, "ReturnValueDataType", "System.Int32", false);
            DatasetCreatorHelper.AddColumn(screenTable, "DataTokenGroupName", "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(screenTable, "ActiveListName", "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(screenTable, "NumericMin", "System.Double", true);
            DatasetCreatorHelper.AddColumn(screenTable, "NumericMax", "System.Double", true);
            DatasetCreatorHelper.AddColumn(screenTable, "DecimalPlaces", "System.Double", true);
            DatasetCreatorHelper.AddColumn(screenTable, "ConfigurationName", "System.String", 1000, true);

            screenTable.Constraints.Add("PK_" + screenTable.TableName, primaryKeys, true);
        }

        /// <summary>
        /// Creates the fixed data element table
        /// </summary>
        /// <param name="elementTable"></param>
        /// <remarks></remarks>
        private void CreateFixedDataElement(ref DataTable elementTable)
        {
            // This key lists DisplaySequence before MenuName, unlike the menu item table. The
            // relation pairs its columns by name, so key order does not affect the link.
            // DataElement in the key lets one menu item hold several named elements.
            DataColumn[] primaryKeys = new DataColumn [4];

            DatasetCreatorHelper.AddColumn(elementTable, "DisplaySequence", "System.Int64", primaryKeys, 0);
            DatasetCreatorHelper.AddColumn(elementTable, "MenuName", "System.String", 1000, primaryKeys, 1);
            DatasetCreatorHelper.AddColumn(elementTable, "DataElement", "System.String", 1000, primaryKeys,2);
            DatasetCreatorHelper.AddColumn(elementTable, "ReferenceGroupVersion", "System.Int64", primaryKeys, 3);
            DatasetCreatorHelper.AddColumn(elementTable, "DataElementDataType", "System.Int32", false);
            DatasetCreatorHelper.AddColumn(elementTable, "DataElementValueText", "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(elementTable, "DataElementValueNumeric", "System.Double", true);

            elementTable.Constraints.Add("PK_" + elementTable.TableName, primaryKeys, true);
        }

        /// <summary>
        /// Creates the static list table
        /// </summary>
        /// <param name="listTable"></param>
        /// <remarks></remarks>
        private void CreateStaticListTable(ref DataTable listTable)
        {
            // One row per list position of a screen per version. ScreenId and
            // ReferenceGroupVersion are the columns matched to the screen table's key.
            DataColumn[] primaryKeys = new DataColumn [3];

            DatasetCreatorHelper.AddColumn(listTable, "ScreenId", "System.String", 1000, primaryKeys, 0);
            DatasetCreatorHelper.AddColumn(listTable, "StaticListSequence", "System.Int64", primaryKeys,1);
            DatasetCreatorHelper.AddColumn(listTable, "ReferenceGroupVersion", "System.Int64", primaryKeys, 2);
            DatasetCreatorHelper.AddColumn(listTable, "DisplayValue", "System.String", 1000, false);
            DatasetCreatorHelper.AddColumn(listTable, "ReturnValueText", "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(listTable, "ReturnValueNumeric", "System.Double", true);

            listTable.Constraints.Add("PK_" + listTable.TableName, primaryKeys, true);
        }

        /// <summary>
        /// Creates the screen sequence table
        /// </summary>
        /// <param name="sequenceTable"></param>
        /// <remarks></remarks>
        private void CreateSequenceTable(ref DataTable sequenceTable)
        {
            // The key combines a menu item (MenuName, DisplaySequence, version) with a screen
            // (ScreenId). The same screen can therefore appear under many items, one item can list
            // many screens, and each row is the child of both a menu item and a screen.
            DataColumn[] primaryKeys = new DataColumn [4];

            DatasetCreatorHelper.AddColumn(sequenceTable, "MenuName", "System.String", 1000, primaryKeys, 0);
            DatasetCreatorHelper.AddColumn(sequenceTable, "DisplaySequence", "System.Int64", primaryKeys, 1);
            DatasetCreatorHelper.AddColumn(sequenceTable, "ScreenId", "System.String", 1000, primaryKeys, 2);
            DatasetCreatorHelper.AddColumn(sequenceTable, "ReferenceGroupVersion", "System.Int64", primaryKeys, 3);
            DatasetCreatorHelper.AddColumn(sequenceTable, "ScreenSequence", "System.Int64", false);

            sequenceTable.Constraints.Add("PK_" + sequenceTable.TableName, primaryKeys, true);
        }

        /// <summary>
        /// Creates the mainmenu definition table
        /// </summary>
        /// <param name="mainMenuTable"></param>
        /// <remarks></remarks>
        private void CreateMainMenuTable(ref DataTable mainMenuTable)
        {
            // One menu per name per version. The default inserts add two menus at version 1 with
            // different names, so they do not clash on this key.
            DataColumn[] primaryKeys = new DataColumn [2];

            DatasetCreatorHelper.AddColumn(mainMenuTable, "MenuName", "System.String", 1000, primaryKeys, 0);
            DatasetCreatorHelper.AddColumn(mainMenuTable, "ReferenceGroupVersion", "System.Int64", primaryKeys, 1);
            DatasetCreatorHelper.AddColumn(mainMenuTable, "DefaultDisplayName", "System.String", 1000, false);
            DatasetCreatorHelper.AddColumn(mainMenuTable, "ConfigurationName", "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(mainMenuTable, "ConfirmConfigurationName", "System.String", 1000, true);

            mainMenuTable.Constraints.Add("PK_" + mainMenuTable.TableName, primaryKeys, true);
        }

        /// <summary>
        /// Creates the localised mainmenu definition table
        /// </summary>
        /// <param name="localisedMainMenuTable"></param>
        /// <remarks></remarks>
        private void CreateLocalisedMainMenu(ref DataTable localisedMainMenuTable)
        {
            DataColumn[] primaryKeys = new DataColumn [3];

            // Locale is given a size argument of 50 where the names use 1000. The key allows one
            // DisplayName per locale per menu per version.
            DatasetCreatorHelper.AddColumn(localisedMainMenuTable, "Locale", "System.String", 50, primaryKeys, 0);
            DatasetCreatorHelper.AddColumn(localisedMainMenuTable, "MenuName", "System.String", 1000, primaryKeys, 1);
            DatasetCreatorHelper.AddColumn(localisedMainMenuTable, "ReferenceGroupVersion", "System.Int64", primaryKeys, 2);
            DatasetCreatorHelper.AddColumn(localisedMainMenuTable, "DisplayName", "System.String", 1000, false);

            localisedMainMenuTable.Constraints.Add("PK_" + localisedMainMenuTable.TableName, primaryKeys, true);
        }

        /// <summary>
        /// Creates the localised main menu item table
        /// </summary>
        /// <param name="localisedMenuItemTable"></param>
        /// <remarks></remarks>
        internal void CreateLocalisedMainMenuItem(ref DataTable localisedMenuItemTable)
        {
            // The key adds Locale in front of the menu item's three key columns, giving one
            // localised text and image set per locale per item per version.
            DataColumn[] primaryKeys = new DataColumn [4];

            DatasetCreatorHelper.AddColumn(localisedMenuItemTable, "Locale", "System.String", 50, primaryKeys, 0);
            DatasetCreatorHelper.AddColumn(localisedMenuItemTable, "MenuName", "System.String", 1000, primaryKeys, 1);
            DatasetCreatorHelper.AddColumn(localisedMenuItemTable, "DisplaySequence", "System.Double", primaryKeys, 2);
            DatasetCreatorHelper.AddColumn(localisedMenuItemTable, "ReferenceGroupVersion", "System.Int64", primaryKeys, 3);
            DatasetCreatorHelper.AddColumn(localisedMenuItemTable, "DisplayText", "System.String", 1000, false);
            DatasetCreatorHelper.AddColumn(localisedMenuItemTable, "DisplayImage", "System.Byte[]", true);
            DatasetCreatorHelper.AddColumn(localisedMenuItemTable, "DisplayImageHeight", "System.Int32", true);
            DatasetCreatorHelper.AddColumn(localisedMenuItemTable, "DisplayImageWidth", "System.Int32", true);
            DatasetCreatorHelper.AddColumn(localisedMenuItemTable, "DisplayImagePixelFormat", "System.Int32", true);

            localisedMenuItemTable.Constraints.Add("PK_" + localisedMenuItemTable.TableName, primaryKeys, true);
        }

        /// <summary>
        /// Creates the menu configuration table
        /// </summary>
        /// <param name="menuConfigurationTable"></param>
        /// <remarks></remarks>
        private void CreateMenuDisplayConfigurationTable(ref DataTable menuConfigurationTable)
        {
            // The key ConfigurationName + SettingName + version means a configuration is a group
            // of setting rows. Each row carries a text column, a numeric column and
            // SettingNameDataType.
            DataColumn[] primaryKeys = new DataColumn [3];

            DatasetCreatorHelper.AddColumn(menuConfigurationTable, "ConfigurationName", "System.String", 1000, primaryKeys, 0);
            DatasetCreatorHelper.AddColumn(menuConfigurationTable, "SettingName", "System.String", 1000, primaryKeys, 1);
            DatasetCreatorHelper.AddColumn(menuConfigurationTable, "ReferenceGroupVersion", "System.Int64", primaryKeys, 2);
            DatasetCreatorHelper.AddColumn(menuConfigurationTable, "SettingNameText", "System.String", 1000, true);
            DatasetCreatorHelper.AddColumn(menuConfigurationTable, "SettingNameNumeric", "System.Double", true);
            DatasetCreatorHelper.AddColumn(menuConfigurationTable, "SettingNameDataType", "System.Int32", false);

            menuConfigurationTable.Constraints.Add("PK_" + menuConfigurationTable.TableName, primaryKeys, true);
        }

        /// <summary>
        /// Creates the localised static list item table
        /// </summary>
        /// <param name="localisedStaticItemTable"></param>
        /// <remarks></remarks>
        private void CreateLocalisedStaticListTable(ref DataTable localisedStaticItemTable)
        {
            // Mirrors the static list key with Locale in front, giving one localised DisplayValue
            // per locale per list position.
            DataColumn[] primaryKeys = new DataColumn [4];

            DatasetCreatorHelper.AddColumn(localisedStaticItemTable, "Locale", "System.String", 50, primaryKeys, 0);
            DatasetCreatorHelper.AddColumn(localisedStaticItemTable, "ScreenId", "System.String", 1000, primaryKeys, 1);
            DatasetCreatorHelper.AddColumn(localisedStaticItemTable, "StaticListSequence", "System.Int64",primaryKeys, 2);
            DatasetCreatorHelper.AddColumn(localisedStaticItemTable, "ReferenceGroupVersion", "System.Int64", primaryKeys, 3);
            DatasetCreatorHelper.AddColumn(localisedStaticItemTable, "DisplayValue", "System.String", 1000, false);
            localisedStaticItemTable.Constraints.Add("PK_" + localisedStaticItemTable.TableName, primaryKeys, true);
        }

        /// <summary>
        /// Creates the localised screen display name table
        /// </summary>
        /// <param name="localisedScreenTable"></param>
        /// <remarks></remarks>
        private void CreateLocalisedScreenDisplayName(ref DataTable localisedScreenTable)
        {
            // Mirrors the screen key with Locale in front, giving one localised ScreenDisplayName
            // per locale per screen per version.
            DataColumn[] primaryKeys = new DataColumn [3];

            DatasetCreatorHelper.AddColumn(localisedScreenTable, "Locale", "System.String", 50, primaryKeys, 0);
            DatasetCreatorHelper.AddColumn(localisedScreenTable, "ScreenId", "System.String", 1000, primaryKeys, 1);
            DatasetCreatorHelper.AddColumn(localisedScreenTable, "ReferenceGroupVersion", "System.Int64", primaryKeys,2);
            DatasetCreatorHelper.AddColumn(localisedScreenTable, "ScreenDisplayName", "System.String", 1000, false);
            localisedScreenTable.Constraints.Add("PK_" + localisedScreenTable.TableName, primaryKeys, true);
        }

        /// <summary>
        /// Creates the menu event token selection table
        /// </summary>
        /// <param name="eventSelectTable"></param>
        /// <remarks></remarks>
        private void CreateEventSelectionTable(ref DataTable eventSelectTable)
        {
            DataColumn[] primaryKeys = new DataColumn[3];

            DatasetCreatorHelper.AddColumn(eventSelectTable, "MenuName", "System.String", 1000, primaryKeys, 0);
            DatasetCreatorHelper.AddColumn(eventSelectTable, "ReferenceGroupVersion", "System.Int64", primaryKeys, 1);
            // EventInformationSelectionType is in the key and DisplaySequence is not. A menu can
            // therefore have one row per selection type per version, each row pointing at one item
            // through DisplaySequence in the relation built later.
            DatasetCreatorHelper.AddColumn(eventSelectTable, "EventInformationSelectionType", "System.Int32", primaryKeys, 2);
            DatasetCreatorHelper.AddColumn(eventSelectTable, "DisplaySequence", "System.Int64", false);

            eventSelectTable.Constraints.Add("PK_" + eventSelectTable.TableName, primaryKeys, true);
        }

        /// <summary>
        /// Creates foreign key relationships for the mainMenu tables
        /// </summary> 
        /// <param name="ds"></param>
        /// <remarks></remarks>
        private void CreateForeignKeyRelationships(ref DataSet ds)
        {
            // Create metadata and menu item relationship
            string parentTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.metadata);
            string childTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainmenuitem);
            // Columns are looked up by the exact names used in the Create methods. A name that
            // does not match makes Columns[...] return null, and the relation is then built from a
            // null column.
            DataColumn[] parentColumns = {ds.Tables[parentTableName].Columns["ReferenceGroupVersion"]};
            DataColumn[] childColumns = {ds.Tables[childTableName].Columns["ReferenceGroupVersion"]};
            // Metadata to menu item is joined on version alone, so every menu item row belongs to
            // the metadata row of its version.
            DataRelation relationship =
                DatasetCreatorHelper.CreateForeignKeyRelation(parentTableName, childTableName, parentColumns, childColumns);
            ds.Relations.Add(relationship);
            // Create main menu item to fixed data element relationship
            parentTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainmenuitem);
            childTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.fixeddataelement);
            // Column pairs match by array position, so slots 0, 1 and 2 must hold MenuName,
            // DisplaySequence and ReferenceGroupVersion on both sides. A swap would pair unlike
            // columns.
            parentColumns = new DataColumn[3];
            childColumns = new DataColumn[3];
            parentColumns [0] = ds.Tables[parentTableName].Columns["MenuName"];
            parentColumns [1] = ds.Tables[parentTableName].Columns["DisplaySequence"];
            parentColumns [2] = ds.Tables[parentTableName].Columns["ReferenceGroupVersion"];
            childColumns[0] = ds.Tables[childTableName].Columns["MenuName"];
            childColumns[1] = ds.Tables[childTableName].Columns["DisplaySequence"];
            childColumns[2] = ds.Tables[childTableName].Columns["ReferenceGroupVersion"];
            relationship =
                DatasetCreatorHelper.CreateForeignKeyRelation(parentTableName, childTableName, parentColumns, childColumns);
            ds.Relations.Add(relationship);
            // Create Screen and Static List relationship           
            parentTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.screen);
            childTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.staticlist);
            // Screen to static list uses two slots: ScreenId, then ReferenceGroupVersion, in the
            // same order on parent and child.
            parentColumns = new DataColumn[2];
            childColumns = new DataColumn[2];
            parentColumns[0] = ds.Tables[parentTableName].Columns["ScreenId"];
            parentColumns[1] = ds.Tables[parentTableName].Columns["ReferenceGroupVersion"];
            childColumns[0] = ds.Tables[childTableName].Columns["ScreenId"];
            childColumns[1] = ds.Tables[childTableName].Columns["ReferenceGroupVersion"];
            relationship =
                DatasetCreatorHelper.CreateForeignKeyRelation(parentTableName, childTableName, parentColumns, childColumns);
            ds.Relations.Add(relationship);           
            // Create main menu item and screen sequence relationship
            parentTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainmenuitem);
            childTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.screensequence);
            // The menu item becomes a parent of the screen sequence table using its full
            // three-column key.
            parentColumns = new DataColumn[3];
            childColumns = new DataColumn[3];
            parentColumns[0] = ds.Tables[parentTableName].Columns["MenuName"];
            parentColumns[1] = ds.Tables[parentTableName].Columns["DisplaySequence"];
            parentColumns[2] = ds.Tables[parentTableName].Columns["ReferenceGroupVersion"];
            childColumns[0] = ds.Tables[childTableName].Columns["MenuName"];
            childColumns[1] = ds.Tables[childTableName].Columns["DisplaySequence"];
            childColumns[2] = ds.Tables[childTableName].Columns["ReferenceGroupVersion"];
            relationship =
                DatasetCreatorHelper.CreateForeignKeyRelation(parentTableName, childTableName, parentColumns, childColumns);
            ds.Relations.Add(relationship);
            // Create screen and sequence relationship
            parentTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.screen);
            childTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.screensequence);
            // This gives the screen sequence table a second parent, so each of its rows is tied
            // both to a menu item and to a screen.
            parentColumns = new DataColumn[2];
            childColumns = new DataColumn[2];
            parentColumns[0] = ds.Tables[parentTableName].Columns["ScreenId"];
            parentColumns[1] = ds.Tables[parentTableName].Columns["ReferenceGroupVersion"];
            childColumns[0] = ds.Tables[childTableName].Columns["ScreenId"];
            childColumns[1] = ds.Tables[childTableName].Columns["ReferenceGroupVersion"];
            relationship =
                DatasetCreatorHelper.CreateForeignKeyRelation(parentTableName, childTableName, parentColumns, childColumns);
            ds.Relations.Add(relationship);
            // Create main menu item and event token relationship
            parentTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainmenuitem);
            // The child side takes DisplaySequence from the event selection table, where it is an
            // ordinary column rather than part of the key.
            parentColumns = new DataColumn[3];
            childTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.eventTokenSelection);
            childColumns = new DataColumn[3];
            parentColumns[0] = ds.Tables[parentTableName].Columns["MenuName"];
            parentColumns[1] = ds.Tables[parentTableName].Columns["DisplaySequence"];
            parentColumns[2] = ds.Tables[parentTableName].Columns["ReferenceGroupVersion"];
            childColumns[0] = ds.Tables[childTableName].Columns["MenuName"];
            childColumns[1] = ds.Tables[childTableName].Columns["DisplaySequence"];
            childColumns[2] = ds.Tables[childTableName].Columns["ReferenceGroupVersion"];
            relationship =
                DatasetCreatorHelper.CreateForeignKeyRelation(parentTableName, childTableName, parentColumns, childColumns);
            ds.Relations.Add(relationship);
        }

        /// <summary>
        /// This retrieves the insert statements for default data.
        /// In this case it creates the main menu meta data and creates the default loader and truck menus. 
        /// </summary>
        /// <param name="insertStatements"></param>
        /// <remarks></remarks>
        public void GetDefaultRefDataStatements(out List<string> insertStatements)
        {
            // A new list is always created, so the caller never gets statements appended to an
            // earlier list.
            insertStatements = new List<string>();
            // Creates the metadata row for version 1. Both menus inserted below also use version
            // 1, and the column names follow CreateMetaDataTable, including LasUpdateUser.
            insertStatements.Add("INSERT INTO RD_MAINMENU_MetaData (ReferenceGroupVersion, LastUpdateDateTime, LasUpdateUser, LastUpdateMachine, CreateDateTime) VALUES (1, '1-Jan-07', 'DRALELIX', 'DRALELIX', '1-Jan-07')");
            // These table names are literals rather than calls to MainMenuConstants.GetTableName,
            // so a table rename there must be repeated here. Both configuration columns are
            // inserted as SQL null.
            insertStatements.Add("INSERT INTO RD_MAINMENU_MainMenu(ReferenceGroupVersion,MenuName,DefaultDisplayName, ConfigurationName, ConfirmConfigurationName) VALUES (1, 'LoaderMenu', 'Loader Menu', null, null)");
            insertStatements.Add("INSERT INTO RD_MAINMENU_MainMenu(ReferenceGroupVersion,MenuName,DefaultDisplayName, ConfigurationName, ConfirmConfigurationName) VALUES (1, 'TruckMenu', 'Truck Menu', null, null)");
        }

        /// <summary>
        /// Orders the delete statements children first: the tables are listed parents first, so
        /// the later a table is listed, the sooner it is deleted.
        /// </summary>
        private class DeleteOrderComparer : IComparer
        {
            /// <summary>
            /// The list that defines the sort. In GetDeleteQueryStrings it is the same tableOrder
            /// instance that keeps growing while keys are added.
            /// </summary>
            private readonly IList order;

            /// <summary>
            /// order may still be empty when the comparer is made. GetDeleteQueryStrings fills it
            /// afterwards, one name just before each Add.
            /// </summary>
            public DeleteOrderComparer(IList order)
            {
                this.order = order;
            }

            /// <summary>
            /// IndexOf matches by Equals, so string keys match by value. A key not in order gets
            /// -1; against a listed key y at index k, Compare(missing, y) = k.CompareTo(-1) is
            /// positive, so unlisted keys sort after every listed one. Two unlisted keys compare
            /// equal, and SortedList.Add rejects the second as a duplicate.
            /// </summary>
            public int Compare(object x, object y)
            {
                // Comparing y's index against x's, rather than x's against y's, is what reverses
                // the order: a higher list index sorts earlier. Each IndexOf is a linear search of
                // order.
                return order.IndexOf(y).CompareTo(order.IndexOf(x));
            }
        }
    }
}
