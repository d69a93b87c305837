namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    //***************
    // The IMainMenuDisplayConfigurationSetting should not be reached for in isolation - it 
    // only makes sense when operating from an object of the IMainMenuDisplayConfigurationSetting 
    // type - the reasons for this relate to locale solution
    public interface IMainMenuDisplayConfigurationSetting
    {
        /// <summary>
        /// One setting value. SettingNameDataType says whether the text or the numeric field is the
        /// meaningful one.
        /// </summary>
        string SettingName
        {
            get;
            set;
        }

        string SettingNameText
        {
            get;
            set;
        }

        double SettingNameNumeric
        {
            get;
            set;
        }
        int SettingNameDataType
        {
            get;
            set;
        }
    }
}
