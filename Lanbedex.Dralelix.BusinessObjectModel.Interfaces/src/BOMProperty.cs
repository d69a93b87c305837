/*
 * Declares a property descriptor that exposes one value through typed out-parameter getters,
 * either current or at a query time, and raises an update event. A provider interface lists the
 * supported descriptors, either all of them or filtered by category.
 */
using System;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;


namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// Describes a single BM property, including its name, value type and display names.
    /// </summary>
    public interface IBMProperty : IComparable
    {
        string PropertyName { get; }

        Type PropertyType { get; }

        BMPropertyCategory Category { get; }

        string CategoryDisplayName { get; }

        string DisplayName { get; }

        /// <summary>
        /// The getter overloads differ only in the out parameter's type, so the declared type of
        /// the caller's variable selects which one runs.
        /// </summary>
        void GetPropertyValue(out string propertyValue);

        void GetPropertyValue(out double propertyValue);

        void GetPropertyValue(out PositionReading propertyValue);
        
        void GetPropertyValue(out object propertyValue);

        // Return static values
        void GetPropertyValue(DateTime queryTime, out string propertyValue);

        /// <summary>
        /// Each timed overload mirrors an untimed one, adding the time to read the value at.
        /// </summary>
        void GetPropertyValue(DateTime queryTime, out double propertyValue);

        void GetPropertyValue(DateTime queryTime, out PositionReading propertyValue);

        void GetPropertyValue(DateTime queryTime, out object propertyValue);

        event EventHandler OnValueUpdated;
    }



    public interface IBMProperties
    {
        void GetSupportedProperties(out System.Collections.Generic.List<IBMProperty> supportedProperties);

        /// <summary>
        /// Same contract as the parameterless overload, restricted to one category.
        /// </summary>
        void GetSupportedProperties(BMPropertyCategory propertyCategory, 
                                    out System.Collections.Generic.List<IBMProperty> supportedProperties);
    }


}
