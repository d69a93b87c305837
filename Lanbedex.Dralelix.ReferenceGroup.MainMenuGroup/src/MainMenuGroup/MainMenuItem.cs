using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using System.Drawing;
using System.Drawing.Imaging;
using Lanbedex.Dralelix.Common;


namespace Lanbedex.Dralelix.ReferenceGroup.MainMenuGroup
{
    /// <summary>
    /// One main menu entry: text and image with localised variants, shortcut settings, the ordered
    /// screen sequence, fixed data elements and primary token selection settings.
    /// </summary>
    public class MainMenuItem : IMainMenuItem
    {
        #region Member Variables

        private string m_menuName;
        private long m_displaySequence;
        private string m_displayText;
        private Bitmap m_displayBitmap;
        private int m_displayImageHeight;
        private int m_displayImageWidth;
        private PixelFormat m_displayImagePixelFormat;
        private int m_eventId;
        private string m_nextMenuId;
        private IMainMenuItemConstants.NextObjectType m_nextObjectType;
        private SortedList<long, IMainMenuScreen> m_seqScreenList;
        private List<IFixedDataElement> m_fixedElements;
        private IMainMenuScreen m_primaryTokenSelectScreen;
        private IMainMenuItemConstants.PrimaryTokenModeType m_primaryTokenMode;
        private string m_primaryTokenCode;
        private string m_primaryTokenType;
        private string m_primaryTokenSelectionScreenId;

        private int m_shortcutSequence;
        private bool m_hideMenuItem;
        private Color m_shortcutButtonColour;

        private SortedList<string, string> m_localisedDisplayNames;
        private SortedList<string, Bitmap> m_localisedDisplayImages;

        #endregion

        #region Interface Functions

           /// <summary>
        /// Get the defined MainMenu that this item belongs to.
        /// </summary>
        public string MainMenuName
        {
            get
            {
                return m_menuName;
            }
            set
            {
                m_menuName = value;
            }
        }

        public long DisplaySequence
        {
            get
            {
                return m_displaySequence;
            }
            set
            {
                m_displaySequence = value;
            }
        }

        public string DefaultDisplayText
        {
            get
            {
                return m_displayText;
            }
            set
            {
                m_displayText = value;
            }
        }

        public int EventId
        {
            get
            {
                return m_eventId;
            }
            set
            {
                m_eventId = value;
            }
        }

        public string NextMenuId
        {
            get
            {
                return m_nextMenuId;
            }
            set
            {
                m_nextMenuId = value;
            }
        }

        /// <summary>
        /// Set only by the full constructor; the parameterless constructor leaves it at the
        /// enumeration default.
        /// </summary>
        public Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IMainMenuItemConstants.NextObjectType GetNextDisplayObjectType
        {
            get
            {
                return m_nextObjectType;
            }
        }

        public bool GetAllScreens( out SortedList<long, IMainMenuScreen> seqScreenList)
        {
            bool returnValue = false;
            seqScreenList = m_seqScreenList;
            if (seqScreenList != null)
            {
                returnValue = true;
            }
            return returnValue;
        }

        /// <summary>
        /// Returns false when no elements have been stored; the out value is then null.
        /// </summary>
        public bool GetAllFixedDataElements( out List<IFixedDataElement> dataElements)
        {
            bool returnValue;
            returnValue = true;
            dataElements = m_fixedElements;
            if (dataElements == null)
            {
                returnValue = false;
            }
            return returnValue;
        }

        public int ShortcutSequence
        {
            get
            {
                return m_shortcutSequence;
            }
            set
            {
                m_shortcutSequence = value;
            }

        }

        public bool Hide
        {
            get
            {
                return m_hideMenuItem;
            }
            set
            {
                m_hideMenuItem = value;
            }

        }

        public Color ShortcutButtonColour
        {
            get
            {
                return m_shortcutButtonColour;
            }
            set
            {
                m_shortcutButtonColour = value;
            }
        }
        #endregion

        #region Constructor/Destructor
              
