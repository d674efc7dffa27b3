using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Licensing.Initialization
{
    /// <summary>
    /// Lists the installed modules from their manifests, the *.xml files in the Modules folder of
    /// the install path (ModuleName, ModuleVersion, ModuleLicenseName, ModuleLicenseVersion,
    /// DisplayShortName, LicenseTemplateId, RtmDate and LicenseFile elements).
    /// </summary>
    internal class ModuleInventory : IModuleInventory
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// An inventory that knows no module.
        /// </summary>
        public static readonly IModuleInventory Empty = new EmptyModuleInventory();

        protected virtual string ModulesPath => Path.Combine(OrionConfiguration.InstallPath, "Modules");

        public virtual IEnumerable<Entry> Modules()
        {
            if (!Directory.Exists(ModulesPath))
            {
                Log.Warn($"Modules folder '{ModulesPath}' does not exist; no module is installed.");
                yield break;
            }

            foreach (var file in Directory.GetFiles(ModulesPath, "*.xml"))
            {
                Entry entry = null;
                try
                {
                    entry = Read(file);
                }
                catch (Exception ex)
                {
                    Log.Warn($"Unable to read module manifest '{file}'.", ex);
                }

                if (entry != null)
                    yield return entry;
            }
        }

        private static Entry Read(string file)
        {
            var root = XDocument.Load(file).Root;
            string Value(string name) => root?.Descendants(name).FirstOrDefault()?.Value?.Trim();

            var name = Value("ModuleName");
            var licenseName = Value("ModuleLicenseName");
            var version = Value("ModuleVersion");
            var licenseVersion = int.TryParse(Value("ModuleLicenseVersion"), out var parsed)
                ? parsed
                : ModuleBusinessData.GetModuleLicenseVersion(licenseName ?? name, version);

            // A module without a licence version has nothing to be licensed by.
            if (licenseVersion == null)
                return null;

            var folder = Path.GetDirectoryName(file);
            return new Entry
            {
                Name = name,
                DisplayShortName = Value("DisplayShortName"),
                LicenseName = licenseName,
                LicenseVersion = licenseVersion.Value,
                LicenseTemplateId = int.TryParse(Value("LicenseTemplateId"), out var templateId) ? templateId : (int?)null,
                Version = Version.TryParse(version, out var moduleVersion) ? moduleVersion : null,
                RtmDate = DateTime.TryParse(Value("RtmDate"), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var rtm) ? rtm : (DateTime?)null,
                LicenseFiles = root.Descendants("LicenseFile").Select(x => Path.Combine(folder, x.Value.Trim())).ToArray()
            };
        }

        /// <summary>
        /// One installed module and the licence it is sold under.
        /// </summary>
        public class Entry
        {
            public string Name { get; set; }

            public string DisplayShortName { get; set; }

            public string LicenseName { get; set; }

            public int LicenseVersion { get; set; }

            public int? LicenseTemplateId { get; set; }

            public Version Version { get; set; }

            public DateTime? RtmDate { get; set; }

            public string[] LicenseFiles { get; set; }
        }

        private class EmptyModuleInventory : IModuleInventory
        {
            public IEnumerable<Entry> Modules() => Enumerable.Empty<Entry>();
        }
    }
}
