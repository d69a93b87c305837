/*
 * Exposes one named value of a business object, such as its code, a measure, a position or an
 * attribute, and signals when that value may have changed. The constructor subscribes to the
 * business object's change event, and each notification is routed by category to a check that
 * raises OnValueUpdated when the changed data element matches this property. Reads go the other
 * way: every typed GetPropertyValue overload calls the object-returning overload with a query
 * time. That overload dispatches by category to the business object, and the caller's overload
 * then converts the result to a string, double, dictionary or position. Instances sort, and
 * compare equal, by category and then by name.
 */
using System;
using System.Collections.Generic;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    public class BMProperty : IBMProperty, IComparable
    {
        #region private members

        /// <summary>
        /// The key that the change checks and GetFixedPropertyValue match against. For measures,
        /// attributes and positions it is also the code passed to the business object.
        /// </summary>
        private string m_propertyName = "";
        private string m_propertyDisplayName = "";
        private Type m_propertyType;
        private BMPropertyCategory m_category;
        private int m_numberOfDecimalPlaces;
        private BusinessObject m_businessObject;

        /// <summary>
        /// The constructor wires this handler. The three status categories share one check and the
        /// two measure categories share another. A category with no case here trips a debug
        /// assertion and raises nothing.
        /// </summary>
        private void OnBusinessObjectChanged(IBusinessObjectReader sender, BusinessModelChangeNotification changeNotification)
        {
            switch (m_category)
            {
                case (BMPropertyCategory.general):
                    CheckFixedPropertyChange(changeNotification);
                    break;
                case (BMPropertyCategory.position):
                    CheckPositionPropertyChange(changeNotification);
                    break;
                case (BMPropertyCategory.summedMeasure):
                    CheckMeasurePropertyChange(changeNotification);
                    break;
                case (BMPropertyCategory.smuMeasure):
                    CheckMeasurePropertyChange(changeNotification);
                    break;
                case (BMPropertyCategory.refDataAttribute):
                    CheckAttributePropertyChange(changeNotification);
                    break;
                case (BMPropertyCategory.primaryStatus):
                    CheckStatusPropertyChange(changeNotification);
                    break;
                case (BMPropertyCategory.secondaryExclusiveStatus):
                    CheckStatusPropertyChange(changeNotification);
                    break;
                case (BMPropertyCategory.secondaryNonExclusiveStatus):
                    CheckStatusPropertyChange(changeNotification);
                    break;

                default:
                    MMDebug.Assert(false, "Unsupported property category.");
                    break;
            }
        }

        /// <summary>
        /// The sender is this property and the event arguments are null, so listeners must read the
        /// new value back through GetPropertyValue rather than from the arguments.
        /// </summary>
        private void RaisePropertyChangedEvent()
        {
            if (OnValueUpdated != null)
            {
                OnValueUpdated(this, null);
            }
        }

        private void CheckFixedPropertyChange(BusinessModelChangeNotification changeNotification)
        {
            // Each category check first confirms its own category, so it does nothing when called
            // for a property of another kind.
            if (m_category != Interfaces.BMPropertyCategory.general)
            {
                return;
            }

            // Maps changed data elements to fixed property names. A primaryAllocation change
            // updates LOCATION and ALLOCATEDEQUIPMENT, peopleAllocatedToMe updates PRIMARYOPERATOR
            // and OPERATORS, modelProperties updates CODE, DESCRIPTION and ABBREVIATION, and
            // attributeValue updates MATERIAL. The event can be raised more than once for one
            // notification when several tests match.
            if (m_propertyName == "LOCATION")
            {
                if (changeNotification.HasDataElementChanged(BusinessModelDataElement.primaryAllocation))
                {
                    RaisePropertyChangedEvent();
                }
            }

            if (m_propertyName == "ALLOCATEDEQUIPMENT")
            {
                if (changeNotification.HasDataElementChanged(BusinessModelDataElement.primaryAllocation))
                {
                    RaisePropertyChangedEvent();
                }
            }

            if (changeNotification.HasDataElementChanged(BusinessModelDataElement.peopleAllocatedToMe))
            {
                if ((m_propertyName == "PRIMARYOPERATOR") || (m_propertyName == "OPERATORS"))
                {
                    RaisePropertyChangedEvent();
                }
            }

            if (changeNotification.HasDataElementChanged(BusinessModelDataElement.modelProperties))
            {
                if ((m_propertyName == "CODE") || (m_propertyName == "DESCRIPTION") || (m_propertyName == "ABBREVIATION"))
                {
                    RaisePropertyChangedEvent();
                }
            }

            // A status change raises the event for every general property, whatever its name.
            if (changeNotification.HasDataElementChanged(BusinessModelDataElement.status))
            {
                RaisePropertyChangedEvent();
            }

            if (changeNotification.HasDataElementChanged(BusinessModelDataElement.attributeValue))
            {
                if (m_propertyName == "MATERIAL")
                {
                    RaisePropertyChangedEvent();
                }
            }

            if (changeNotification.HasDataElementChanged(BusinessModelDataElement.status))
            {
                RaisePropertyChangedEvent();
            }
        }

        private void CheckMeasurePropertyChange(BusinessModelChangeNotification changeNotification)
        {
            if ((m_category != Interfaces.BMPropertyCategory.summedMeasure) && (m_category != Interfaces.BMPropertyCategory.smuMeasure))
            {
                return;
            }

            // A measure notification carries the changed measure's code as a parameter, and only
            // the property whose name equals that code is notified. For example, a notification
            // for code "X1" updates the property named "X1" and no other measure property. The
            // match is exact and case-sensitive.
            if (changeNotification.HasDataElementChanged(BusinessModelDataElement.measure))
            {
                string measureModified = "";
                changeNotification.GetParameter(BusinessModelChangeNotification.ParameterName.measureCode, ref measureModified);
                if (measureModified == m_propertyName)
                {
                    RaisePropertyChangedEvent();
                }
            }
        }

        private void CheckStatusPropertyChange(BusinessModelChangeNotification changeNotification)
        {
            if ((m_category != Interfaces.BMPropertyCategory.primaryStatus) && (m_category != Interfaces.BMPropertyCategory.secondaryExclusiveStatus) && (m_category != Interfaces.BMPropertyCategory.secondaryNonExclusiveStatus))
            {
                return;
            }

            // Every status property updates on any status change, without checking which status
            // changed.
            if (changeNotification.HasDataElementChanged(BusinessModelDataElement.status))
            {
                RaisePropertyChangedEvent();
            }

            
        }

        private void CheckAttributePropertyChange(BusinessModelChangeNotification changeNotification)
        {
            if (m_category != Interfaces.BMPropertyCategory.refDataAttribute)
            {
                return;
            }

            // Any attribute value change updates every attribute property, not only the attribute
            // this property names.
            if (changeNotification.HasDataElementChanged(BusinessModelDataElement.attributeValue))
            {
                RaisePropertyChangedEvent();
            }
        }


        private void CheckPositionPropertyChange(BusinessModelChangeNotification changeNotification)
        {
            if (m_category != Interfaces.BMPropertyCategory.position)
            {
                return;
            }

            // Any position change updates every position property of this business object.
            if (changeNotification.HasDataElementChanged(BusinessModelDataElement.position))
            {
                RaisePropertyChangedEvent();
            }
        }

        #endregion

        /// <summary>
        /// The subscription is made here, so sourceBusinessObject must not be null. From then on
        /// the business object's event holds a reference to this property.
        /// </summary>
        public BMProperty(BusinessObject sourceBusinessObject, string propertyName, string displayname, Type propertyType, BMPropertyCategory category, int numberOfDecimalPlaces)
        {
            m_propertyName = propertyName;
            m_propertyDisplayName = displayname;
            m_propertyType = propertyType;
            m_category = category;
            m_numberOfDecimalPlaces = numberOfDecimalPlaces;

            m_businessObject = sourceBusinessObject;
            m_businessObject.OnBusinessObjectChanged += new OnBusinessObjectChangedDelegate(OnBusinessObjectChanged);
        }

        #region IBMProperty Members

        /// <summary>
        /// Raised synchronously from the change checks, on the thread that raised the business
        /// object's change event.
        /// </summary>
        public event EventHandler OnValueUpdated;

        public string PropertyName
        {
            get { return m_propertyName; }
        }

        public Type PropertyType
        {
            get { return m_propertyType; }
        }

        public BMPropertyCategory Category
        {
            get { return m_category; }
        }

        public string CategoryDisplayName
        {
            get
            {
                // Groups categories for display. General, position and primaryStatus go under
                // "General", attributes under "Attributes", the two secondary statuses under
                // "States", and both measure kinds under "Measures". Any other enum value falls
                // back to its enum name.
                switch (m_category)
                {
                    case (BMPropertyCategory.general):
                        return "General";

                    case (BMPropertyCategory.position):
                        return "General";

                    case (BMPropertyCategory.primaryStatus):
                        return "General";

                    case (BMPropertyCategory.refDataAttribute):
                        return "Attributes";

                    case (BMPropertyCategory.secondaryExclusiveStatus):
                        return "States";

                    case (BMPropertyCategory.secondaryNonExclusiveStatus):
                        return "States";
                      
                    case (BMPropertyCategory.smuMeasure):
                        return "Measures";

                    case (BMPropertyCategory.summedMeasure):
                        return "Measures";
                   
                    default:
                        return m_category.ToString();
                }
            }

        }

        public string DisplayName
        {
            get { return m_propertyDisplayName; }
        }

        /// <summary>
        /// Starts from the value's ToString and then replaces it for two types. A code/description
        /// dictionary becomes one line per entry, written as key, space, value. A DateTime becomes
        /// its short time string, which drops the date. A null value or an empty dictionary gives
        /// an empty string.
        /// </summary>
        public void GetPropertyValue(out string propertyValue)
        {
            propertyValue = "";

            object value = null;
            GetPropertyValue(out value);
            if (value != null)
            {
                propertyValue = value.ToString();
            }

            if (value is Dictionary<CodeDescriptionPair, CodeDescriptionPair>)
            {
                Dictionary<CodeDescriptionPair, CodeDescriptionPair> dict = value as Dictionary<CodeDescriptionPair, CodeDescriptionPair>;
                propertyValue = "";
                foreach (KeyValuePair<CodeDescriptionPair, CodeDescriptionPair> kvp in dict)
                {
                    if (propertyValue != "")
                    {
                        propertyValue += "\n";
                    }

                    propertyValue += kvp.Key.ToString() + " " + kvp.Value.ToString();
                }
            }

            if (value is DateTime)
            {
                propertyValue = ((DateTime)value).ToShortTimeString();
            }
        }

        /// <summary>
        /// Same conversion as the overload without a time, applied to the value read at queryTime.
        /// </summary>
        public void GetPropertyValue(DateTime queryTime, out string propertyValue)
        {
            propertyValue = "";

            object value = null;
            GetPropertyValue(queryTime, out value);
            if (value != null)
            {
                propertyValue = value.ToString();
            }

            if (value is Dictionary<CodeDescriptionPair, CodeDescriptionPair>)
            {
                Dictionary<CodeDescriptionPair, CodeDescriptionPair> dict = value as Dictionary<CodeDescriptionPair, CodeDescriptionPair>;
                propertyValue = "";
                foreach (KeyValuePair<CodeDescriptionPair, CodeDescriptionPair> kvp in dict)
                {
                    if (propertyValue != "")
                    {
                        propertyValue += "\n";
                    }

                    propertyValue += kvp.Key.ToString() + " " + kvp.Value.ToString();
                }
            }

            if (value is DateTime)
            {
                propertyValue = ((DateTime)value).ToShortTimeString();
            }
        }

        public void GetPropertyValue(out double propertyValue)
        {
            propertyValue = Double.MinValue;

            object value = null;
            GetPropertyValue(out value);
            if (value != null)
            {
                try
                {
                    propertyValue = Convert.ToDouble(value);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Same rule as the overload without a time. Note that a smuMeasure with no shift reads as
        /// 0.0, which is distinct from the Double.MinValue marker.
        /// </summary>
        public void GetPropertyValue(DateTime queryTime, out double propertyValue)
        {
            propertyValue = Double.MinValue;

            object value = null;
            GetPropertyValue(queryTime, out value);
            if (value != null)
            {
                try
                {
                    propertyValue = Convert.ToDouble(value);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The as cast yields null for any other type, so callers get null both for a missing value
        /// and for a property that is not a dictionary, such as CODE.
        /// </summary>
        public void GetPropertyValue(out Dictionary<CodeDescriptionPair, CodeDescriptionPair> propertyValue)
        {
           
            propertyValue = null;
            
            object value = null;
            GetPropertyValue(out value);
            if (value != null)
            {
                try
                {
                    propertyValue = value as Dictionary<CodeDescriptionPair, CodeDescriptionPair>;
                }
                catch
                {
                }
            }

        }

        public void GetPropertyValue(DateTime queryTime, out Dictionary<CodeDescriptionPair, CodeDescriptionPair> propertyValue)
        {

            propertyValue = null;

            object value = null;
            GetPropertyValue(queryTime, out value);
            if (value != null)
            {
                try
                {
                    propertyValue = value as Dictionary<CodeDescriptionPair, CodeDescriptionPair>;
                }
                catch
                {
                }
            }

        }

        /// <summary>
        /// Null for a missing value or for any property whose value is not a PositionReading.
        /// </summary>
        public void GetPropertyValue(out PositionReading propertyValue)
        {
            propertyValue = null;

            object value = null;
            GetPropertyValue(out value);
            if (value != null)
            {
                propertyValue = value as PositionReading;
            }
        }

        public void GetPropertyValue(DateTime queryTime, out PositionReading propertyValue)
        {
            propertyValue = null;

            object value = null;
            GetPropertyValue(queryTime,  out value);
            if (value != null)
            {
                propertyValue = value as PositionReading;
            }
        }

        /// <summary>
        /// Reads with DateTime.MaxValue as the query time, the same default that the query classes
        /// give queryDateTime.
        /// </summary>
        public void GetPropertyValue(out object propertyValue)
        {
            GetPropertyValue(DateTime.MaxValue, out propertyValue);
        }

        public void GetPropertyValue(DateTime queryTime, out object propertyValue)
        {
            // Each read is traced with the business object's code and the query time.
            MMTrace.TraceInformation("GetPropertyValue called for: " + m_businessObject.Code + " for time: " + queryTime.ToLongTimeString());
            propertyValue = null;
            switch (m_category)
            {
                case (BMPropertyCategory.general):
                    // General properties are resolved by name in GetFixedPropertyValue.
                    GetFixedPropertyValue(queryTime, out propertyValue);
                    break;
                case (BMPropertyCategory.position):
                    propertyValue = m_businessObject.GetPosition(m_propertyName, queryTime);
                    break;
                case (BMPropertyCategory.summedMeasure):
                    // summedMeasure ignores queryTime and always reads the measure for the
                    // business object's CurrentShift.
                    propertyValue = m_businessObject.GetMeasure(m_propertyName, m_businessObject.CurrentShift);
                    break;
                case (BMPropertyCategory.smuMeasure):
                    // smuMeasure finds the shift containing queryTime through its shift key and
                    // reads the measure for that shift.
                    string shiftKey = m_businessObject.GetShiftKey(queryTime);
                    Shift whichShift = null;
                    m_businessObject.GetShift(shiftKey, out whichShift);
                    if (whichShift == null)
                    {
                        // When no shift is known for that time, the value is the boxed double 0.0
                        // rather than null.
                        propertyValue = 0.0;
                        break;
                    }
                    else
                    { 
                        propertyValue = m_businessObject.GetMeasure(m_propertyName, whichShift);
                        break;
                    }
                    
                case (BMPropertyCategory.refDataAttribute):
                    object returnObject = null;
                    // The attribute is looked up by this property's name at queryTime.
                    m_businessObject.GetAttributeValue(queryTime, m_propertyName, out returnObject);
                    propertyValue = returnObject;
                    break;

                default:
                    MMDebug.Assert(false, "Unsupported property category.");
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Chooses by exact, case-sensitive property name. CODE, ABBREVIATION and DESCRIPTION come
        /// straight from the business object, and OPERATORS returns the dictionary itself, which
        /// the string overload flattens to lines. The other names take the Description of a
        /// CodeDescriptionPair looked up at queryTime, or an empty string when the lookup returns
        /// null.
        /// </summary>
        private void GetFixedPropertyValue(DateTime queryTime, out object propertyValue)
        {
            propertyValue = null;
            switch (m_propertyName)
            {
                case ("CODE"):
                    propertyValue = m_businessObject.Code;
                    break;
                case ("ABBREVIATION"):
                    propertyValue = m_businessObject.Abbreviation;
                    break;                
                case ("DESCRIPTION"):
                    propertyValue = m_businessObject.Description;
                    break;
                case ("LOCATION"):
                    CodeDescriptionPair location = m_businessObject.GetLocation(queryTime);
                    if (location == null)
                    {
                        propertyValue = "";
                    }
                    else
                    {
                        propertyValue = location.Description;
                    }
                    break;
                case ("PRIMARYOPERATOR"):
                    CodeDescriptionPair primaryOperator = m_businessObject.GetPrimaryOperator(queryTime);
                    if (primaryOperator == null)
                    {
                        propertyValue = "";
                    }
                    else
                    {
                        propertyValue = primaryOperator.Description;
                    }
                    break;
                case ("OPERATORS"):
                    Dictionary<CodeDescriptionPair, CodeDescriptionPair> secondaryOperators = null;
                    m_businessObject.GetSecondaryOperators(queryTime, out secondaryOperators);
                    propertyValue = secondaryOperators;
                    break;
                case ("PRIMARYSTATUS"):
                    CodeDescriptionPair primaryStatus = m_businessObject.GetPrimaryStatus(queryTime);
                    if (primaryStatus == null)
                    {
                        propertyValue = "";
                    }
                    else
                    {
                        propertyValue = primaryStatus.Description;
                    }
                    break;
                case ("PRIMARYSTATUSTYPE"):
                    CodeDescriptionPair primaryStatusType = m_businessObject.GetPrimaryStatusType(queryTime);
                    if (primaryStatusType == null)
                    {
                        propertyValue = "";
                    }
                    else
                    {
                        propertyValue = primaryStatusType.Description;
                    }
                    break;
                case ("PRIMARYSTATUSGROUP"):
                    CodeDescriptionPair primaryStatusGroup = m_businessObject.GetPrimaryStatusGroup(queryTime);
                    if (primaryStatusGroup == null)
                    {
                        propertyValue = "";
                    }
                    else
                    {
                        propertyValue = primaryStatusGroup.Description;
                    }
                    break;
                case ("PRIMARYSTATUSCATEGORY"):
                    CodeDescriptionPair primaryStatusCategory = m_businessObject.GetPrimaryStatusCategory(queryTime);
                    if (primaryStatusCategory == null)
                    {
                        propertyValue = "";
                    }
                    else
                    {
                        propertyValue = primaryStatusCategory.Description;
                    }
                    break;
                case ("MATERIAL"):
                    CodeDescriptionPair material = m_businessObject.GetMaterial(queryTime);
                    if (material == null)
                    {
                        propertyValue = "";
                    }
                    else
                    {
                        propertyValue = material.Description;
                    }
                    break;
                case ("CYCLESTATUS"):
                    // Only equipment has a cycle status. For any other business object the value
                    // stays null, which the string overload turns into an empty string.
                    if (m_businessObject is IBusinessObjectEquipment)
                    {
                        CodeDescriptionPair cycleStatus =  (m_businessObject as IBusinessObjectEquipment).GetCycleStatus(queryTime);
                        if (cycleStatus == null)
                        {
                            propertyValue = "";
                        }
                        else
                        {
                            propertyValue = cycleStatus.Description;
                        }
                    }
                    break;
                case ("ROLE"):
                    // Only a person has a role. For other business objects the value stays null.
                    if (m_businessObject is IBusinessObjectPerson)
                    {
                        CodeDescriptionPair role = CodeDescriptionPair.NullCDP;
                        (m_businessObject as IBusinessObjectPerson).GetRole(queryTime, out role);
                        if (role == null)
                        {
                            propertyValue = "";
                        }
                        else
                        {
                            propertyValue = role.Description;
                        }
                    }
                    break;
                case ("ALLOCATEDEQUIPMENT"):
                    // Applies only to a person and reads the primary allocation at queryTime.
                    // Other business objects leave the value null.
                    if (m_businessObject is IBusinessObjectPerson)
                    {
                        CodeDescriptionPair allocatedEquipment = m_businessObject.GetPrimaryAllocation(queryTime);
                        if (allocatedEquipment == null)
                        {
                            propertyValue = "";
                        }
                        else
                        {
                            propertyValue = allocatedEquipment.Description;
                        }
                    }
                    break;
                default:
                    // An unknown name trips a debug assertion and returns null.
                    MMDebug.Assert(false, "Unsupported fixed property name");
                    break;
            }
        }

        #region IComparable Members

        public override bool Equals(object obj)
        {
            // Equality follows the sort order. Two properties are equal when category and name
            // match, regardless of display name, type or which business object they belong to.
            return CompareTo(obj) == 0;
        }

        public int CompareTo(object obj)
        {
            // Anything that is not a BMProperty, including null, compares as -1.
            BMProperty objProperty = obj as BMProperty;
            if (objProperty == null)
            {
                return -1;
            }

            // Orders by category first and by name within a category. For example, "CODE" sorts
            // before "DESCRIPTION" in the general category.
            if (this.Category == objProperty.Category)
            {
                return this.PropertyName.CompareTo(objProperty.PropertyName);
            }
            else
            {
                return this.Category.CompareTo(objProperty.Category);
            }
        }

        #endregion
    }
}
