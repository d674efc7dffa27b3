/*
 * Resolves each macro variable by treating its PropertyName as a complete SWQL query. Every query
 * runs through one proxy opened for the whole call, and the first column of the first row becomes
 * the value. The plugin offers no macro definitions of its own, so GetAvailableMacroVariables
 * returns an empty list, and Context is stored but never read by this code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Globalization;
using System.Linq;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Core.Models.MacroParsing;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.MacroParsing
{
    [Export(typeof(IMacroParserPlugin))]
    public class SwqlMacroParserPlugin : IMacroParserPlugin
    {
        private static readonly Log log = new Log();
        private readonly IInformationServiceProxyCreator proxyCreator;

        /// <summary>
        /// Parameterless constructor used by MEF composition; proxies connect through
        /// SwisConnectionProxyFactory.
        /// </summary>
        public SwqlMacroParserPlugin() : this(new SwisConnectionProxyCreator(()=> 
            new SwisConnectionProxyFactory(true).CreateConnection()))
        {
        }

        public SwqlMacroParserPlugin(IInformationServiceProxyCreator proxyCreator)
        {
            this.proxyCreator = proxyCreator;
        }

        public string PluginID => "SWQL";
        public MacroContext Context { get; set; }
        public IEnumerable<MacroResult> ResolveMacros(IEnumerable<MacroVariable> variables)
        {
            var results = new List<MacroResult>();
            // Null or empty input returns an empty list without opening a proxy.
            if (variables == null || !variables.Any())
                return results;

            log.DebugFormat("Resolving following macros in SWQL  macro parser plugin: {0}", string.Join(",", variables.Select(v => v.PropertyName)));

            // One proxy serves every query in the batch and is disposed after the loop ends.
            using (var proxy = proxyCreator.Create())
            {
                foreach (var variable in variables)
                {
                    var sqwlExpression = variable.PropertyName;
                    try
                    {
                        log.DebugFormat("Executing query:\n {0}", sqwlExpression);
                        // The text is run as it stands, with no parameters, so the variable name
                        // must itself be a valid SWQL query.
                        var dt = proxy.Query(sqwlExpression);
                        // A query with no rows produces no result for that variable rather than an
                        // empty value. Extra columns and rows are ignored.
                        if (dt.Rows.Count > 0)
                        {
                            var row = dt.Rows[0];
                            // The value becomes text in the current UI culture, and a null first
                            // cell becomes an empty string.
                            results.Add(new MacroResult()
                            {
                                PropertyName = variable.PropertyName,
                                PropertyValue = Convert.ToString(row.ItemArray[0], CultureInfo.CurrentUICulture),
                                Format = variable.Format
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing query is logged with its text and skipped, so one bad macro
                        // does not stop the others from resolving.
                        log.Error($"Error during resolving SWQL Macros : {sqwlExpression}", ex);
                        continue;
                    }
                }
            }

            return results;
        }

        public IEnumerable<MacroDefinition> GetAvailableMacroVariables(MacroContext context)
        {
            return new List<MacroDefinition>();
        }
    }
}
