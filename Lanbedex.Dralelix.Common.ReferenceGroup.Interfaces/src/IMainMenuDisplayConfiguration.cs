using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    // The main menu screen configuration is a set of configuration options for how the menu screens
    // layout is arranged.  It contains a list of settings (2 columns we to do here).  These settings
    // can be either String (localisable), or Numeric.  We can do this via JSON relatively easily
    // if we impliment multiple interfaces - for instance ImainMenuDisplayConfigurationString, 
    // ImainMenuDisplayConfigurationNumeric - and then use prefixes on json to figure out 
    // what to do with the variant types...  This is just about easy enough for the Windows
    // CE engine, but I'm not convinced that Javascript will be so easy to perform static type
    // queries in, so we'll have to double-up and do prefixes for the server stuff as well
    public interface IMainMenuDisplayConfiguration
    {
        // Access to configuration name
        string ConfigurationName
        {
            // The name by which menus and screens select this configuration.
            get;
            set;
        }

        // Access to all configuration settings as a sorted table
        bool GetAllConfigurationSettings(out SortedList<string, IMainMenuDisplayConfigurationSetting> settingList);

        // Access to an individual item in the group
        bool GetConfigItemBySetting(string settingName, out IMainMenuDisplayConfigurationSetting configSetting);

        // Add configuration Setting
        // We generally are not going to use this, rather, we will call the other method that calls
        // createNewConfigurationItem
        void AddConfigurationSetting(IMainMenuDisplayConfigurationSetting configurationSetting);
        /// <summary>
        /// Typed overload. settingDataType says whether settingText or settingNumeric holds the
        /// value.
        /// </summary>
        void AddConfigurationSetting(string settingName, string settingText, double settingNumeric, int settingDataType);

        // class holding object factory method
        IMainMenuDisplayConfigurationSetting CreateNewConfigurationSetting(string settingName);

    }
}
