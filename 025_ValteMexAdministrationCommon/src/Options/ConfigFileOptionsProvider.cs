/*
 * Reads installer options from a silent-install XML document. Each child element of
 * SilentConfig/InstallerConfiguration becomes a key/value pair if its name is on a fixed
 * allow-list and its text is not empty. The constructor checks that the document is not null,
 * builds the dictionary through XPath and copies its entries into Values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Common.Options
{
    public class ConfigFileOptionsProvider : OptionsProviderBase
    {
        /// <summary>
        /// The path is evaluated from the document root, and the wildcard selects each child
        /// element of InstallerConfiguration.
        /// </summary>
        private const string InstallerXPath = "SilentConfig/InstallerConfiguration/*";
        /// <summary>
        /// Element names are matched without regard to case, so &lt;installpath&gt; is accepted and
        /// stored under the name as written.
        /// </summary>
        private readonly HashSet<string> supportedConfigFileKeys = new HashSet<string>(new[]
        {
            "InstallPath",
            "ProductsToInstall",
            "AdvancedInstallMode",
            "SkipConfigurationWizardRun",
            "Products",
            "Components",
            "CatalogStage",
            "ProductStage",
            "MainPollerHostname",
            "ServerType",
            "IsStandby",
            "WebConsoleUserName",
            "WebConsolePassword",
            "AdditionalFeatures",
            "RegForm",
            "AllowUpgradeFromLegacyOrion",
        }, StringComparer.InvariantCultureIgnoreCase);

        public ConfigFileOptionsProvider(XDocument configurationFile)
        {
            Require.NotNull(configurationFile, nameof(configurationFile));
            ReadInstallerOptions(configurationFile);
        }

        private void ReadInstallerOptions(XDocument configurationFile)
        {
            var options = ReadOptions(configurationFile);

            foreach (var pair in options)
            {
                Values.Add(pair);
            }
        }

        private Dictionary<string, string> ReadOptions(XDocument configurationFile)
        {
            // Two allowed elements whose names differ only in case make ToDictionary throw
            // ArgumentException; elements with empty text are dropped before that step.
            return configurationFile
                .XPathSelectElements(InstallerXPath)
                .ToArray()
                .Where(IsSupported)
                .Select(element => new { key = element.Name.ToString(), value = element.Value })
                .Where(entry => !string.IsNullOrEmpty(entry.value))
                .ToDictionary(
                    entry => entry.key,
                    entry => entry.value,
                    StringComparer.InvariantCultureIgnoreCase);
        }

        private bool IsSupported(XElement element)
        {
            var name = element.Name.ToString();
            return this.supportedConfigFileKeys.Contains(name);
        }
    }
}
