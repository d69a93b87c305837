/*
 * Holds the table-name and field-name strings for the main menu reference data, plus the
 * conversions between its enum settings and the integers they are stored as. GetTableName turns a
 * MainMenuTableTypes member into a table name by adding a suffix to a shared prefix.
 * ConvertFromIntToScreenType and ConvertFromScreenTypeToInt are inverses over 0 to 2, and the two
 * primary token mode converters are inverses over 0 to 5. Unmapped input never throws: each
 * converter falls back to a fixed value, and only the screen type converters and GetTableName
 * report it through MMTrace.
 */
using System;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.ReferenceGroup.MainMenuGroup
{
    class MainMenuConstants
    {
        
        /// <summary>
        /// GetTableName has a case for every member listed here, so a new member needs its own case
        /// there or it falls into the default branch and gets only the bare prefix.
        /// </summary>
        internal enum MainMenuTableTypes
        {
            mainmenuitem,
            metadata,
            fixeddataelement,
            screen,
            staticlist,
            screensequence,
            mainMenu,
            localisedMainMenu,
            localisedMainMenuItem,
            localisedScreenDisplayName,
            localisedStaticListItem,
            menuDisplayConfiguration,
            eventTokenSelection,
        }

        /// <summary>
        /// Several groups below share the same text, such as "ConfigurationName" under the
        /// MAINMENU, MENUSCREEN and MENUCONFIG prefixes, so a lookup by string cannot tell which
        /// group a name came from.
        /// </summary>
        public const string MAINMENU_FIELDNAME_VERSION = "ReferenceGroupVersion";
        public const string MAINMENU_FIELDNAME_LOCALE = "Locale";
        public const string MAINMENU_FIELDNAME_CONFIGURATIONNAME = "ConfigurationName";
        public const string MAINMENU_FIELDNAME_CONFIRMCONFIGURATIONNAME = "ConfirmConfigurationName";
       
        public const string MENUITEM_FIELDNAME_MENUNAME = "MenuName";
        public const string MENUITEM_FIELDNAME_DISPLAYSEQUENCE = "DisplaySequence";
        public const string MENUITEM_FIELDNAME_DISPLAYTEXT = "DisplayText";
        public const string MENUITEM_FIELDNAME_DISPLAYIMAGE = "DisplayImage";
        public const string MENUITEM_FIELDNAME_EVENTID = "EventId";
        public const string MENUITEM_FIELDNAME_NEXTMENUID = "NextMenuId";
        public const string MENUITEM_FIELDNAME_IMAGEHEIGHT = "DisplayImageHeight";
        public const string MENUITEM_FIELDNAME_IMAGEWIDTH = "DisplayImageWidth";
        public const string MENUITEM_FIELDNAME_IMAGEPIXEL = "DisplayImagePixelFormat";
        public const string MENUITEM_FIELDNAME_SHORTCUT_SEQ = "ShortcutSequence";
        public const string MENUITEM_FIELDNAME_MENU_HIDE = "MenuHide";
        public const string MENUITEM_FIELDNAME_SHORTCUT_COLOUR = "ShortcutColour";
        public const string MENUITEM_FIELDNAME_PRIMARY_TOKEN_MODE = "PrimaryTokenMode";
        public const string MENUITEM_FIELDNAME_PRIMARY_TOKEN_CODE = "PrimaryToken";
        public const string MENUITEM_FIELDNAME_PRIMARY_TOKEN_TYPE = "PrimaryTokenType";
        public const string MENUITEM_FIELDNAME_PRIMARY_TOKEN_SCREEN_ID = "PrimaryTokenSelectionScreenId";

        /// <summary>
        /// GetTableName also uses this value as the screensequence table suffix, so changing it
        /// renames that table as well.
        /// </summary>
        public const string MENUSEQ_FIELDNAME_SEQUENCE = "ScreenSequence";
        
        public const string MENUSCREEN_FIELDNAME_SCREENID = "ScreenId";
        public const string MENUSCREEN_FIELDNAME_SCREENTYPE = "ScreenType";
        public const string MENUSCREEN_FIELDNAME_CONFIGURATIONNAME = "ConfigurationName";
        public const string MENUSCREEN_FIELDNAME_SCREENDISPLAYNAME = "ScreenDisplayName";
        public const string MENUSCREEN_FIELDNAME_DATAELEMENTNAME = "DataElementName";
        public const string MENUSCREEN_FIELDNAME_RETURNVALUEDATATYPE = "ReturnValueDataType";
        public const string MENUSCREEN_FIELDNAME_DATATOKENGROUPNAME = "DataTokenGroupName";
        public const string MENUSCREEN_FIELDNAME_ACTIVELISTNAME = "ActiveListName";
        public const string MENUSCREEN_FIELDNAME_NUMERICMIN = "NumericMin";
        public const string MENUSCREEN_FIELDNAME_NUMERICMAX = "NumericMax";
        public const string MENUSCREEN_FIELDNAME_DECIMALPLACES = "DecimalPlaces";

        public const string MENUSTATIC_FIELDNAME_SEQUENCE = "StaticListSequence";
        public const string MENUSTATIC_FIELDNAME_DISPLAYVALUE = "DisplayValue";
        public const string MENUSTATIC_FIELDNAME_RETURNVALUENUMERIC = "ReturnValueNumeric";
        public const string MENUSTATIC_FIELDNAME_RETURNVALUETEXT = "ReturnValueText";

        public const string MENUELEMENT_FIELDNAME_DATAELEMENT = "DataElement";
        public const string MENUELEMENT_FIELDNAME_DATATYPE = "DataElementDataType";
        public const string MENUELEMENT_FIELDNAME_VALUETEXT = "DataElementValueText";
        public const string MENUELEMENT_FIELDNAME_VALUENUMERIC = "DataElementValueNumeric";

        public const string MENUMAIN_FIELDNAME_DEFAULTDISPLAYNAME = "DefaultDisplayName";

        public const string METDATA_FIELDNAME_LASTUPDATEDATETIME = "LastUpdateDateTime";
        public const string METDATA_FIELDNAME_CREATEDATETIME = "CreateDateTime";
        public const string METDATA_FIELDNAME_LASTUPDATEUSER = "LasUpdateUser";
        public const string METDATA_FIELDNAME_LASTUPDATEMACHINE = "LastUpdateMachine";

        public const string MENUMAINLOCAL_FIELDNAME_DISPLAYNAME = "DisplayName";
        public const string MENUCONFIG_FIELDNAME_SETTINGNAME = "SettingName";
        public const string MENUCONFIG_FIELDNAME_SETTINGNAMETEXT = "SettingNameText";
        public const string MENUCONFIG_FIELDNAME_SETTINGNAMENUMERIC = "SettingNameNumeric";
        public const string MENUCONFIG_FIELDNAME_SETTINGDATATYPEs = "SettingNameDataType";
        public const string MENUCONFIG_FIELDNAME_CONFIGURATIONNAME = "ConfigurationName";

        public const string MENUEVENTSELECT_FIELDNAME_SELECTION_TYPE = "EventInformationSelectionType";
         

        public const string PRIMARY_KEY_PREFIX = "PK_";
        
        /// <summary>
        /// Builds the name as the prefix plus a per-type suffix, for example mainMenu gives
        /// "RD_MAINMENU_MainMenu" and localisedStaticListItem gives
        /// "RD_MAINMENU_LocalisedStaticListItem".
        /// </summary>
        internal static string GetTableName(MainMenuTableTypes menuType)
        {
            string tableName;
            tableName = "RD_MAINMENU_";
            switch (menuType)
            {
                case MainMenuTableTypes.metadata:
                    tableName = tableName + "MetaData";
                    break;

                case MainMenuTableTypes.mainmenuitem:
                    tableName = tableName + "MainMenuItem";
                    break;

                case MainMenuTableTypes.fixeddataelement:
                    tableName = tableName + "FixedDataElement";
                    break;

                case MainMenuTableTypes.staticlist:
                    tableName = tableName + "StaticList";
                    break;
                
                case MainMenuTableTypes.screen:
                    tableName = tableName + "Screen";
                    break;

                case MainMenuTableTypes.screensequence:
                    // Unlike the other cases this suffix comes from a constant, giving
                    // "RD_MAINMENU_ScreenSequence".
                    tableName = tableName + MENUSEQ_FIELDNAME_SEQUENCE;
                    break;
                
                case MainMenuTableTypes.mainMenu:
                    tableName = tableName + "MainMenu";
                    break;
            
                case MainMenuTableTypes.menuDisplayConfiguration:
                    tableName = tableName + "MenuDisplayConfiguration";
                    break;
                                
                case MainMenuTableTypes.localisedMainMenu:
                    tableName = tableName + "LocalisedMainMenu";
                    break;

                case MainMenuTableTypes.localisedMainMenuItem:
                    tableName = tableName + "LocalisedMainMenuItem";
                    break;

                case MainMenuTableTypes.localisedScreenDisplayName:
                    tableName = tableName + "LocalisedScreenDisplayName";
                    break;

                case MainMenuTableTypes.localisedStaticListItem:
                    tableName = tableName + "LocalisedStaticListItem";
                    break;

                case MainMenuTableTypes.eventTokenSelection:
                    tableName = tableName + "EventTokenSelection";
                    break;
                            
                default:
                    // No exception is raised; after the trace the method returns "RD_MAINMENU_"
                    // with no suffix, so a caller sees a usable-looking but incomplete table name.
                    MMTrace.TraceError("MainMenuConstants : An unmapped Menu Type was passed in.");
                    break;
            }
            return tableName;
        }

         /// <summary>
        /// convert the integer value into a screen type.
        /// </summary>
        /// <param name="typeValue"></param>
        /// <returns>The Screen Type.</returns>
        internal static IMainMenuItemConstants.ScreenInputType ConvertFromIntToScreenType(int typeValue)
        {
            IMainMenuItemConstants.ScreenInputType Type;
            // The stored integers are 0 for database, 1 for staticList and 2 for userInput,
            // matching ConvertFromScreenTypeToInt below.
            switch(typeValue)
            {
                case 0:
                    Type = IMainMenuItemConstants.ScreenInputType.database;
                    break;
                case 1:
                    Type = IMainMenuItemConstants.ScreenInputType.staticList;
                    break;
                case 2:
                    Type = IMainMenuItemConstants.ScreenInputType.userInput;
                    break;
                // Any other integer, such as 7 or the -1 that ConvertFromScreenTypeToInt returns
                // for an unmapped type, is read back as database and traced rather than rejected.
                default:
                    Type = IMainMenuItemConstants.ScreenInputType.database;
                    MMTrace.TraceError("ConvertFromIntToScreenType : An unmapped Screen Type was passed in.");
                    break;			
            }
            return Type;
        }

        /// <summary>
        /// convert the screen type into an integer
        /// </summary>
        /// <param name="type"></param>
        /// <returns>int</returns>
        internal static int ConvertFromScreenTypeToInt(IMainMenuItemConstants.ScreenInputType type)
        {
            int intValue;
            // These values must stay in step with ConvertFromIntToScreenType so that a type
            // written as an integer reads back as the same type.
            switch(type)
            {
                case IMainMenuItemConstants.ScreenInputType.database:
                    intValue = 0;
                    break;
                case IMainMenuItemConstants.ScreenInputType.staticList:
                    intValue = 1;
                    break;
                case IMainMenuItemConstants.ScreenInputType.userInput:
                    intValue = 2;
                    break;
                default:
                    // -1 lies outside the 0 to 2 range, so passing it back through
                    // ConvertFromIntToScreenType yields database, not the original value.
                    intValue = -1;
                    MMTrace.TraceError("ConvertFromIntToScreenType : An unmapped Screen Type was passed in.");
                    break;			
            }
            return intValue;
        }

        internal static int ConvertFromPrimaryTokenModeToInt(IMainMenuItemConstants.PrimaryTokenModeType type)
        {
            // The integers 0 to 5 follow the order of the cases and must mirror
            // ConvertFromIntToPrimaryTokenMode; for example selectFromScreenSequence is stored as
            // 5 and read back from 5.
            int returnValue = 0;
            switch (type)
            {
                case IMainMenuItemConstants.PrimaryTokenModeType.basedOnConfig:
                    returnValue = 0;
                    break;
                case IMainMenuItemConstants.PrimaryTokenModeType.assignGroupLoadOne:
                    returnValue = 1;
                    break;
                case IMainMenuItemConstants.PrimaryTokenModeType.assignGroupLoadAll:
                    returnValue = 2;
                    break;
                case IMainMenuItemConstants.PrimaryTokenModeType.removeAll:
                    returnValue = 3;
                    break;
                case IMainMenuItemConstants.PrimaryTokenModeType.ignore:
                    returnValue = 4;
                    break;
                case IMainMenuItemConstants.PrimaryTokenModeType.selectFromScreenSequence:
                    returnValue = 5;
                    break;
                // An unmapped mode is stored as 0 with no trace, so once saved it cannot be told
                // apart from basedOnConfig.
                default:
                    returnValue = 0;
                    break;
            }
            return returnValue; ;
        }

        internal static IMainMenuItemConstants.PrimaryTokenModeType ConvertFromIntToPrimaryTokenMode(int typeValue)
        {
            IMainMenuItemConstants.PrimaryTokenModeType returnValue;
            // Inverse of ConvertFromPrimaryTokenModeToInt for 0 to 5; the cases must move together
            // if a mode is added.
            switch (typeValue)
            {
                case 0:
                    returnValue = IMainMenuItemConstants.PrimaryTokenModeType.basedOnConfig;
                    break;
                case 1:
                    returnValue = IMainMenuItemConstants.PrimaryTokenModeType.assignGroupLoadOne;
                    break;
                case 2:
                    returnValue = IMainMenuItemConstants.PrimaryTokenModeType.assignGroupLoadAll;
                    break;
                case 3:
                    returnValue = IMainMenuItemConstants.PrimaryTokenModeType.removeAll;
                    break;
                case 4:
                    returnValue = IMainMenuItemConstants.PrimaryTokenModeType.ignore;
                    break;
                case 5:
                    returnValue = IMainMenuItemConstants.PrimaryTokenModeType.selectFromScreenSequence;
                    break;
                // Out-of-range input falls back silently, so 9 becomes basedOnConfig and is
                // written back as 0, losing the original value on the next save.
                default:
                    returnValue = IMainMenuItemConstants.PrimaryTokenModeType.basedOnConfig;
                    break;
            }
            return returnValue;
        }
    }
}