        public MainMenuItem()
        {
            m_displayImagePixelFormat = PixelFormat.Undefined;
            m_localisedDisplayNames = new SortedList<string, string>();
            m_localisedDisplayImages = new SortedList<string, Bitmap>();
            m_shortcutButtonColour = Color.Gray;
            // -1 marks no shortcut sequence assigned; the default colour is gray and the item is
            // shown.
            m_shortcutSequence = -1;
            m_hideMenuItem = false;
        }


        public MainMenuItem(string menuName,
            long displaySequence,
            string displayText,
            Bitmap displayBitmap,
            int eventId,
            string nextMenuId,
            bool hideMenuItem,
            int shortcutSequence,
            Color shortcutColour,
            IMainMenuItemConstants.PrimaryTokenModeType primaryTokenMode,
            string primaryTokenCode,
            string primaryTokenType,
            string primaryTokenScreenId)
        {
            m_menuName = menuName;
            m_displaySequence = displaySequence;
            m_displayText = displayText;
            m_displayBitmap = displayBitmap;
            m_localisedDisplayNames = new SortedList<string, string>();
            m_localisedDisplayImages = new SortedList<string, Bitmap>();

            m_hideMenuItem = hideMenuItem;
            m_shortcutSequence = shortcutSequence;
            m_shortcutButtonColour = shortcutColour;
            m_primaryTokenMode = primaryTokenMode;
            m_primaryTokenCode = primaryTokenCode;
            m_primaryTokenType = primaryTokenType;
            m_primaryTokenSelectionScreenId = primaryTokenScreenId;


            // Image size and pixel format are copied from the bitmap so they can be stored
            // alongside it; with no bitmap the format is Undefined and sizes stay 0.
            if (m_displayBitmap != null)
            {
                m_displayImageHeight = m_displayBitmap.Height;
                m_displayImageWidth = m_displayBitmap.Width;
                m_displayImagePixelFormat = m_displayBitmap.PixelFormat;
            }
            else
            {
                m_displayImagePixelFormat = PixelFormat.Undefined;
            }

            m_eventId = eventId;
            m_nextMenuId = nextMenuId;

            // Only an empty string means no next menu; a null id compares unequal and is treated
            // as a MENUID.
            if (m_nextMenuId == string.Empty)
            {
                m_nextObjectType = IMainMenuItemConstants.NextObjectType.NONE;
            }
            else
            {
                m_nextObjectType = IMainMenuItemConstants.NextObjectType.MENUID;
            }
        }


        /// <summary>
        /// Store the entire screen sequence in the object
        /// </summary>
        /// <param name="seqScreenList">The ordered screen sequence</param>
        /// <returns>True if the call was valid</returns>
        public bool StoreScreenSequence(SortedList<long, IMainMenuScreen> seqScreenList)
        {
            bool returnValue = true;
            m_seqScreenList  = seqScreenList;
            return returnValue;      
        }

        /// <summary>
        /// Store the entire fixed element sequence in the object
        /// </summary>
        /// <param name="elements">The ordered Fixed Elements</param>
        /// <returns>Always false</returns>
        public bool StoreFixedDataElements(System.Collections.Generic.List<Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IFixedDataElement> elements)
        {
            // Always returns false even though the elements are stored.
            bool returnValue = false;
            m_fixedElements = elements;
            return returnValue;
        }


        #endregion

        #region Image Interface Support
        /// <summary>
        /// The display bitmap for the screen
        /// </summary>
        public Bitmap DisplayImage
        {
            get
            {
                return m_displayBitmap;
            }
            // Setting the image keeps height, width and pixel format in step with it; setting null
            // resets them to 0, 0 and Undefined.
            set
            {
                m_displayBitmap = value;
                if (m_displayBitmap != null)
                {
                    m_displayImageHeight = m_displayBitmap.Height;
                    m_displayImageWidth = m_displayBitmap.Width;
                    m_displayImagePixelFormat = m_displayBitmap.PixelFormat;
                }
                else
                {
                    m_displayImageHeight = 0;
                    m_displayImageWidth = 0;
                    m_displayImagePixelFormat = PixelFormat.Undefined;
                }
            }
        }
        
