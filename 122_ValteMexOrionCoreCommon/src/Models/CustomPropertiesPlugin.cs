/*
 * Builds a CustomPropertiesPlugin from an XML element by reading its CustomPropertyUsages child.
 * Load collects the text of each EntitySupportingUsages element and hands each CustomPropertyUsage
 * element to ParseCustomPropertyUsage. Label and HelpText are run through token substitution with
 * deferrals, and element names are matched by local name only, so any namespace is accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.i18n;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [DataContract(Name = "CustomPropertiesPlugin", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class CustomPropertiesPlugin
    {
        public const string CustomPropertiesPluginRootXmlTag = "CustomPropertiesPlugin";

        private static readonly Log _log = new Log();

        /// <summary>
        /// Both lists are created here so that Load can add to them directly, and a plugin with no
        /// usages still has empty lists rather than null.
        /// </summary>
        public CustomPropertiesPlugin()
        {
            EntitiesSupportingCustomPropertyUsages = new List<string>();
            CustomPropertyUsages = new List<CustomPropertyUsage>();
        }

        [DataMember]
        public List<string> EntitiesSupportingCustomPropertyUsages { get; set; }

        [DataMember]
        public IList<CustomPropertyUsage> CustomPropertyUsages { get; set; }

        public static CustomPropertiesPlugin Load(XElement root)
        {
            var customPropertyContainer = new CustomPropertiesPlugin();

            var usages = root.Elements().FirstOrDefault(x => x.Name.LocalName == "CustomPropertyUsages");
            // Without a CustomPropertyUsages child the result is an empty plugin, not an error.
            if (usages != null)
            {
                foreach (var supportingUsage in usages.Elements().Where(x => x.Name.LocalName == "EntitySupportingUsages"))
                {
                    customPropertyContainer.EntitiesSupportingCustomPropertyUsages.Add((string)supportingUsage);
                }

                foreach (var customPropertyUsageElement in usages.Elements().Where(x => x.Name.LocalName == "CustomPropertyUsage"))
                {
                    // Each usage is parsed under its own try. A malformed element is logged as a
                    // warning and skipped while the rest still load.
                    try
                    {
                        customPropertyContainer.CustomPropertyUsages.Add(ParseCustomPropertyUsage(customPropertyUsageElement));
                    }
                    catch (Exception ex)
                    {
                        _log.Warn("Unable to read custom property usage from element CustomPropertyUsage", ex);
                    }
                }
            }

            return customPropertyContainer;
        }

        internal static CustomPropertyUsage ParseCustomPropertyUsage(XElement usageElement)
        {
            if (usageElement == null)
                throw new ArgumentNullException("usageElement");

            var usage = new CustomPropertyUsage();

            // The explicit string cast of a missing element yields null, so an absent Name leaves
            // Name null.
            usage.Name = (string)usageElement.Elements().FirstOrDefault(x => x.Name.LocalName == "Name");
            usage.Label = TokenSubstitution.ParseWithDeferrals((string)usageElement.Elements().FirstOrDefault(x => x.Name.LocalName == "Label"));

            var helpText = usageElement.Elements().FirstOrDefault(x => x.Name.LocalName == "HelpText");
            // HelpText is assigned only when the element exists; otherwise it keeps its default.
            if (helpText != null)
            {
                usage.HelpText = TokenSubstitution.ParseWithDeferrals((string)helpText);
            }

            // Descendants matches CompatibleEntity at any depth, for example inside a wrapper
            // element, and keeps the text of each match in document order.
            usage.CompatibleEntitites = usageElement.Descendants().Where(x=>x.Name.LocalName == "CompatibleEntity").Select(x=>(string)x).ToList();

            return usage;
        }
    }
}
