using System.Collections.Generic;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common;

namespace Lanbedex.Dralelix.ReferenceGroup.MainMenuGroup
{
    /// <summary>
    /// One input screen of a menu item's screen sequence, with its input limits, static choices and
    /// localised display names keyed by culture name.
    /// </summary>
    class MainMenuScreen : IMainMenuScreen
    {
        private System.Collections.Generic.SortedList<long, Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.MainMenuStaticListEntry> m_staticList;
        private string m_screenId;
        private IMainMenuItemConstants.ScreenInputType m_type;
        private string m_displayName;
        private string m_dataElementName;
        private long m_returnType;
        private string m_tokenName;
        private string m_activeName;

        private double m_numericMin;
        private double m_numericMax;
        private double m_decimalPlaces;

        private SortedList<string, string> m_localisedDisplayNames;

        private string m_configurationName;
        private IMainMenuDisplayConfiguration m_configurationItem;

        #region Interface Functions

        public string ScreenId
        {
            get
            {
                return m_screenId;
            }
            set
            {
                m_screenId = value;
            }
        }

        /// <summary>
        /// Get the screen type
        /// </summary>
        public IMainMenuItemConstants.ScreenInputType ScreenType
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value; 
            }
        }

        /// <summary>
        /// The default display text.
        /// </summary>
        public string DefaultScreenDisplayName
        {
            get
            {
                return m_displayName;
            }
            set
            {
                m_displayName = value; 
            }
        }
        
        /// <summary>
        /// The element name for the data
        /// </summary>
        public string DataElementName
        {
            get
            {
                return m_dataElementName;
            }
            set
            {
                m_dataElementName = value; 
            }
        }

        public double NumericMaximum
        {
            get
            {
                return m_numericMax;
            }
            set
            {
                m_numericMax = value; 
            }
        }

        public double NumericMinimum
        {
            get
            {
                return m_numericMin;
            }
            set
            {
                m_numericMin = value; 
            }
        }

        public double DecimalPlaces
        {
            get
            {
                return m_decimalPlaces;
            }
            set
            {
                m_decimalPlaces = value; 
            }
        }

        /// <summary>
        /// the data type from the return value
        /// </summary>
        public long ReturnValueDataType
        {
            get
            {
                return m_returnType;
            }
            set
            {
                m_returnType = value; 
            }
        }

        /// <summary>
        /// Gets the device token grou name
        /// </summary>
        public string DataTokenGroupName
        {
            get
            {
                return m_tokenName;
            }
            set
            {
                m_tokenName = value; 
            }
        }     

       /// <summary>
        /// Gets the Active List for the device
        /// </summary>
        public string ActiveListName
        {
            get
            {
                return m_activeName;
            }
            set
            {
                m_activeName = value; 
            }
        }


        /// <summary>
        /// Records only the configuration name; ScreenDisplayConfiguration stays as last set by
        /// SetScreenConfigurationItem.
        /// </summary>
        public void SetScreenDisplayConfiguration(string screenDisplayConfigurationName)
        {
            m_configurationName = screenDisplayConfigurationName;
        }

        public IMainMenuDisplayConfiguration ScreenDisplayConfiguration
        {
            get
            {
                return m_configurationItem;
            }
        }

        /// <summary>
        /// Gets the static list for this menu item of the MainMenu.
        /// </summary>
        /// <param name="staticList">The static list.</param>
        /// <returns>true if found.</returns>
        public bool GetStaticList(out
            System.Collections.Generic.SortedList<long,
            MainMenuStaticListEntry> staticList)
        {
            // A false result means no list was ever set; the out value is then null.
            bool returnValue = false;
            staticList = m_staticList;
            if (staticList != null)
            {
                returnValue = true;
            }
            return returnValue;
        }


        /// <summary>
        /// Update the static list for the screen.
        /// </summary>
        /// <param name="staticList">The list of static items.</param>
        /// <returns>true if successful</returns>
        public bool SetStaticList(SortedList<long,MainMenuStaticListEntry> staticList)
        {
            // Always returns true; the list is held by reference, not copied, and null clears it.
            bool returnValue = true;
            m_staticList = staticList;
            return returnValue;
        }

        #endregion

        #region Constructor/Destructor

        public MainMenuScreen(string screenName)
        {
            m_screenId = screenName;
            // Both constructors create an empty localisation list so the Set and Get localisation
            // calls never see null unless a null list is later assigned.
            m_localisedDisplayNames = new SortedList<string, string>();
        }

        public MainMenuScreen()
        {
            m_localisedDisplayNames = new SortedList<string, string>();
        }

        /// <summary>
        /// A null item clears the configuration item but keeps the previous configuration name.
        /// </summary>
        internal void SetScreenConfigurationItem(IMainMenuDisplayConfiguration screenConfigItem)
        {
            m_configurationItem = screenConfigItem;
            if (screenConfigItem != null)
            {
                m_configurationName = screenConfigItem.ConfigurationName;                
            }
        }
        #endregion

        #region Localisations
        /// <summary>
        /// Sets the language relative name of the Display
        /// </summary>
        /// <param name="locale">The language</param>
        /// <param name="localisedDisplayName">The display name for the given locale</param>
        public void SetLocalisedScreenDisplayName(string locale, string localisedDisplayName)
        {
            // Names are stored under the culture name from CultureManager, so different spellings
            // of one locale share an entry; a locale that fails to initialise is ignored.
            CultureManager culture;
            culture = new CultureManager();
            if (culture.Initialise(locale) == true)
            {
                if (m_localisedDisplayNames.ContainsKey(culture.Name) == true)
                {
                    // Removing first lets a repeated locale replace its name, because Add throws
                    // on a duplicate key.
                    m_localisedDisplayNames.Remove(culture.Name);
                }
                m_localisedDisplayNames.Add(culture.Name, localisedDisplayName);
            }
        }


        /// <summary>
        /// Gets the language relative name of the Display
        /// </summary>
        /// <param name="locale">The language</param>
        /// <param name="localisedDisplayName">The display name for the given locale</param>
        public void GetLocalisedScreenDisplayName(string locale, out string localisedDisplayName)
        {
            CultureManager culture;
            culture = new CultureManager();
            culture.Initialise(locale);
            // The default display name is passed as the fallback for a locale with no entry.
            localisedDisplayName = culture.GetLocalisedString(m_localisedDisplayNames, m_displayName);
        }

        /// <summary>
        /// Sets the language relative name of the Display
        /// </summary>
        /// <param name="localisedScreenNames">The display names keyed by locale</param>
        public void SetLocalisedScreenDisplayNameList(SortedList<string, string> localisedScreenNames)
        {
            // Replaces the whole list by reference; later single-locale updates modify the
            // caller's list.
            m_localisedDisplayNames  = localisedScreenNames;
        }


        /// <summary>
        /// Gets the language relative name of the Display
        /// </summary>
        /// <param name="localisedScreenNames">The display names keyed by locale</param>
        public void GetLocalisedScreenDisplayNameList(out SortedList<string, string> localisedScreenNames)
        {
            // Returns the internal list itself, so changes by the caller affect this screen.
            localisedScreenNames = m_localisedDisplayNames;
        }    

        #endregion
        
    }
}
