using System;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Lanbedex.Dralelix.ReferenceGroup.MainMenuGroup
{
    public class MainMenuReferenceGroup : IMainMenuItemReferenceGroup
    {
        private string m_groupName = "MainMenuGroup";
        private const string MENU_ITEM_TYPE = "MainMenuItem";
        private const string MENU_ITEM_LOCAL_TYPE = "MainMenuLocalType";
        private long m_groupVersion;
        private DateTime m_lastPublishedTime = DateTime.MinValue;
        private DataSet m_objectDataSet;
        #region IMainMenuReferenceGroup Members

        #region  Main Menu Object Methods
        /// <summary>
        /// Create a new MainMenu object. This object can be further initialised and then Stored into the ReferenceGroup.
        /// </summary>
        /// <param name="menuName"></param>
        /// <returns></returns>
        public IMainMenu CreateNewMainMenu(string menuName)
        {
            return new MainMenu(menuName);
        }
        
        public bool GetAllMainMenuNames(out List<string> mainMenuNames)
        {
            bool successFlag = false;
            mainMenuNames = null;

            try
            {
                string mainMenuTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainMenu);
                mainMenuNames = new List<string>();
                for (int i = 0; i < m_objectDataSet.Tables[mainMenuTableName].Rows.Count; i++)
                {
                    string menuName = m_objectDataSet.Tables[mainMenuTableName].Rows[i]["MenuName"].ToString();
                    if (!mainMenuNames.Contains(menuName))
                    {
                        mainMenuNames.Add(menuName);
                    }
                }
                successFlag = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("GetMainMenuObject() : Error occurred " + ex.ToString());
            }

            return successFlag;
        } 
        public bool GetAllMainMenuObjects(out SortedList<string,IMainMenu> mainMenuObjects)
        {
            bool successFlag = false;
            mainMenuObjects = null;

            try
            {
                List<string> menuNames = new List<string>();
                if (GetAllMainMenuNames(out menuNames))
                {
                    mainMenuObjects = new SortedList<string, IMainMenu>();
                    IMainMenu localMainMenuObject;
                    foreach (string menuName in menuNames)
                    {
                        if (GetMainMenuObject(menuName, out localMainMenuObject))
                        {
                            mainMenuObjects.Add(menuName, localMainMenuObject);
                        }
                        else
                        {
                            MMTrace.TraceError("GetAllMainMenuObjects() : Failed to retrieve " + menuName + " IMainMenu object.");
                        }
                    }
                }
                successFlag = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("GetMainMenuObject() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        /// <summary>
        /// Retrieve a specific menu object with the given name.
        /// </summary>
        /// <param name="mainMenuName"></param>
        /// <param name="mainMenuObject"></param>
        /// <returns></returns>
        public bool GetMainMenuObject(string mainMenuName, out IMainMenu mainMenuObject)
        {
            bool successFlag = false;
            mainMenuObject = null;
            string searchCriteria = "";
            try
            {
                // Every lookup in this method is limited to the current group version and the
                // given menu name.
                searchCriteria = "ReferenceGroupVersion = '" + m_groupVersion.ToString() + "' and MenuName = '" + mainMenuName + "'";
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainMenu);
                DataRow[] foundRows = m_objectDataSet.Tables[tableName].Select(searchCriteria);
                if (foundRows.Length > 0)
                {
                    // Retrieve Main Menu Details.
                    MainMenu newMainMenuObject = new MainMenu(mainMenuName);
                    newMainMenuObject.DefaultMenuDisplayName = foundRows[0]["DefaultDisplayName"].ToString();
                    string configurationName = "";
                    string confirmConfigurationName = "";
                    if (foundRows[0]["ConfigurationName"] != DBNull.Value)
                    {
                        configurationName = foundRows[0]["ConfigurationName"].ToString();
                    }
                    if (foundRows[0]["ConfirmConfigurationName"] != DBNull.Value)
                    {
                        confirmConfigurationName = foundRows[0]["ConfirmConfigurationName"].ToString();
                    }
                    SortedList<string, string> localisedDisplayNames;
                    GetLocalisedMainMenu(mainMenuName, out localisedDisplayNames);
                    newMainMenuObject.StoreLocalisedDisplayNamesList(localisedDisplayNames);
                    IMainMenuDisplayConfiguration configItem;
                    if (GetDisplayConfigurationItem(configurationName, out configItem))
                    {
                        newMainMenuObject.SetMenuConfigurationItem(configItem);
                    }
                    IMainMenuDisplayConfiguration confirmConfigItem;
                    if (GetDisplayConfigurationItem(confirmConfigurationName, out confirmConfigItem))
                    {
                        newMainMenuObject.SetConfirmConfigurationItem(confirmConfigItem);
                    }
                    // Retrieve and populate Menu Items.
                    string menuItemTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainmenuitem);
                    DataTable menuItemTable = m_objectDataSet.Tables[menuItemTableName];
                    foundRows = menuItemTable.Select(searchCriteria);
                    if (foundRows.Length > 0)
                    {
                        // First Retrieve and build the MenuItem Objects
                        foreach (DataRow row in foundRows)
                        {
                            MainMenuItem newMenuItem;
                            if (ConvertToMenuItem(row, out newMenuItem))
                            {
                                // Retrieve the screens sequences for this menu item. 
                                SortedList<long, IMainMenuScreen> screenSeqList;
                                if (GetScreenSequenceByMenuItem(newMenuItem.MainMenuName, newMenuItem.DisplaySequence, out screenSeqList))
                                {
                                    newMenuItem.StoreScreenSequence(screenSeqList);
                                }
                                // Retrieve and Fixed Data Elements for this menu item.		
                                List<IFixedDataElement> fixedElements;
                                if (GetFixedDataElement(newMenuItem.MainMenuName, newMenuItem.DisplaySequence, out fixedElements))
                                {
                                    newMenuItem.StoreFixedDataElements(fixedElements);
                                }
                                // The out value is set only once at least one item converts. A
                                // menu with no item rows returns false with a null menu, even if
                                // its menu row exists.
                                mainMenuObject = newMainMenuObject;
                                newMainMenuObject.AddMenuItem(newMenuItem);
                            }
                        }
                        // Success needs at least one menu item row, even if none of those rows
                        // converted.
                        successFlag = true;
                    }
                    if (successFlag)
                    {
                        // Retrieve and populate Event Selection Mapping.
                        string mappingTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.eventTokenSelection);
                        DataTable selectMappingTable = m_objectDataSet.Tables[mappingTableName];
                        DataRow[] mappingRows = selectMappingTable.Select(searchCriteria);
                        if (mappingRows != null && mappingRows.Length > 0)
                        {
                            SortedList<int, long> selectionMapping = new SortedList<int, long>();
                            foreach (DataRow row in mappingRows)
                            {
                                int selectionType;
                                long menuId;
                                ConvertDataRowToEventSelectionItem(row, out selectionType, out menuId);
                                // A repeated selection type throws here. The catch below handles
                                // it.
                                selectionMapping.Add(selectionType, menuId);

                            }
                            newMainMenuObject.AddEventSelectionItems(selectionMapping);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("GetMainMenuObject() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        /// <summary>
        /// Store a Menu Object into the ReferenceGroup.
        /// </summary>
        /// <param name="mainMenuObject"></param>
        /// <returns></returns>
        public bool StoreMainMenuObject(IMainMenu mainMenuObject)
        {
            bool successFlag = false;
            // Store current LastUpdatePublishedTime in case there is a failure.
            DateTime storeCurrentTime = m_lastPublishedTime;
            // Set the time
            m_lastPublishedTime = DateTime.Now;

            // Remove data associated with the Menu Name. (Delete operation are not auto, so after they have been deleted the updated LastUpdateTime is required to be updated.
            if (RemoveMenuNameData(mainMenuObject.MenuName) && UpdateLastUpdateTime())
            {
                // Store the Menu.
                if (StoreMainMenu(mainMenuObject))
                {
                    // Store the menu Items for this Menu.
                    SortedList<long, IMainMenuItem> orderedMenuItems;
                    if (mainMenuObject.GetAllMenuItems(out orderedMenuItems))
                    {
                        // The keys are copied first so that the items are stored in ascending
                        // display-sequence order.
                        long[] localKeys = new long[orderedMenuItems.Count];
                        orderedMenuItems.Keys.CopyTo(localKeys, 0);
                        for (int i = 0; i < localKeys.Length; i++)
                        {
                            StoreMenuItemObject(orderedMenuItems[localKeys[i]]);
                        }
                    }
                    successFlag = true;
                }
            }
            if (!successFlag)
            {
                m_lastPublishedTime = storeCurrentTime;
            }
            return successFlag;
        }
        
        #endregion

        #region Screen Data Methods

        /// <summary>
        /// Stores a MainMenuScreen Object.
        /// </summary>
        /// <param name="mainMenuScreenObject"></param>
        /// <returns></returns>
        public bool StoreMainMenuScreenObject(IMainMenuScreen mainMenuScreenObject)
        {
            bool successFlag = false;
            // Store current LastUpdatePublishedTime in case there is a failure.
            DateTime storeCurrentTime = m_lastPublishedTime;
            // Set the time
            m_lastPublishedTime = DateTime.Now;

            try
            {
                string screenId = mainMenuScreenObject.ScreenId;
                // Retrieve the required table.
                string seachCriteria = "ScreenId = '" + screenId + "'";
                // Remove the exisiting Static List table entries for this screen.
                string screenListTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.staticlist);
                string screenTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.screen);
                if (UpdateLastUpdateTime())
                {
                    // Static list rows and the screen row are matched by ScreenId alone, so rows
                    // for every group version are removed.
                    DataRow[] foundRows = m_objectDataSet.Tables[screenListTableName].Select(seachCriteria);
                    foreach (DataRow row in foundRows)
                    {
                        row.Delete();
                    }
                    foundRows = m_objectDataSet.Tables[screenTableName].Select(seachCriteria);
                    if(foundRows.Length > 0)
                    {
                        foundRows[0].Delete();
                    }
                    // Add screen information to the Screen list table.
                    DataRow screenRow = m_objectDataSet.Tables[screenTableName].NewRow();
                    // Screen Id column
                    screenRow["ScreenId"] = screenId;
                    // Screen Type
                    screenRow["ScreenType"] = MainMenuConstants.ConvertFromScreenTypeToInt(mainMenuScreenObject.ScreenType);
                    // Screen Name Column
                    screenRow["ScreenDisplayName"] = mainMenuScreenObject.DefaultScreenDisplayName;
                    screenRow["DataElementName"] = mainMenuScreenObject.DataElementName;
                    screenRow["ReturnValueDataType"] = mainMenuScreenObject.ReturnValueDataType;
                    screenRow["DataTokenGroupName"] = mainMenuScreenObject.DataTokenGroupName;
                    screenRow["ActiveListName"] = mainMenuScreenObject.ActiveListName;
                    screenRow["NumericMin"] = mainMenuScreenObject.NumericMinimum;
                    screenRow["NumericMax"] = mainMenuScreenObject.NumericMaximum;
                    screenRow["DecimalPlaces"] = mainMenuScreenObject.DecimalPlaces;
                    // Serialisation Version.
                    screenRow["ReferenceGroupVersion"] = m_groupVersion;
                    if (mainMenuScreenObject.ScreenDisplayConfiguration != null)
                    {
                        screenRow["ConfigurationName"] = mainMenuScreenObject.ScreenDisplayConfiguration.ConfigurationName;
                    }
                    m_objectDataSet.Tables[screenTableName].Rows.Add(screenRow);

                    SortedList<string, string> localisedScreenDisplayNames;
                    mainMenuScreenObject.GetLocalisedScreenDisplayNameList(out localisedScreenDisplayNames);
                    StoreLocalisedScreenDisplayName(localisedScreenDisplayNames, screenId);


                    SortedList<long, MainMenuStaticListEntry> staticList;
                    if (mainMenuScreenObject.GetStaticList(out staticList))
                    {
                        StoreStaticList(staticList);
                    }
                    successFlag = true;
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("GetMainMenuObject() : Error occurred " + ex.ToString());
            }

            if (!successFlag)
            {
                m_lastPublishedTime = storeCurrentTime;
            }
            return successFlag;
        }

        /// <summary>
        /// Create a new MainMenuScreen object. This object can be further initialised and then stored in the ReferenceGroup.
        /// </summary>
        /// <param name="screenName"></param>
        /// <returns></returns>
        public IMainMenuScreen CreateNewMainMenuScreen(string screenName)
        {
            return new MainMenuScreen(screenName);
        }
     
        #endregion

        #region DisplayConfiguration Data Methods

        /// <summary>
        /// Store the MainMenuDisplayConfiguration recordset with the current dataset.
        /// </summary>
        /// <returns></returns>
        public bool StoreDisplayConfiguration(IMainMenuDisplayConfiguration configToStore)
        {
            return StoreMenuDisplayConfiguration(configToStore);
        }

        /// <summary>
        /// Create a new MainMenuDisplayConfiguration with the given name. 
        /// This object can be further initialised with configuration items and stored.
        /// </summary>
        /// <param name="configurationName"></param>
        /// <returns></returns>
        public IMainMenuDisplayConfiguration CreateNewMenuConfigurationItem(string configurationName)
        {
            return new MainMenuDisplayConfiguration(configurationName);
        }

        public bool GetAllShortcutMainMenuItems(string menuName, out SortedList<int, IMainMenuItem> menuShortcutItems)
        {
            bool successFlag = false;
            menuShortcutItems = null;

            string searchCriteria = "";
            try
            {
                searchCriteria = "MenuName = '" + menuName + "'";
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainmenuitem);
                DataRow[] foundRows = m_objectDataSet.Tables[tableName].Select(searchCriteria);
                menuShortcutItems = new SortedList<int, IMainMenuItem>();
                MainMenuItem localMenuItem = null;
                foreach (DataRow row in foundRows)
                {
                    ConvertToMenuItem(row, out localMenuItem);
                    // A shortcut sequence below zero means the item has no shortcut, and the
                    // converter uses -1 when the column is null. Two items with the same shortcut
                    // sequence make Add throw.
                    if (localMenuItem.ShortcutSequence >= 0)
                    {
                        menuShortcutItems.Add(localMenuItem.ShortcutSequence, localMenuItem);
                    }
                }
                successFlag = true;
            }
            catch (Exception)
            {
                // This method lets exceptions reach the caller, unlike the other lookups, which
                // log and return false.
                throw;
            }
            return successFlag;
        }
        #endregion

        #endregion

        #region IReferenceGroup Members

        public string ReferenceGroupName
        {
            get
            {
                return m_groupName;
            }
            set
            {
                m_groupName = "MainMenuGroup";
            }
        }

        public long ReferenceGroupVersion
        {
            get
            {
                return m_groupVersion;
            }
            set
            {
                m_groupVersion = value;
            }
        }

        public DateTime ReferenceGroupVersionDate
        {
            get
            {
                return m_lastPublishedTime;
            }
            set
            {
                // Update the Time recorded for this publication.
                SetLastUpdatedTime(value);
            }
        }

        public string ReferenceGroupType
        {
            get
            {
                return "MainMenuGroup";
            }
        }

        /// <summary>
        /// Unique key comprising of the ReferenceGroupName, ReferenceGroupType and ReferenceGroupVersion Number.
        /// </summary>
        public string UniqueKey
        {
            get
            {
                // Example key for version 3: "MainMenuGroup--##--MainMenuGroup--##--3".
                return ReferenceGroupName + "--##--" + ReferenceGroupType + "--##--" + ReferenceGroupVersion;
            }
        }

        public bool GroupIsEmpty()
        {
            bool resultIsEmpty = true;
            try
            {
                // First Check that the underlying dataset has been created.
                if (m_objectDataSet != null)
                {
                    // Check for rows in the Main Menu Table.
                    string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainMenu);
                    DataTable mlvTable = m_objectDataSet.Tables[tableName];
                    // A null dataset, a missing table or a table with no rows all count as empty.
                    if (mlvTable.Rows.Count > 0)
                    {
                        resultIsEmpty = false;
                    }
                }
            }
            catch (Exception)
            {
                resultIsEmpty = true;
            }
            return resultIsEmpty;
        }

        public long Checksum
        {
            get
            {
                // The checksum is the UTC tick count of the last publish time, so it changes
                // whenever a store succeeds. A failed store restores the previous time.
                return m_lastPublishedTime.ToUniversalTime().Ticks;
            }
        }

        public bool ExportToReferenceGroupGenericObject(out ReferenceGroupGenericObject genericRefObject)
        {

            // The export works on a copy, so the metadata table added next never becomes part of
            // the live dataset.
            DataSet dsLocal = m_objectDataSet.Copy();
            dsLocal.Tables.Add(CreateGenericObjectMetaDataTable());
            ReferenceGroupGenericParameter[] newGenericParams;
            if (CreateGenericParameters(dsLocal, out newGenericParams))
            {
                genericRefObject = new ReferenceGroupGenericObject(dsLocal, ReferenceGroupType, newGenericParams);
            }
            else
            {
                genericRefObject = new ReferenceGroupGenericObject(dsLocal, ReferenceGroupType);
            }

            return true;
        }

        private bool CreateGenericParameters(DataSet exportDataSet, out ReferenceGroupGenericParameter[] genericParams)
        {
            bool successFlag = false;
            genericParams = null;
            try
            {
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainmenuitem);
                DataTable table = exportDataSet.Tables[tableName];
                string searchCriteria = "ReferenceGroupVersion = '" + m_groupVersion.ToString() + "'";
                DataRow[] foundRows = table.Select(searchCriteria);

                List<ReferenceGroupGenericParameter> genericParamList = new List<ReferenceGroupGenericParameter>();
                foreach (DataRow row in foundRows)
                {
                    if (row["DisplayImage"] != DBNull.Value)
                    {
                        ReferenceGroupGenericParameter newParam = new ReferenceGroupGenericParameter();
                        // The identifier is the menu name and display sequence joined by an
                        // underscore, for example "Main_5". RetrieveImagesFromGenericParameters
                        // splits it back on import, so the two formats must stay in step.
                        string newIdentifer = row["MenuName"].ToString() + "_" + row["DisplaySequence"].ToString();
                        newParam.Identifier = newIdentifer;
                        newParam.Parameter = row["DisplayImage"];
                        row["DisplayImage"] = null;
                        newParam.Type = MENU_ITEM_TYPE;
                        genericParamList.Add(newParam);
                    }
                }
                string localisedTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedMainMenuItem);
                DataTable localisedTable = exportDataSet.Tables[localisedTableName];
                searchCriteria = "ReferenceGroupVersion = '" + m_groupVersion.ToString() + "'";
                foundRows = localisedTable.Select(searchCriteria);
                foreach (DataRow row in foundRows)
                {
                    if (row["DisplayImage"] != DBNull.Value)
                    {
                        ReferenceGroupGenericParameter newParam = new ReferenceGroupGenericParameter();
                        string newIdentifier = row["MenuName"].ToString() + "_" + row["DisplaySequence"].ToString() + "_" + row["Locale"].ToString() ;
                        newParam.Identifier = newIdentifier;
                        newParam.Parameter = row["DisplayImage"];
                        row["DisplayImage"] = null;
                        newParam.Type = MENU_ITEM_LOCAL_TYPE;
                        genericParamList.Add(newParam);
                    }
                }

                genericParams = new ReferenceGroupGenericParameter[genericParamList.Count];
                genericParamList.CopyTo(genericParams, 0);
                successFlag = true;
            }
            catch (Exception)
            {
            }
            return successFlag;
        }
        public bool ImportFromReferenceGroupGenericObject(ReferenceGroupGenericObject genericRefObject)
        {
            bool successFlag = true;
            // Import replaces every table. The existing dataset is emptied before the package is
            // checked.
            if (m_objectDataSet == null)
            {
                m_objectDataSet = new DataSet();
            }
            else
            {
                m_objectDataSet.Tables.Clear();
            }

            DataSet dsLocal = genericRefObject.ReferenceDataSet;
            DataTable table;
            // First check that the object is valid to proceed.
            if (dsLocal.Tables.Contains("RerefernceGroupMetaData"))
            {
                // This table name must be spelled exactly as it is in
                // CreateGenericObjectMetaDataTable, because import finds the table by that name.
                // Rename both together or not at all.
                table = dsLocal.Tables["RerefernceGroupMetaData"].Copy();
                m_groupName = table.Rows[0]["ReferenceGroupName"].ToString();
                m_groupVersion = Convert.ToInt64(table.Rows[0]["ReferenceGroupVersion"].ToString());
                // The publish time is exported in UTC and converted back to local time here.
                // Checksum and the metadata row turn it back into UTC.
                m_lastPublishedTime = DateTime.SpecifyKind(Convert.ToDateTime(table.Rows[0]["ReferenceGroupLastUpdate"]), DateTimeKind.Utc).ToLocalTime();
            }
            else
            {
                successFlag = false;
            }

            if (successFlag)
            {
                // MetaData Table.
                if (dsLocal.Tables.Contains(MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.metadata)))
                {
                    m_objectDataSet.Tables.Add(dsLocal.Tables[MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.metadata)].Copy());
                    DataTable metaDataTable = m_objectDataSet.Tables[MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.metadata)];
                    // The imported metadata row is given the time read from the package, saved in
                    // UTC as everywhere else in the dataset.
                    metaDataTable.Rows[0]["LastUpdateDateTime"] = m_lastPublishedTime.ToUniversalTime();
                }
                else
                {
                    successFlag = false;
                }
                // Main Menu Table
                if (dsLocal.Tables.Contains(MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainMenu)))
                {
                    m_objectDataSet.Tables.Add(dsLocal.Tables[MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainMenu)].Copy());
                }
                else
                {
                    successFlag = false;
                }
                // Localised Main Menu Table
                if (dsLocal.Tables.Contains(MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedMainMenu)))
                {
                    m_objectDataSet.Tables.Add(dsLocal.Tables[MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedMainMenu)].Copy());
                }
                else
                {
                    successFlag = false;
                }
                // MainMenuItem Table
                if (dsLocal.Tables.Contains(MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainmenuitem)))
                {
                    // MainMenuItem
                    ReferenceGroupSerialiser tableMaker = new ReferenceGroupSerialiser();
                    DataTable mainMenuItemTable = new DataTable(MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainmenuitem));
                    tableMaker.CreateMainMenuItemTable(ref mainMenuItemTable);
                    string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainmenuitem);
                    DataTable oldMainMenuItemTable = dsLocal.Tables[tableName];
                    for (int i = 0; i < oldMainMenuItemTable.Rows.Count; i++)
                    {
                        DataRow newRow = mainMenuItemTable.NewRow();
                        newRow["ReferenceGroupVersion"] =
                            oldMainMenuItemTable.Rows[i]["ReferenceGroupVersion"];
                        newRow["MenuName"] =
                            oldMainMenuItemTable.Rows[i]["MenuName"];
                        newRow["NextMenuId"] =
                            oldMainMenuItemTable.Rows[i]["NextMenuId"];
                        newRow["DisplayImageWidth"] =
                            oldMainMenuItemTable.Rows[i]["DisplayImageWidth"];
                        newRow["DisplayImagePixelFormat"] =
                            oldMainMenuItemTable.Rows[i]["DisplayImagePixelFormat"];
                        newRow["DisplayImageHeight"] =
                            oldMainMenuItemTable.Rows[i]["DisplayImageHeight"];
                        newRow["EventId"] =
                            oldMainMenuItemTable.Rows[i]["EventId"];
                        newRow["DisplayText"] =
                            oldMainMenuItemTable.Rows[i]["DisplayText"];
                        newRow["DisplaySequence"] =
                            oldMainMenuItemTable.Rows[i]["DisplaySequence"];
                        newRow["ShortcutSequence"] =
                            oldMainMenuItemTable.Rows[i]["ShortcutSequence"];
                        newRow["MenuHide"] =
                            oldMainMenuItemTable.Rows[i]["MenuHide"];
                        newRow["ShortcutColour"] =
                            oldMainMenuItemTable.Rows[i]["ShortcutColour"];
                        newRow["PrimaryTokenMode"] =
                            oldMainMenuItemTable.Rows[i]["PrimaryTokenMode"];
                        newRow["PrimaryToken"] =
                            oldMainMenuItemTable.Rows[i]["PrimaryToken"];
                        newRow["PrimaryTokenType"] =
                            oldMainMenuItemTable.Rows[i]["PrimaryTokenType"];
                        newRow["PrimaryTokenSelectionScreenId"] =
                            oldMainMenuItemTable.Rows[i]["PrimaryTokenSelectionScreenId"];
                        mainMenuItemTable.Rows.Add(newRow);
                    }
                    m_objectDataSet.Tables.Add(mainMenuItemTable);
                }
                else
                {
                    successFlag = false;
                }
                // Localised Menu Item Table.
                if (dsLocal.Tables.Contains(MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedMainMenuItem)))
                {
                    // LocalisedMainMenuItem
                    ReferenceGroupSerialiser tableMaker = new ReferenceGroupSerialiser();
                    DataTable mainMenuItemTable = new DataTable(MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedMainMenuItem));
                    tableMaker.CreateLocalisedMainMenuItem(ref mainMenuItemTable);
                    string localMainTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedMainMenuItem);
                    DataTable oldLocalisedMainMenuItemTable = dsLocal.Tables[localMainTableName];
                    for (int i = 0; i < oldLocalisedMainMenuItemTable.Rows.Count; i++)
                    {
                        DataRow newRow = mainMenuItemTable.NewRow();
                        newRow["ReferenceGroupVersion"] =
                            oldLocalisedMainMenuItemTable.Rows[i]["ReferenceGroupVersion"];
                        newRow["MenuName"] =
                            oldLocalisedMainMenuItemTable.Rows[i]["MenuName"];
                        newRow["DisplaySequence"] =
                            oldLocalisedMainMenuItemTable.Rows[i]["DisplaySequence"];
                        newRow["Locale"] =
                            oldLocalisedMainMenuItemTable.Rows[i]["Locale"];
                        newRow["DisplayText"] =
                            oldLocalisedMainMenuItemTable.Rows[i]["DisplayText"];
                        newRow["DisplayImageWidth"] =
                            oldLocalisedMainMenuItemTable.Rows[i]["DisplayImageWidth"];
                        newRow["DisplayImagePixelFormat"] =
                            oldLocalisedMainMenuItemTable.Rows[i]["DisplayImagePixelFormat"];
                        newRow["DisplayImageHeight"] =
                            oldLocalisedMainMenuItemTable.Rows[i]["DisplayImageHeight"];
                        mainMenuItemTable.Rows.Add(newRow);
                    }
                    m_objectDataSet.Tables.Add(mainMenuItemTable);
                }
                else
                {
                    successFlag = false;
                }
                // FixedDataElement Table
                if (dsLocal.Tables.Contains(MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.fixeddataelement)))
                {
                    m_objectDataSet.Tables.Add(dsLocal.Tables[MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.fixeddataelement)].Copy());
                }
                else
                {
                    successFlag = false;
                }
                // Screen Table
                if (dsLocal.Tables.Contains(MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.screen)))
                {
                    m_objectDataSet.Tables.Add(dsLocal.Tables[MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.screen)].Copy());
                }
                else
                {
                    successFlag = false;
                }
                // Localised Screen Table
                if (dsLocal.Tables.Contains(MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedScreenDisplayName)))
                {
                    m_objectDataSet.Tables.Add(dsLocal.Tables[MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedScreenDisplayName)].Copy());
                }
                else
                {
                    successFlag = false;
                }
                // ScreenSequence Table
                if (dsLocal.Tables.Contains(MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.screensequence)))
                {
                    m_objectDataSet.Tables.Add(dsLocal.Tables[MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.screensequence)].Copy());
                }
                else
                {
                    successFlag = false;
                }
                // Static List Table
                if (dsLocal.Tables.Contains(MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.staticlist)))
                {
                    m_objectDataSet.Tables.Add(dsLocal.Tables[MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.staticlist)].Copy());
                }
                else
                {
                    successFlag = false;
                }
                // Localised Static List Table
                if (dsLocal.Tables.Contains(MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedStaticListItem)))
                {
                    m_objectDataSet.Tables.Add(dsLocal.Tables[MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedStaticListItem)].Copy());
                }
                else
                {
                    successFlag = false;
                }
                // Menu Display Configuration Table
                if (dsLocal.Tables.Contains(MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.menuDisplayConfiguration)))
                {
                    m_objectDataSet.Tables.Add(dsLocal.Tables[MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.menuDisplayConfiguration)].Copy());
                }
                else
                {
                    successFlag = false;
                }
                // Events Selection Table.
                if (dsLocal.Tables.Contains(MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.eventTokenSelection)))
                {
                    m_objectDataSet.Tables.Add(dsLocal.Tables[MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.eventTokenSelection)].Copy());
                }
                else
                {
                    successFlag = false;
                }
            }

            // Restore the images held in the generic parameters.
            if (successFlag && genericRefObject.GenericParameters != null && genericRefObject.GenericParameters.Length > 0)
            {
                successFlag = RetrieveImagesFromGenericParameters(genericRefObject.GenericParameters);

                successFlag = RetrieveLocalisedImagesFromGenericParameters(genericRefObject.GenericParameters);
            }
            return successFlag;
        }

        private bool RetrieveImagesFromGenericParameters(ReferenceGroupGenericParameter[] genericParams)
        {
            bool successFlag = false;
            if (genericParams == null)
            {
                successFlag = true;
            }
            else
            {
                // Images stored in the Main Menu Item Table.
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainmenuitem);
                string searchCritieria = "";
                foreach (ReferenceGroupGenericParameter param in genericParams)
                {
                    if (param.Type == MENU_ITEM_TYPE)
                    {
                        // Split the parameter identifier;
                        string menuName = param.Identifier.Substring(0, param.Identifier.LastIndexOf("_"));
                        // The identifier is split at its last underscore, so "Main_5" gives the
                        // menu name "Main" and the display sequence "5", and a menu name may hold
                        // underscores.
                        string displaySequence = param.Identifier.Substring(param.Identifier.LastIndexOf("_") + 1, param.Identifier.Length - param.Identifier.LastIndexOf("_") - 1);

                        searchCritieria = "MenuName = '" + menuName + "'"
                           + " and DisplaySequence = '" + displaySequence + "'"
                           + " and ReferenceGroupVersion = '" + m_groupVersion.ToString() + "'";
                        DataRow[] row = m_objectDataSet.Tables[tableName].Select(searchCritieria);
                        if (row.Length > 0)
                        {
                            row[0]["DisplayImage"] = param.Parameter;
                        }
                    }
                }
                successFlag = true;
            }
            return successFlag;
        }
        private bool RetrieveLocalisedImagesFromGenericParameters(ReferenceGroupGenericParameter[] genericParams)
        {
            bool successFlag = false;
            if (genericParams == null)
            {
                successFlag = true;
            }
            else
            {
                // Images stored in the Localised Main Menu Item Table.
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedMainMenuItem);
                string searchCritieria = "";
                foreach (ReferenceGroupGenericParameter param in genericParams)
                {
                    if (param.Type == MENU_ITEM_LOCAL_TYPE)
                    {
                        // Split the parameter identifier;
                        // The last two parts are the display sequence and locale; the menu
                        // name before them may hold underscores.
                        string[] splitItems = param.Identifier.Split('_');
                        
                        searchCritieria = "MenuName = '" + String.Join("_", splitItems, 0, splitItems.Length - 2) + "'"
                           + " and DisplaySequence = '" + splitItems[splitItems.Length - 2] + "'"
                           + " and Locale = '" + splitItems[splitItems.Length - 1] + "'"
                           + " and ReferenceGroupVersion = '" + m_groupVersion.ToString() + "'";
                        DataRow[] row = m_objectDataSet.Tables[tableName].Select(searchCritieria);
                        if (row.Length > 0)
                        {
                            row[0]["DisplayImage"] = param.Parameter;
                        }
                    }
                }
                successFlag = true;
            }
            return successFlag;
        }

        public Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.ReferenceGroupValidationResult IsValid()
        {
            Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.ReferenceGroupValidationResult refResult = new ReferenceGroupValidationResult();
            refResult.ResultType = ReferenceGroupValidationResultType.Valid;

            string tableType = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainmenuitem);
            string metaDataType = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.metadata);
            string fixedDataType = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.fixeddataelement);
            string screenType = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.screen);
            string screenSequenceType = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.screensequence);
            string staticListType = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.staticlist);
            
            // Any missing table makes the result INVALID and skips the row checks below. When all
            // tables are present, an item table with no rows, or a metadata table without exactly
            // one row, gives EMPTY.
            bool IsValid_CompleteDS = true;
            // First test to see that all the tables have been filled by  the Xml deserialisation.
            if (!m_objectDataSet.Tables.Contains(tableType))
            {
                IsValid_CompleteDS = false;
                refResult.ResultType = ReferenceGroupValidationResultType.Invlaid;
                refResult.ResultDetailsList.Add(tableType + " Data Table is missing.");
            }
            if (!m_objectDataSet.Tables.Contains(metaDataType))
            {
                IsValid_CompleteDS = false;
                refResult.ResultType = ReferenceGroupValidationResultType.Invlaid;
                refResult.ResultDetailsList.Add(metaDataType + " Data Table is missing.");
            }
            if (!m_objectDataSet.Tables.Contains(fixedDataType))
            {
                IsValid_CompleteDS = false;
                refResult.ResultType = ReferenceGroupValidationResultType.Invlaid;
                refResult.ResultDetailsList.Add(fixedDataType + " Data Table is missing.");
            }
            if (!m_objectDataSet.Tables.Contains(screenType))
            {
                IsValid_CompleteDS = false;
                refResult.ResultType = ReferenceGroupValidationResultType.Invlaid;
                refResult.ResultDetailsList.Add(screenType + " Data Table is missing.");
            }
            if (!m_objectDataSet.Tables.Contains(screenSequenceType))
            {
                IsValid_CompleteDS = false;
                refResult.ResultType = ReferenceGroupValidationResultType.Invlaid;
                refResult.ResultDetailsList.Add(screenSequenceType + " Data Table is missing.");
            }
            if (!m_objectDataSet.Tables.Contains(staticListType))
            {
                IsValid_CompleteDS = false;
                refResult.ResultType = ReferenceGroupValidationResultType.Invlaid;
                refResult.ResultDetailsList.Add(staticListType + " Data Table is missing.");
            }

            if (IsValid_CompleteDS)
            {
                // If the DataTable exist check that it contains some rows otherwise group is still inValid.
                if (m_objectDataSet.Tables[tableType].Rows.Count < 1)
                {
                    refResult.ResultType = ReferenceGroupValidationResultType.NoValidData;
                    refResult.ResultDetailsList.Add("No valid data in the Menu Item Table.");
                }
                if (m_objectDataSet.Tables[metaDataType].Rows.Count != 1)
                {
                    refResult.ResultType = ReferenceGroupValidationResultType.NoValidData;
                    refResult.ResultDetailsList.Add("No valid data in the Meta Data Table.");
                }
            }
            return refResult;


        }

        public bool GetAssociatedReferenceGroups(out List<ReferenceGroupNameTypePair> associatedGroups)
        {
            bool successFlag = false;
            associatedGroups = new List<ReferenceGroupNameTypePair>();
            string dataTokenGroupName = "DataTokenGroup";
            string screenTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.screen);
            // Distinct data token group names are gathered from the screens of every group
            // version. Null and empty names are skipped.
            DataRow[] foundRows = m_objectDataSet.Tables[screenTableName].Select();
            List<string> foundTokenNameList = new List<string>();
            foreach (DataRow row in foundRows)
            {
                if (row["DataTokenGroupName"] != DBNull.Value && !string.IsNullOrEmpty(row["DataTokenGroupName"].ToString()))
                {
                    string dataTokenName = row["DataTokenGroupName"].ToString();
                    if (!foundTokenNameList.Contains(dataTokenName))
                    {
                        ReferenceGroupNameTypePair tokenPair = new ReferenceGroupNameTypePair(dataTokenName, dataTokenGroupName);
                        associatedGroups.Add(tokenPair);
                        foundTokenNameList.Add(dataTokenName);
                    }
                }
            }
            successFlag = true;
            
            return successFlag;
        }

        #endregion

        #region Private Methods

        private bool StoreMenuItemObject(IMainMenuItem menuItemObject)
        {
            bool successFlag = false;
            try
            {
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainmenuitem);
                DataRow newRow = m_objectDataSet.Tables[tableName].NewRow();

                // Add Base values.
                newRow["ReferenceGroupVersion"] = m_groupVersion;
                newRow["MenuName"] = menuItemObject.MainMenuName;
                newRow["DisplaySequence"] = menuItemObject.DisplaySequence;
                newRow["DisplayText"] = menuItemObject.DefaultDisplayText;
                byte[] imageArray;
                if (ConvertBitmapToByteArray(menuItemObject.DisplayImage, out imageArray))
                {
                    newRow["DisplayImage"] = imageArray;
                    newRow["DisplayImageHeight"] = menuItemObject.DisplayImage.Height;
                    newRow["DisplayImageWidth"] = menuItemObject.DisplayImageWidth;
                    newRow["DisplayImagePixelFormat"] = ConvertPixelToInt(menuItemObject.DisplayImagePixelFormat);
                }

                newRow["EventId"] = menuItemObject.EventId;
                newRow["NextMenuId"] = menuItemObject.NextMenuId;
                // Convert Hide from Boolean to integer.
                if (menuItemObject.Hide)
                {
                    newRow["MenuHide"] = 1;
                }
                else
                {
                    newRow["MenuHide"] = 0;
                }

                newRow["ShortcutSequence"] = menuItemObject.ShortcutSequence;
                newRow["ShortcutColour"] = menuItemObject.ShortcutButtonColour.ToArgb();
                newRow["PrimaryTokenMode"] = MainMenuConstants.ConvertFromPrimaryTokenModeToInt(menuItemObject.PrimaryTokenMode);
                newRow["PrimaryToken"] = menuItemObject.PrimaryTokenCode;
                newRow["PrimaryTokenType"] = menuItemObject.PrimaryTokenType;
                newRow["PrimaryTokenSelectionScreenId"] = menuItemObject.PrimaryTokenSelectionScreenId;
                
                // Add the new row.
                m_objectDataSet.Tables[tableName].Rows.Add(newRow);
                List<IFixedDataElement> fixedElements;
                if (menuItemObject.GetAllFixedDataElements(out fixedElements))
                {
                    StoreFixedDataElementList(fixedElements);
                }

                SortedList<long, IMainMenuScreen> getSeqScreenList;
                if (menuItemObject.GetAllScreens(out getSeqScreenList))
                {
                    StoreScreenSequences(getSeqScreenList, menuItemObject.MainMenuName, menuItemObject.DisplaySequence);
                }
                // The localised rows are written after the item row, and they share its menu name,
                // display sequence and version.
                StoreMenuItemLocalisation(menuItemObject);
                successFlag = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("StoreMenuItemObject() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        private bool StoreMenuItemLocalisation(IMainMenuItem menuItem)
        {
            bool successFlag = false;
            try
            {
                SortedList<string, string> localisedDisplayTexts;
                menuItem.GetAllLocalisedDisplayText(out localisedDisplayTexts);
                SortedList<string, Bitmap> localisedDisplayImages;
                menuItem.GetAllLocalisedDisplayImages(out localisedDisplayImages);

                // Merge the two list to perform the copy operation.
                string[] localeDisplayTextKeys = new string[localisedDisplayTexts.Keys.Count];
                localisedDisplayTexts.Keys.CopyTo(localeDisplayTextKeys, 0);
                List<string> localeKeys = new List<string>();
                for (int i = 0; i < localeDisplayTextKeys.Length; i++)
                {
                    localeKeys.Add(localeDisplayTextKeys[i]);
                }
                string[] localeImgKeys = new string[localisedDisplayImages.Keys.Count];
                localisedDisplayImages.Keys.CopyTo(localeImgKeys, 0);

                for (int i = 0; i < localeImgKeys.Length; i++)
                {
                    if (!localeKeys.Contains(localeImgKeys[i]))
                    {
                        localeKeys.Add(localeImgKeys[i]);
                    }
                }
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedMainMenuItem);
                for (int i = 0; i < localeKeys.Count; i++)
                {
                    DataRow newRow = m_objectDataSet.Tables[tableName].NewRow();
                    newRow["Locale"] = localeKeys[i];
                    // set unique key settings.
                    newRow["MenuName"] = menuItem.MainMenuName;
                    // A locale with an image but no localised text falls back to the default
                    // display text.
                    newRow["DisplayText"] = menuItem.DefaultDisplayText;
                    newRow["ReferenceGroupVersion"] = m_groupVersion;
                    newRow["DisplaySequence"] = menuItem.DisplaySequence;
                    if (localisedDisplayTexts.Keys.Contains(localeKeys[i]))
                    {
                        newRow["DisplayText"] = localisedDisplayTexts[localeKeys[i]];
                    }
                    byte[] imageArray;
                    if (localisedDisplayImages.Keys.Contains(localeKeys[i]))
                    { 
                        if (ConvertBitmapToByteArray(localisedDisplayImages[localeKeys[i]], out imageArray))
                        {
                            newRow["DisplayImage"] = imageArray;
                            newRow["DisplayImageHeight"] = localisedDisplayImages[localeKeys[i]].Height;
                            newRow["DisplayImageWidth"] = localisedDisplayImages[localeKeys[i]].Width;
                            int pixelValue = ConvertPixelToInt(localisedDisplayImages[localeKeys[i]].PixelFormat);
                            newRow["DisplayImagePixelFormat"] = pixelValue;
                        }
                    }
                    m_objectDataSet.Tables[tableName].Rows.Add(newRow);
                }
                successFlag = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("GetMainMenuObject() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        private bool StoreStaticList(SortedList<long, MainMenuStaticListEntry> staticList)
        {
            bool successFlag = false;

            string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.staticlist);
            try
            {
                DataTable localTable = m_objectDataSet.Tables[tableName];
                long[] listKeys = new long[staticList.Count];
                staticList.Keys.CopyTo(listKeys, 0);
                for (int i = 0; i < listKeys.Length; i++)
                {
                    MainMenuStaticListEntry localEntry = staticList[listKeys[i]];
                    // Make row.
                    DataRow newRow = localTable.NewRow();
                    newRow["ScreenId"] = localEntry.ScreenId;
                    newRow["ReferenceGroupVersion"] = m_groupVersion;
                    newRow["StaticListSequence"] = localEntry.StaticListSequence;
                    newRow["DisplayValue"] = localEntry.DisplayValue;
                    newRow["ReturnValueText"] = localEntry.ReturnValueText;
                    newRow["ReturnValueNumeric"] = localEntry.ReturnValueNumeric;
                    localTable.Rows.Add(newRow);
                    SortedList<string, string> localisedStaticItemList;
                    localEntry.GetLocalisedDisplayTextList(out localisedStaticItemList);
                    StoreLocalisedStaticItemList(localisedStaticItemList, localEntry.ScreenId, localEntry.StaticListSequence);

                }
                successFlag = true;
            }
            catch (Exception deleteEx)
            {
                MMTrace.TraceError("StoreStaticList() : Error occurred " + deleteEx.ToString());
            }
            return successFlag;
        }

        private bool StoreFixedDataElementList(List<IFixedDataElement> dataElements)
        {
            bool successFlag = false;
            try
            {
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.fixeddataelement);
                foreach (IFixedDataElement dataElement in dataElements)
                {
                    DataRow newRow = m_objectDataSet.Tables[tableName].NewRow();
                    newRow["DisplaySequence"] = dataElement.DisplaySequence;
                    newRow["MenuName"] = dataElement.MenuName;
                    newRow["DataElement"] = dataElement.DataElement;
                    newRow["ReferenceGroupVersion"] = m_groupVersion;
                    newRow["DataElementDataType"] = dataElement.DataElementType;
                    newRow["DataElementValueNumeric"] = dataElement.DataElementNumeric;
                    newRow["DataElementValueText"] = dataElement.DataElementText;
                    m_objectDataSet.Tables[tableName].Rows.Add(newRow);
                }
                successFlag = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("StoreFixedDataElementList() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        private bool StoreScreenSequences(SortedList<long, IMainMenuScreen> seqScreenList, string menuName, long menuItemSequence)
        {
            bool successFlag = false;
            try
            {
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.screensequence);
                long[] seqKeys = new long[seqScreenList.Count];
                seqScreenList.Keys.CopyTo(seqKeys, 0);
                for (int i = 0; i < seqKeys.Length; i++)
                {
                    IMainMenuScreen screenObject = seqScreenList[seqKeys[i]];
                    DataRow newRow = m_objectDataSet.Tables[tableName].NewRow();
                    newRow["MenuName"] = menuName;
                    newRow["DisplaySequence"] = menuItemSequence; 
                    newRow["ScreenId"] = screenObject.ScreenId;
                    newRow["ReferenceGroupVersion"] = m_groupVersion;
                    newRow["ScreenSequence"] = seqKeys[i];
                    m_objectDataSet.Tables[tableName].Rows.Add(newRow);
                }
                successFlag = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("StoreScreenSequences() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        private void SetLastUpdatedTime(DateTime updateTime)
        {
            // Update local version
            m_lastPublishedTime = updateTime;
            // Update local data set.
            string metaDataTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.metadata);
            if (m_objectDataSet.Tables.Contains(metaDataTableName))
            {
                // The new metadata row is committed with AcceptChanges, so it does not stay in the
                // Added state.
                if (m_objectDataSet.Tables[metaDataTableName].Rows.Count == 0)
                {
                    DataRow metaDataRow = m_objectDataSet.Tables[metaDataTableName].NewRow();
                    metaDataRow["LastUpdateDateTime"] = updateTime.ToUniversalTime();
                    metaDataRow["ReferenceGroupVersion"] = m_groupVersion;
                    m_objectDataSet.Tables[metaDataTableName].Rows.Add(metaDataRow);
                    m_objectDataSet.Tables[metaDataTableName].AcceptChanges();
                }
                else
                {
                    // Update the time in metaData row.
                    m_objectDataSet.Tables[metaDataTableName].Rows[0]["LastUpdateDateTime"] = updateTime.ToUniversalTime();
                    m_objectDataSet.Tables[metaDataTableName].AcceptChanges();
                }
            }
            else
            {
                // The ReferenceGroupVersionDate setter lets this exception pass to its caller when
                // the metadata table is missing.
                throw new Exception("No MetaData table could be found.");
            }
        }

        private bool GetScreenSequenceByMenuItem(string mainMenuName, long displaySequence, out SortedList<long, IMainMenuScreen> sequenceList)
        {
            bool successFlag = false;
            sequenceList = null;
            string searchCriteria = "";
            string sortExpression = "";
            try
            {
                searchCriteria = "ReferenceGroupVersion = '" + m_groupVersion.ToString() + "'"
                                              + " and MenuName = '" + mainMenuName + "'"
                                              + " and DisplaySequence = '" + displaySequence + "'";
                sortExpression = "ScreenSequence ASC";
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.screensequence);
                DataTable targetTable = m_objectDataSet.Tables[tableName];
                // Screens come back in ascending ScreenSequence order. A screen id that does not
                // resolve to exactly one screen row is skipped.
                DataRow[] foundRows = targetTable.Select(searchCriteria, sortExpression);
                if (foundRows.Length > 0)
                {
                    sequenceList = new SortedList<long, IMainMenuScreen>();
                    foreach (DataRow row in foundRows)
                    {
                        long screenSeq = Convert.ToInt64(row["ScreenSequence"]);
                        string screenId = row["ScreenId"].ToString();
                        IMainMenuScreen screenObject;
                        if (GetScreen(screenId, out screenObject))
                        {
                            sequenceList.Add(screenSeq, screenObject);
                        }
                    }
                }
                successFlag = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("GetScreenSequenceByMenuItem() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        private bool StoreMainMenu(IMainMenu menuObject)
        {
            bool successFlag = false;
            try
            {
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainMenu);
                DataRow newRow = m_objectDataSet.Tables[tableName].NewRow();
                newRow["MenuName"] = menuObject.MenuName;
                newRow["ReferenceGroupVersion"] = m_groupVersion;
                newRow["DefaultDisplayName"] = menuObject.DefaultMenuDisplayName;
                if (menuObject.MenuDisplayConfiguration != null)
                {
                    newRow["ConfigurationName"] = menuObject.MenuDisplayConfiguration.ConfigurationName;
                }
                if (menuObject.ConfirmationDisplayConfiguration != null)
                {
                    newRow["ConfirmConfigurationName"] = menuObject.ConfirmationDisplayConfiguration.ConfigurationName;
                }
                m_objectDataSet.Tables[tableName].Rows.Add(newRow);
                SortedList<string, string> localisedDisplayNames;
                menuObject.GetLocalisedDisplayNames(out localisedDisplayNames);
                StoreLocalMainMenu(localisedDisplayNames, menuObject.MenuName);
                successFlag = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("GetMainMenuObject() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        private bool StoreLocalMainMenu(SortedList<string, string> localisedDisplayNames,string menuName)
        {
            bool successFlag = false;
            try
            {
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedMainMenu);
                string[] localeKeys = new string[localisedDisplayNames.Keys.Count];
                localisedDisplayNames.Keys.CopyTo(localeKeys, 0);
                for (int i = 0; i < localeKeys.Length; i++)
                {
                    DataRow newRow = m_objectDataSet.Tables[tableName].NewRow();
                    string displayName = localisedDisplayNames[localeKeys[i]];
                    newRow["Locale"] = localeKeys[i];
                    // set unique key settings.
                    newRow["MenuName"] = menuName;
                    newRow["ReferenceGroupVersion"] = m_groupVersion;
                    newRow["DisplayName"] = displayName;
                    m_objectDataSet.Tables[tableName].Rows.Add(newRow);
                }
                successFlag = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("GetMainMenuObject() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        private bool StoreMenuDisplayConfiguration(IMainMenuDisplayConfiguration configItemToStore)
        {
            bool successFlag = false;
            try
            {
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.menuDisplayConfiguration);
                string searchCriteria;
                searchCriteria = "ConfigurationName = '" + configItemToStore.ConfigurationName + "'"
                                + " and ReferenceGroupVersion = '" + m_groupVersion.ToString() + "'";
                DataRow[] foundRows = m_objectDataSet.Tables[tableName].Select(searchCriteria);
                foreach (DataRow row in foundRows)
                {
                    row.Delete();
                }
                SortedList<string, IMainMenuDisplayConfigurationSetting> orderedConfigurations;
                configItemToStore.GetAllConfigurationSettings(out orderedConfigurations);
                string[] keys = new string[orderedConfigurations.Keys.Count];
                orderedConfigurations.Keys.CopyTo(keys, 0);
                for (int i = 0; i < keys.Length; i++)
                {
                    IMainMenuDisplayConfigurationSetting localSetting = orderedConfigurations[keys[i]];
                    DataRow newRow = m_objectDataSet.Tables[tableName].NewRow();
                    newRow["ConfigurationName"] = configItemToStore.ConfigurationName;
                    newRow["SettingName"] = localSetting.SettingName;
                    newRow["ReferenceGroupVersion"] = m_groupVersion;
                    newRow["SettingNameText"] = localSetting.SettingNameText;
                    newRow["SettingNameNumeric"] = localSetting.SettingNameNumeric;
                    newRow["SettingNameDataType"] = localSetting.SettingNameDataType;
                    m_objectDataSet.Tables[tableName].Rows.Add(newRow);
                }
                successFlag = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("GetMainMenuObject() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        private bool GetScreen(string screenId, out IMainMenuScreen screen)
        {
            bool successFlag = false;
            screen = null;
            try
            {
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.screen);
                string searchCriteria;
                searchCriteria = "ScreenId = '" + screenId + "'"
                    + " and ReferenceGroupVersion = '" + m_groupVersion.ToString() + "'";

                DataTable dt = m_objectDataSet.Tables[tableName];
                DataRow[] foundResults = dt.Select(searchCriteria);
                // The screen needs exactly one row for its id and version. No row, or duplicate
                // rows, returns false.
                if (foundResults.Length == 1)
                {
                    int screenTypeInt = Convert.ToInt32(foundResults[0]["ScreenType"]);
                    IMainMenuItemConstants.ScreenInputType screenType = MainMenuConstants.ConvertFromIntToScreenType(screenTypeInt);
                    string screenDisplayName = foundResults[0]["ScreenDisplayName"].ToString();
                    string dataElementName = foundResults[0]["DataElementName"].ToString();
                    int dataElementTypeInt = Convert.ToInt32(foundResults[0]["ReturnValueDataType"]);
                    string dataTokenGroupName = foundResults[0]["DataTokenGroupName"].ToString();
                    string activeListName = foundResults[0]["ActiveListName"].ToString();
                    double numericMin = 0, numericMax = 0, decimalPlaces = 0;
                    string configurationName = "";
                    if (foundResults[0]["NumericMin"] != DBNull.Value)
                    {
                        numericMin = Convert.ToDouble(foundResults[0]["NumericMin"]);
                    }
                    if (foundResults[0]["NumericMax"] != DBNull.Value)
                    {
                        numericMax = Convert.ToDouble(foundResults[0]["NumericMax"]);
                    }
                    if(foundResults[0]["DecimalPlaces"] != DBNull.Value)
                    {
                        decimalPlaces = Convert.ToInt64(foundResults[0]["DecimalPlaces"]);
                    }
                    if (foundResults[0]["ConfigurationName"] != DBNull.Value)
                    {
                        configurationName = foundResults[0]["ConfigurationName"].ToString();

                    }
                    // Retrieve the static list.
                    SortedList<long, MainMenuStaticListEntry> staticList;
                    GetStaticList(screenId, out staticList);
                    MainMenuScreen newScreen = new MainMenuScreen(screenId);
                    newScreen.ScreenType = screenType;
                    newScreen.DefaultScreenDisplayName = screenDisplayName;
                    newScreen.DataElementName = dataElementName;
                    newScreen.ReturnValueDataType = dataElementTypeInt;
                    newScreen.DataTokenGroupName = dataTokenGroupName;
                    newScreen.ActiveListName = activeListName;
                    newScreen.NumericMinimum = numericMin;
                    newScreen.NumericMaximum = numericMax;
                    newScreen.DecimalPlaces = decimalPlaces;
                    newScreen.SetStaticList(staticList);
                    IMainMenuDisplayConfiguration configItem;
                    if (GetDisplayConfigurationItem(configurationName, out configItem))
                    {
                        newScreen.SetScreenConfigurationItem(configItem);
                    }
                    SortedList<string, string> localisedScreenDisplayNames;
                    if (GetLocalisedScreenDisplayNameList(screenId, out localisedScreenDisplayNames))
                    {
                        newScreen.SetLocalisedScreenDisplayNameList(localisedScreenDisplayNames);
                    }
                    
                    screen = newScreen;
                    successFlag = true;
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("GetScreen() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        private bool GetLocalisedScreenDisplayNameList(string screenId, out SortedList<string, string> localList)
        {
            bool successFlag = false;
            localList = null;
            try
            {
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedScreenDisplayName);
                string searchCriteria;
                searchCriteria = "ReferenceGroupVersion = '" + m_groupVersion.ToString() + "'"
                              + " and ScreenId = '" + screenId + "'";
                DataRow[] foundRows = m_objectDataSet.Tables[tableName].Select(searchCriteria);
                localList = new SortedList<string, string>();
                CultureManager localManager = new CultureManager();
                foreach (DataRow row in foundRows)
                {
                    string locale = row["Locale"].ToString();
                    string value = row["ScreenDisplayName"].ToString();
                    // Locales are normalised by CultureManager before use. If two rows normalise
                    // to the same name, the later row's value wins, and unrecognised locales are
                    // dropped.
                    if (localManager.Initialise(locale))
                    {
                        if (localList.ContainsKey(localManager.Name))
                        {
                            localList[localManager.Name] = value;
                        }
                        else
                        {
                            localList.Add(localManager.Name, value);
                        }
                    }
                }
                successFlag = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("GetMainMenuObject() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        private bool GetLocalisedStaticListItems(string screenId, long displaySequence, out SortedList<string, string> localStaticItems)
        {
            bool successFlag = false;
            localStaticItems = null;
            try
            {
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedStaticListItem);
                string searchCriteria;
                searchCriteria = "ReferenceGroupVersion = '" + m_groupVersion.ToString() + "'"
                              + " and ScreenId = '" + screenId + "'"
                              + " and StaticListSequence = '" + displaySequence + "'";
                DataRow[] foundRows = m_objectDataSet.Tables[tableName].Select(searchCriteria);
                localStaticItems = new SortedList<string, string>();
                CultureManager localManager = new CultureManager();
                foreach (DataRow row in foundRows)
                {
                    string locale = row["Locale"].ToString();
                    string value = row["DisplayValue"].ToString();
                    if (localManager.Initialise(locale))
                    {
                        if (localStaticItems.ContainsKey(localManager.Name))
                        {
                            localStaticItems[localManager.Name] = value;
                        }
                        else
                        {
                            localStaticItems.Add(localManager.Name, value);
                        }
                    }
                }
                successFlag = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("GetMainMenuObject() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        private bool GetStaticList(string screenId, out SortedList<long, MainMenuStaticListEntry> staticList)
        {
            bool successFlag = false;
            staticList = null;
            try
            {
                // Static list rows are matched by ScreenId only, without the group version.
                string searchCriteria = "ScreenId = '" + screenId + "'";
                string sortExpression = "StaticListSequence";
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.staticlist);
                DataTable targetTable = m_objectDataSet.Tables[tableName];

                DataRow[] foundRows = targetTable.Select(searchCriteria, sortExpression);
                staticList = new SortedList<long, MainMenuStaticListEntry>();
                foreach (DataRow row in foundRows)
                {
                    long displaySequence = Convert.ToInt64(row["StaticListSequence"]);
                    // If a sequence appears more than once, the last row read replaces the earlier
                    // entries.
                    if (staticList.ContainsKey(displaySequence))
                    {
                        staticList.Remove(displaySequence);
                    }
                    MainMenuStaticListEntry newEntry = new MainMenuStaticListEntry();
                    newEntry.ScreenId = screenId;
                    newEntry.StaticListSequence = displaySequence;
                    newEntry.DisplayValue = row["DisplayValue"].ToString();
                    if (row["ReturnValueNumeric"] != DBNull.Value)
                    {
                        newEntry.ReturnValueNumeric = Convert.ToDouble(row["ReturnValueNumeric"]);
                    }
                    if (row["ReturnValueText"] != DBNull.Value)
                    {
                        newEntry.ReturnValueText = row["ReturnValueText"].ToString();
                    }
                    SortedList<string, string> localisedDisplayValues;
                    if (GetLocalisedStaticListItems(screenId, displaySequence, out localisedDisplayValues))
                    {
                        newEntry.SetLocalisedDisplayTextList(localisedDisplayValues);
                    }
                    staticList.Add(displaySequence, newEntry);
                }
                successFlag = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("GetStaticList() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        private bool GetFixedDataElement(string menuName, long displaySequence, out List<IFixedDataElement> fixedElementList)
        {
            bool successFlag = false;
            fixedElementList = null;
            try
            {
                // Fixed data elements are matched by menu name and sequence only, without the
                // group version.
                string searchCriteria =    "MenuName = '" + menuName + "'"
                                        + " and DisplaySequence = '" + displaySequence.ToString() + "'"; 
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.fixeddataelement);
                DataTable targetTable = m_objectDataSet.Tables[tableName];

                DataRow[] foundRows = targetTable.Select(searchCriteria);
                fixedElementList = new List<IFixedDataElement>();
                foreach (DataRow row in foundRows)
                {
                    string dataElementName = row["DataElement"].ToString();
                    int dataElementType = Convert.ToInt32(row["DataElementDataType"]);
                    string dataElementText = "";
                    if (row["DataElementValueText"] != DBNull.Value)
                    {
                        dataElementText = row["DataElementValueText"].ToString();
                    }
                    double dataElementNumeric = 0;
                    if (row["DataElementValueNumeric"] != DBNull.Value)
                    {
                        dataElementNumeric = Convert.ToDouble(row["DataElementValueNumeric"]);
                    }
                    FixedDataElement newItem = new FixedDataElement();
                    newItem.DisplaySequence = displaySequence;
                    newItem.DataElement = dataElementName;
                    newItem.MenuName = menuName;
                    newItem.DataElementType = dataElementType;
                    newItem.DataElementText = dataElementText;
                    newItem.DataElementNumeric = dataElementNumeric;
                    fixedElementList.Add(newItem);
                }
                successFlag = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("GetMainMenuObject() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        /// <summary>
        /// Child rows are deleted before their parents: fixed elements, localised items, screen
        /// sequences, items, localised menu names, and then the menu row itself. Only rows for the
        /// current group version are removed.
        /// </summary>
        private bool RemoveMenuNameData(string menuName)
        {
            bool successFlag = false;
            string mainMenuTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainMenu);
            string localisedTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedMainMenu);
            string menuItemTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.mainmenuitem);
            string localisedMenuItemTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedMainMenuItem);
            string fixedTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.fixeddataelement);
            string screenSequenceTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.screensequence);
            string searchCriteria = "MenuName = '" + menuName + "'"
                + " and ReferenceGroupVersion = '" + m_groupVersion.ToString() + "'";
            try
            {
                // First fixed Data elements associated with this menu 
                DataRow[] foundRows = m_objectDataSet.Tables[fixedTableName].Select(searchCriteria);
                // Delete only marks the row as deleted. Select leaves out deleted rows, so the
                // later lookups do not see them.
                foreach (DataRow row in foundRows)
                {
                    row.Delete();
                }
                // Then The localised menu Item records associated with this menu 
                foundRows = m_objectDataSet.Tables[localisedMenuItemTableName].Select(searchCriteria);
                foreach (DataRow row in foundRows)
                {
                    row.Delete();
                }
                // Then the screen Sequences. 
                foundRows = m_objectDataSet.Tables[screenSequenceTableName].Select(searchCriteria);
                foreach (DataRow row in foundRows)
                {
                    row.Delete();
                }
                
                // Then the menu Items 
                foundRows = m_objectDataSet.Tables[menuItemTableName].Select(searchCriteria);
                foreach (DataRow row in foundRows)
                {
                    row.Delete();
                }
                // Then the main Menu: localised rows first.
                foundRows = m_objectDataSet.Tables[localisedTableName].Select(searchCriteria);
                foreach (DataRow row in foundRows)
                {
                    row.Delete();
                }
                // Then the main Menu: master row.
                foundRows = m_objectDataSet.Tables[mainMenuTableName].Select(searchCriteria);
                foreach (DataRow row in foundRows)
                {
                    row.Delete();
                }
                successFlag = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("RemoveMenuNameData() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        private bool ConvertToMenuItem(DataRow menuItemRow, out MainMenuItem menuItem)
        {
            bool successFlag = false;
            menuItem = null;
            // Defaults - Artificially selected, but replaced if tokes are found.
            Bitmap image = null;
            string localToken= "";
            string localGroupName = "";
            IMainMenuScreen selectionScreen = null;
            int imageHeight = 0;
            int imageWidth = 0;
            PixelFormat imagePixelFormat = PixelFormat.Undefined;
            // Default colour Gray.
            Color shortcutColor = Color.Gray;
            // -1 marks an item with no shortcut.
            int shortcutSequence = -1;
            bool hide = false;
            IMainMenuItemConstants.PrimaryTokenModeType primaryMode = IMainMenuItemConstants.PrimaryTokenModeType.basedOnConfig;
            string token = "";
            // "EQUIPMENT" is the token group used when the row gives no token type.
            string groupName = "EQUIPMENT";
            string screenId = "";

            string mainMenuName = menuItemRow["MenuName"].ToString();
            long displaySequence = Convert.ToInt64(menuItemRow["DisplaySequence"]);
            string displayText = menuItemRow["DisplayText"].ToString();
            if (menuItemRow["DisplayImage"] != DBNull.Value &&
                menuItemRow["DisplayImageWidth"] != DBNull.Value &&
                menuItemRow["DisplayImageHeight"] != DBNull.Value &&
                menuItemRow["DisplayImagePixelFormat"] !=DBNull.Value)
            {
                // Retrieve the image to construct the bitmap from the byte[].
                Byte[] byteArray = (byte[])menuItemRow["DisplayImage"];
                int fromInt = 0;
                imageWidth = Convert.ToInt32(menuItemRow["DisplayImageWidth"]);
                imageHeight = Convert.ToInt32(menuItemRow["DisplayImageHeight"]);
                fromInt = Convert.ToInt32(menuItemRow["DisplayImagePixelFormat"]);
                imagePixelFormat = ConvertIntToPixelFormat(fromInt);
                // A width or height of zero skips the conversion and leaves the item with no
                // image, while the row's other values are still used.
                if (imageWidth > 0 && imageHeight > 0)
                {
                    if (!ConvertByteArrayToBitmap(byteArray, imageHeight, imageWidth, imagePixelFormat, out image))
                    {
                        // If the stored bytes cannot be turned into a bitmap, the whole menu item
                        // fails to convert. The caller then leaves that item out of the menu.
                        return successFlag;
                    }
                }
            }
            int eventId = Convert.ToInt32(menuItemRow["EventId"]);
            string nextMenuId = "";
            if (menuItemRow["NextMenuId"] != DBNull.Value)
            {
                nextMenuId = menuItemRow["NextMenuId"].ToString();
            }
            // Convert Hide from an integer to Boolean.
            if (menuItemRow["MenuHide"] != DBNull.Value && Convert.ToInt16(menuItemRow["MenuHide"]) > 0)
            {
                hide = true;
            }
            if (menuItemRow["ShortcutColour"] != DBNull.Value)
            {
                // The shortcut colour is read back as an ARGB integer. When the column is null,
                // the colour stays Gray.
                shortcutColor = Color.FromArgb(Convert.ToInt32(menuItemRow["ShortcutColour"]));
            }
            if (menuItemRow["ShortcutSequence"] != DBNull.Value)
            {
                shortcutSequence = Convert.ToInt32(menuItemRow["ShortcutSequence"]);
            }
            if (menuItemRow["PrimaryTokenMode"] == DBNull.Value)
            {
                primaryMode = IMainMenuItemConstants.PrimaryTokenModeType.basedOnConfig;
            }
            else
            {
                primaryMode = MainMenuConstants.ConvertFromIntToPrimaryTokenMode(Convert.ToInt32(menuItemRow["PrimaryTokenMode"]));
            }
            // Only assignGroupLoadOne keeps a token code, and only selectFromScreenSequence keeps a selection screen.
            // Every other mode clears the token, the group and the screen id.
            if (primaryMode == IMainMenuItemConstants.PrimaryTokenModeType.assignGroupLoadOne)
            {
                token = "";
                if(menuItemRow["PrimaryToken"] != DBNull.Value)
                {
                    token = menuItemRow["PrimaryToken"].ToString();
                }
                localToken = token;
                groupName = "EQUIPMENT";
                if(menuItemRow["PrimaryTokenType"]!=DBNull.Value)
                {
                    groupName = menuItemRow["PrimaryTokenType"].ToString();
                }
                localGroupName = groupName;
            }
            else if (primaryMode == IMainMenuItemConstants.PrimaryTokenModeType.selectFromScreenSequence)
            {
                screenId = "";
                if(menuItemRow["PrimaryTokenSelectionScreenId"] != DBNull.Value)
                {
                    screenId = menuItemRow["PrimaryTokenSelectionScreenId"].ToString();
                }
                selectionScreen = null;
                // If the selection screen cannot be found, the item is still built, with no
                // selection screen.
                if (!GetScreen(screenId, out selectionScreen))
                {
                    selectionScreen = null;
                }
                groupName = "EQUIPMENT";
                if(menuItemRow["PrimaryTokenType"]!=DBNull.Value)
                {
                    groupName = menuItemRow["PrimaryTokenType"].ToString();
                }
                localGroupName = groupName;
            }
            else
            {
                localToken = "";
                localGroupName = "";
                screenId = "";
            }

            MainMenuItem retrievedItem = new MainMenuItem(
                mainMenuName,
                displaySequence,
                displayText,
                image,
                eventId,
                nextMenuId,
                hide,
                shortcutSequence,
                shortcutColor,
                primaryMode,
                localToken,
                localGroupName,
                screenId);
                    
            retrievedItem.SetPrimaryTokenSelectScreen(selectionScreen);
            SortedList<string, string> localisedDisplayText;
            SortedList<string, Bitmap> localisedDisplayImages;
            if (GetLocalisedMainMenuItem(mainMenuName, displaySequence, out localisedDisplayText, out localisedDisplayImages))
            {
                retrievedItem.SetLocalisedDisplayImageList(localisedDisplayImages);
                retrievedItem.SetLocalisedDisplayTextList(localisedDisplayText);
            }
            menuItem = retrievedItem;
            successFlag = true;
            return successFlag;
                
        }

        private int ConvertPixelToInt(PixelFormat pixelFormat)
        {
            // These integers are what is saved in the DisplayImagePixelFormat column. Each value
            // must stay paired with its case in ConvertIntToPixelFormat, or saved images will load
            // in the wrong format. Undefined is stored as 2, and any format not listed here is
            // stored as 23.
            int formatResult = 22;
            switch (pixelFormat)
            {
                case PixelFormat.Alpha:
                    formatResult = 0;
                    break;
                case PixelFormat.Canonical:
                    formatResult = 1;
                    break;
                case PixelFormat.Extended:
                    formatResult = 3;
                    break;
                case PixelFormat.Format16bppArgb1555:
                    formatResult = 4;
                    break;
                case PixelFormat.Format16bppGrayScale:
                    formatResult = 5;
                    break;
                case PixelFormat.Format16bppRgb555:
                    formatResult = 6;
                    break;
                case PixelFormat.Format16bppRgb565:
                    formatResult = 7;
                    break;
                case PixelFormat.Format1bppIndexed:
                    formatResult = 8;
                    break;
                case PixelFormat.Format24bppRgb:
                    formatResult = 9;
                    break;
                case PixelFormat.Format32bppArgb:
                    formatResult = 10;
                    break;
                case PixelFormat.Format32bppPArgb:
                    formatResult = 11;
                    break;
                case PixelFormat.Format32bppRgb:
                    formatResult = 12;
                    break;
                case PixelFormat.Format48bppRgb:
                    formatResult = 13;
                    break;
                case PixelFormat.Format4bppIndexed:
                    formatResult = 14;
                    break;
                case PixelFormat.Format64bppArgb:
                    formatResult = 15;
                    break;
                case PixelFormat.Format64bppPArgb:
                    formatResult = 16;
                    break;
                case PixelFormat.Format8bppIndexed:
                    formatResult = 17;
                    break;
                case PixelFormat.Gdi:
                    formatResult = 18;
                    break;
                case PixelFormat.Indexed:
                    formatResult = 19;
                    break;
                case PixelFormat.Max:
                    formatResult = 20;
                    break;
                case PixelFormat.PAlpha:
                    formatResult = 21;
                    break;
                case PixelFormat.Undefined:
                    formatResult = 2;
                    break;
                default:
                    formatResult = 23;
                    break;
            }
            return formatResult;

        }

        /// <summary>
        /// This is the inverse of ConvertPixelToInt. Any value without a case, including 22 and 23,
        /// reads back as Undefined.
        /// </summary>
        private PixelFormat ConvertIntToPixelFormat(int formatValue)
        {
            PixelFormat formatResult = PixelFormat.Undefined;
            switch (formatValue)
            {
                case 0:
                    formatResult = PixelFormat.Alpha;
                    break;
                case 1:
                    formatResult = PixelFormat.Canonical;
                    break;
                case 2:
                    formatResult = PixelFormat.Undefined;
                    break;
                case 3:
                    formatResult = PixelFormat.Extended;
                    break;
                case 4:
                    formatResult = PixelFormat.Format16bppArgb1555;
                    break;
                case 5:
                    formatResult = PixelFormat.Format16bppGrayScale;
                    break;
                case 6:
                    formatResult = PixelFormat.Format16bppRgb555;
                    break;
                case 7:
                    formatResult = PixelFormat.Format16bppRgb565;
                    break;
                case 8:
                    formatResult = PixelFormat.Format1bppIndexed;
                    break;
                case 9:
                    formatResult = PixelFormat.Format24bppRgb;
                    break;
                case 10:
                    formatResult = PixelFormat.Format32bppArgb;
                    break;
                case 11:
                    formatResult = PixelFormat.Format32bppPArgb;
                    break;
                case 12:
                    formatResult = PixelFormat.Format32bppRgb;
                    break;
                case 13:
                    formatResult = PixelFormat.Format48bppRgb;
                    break;
                case 14:
                    formatResult = PixelFormat.Format4bppIndexed;
                    break;
                case 15:
                    formatResult = PixelFormat.Format64bppArgb;
                    break;
                case 16:
                    formatResult = PixelFormat.Format64bppPArgb;
                    break;
                case 17:
                    formatResult = PixelFormat.Format8bppIndexed;
                    break;
                case 18:
                    formatResult = PixelFormat.Gdi;
                    break;
                case 19:
                    formatResult = PixelFormat.Indexed;
                    break;
                case 20:
                    formatResult = PixelFormat.Max;
                    break;
                case 21:
                    formatResult = PixelFormat.PAlpha;
                    break;

                default:
                    formatResult = PixelFormat.Undefined;
                    break;
            }
            return formatResult;
        }

        private bool ConvertBitmapToByteArray(Bitmap bitmapToConvert, out byte[] byteArray)
        {
            bool successFlag = false;
            byteArray = null;
            if (bitmapToConvert != null)
            {
                // The bitmap is locked in its own pixel format, so the bytes are in the format
                // that ConvertPixelToInt records.
                BitmapData data = bitmapToConvert.LockBits(new Rectangle(0, 0, bitmapToConvert.Width, bitmapToConvert.Height), ImageLockMode.ReadOnly, bitmapToConvert.PixelFormat);
                // The byte count includes each row's padding. For example, a 10-pixel-wide 24bpp
                // image has 30 bytes of pixels per row, padded to a stride of 32, so 10 rows copy
                // 320 bytes. The same stride must come back on load, which is why the width,
                // height and pixel format are stored next to the bytes.
                int bytes = data.Stride * data.Height;
                byteArray = new Byte[bytes];
                System.Runtime.InteropServices.Marshal.Copy(data.Scan0, byteArray, 0, bytes);
                bitmapToConvert.UnlockBits(data); 
                successFlag = true;
            }
            return successFlag;
        }
        
        private bool ConvertByteArrayToBitmap(byte[] byteArrayToConvert, int height, int width,PixelFormat pixelFormat, out Bitmap convertedBitmap)
        {
            bool successFlag = false;
            convertedBitmap = null;
            if (byteArrayToConvert != null)
            {
                // The bitmap is rebuilt in the stored pixel format so that its stride matches the
                // stride of the saved bytes. A different format would give a different buffer size
                // and a misaligned image.
                convertedBitmap = new Bitmap(width,height,pixelFormat);
                BitmapData data =  convertedBitmap.LockBits(new Rectangle(0,0,convertedBitmap.Width,convertedBitmap.Height),
                                                    ImageLockMode.WriteOnly,
                                                convertedBitmap.PixelFormat);
                // The stored bytes may be shorter than the locked buffer but never longer. For
                // example, a stride of 32 and a height of 10 gives 320 bytes, so a 321-byte array
                // is rejected and the bitmap is disposed.
                long bufferSize = (long)Math.Abs(data.Stride) * data.Height;
                if (byteArrayToConvert.Length > bufferSize)
                {
                    convertedBitmap.UnlockBits(data);
                    convertedBitmap.Dispose();
                    convertedBitmap = null;
                    return successFlag;
                }
                System.Runtime.InteropServices.Marshal.Copy(byteArrayToConvert, 0, data.Scan0, byteArrayToConvert.Length);
                convertedBitmap.UnlockBits(data);
                successFlag = true;
            }
            return successFlag;

        }
        
        internal void RetrieveObjectDataSet(ref DataSet ds)
        {
            ds = m_objectDataSet.Copy();
        }
        internal void SubmitObjectDataSet(DataSet ds)
        {
            // The group keeps its own copy, so later changes to the caller's dataset do not reach
            // it. The publish time is then read from the first metadata row and converted to local
            // time.
            m_objectDataSet = ds.Copy();
            // Get the time.
            string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.metadata);
            if (m_objectDataSet.Tables[tableName].Rows.Count > 0)
            {
                m_lastPublishedTime = Convert.ToDateTime(m_objectDataSet.Tables[tableName].Rows[0]["LastUpdateDateTime"]).ToLocalTime();
            }
        }

        private DataTable CreateGenericObjectMetaDataTable()
        {
            DataTable metaDataTable = new DataTable("RerefernceGroupMetaData");
            DataColumn newCol = new DataColumn("ReferenceGroupName", System.Type.GetType("System.String"));
            metaDataTable.Columns.Add(newCol);
            newCol = new DataColumn("ReferenceGroupType", System.Type.GetType("System.String"));
            metaDataTable.Columns.Add(newCol);
            newCol = new DataColumn("ReferenceGroupVersion", System.Type.GetType("System.Int64"));
            metaDataTable.Columns.Add(newCol);
            newCol = new DataColumn("ReferenceGroupLastUpdate", System.Type.GetType("System.DateTime"));
            metaDataTable.Columns.Add(newCol);
            // Add the values to the first Row.
            DataRow firstRow = metaDataTable.NewRow();
            firstRow["ReferenceGroupName"] = m_groupName;
            // The group type is always written as "MainMenuGroup", whatever the group name is.
            firstRow["ReferenceGroupType"] = "MainMenuGroup";
            firstRow["ReferenceGroupVersion"] = m_groupVersion;
            // Store the time in UTC.
            firstRow["ReferenceGroupLastUpdate"] = m_lastPublishedTime.ToUniversalTime();
            metaDataTable.Rows.Add(firstRow);

            return metaDataTable;
        }

        private bool UpdateLastUpdateTime()
        {
            bool successFlag = false;
            string metaDataTableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.metadata);
            // Returns false when there is no dataset or no metadata table. An empty metadata table
            // gets a new row, whose create time and update time are both the publish time.
            if(m_objectDataSet != null && m_objectDataSet.Tables.Contains(metaDataTableName))
            {
                if (m_objectDataSet.Tables[metaDataTableName].Rows.Count > 0)
                {
                    m_objectDataSet.Tables[metaDataTableName].Rows[0]["LastUpdateDateTime"] = m_lastPublishedTime.ToUniversalTime();
                }
                else
                {
                    DataRow metaDataRow = m_objectDataSet.Tables[metaDataTableName].NewRow();
                    metaDataRow["ReferenceGroupVersion"] = m_groupVersion;
                    metaDataRow["LastUpdateDateTime"] = m_lastPublishedTime.ToUniversalTime();
                    metaDataRow["CreateDateTime"] = m_lastPublishedTime.ToUniversalTime();
                    m_objectDataSet.Tables[metaDataTableName].Rows.Add(metaDataRow);
                }
                successFlag = true;
            }
           return successFlag;
        }

        private bool StoreLocalisedScreenDisplayName(SortedList<string, string> localDisplayName, string screenId)
        {
            bool successFlag = false;
            try
            {
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedScreenDisplayName);
                string[] localeKeys = new string[localDisplayName.Keys.Count];
                localDisplayName.Keys.CopyTo(localeKeys, 0);
                for (int i = 0; i < localeKeys.Length; i++)
                {
                    DataRow newRow = m_objectDataSet.Tables[tableName].NewRow();
                    newRow["Locale"] = localeKeys[i];
                    newRow["ReferenceGroupVersion"] = m_groupVersion;
                    newRow["ScreenId"] = screenId;
                    newRow["ScreenDisplayName"] = localDisplayName[localeKeys[i]];
                    m_objectDataSet.Tables[tableName].Rows.Add(newRow);

                }
                successFlag = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("GetMainMenuObject() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        private bool StoreLocalisedStaticItemList(SortedList<string, string> localDisplayText, string screenId, long displaySequence)
        {
            bool successFlag = false;
            try
            {
                string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedStaticListItem);
                string[] localeKeys = new string[localDisplayText.Keys.Count];
                localDisplayText.Keys.CopyTo(localeKeys, 0);
                for (int i = 0; i < localeKeys.Length; i++)
                {
                    DataRow newRow = m_objectDataSet.Tables[tableName].NewRow();
                    newRow["Locale"] = localeKeys[i];
                    newRow["ReferenceGroupVersion"] = m_groupVersion;
                    newRow["ScreenId"] = screenId;
                    newRow["StaticListSequence"] = displaySequence;
                    newRow["DisplayValue"] = localDisplayText[localeKeys[i]];
                    m_objectDataSet.Tables[tableName].Rows.Add(newRow);
                }
                successFlag = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("GetMainMenuObject() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        private bool GetLocalisedMainMenu(string menuName, out SortedList<string,string> localisedDisplayNames)
        {
            bool successFlag = false;
            localisedDisplayNames = null;
            CultureManager localManager = new CultureManager();

            try
            {
                string localisedDisplaytableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedMainMenu);
                string searchCriteria = "ReferenceGroupVersion = '" + m_groupVersion.ToString() + "'"
                    + " and MenuName = '" + menuName + "'";
                DataRow[] foundRows = m_objectDataSet.Tables[localisedDisplaytableName].Select(searchCriteria);
                localisedDisplayNames = new SortedList<string, string>();
                foreach (DataRow row in foundRows)
                {
                    if (localManager.Initialise(row["Locale"].ToString()))
                    {
                        // Add throws if two rows normalise to the same locale. The catch then
                        // returns false, and the caller uses the partly filled list.
                        localisedDisplayNames.Add(localManager.Name, row["DisplayName"].ToString());
                    }
                }
                successFlag = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("GetMainMenuObject() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        private bool GetDisplayConfigurationItem(string configurationName, out  IMainMenuDisplayConfiguration configItem)
        {
            bool successFlag = false;
            configItem = null;
            try
            {
                // An empty configuration name means there is no configuration. The method returns
                // false, and the caller leaves the configuration unset.
                if (configurationName != "")
                {
                    string tableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.menuDisplayConfiguration);
                    string searchCriteriainVersion;
                    searchCriteriainVersion = "ReferenceGroupVersion = '" + m_groupVersion.ToString() + "'"
                        + " and ConfigurationName = '" + configurationName + "'";
                    DataRow[] foundRows = m_objectDataSet.Tables[tableName].Select(searchCriteriainVersion);
                    MainMenuDisplayConfiguration localItem = new MainMenuDisplayConfiguration(configurationName);
                    foreach (DataRow row in foundRows)
                    {
                        // Convert the settingName text and numeric.
                        string settingName = row["SettingName"].ToString();

                        // Display to table stores "" text values which are returned as DBNull..
                        string settingNameText = "";
                        if (row["SettingNameText"] != DBNull.Value)
                        {
                            settingNameText = row["SettingNameText"].ToString();
                        }
                        int settingNameType = Convert.ToInt32(row["SettingNameDataType"]);
                        double settingNameNumeric = 0;
                        if (row["SettingNameNumeric"] != DBNull.Value)
                        {
                            settingNameNumeric = Convert.ToDouble(row["SettingNameNumeric"]);
                        }

                        MainMenuDisplayConfigurationSetting newSetting = new MainMenuDisplayConfigurationSetting(settingName, settingNameText, settingNameNumeric, settingNameType);
                        localItem.AddConfigurationSetting(newSetting);
                    }
                    configItem = localItem;
                    successFlag = true;
                }
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("GetMainMenuObject() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }

        private void ConvertDataRowToEventSelectionItem(DataRow eventSelectionItem, out int selectionType, out long menuId)
        {
            selectionType = Convert.ToInt32(eventSelectionItem["EventInformationSelectionType"]);
            menuId = Convert.ToInt64(eventSelectionItem["DisplaySequence"]);
        }

        private bool GetLocalisedMainMenuItem(string menuName, long displaySequence, out SortedList<string, string> localisedText, out SortedList<string, Bitmap> localisedImages)
        {
            bool successFlag = false;
            localisedText = null;
            localisedImages = null;
            try
            {
                string localisedDisplaytableName = MainMenuConstants.GetTableName(MainMenuConstants.MainMenuTableTypes.localisedMainMenuItem);
                string searchCriteria = "ReferenceGroupVersion = '" + m_groupVersion.ToString() + "'"
                    + " and MenuName = '" + menuName + "'"
                    + " and DisplaySequence = '" + displaySequence.ToString() + "'";
                 DataRow[] foundRows = m_objectDataSet.Tables[localisedDisplaytableName].Select(searchCriteria);
                localisedText = new SortedList<string, string>();
                localisedImages = new SortedList<string, Bitmap>();
                CultureManager localManager = new CultureManager();
                foreach (DataRow row in foundRows)
                {
                    string locale = row["Locale"].ToString();
                    if (localManager.Initialise(locale))
                    {
                        if (row["DisplayText"] != DBNull.Value)
                        {
                            localisedText.Add(localManager.Name, row["DisplayText"].ToString());
                        }
                        if (row["DisplayImage"] != DBNull.Value &&
                            row["DisplayImageHeight"] != DBNull.Value &&
                            row["DisplayImagePixelFormat"] != DBNull.Value &&
                            row["DisplayImageWidth"] != DBNull.Value)
                        {
                            Byte[] byteArray = (byte[])row["DisplayImage"];
                            int imageHeight = Convert.ToInt32(row["DisplayImageHeight"]);
                            int imageWidth = Convert.ToInt32(row["DisplayImageWidth"]);
                            int imagePixelFormatInt = Convert.ToInt32(row["DisplayImagePixelFormat"]);
                            PixelFormat imagePixelFormat = ConvertIntToPixelFormat(imagePixelFormatInt);
                            Bitmap localisedImage;
                            if (ConvertByteArrayToBitmap(byteArray, imageHeight, imageWidth, imagePixelFormat, out localisedImage))
                            {
                                localisedImages.Add(localManager.Name, localisedImage);
                            }
                        }
                    }
                }
                successFlag = true;
            }
            catch (Exception ex)
            {
                MMTrace.TraceError("GetMainMenuObject() : Error occurred " + ex.ToString());
            }
            return successFlag;
        }
        #endregion


    }
}
