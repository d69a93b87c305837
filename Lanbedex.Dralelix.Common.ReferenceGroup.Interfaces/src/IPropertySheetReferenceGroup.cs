/*
 * Creates, stores and looks up property sheet definitions by name. Sheet names can be listed for
 * all sheets or only for those tied to one application, with a bool result beside each list.
 */
using System;
using System.Collections;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    public interface IPropertySheetReferenceGroup : IReferenceGroup
    {
        IPropertySheetDefinition CreatePropertySheetDefinition(string definitionName, Int64 referenceGroupVersion);
        
        bool GetPropertySheetNames(out ArrayList sheetNames);
        
        bool GetPropertySheetNames(string applicationName, out ArrayList sheetNames);
        
        bool GetPropertySheetDefinition(string sheetName, out IPropertySheetDefinition sheetDefinition);
        
        void StorePropertySheetDefinition(IPropertySheetDefinition sheetDefinition);
    }
}
