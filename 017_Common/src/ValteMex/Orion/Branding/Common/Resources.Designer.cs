#pragma warning disable SA1600
namespace ValteMex.Orion.Branding.Common
{
  
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public static class Resources {
        
        private static readonly global::System.Lazy<BrandingResourceManager> _resourceManager = new global::System.Lazy<BrandingResourceManager>(() => BrandingResourceManager.Instance());
  
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static BrandingResourceManager ResourceManager {
            get {
                return _resourceManager.Value;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture { get; set; }
        
        /// <summary>
        ///   Looks up a localized string similar to the commercial agreement URL.
        /// </summary>
        public static string BrandingComLocUrl {
            get {
                return ResourceManager.GetString("BrandingComLocUrl", Culture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to the EULA URL.
        /// </summary>
        public static string BrandingEulaUrl {
            get {
                return ResourceManager.GetString("BrandingEulaUrl", Culture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ValteMex Platform.
        /// </summary>
        public static string GettingStartedProductName {
            get {
                return ResourceManager.GetString("GettingStartedProductName", Culture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ValteMex Orion Logo.
        /// </summary>
        public static string LogoAlt {
            get {
                return ResourceManager.GetString("LogoAlt", Culture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ValteMex Platform.
        /// </summary>
        public static string PlatformString {
            get {
                return ResourceManager.GetString("PlatformString", Culture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ValteMex.
        /// </summary>
        public static string ValteMex {
            get {
                return ResourceManager.GetString("ValteMex", Culture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ValteMex Platform.
        /// </summary>
        public static string ReportFooterString {
            get {
                return ResourceManager.GetString("ReportFooterString", Culture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ValteMex Platform.
        /// </summary>
        public static string TranslatedFooterString {
            get {
                return ResourceManager.GetString("TranslatedFooterString", Culture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ValteMex {0} Client.
        /// </summary>
        public static string ClientApp_Title {
            get {
                return ResourceManager.GetString("ClientApp_Title", Culture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ValteMex Platform.
        /// </summary>
        public static string PlatformFooterString {
            get {
                return ResourceManager.GetString("PlatformFooterString", Culture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ValteMex Observability.
        /// </summary>
        public static string ValteMex_Observability {
            get {
                return ResourceManager.GetString("ValteMex Observability", Culture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ValteMex Platform.
        /// </summary>
        public static string ValteMex_Platform {
            get {
                return ResourceManager.GetString("ValteMex Platform", Culture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ValteMex Platform.
        /// </summary>
        public static string BrandingName {
            get {
                return ResourceManager.GetString("BrandingName", Culture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hybrid Cloud Observability.
        /// </summary>
        public static string Hybrid_Cloud_Observability {
            get {
                return ResourceManager.GetString("Hybrid Cloud Observability", Culture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ValteMex Hybrid Cloud Observability.
        /// </summary>
        public static string ValteMex_Hybrid_Cloud_Observability {
            get {
                return ResourceManager.GetString("ValteMex Hybrid Cloud Observability", Culture);
            }
        }
    }
}
#pragma warning restore SA1600
