using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using ValteMex.Orion.Branding;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Branding.Common
{
    /// <summary> 
    /// Class that represents the ResourceManager for branding resources.
    /// This represents a singleton, calling the Instance() will always return the
    /// same instance.
    /// </summary>
    public class BrandingResourceManager : ResourceManager
    {
        private static readonly Lazy<BrandingResourceManager> lazy =
            new Lazy<BrandingResourceManager>(() => new BrandingResourceManager(_brandingVersion));
        private static string _brandingVersion = null;
        private ResourceManager resourceManager;
        private readonly BrandingResourceTypeProvider brandingResourceAssemblyProvider;

        public static BrandingResourceManager Instance(string brandingVersion = null)
        {
            if (brandingVersion == null)
            {
                // Without a brand name the first call decides the brand; the factory reads
                // _brandingVersion, so a brand passed before first use is taken instead of the
                // settings.
                return lazy.Value;
            }

            // Stored before creation so the Lazy factory picks it up when this call is the one
            // that builds the instance.
            _brandingVersion = brandingVersion;

            // if branding is set externally, override resource manager with this value
            if (lazy.IsValueCreated)
            {
                // The instance already exists, so its resource manager is rebuilt for the new
                // brand; every holder of the singleton sees the change.
                lazy.Value.OverrideBrandingName(brandingVersion);
            }

            return lazy.Value;
        }

        /// <summary>
        /// Main “real” constructor for the class, contains all the logic to 
        /// get the singleton drawn, initializes the underlying ResourceManager 
        /// with the specific Type (so that the calling assembly 
        /// contains the embedded/compiled resx, and not this assembly).
        /// </summary>
        private BrandingResourceManager(string brandingVersion)
        {
            brandingResourceAssemblyProvider = new BrandingResourceTypeProvider();
            _brandingVersion = brandingVersion == null ? RetrieveBrandNameFromSettings() : brandingVersion;

            ReloadResourceManager();
        }

        internal void OverrideBrandingName(string brandingVersion)
        {
            _brandingVersion = brandingVersion;

            ReloadResourceManager();
        }

        /// <summary>
        /// Reimplementation of base class GetString.  Gets the value for
        /// the specified resource Id from the resources of the current brand,
        /// falling back to the default branding resources.
        /// </summary> 
        public override string GetString(string key, CultureInfo culture)
        {
            // A null from the active brand's resources (key absent) falls back to the default
            // brand's lookup, so a brand resx needs to hold only the keys it changes.
            return resourceManager.GetString(key, culture) ?? ValteMex.Orion.Branding.Resources.ResourceManager.GetString(key, culture);
        }

        /// <summary>
        /// Not a base class override. Gets all resources of the current culture,
        /// with underscores in the keys replaced by spaces.
        /// </summary>
        public IDictionary<string, string> GetAllResources()
        {
            // Covers only the active brand's set for the current culture with parent fallback;
            // default-brand keys missing there are not merged in. Two keys differing only by
            // underscore versus space make ToDictionary throw.
            return resourceManager.GetResourceSet(CultureInfo.CurrentCulture, true, true)
                .Cast<System.Collections.DictionaryEntry>()
                .ToDictionary(r => r.Key.ToString().Replace("_", " "), r => r.Value.ToString());
        }

        private void ReloadResourceManager()
        {
            var brandingResourceAssembly = brandingResourceAssemblyProvider.GetResourceTypeObjectByBrand(_brandingVersion);

            resourceManager = new ResourceManager(brandingResourceAssembly);
        }

        private string RetrieveBrandNameFromSettings()
        {
            string brandingSettings;

            try
            {
                // Any exception from the registry read falls back to the web settings value.
                brandingSettings = RegistrySettings.GetBrandingVersion();
            }
            catch (Exception)
            {
                // old Orion does not contain this setting
                brandingSettings = ValteMex.Orion.Core.Common.WebSettingsDAL.Get("Branding-Version");
            }

            // A null from both sources selects the default brand.
            return brandingSettings ?? "ValteMex";
        }
    }

    internal class BrandingResourceTypeProvider 
    {
        public Type GetResourceTypeObjectByBrand(string brandName)
        {
            // Comparison is case-insensitive; any other name, including the default, maps to the
            // default resource type. A null name throws here.
            if (brandName.ToLowerInvariant() == "aldadex")
            {
                return typeof(ALDADEX.Orion.Branding.Resources);
            }

            // fallback to the default resx type for other branding versions
            return typeof(ValteMex.Orion.Branding.Resources);
        }
    }
}
