#pragma warning disable // Generated file, don't want to edit.
#nullable disable warnings
namespace ValteMex.Interfaces.Discovery.Strings {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ValteMex.Interfaces.Discovery.Strings.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ALERT_CannedAlert_LogTitle_LM0_1 {
            get {
                return ResourceManager.GetString("ALERT_CannedAlert_LogTitle_LM0_1", resourceCulture);
            }
        }
        
        public static string ALERT_CannedAlertDescription_LM0_1 {
            get {
                return ResourceManager.GetString("ALERT_CannedAlertDescription_LM0_1", resourceCulture);
            }
        }
        
        public static string ALERT_CannedAlertMessage_LM0_1 {
            get {
                return ResourceManager.GetString("ALERT_CannedAlertMessage_LM0_1", resourceCulture);
            }
        }
        
        public static string ALERT_CannedAlertName_LM0_1 {
            get {
                return ResourceManager.GetString("ALERT_CannedAlertName_LM0_1", resourceCulture);
            }
        }
        
        public static string DataFormatter_DuplexMode_DisplayName_LM0_1 {
            get {
                return ResourceManager.GetString("DataFormatter_DuplexMode_DisplayName_LM0_1", resourceCulture);
            }
        }
        
        public static string DataFormatter_DuplexMode_Full_LM0_1 {
            get {
                return ResourceManager.GetString("DataFormatter_DuplexMode_Full_LM0_1", resourceCulture);
            }
        }
        
        public static string DataFormatter_DuplexMode_Half_LM0_1 {
            get {
                return ResourceManager.GetString("DataFormatter_DuplexMode_Half_LM0_1", resourceCulture);
            }
        }
        
        public static string DataFormatter_DuplexMode_Unknown_LM0_1 {
            get {
                return ResourceManager.GetString("DataFormatter_DuplexMode_Unknown_LM0_1", resourceCulture);
            }
        }
        
        public static string DataFormatter_DuplexMode_Unsupported_LM0_1 {
            get {
                return ResourceManager.GetString("DataFormatter_DuplexMode_Unsupported_LM0_1", resourceCulture);
            }
        }
        
        public static string DuplexModeStatus_Full {
            get {
                return ResourceManager.GetString("DuplexModeStatus_Full", resourceCulture);
            }
        }
        
        public static string DuplexModeStatus_Half {
            get {
                return ResourceManager.GetString("DuplexModeStatus_Half", resourceCulture);
            }
        }
        
        public static string DuplexModeStatus_Mismatch {
            get {
                return ResourceManager.GetString("DuplexModeStatus_Mismatch", resourceCulture);
            }
        }
        
        public static string DuplexModeStatus_Unknown {
            get {
                return ResourceManager.GetString("DuplexModeStatus_Unknown", resourceCulture);
            }
        }
        
        public static string INTERFACESDIAGNCFGDATA_MP1_1 {
            get {
                return ResourceManager.GetString("INTERFACESDIAGNCFGDATA_MP1_1", resourceCulture);
            }
        }
        
        public static string INTERFACESFILTERING_MZ0_43 {
            get {
                return ResourceManager.GetString("INTERFACESFILTERING_MZ0_43", resourceCulture);
            }
        }
        
        public static string INTERFACESFILTERING_MZ0_44 {
            get {
                return ResourceManager.GetString("INTERFACESFILTERING_MZ0_44", resourceCulture);
            }
        }
        
        public static string INTERFACESFILTERING_MZ0_46 {
            get {
                return ResourceManager.GetString("INTERFACESFILTERING_MZ0_46", resourceCulture);
            }
        }
        
        public static string INTERFACESFILTERING_MZ0_47 {
            get {
                return ResourceManager.GetString("INTERFACESFILTERING_MZ0_47", resourceCulture);
            }
        }
        
        public static string INTERFACESFILTERING_MZ0_60 {
            get {
                return ResourceManager.GetString("INTERFACESFILTERING_MZ0_60", resourceCulture);
            }
        }
        
        public static string NPMDIAGNCFGDATA_DiscoveredInterfacesPortTypes {
            get {
                return ResourceManager.GetString("NPMDIAGNCFGDATA_DiscoveredInterfacesPortTypes", resourceCulture);
            }
        }
        
        public static string NPMDIAGNCFGDATA_MP0_1 {
            get {
                return ResourceManager.GetString("NPMDIAGNCFGDATA_MP0_1", resourceCulture);
            }
        }
        
        public static string NPMDIAGNCFGDATA_ZB0_10 {
            get {
                return ResourceManager.GetString("NPMDIAGNCFGDATA_ZB0_10", resourceCulture);
            }
        }
        
        public static string NPMLIBCODE_LF0_13 {
            get {
                return ResourceManager.GetString("NPMLIBCODE_LF0_13", resourceCulture);
            }
        }
        
        public static string NPMLIBCODE_TM0_16 {
            get {
                return ResourceManager.GetString("NPMLIBCODE_TM0_16", resourceCulture);
            }
        }
        
        public static string NPMLIBCODE_TM0_17 {
            get {
                return ResourceManager.GetString("NPMLIBCODE_TM0_17", resourceCulture);
            }
        }
        
        public static string NPMLIBCODE_TM0_18 {
            get {
                return ResourceManager.GetString("NPMLIBCODE_TM0_18", resourceCulture);
            }
        }
    }
}