        /// <summary>
        /// The height of the screen display Image 
        /// </summary>
        public int DisplayImageHeight
        {
            get
            {
                return m_displayImageHeight;
            }
            // Settable independently of DisplayImage, so stored values can disagree with the
            // bitmap.
            set
            {
                m_displayImageHeight = value;
            }
        }
        
        /// <summary>
        /// The pixel format for image
        /// </summary>
        public PixelFormat DisplayImagePixelFormat
        {
            get
            {
                return m_displayImagePixelFormat;
            }
            set
            {
                m_displayImagePixelFormat = value;
            }
        }


        /// <summary>
        /// The width of the screen image
        /// </summary>
        public int DisplayImageWidth
        {
            get
            {
                return m_displayImageWidth;
            }
            set
            {
                m_displayImageWidth = value;
            }
        }



        #endregion

        #region Add Functions

        /// <summary>
        /// Create a fixed data element from the Main Menu
        /// </summary>
        /// <param name="dataElementName">The element</param>
        /// <returns>The new Fixed Data Element</returns>
        public IFixedDataElement CreateNewFixedDataElement(string dataElementName)
        {
            // The new element is stamped with this item's menu name and display sequence but is
            // not added to the item's element list.
            FixedDataElement newElement;
            newElement = new FixedDataElement();
            newElement.DataElement = dataElementName;
            
            newElement.DisplaySequence = m_displaySequence;
            newElement.MenuName = m_menuName;
           
            return newElement;
        }

        /// <summary>
        /// Searches every screen and does not stop at a match, so with duplicate screen ids the one
        /// with the highest sequence key is returned.
        /// </summary>
        public bool GetScreenByScreenId(string screenId, out IMainMenuScreen screen)
        {
            bool returnValue = false;
            screen = null;
            if (m_seqScreenList != null)
            {
                long[] screenSequenceArray;
                screenSequenceArray = new long[m_seqScreenList.Keys.Count];
                m_seqScreenList.Keys.CopyTo(screenSequenceArray, 0);
                for (int i = 0; i < screenSequenceArray.Length; i++)
                {
                    // Assumes no null entries in the sequence list; a null screen would throw
                    // here.
                    if ((m_seqScreenList[screenSequenceArray[i]].ScreenId == screenId))
                    {
                        screen = m_seqScreenList[screenSequenceArray[i]];
                        returnValue = true;
                    }
                }
            }
            return returnValue;
        }

        #endregion

        #region Localisation

        /// <summary>
        /// Sets the language relative name of the Display
        /// </summary>
        /// <param name="locale">The language</param>
        /// <param name="localisedDisplayText">The text name for the given locale</param>
        public void SetLocalisedDisplayText(string locale, string localisedDisplayText)
        {
            CultureManager culture;
            culture = new CultureManager();
            // Entries are keyed by the culture name from CultureManager; an unrecognised locale is
            // silently ignored.
            if (culture.Initialise(locale) == true)
            {
                if (m_localisedDisplayNames.ContainsKey(culture.Name) == true)
                {
                    // Remove before Add so a repeated locale replaces the text instead of throwing
                    // on a duplicate key.
                    m_localisedDisplayNames.Remove(culture.Name);
                }
                m_localisedDisplayNames.Add(culture.Name, localisedDisplayText);
            }
        }

        /// <summary>
        /// Gets the language relative name of the Display
        /// </summary>
        /// <param name="locale">The language</param>
        /// <param name="localisedDisplayText">The text name for the given locale</param>
        public void GetLocalisedDisplayText(string locale, out string localisedDisplayText)
        {
            CultureManager culture;
            culture = new CultureManager();
            culture.Initialise(locale);
            // Falls back to the default display text when the locale has no entry.
            localisedDisplayText = culture.GetLocalisedString(m_localisedDisplayNames, m_displayText);
        }


        /// <summary>
        /// Sets the language relative name of the Display
        /// </summary>
        /// <param name="locale">The language</param>
        /// <param name="localisedDisplayImage">The bitmap to use in the current locale</param>
        public void SetLocalisedDisplayImage(string locale, Bitmap localisedDisplayImage)
        {
            CultureManager culture;
            culture = new CultureManager();
            if (culture.Initialise(locale) == true)
            {
                if (m_localisedDisplayImages.ContainsKey(culture.Name) == true)
                {
                    // Replacing removes the old bitmap from the list without disposing it.
                    m_localisedDisplayImages.Remove(culture.Name);
                }
                m_localisedDisplayImages.Add(culture.Name, localisedDisplayImage);
            }
        }

