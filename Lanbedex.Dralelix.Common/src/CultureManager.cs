/*
 * Wraps a single CultureInfo chosen at run time and uses it to pick culture-specific text, bitmaps
 * and date formats. Initialise must succeed before the other members do anything useful. Until
 * then, each of them returns an empty string, false, or the default the caller passed in. The text
 * and bitmap lookups try the exact culture name first, then the parent culture's name, and only
 * then fall back to the caller's default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;

namespace Lanbedex.Dralelix.Common
{
    public class CultureManager
    {
        #region Properties, Member Variables

            /// <summary>
            /// This stays null until Initialise succeeds. A failed Initialise keeps whatever
            /// culture was set before, because the constructor throws before the assignment
            /// happens.
            /// </summary>
            private CultureInfo m_cultureInfo;

      #endregion

        #region Public Methods
      /// <summary>
      /// Initializes the culture component with the specified culture.
      /// </summary>
      public bool Initialise(string cultureString)
      {
        bool success = false;
          // Any exception from the CultureInfo constructor, such as an unknown culture name or a
          // null argument, is swallowed and reported only as false.
          try
          {
              m_cultureInfo = new CultureInfo(cultureString);
              success = true;
          }
          catch (Exception )
          {
          }
          return success;
      }

      public string GetParent()
      {
          string parentName = "";
          if (null != m_cultureInfo)
          {
              // A neutral culture such as "en" leaves this empty. A specific culture such as
              // "en-GB" gives "en".
              if (!m_cultureInfo.IsNeutralCulture)
              {
                  parentName = m_cultureInfo.Parent.Name;
              }
          }
          return parentName;
      }

      /// <summary>
      /// Formats the date to a string.
      /// </summary>
      /// <param name="timeToFormat">The time to format.</param>
      /// <param name="formattedTime">The formatted time.</param>
      public bool FormatDateToString(DateTime timeToFormat, out string formattedTime)
      {
        bool success = false;
            formattedTime = "";
        if (null != m_cultureInfo)
        {
            // With no format string, DateTime.ToString uses the culture's general date/time
            // pattern.
            formattedTime = timeToFormat.ToString(m_cultureInfo.DateTimeFormat);
            success = true;
        }
        return success;
      }

      #endregion

        #region Properties, Member variables

        public string Name
        {
            get
            {
                string name = "";
                if (null != m_cultureInfo)
                {
                    name = m_cultureInfo.Name;
                }
                return name;
            }
        }
        /// <summary>
        /// Gets the localised string.
        /// </summary>
        /// <param name="localisedTextValues">The localised text values.</param>
        /// <param name="defaultValue">The default value.</param>
        public string GetLocalisedString(SortedList<string, string> localisedTextValues, string defaultValue)
        {
            string value = defaultValue;
            if (null != m_cultureInfo)
            {
                // For example, with "fr-CA" set, the key "fr-CA" is tried first, then "fr". A null
                // dictionary throws here once a culture is set.
                if (localisedTextValues.ContainsKey(m_cultureInfo.Name))
                {
                    value = localisedTextValues[m_cultureInfo.Name];
                }
                else if (localisedTextValues.ContainsKey(m_cultureInfo.Parent.Name))
                {
                    value = localisedTextValues[m_cultureInfo.Parent.Name];
                }
            }
            return value;
        }

        /// <summary>
        /// Gets the localised bitmap.
        /// </summary>
        /// <param name="localisedBitmaps">The localised bitmaps.</param>
        /// <param name="defaultBitmap">The default bitmap.</param>
        public Bitmap GetLocalisedBitmap(SortedList<string, Bitmap> localisedBitmaps, Bitmap defaultBitmap)
        {
            Bitmap bitmap = defaultBitmap;

            // This returns early in the same way that GetLocalisedString skips its lookup when no
            // culture is set.
            if (null == m_cultureInfo)
            {
                return bitmap;
            }

            if (localisedBitmaps.ContainsKey(m_cultureInfo.Name))
            {
                bitmap = localisedBitmaps[m_cultureInfo.Name];
            }
            else if (localisedBitmaps.ContainsKey(m_cultureInfo.Parent.Name))
            {
                bitmap = localisedBitmaps[m_cultureInfo.Parent.Name];
            }
            return bitmap;
        }
        #endregion
    }
}
