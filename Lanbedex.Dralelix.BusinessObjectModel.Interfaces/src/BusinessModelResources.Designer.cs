namespace Lanbedex.Dralelix.BusinessObjectModel.Interfaces
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class BusinessModelResources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal BusinessModelResources()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lanbedex.Dralelix.BusinessObjectModel.Interfaces.BusinessModelResources", typeof(BusinessModelResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string DestinationlZoneAlarmDescription
        {
            get
            {
                return ResourceManager.GetString("DestinationlZoneAlarmDescription", resourceCulture);
            }
        }

        internal static string ExcludedEquipmentZoneAlarmDescription
        {
            get
            {
                return ResourceManager.GetString("ExcludedEquipmentZoneAlarmDescription", resourceCulture);
            }
        }

        internal static string MaterialZoneAlarmDescription
        {
            get
            {
                return ResourceManager.GetString("MaterialZoneAlarmDescription", resourceCulture);
            }
        }

        internal static string MissedDumpAlarmDescription
        {
            get
            {
                return ResourceManager.GetString("MissedDumpAlarmDescription", resourceCulture);
            }
        }

        internal static string NoPrimaryOperatorAllocatedAlarmDescription
        {
            get
            {
                return ResourceManager.GetString("NoPrimaryOperatorAllocatedAlarmDescription", resourceCulture);
            }
        }

        internal static string OperatorQualificationAlarmDescription
        {
            get
            {
                return ResourceManager.GetString("OperatorQualificationAlarmDescription", resourceCulture);
            }
        }

        internal static string StockpileValidationMaximumViolated
        {
            get
            {
                return ResourceManager.GetString("StockpileValidationMaximumViolated", resourceCulture);
            }
        }

        internal static string StockpileValidationMinimumViolated
        {
            get
            {
                return ResourceManager.GetString("StockpileValidationMinimumViolated", resourceCulture);
            }
        }
    }
}
