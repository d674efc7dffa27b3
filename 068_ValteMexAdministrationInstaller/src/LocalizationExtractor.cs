/*
 * Builds JSON objects of localized strings. For a language, it reads up to three XML resources,
 * takes name/value pairs from their data elements and merges them into one dictionary. The
 * branding variant instead returns every resource of the configured branding version. Both return
 * "{}" when nothing is found.
 */
using Newtonsoft.Json;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Installer.Utils.Resources;
using ValteMex.Orion.Branding.Common;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ValteMex.Administration.Installer
{
    public static class LocalizationExtractor
    {
        public const string DefaultLanguage = "en";
        internal const string EmptyDict = "{}";
        private const string InstallerResourceTemplate = "messages_{0}";
        private const string CuResourceTemplate = "centralized-upgrade-messages_{0}";
        private const string NovaResourceTemplate = "nova-bits-messages_{0}";

        public static string GetKeyValuePairsJson(string language, IResourceProvider resourceProvider)
        {
            var resultDic = new Dictionary<string, string>();

            // Merge order is installer, centralized upgrade, then Nova, and a later resource
            // overwrites an earlier one on the same key. For example, a key present in both
            // messages_de and nova-bits-messages_de takes the Nova value.
            var possibleDicNames = new[]
            {
                string.Format(InstallerResourceTemplate, language),
                string.Format(CuResourceTemplate, language),
                string.Format(NovaResourceTemplate, language)
            };

            foreach (var possibleDicName in possibleDicNames)
            {
                string content = resourceProvider.GetStringOrNull(possibleDicName);
                // A missing or empty resource is skipped, so a language without CU or Nova files
                // still returns its installer strings.
                if (string.IsNullOrEmpty(content))
                {
                    continue;
                }

                IDictionary<string, string> keyPairs = ParseFileContent(content);
                MergeKeyPairs(resultDic, keyPairs);
            }

            return SerializeIntoJson(resultDic);
        }

        public static string GetKeyValuePairsJsonBranding(IOptions installerOptions)
        {
            // Missing options or a missing branding version give "{}".
            if (installerOptions != null && installerOptions.BrandingVersion != null)
            {
                return SerializeIntoJson(BrandingResourceManager
                    .Instance(installerOptions.BrandingVersion).GetAllResources().ToDictionary(res => res.Key, res => res.Value));
            }
            return EmptyDict;
        }

        private static string SerializeIntoJson(Dictionary<string, string> resultDic)
        {
            return resultDic.Count == 0 ? EmptyDict : JsonConvert.SerializeObject(resultDic);
        }

        private static void MergeKeyPairs(Dictionary<string, string> resultDic, IDictionary<string, string> keyPairs)
        {
            foreach (var keyPair in keyPairs)
            {
                resultDic[keyPair.Key] = keyPair.Value;
            }
        }

        private static IDictionary<string, string> ParseFileContent(string content)
        {
            // Keeps only data elements with a non-blank value child; repeated names within one
            // resource keep the last value.
            IEnumerable<XElement> dataElements = XElement.Parse(content).Descendants("data")
                .Where(p => p.Element("value") != null && !string.IsNullOrWhiteSpace(p.Element("value").Value));
            var result = new Dictionary<string, string>();

            foreach (XElement dataElement in dataElements)
            {
                result[dataElement.Attribute("name").Value] = dataElement.Element("value").Value;
            }

            return result;
        }
    }
}
