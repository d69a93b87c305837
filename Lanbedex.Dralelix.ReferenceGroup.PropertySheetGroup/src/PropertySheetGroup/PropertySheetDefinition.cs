/*
 * Holds one sheet's data in memory: the version fixed at creation, a settable name, a
 * locale-to-name map and three collections for detail rows, boxes and applications. The getters
 * return the held collections themselves and the setters replace them with the caller's, so
 * changes made through a returned or stored list are seen by the definition and by every other
 * holder of that list. Display names are resolved through a fresh CultureManager on each call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces;

namespace Lanbedex.Dralelix.ReferenceGroup.PropertySheetGroup
{
    /// <summary>
    /// One property sheet of a reference group version: its localised names, the applications it
    /// serves, its detail rows and its boxes.
    /// </summary>
    public class PropertySheetDefinition : IPropertySheetDefinition
    {
        #region private member variables
        private long m_referenceGroupVersion;
        private string m_sheetName;
        /// <summary>
        /// Keyed by locale id; setting the same locale twice keeps only the last description.
        /// </summary>
        private SortedList<string, string> m_localisedNames;
        private ArrayList m_detailDefinitions;
        private List<IPropertySheetBox> m_boxes;
        private ArrayList m_applications;
        #endregion

        public PropertySheetDefinition(long referenceGroupVersion, string sheetName)
        {
            m_referenceGroupVersion = referenceGroupVersion;
            m_sheetName = sheetName;
            m_localisedNames = new SortedList<string, string>();
            m_detailDefinitions = new ArrayList();
            m_boxes = new List<IPropertySheetBox>();
            m_applications = new ArrayList();
        }

        public long ReferenceGroupVersion
        {
            get { return m_referenceGroupVersion; }
        }

        public string SheetName
        {
            get { return m_sheetName; }
            set { m_sheetName = value; }
        }

        /// <summary>
        /// If no localised entry matches, the sheet name is given.
        /// </summary>
        public void GetSheetDisplayName(string localeId, out string description)
        {
            // A new manager is initialised for the requested locale on every call, so nothing
            // about the locale is kept between calls.
            Lanbedex.Dralelix.Common.CultureManager cultureManager = new Lanbedex.Dralelix.Common.CultureManager();
            cultureManager.Initialise(localeId);
            description = cultureManager.GetLocalisedString(m_localisedNames, m_sheetName);
        }

        public void SetSheetDisplayName(string localeId, string description)
        {
            m_localisedNames[localeId] = description;
        }

        public void GetDetailRowDefinitions(out ArrayList detailDefinition)
        {
            detailDefinition = m_detailDefinitions;
        }

        public void StoreDetailRowDefinitions(ArrayList detailDefinition)
        {
            // The caller's list becomes the held one; a null argument is stored as it is, so later
            // getters hand back null.
            m_detailDefinitions = detailDefinition;
        }

        public void GetBoxes(out List<IPropertySheetBox> boxes)
        {
            boxes = m_boxes;
        }

        public void SetBoxes(List<IPropertySheetBox> boxes)
        {
            m_boxes = boxes;
        }

        public void GetSupportedApplications(out ArrayList applications)
        {
            applications = m_applications;
        }

        public void StoreSupportedApplications(ArrayList applications)
        {
            m_applications = applications;
        }

        public void GetLocalisedDescriptions(out SortedList<string, string> localisedDescriptions)
        {
            localisedDescriptions = m_localisedNames;
        }

        /// <summary>
        /// Sheets sort by name.
        /// </summary>
        public int CompareTo(object obj)
        {
            IPropertySheetDefinition other = obj as IPropertySheetDefinition;
            // Null and objects that are not sheet definitions give 1, so they sort before this
            // sheet. The ordinal compare goes by character code: "Sheet10" sorts before "Sheet9"
            // because '1' is below '9', and "Zeta" before "alpha" because upper case comes first.
            return other == null ? 1 : string.Compare(m_sheetName, other.SheetName, StringComparison.Ordinal);
        }
    }
}
