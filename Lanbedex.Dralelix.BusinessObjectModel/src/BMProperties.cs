/*
 * Collects the properties one business object exposes, grouped by category, into a single list
 * held by the instance. GetSupportedProperties runs the helper methods in a fixed order: fixed
 * general properties chosen by the object's concrete type, position systems that currently have a
 * reading, valid measure definitions, status codes, and reference-data attributes. Each helper
 * queries the attached business object through out-parameter calls and appends only the entries
 * not already present, and nothing in this class removes entries. The category overload runs the
 * full collection and then filters its result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Lanbedex.Dralelix.BusinessObjectModel.Interfaces;
using Lanbedex.Dralelix.Common;
using Lanbedex.Dralelix.Common.PlatformIndependent.SerialisationObjects;

namespace Lanbedex.Dralelix.BusinessObjectModel
{
    /// <summary>
    /// This class will provide relevant properties for each business object instance.
    /// Properties/attributes supported will depend on business object instance type, and
    /// set of configuration details.
    /// </summary>
    public class BMProperties : IBMProperties
    {
        /// <summary>
        /// the busienss object we are attached to
        /// </summary>
        BusinessObject m_attachedBusinessObject;

        /// <summary>
        /// The list of supported properties
        /// </summary>
        List<IBMProperty> m_supportedProperties;

        /// <summary>
        /// Constructor - basic constructor needs attachement to the busienss object we will query for properties.
        /// </summary>
        /// <param name="businessObject"></param>
        public BMProperties(BusinessObject businessObject)
        {
            // Every helper dereferences m_attachedBusinessObject, so a null object passed here
            // leads to a NullReferenceException on the first GetSupportedProperties call.
            MMDebug.Assert(businessObject != null);
            m_attachedBusinessObject = businessObject;
            // The list is created once and reused for the life of the instance, accumulating
            // across every GetSupportedProperties call.
            m_supportedProperties = new List<IBMProperty>();
        }

        /// <summary>
        /// implements IBMProperties.GetSupportedProperties
        /// </summary>
        /// <param name="supportedProperties"></param>
        public void GetSupportedProperties(out List<IBMProperty> supportedProperties)
        {
            supportedProperties = null;

            // The results collect in one list held by the instance. The Contains checks (BMProperty
            // equality is by category and name) keep repeated calls from adding a property again.
            GetFixedProperties();
            // The call order fixes the order of entries on the first call only; anything found on
            // a later call is appended at the end. For example, a position system that gains a
            // reading after the first call appears after the attribute properties.
            GetPositionProperties();
            GetMeasureProperties();
            GetStatusProperties();
            // Attribute properties are added last, in their own category, so an attribute whose
            // name matches a fixed property can appear twice.
            GetAttributeProperties();

            // The caller receives the instance's own list, not a copy, so changes the caller makes
            // to it are seen by later calls and by the category overload.
            supportedProperties = m_supportedProperties;
        }

        /// <summary>
        /// implements IBMProperties.GetSupportedPropertiesInCategory(BMPropertyCategory, out List<IBMProperty>)
        /// </summary>
        /// <param name="propertyCategory"></param>
        /// <param name="supportedProperties"></param>
        public void GetSupportedProperties(BMPropertyCategory propertyCategory, out List<IBMProperty> supportedProperties)
        {
            // The full list is collected first, then filtered to the category.
            supportedProperties = new List<IBMProperty>();
            List<IBMProperty> allProperties;
            // This also updates the stored list as a side effect, so calling the category overload
            // refreshes the full set as well.
            GetSupportedProperties(out allProperties);

            foreach (IBMProperty property in allProperties)
            {
                // Only the category is compared; the result is a new list, so changing it leaves
                // the stored list untouched.
                if (property.Category == propertyCategory)
                {
                    supportedProperties.Add(property);
                }
            }
        }

        /// <summary>
        /// get the fixed properties for the object
        /// leave these out to rely on the overall set of attributes to pull these in. 
        /// Usefull as we may have a different name for the fixed properties.
        /// </summary>
        void GetFixedProperties()
        {
            // Counting every branch below, equipment gets 11 general properties (12 for a hauling
            // unit), a location or a person gets 6, and any other object type gets only CODE,
            // DESCRIPTION and ABBREVIATION.
            BMProperty newProperty = null;

            // Fixed properties all use the general category and 0 decimal places; the first string
            // is the property code and the second is the resource text shown for it.
            newProperty = new BMProperty(m_attachedBusinessObject, "CODE", BusinessObjectResources.String_BusinessModelCode, typeof(string), BMPropertyCategory.general, 0);
            if (!m_supportedProperties.Contains(newProperty))
            {
                m_supportedProperties.Add(newProperty);
            }

            newProperty = new BMProperty(m_attachedBusinessObject, "DESCRIPTION", BusinessObjectResources.String_BusinessModelDescription, typeof(string), BMPropertyCategory.general, 0);
            if (!m_supportedProperties.Contains(newProperty))
            {
                m_supportedProperties.Add(newProperty);
            }

            newProperty = new BMProperty(m_attachedBusinessObject, "ABBREVIATION", BusinessObjectResources.String_BusinessModelAbbreviation, typeof(string), BMPropertyCategory.general, 0);
            if (!m_supportedProperties.Contains(newProperty))
            {
                m_supportedProperties.Add(newProperty);
            }

            // The type tests use is, so subclasses of these business object types also receive
            // these properties.
            if ((m_attachedBusinessObject is BusinessObjectEquipment) || (m_attachedBusinessObject is BusinessObjectPerson))
            {
                newProperty = new BMProperty(m_attachedBusinessObject, "LOCATION", BusinessObjectResources.String_BusinessModelLocation, typeof(string), BMPropertyCategory.general, 0);
                if (!m_supportedProperties.Contains(newProperty))
                {
                    m_supportedProperties.Add(newProperty);
                }
            }

            if (m_attachedBusinessObject is BusinessObjectEquipment)
            {
                newProperty = new BMProperty(m_attachedBusinessObject, "PRIMARYOPERATOR", BusinessObjectResources.String_BusinessModelPrimaryOperator, typeof(string), BMPropertyCategory.general, 0);
                if (!m_supportedProperties.Contains(newProperty))
                {
                    m_supportedProperties.Add(newProperty);
                }

                // The cast assumes BusinessObjectEquipment implements IBusinessObjectEquipment;
                // CYCLESTATUS is added only when the equipment reports that it is a hauling unit.
                if (((IBusinessObjectEquipment)m_attachedBusinessObject).IsHaulingUnit())
                {
                    newProperty = new BMProperty(m_attachedBusinessObject, "CYCLESTATUS", BusinessObjectResources.String_BusinessModelCycleStatus, typeof(string), BMPropertyCategory.general, 0);
                    if (!m_supportedProperties.Contains(newProperty))
                    {
                        m_supportedProperties.Add(newProperty);
                    }
                }
            }

            if ((m_attachedBusinessObject is BusinessObjectEquipment) || (m_attachedBusinessObject is BusinessObjectLocation))
            {
                // OPERATORS is the only fixed property whose value type is not string; it is typed
                // as a dictionary keyed and valued by CodeDescriptionPair.
                newProperty = new BMProperty(m_attachedBusinessObject, "OPERATORS", BusinessObjectResources.String_BusinessModelOperators, typeof(Dictionary<CodeDescriptionPair, CodeDescriptionPair>), BMPropertyCategory.general, 0);
                if (!m_supportedProperties.Contains(newProperty))
                {
                    m_supportedProperties.Add(newProperty);
                }
            }

            // The non-short-circuit | evaluates both is tests, but with two side-effect-free type
            // tests the result is the same as ||.
            if ((m_attachedBusinessObject is BusinessObjectEquipment) | (m_attachedBusinessObject is BusinessObjectLocation))
            {
                newProperty = new BMProperty(m_attachedBusinessObject, "PRIMARYSTATUS", BusinessObjectResources.String_BusinessModelPrimaryStatus, typeof(string), BMPropertyCategory.general, 0);
                if (!m_supportedProperties.Contains(newProperty))
                {
                    m_supportedProperties.Add(newProperty);
                }
            }

            if (m_attachedBusinessObject is BusinessObjectEquipment)
            {
                newProperty = new BMProperty(m_attachedBusinessObject, "PRIMARYSTATUSTYPE", BusinessObjectResources.String_BusinessModelPrimaryStatusType, typeof(string), BMPropertyCategory.general, 0);
                if (!m_supportedProperties.Contains(newProperty))
                {
                    m_supportedProperties.Add(newProperty);
                }
            }

            if (m_attachedBusinessObject is BusinessObjectEquipment)
            {
                newProperty = new BMProperty(m_attachedBusinessObject, "PRIMARYSTATUSGROUP", BusinessObjectResources.String_BusinessModelPrimaryStatusGroup, typeof(string), BMPropertyCategory.general, 0);
                if (!m_supportedProperties.Contains(newProperty))
                {
                    m_supportedProperties.Add(newProperty);
                }
            }

            if (m_attachedBusinessObject is BusinessObjectEquipment)
            {
                newProperty = new BMProperty(m_attachedBusinessObject, "PRIMARYSTATUSCATEGORY", BusinessObjectResources.String_BusinessModelPrimaryStatusCategory, typeof(string), BMPropertyCategory.general, 0);
                if (!m_supportedProperties.Contains(newProperty))
                {
                    m_supportedProperties.Add(newProperty);
                }
            }

            if ((m_attachedBusinessObject is BusinessObjectEquipment) | (m_attachedBusinessObject is BusinessObjectLocation))
            {
                newProperty = new BMProperty(m_attachedBusinessObject, "MATERIAL", BusinessObjectResources.String_BusinessModelMaterial, typeof(string), BMPropertyCategory.general, 0);
                if (!m_supportedProperties.Contains(newProperty))
                {
                    m_supportedProperties.Add(newProperty);
                }
            }

            if (m_attachedBusinessObject is BusinessObjectPerson)
            {
                newProperty = new BMProperty(m_attachedBusinessObject, "ROLE", BusinessObjectResources.String_BusinessModelRole, typeof(string), BMPropertyCategory.general, 0);
                if (!m_supportedProperties.Contains(newProperty))
                {
                    m_supportedProperties.Add(newProperty);
                }
                newProperty = new BMProperty(m_attachedBusinessObject, "ALLOCATEDEQUIPMENT", BusinessObjectResources.String_BusinessModelAllocatedEquipment, typeof(string), BMPropertyCategory.general, 0);
                if (!m_supportedProperties.Contains(newProperty))
                {
                    m_supportedProperties.Add(newProperty);
                }
            }


        }

        /// <summary>
        /// Gets position properties - id derived from the position systems supported by the businesso bject
        /// </summary>
        void GetPositionProperties()
        {
            List<string> supportedPositionSystems = null;
            // The foreach below needs a non-null list back from the business object; an empty list
            // simply adds no position properties.
            m_attachedBusinessObject.GetSupportedPositionSystems(out supportedPositionSystems);

            PositionReading currentPositionReading = null;
            BMProperty newProperty = null;

            foreach (string positionSystem in supportedPositionSystems)
            {
                // A system with no current reading is skipped, so the position properties reported
                // depend on when this runs, not only on configuration.
                currentPositionReading = m_attachedBusinessObject.GetPosition(positionSystem);
                if (currentPositionReading != null)
                {
                    // The position system name serves as both the property code and its display
                    // text, and the value type is PositionReading.
                    newProperty = new BMProperty(m_attachedBusinessObject, positionSystem, positionSystem, typeof(PositionReading), BMPropertyCategory.position, 0);
                    if (!m_supportedProperties.Contains(newProperty))
                    {
                        m_supportedProperties.Add(newProperty);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the measure properties - provided by the business object instances
        /// </summary>
        void GetMeasureProperties()
        {
            List<BMMeasureDefinition> availableMeasures = null;
            m_attachedBusinessObject.GetValidMeasureDefinitions(out availableMeasures);

            // The initial value is never used as is, because each iteration reassigns the category
            // before building the property.
            BMPropertyCategory propertyCategory = BMPropertyCategory.summedMeasure;
            BMProperty newProperty = null;

            foreach (BMMeasureDefinition measureDef in availableMeasures)
            {
                // The match is exact and case-sensitive: a measure type of "SMU" gives smuMeasure,
                // while any other value, including "smu" or null, gives summedMeasure.
                if (measureDef.MeasureType == "SMU")
                {
                    propertyCategory = BMPropertyCategory.smuMeasure;
                }
                else
                {
                    propertyCategory = BMPropertyCategory.summedMeasure;
                }

                // Measure properties are the only ones that carry the definition's decimal places;
                // every other category passes 0.
                newProperty = new BMProperty(m_attachedBusinessObject, measureDef.MeasureCode.Code, measureDef.MeasureCode.Description, typeof(double), propertyCategory, measureDef.DecimalPlaces);
                if (!m_supportedProperties.Contains(newProperty))
                {
                    m_supportedProperties.Add(newProperty);
                }
            }
        }

        /// <summary>
        /// Status properties - currently missing?
        /// </summary>
        void GetStatusProperties()
        {
            List<CodeDescriptionPair> availableStatus = null;
            m_attachedBusinessObject.GetMeasureCodesWithCurrentData(out availableStatus);

            foreach (CodeDescriptionPair statusCodePair in availableStatus)
            {

            }
        }

        /// <summary>
        /// Attribute properties - attributes help to define what's supported for filters/colouring etc.
        /// </summary>
        void GetAttributeProperties()
        {
            Dictionary<string, Type> supportedAttributes = null;
            // The dictionary maps each attribute name to the type of its value, and the foreach
            // below needs it to be non-null.
            m_attachedBusinessObject.GetSupportedAttributes(out supportedAttributes);

            BMProperty newProperty = null;

            foreach (KeyValuePair<string, Type> attribute in supportedAttributes)
            {
                // The attribute name serves as both code and display text, and the dictionary
                // value gives the property type. Since dictionary keys are unique, no duplicate
                // arises within one call; the Contains check matters across repeated calls.
                newProperty = new BMProperty(m_attachedBusinessObject, attribute.Key, attribute.Key, attribute.Value, BMPropertyCategory.refDataAttribute, 0);
                if (!m_supportedProperties.Contains(newProperty))
                {
                    m_supportedProperties.Add(newProperty);
                }
            }

        }

    }
}
