/*
 * Keeps the settings for one detail row of a property sheet: where and in what font its label and
 * value are drawn, how its number is formatted, which business object is queried and with which
 * parameters, and its display name per locale. Localised names live in a map keyed by the culture
 * name that CultureManager resolves from a locale. SetLocalisedDetailName fills that map, and
 * GetLocalisedDetailName reads it together with the default display name. The collection getters
 * and setter pass the list objects themselves rather than copies.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.ReferenceGroup.PropertySheetGroup
{
    public class PropertySheetDetail : Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.IPropertySheetDetail
    {
		#region private member variables
		private System.String m_detailRowName;
		private System.String m_detailDefaultDisplayName;
        private string m_numericFormatString;
        private string m_businessObjectQueryCategory;
        private Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.BOObjectToQuery m_businessObjectQueryMode;
        private string m_businessObjectQueryType;
        /// <summary>
        /// A non-generic list that SetQueryParametersCollection replaces outright; it is created
        /// empty in the constructor, so it stays non-null unless a caller passes null in.
        /// </summary>
        private SortedList m_queryParameters;
        /// <summary>
        /// Keyed by CultureManager.Name rather than by the locale text passed in, so locale strings
        /// that resolve to the same culture name share one entry.
        /// </summary>
        private SortedList<string, string> m_localisedDetailName;
		private Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.BMQuerySource m_querySource;
		private System.String m_rowLabelFontName;
		private System.Int32 m_rowLabelFontSize;
		private System.Int32 m_rowLabelLeft;
        private System.Int32 m_rowLabelTop;
		private System.Int32 m_rowLabelHeight;
		private System.Int32 m_rowLabelWidth;
		private System.String m_rowValueFontName;
		private System.Int32 m_rowValueFontSize;
		private System.Int32 m_rowValueLeft;
        private System.Int32 m_rowValueTop;
		private System.Int32 m_rowValueHeight;
		private System.Int32 m_rowValueWidth;
		#endregion

        /// <summary>
        /// The row name and the default display name both start as name and change independently
        /// afterwards. With the default layout the label spans x 0 to 50 and the value spans x 50
        /// to 100 at the same top of 0, so they sit side by side at height 10 in Courier size 8.
        /// </summary>
        public PropertySheetDetail(string name)
        {
            m_queryParameters = new SortedList();
            m_localisedDetailName = new SortedList<string, string>();
            m_detailRowName = name;
            m_detailDefaultDisplayName = name;
            m_rowLabelFontName = "Courier";
            m_rowLabelFontSize = 8;
            m_rowLabelLeft = 0;
            m_rowLabelTop = 0;
            m_rowLabelHeight = 10;
            m_rowLabelWidth = 50;
            m_rowValueFontName = "Courier";
            m_rowValueFontSize = 8;
            m_rowValueLeft = 50;
            m_rowValueTop = 0;
            m_rowValueHeight = 10;
            m_rowValueWidth = 50;
            // The query mode starts as defaultBusinessObject. The query type, category and number format
            // stay null until set.
            m_businessObjectQueryMode = Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.BOObjectToQuery.defaultBusinessObject;
        }
            
		public Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.BMQuerySource QuerySource
		{
			get { return this.m_querySource; }
			set { this.m_querySource = value; }
		}

		public System.String DefaultDisplayName
		{
			get {return this.m_detailDefaultDisplayName;} 
			set {this.m_detailDefaultDisplayName = value;} 
		}

		public System.String DetailRowName
		{
			get {return this.m_detailRowName;} 
			set {this.m_detailRowName = value;} 
		}

		public System.String RowLabelFontName
		{
			get {return this.m_rowLabelFontName;} 
			set {this.m_rowLabelFontName = value;} 
		}

		public System.Int32 RowLabelFontSize
		{
			get {return this.m_rowLabelFontSize;} 
			set {this.m_rowLabelFontSize = value;} 
		}

		public System.Int32 RowLabelLeft
		{
			get {return this.m_rowLabelLeft;} 
			set {this.m_rowLabelLeft = value;} 
		}

        public System.Int32 RowLabelTop
        {
            get { return this.m_rowLabelTop; }
            set { this.m_rowLabelTop = value; }
        }

		public System.Int32 RowLabelHeight
		{
			get {return this.m_rowLabelHeight;} 
			set {this.m_rowLabelHeight = value;} 
		}

		public System.Int32 RowLabelWidth
		{
			get {return this.m_rowLabelWidth;} 
			set {this.m_rowLabelWidth = value;} 
		}

		public System.String RowValueFontName
		{
			get {return this.m_rowValueFontName;} 
			set {this.m_rowValueFontName = value;} 
		}

		public System.Int32 RowValueFontSize
		{
			get {return this.m_rowValueFontSize;} 
			set {this.m_rowValueFontSize = value;} 
		}

		public System.Int32 RowValueLeft
		{
			get {return this.m_rowValueLeft;} 
			set {this.m_rowValueLeft = value;} 
		}

        public System.Int32 RowValueTop
        {
            get { return this.m_rowValueTop; }
            set { this.m_rowValueTop = value; }
        }

		public System.Int32 RowValueHeight
		{
			get {return this.m_rowValueHeight;} 
			set {this.m_rowValueHeight = value;} 
		}

		public System.Int32 RowValueWidth
		{
			get {return this.m_rowValueWidth;} 
			set {this.m_rowValueWidth = value;} 
        }

        public String NumericFormatString
        {
            get { return this.m_numericFormatString; }
            set { this.m_numericFormatString = value; }
        }

        /// <summary>
        /// A fresh CultureManager is set up for locale on each call. detailName is overwritten with
        /// what GetLocalisedString returns from the stored map and the default display name, so
        /// whatever the caller passed in is discarded.
        /// </summary>
        public void GetLocalisedDetailName(string locale, ref string detailName)
        {
            Lanbedex.Dralelix.Common.CultureManager cultureManager = new Lanbedex.Dralelix.Common.CultureManager();
            cultureManager.Initialise(locale);
            detailName = cultureManager.GetLocalisedString(m_localisedDetailName, m_detailDefaultDisplayName);
         }

        /// <summary>
        /// Nothing is stored unless Initialise accepts the locale. The ContainsKey check is needed
        /// because SortedList.Add throws on a duplicate key; with it, setting the same locale twice
        /// keeps only the second name.
        /// </summary>
        public void SetLocalisedDetailName(string locale, string detailName)
        {
            Lanbedex.Dralelix.Common.CultureManager cultureManager = new Lanbedex.Dralelix.Common.CultureManager();
            if (cultureManager.Initialise(locale))
            {
                if (m_localisedDetailName.ContainsKey(cultureManager.Name))
                    m_localisedDetailName[cultureManager.Name] = detailName;
                else
                    m_localisedDetailName.Add(cultureManager.Name, detailName);
            }
        }

        public Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces.BOObjectToQuery ObjectQueryMode
        {
            get { return this.m_businessObjectQueryMode; }
            set { this.m_businessObjectQueryMode = value; }
        }

        public System.String BusinessQueryObjectType
        {
            get { return this.m_businessObjectQueryType; }
            set { this.m_businessObjectQueryType = value; }
        }

        public System.String BusinessQueryObjectCategory
        {
            get { return this.m_businessObjectQueryCategory; }
            set { this.m_businessObjectQueryCategory = value; }
        }

        /// <summary>
        /// The caller's list object is kept as is, not copied, so later changes the caller makes to
        /// it show up here; passing null leaves this detail with no parameter list.
        /// </summary>
        public void SetQueryParametersCollection(SortedList queryParameters)
        {
            this.m_queryParameters = queryParameters;
        }

        /// <summary>
        /// Hands out the stored list itself, so edits made through it change this detail's
        /// parameters.
        /// </summary>
        public void GetQueryParametersCollection(out SortedList queryParameters)
        {
            queryParameters = this.m_queryParameters;
        }

        /// <summary>
        /// Returns the live localised-name map; entries added through it skip the culture-name
        /// keying that SetLocalisedDetailName applies.
        /// </summary>
        public void GetLocalisedDetailNameCollection(out SortedList<string, string> localisedDetailNames)
        {
            localisedDetailNames = this.m_localisedDetailName;
        }
    }
}
