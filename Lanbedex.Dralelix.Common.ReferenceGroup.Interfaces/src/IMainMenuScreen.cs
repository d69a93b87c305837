using System;
using System.Collections;
using System.Collections.Generic;


namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{

    //**************************************************
    //Screen for the main menu item - the menu item is composed of a set of screens that 
    // are presented in order
    public interface IMainMenuScreen
    {
        // Access to the screen ID
        string ScreenId
        {
            // The id by which GetScreenByScreenId finds this screen within its item.
            get;
            set;
        }


        // Each individual menu item may have a single display type
        IMainMenuItemConstants.ScreenInputType ScreenType
        {
            // A screen has exactly one input type.
            get;
            set;
        }


        // Access to the screen display name
        string DefaultScreenDisplayName
        {
            get;
            set;
        }

        //Return value variable name
        string DataElementName
        {
            // Name under which the value entered on this screen is returned.
            get;
            set;
        }

        // The data element name is what is returned by the handler for this data
        long ReturnValueDataType
        {
            // Type code of that returned value.
            get;
            set;
        }

        // The data token groups and active lists are not a lot like the text fields
        // the menu has
        string DataTokenGroupName
        {
            // Group and active list that a token-selection screen offers.
            get;
            set;
        }

        //Active list - This is for indirection when we have a lot of text menu items
        string ActiveListName
        {
            get;
            set;
        }

        
        /// <summary>
        /// Limits for numeric entry. Minimum should not exceed Maximum.
        /// </summary>
        double NumericMaximum
        {
            get;
            set;
        }
        
        double NumericMinimum
        {
            get;
            set;
        }
        
        /// <summary>
        /// Number of decimal places, held as a double.
        /// </summary>
        double DecimalPlaces
        {
            get;
            set;
        }

        //Get the static list as an array
        // we'll key by the sequence that the items are added
        // because there is no need to sequence them directly
        bool GetStaticList(out SortedList<Int64, MainMenuStaticListEntry> staticList);

        // Access to the localised screen displayname for a given locale
        // get or set
        void SetLocalisedScreenDisplayName(string locale, string localisedDisplayName);
        void GetLocalisedScreenDisplayName(string locale, out string localisedDisplayName);
        //we'll disallow json access to this one
        void GetLocalisedScreenDisplayNameList(out SortedList<string, string> localisedScreenNames);

        IMainMenuDisplayConfiguration ScreenDisplayConfiguration
        {
            // Read-only. Change it by name through SetScreenDisplayConfiguration.
            get;
        }

        void SetScreenDisplayConfiguration(string screenDisplayConfigurationName);

    }
}
