using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

namespace Lanbedex.Dralelix.ReferenceGroup.MainMenuGroup
{
    /// <summary>
    /// Holds the menu's items keyed by display sequence, so iterating a list gives display order,
    /// together with localised names and the event selection screen map.
    /// </summary>
    class MainMenu : IMainMenu
    {
        private string m_menuName;
        /// <summary>
        /// Key is DisplaySequence, so two items can never share a position; adding a second one at
        /// the same sequence replaces the first.
        /// </summary>
        private SortedList<long, IMainMenuItem> m_menuItemList;
        private string m_defaultDisplayName;
        private SortedList<string, string> m_localisedDisplayNames;
        private IMainMenuDisplayConfiguration m_menuConfigItem;
        private IMainMenuDisplayConfiguration m_confitmConfigItem;
        private string m_menuConfigName;
        private string m_confirmConfigName;

        // The event selection screen types and Main menu selections that have them.
        private SortedList<int, long> m_eventSelectionScreens;


        public string MenuName
        {
            get { return m_menuName; }
            set { m_menuName = value; }
        }

        public IMainMenuDisplayConfiguration MenuDisplayConfiguration
        {
            get { return m_menuConfigItem; }
        }

        public IMainMenuDisplayConfiguration ConfirmationDisplayConfiguration
        {
            get { return m_confitmConfigItem; }
        }


        /// <summary>
        /// Only the name is stored here; MenuDisplayConfiguration keeps returning whatever
        /// SetMenuConfigurationItem last set.
        /// </summary>
        public void SetMenuDisplayConfiguration(string menuDisplayConfigurationName)
        {
            m_menuConfigName = menuDisplayConfigurationName;
        }

        public void SetConfirmationDisplayConfiguration(string confirmationConfigurationName)
        {
            m_confirmConfigName = confirmationConfigurationName;
        }

        public bool GetAllMenuItems(out SortedList<long, IMainMenuItem> menuItemList)
        {
            // Hands out the live list rather than a copy, so changes the caller makes also change
            // this menu.
            menuItemList = m_menuItemList;
            return true;
        }

        public bool AddMenuItem(IMainMenuItem menuItemToAdd)
        {
            bool success = false;

            // Any exception, including a null item, is swallowed and reported only as false.
            try
            {
                // replace the item if it already exists.
                if (m_menuItemList.ContainsKey(menuItemToAdd.DisplaySequence))
                {
                    // Removing first avoids the duplicate-key exception from Add, so the newest
                    // item at a sequence wins.
                    m_menuItemList.Remove(menuItemToAdd.DisplaySequence);
                }

                // add it again
                m_menuItemList.Add(menuItemToAdd.DisplaySequence, menuItemToAdd);

                success = true;
            }
            catch (Exception)
            {
            }

            return success;
        }

        public IMainMenuItem CreateNewMenuItem(long displaySequence)
        {
            // The item is not added to this menu; the caller still has to pass it to AddMenuItem.
            MainMenuItem menuItem = new MainMenuItem();
            menuItem.MainMenuName = m_menuName;
            menuItem.DisplaySequence = displaySequence;

            return menuItem;
        }


        /// <summary>
        /// Default constructor that sets everything up.
        /// </summary>
        public MainMenu()
        {
            m_menuItemList = new SortedList<long, IMainMenuItem>();
            m_localisedDisplayNames = new SortedList<string, string>();

            m_eventSelectionScreens = new SortedList<int, long>();
        }

        /// <summary>
        /// Constructor that sets the menu name up.
        /// </summary>
        public MainMenu(string menuName)
        {
            m_menuItemList = new SortedList<long, IMainMenuItem>();
            m_localisedDisplayNames = new SortedList<string, string>();

            m_eventSelectionScreens = new SortedList<int, long>();

            this.m_menuName = menuName;
        }


        /// <summary>
        /// Set the menu configuration item. Called by the Reference Goup factory when the group is created.
        /// </summary>
        /// <param name="menuConfigItem">Reference to the config item for the menu.</param>
        internal void SetMenuConfigurationItem(IMainMenuDisplayConfiguration menuConfigItem)
        {
            m_menuConfigItem = menuConfigItem;
        }

        /// <summary>
        /// Set the confirm config item for the menu. Called by the Reference Group Factory when the group is created.
        /// </summary>
        /// <param name="confirmConfigItem">Reference to the config item for the confirm menu.</param>
        internal void SetConfirmConfigurationItem(IMainMenuDisplayConfiguration confirmConfigItem)
        {
            m_confitmConfigItem = confirmConfigItem;
        }




        /// <summary>
        /// The default version of the menu display name.
        /// </summary>
        public string DefaultMenuDisplayName
        {
            get { return m_defaultDisplayName; }
            set { m_defaultDisplayName = value; }
        }

        /// <summary>
        /// Sets a particular localised version of the menu display name.
        /// </summary>
        /// <param name="locale">The locale for the particular localised version.</param>
        /// <param name="localisedDisplayValue">The text for the menu in the locale.</param>
        public void SetLocalisedMenuDisplayName(string locale, string localisedDisplayValue)
        {
            CultureManager cm = new CultureManager();
            // Names for locales that CultureManager cannot initialise are dropped silently, and
            // keys are stored under cm.Name rather than the raw locale string.
            if (cm.Initialise(locale))
            {
                if (m_localisedDisplayNames.ContainsKey(cm.Name))
                {
                    m_localisedDisplayNames.Remove(cm.Name);
                }

                m_localisedDisplayNames.Add(cm.Name, localisedDisplayValue);
            }
        }

