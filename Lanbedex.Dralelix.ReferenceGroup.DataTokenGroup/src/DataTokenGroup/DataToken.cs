/*
 * Holds one token of a reference group in memory: its code, id, owning group name and version,
 * default and per-locale descriptions and abbreviations, typed attribute values, and the names of
 * the active lists it belongs to. Each attribute type lives in its own keyed store.
 * GetAttributeDataType infers an attribute's type from which store holds the name. Typed setters
 * first ask the owning DataTokenReferenceGroup whether the name is supported and declared with
 * that setter's type. They then remove the name from the first other store holding it before
 * adding it. The bulk getters hand out the live stores rather than copies, apart from the
 * association map.
 */
using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;
using Lanbedex.Dralelix.Common;
using System.Collections;
using System.Drawing;

namespace Lanbedex.Dralelix.ReferenceGroup.DataTokenGroup
{
    /// <summary>
    /// Tokens are ordered by TokenCode and then by group version through IComparable. Each token
    /// keeps a back-reference to its group, which the typed setters consult to validate attribute
    /// names and types.
    /// </summary>
    internal class DataToken : IDataToken, IComparable
    {
        /// <summary>
        /// The owning group, used to validate attribute names and types in the setters and to fetch
        /// attribute definitions; those calls dereference it.
        /// </summary>
        DataTokenReferenceGroup m_refGroup;

        private string m_tokenCode;
        private long m_tokenId;
        /// <summary>
        /// Stored as given by the constructor and not compared with m_refGroup.
        /// </summary>
        private string m_referenceGroupName;
        private long m_referenceGroupVersion;
        /// <summary>
        /// Fallback texts that are handed to CultureManager.GetLocalisedString together with the
        /// per-locale stores.
        /// </summary>
        private string m_defaultDescription;
        private string m_defaultAbbreviation;

        /// <summary>
        /// List of Localised descriptions
        /// </summary>
        private SortedList<string, string> m_descriptionsByLocale;

        /// <summary>
        /// Localised abbreviations keyed by the culture name that CultureManager resolves; its keys
        /// use the default string comparer, unlike the attribute stores.
        /// </summary>
        private SortedList<string, string> m_abbreviationsByLocale;

        /// <summary>
        /// List of text attribute values indexed by attribute name
        /// </summary>
        private SortedList m_textAttributeValues;

        /// <summary>
        /// List referencing the dataToken groups used with client enforced active list attributes
        /// </summary>
        private Dictionary<string, string> m_dataTokenGroupsForActlistAssociations;

        /// <summary>
        /// List of numeric attribute values indexed by attribute name
        /// </summary>
        private SortedList m_numericAttributeValues;

        /// <summary>
        /// List of names of ActiveLists containing this datatoken
        /// </summary>
        private ArrayList m_containedActiveLists;

        /// <summary>
        /// Colours are kept as the boxed int from ToArgb and rebuilt with Color.FromArgb on read.
        /// </summary>
        private SortedList m_colourAttributeValues;
        /// <summary>
        /// Dates are kept as DateTime.Ticks in a boxed long; reads rebuild them with new
        /// DateTime(ticks), so the DateTimeKind comes back Unspecified whatever the caller passed.
        /// </summary>
        private SortedList m_dateAttributeValues;
        /// <summary>
        /// Point sets per attribute name; each inner list is held as the same instance the setter
        /// received.
        /// </summary>
        private SortedList<string, SortedList<long, Point3D>> m_pointList;
        /// <summary>
        /// Keys here use the default string comparer, so unlike the other attribute stores an image
        /// lookup is case-sensitive, and names differing only in case are distinct keys.
        /// </summary>
        private SortedList<string, System.Drawing.Bitmap> m_imageAttributeValues;

        #region Constructors

