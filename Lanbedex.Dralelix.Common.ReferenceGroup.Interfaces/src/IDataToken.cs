using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    /// <summary>
    /// DataToken object for the standard reference object set
    /// </summary>
    public interface IDataToken : IComparable
    {
        //****************************************************************************************************
        // IDataToken interface definition
        // DataTokens are collections of information that are unique.  DataTokens let a program gain access to standardised 
        // information such as:
        //                      a) equipment - eg. "Eq 123",
        //                      b) material - eg. "Ore_type12",
        //                      c) status - eg. "Queing (Face)"
        //                      d) processes - eg. "Drilling of blasthole machine in face number 1"
        //                      e) person
        // DataTokens are a relatively general concept that we employ to hold many different types of objects.
        //
        // Customisation of a Lanbedex Dralelix system implimentation occurs at the level of DataTokens.  Customisation 
        // generally entails adding extra attributes to particular token types (and / or) extra DataTokens in each group
        //****************************************************************************************************

        //====================================================
        // NOTE !  Custom attributes added via the UI are bound to using the TokenCode,  
        // this TokenCode is not to be confused with the CustomAttributeCode, which corresponds to the name 
        // of the custom attribute.  The CustomAttributeCode will be what is being stored in the "AttributeName" 
        // attributes of all the method calls below.
        //====================================================

        // Token Group Name - this is the same as the class name
        // (eg. DataTokenEquipment)
        // This is a *public* property

        string TokenGroupName { get; }
        /// <summary>
        /// The version of the reference group this token was created in. It has no setter, so it is
        /// fixed when the token is built.
        /// </summary>
        long TokenGroupVersion { get; }


        // Token Code  
        // The Token Code must be unique, for example the short code indicating a dump is "DUMP"  this is just a code or 
        // a label for the DataToken  - there may be any number of fields by which a DataToken is classified.
        // The token Id is an alternative to this - it is a numeric.
        // This is a *public* property

        string TokenCode { get; }

        // Token identifier
        // The integer value that uniquely identifies this data token.  None of the DataTokens have a use for the Token Id
        // other than as a storage mechanism, but the DataTokenStringLookup and StatusLookup object name groups 
        // store string lookups of tokens and so the Id will be a required optimisation parameter.

        /*****************
         Warning! This is a property with get and set -> code must not do any work that might generate exceptions or needs 
         * initialisation or anything -> otherwise it will cause a crash  - these methods are accessible from Javascript!
         */

        long TokenId { get; set; }


        // Default Description
        // The token default description.  This is usually the default UI language (english), and is the description that is used
        // for comparative / database storage purposes in cases where the localisation system is broken

        /*****************
         Warning! This is a property with get and set -> code must not do any work that might generate exceptions or needs 
         * initialisation or anything -> otherwise it will cause a crash
         */
        string DefaultDescription { get; set; }

        //Abbreviation
        string DefaultAbbreviation { get; set; }

        // Get the localised description of the DataToken.  
        // The localeId that should be used is the stadard one, for instance a method for a Thai implimentation would be coded 
        // to call this method with the LocaleIdThaiThailand constant

        // It is easy enough to detect unconverted code because these methods have a new parameter that has to be included
        // Do not use two overridden methods because web-based reflection-based access to the object will fail if
        // the number of parameters to an overridden method exceed 4 (javascript issue mostly, but we are trying to 
        // be language-neutral as much as reasonably possible.
        void GetTokenDescription(string localeId, out string description);

        // Set the description DataToken for a Locale.
        // Again, the localeId that should be used is the stadard one, for instance a method for a Thai implimentation would be 
        // coded to call this method with the LocaleIdThaiThailand constant
        void SetTokenDescription(string localeId, string description);

        // Get the localised abbreviation of the DataToken.  
        // The localeId that should be used is the stadard one, for instance a method for a Thai implimentation would be coded 
        // to call this method with the LocaleIdThaiThailand constant

        // It is easy enough to detect unconverted code because these methods have a new parameter that has to be included
        // Do not use two overridden methods because web-based reflection-based access to the object will fail if
        // the number of parameters to an overridden method exceed 4 (javascript issue mostly, but we are trying to 
        // be language-neutral as much as reasonably possible.
        void GetTokenAbbreviation(string localeId, out string description);

        // Set the description DataToken for a Locale.
        // Again, the localeId that should be used is the stadard one, for instance a method for a Thai implimentation would be 
        // coded to call this method with the LocaleIdThaiThailand constant
        void SetTokenAbbreviation(string localeId, string description);

        //===============================================
        // DataToken - Attribute value
        // ===========================
        // Attribute version Rationale:  If we know what events are going to happen in the lifecycle of an object we can impliment 
        // those 
        // events much more easily if we have a mechanism for setting and getting the attributes of an object.  This is because 
        // the event 
        // handlers will not need to know the class of the object type (which is desirable from a decoupling point of view) - we 
        // will simply want 
        // certain attributes of the object.  Changing the class of a token does not result in changing the interface used for 
        // handling events

        // Get an attribute value of a standard type
        bool GetAttributeValue(string attributeName, out double attributeValue);
        /// <summary>
        /// Text attribute read. The three-argument form also gives the token group a text value
        /// refers to, when it holds a token code.
        /// </summary>
        bool GetAttributeValue(string attributeName, out string attributeValue);
        /// <summary>
        /// associatedDataTokenGroupName names the group in which the returned text is looked up as
        /// a token code.
        /// </summary>
        bool GetAttributeValue(string attributeName, out string attributeValue, out string associatedDataTokenGroupName);
        /// <summary>
        /// The point list is keyed by a 64-bit sequence number, so the points come back in
        /// ascending key order.
        /// </summary>
        bool GetAttributeValue(string attributeName, out SortedList<Int64, Point3D> pointList);
        bool GetAttributeValue(string attributeName, out DateTime attributeValue);
        /// <summary>
        /// Each overload reads one stored type. A false return means no attribute of that name and
        /// type was found.
        /// </summary>
        bool GetAttributeValue(string attributeName, out Color attributeValue);
        bool GetAttributeValue(string attributeName, out Bitmap attributeValue);

        // Set an attribute value of a standard type
        bool SetAttributeValue(string attributeName, double attributeValue);
        /// <summary>
        /// Each setter returns bool, so a caller can tell when the attribute was not stored.
        /// </summary>
        bool SetAttributeValue(string attributeName, string attributeValue);
        /// <summary>
        /// The stored point list is keyed by sequence number, so the points keep their ascending
        /// key order.
        /// </summary>
        bool SetAttributeValue(string attributeName, SortedList<Int64, Point3D> pointList);
        bool SetAttributeValue(string attributeName, DateTime attributeValue);
        bool SetAttributeValue(string attributeName, Color attributeValue);
        bool SetAttributeValue(string attributeName, Bitmap attributeValue);

        // user-defined datatokens contain an extra value that specifies what kind of attribute they are (object, text, 
        // numeric).
        // Objects are foreign-key references to other datatokens, text is standard text, and numeric is a double precision 
        // float 
        // in C#, (and in database properties, which is really what it is).
        // note - the underlying database driver returns comparable class types for different database engines, so both MS SQL 
        // Server 
        // and MySQL work equivalently with regard to the interface below
        bool GetAttributeActivelistDetails(string attributeName, out string dataTokenGroupName, out string activeListName);
        /// <summary>
        /// Records the token group and the active list that an object-type attribute draws its
        /// choices from.
        /// </summary>
        bool SetAttributeActivelistDetails(string attributeName, string dataTokenGroupName, string activeListName);

        // Associated datatoken group name
        // SetAssociatedDataTokenGroupName is a convenience method for data tokens that wish to define their own group name...
        // Only applicable to user-defined datatokens
        void SetAssociatedDataTokenGroupName(string attributeName, string dataTokenGroupName);


        /// <summary>
        /// Active list membership goes by list name. Adding and removing do not report whether the
        /// token was already in the list.
        /// </summary>
        void GetContainingActiveLists(out ArrayList activeListNames);
        void AddToActiveList(string activeListName);
        void RemoveFromActiveList(string activeListName);
        /// <summary>
        /// Returns true only when this token is in the named active list.
        /// </summary>
        bool IsContainedInActiveList(string activeListName);

        // Get descriptions as dictionary - for serialisation purposes
        void GetDescriptionsDictionary(out SortedList<string, string> descriptions);

        //============================
        //UI Interface
        //============================
        // UI methods for the DataToken.
        // These UI methods for the DataToken mainly take into account the issue
        // that there are multilanguage issues involved in some string types of
        // data.  Text type attributes where they make substitutions in the inline text
        void GetNumericAttributeValues(out System.Collections.SortedList numericAttributes);
        /// <summary>
        /// These UI reads use non-generic SortedLists keyed by attribute name, so every value comes
        /// back as an object and must be cast.
        /// </summary>
        void GetTextAttributeValues(out System.Collections.SortedList textAttributes);
        /// <summary>
        /// associatedDataTokenGroups is keyed like textAttributes and gives the group of each text
        /// value that refers to a token.
        /// </summary>
        void GetTextAttributeValues(out System.Collections.SortedList textAttributes, out System.Collections.SortedList associatedDataTokenGroups);
        /// <summary>
        /// Outer key is the attribute name. Inner key is the point sequence.
        /// </summary>
        void GetPoint3DAttributeValues(out System.Collections.Generic.SortedList<string, System.Collections.Generic.SortedList<Int64, Point3D>> pointList);
        void GetImageAttributeValues(out System.Collections.Generic.SortedList<string, Bitmap> imageList);
        void GetDateTimeAttributeValues(out System.Collections.SortedList dateTimeAttributes);
        void GetColourAttributeValues(out System.Collections.SortedList colourAttributes);
        /// <summary>
        /// Returns the data type of the attribute as an integer code.
        /// </summary>
        int GetAttributeDataType(string attName);

    }
}