        /// <summary>
        /// Gets the language relative image of the Display
        /// </summary>
        /// <param name="locale">The language</param>
        /// <param name="localisedDisplayImage">The bitmap for the given locale</param>
        public void GetLocalisedDisplayImage(string locale, out Bitmap localisedDisplayImage)
        {
            CultureManager culture;
            culture = new CultureManager();
            culture.Initialise(locale);
            // Falls back to the default display bitmap when the locale has no image.
            localisedDisplayImage = culture.GetLocalisedBitmap(m_localisedDisplayImages,m_displayBitmap);
        }

        /// <summary>
        /// Gets all the language relative names of the Display
        /// </summary>
        /// <param name="localisedText">The display texts keyed by locale</param>
        public void GetAllLocalisedDisplayText( out SortedList<string,string> localisedText)
        {
            // Returns the internal list, not a copy.
            localisedText = m_localisedDisplayNames;
        }

        public void GetAllLocalisedDisplayImages( out SortedList<string,Bitmap> localisedBitmap)
        {
            localisedBitmap = m_localisedDisplayImages ;
        }

        #endregion

        /// <summary>
        /// Set or get the value of the Primary Token Mode for the Main Menu (if any)
        /// </summary>
        public IMainMenuItemConstants.PrimaryTokenModeType PrimaryTokenMode
        {
            get
            {
                return m_primaryTokenMode;
            }
            set
            {
                m_primaryTokenMode = value;
            }

        }

        /// <summary>
        /// Set or get the value of the Primary Token Code for the Main Menu (if any)
        /// </summary>
        public string PrimaryTokenCode
        {
            get
            {
                return m_primaryTokenCode;
            }
            set
            {
                m_primaryTokenCode = value;
            }
        }

        /// <summary>
        /// Set or get the value of the Primary Token Type for the Main Menu (if any)
        /// </summary>
        public string PrimaryTokenType
        {
            get
            {
                return m_primaryTokenType;
            }
            set
            {
                m_primaryTokenType = value;
            }

        }

        /// <summary>
        /// Set or get the value of the Primary Token selection screen Id for the Main Menu (if any)
        /// </summary>
        public string PrimaryTokenSelectionScreenId
        {
            get
            {
                return m_primaryTokenSelectionScreenId;
            }
            set
            {
                m_primaryTokenSelectionScreenId = value;
            }

        }

        /// <summary>
        /// Get the primary token selection screen if defined, for the Main Menu (if any)
        /// </summary>
        public bool GetSelelectPrimaryTokenScreen(out IMainMenuScreen primaryTokenSelectScreen)
        {
            // The selection screen is returned only in selectFromScreenSequence mode and when one
            // has been set; otherwise the result is false and null.
            if ((m_primaryTokenMode == IMainMenuItemConstants.PrimaryTokenModeType.selectFromScreenSequence) && (m_primaryTokenSelectScreen != null))
            {
                primaryTokenSelectScreen = m_primaryTokenSelectScreen;
                return true;
            }
            else
            {
                primaryTokenSelectScreen = null;
                return false;
            }
        }

        /// <summary>
        /// Sets the language relative images of the Display
        /// </summary>
        /// <param name="localBitmaps">The SortedList fo BItmmaps to use in this menu item</param>
        public void SetLocalisedDisplayImageList(SortedList<string, Bitmap> localBitmaps)
        {
            // Replaces the list by reference; a null list makes later single-locale calls throw.
            m_localisedDisplayImages = localBitmaps;            
        }
        public void SetPrimaryTokenSelectScreen(IMainMenuScreen screen)
        {
            m_primaryTokenSelectScreen = screen;
        }
        public void SetLocalisedDisplayTextList(SortedList<string, string> localText)
        {
            m_localisedDisplayNames = localText;
        }
   }
}
