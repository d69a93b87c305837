using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    //*******************************************
    //This is the main menu class that holds all of the details surrounding the appearance and 
    // behaviour of the main menu.  It also allows / disallows selections and displays.
    // Note the way localisation is handled - everything is in a list keyed by the locale string - menus etc.
    //*******************************************
    public interface IMainMenu
    {
        // Get a property
        // Get or set the main menu name and determine if this is the default main menu
        string MenuName
        {
            // The menu name is the key under which the reference group stores and finds this menu.
            get; set;
        }

        // Get all the screens in their sequence order, returned as 
        // s sorted lookup table
        bool GetAllMenuItems(out SortedList<Int64, IMainMenuItem> menuItemList);

        // Add a menu item to the list
        bool AddMenuItem(IMainMenuItem menuItemToAdd);

        // Creation of main menu items object is factored into the menu
        // itself because they are inherently part of the configuration
        // of the menu
        IMainMenuItem CreateNewMenuItem(Int64 displaySequence);

        /// <summary>
        /// Used when no localised name exists for a locale.
        /// </summary>
        string DefaultMenuDisplayName
        {
            get; set;
        }

        // localised display / localisation support
        void SetLocalisedMenuDisplayName(string locale, string localisedDisplayValue);
        /// <summary>
        /// Localised names are keyed by locale string, the same key the other localisation methods
        /// use.
        /// </summary>
        void GetLocalisedMenuDisplayName(string locale, out string localisedDisplayValue);
        void GetLocalisedDisplayNames(out SortedList<string,string> displayNames);

        /// <summary>
        /// Read-only, so a caller changes it by name through SetMenuDisplayConfiguration.
        /// </summary>
        IMainMenuDisplayConfiguration MenuDisplayConfiguration
        {
            get;
        }


        // Confirmation configuration can be set as well
        IMainMenuDisplayConfiguration ConfirmationDisplayConfiguration
        {
            // Read-only. Change it with SetConfirmationDisplayConfiguration.
            get;
        }
        // Convenience function to set the current configuration
        void SetMenuDisplayConfiguration(string menuDisplayConfigurationName);

        // Convenience function to set the confirmation configuration
        void SetConfirmationDisplayConfiguration(string confirmationConfigurationName);

        // Get all visible menu items - called by the dispatcher, or convenient for a client code
        void GetAllVisibleMenuItems(out System.Collections.Generic.SortedList<Int64, IMainMenuItem> menuItems);

        // Special menu items such as DumpLocationSelection, etc
        // Loader selection
        bool GetDumpLocationSelectionItem(out IMainMenuItem dumpLocationItem);
        /// <summary>
        /// Each getter returns false when this menu has no item of that special kind.
        /// </summary>
        bool GetLoaderSelectionItem(out IMainMenuItem loaderSelectionItem);
        bool GetEngineHoursEnterItem(out IMainMenuItem engineHrsEnterItem);
        bool GetSecondaryEngineHoursEnterItem(out IMainMenuItem engineHrsEnterItem);
        bool GetMaintenanceDelaySelectionItem(out IMainMenuItem maintDelaySelectItem);
        

       
    }
}