        /// <summary>
        /// Only stores the arguments and creates empty stores; refGroupName and refGroupVersion are
        /// kept separately from refGroup and are not checked against it.
        /// </summary>
        public DataToken(string tokenCode, long tokenId, string refGroupName, long refGroupVersion, string defaultDescription, string defaultAbbreviation, DataTokenReferenceGroup refGroup)
        {
            m_descriptionsByLocale = new SortedList<string, string>();
            m_abbreviationsByLocale = new SortedList<string, string>();

            m_tokenCode = tokenCode;
            m_tokenId = tokenId;
            m_referenceGroupVersion = refGroupVersion;
            m_referenceGroupName = refGroupName;
            m_defaultAbbreviation = defaultAbbreviation;

            // Attribute names in these stores match ignoring case under the current culture, so
            // "Width" and "width" are one key; the setters' clear step is what keeps the later Add
            // from failing on such a key.
            m_textAttributeValues = new SortedList(StringComparer.CurrentCultureIgnoreCase);
            m_numericAttributeValues = new SortedList(StringComparer.CurrentCultureIgnoreCase);
            m_colourAttributeValues = new SortedList(StringComparer.CurrentCultureIgnoreCase);
            m_dateAttributeValues = new SortedList(StringComparer.CurrentCultureIgnoreCase);

            // Active list names are compared with Equals, so membership is an exact,
            // case-sensitive match.
            m_containedActiveLists = new ArrayList();
            m_pointList = new SortedList<string, SortedList<long, Point3D>>(StringComparer.CurrentCultureIgnoreCase);
            m_imageAttributeValues = new SortedList<string, Bitmap>();

            // Maps an attribute name to its associated token group name for active-list
            // attributes; the default Dictionary comparer makes these keys case-sensitive, unlike
            // the text store they pair with.
            m_dataTokenGroupsForActlistAssociations = new Dictionary<string, string>();
            m_refGroup = refGroup;

            m_defaultDescription = defaultDescription;
        }

        #endregion

        #region members
        public string TokenGroupName
        {
            get { return m_referenceGroupName; }
        }

        public long TokenGroupVersion
        {
            get { return m_referenceGroupVersion; }
        }

        public string TokenCode
        {
            get { return m_tokenCode; }
        }

        public long TokenId
        {
            get
            {
                return m_tokenId;
            }
            set
            {
                m_tokenId = value;
            }
        }

        public string DefaultDescription
        {
            get
            {
                return m_defaultDescription;
            }
            set
            {
                m_defaultDescription = value;
            }
        }

        public string DefaultAbbreviation
        {
            get
            {
                return m_defaultAbbreviation;
            }
            set
            {
                m_defaultAbbreviation = value;
            }
        }

        /// <summary>
        /// Resolution against m_descriptionsByLocale and the fallback to DefaultDescription are
        /// left to CultureManager. The result of Initialise is ignored here, so an unrecognised
        /// locale id still reaches the lookup.
        /// </summary>
        public void GetTokenDescription(string localeId, out string description)
        {
            Lanbedex.Dralelix.Common.CultureManager cm = new Lanbedex.Dralelix.Common.CultureManager();

            cm.Initialise(localeId);
            description = cm.GetLocalisedString(m_descriptionsByLocale, m_defaultDescription);
        }

        /// <summary>
        /// Stores nothing when Initialise rejects the locale id. Entries are keyed by cm.Name
        /// rather than by the raw localeId argument.
        /// </summary>
        public void SetTokenDescription(string localeId, string description)
        {
            Lanbedex.Dralelix.Common.CultureManager cm = new Lanbedex.Dralelix.Common.CultureManager();

            if (cm.Initialise(localeId))
            {
                // SortedList.Add throws for an existing key, so an existing entry is overwritten
                // through the indexer instead.
                if (m_descriptionsByLocale.ContainsKey(cm.Name))
                {
                    m_descriptionsByLocale[cm.Name] = description;
                }
                else
                {
                    m_descriptionsByLocale.Add(cm.Name, description);
                }
            }
        }

        /// <summary>
        /// Infers the type only from which store holds the name, checked in the order colour, date,
        /// image, numeric, point. Any other name reports TypeText, including unknown names and
        /// active-list attributes kept in the text store. The group's definitions are not consulted
        /// here, unlike in the setters.
        /// </summary>
        public int GetAttributeDataType(string attName)
        {
            if (m_colourAttributeValues.ContainsKey(attName))
            {
                return (int)Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypeColour;
            }
            else if (m_dateAttributeValues.ContainsKey(attName))
            {
                return (int)Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypeDate;
            }
            else if (m_imageAttributeValues.ContainsKey(attName))
            {
                return (int)Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypeImage;
            }
            else if (m_numericAttributeValues.ContainsKey(attName))
            {
                return (int)Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypeNumeric;
            }
            else if (m_pointList.ContainsKey(attName))
            {
                return (int)Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypePoint;
            }
            return (int)Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypeText;
        }

