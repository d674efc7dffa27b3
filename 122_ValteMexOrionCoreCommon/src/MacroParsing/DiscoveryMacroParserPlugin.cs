/*
 * Resolves the single DiscoveredItems macro for an entity context, dispatching variable names
 * case-insensitively to strategy methods. ResolveMacros stores the context's SwisEntityContext in
 * a field that the strategies read, so they only work when called after it. DiscoveredItems runs
 * only for discovery-log entities. It queries the log's items, sorts them into groups by entity
 * type, and renders them as HTML or plain text using a configurable format of three '|'-separated
 * parts. HTML output is chosen when the OutputConfigurationContext requests HTML content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Net;
using System.Text;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Core.Models.MacroParsing;

namespace ValteMex.Orion.Core.Common.MacroParsing
{
    [Export(typeof(IMacroParserPlugin))]
    public class DiscoveryMacroParserPlugin : IMacroParserPlugin
    {
        private readonly Log log = new Log();
        /// <summary>
        /// Maps macro names to functions that return the value text. A null return means no result
        /// is added.
        /// </summary>
        private readonly Dictionary<string,Func<string>> strategies;
        private readonly IInformationServiceProxyCreator proxyCreator;

        /// <summary>
        /// Assigned at the start of ResolveMacros and read by DiscoveredItems.
        /// </summary>
        private SwisEntityContext context;

        public DiscoveryMacroParserPlugin()
        {
            proxyCreator = new SwisConnectionProxyCreator(() => new SwisConnectionProxyFactory(true).CreateConnection());
            
            strategies = new Dictionary<string, Func<string>>(StringComparer.OrdinalIgnoreCase);
            strategies["DiscoveredItems"] = DiscoveredItems;
        }

        #region Implementation of IMacroParserPlugin

        public string PluginID
        {
            get { return "Discovery"; }
        }

        public MacroContext Context { get; set; }

        public IEnumerable<MacroResult> ResolveMacros(IEnumerable<MacroVariable> variables)
        {
            // Context is dereferenced directly here. Without an entity context the method returns
            // null, unlike the empty list returned in other cases.
            context = Context.GetData<SwisEntityContext>();
            if(context == null)
            {
                return null;
            }
            List<MacroResult> result = new List<MacroResult>();

            foreach(MacroVariable variable in variables)
            {
                try
                {
                    Func<string> strategy;
                    // Unknown names are logged at info level and skipped. An empty string from a
                    // strategy is still added as a result.
                    if(strategies.TryGetValue(variable.PropertyName, out strategy))
                    {
                        string value = strategy();
                        if(value != null)
                        {
                            result.Add(new MacroResult
                            {
                                PropertyName = variable.PropertyName,
                                Format = variable.Format,
                                PropertyValue = value
                            });
                        }
                    }
                    else
                    {
                        log.InfoFormat("Couldn't resolve macros variable '{0}' pluginID '{1}' format '{2}'",
                            variable.PropertyName, PluginID, variable.Format);
                    }
                }
                catch(Exception ex)
                {
                    // A failing strategy is logged, and the loop continues with the next variable.
                    string message = string.Format("Couldn't resolve macros variable '{0}' pluginID '{1}' format '{2}'",
                                                   variable.PropertyName, PluginID, variable.Format);
                    log.Error(message, ex);
                }
            }
            return result;
        }

        /// <summary>
        /// Because this is an iterator, the ArgumentNullException is raised only when enumeration
        /// starts, not at the call.
        /// </summary>
        public IEnumerable<MacroDefinition> GetAvailableMacroVariables(MacroContext macroContext)
        {
            if (macroContext == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (macroContext.GetData<SwisEntityContext>() != null)
            {
                yield return new MacroDefinition("DiscoveredItems", Resources.DiscoveryMacros_DiscoveredItems, "String", "Default");
            }
        }

        #endregion

        public string DiscoveredItems()
        {
            // Other entity types get an empty string, which ResolveMacros still reports as a
            // value.
            if (context.EntityType != "Orion.DiscoveryLogs")
            {
                return string.Empty;
            }
            string[] format;
            bool isHtml;
            StringBuilder result = new StringBuilder();

            try
            {
                OutputConfigurationContext outputContext = Context.GetData<OutputConfigurationContext>();
                isHtml = outputContext != null && outputContext.ContentType == OutputContentType.HTML;
                // After the split, format[0] opens a group with the group name, format[1] renders
                // an item with {0} as the name and {1} as the URL, and format[2] closes the group.
                // The code reads all three indices.
                format = (isHtml
                    ? ConfigurationHelper.GetString("DiscoveryLogsMacroFormatHtml", "<h4>{0}</h4><ul>\n|<li><a href='{1}'>{0}</a></li>\n|</ul>\n")
                    : ConfigurationHelper.GetString("DiscoveryLogsMacroFormatText", "{0}:\r\n|- {0}\r\n|\r\n")).Split('|');
            }
            catch(Exception ex)
            {
                log.Error("Error reading DiscoveredItems macro format settings", ex);
                return string.Empty;
            }

            // Nodes are sorted first, then by entity name and display name, which keeps each
            // type's items together. The grouping loop below relies on this, because it only
            // detects changes between consecutive rows.
            const string query = @"-- DiscoveryMacroParserPlugin.DiscoveredItems()
SELECT m.DisplayNamePlural AS [Group], d.DisplayName AS [DisplayName], d.NetObjectID AS [NetObjectID]
FROM Orion.DiscoveryLogs dl
INNER JOIN Orion.DiscoveryLogItems d ON dl.BatchID=d.BatchID
INNER JOIN Metadata.Entity m ON m.FullName=d.EntityType
WHERE dl.Uri=@Uri 
ORDER BY CASE WHEN d.EntityType='Orion.Nodes' THEN 0 ELSE 1 END, m.Name, d.DisplayName";

            using (var proxy = proxyCreator.Create())
            {
                DataTable tableResult = proxy.Query(query, new Dictionary<string, object> { { "Uri", context.EntityUri } });
                // A null value means no group has been opened yet.
                string prevGroupName = null;
                foreach (DataRow row in tableResult.Rows)
                {
                    // For example, rows Nodes/A, Nodes/B and Volumes/C in text mode produce
                    // "Nodes:\r\n- A\r\n- B\r\n\r\nVolumes:\r\n- C\r\n\r\n".
                    if (row["Group"].ToString() != prevGroupName)
                    {
                        if (prevGroupName != null)
                        {
                            result.AppendFormat(format[2], EncodeForOutput(prevGroupName, isHtml));
                        }
                        prevGroupName = row["Group"].ToString();
                        result.AppendFormat(format[0], EncodeForOutput(prevGroupName, isHtml));
                    }
                    // In HTML mode the URL is HTML-encoded along with the name before it is placed
                    // in the link.
                    string url = MacroParserPluginHelper.WebSiteAddress + "/Orion/View.aspx?NetObject="
                                 + row["NetObjectID"];
                    result.AppendFormat(format[1], EncodeForOutput(row["DisplayName"].ToString(), isHtml), EncodeForOutput(url, isHtml));
                }
                // This closes the last open group. When there are no rows, nothing is appended and
                // an empty string is returned.
                if (prevGroupName != null)
                {
                    result.AppendFormat(format[2], EncodeForOutput(prevGroupName, isHtml));
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Only HTML output is encoded. Plain text passes through unchanged.
        /// </summary>
        private static string EncodeForOutput(string value, bool isHtml)
        {
            return isHtml ? WebUtility.HtmlEncode(value) : value;
        }
    }

}
