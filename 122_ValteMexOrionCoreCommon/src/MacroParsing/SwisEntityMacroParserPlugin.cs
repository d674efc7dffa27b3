/*
 * Resolves macro variables for one SWIS entity in two passes. Values already carried in the
 * SwisEntityContext property map are used directly, and the remaining ones are fetched by SWQL
 * queries against the entity's Uri, one query per navigation depth. The list of valid macros comes
 * from the context's AvaibleDefinitions, or else from GetAvailableMacroVariables. That method
 * reads the SWIS schema directly, or through SwisEntityMacroParserСache when an app setting turns
 * caching on. Context must be set before ResolveMacros is called, or nothing is resolved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Globalization;
using System.Linq;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.MacroParsing.DataFormats;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Settings;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Core.Models.MacroParsing;
using ValteMex.Logging;
using System.Configuration;

namespace ValteMex.Orion.Core.Common.MacroParsing
{
    [Export(typeof(IMacroParserPlugin))]
    public class SwisEntityMacroParserPlugin : IMacroParserPlugin
    {
        private static readonly Log log = new Log();
        /// <summary>
        /// Creates the proxies used both for entity queries and for schema reads; the same creator
        /// is also handed to the static cache in the constructor.
        /// </summary>
        private readonly IInformationServiceProxyCreator proxyCreator;

        public bool CachingEnabled { get; set; }

        /// <summary>
        /// Parameterless constructor used by MEF composition; proxies connect through
        /// SwisConnectionProxyFactory.
        /// </summary>
        public SwisEntityMacroParserPlugin()
            : this(new SwisConnectionProxyCreator(() =>
                new SwisConnectionProxyFactory(true).CreateConnection()))
        {
        }

        public SwisEntityMacroParserPlugin(IInformationServiceProxyCreator proxyCreator)
        {
            this.proxyCreator = proxyCreator;
            // Caching stays off unless the SwisEntityMacroParserPluginCacheEnabled app setting
            // exists and parses as true.
            CachingEnabled = false;
            
            if (ConfigurationManager.AppSettings.AllKeys.Contains("SwisEntityMacroParserPluginCacheEnabled"))
            {
                bool setting;
                // TryParse leaves setting false on unparsable text, so a malformed value disables
                // caching rather than failing construction.
                bool.TryParse(ConfigurationManager.AppSettings["SwisEntityMacroParserPluginCacheEnabled"], out setting);
                CachingEnabled = setting;
            }

            if(log.IsDebugEnabled)
            {
                log.DebugFormat("Value of SwisEntityMacroParserPluginCacheEnabled setting is '{0}'.", CachingEnabled);
            }
            
            // Runs whether or not caching is enabled. The cached branch of
            // GetAvailableMacroVariables goes through this static cache.
            SwisEntityMacroParserСache.SetInformationServiceProxy(proxyCreator);
        }

        public string PluginID => "SwisEntity";
        public MacroContext Context { get; set; }
        public IEnumerable<MacroResult> ResolveMacros(IEnumerable<MacroVariable> variables)
        {
            // Depth limit from the central setting. Groups whose dot count is equal to or above it
            // are skipped with a warning.
            var depthOfSearch = SwisUriQueryFilterSettings.Instance.MaxSearchDepthOfSubentitiesToPreview;
            var swisEntityContext = Context?.GetData<SwisEntityContext>();
            var results = new List<MacroResult>();
            // Context is checked after GetData is already called with null-propagation. A missing
            // Context, entity context or variable list yields an empty result.
            if (variables == null || swisEntityContext == null || Context == null)
                return results;
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Resolving following macros in swis entity macro parser plugin: {0}",
                    string.Join(",", variables.Select(v => v.PropertyName)));
            }

            if (Context.AvaibleDefinitions == null)
            {
                // Without preset definitions the depth limit is lifted, so every navigation level
                // is queried.
                depthOfSearch = Int32.MaxValue;
            }

            // Preset definitions win; otherwise the schema-based list is built, which may query
            // SWIS or use the cache.
            var macroses = Context.AvaibleDefinitions != null
                ? Context.AvaibleDefinitions.ToList()
                : GetAvailableMacroVariables(Context).ToList();
            
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("Number of available macro variables - {0}", macroses.Count());
            }

            // A requested variable is kept only if its PropertyName equals a definition ID with
            // case-sensitive string equality. Unmatched names are only logged and never resolved.
            var avalibleMacros = variables.Where(f => macroses.Any(m => m.ID == f.PropertyName)).ToList();

            // Except also drops duplicate names, so the warning lists each unknown name once.
            var notAvalibleMacro = variables.Select(x => x.PropertyName).Except(macroses.Select(x => x.ID)).ToList();

            var warningMessage = string.Join(", ", notAvalibleMacro);
            if (!string.IsNullOrEmpty(warningMessage))
            {
                log.WarnFormat("The following variables are not available in Swis Entity macro parser plugin - {0}"
                    , warningMessage);
            }

            if (swisEntityContext.EntityProperties != null)
            {
                // Iterates over a copy because matched items are removed from avalibleMacros
                // inside the loop; removing from the list being enumerated would throw.
                foreach (var variable in avalibleMacros.ToList())
                {
                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Currently processing macro - {0}", variable.ToString());
                    }

                    object value;
                    if (swisEntityContext.EntityProperties.TryGetValue(variable.PropertyName, out value))
                    {
                        // Removal keeps a property that is already known out of the SWQL query
                        // pass.
                        avalibleMacros.Remove(variable);

                        //if value is datetime type should convert to local time.
                        if (value is DateTime)
                            value = ((DateTime)value).ToLocalTime();
                        // Values become text in the current UI culture. A null property value
                        // becomes an empty string through Convert.ToString.
                        results.Add(new MacroResult()
                        {
                            PropertyName = variable.PropertyName,
                            PropertyValue = Convert.ToString(value, CultureInfo.CurrentUICulture),
                            Format = variable.Format
                        });
                    }
                    else
                    {
                        // A property that is not in the map stays pending and falls through to the
                        // query pass.
                        log.WarnFormat("Can't get value for macro PropertyName {0}", variable.PropertyName);
                    }
                }
            }

            // Previous-value macros are dropped before querying, so any that were not found in
            // EntityProperties get no result at all.
            avalibleMacros.RemoveAll(m => SwisConstants.IsPropertyPreviousValueName(m.PropertyName));

            // Queries run only when something is still pending and the context carries a non-empty
            // EntityUri.
            if (avalibleMacros.Any() && !string.IsNullOrEmpty(swisEntityContext.EntityUri))
            {

                using (var proxy = proxyCreator.Create())
                {
                    // Pending macros are grouped by the number of dots in their name, which is
                    // their navigation depth. For example, "Caption" is level 0 and "Node.Caption"
                    // is level 1, and each level becomes its own query.
                    var groups = avalibleMacros.GroupBy(m => m.PropertyName.Count(c => c == '.')).ToDictionary(g=>g.Key, g => g.ToList());

                    foreach (var levelToFieldsPair in groups)
                    {
                        // Example: with a limit of 2, names containing two or more dots are
                        // skipped while levels 0 and 1 are queried.
                        if (levelToFieldsPair.Key >= depthOfSearch)
                        {
                            log.WarnFormat("Max depth level to obtain macrovariable value reached ({0})! " +
                                           "Current search level is {1}. Change centralized setting 'MaxSearchDepthOfSubentitiesToPreview' to higher level if needed."
                                , depthOfSearch, levelToFieldsPair.Key);
                            continue;
                        }

                        var list = levelToFieldsPair.Value;

                        log.DebugFormat("Currently processing batches of {0} Navigation level ({1} properties are in this batch)", 
                            levelToFieldsPair.Key, list.Count);

                        try
                        {
                            var fields = new List<string>();
                            
                            // Each field gets the alias c plus its index, so each column in the
                            // returned row lines up with its position in list.
                            for (var i = 0; i < list.Count; i++)
                            {
                                if (log.IsDebugEnabled)
                                {
                                    log.DebugFormat("Currently processing batch - {0}", list[i].PropertyName);
                                }

                                // The definition is looked up again to read its output type.
                                // DateTime outputs, matched ignoring case, are wrapped in the
                                // ToLocal function, in line with the ToLocalTime conversion in the
                                // first pass.
                                var macro = macroses.FirstOrDefault(m => m.ID == list[i].PropertyName);
                                if (macro != null &&
                                    string.Compare(DataFormatConstants.DateTime, macro.OutputDataType, 
                                        StringComparison.InvariantCultureIgnoreCase) == 0)
                                {
                                    // For a DateTime property at index 0 the field reads
                                    // ToLocal(e.<escaped path>) AS c0.
                                    fields.Add(string.Format("ToLocal(e.{0}) AS c{1}", 
                                        MacroParserPluginHelper.EscapeNavigationPath(list[i].PropertyName), i));
                                    continue;
                                }
                                fields.Add(string.Format("e.{0} AS c{1}", 
                                    MacroParserPluginHelper.EscapeNavigationPath(list[i].PropertyName), i));
                            }

                            //by contract result of query must contain single row
                            var query = string.Format("SELECT TOP 1 {0} FROM {1} e WHERE Uri = @entityUri", 
                                string.Join(", ", fields), swisEntityContext.EntityType);
                            log.DebugFormat("Executing query:\n {0}", query);
                            // The Uri is sent as the @entityUri parameter, while EntityType and
                            // the field paths are inserted into the query text.
                            var table = proxy.Query(query, new Dictionary<string, object>
                            {
                                { "entityUri", swisEntityContext.EntityUri }
                            });

                            // An empty table gives no results for this level. ItemArray follows
                            // the SELECT order, so value index i maps back to list[i].
                            if (table.Rows.Count > 0)
                            {
                                results.AddRange(table.Rows[0].ItemArray.Select((value, i) => new MacroResult()
                                {
                                    PropertyName = list[i].PropertyName,
                                    PropertyValue = Convert.ToString(value, CultureInfo.CurrentUICulture),
                                    Format = list[i].Format
                                }));
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error("Error during resolving SWIS Entity Macros", ex);
                            // Any exception stops all remaining levels and returns what was
                            // gathered so far, without running ResolveDetailsPageUrls.
                            return results;
                        }
                    }
                }
            }

            // Post-processes the collected results; this runs only on the normal path, not after a
            // query error.
            MacroParserPluginHelper.ResolveDetailsPageUrls(results);

            log.DebugFormat("Count of output MacroResult's - {0}", results.Count());
            return results;
        }

        /// <summary>
        /// Throws on a null context and returns an empty list when the context carries no
        /// SwisEntityContext.
        /// </summary>
        public IEnumerable<MacroDefinition> GetAvailableMacroVariables(MacroContext macroContext)
        {
            if (macroContext == null)
            {
                throw new ArgumentNullException("macroContext");
            }

            var swisEntityContext = macroContext.GetData<SwisEntityContext>();

            //macros request should be embedded into SwisEntityContext
            if (swisEntityContext == null)
            {
                return new List<MacroDefinition>();
            }

            // Alerting mode is detected only by the presence of AlertingContext data and is passed
            // to the schema lookup.
            var isInAlertingContext = macroContext.GetData<AlertingContext>() != null;
            log.DebugFormat("Started loading available macro variables. EntityType: {0}; isInAlertingContext: {1}", swisEntityContext.EntityType, isInAlertingContext);

            IEnumerable<MacroDefinition> result;
            // The cache key combines entity type and the alerting flag; entity type Foo in
            // alerting gives "Foo_True", so alerting and non-alerting lists are keyed apart.
            var macroContextType = $"{swisEntityContext.EntityType}_{isInAlertingContext}";
            if (CachingEnabled)
            {
                result = SwisEntityMacroParserСache.Instance.GetMacroDefinition(macroContextType, macroContext);
            }
            else
            {
                // Without caching, a fresh schema provider is built on every call and reads the
                // SWIS schema through this plugin's proxy creator.
                var schemaProvider =
                    new SwisSchemaProviderAlerting(new SwisSchemaSource(proxyCreator));

                result = MacroParserPluginHelper.GetAvailableMacroVariables(
                    swisEntityContext.EntityType,
                    schemaProvider,
                    isInAlertingContext);
            }

            log.DebugFormat("Finished loading available macro variables. EntityType: {0}; isInAlertingContext: {1}; MacroDefinition Count: {2}", swisEntityContext.EntityType, isInAlertingContext, result.Count());
            return result;
        }
    }
}
