/*
 * Shared helpers for macro parsing: they build the Orion server's public web address, list the
 * macro variables an SWIS entity offers, and prefix details-page URLs with that address.
 * GetAvailableMacroVariables gathers the entity's own applicable properties and adds
 * previous-value macros for properties with update events. It then appends the macros from
 * GetApplicableLinkedMacroVariables for properties of single-valued linked entities. Both methods
 * filter with IsPropertyApplicableForAlerting and name types with GetMacroOutputDataType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Configuration;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Core.Models.MacroParsing;

namespace ValteMex.Orion.Core.Common.MacroParsing
{
    /// <summary>
    /// Helper methods for macro parser plugins.
    /// </summary>
    public static class MacroParserPluginHelper
    {
        /// <summary>
        /// Metadata key whose value is copied into each MacroDefinition; a property without it
        /// contributes an empty string.
        /// </summary>
        private const string ApplicationTypeMetadataKey = "applicationType";
        private static readonly Log log = new Log();

        /// <summary>
        /// Returns the website address of Orion web server.
        /// </summary>
        private static string webSiteAddress = WebsitesDAL.GetSiteAddressWithProtocol();

        /// <summary>
        /// Composes website address from the web server FQDN, or returns webAddress when no FQDN is given.
        /// </summary>
        internal static string ComposeWebSiteAddress(string webAddress, string orionWebServerFQDN, string scheme, int port)
        {
            if (!string.IsNullOrEmpty(orionWebServerFQDN))
            {
                return string.Format("{0}://{1}:{2}", scheme, orionWebServerFQDN, port);
            }
            else
            {
                return webAddress;
            }
        }

        public static string WebSiteAddress
        {
            get
            {
                // Starts from the address captured when the class was initialized and is replaced
                // only when the configured setting parses.
                string userWebAddress = webSiteAddress;

                try
                {
                    // Any other exception, including one thrown while reading the setting, is
                    // swallowed by the outer catch, and the stored address is returned.
                    string address = WebSettingsDAL.Get("Web-OrionWebServerAddress");
                    try
                    {
                        UriBuilder uriBuilder = new UriBuilder(address);
                        string orionWebServerFQDN = uriBuilder.Host;
                        userWebAddress = ComposeWebSiteAddress(webSiteAddress, orionWebServerFQDN, uriBuilder.Scheme, uriBuilder.Port);
                    }
                    catch (UriFormatException)
                    {
                        log.WarnFormat("User defined web server address '{0}' is not in correct format.", address);
                    }
                    catch (ArgumentNullException)
                    {
                        log.Warn("User defined web server address is null.");
                    }
                }
                catch
                {
                }

                return userWebAddress;
            }
        }

        /// <summary>
        /// Both arguments must be non-null. Macros come out in a fixed order: the Caption pair
        /// (only for alerting on Orion.Nodes), then each applicable own property followed by its
        /// previous-value macro if it has one, then the linked-entity macros, all in one fully
        /// built list.
        /// </summary>
        public static IEnumerable<MacroDefinition> GetAvailableMacroVariables(string entityType, SwisSchemaProvider schemaProvider, bool includeAlertingMacros = false)
        {
            if (entityType == null)
            {
                throw new ArgumentNullException("entityType");
            }

            if (schemaProvider == null)
            {
                throw new ArgumentNullException("schemaProvider");
            }

            using (new SwisSchemaScope())
            {
                SwisEntity swisEntity = schemaProvider.GetEntity(entityType);
                // Where is deferred, so this filter, and any FormatException that bool.Parse
                // throws inside it, runs during the foreach below, still within the schema scope.
                var properties = swisEntity.Properties.Where(f => IsPropertyApplicableForAlerting(f.Value));

                var macros = new List<MacroDefinition>();

                // Caption is added by hand, using the entity's display name as its category. The
                // second macro is its previous-value form, titled from the previous-value title
                // and filed in the previous-values category.
                if (includeAlertingMacros && swisEntity.FullName.Equals("Orion.Nodes", StringComparison.OrdinalIgnoreCase))
                {
                    macros.Add(new MacroDefinition("Caption", Resources.WEBJS_AK0_72, "String", swisEntity.DisplayName));
                    macros.Add(new MacroDefinition(SwisConstants.GetPropertyPreviousValueName("Caption"),
                        string.Format(Resources.LIBCODE_VL0_24, Resources.WEBJS_AK0_72, Resources.SwisEntityMacros_PreviousValueTitle), "String", Resources.SwisEntityMacros_PreviousValuesCategory));
                }

                foreach (var propertyMetadata in properties)
                {
                    var property = propertyMetadata.Value;
                    var macroOutputDataType = GetMacroOutputDataType(property);
                    macros.Add(MacroDefinition.CreateMacroDefinition(propertyMetadata.Key, property.DisplayName, macroOutputDataType, swisEntity.DisplayName,
                        propertyMetadata.Value.GetMetadata(ApplicationTypeMetadataKey, string.Empty), propertyMetadata.Value.Units));
                    // A property whose Events text contains "u" also gets a previous-value macro,
                    // grouped under the previous-values category instead of the entity's name.
                    if (!String.IsNullOrEmpty(propertyMetadata.Value.Events) && propertyMetadata.Value.Events.Contains("u"))
                    {
                        macros.Add(MacroDefinition.CreateMacroDefinition(SwisConstants.GetPropertyPreviousValueName(propertyMetadata.Key),
                        string.Format(Resources.LIBCODE_VL0_24, property.DisplayName, Resources.SwisEntityMacros_PreviousValueTitle), macroOutputDataType,
                            Resources.SwisEntityMacros_PreviousValuesCategory, propertyMetadata.Value.GetMetadata(ApplicationTypeMetadataKey, string.Empty), propertyMetadata.Value.Units));
                    }
                }

                IEnumerable<MacroDefinition> linkedMacroVariables = GetApplicableLinkedMacroVariables(schemaProvider, entityType);
                macros.AddRange(linkedMacroVariables);
                return macros;
            }
        }

        /// <summary>
        /// Finds relations from entityType and keeps the links that GetMostRankedLinks returns.
        /// Each linked entity's applicable properties become macros named
        /// "navigationPath.propertyName", titled with the property and entity display names and
        /// grouped by the linked entity.
        /// </summary>
        public static IEnumerable<MacroDefinition> GetApplicableLinkedMacroVariables(SwisSchemaProvider schemaProvider, string entityType)
        {
            //we should avoid navigable props only because of structures and expandable props
            var linkedEntities = schemaProvider.GetRelations(entityType, null, (n) =>
            {
                // A path with no items passes as it is. A path whose last step can reach many
                // targets, or has no display name, is skipped while the search continues past it.
                if (n.NavigationPathItems.Any())
                {
                    var last = n.NavigationPathItems.Last();
                    //we should not allow any multi-value navigational properties as linked
                    if (last.TargetCardinality.Max == SwisCardinalityType.Many || string.IsNullOrWhiteSpace(last.DisplayName))
                    {
                        return BreakSearchResult.SkipThisAndContinue;
                    }
                }

                return BreakSearchResult.Continue;
            }).GetMostRankedLinks();

            var macros = new List<MacroDefinition>();

            foreach (var entityLink in linkedEntities)
            {
                macros.AddRange(entityLink.Entity.Properties.Values.Where(IsPropertyApplicableForAlerting)
                    .Select(p => MacroDefinition.CreateMacroDefinition(string.Format("{0}.{1}", entityLink.NavigationPath, p.Name),
                        string.Format(Resources.LIBCODE_VL0_24, p.DisplayName, entityLink.Entity.DisplayName), GetMacroOutputDataType(p), entityLink.Entity.DisplayName,
                        p.GetMetadata(ApplicationTypeMetadataKey, string.Empty), p.Units)));
            }

            return macros;
        }

        /// <summary>
        /// Maps a property's CLR type name to a macro type name. Integer types give "Int", except a
        /// property named Status in any casing, which gives "OrionStatus". System.Double also gives
        /// "Int", and string arrays and any unlisted type give "String".
        /// </summary>
        public static string GetMacroOutputDataType(SwisProperty property)
        {
            switch (property.DataType)
            {
                case "System.String":
                    return "String";
                case "System.Boolean":
                    return "Boolean";
                case "System.String[]":
                    return "String";
                case "System.Int16":
                case "System.Int32":
                case "System.Int64":
                    return property.Name.Equals("Status", StringComparison.OrdinalIgnoreCase) ? "OrionStatus" : "Int";
                case "System.DateTime":
                    return "DateTime";
                case "System.Double":
                    return "Int";
                default:
                    return "String";
            }
        }

        /// <summary>
        /// Wraps each dot-separated segment in brackets, e.g. "Node.Interfaces" becomes
        /// "[Node].[Interfaces]"; a null path throws NullReferenceException from Replace.
        /// </summary>
        public static string EscapeNavigationPath(string originalNavPath)
        {
            return string.Format("[{0}]", originalNavPath.Replace(".", "].["));
        }

        public static void ResolveDetailsPageUrls(IEnumerable<MacroResult> macroResults)
        {
            // SWQL returns URL without a server name, thus server name must be constructed here
            var detailsUrlMacros = macroResults.Where(r => r.PropertyName.EndsWith("DetailsUrl"));
            foreach (var macro in detailsUrlMacros)
            {
                macro.PropertyValue = string.IsNullOrEmpty(macro.PropertyValue)
                    ? string.Empty
                    : string.Format("{0}{1}", WebSiteAddress, macro.PropertyValue);
            }
        }

        /// <summary>
        /// An "alerting" metadata value takes precedence over "reporting"; with neither, the
        /// property starts as applicable. Either value goes through bool.Parse, so anything other
        /// than "true" or "false" (ignoring case and surrounding whitespace) throws
        /// FormatException.
        /// </summary>
        private static bool IsPropertyApplicableForAlerting(SwisProperty property)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            // backward compatibility (for properties without 'alerting' metadata) with alerting macros we rely on 'reporting' metadata
            bool isApplicable = true;
            string metadataValue;
            if (property.Metadata.TryGetValue("alerting", out metadataValue))
            {
                isApplicable = bool.Parse(metadataValue);
            }
            else if (property.Metadata.TryGetValue("reporting", out metadataValue))
            {
                isApplicable = bool.Parse(metadataValue);
            }

            // property:
            // 1. "reportable",
            // 2. non-navigable (for better performance, we support traversal of single relationship on one level)
            // 3. non-system internal
            // 4. doesn't contain multiple values
            isApplicable = isApplicable && property.IsPublished
                           && !property.IsNavigable
                           && !string.IsNullOrEmpty(property.DisplayName)
                           && !property.DataType.Equals("System.String[]");

            return isApplicable;
        }
    }
}
