using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;


namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    // The menu item class holds all of the information necessary
    // to define a single menu item.  
    // Aggregates the menu screen class
    public interface IMainMenuItem
    {

        // The name of the menu that this is located in
        string MainMenuName
        {
            // Links the item back to its menu by name, not by reference.
            get;
            set;
        }
        
        // Access to the display sequence of this item
        Int64 DisplaySequence
        {
            // Key of this item in the SortedList returned by GetAllMenuItems. Two items in one
            // menu should not share it.
            get;
            set;
        }

        // Javascript interface
        // Note that because we are passing back the constant value from
        // IMainMenuScreenConstants as a String to Javascript - we
        // do not inherit from that class here...
        //



        // Access to an item in plain text-summary mode - this
        // is cleaner for representing a menu item if the
        // display of it is determined to be not possible
        string DefaultDisplayText
        {
            get;
            set;
        }


        // Image
        //------
        // The main menu item may have an image associated with it that
        // may be available for display
        // Usually, locale-based images won't be needed, but the option
        // is taken care of here...

        Bitmap DisplayImage
        {
            // Default image. Localised images are held apart, keyed by locale.
            get;
            set;
        }

        // Methods to retreive information about the image - the display
        // dimensions are generally determined by the main menu
        // but we might want to force them (release-pending so far...)
        int DisplayImageHeight
        {
            get;
            set;
        }

        int DisplayImageWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Pixel format of the display image, from System.Drawing.Imaging.
        /// </summary>
        PixelFormat DisplayImagePixelFormat
        {
            get;
            set;
        }


        // Access to event ID property
        int EventId
        {
            // Integer event code raised when the item is chosen.
            get;
            set;
        }


        // Access to next menu id
        // This is a pointer to the next screen to be opened by the
        // dispatcher for displaying...
        // Next screen in sequence is worked out at runtime
        // after all, we don't want to use static pointers here 
        // otherwise reordering the menu items will corrupt
        // the "flow" of interaction...
        string NextMenuId
        {
            // Resolved by name at run time, so reordering the items does not break the flow.
            get;
            set;
        }

        // See above for an explanation of why this is a numeric 
        // value...
        IMainMenuItemConstants.NextObjectType GetNextDisplayObjectType
        {
            // Read-only. It tells the dispatcher what kind of object NextMenuId names.
            get;
        }

        // Display screens and query access
        // -------
        // Get all screens in their sequence order, returned as 
        // a sorted lookup table
        bool GetAllScreens(out SortedList<Int64, IMainMenuScreen> seqScreenList);

        // Get a screen by it's ID
        bool GetScreenByScreenId(string screenId, out IMainMenuScreen screen);

        // Get the fixed data for this item
        bool GetAllFixedDataElements(out List<IFixedDataElement> dataElements);

        // Allow for the running configuration tool to create new fixed data
        // elements
        IFixedDataElement CreateNewFixedDataElement(string dataElementName);

        //Store a screen sequence
        //Note, because of the use of the sequence, we don't allow JSON
        //access to store individual screens
        bool StoreScreenSequence(SortedList<Int64, IMainMenuScreen> seqScreenList);




        // Localised display / localisation support
        void SetLocalisedDisplayText(string locale, string localisedDisplayText);
        void GetLocalisedDisplayText(string locale, out string localisedDisplayText);
        void GetAllLocalisedDisplayText(out SortedList<string, string> localisedText);
        
        // Setting and getting localised bitmaps
        // We won't allow JSON access to all localised bitmaps
        void SetLocalisedDisplayImage(string locale, Bitmap localisedDisplayImage);
        void GetLocalisedDisplayImage(string locale, out Bitmap localisedDisplayImage);
        void GetAllLocalisedDisplayImages(out SortedList<string, Bitmap> localisedBitmap);

        // New methods to handle shortcut buttons
        Int32 ShortcutSequence
        {
            // Position among the shortcut buttons. Shortcuts are collected by traversing the menu
            // items.
            get;
            set;
        }

        /// <summary>
        /// Items with Hide set are left out of GetAllVisibleMenuItems.
        /// </summary>
        bool Hide
        {
            get;
            set;
        }

        Color ShortcutButtonColour
        {
            get;
            set;
        }


        // Handle the new features of the form screen - specifying a primary token type for the form screen (optional)
        // Specifying a datatokengroup name for that primary token type...
        // Specifying a datatoken code for the primary token type view - If this is reasonable and exacutable it will display
        // it - otherwise it will default to build the menu at runtime
        IMainMenuItemConstants.PrimaryTokenModeType PrimaryTokenMode
        {
            // PrimaryTokenCode and PrimaryTokenType describe the primary token for the form
            // screen, and this mode says how they are used.
            get;
            set;
        }

        string PrimaryTokenCode
        {
            get;
            set;
        }

        string PrimaryTokenType
        {
            get;
            set;
        }

        // Access the screen ID of the select primary token screen 
        // (so we can override the selectdatatoken screen at runtime etc...
        string PrimaryTokenSelectionScreenId
        {
            // Screen id of the screen that selects the primary token. It can be set to override
            // that screen at run time.
            get;
            set;
        }

        /// <summary>
        /// Returns false when no selection screen resolves.
        /// </summary>
        bool GetSelelectPrimaryTokenScreen(out IMainMenuScreen primaryTokenSelectScreen);
    }
}
