/*
 * Defines one named property sheet: display names per locale, an ArrayList of detail row
 * definitions, the boxes drawn on it, and the applications it supports. Each of these is read and
 * written through a paired get and store or set method. The sheet is IComparable so sheets can be
 * sorted, and its reference group version can be read but not set.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
public interface IPropertySheetDefinition : IComparable
    {

        Int64 ReferenceGroupVersion
        {
            get;
        }

        string SheetName
        {
            get;
            set;
        }

        void GetSheetDisplayName(string localeId, out string description);
        void SetSheetDisplayName(string localeId, string description);


        void GetDetailRowDefinitions(out ArrayList detailDefinition);
        void StoreDetailRowDefinitions(ArrayList detailDefinition);


        void GetBoxes(out List<IPropertySheetBox> boxes);
        void SetBoxes(List<IPropertySheetBox> boxes);


        // access to supported applications
        void GetSupportedApplications(out ArrayList applications);
        void StoreSupportedApplications(ArrayList  applications);

        // Access to localised descriptions for sheet name
        void GetLocalisedDescriptions(out SortedList<string, string> localisedDescriptions);

    }

}
