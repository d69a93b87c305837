#region Using directives

using System.Collections.Generic;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

#endregion

namespace Lanbedex.Dralelix.ReferenceGroup.MainMenuGroup
{
    /// <summary>
    /// What the configuration class for the Mainmenu System should look like.
    /// </summary>
    public class MainMenuDisplayConfiguration : IMainMenuDisplayConfiguration
	{
        private string m_configurationName;

        /// <summary>
        /// Keys are setting names, kept in ordinal-independent SortedList order by the default
        /// string comparer, so enumeration is always sorted by name and a null key cannot be
        /// stored.
        /// </summary>
        private SortedList<string, IMainMenuDisplayConfigurationSetting> m_settings;

        /// <summary>
        /// Name of the Configuration Heirarchy
        /// </summary>
        public string ConfigurationName
        {
            get { return m_configurationName; }
            set { m_configurationName = value; }
        }

        /// <summary>
        /// Get all the configuration items
        /// </summary>
        /// <param name="settingList">Parameter list</param>
        public bool GetAllConfigurationSettings(out SortedList<string, IMainMenuDisplayConfigurationSetting> settingList)
        {
            bool success = false;
            // The caller receives the live list, not a copy, so changes made through it alter this
            // configuration directly.
            settingList = m_settings;
            // Both constructors create the list, so false here would only follow from a subclass
            // or reflection clearing it.
            if (m_settings != null)
            {
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Given a setting name, get the Configuration settings associated with it.
        /// </summary>
        /// <param name="configSetting">Reference parameter uses to return the values.</param>
        public bool GetConfigItemBySetting(string settingName, out IMainMenuDisplayConfigurationSetting configSetting)
        {
            bool success = false;
            configSetting = null;
            // A null settingName makes ContainsKey throw ArgumentNullException rather than return
            // false.
            if (m_settings.ContainsKey(settingName))
            {
                configSetting = m_settings[settingName];
                success = true;
            }
            return success;
        }

        /// <summary>
        /// From a setting tha might have been obtained from this class,
        /// add it to the list of configurationsettings
        /// </summary>
        public void AddConfigurationSetting(IMainMenuDisplayConfigurationSetting configurationSetting)
        {
            // A null setting is silently ignored, leaving the list unchanged.
            if (configurationSetting != null)
            {
                // Check whether we have any settings to start with.
                if (m_settings == null)
                {
                    m_settings = new SortedList<string, IMainMenuDisplayConfigurationSetting>();
                    // A setting whose SettingName is null throws ArgumentNullException on Add or
                    // on ContainsKey below.
                    m_settings.Add(configurationSetting.SettingName, configurationSetting);
                }
                else
                {
                    // If the setting already exists, re-add it so that all the freshly updated values are pickedup.
                    if (m_settings.ContainsKey(configurationSetting.SettingName))
                    {
                        // Assigning by index replaces the stored instance with the passed one; the
                        // list keeps at most one entry per name, and the latest call wins.
                        m_settings[configurationSetting.SettingName] = configurationSetting;
                    }
                    else
                    {
                        m_settings.Add(configurationSetting.SettingName, configurationSetting);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a basic configuration setting
        /// </summary>
        public IMainMenuDisplayConfigurationSetting CreateNewConfigurationSetting(string settingName)
        {
            // The new setting is not added to the list; the caller must pass it to
            // AddConfigurationSetting after filling in its values.
            return new MainMenuDisplayConfigurationSetting(settingName);
        }

        /// <summary>
        /// Used to create a Config setting that already has data values first up
        /// </summary>
        public void AddConfigurationSetting(string settingName, 
                                            string settingText,
                                            double settingNumeric, int settingDataType)
        {
            // Check whether we have any settings to start with.
            if (m_settings == null)
            {
                // Both constructors already create the list, so this branch only runs if the field
                // was left null some other way.
                m_settings = new SortedList<string, IMainMenuDisplayConfigurationSetting>();
                m_settings.Add(settingName,
                               new MainMenuDisplayConfigurationSetting(settingName,
                                                                       settingText, 
                                                                       settingNumeric,
                                                                       settingDataType));
            }
            else
            {
                // If the setting already exists, re-add it so that all the freshly updated values are pickedup.
                if (m_settings.ContainsKey(settingName))
                {
                    // A fresh instance is always stored, so any reference held to the previous
                    // setting for this name no longer reflects the configuration.
                    m_settings[settingName] = new MainMenuDisplayConfigurationSetting(settingName, 
                                                                                      settingText,
                                                                                      settingNumeric,
                                                                                      settingDataType);
                }
                else
                {
                    m_settings.Add(settingName,
                                   new MainMenuDisplayConfigurationSetting(settingName,
                                                                           settingText,
                                                                           settingNumeric,
                                                                           settingDataType));
                }
            }
        }
		
		
		/// <summary>
		/// ConfigurationName stays null with this constructor while the settings list starts empty,
		/// so lookups return false instead of throwing.
		/// </summary>
		public MainMenuDisplayConfiguration()
		{
			m_settings = new SortedList<string, IMainMenuDisplayConfigurationSetting>();
		}

		
        /// <summary>
        /// Constructor to create the configuration
        /// </summary>
        public MainMenuDisplayConfiguration(string configurationName)
        {
            m_configurationName = configurationName;
            // Creating the list here keeps GetAllConfigurationSettings returning true with an
            // empty list and stops GetConfigItemBySetting from hitting a null list.
            m_settings = new SortedList<string, IMainMenuDisplayConfigurationSetting>();
        }
	}
}
