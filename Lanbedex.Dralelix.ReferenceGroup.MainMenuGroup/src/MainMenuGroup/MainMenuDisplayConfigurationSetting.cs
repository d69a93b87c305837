/*
 * Holds one named menu display setting carrying a text value, a numeric value and an integer data
 * type; MainMenuDisplayConfiguration creates these and stores them by name.
 */
#region Using directives

using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

#endregion

namespace Lanbedex.Dralelix.ReferenceGroup.MainMenuGroup
{
    /// <summary>
    /// What the config settings are used for
    /// </summary>
    public class MainMenuDisplayConfigurationSetting : IMainMenuDisplayConfigurationSetting
	{
        private string m_settingName;
        private string m_settingNameText;

        private double m_settingsNameNumeric;
        private int m_settingsNameDataType;

        /// <summary>
        /// MainMenuDisplayConfiguration uses this value as its sorted-list key when the setting is
        /// added, so a null name makes that add throw, and renaming afterwards leaves the old key
        /// in place.
        /// </summary>
        public string SettingName
        {
            get { return m_settingName; }
            set { m_settingName = value; }
        }

        public string SettingNameText
        {
            get { return m_settingNameText; }
            set { m_settingNameText = value; }
        }

        public double SettingNameNumeric
        {
            get { return m_settingsNameNumeric; }
            set { m_settingsNameNumeric = value; }
        }

        public int SettingNameDataType
        {
            get { return m_settingsNameDataType; }
            set { m_settingsNameDataType = value; }
        }

        /// <summary>
        /// Constructor to prepopulate the values
        /// </summary>
        public MainMenuDisplayConfigurationSetting(string settingName, string settingText, double settingNumeric, int settingDataType)
        {
            m_settingName = settingName;
            m_settingNameText = settingText;
            m_settingsNameDataType = settingDataType;
            m_settingsNameNumeric = settingNumeric;
        }

        /// <summary>
        /// A constructor to populate the settingname
        /// </summary>
        public MainMenuDisplayConfigurationSetting(string settingName)
        {
            // Only the name is set here: text stays null and the numeric and data type values stay
            // zero until their setters are called.
            m_settingName = settingName;
        }
    }


}
