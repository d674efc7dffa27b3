namespace ValteMex.Orion.Module.Strings {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ValteMex.Orion.Module.Strings.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string StatusDesc_Critical {
            get {
                return ResourceManager.GetString("StatusDesc_Critical", resourceCulture);
            }
        }
        
        internal static string StatusDesc_Dormant {
            get {
                return ResourceManager.GetString("StatusDesc_Dormant", resourceCulture);
            }
        }
        
        internal static string StatusDesc_Down {
            get {
                return ResourceManager.GetString("StatusDesc_Down", resourceCulture);
            }
        }
        
        internal static string StatusDesc_External {
            get {
                return ResourceManager.GetString("StatusDesc_External", resourceCulture);
            }
        }
        
        internal static string StatusDesc_LowerLayerDown {
            get {
                return ResourceManager.GetString("StatusDesc_LowerLayerDown", resourceCulture);
            }
        }
        
        internal static string StatusDesc_NotPresent {
            get {
                return ResourceManager.GetString("StatusDesc_NotPresent", resourceCulture);
            }
        }
        
        internal static string StatusDesc_NotRunning {
            get {
                return ResourceManager.GetString("StatusDesc_NotRunning", resourceCulture);
            }
        }
        
        internal static string StatusDesc_Shutdown {
            get {
                return ResourceManager.GetString("StatusDesc_Shutdown", resourceCulture);
            }
        }
        
        internal static string StatusDesc_Testing {
            get {
                return ResourceManager.GetString("StatusDesc_Testing", resourceCulture);
            }
        }
        
        internal static string StatusDesc_Unknown {
            get {
                return ResourceManager.GetString("StatusDesc_Unknown", resourceCulture);
            }
        }
        
        internal static string StatusDesc_Unmanaged {
            get {
                return ResourceManager.GetString("StatusDesc_Unmanaged", resourceCulture);
            }
        }
        
        internal static string StatusDesc_Unplugged {
            get {
                return ResourceManager.GetString("StatusDesc_Unplugged", resourceCulture);
            }
        }
        
        internal static string StatusDesc_Unreachable {
            get {
                return ResourceManager.GetString("StatusDesc_Unreachable", resourceCulture);
            }
        }
        
        internal static string StatusDesc_Up {
            get {
                return ResourceManager.GetString("StatusDesc_Up", resourceCulture);
            }
        }
        
        internal static string StatusDesc_Warning {
            get {
                return ResourceManager.GetString("StatusDesc_Warning", resourceCulture);
            }
        }
    }
}