        /// <summary>
        /// Works like GetTokenDescription but over the abbreviation store, with DefaultAbbreviation
        /// as the fallback; the out parameter named description receives the abbreviation.
        /// </summary>
        public void GetTokenAbbreviation(string localeId, out string description)
        {
            Lanbedex.Dralelix.Common.CultureManager cm = new Lanbedex.Dralelix.Common.CultureManager();

            cm.Initialise(localeId);
            description = cm.GetLocalisedString(m_abbreviationsByLocale, m_defaultAbbreviation);
        }

        /// <summary>
        /// Mirrors SetTokenDescription for abbreviations; a locale id that Initialise rejects is
        /// ignored without any signal.
        /// </summary>
        public void SetTokenAbbreviation(string localeId, string description)
        {
            Lanbedex.Dralelix.Common.CultureManager cm = new Lanbedex.Dralelix.Common.CultureManager();

            if (cm.Initialise(localeId))
            {
                if (m_abbreviationsByLocale.ContainsKey(cm.Name))
                {
                    m_abbreviationsByLocale[cm.Name] = description;
                }
                else
                {
                    m_abbreviationsByLocale.Add(cm.Name, description);
                }
            }
        }

        public bool GetAttributeValue(string attributeName, out double attributeValue)
        {
            attributeValue = 0.0;
            

            if (m_numericAttributeValues.ContainsKey(attributeName))
            {
                attributeValue = Convert.ToDouble(m_numericAttributeValues[attributeName]);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The text store also holds the active list names written by
        /// SetAttributeActivelistDetails; a miss gives an empty string and false.
        /// </summary>
        public bool GetAttributeValue(string attributeName, out string attributeValue)
        {
            attributeValue = "";
            

            if (m_textAttributeValues.ContainsKey(attributeName))
            {
                attributeValue = m_textAttributeValues[attributeName].ToString();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Fails exactly when the text lookup fails; a text attribute with no recorded association
        /// still returns true with an empty group name.
        /// </summary>
        public bool GetAttributeValue(string attributeName, out string attributeValue, out string associatedDataTokenGroupName)
        {
            attributeValue = "";
            associatedDataTokenGroupName = "";

            if (GetAttributeValue(attributeName, out attributeValue))
            {
                if (m_dataTokenGroupsForActlistAssociations.ContainsKey(attributeName))
                {
                    associatedDataTokenGroupName = m_dataTokenGroupsForActlistAssociations[attributeName];
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns a new SortedList filled from the stored one, so adding or removing entries in
        /// the result leaves the token unchanged; a miss returns null and false.
        /// </summary>
        public bool GetAttributeValue(string attributeName, out SortedList<long, Point3D> pointList)
        {
            pointList = null;

            if (m_pointList.ContainsKey(attributeName))
            {
                pointList = new SortedList<long, Point3D>(m_pointList[attributeName]);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Ticks stored by the setter become a DateTime again; a miss yields DateTime.MinValue and
        /// false. For example, a Utc value that was stored reads back with Kind Unspecified.
        /// </summary>
        public bool GetAttributeValue(string attributeName, out DateTime attributeValue)
        {
            attributeValue = DateTime.MinValue;

            if (m_dateAttributeValues.ContainsKey(attributeName))
            {
                attributeValue = new DateTime(Convert.ToInt64(m_dateAttributeValues[attributeName]));

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the stored Bitmap instance itself, so disposing or editing it on the caller's
        /// side affects the token's image.
        /// </summary>
        public bool GetAttributeValue(string attributeName, out System.Drawing.Bitmap attributeValue)
        {
            attributeValue = null;

            if (m_imageAttributeValues.ContainsKey(attributeName))
            {
                attributeValue = m_imageAttributeValues[attributeName];

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A miss yields Color.Empty and false. Because the result is built from the stored ARGB
        /// integer, a value set as Color.Red comes back unnamed and is not == Color.Red, though its
        /// ToArgb matches.
        /// </summary>
        public bool GetAttributeValue(string attributeName, out System.Drawing.Color attributeValue)
        {
            attributeValue = Color.Empty;

            if (m_colourAttributeValues.ContainsKey(attributeName))
            {
                attributeValue = Color.FromArgb(Convert.ToInt32(m_colourAttributeValues[attributeName]));

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Each typed setter runs the same steps. The name must appear in the group's supported
        /// names, which ArrayList.Contains checks as an exact, case-sensitive match. The group must
        /// declare it with this setter's type. ClearAttributeValueFromInternalLists then runs
        /// before the Add. If either check fails, nothing changes and false is returned.
        /// </summary>
        public bool SetAttributeValue(string attributeName, double attributeValue)
        {
            //test that attribute exists in the parent refGroup as a number
            ArrayList attributeNames = null;
            // The group fills the null list through ref; the Contains call below assumes it was
            // assigned.
            m_refGroup.GetSupportedAttributeNames(ref attributeNames);

            if (!attributeNames.Contains(attributeName))
            {
                return false;
            }

            if (m_refGroup.GetAttributeDataType(attributeName) != (int)Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypeNumeric)
            {
                return false;
            }

            // Without this step the Add below throws ArgumentException when the name is already in
            // the numeric store. An old value in, say, the colour store would also remain and win
            // in GetAttributeDataType, which checks colour first.
            ClearAttributeValueFromInternalLists(attributeName);
            m_numericAttributeValues.Add(attributeName, attributeValue);

            
            return true;
        }

        /// <summary>
        /// Accepts only attributes the group declares as TypeText. Active-list attributes go
        /// through SetAttributeActivelistDetails instead, which writes the same store.
        /// </summary>
        public bool SetAttributeValue(string attributeName, string attributeValue)
        {
            //test that attribute exists in the parent refGroup as a string
            ArrayList attributeNames = null;
            m_refGroup.GetSupportedAttributeNames(ref attributeNames);
            

            if (!attributeNames.Contains(attributeName))
            {
                return false;
            }
            

            if (m_refGroup.GetAttributeDataType(attributeName) != (int)Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypeText)
            {
                return false;
            }

            ClearAttributeValueFromInternalLists(attributeName);
            
            m_textAttributeValues.Add(attributeName, attributeValue);
           

            return true;
        }

        /// <summary>
        /// The association is recorded only after the text value was accepted, so a rejected name
        /// leaves the association map unchanged.
        /// </summary>
        public bool SetAttributeValue(string attributeName, string attributeValue, string associatedDataTokenGroupName)
        {
            if (SetAttributeValue(attributeName, attributeValue))
            {
                if (m_dataTokenGroupsForActlistAssociations.ContainsKey(attributeName))
                {
                    m_dataTokenGroupsForActlistAssociations[attributeName] = associatedDataTokenGroupName;
                }
                else
                {
                    m_dataTokenGroupsForActlistAssociations.Add(attributeName, associatedDataTokenGroupName);
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps the Bitmap reference as given; the token neither copies nor disposes it.
        /// </summary>
        public bool SetAttributeValue(string attributeName, System.Drawing.Bitmap attributeValue)
        {
            //test that attribute exists in the parent refGroup as an image
            ArrayList attributeNames = null;
            m_refGroup.GetSupportedAttributeNames(ref attributeNames);


            if (!attributeNames.Contains(attributeName))
            {
                return false;
            }


            if (m_refGroup.GetAttributeDataType(attributeName) != (int)Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypeImage)
            {
                return false;
            }

            ClearAttributeValueFromInternalLists(attributeName);
            m_imageAttributeValues.Add(attributeName, attributeValue);


            return true;
        }

        /// <summary>
        /// Only Ticks are kept, so the DateTimeKind of the argument is lost.
        /// </summary>
        public bool SetAttributeValue(string attributeName, System.DateTime attributeValue)
        {
            //test that attribute exists in the parent refGroup as a date
            ArrayList attributeNames = null;
            m_refGroup.GetSupportedAttributeNames(ref attributeNames);


            if (!attributeNames.Contains(attributeName))
            {
                return false;
            }


            if (m_refGroup.GetAttributeDataType(attributeName) != (int)Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypeDate)
            {
                return false;
            }

            ClearAttributeValueFromInternalLists(attributeName);
            m_dateAttributeValues.Add(attributeName, attributeValue.Ticks);


            return true;
        }

        /// <summary>
        /// The colour is kept as its 32-bit ARGB value. For example, opaque pure red (A=255, R=255,
        /// G=0, B=0) is 0xFFFF0000, stored as the int -65536.
        /// </summary>
        public bool SetAttributeValue(string attributeName, System.Drawing.Color attributeValue)
        {
            //test that attribute exists in the parent refGroup as a colour
            ArrayList attributeNames = null;
            m_refGroup.GetSupportedAttributeNames(ref attributeNames);


            if (!attributeNames.Contains(attributeName))
            {
                return false;
            }


            if (m_refGroup.GetAttributeDataType(attributeName) != (int)Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypeColour)
            {
                return false;
            }

            ClearAttributeValueFromInternalLists(attributeName);
            m_colourAttributeValues.Add(attributeName, attributeValue.ToArgb());


            return true;
        }

        /// <summary>
        /// Keeps the caller's list instance, so later changes made through it show in this token,
        /// while the getter hands out a copy.
        /// </summary>
        public bool SetAttributeValue(string attributeName, SortedList<long, Point3D> pointList)
        {
            //test that attribute exists in the parent refGroup as a point list
            ArrayList attributeNames = null;
            m_refGroup.GetSupportedAttributeNames(ref attributeNames);


            if (!attributeNames.Contains(attributeName))
            {
                return false;
            }


            if (m_refGroup.GetAttributeDataType(attributeName) != (int)Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypePoint)
            {
                return false;
            }

            ClearAttributeValueFromInternalLists(attributeName);
            m_pointList.Add(attributeName, pointList);


            return true;
        }

        /// <summary>
        /// Succeeds whenever the name is in the text store, not only for active-list attributes.
        /// The group name comes from the group's attribute definition, not from the per-token
        /// association map, and the list name is the stored text value. A definition must exist for
        /// the name, since attDef is dereferenced.
        /// </summary>
        public bool GetAttributeActivelistDetails(string attributeName, out string dataTokenGroupName, out string activeListName)
        {
            dataTokenGroupName = "";
            activeListName = "";

            if (m_textAttributeValues.ContainsKey(attributeName))
            {
                DataTokenAttributeDefinition attDef = null;
                m_refGroup.GetAttributeDefinition(attributeName, out attDef);

                dataTokenGroupName = attDef.AssociatedDataTokenGroupName;
                activeListName = m_textAttributeValues[attributeName].ToString();

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Upserts the association with no check against the group or the stored values.
        /// </summary>
        public void SetAssociatedDataTokenGroupName(string attributeName, string dataTokenGroupName)
        {
            if (m_dataTokenGroupsForActlistAssociations.ContainsKey(attributeName))
            {
                m_dataTokenGroupsForActlistAssociations[attributeName] = dataTokenGroupName;
            }
            else
            {
                m_dataTokenGroupsForActlistAssociations.Add(attributeName, dataTokenGroupName);
            }
        }

        /// <summary>
        /// Validated like the typed setters, but against TypeRelatedActiveList. The active list
        /// name then goes into the text store and the group name into the association map.
        /// </summary>
        public bool SetAttributeActivelistDetails(string attributeName, string dataTokenGroupName, string activeListName)
        {
            //test that attribute exists in the parent refGroup as a related active list
            ArrayList attributeNames = null;
            m_refGroup.GetSupportedAttributeNames(ref attributeNames);


            if (!attributeNames.Contains(attributeName))
            {
                return false;
            }
            

            if (m_refGroup.GetAttributeDataType(attributeName) != (int)Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.DataTokenAttributeDataType.TypeRelatedActiveList)
            {
                return false;
            }
            
            // erase any existing within the correct stores
            if (m_numericAttributeValues.ContainsKey(attributeName))
            {
                m_numericAttributeValues.Remove(attributeName);
            }
            else if (m_colourAttributeValues.ContainsKey(attributeName))
            {
                m_colourAttributeValues.Remove(attributeName);
            }
            else if (m_pointList.ContainsKey(attributeName))
            {
                m_pointList.Remove(attributeName);
            }
            else if (m_dateAttributeValues.ContainsKey(attributeName))
            {
                m_dateAttributeValues.Remove(attributeName);
            }
             

            //use intrnal store for remaining DT copy
            if (m_textAttributeValues.ContainsKey(attributeName))
            {
                m_textAttributeValues[attributeName] = activeListName;
            }
            else
            {
                m_textAttributeValues.Add(attributeName, activeListName);
            }

            if (m_dataTokenGroupsForActlistAssociations.ContainsKey(attributeName))
            {
                m_dataTokenGroupsForActlistAssociations[attributeName] = dataTokenGroupName;
            }
            else
            {
                m_dataTokenGroupsForActlistAssociations.Add(attributeName, dataTokenGroupName);
            }

            return true;
        }

        /// <summary>
        /// Returns the live list, so changes made by the caller alter membership directly and
        /// bypass the duplicate check in AddToActiveList.
        /// </summary>
        public void GetContainingActiveLists(out ArrayList activeListNames)
        {
            activeListNames = m_containedActiveLists;
        }

        /// <summary>
        /// Adding a name that is already present does nothing, so names added through here are held
        /// once.
        /// </summary>
        public void AddToActiveList(string activeListName)
        {
            //check not already in list
            if (!IsContainedInActiveList(activeListName))
            {
                //add it
                m_containedActiveLists.Add(activeListName);
            }
        }

        /// <summary>
        /// ArrayList.Remove drops only the first match; with AddToActiveList keeping names unique,
        /// that removes the name entirely.
        /// </summary>
        public void RemoveFromActiveList(string activeListName)
        {
            //check is in List
            if (IsContainedInActiveList(activeListName))
            {
                //remove it
                m_containedActiveLists.Remove(activeListName);
            }
        }

        public bool IsContainedInActiveList(string activeListName)
        {
            return m_containedActiveLists.Contains(activeListName);
        }


        /// <summary>
        /// Returns the live store, so edits made by the caller change the token's localised
        /// descriptions.
        /// </summary>
        public void GetDescriptionsDictionary(out SortedList<string, string> descriptions)
        {
            descriptions = m_descriptionsByLocale;
        }

        /// <summary>
        /// Like the other single-output bulk getters below, this returns the live store rather than
        /// a copy.
        /// </summary>
        public void GetNumericAttributeValues(out SortedList numericAttributes)
        {
            numericAttributes = m_numericAttributeValues;
        }

        public void GetTextAttributeValues(out SortedList textAttributes)
        {
            textAttributes = m_textAttributeValues;
        }

        /// <summary>
        /// The text store is returned live, but the associations are copied into a new non-generic
        /// SortedList, so edits to that map do not reach the token.
        /// </summary>
        public void GetTextAttributeValues(out SortedList textAttributes, out SortedList associatedDataTokenGroups)
        {
            textAttributes = m_textAttributeValues;
            associatedDataTokenGroups = new SortedList(m_dataTokenGroupsForActlistAssociations);
        }

        public void GetPoint3DAttributeValues(out SortedList<string, SortedList<long, Point3D>> pointList)
        {
            pointList = m_pointList;
        }

        public void GetDateTimeAttributeValues(out SortedList dateTimeAttributes)
        {
            dateTimeAttributes = m_dateAttributeValues;
        }

        public void GetColourAttributeValues(out SortedList colourAttributes)
        {
            colourAttributes = m_colourAttributeValues;
        }

        public void GetImageAttributeValues(out SortedList<string, Bitmap> imageList)
        {
            imageList = m_imageAttributeValues;
        }

        #endregion

        #region Helper Functions

        /// <summary>
        /// Removes the name from at most one store: the else-if chain stops at the first store
        /// holding it, checked in the order colour, date, numeric, text, point, image.
        /// </summary>
        private void ClearAttributeValueFromInternalLists(string attributeName)
        {
            if (m_colourAttributeValues.ContainsKey(attributeName))
            {
                m_colourAttributeValues.Remove(attributeName);
            }
            else if (m_dateAttributeValues.ContainsKey(attributeName))
            {
                m_dateAttributeValues.Remove(attributeName);
            }
            else if (m_numericAttributeValues.ContainsKey(attributeName))
            {
                m_numericAttributeValues.Remove(attributeName);
            }
            else if (m_textAttributeValues.ContainsKey(attributeName))
            {
                m_textAttributeValues.Remove(attributeName);
            }
            else if (m_pointList.ContainsKey(attributeName))
            {
                m_pointList.Remove(attributeName);
            }
            else if (m_imageAttributeValues.ContainsKey(attributeName))
            {
                m_imageAttributeValues.Remove(attributeName);
            }
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders by TokenCode, and by TokenGroupVersion when the codes are equal. For example,
        /// code "A" version 2 against "A" version 1 gives a positive result, while "A" against "B"
        /// gives a negative one whatever the versions. obj must be a non-null DataToken, otherwise
        /// the cast or the property access throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            DataToken dt = (DataToken)obj;

            // Equality here uses ordinal ==, while the ordering below uses string.CompareTo, which
            // is culture-sensitive.
            if (dt.TokenCode == this.TokenCode)
            {
                return this.TokenGroupVersion.CompareTo(dt.TokenGroupVersion);
            }
            else
            {
                return this.TokenCode.CompareTo(dt.TokenCode);
            }
        }

        #endregion
    }
}