        /// <summary>
        /// Get the appropriate display name for the given locale.
        /// </summary>
        /// <param name="locale">The locale requested.</param>
        /// <param name="localisedDisplayValue">The localised string to return.</param>
        public void GetLocalisedMenuDisplayName(string locale, out string localisedDisplayValue)
        {
            CultureManager cm = new CultureManager();
            // The result of Initialise is ignored here, so an unrecognised locale still looks up a
            // name, with m_defaultDisplayName given as the fallback.
            cm.Initialise(locale);

            localisedDisplayValue = cm.GetLocalisedString(m_localisedDisplayNames, m_defaultDisplayName);
        }

        /// <summary>
        /// Returns the list of all localised display names.
        /// </summary>
        /// <param name="displayNames">The list fo localised display names.</param>
        public void GetLocalisedDisplayNames(out SortedList<string, string> displayNames)
        {
            displayNames = m_localisedDisplayNames;
        }

        /// <summary>
        /// Stores a list of localised display names.
        /// </summary>
        /// <param name="localDispalyText">The list of localised display text.</param>
        public void StoreLocalisedDisplayNamesList(SortedList<string, string> localDispalyText)
        {
            // The caller's list is stored by reference and not checked, so its keys skip the
            // cm.Name normalisation that SetLocalisedMenuDisplayName applies.
            m_localisedDisplayNames = localDispalyText;
        }



        /// <summary>
        /// Gets a list of all the menu items that are permitted to be seen. Used by main menu in 
        /// the truck to go through the list of all main menu items that should be seen.
        /// </summary>
        /// <param name="menuItems">List of menu items that the main menu is managing.</param>
        public void GetAllVisibleMenuItems(out SortedList<long, IMainMenuItem> menuItems)
        {
            // Builds a new list each call, so callers can change it without affecting
            // m_menuItemList; the item objects themselves are still shared.
            menuItems = new SortedList<long, IMainMenuItem>();

            foreach (KeyValuePair<long, IMainMenuItem> kvp in m_menuItemList)
            {
                if (!kvp.Value.Hide)
                {
                    menuItems.Add(kvp.Key, kvp.Value);
                }
            }
        }

        /// <summary>
        /// Gets the Dump location selection menu item.
        /// </summary>
        /// <param name="dumpLocationItem">Found dump location selection menu item, or NULL.</param>
        public bool GetDumpLocationSelectionItem(out IMainMenuItem dumpLocationItem)
        {
            dumpLocationItem = null;
            // Screen type 0; returns false with a null item if the type is not mapped or its
            // sequence has no item.
            return this.GetEventSelectionMenuItem(0, ref dumpLocationItem);
        }

        /// <summary>
        /// Gets the Loader selection menu item.
        /// </summary>
        /// <param name="loaderSelectionItem">Found loader selection menu item, or null.</param>
        public bool GetLoaderSelectionItem(out IMainMenuItem loaderSelectionItem)
        {
            loaderSelectionItem = null;
            return this.GetEventSelectionMenuItem(1, ref loaderSelectionItem);
        }

        /// <summary>
        /// Gets the Engine Hours Enter menu item.
        /// </summary>
        /// <param name="engineHrsEnterItem">Found engine hours entry menu item, or null.</param>
        public bool GetEngineHoursEnterItem(out IMainMenuItem engineHrsEnterItem)
        {
            engineHrsEnterItem = null;
            return this.GetEventSelectionMenuItem(2, ref engineHrsEnterItem);
        }

        /// <summary>
        /// Gets the secondary Engine Hours Enter menu item.
        /// </summary>
        /// <param name="engineHrsEnterItem">Found secondary engine hours entry menu item, or null.</param>
        public bool GetSecondaryEngineHoursEnterItem(out IMainMenuItem engineHrsEnterItem)
        {
            engineHrsEnterItem = null;
            return this.GetEventSelectionMenuItem(4, ref engineHrsEnterItem);
        }

        /// <summary>
        /// Gets the Maintenance Delay selection menu item.
        /// </summary>
        /// <param name="maintDelaySelectItem">Found Maintenance Delay selection item, or null.</param>
        public bool GetMaintenanceDelaySelectionItem(out IMainMenuItem maintDelaySelectItem)
        {
            maintDelaySelectItem = null;
            return this.GetEventSelectionMenuItem(3, ref maintDelaySelectItem);
        }

        /// <summary>
        /// Utility for getting an event selection menu item, based on a reference type eventSelectionType.
        /// </summary>
        /// <param name="eventSelectionType">The type of selection screen to get.</param>
        /// <param name="menuItem">The associated main menu item, or null.</param>
        private bool GetEventSelectionMenuItem(int eventSelectionType, ref IMainMenuItem menuItem)
        {
            // Check if the screen type is in our list
            if (!m_eventSelectionScreens.ContainsKey(eventSelectionType))
            {
                return false;
            }

            long displaySequence = m_eventSelectionScreens[eventSelectionType];

            // Check if there is a main menu item with an identifier that matches
            if (!m_menuItemList.ContainsKey(displaySequence))
            {
                // A mapping can point at a sequence with no item, for example after the item was
                // never added, so this is checked rather than assumed.
                return false;
            }

            menuItem = m_menuItemList[displaySequence];

            return true;
        }

        /// <summary>
        /// Performs the initialisation of the event selection items, as read from the Ref Group xml. Don't default
        /// everything because we don't want this hard-coded, for each project to decide if they want to re-define
        /// key main menu items in the reference groups.
        /// </summary>
        /// <param name="eventSelectionItems">List of events selection items relevant to this deployment.</param>
        internal void AddEventSelectionItems(SortedList<int, long> eventSelectionItems)
        {
            // Replaces the whole map by reference instead of merging, so only the types in this
            // list can be found afterwards, and later changes to the caller's list show up here.
            this.m_eventSelectionScreens = eventSelectionItems;
        }
    }
}
