/*
 * Resolves macro variables for a collection of entity contexts by fetching the requested
 * properties of every listed entity URI in a single information-service query. The allowed
 * variable names come from GetAvailableMacroVariables, which chooses an alerting or a standard
 * schema provider depending on whether the context carries alerting data. Each returned row
 * becomes one result per requested column, tagged with the row's position as its level. Context
 * must be assigned before ResolveMacros runs, and results pass through ResolveDetailsPageUrls on
 * the way out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Core.Models.MacroParsing;

namespace ValteMex.Orion.Core.Common.MacroParsing
{
    [Export(typeof(IMacroParserPlugin))]
    public class ContextCollectionMacroParserPlugin : IMacroParserPlugin
    {
        static readonly Log log = new Log();
        /// <summary>
        /// Used both to open query proxies and to build the schema providers that list the
        /// available macros.
        /// </summary>
        private readonly IInformationServiceProxyCreator proxyCreator;
        
        public ContextCollectionMacroParserPlugin()
        {
            // The default constructor wraps a lambda that builds a new factory and connection each
            // time it is invoked.
            proxyCreator = new SwisConnectionProxyCreator(() => new SwisConnectionProxyFactory(true).CreateConnection());
        }

        public ContextCollectionMacroParserPlugin(IInformationServiceProxyCreator proxyCreator)
        {
            this.proxyCreator = proxyCreator;
        }

        public string PluginID
        {
            get { return "ContextCollection"; }
        }

        public MacroContext Context { get; set; }

        public IEnumerable<MacroResult> ResolveMacros(IEnumerable<MacroVariable> variables)
        {
            List<MacroResult> results = new List<MacroResult>();
            // A null Context or a null variable list yields an empty list rather than null.
            if(Context == null || variables == null)
            {
                return results;
            }

            ContextCollection contextCollection = Context.GetData<ContextCollection>();
            if(contextCollection == null)
            {
                return results;
            }

            // Variables whose PropertyName is not among these definition IDs are dropped before
            // querying, so every call also performs a schema lookup.
            List<string> macroses = GetAvailableMacroVariables(Context).Select(f=>f.ID).ToList();

            // Only SwisEntityContext entries contribute URIs. With none, no query runs and the
            // empty list still goes through ResolveDetailsPageUrls.
            List<string> EntityURIs = contextCollection.Contexts.OfType<SwisEntityContext>().Select(context => context.EntityUri).ToList();
            if(EntityURIs.Any())
            {
                using(var proxy = proxyCreator.Create())
                {
                    // The SELECT lists columns in this list's order, which lets col.Ordinal index
                    // back into validMacros below.
                    List<MacroVariable> validMacros = variables.Where(f => macroses.Contains(f.PropertyName)).ToList();
                    // For example, with valid macros Caption and IP and three URIs, this builds
                    // "SELECT entity.Caption, entity.IP FROM <EntityType> entity WHERE Uri in
                    // (@uri0,@uri1,@uri2)".
                    string query = $"SELECT {"entity." + string.Join(", entity.", validMacros.Select(f=>MacroParserPluginHelper.EscapeNavigationPath(f.PropertyName)))} FROM {contextCollection.EntityType} entity WHERE Uri in ({string.Join(",", EntityURIs.Select((s, index) => $"@uri{index}"))})";
                    Dictionary<string, object> uriParameters = new Dictionary<string, object>();
                    // Keys omit the '@' so that they match the @uriN placeholders in the query
                    // text.
                    for(int index = 0; index < EntityURIs.Count; index++)
                    {
                        uriParameters["uri" + index] = EntityURIs[index];
                    }
                    try
                    {
                        DataTable tableResult = proxy.Query(query, uriParameters);

                        if(tableResult.Rows.Count > 0)
                        {
                            // The query has no ORDER BY, so the level given to each row follows
                            // the order in which rows are returned, not the order of EntityURIs.
                            int rowIndex = 0;
                            foreach(DataRow row in tableResult.Rows)
                            {
                                // Null database values become empty strings, because
                                // DBNull.ToString() returns an empty string.
                                results.AddRange(tableResult.Columns.Cast<DataColumn>().Select(col => new MacroResult()
                                             {
                                                 GlobalLevel = rowIndex,
                                                 PropertyName = validMacros[col.Ordinal].PropertyName,
                                                 PropertyValue = row[col.ColumnName].ToString(),
                                                 Format = validMacros[col.Ordinal].Format
                                             }));
                                rowIndex++;
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        // A failed query is logged and the results collected so far are returned
                        // without ResolveDetailsPageUrls.
                        log.Error($"Error during resoulving SWIS Entity Macros", ex);
                        return results;
                    }
                }
            }

            MacroParserPluginHelper.ResolveDetailsPageUrls(results);
            return results;
        }

        public IEnumerable<MacroDefinition> GetAvailableMacroVariables(MacroContext macroContext)
        {
            if(macroContext == null)
            {
                throw new ArgumentNullException(nameof(macroContext));
            }

            ContextCollection contextCollection = macroContext.GetData<ContextCollection>();
            if(contextCollection == null)
            {
                return new List<MacroDefinition>();
            }

            // The presence of an AlertingContext selects the alerting schema provider and is also
            // passed to the helper.
            var isAlertingMacro = macroContext.GetData<AlertingContext>() != null;
            SwisSchemaProvider schemaProvider = null;
            if(isAlertingMacro)
            {
                schemaProvider = new SwisSchemaProviderAlerting(proxyCreator);
            }
            else
            {
                schemaProvider = new SwisSchemaProvider(proxyCreator);
            }

            return MacroParserPluginHelper.GetAvailableMacroVariables(contextCollection.EntityType, schemaProvider, isAlertingMacro);
        }
    }
}
