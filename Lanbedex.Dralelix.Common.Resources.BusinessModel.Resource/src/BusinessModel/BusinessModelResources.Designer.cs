namespace Lanbedex.Dralelix.Common.Resources.BusinessModel {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class BusinessModelResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal BusinessModelResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lanbedex.Dralelix.Common.Resources.BusinessModel.BusinessModelResources", typeof(BusinessModelResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string BUS_0001 {
            get {
                return ResourceManager.GetString("BUS_0001", resourceCulture);
            }
        }
        
        internal static string BUS_0002 {
            get {
                return ResourceManager.GetString("BUS_0002", resourceCulture);
            }
        }
        
        internal static string BUS_0003 {
            get {
                return ResourceManager.GetString("BUS_0003", resourceCulture);
            }
        }
        
        internal static string BUS_0004 {
            get {
                return ResourceManager.GetString("BUS_0004", resourceCulture);
            }
        }
        
        internal static string BUS_0005 {
            get {
                return ResourceManager.GetString("BUS_0005", resourceCulture);
            }
        }
        
        internal static string BUS_0006 {
            get {
                return ResourceManager.GetString("BUS_0006", resourceCulture);
            }
        }
        
        internal static string BUS_0007 {
            get {
                return ResourceManager.GetString("BUS_0007", resourceCulture);
            }
        }
        
        internal static string BUS_0008 {
            get {
                return ResourceManager.GetString("BUS_0008", resourceCulture);
            }
        }
        
        internal static string BUS_0009 {
            get {
                return ResourceManager.GetString("BUS_0009", resourceCulture);
            }
        }
        
        internal static string BUS_0010 {
            get {
                return ResourceManager.GetString("BUS_0010", resourceCulture);
            }
        }
        
        internal static string BUS_0012 {
            get {
                return ResourceManager.GetString("BUS_0012", resourceCulture);
            }
        }
        
        internal static string BUS_0013 {
            get {
                return ResourceManager.GetString("BUS_0013", resourceCulture);
            }
        }
        
        internal static string BUS_0014 {
            get {
                return ResourceManager.GetString("BUS_0014", resourceCulture);
            }
        }
        
        internal static string BUS_0015 {
            get {
                return ResourceManager.GetString("BUS_0015", resourceCulture);
            }
        }
        
        internal static string BUS_0016 {
            get {
                return ResourceManager.GetString("BUS_0016", resourceCulture);
            }
        }
        
        internal static string BUS_0017 {
            get {
                return ResourceManager.GetString("BUS_0017", resourceCulture);
            }
        }
        
        internal static string BUS_0018 {
            get {
                return ResourceManager.GetString("BUS_0018", resourceCulture);
            }
        }
        
        internal static string BUS_0019 {
            get {
                return ResourceManager.GetString("BUS_0019", resourceCulture);
            }
        }
        
        internal static string BUS_0020 {
            get {
                return ResourceManager.GetString("BUS_0020", resourceCulture);
            }
        }
        
        internal static string BUS_0021 {
            get {
                return ResourceManager.GetString("BUS_0021", resourceCulture);
            }
        }
        
        internal static string BUS_0022 {
            get {
                return ResourceManager.GetString("BUS_0022", resourceCulture);
            }
        }
        
        internal static string BUS_0023 {
            get {
                return ResourceManager.GetString("BUS_0023", resourceCulture);
            }
        }
    }
}
