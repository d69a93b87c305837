using System;
using System.Collections;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
	/// <summary>
	///  Property sheet detail row value
    ///  Rationale - we want to be able to perform running conversions of row values so that we can 
    ///  generate a property display panel that can be opened with cut and paste in the UI of the 
    ///  BM and reused at runtime
	/// </summary>
	public interface IPropertySheetDetail
    {
      
        //**************************
        // Detail row attributes
        //**************************
        //The row name is the translatable property name that will appear in the property list.
        // Row Title and Detail Type determine:
        // a) specifies the display name that appears on the property sheet
        // b) how details are called if the property sheet retreives running values
          string DetailRowName
        {
            // Default row name. Localised names are keyed by locale.
            get;
            set;
        }


        //numeric format is defined as a simple string
        string NumericFormatString
        {
            // Format string applied to numeric row values.
            get;
            set;
        }

            /// <summary>
            /// detailName is passed by ref, so the caller's value is left as it is when no
            /// localised name is written to it.
            /// </summary>
            void GetLocalisedDetailName(string locale,ref string detailName);
        void SetLocalisedDetailName(string locale, string detailName);


        //The business entity type is a string that relates to the type of data
        // that will be retreived by the detail row by interrogation of the business object.  For example, a property sheet
        // that retreives some form of status information running would retreive propertis of a particular "status" on a particular
        // "piece of equipment" - the business entity would be of "status" type and the primary token would be of "equipment" type
        // Alternatively, because the status type may be singular, we might specify a business entity of "current equipment status"
        // - this can be interrogated by the framework.
        // Error handling will be required here because users can customise screen displays and deviate from querying for properties
        // of objects (rather than the objects themselves).
        // Another consideration is the screen querying of the object - would it be allowed to generate requests for properties
        // of objects using this specification?  How does the request phrase them???
        string BusinessQueryObjectType
        {
            // The type of business object that the row reads its value from at run time.
            get;
            set;
        }

        // The business entity category is a string that represents a sub-type of object to query for the information
        // so that the property sheet detail row "knows" which interface to use for querying...
        string BusinessQueryObjectCategory
        {
            // A sub-type of that object, which selects the query interface.
            get;
            set;
        }

        /// <summary>
        /// A non-generic SortedList of named query parameters.
        /// </summary>
        void SetQueryParametersCollection(System.Collections.SortedList queryParameters);
        void GetQueryParametersCollection(out System.Collections.SortedList queryParameters);


        void GetLocalisedDetailNameCollection(out SortedList<string, string> localisedDetailNames);
        

        // The business query to query for business objects
        BMQuerySource QuerySource
        {
            // Where the row's data comes from. See BMQuerySource.
            get;
            set;
        }

        //Query type
        BOObjectToQuery ObjectQueryMode
        {
            // Which object is queried. See BOObjectToQuery.
            get;
            set;
        }




        

        // Row label font
        string RowLabelFontName
        {
            // Font and layout of the label. The value fields below mirror these.
            get;
            set;
        }

        //All these row properties just specify the layout positioning.
        int RowLabelFontSize
        {
            get;
            set;
        }

        //All these row properties just specify the layout positioning.
        int RowLabelLeft
        {
            get;
            set;
        }

        //All these row properties just specify the layout positioning.
        int RowLabelTop
        {
            get;
            set;
        }

        //All these row properties just specify the layout positioning.
        int RowLabelHeight
        {
            get;
            set;
        }

        //All these row properties just specify the layout positioning.
        int RowLabelWidth
        {
            get;
            set;
        }




        // Row value fonts
        string RowValueFontName
        {
            get;
            set;
        }

        //All these row properties just specify the layout positioning.
        int RowValueFontSize
        {
            get;
            set;
        }

        //All these row properties just specify the layout positioning.
        int RowValueLeft
        {
            get;
            set;
        }

        //All these row properties just specify the layout positioning.
        int RowValueTop
        {
            get;
            set;
        }

        //All these row properties just specify the layout positioning.
        int RowValueHeight
        {
            get;
            set;
        }

        //All these row properties just specify the layout positioning.
        int RowValueWidth
        {
            get;
            set;
        }
    }
}
