namespace Lanbedex.Dralelix.CommunicationsManager {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Lanbedex.Dralelix.CommunicationsManager.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Requesting reference groups.
        /// </summary>
        internal static string String_RequestingReferenceroups {
            get {
                return ResourceManager.GetString("String_RequestingReferenceroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Making request.
        /// </summary>
        internal static string String_MakingRequest {
            get {
                return ResourceManager.GetString("String_MakingRequest", resourceCulture);
            }
        }
    }
}
