/*
 * Reads and writes settings keyed by business model module and attribute name, with a second set
 * that is also keyed by an equipment code. Each of five value types (date, text, number, boolean,
 * list of strings) has its own GetValue and SetValue overload. GetValue returns a bool alongside
 * its out value, while SetValue returns nothing. The overload is chosen by the type of the value
 * or out variable the caller passes.
 */
using System;
using System.Collections.Generic;

namespace Lanbedex.Dralelix.Common.ReferenceGroup.Interfaces
{
    /// <summary>
    /// Also carries the IReferenceGroup members, such as name, version, checksum and import and
    /// export.
    /// </summary>
    public interface IBusinessModelSettingsReferenceGroup : IReferenceGroup
    {
        bool GetValue(string businessModelModule, string attributeName, out DateTime dateValue);
        bool GetValue(string businessModelModule, string attributeName, out string textValue);
        bool GetValue(string businessModelModule, string attributeName, out double numericValue);
        bool GetValue(string businessModelModule, string attributeName, out bool booleanValue);
        bool GetValue(string businessModelModule, string attributeName, out List<string> arrayOfStrings);
        /// <summary>
        /// SetValue reports no outcome, so a caller can confirm a stored value only by reading it
        /// back with GetValue.
        /// </summary>
        void SetValue(string businessModelModule, string attributeName, DateTime dateValue);
        void SetValue(string businessModelModule, string attributeName, string textValue);
        void SetValue(string businessModelModule, string attributeName, double numericValue);
        void SetValue(string businessModelModule, string attributeName, bool booleanValue);
        void SetValue(string businessModelModule, string attributeName, List<string> arrayOfStrings);
        
        //attribute values related to equipment
        bool GetValue(string equipmentCode, string businessModelModule, string attributeName, out DateTime dateValue);
        /// <summary>
        /// The equipment overloads put equipmentCode first and differ from the plain ones only by
        /// one extra string, so arguments in the wrong order still compile and silently address a
        /// different setting.
        /// </summary>
        bool GetValue(string equipmentCode, string businessModelModule, string attributeName, out string textValue);
        bool GetValue(string equipmentCode, string businessModelModule, string attributeName, out double numericValue);
        bool GetValue(string equipmentCode, string businessModelModule, string attributeName, out bool booleanValue);
        bool GetValue(string equipmentCode, string businessModelModule, string attributeName, out List<string> arrayOfStrings);
        void SetValue(string equipmentCode, string businessModelModule, string attributeName, DateTime dateValue);
        void SetValue(string equipmentCode, string businessModelModule, string attributeName, string textValue);
        void SetValue(string equipmentCode, string businessModelModule, string attributeName, double numericValue);
        void SetValue(string equipmentCode, string businessModelModule, string attributeName, bool booleanValue);
        void SetValue(string equipmentCode, string businessModelModule, string attributeName, List<string> arrayOfStringValues);
    }

}
