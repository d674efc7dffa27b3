 /*
  * Decides whether a query can be sent to one data provider as it stands instead of going through
  * the query engine. CanExecuteUsingPassThrough first refills queryState.Providers from the
  * provider names of every table in the query and its sub-queries, resolving each name through the
  * catalog. It then requires exactly one provider, the ForceQueryEngine setting off, pass-through
  * support from that provider and from every table in all states, and no function that
  * NonPassthroughFunctionFinder reports. The setting is read once, when the type is first used.
  */
 using System.Collections;
using System.Collections.Generic;
using ValteMex.Data.SWQL.AST;
using System.Linq;
using ValteMex.Data.Query.LogicalQueryPlan;
using System;
using ValteMex.Logging;
using System.Configuration;

namespace ValteMex.Data.Query.Processor
{
    internal sealed class PassThroughEvaluator
    {
        private static readonly bool forceQueryEngine;

        static PassThroughEvaluator()
        {
            string forceQueryEngineAppSetting = ConfigurationManager.AppSettings.Get("ForceQueryEngine");
            // Only the text "true", in any letter case, turns the flag on; a missing, empty or
            // other value leaves it off.
            forceQueryEngine = !String.IsNullOrEmpty(forceQueryEngineAppSetting) && forceQueryEngineAppSetting.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        public static bool CanExecuteUsingPassThrough(IDataProviderCatalog catalog, PreProcessorState queryState, SelectStatement selectStatement)
        {
            // Providers is refilled before any check, so it is populated even when the method
            // returns false.
            IdentifyDataProviders(catalog, queryState, selectStatement);

            // A query with no tables has zero providers and also returns false.
            if (queryState.Providers.Count != 1) return false;

            if (forceQueryEngine)
            {
              return false;
            }

            var provider = queryState.Providers[0];
            if (!provider.SupportPassThrough) return false;

            foreach (var state in GetStates(queryState))
            {
                foreach (var src in state.Sources)
                {
                    foreach (var tableSrc in src.Tables)
                    {
                        if (!provider.TableSupportPassThrough(tableSrc.Table.FullName))
                            return false;
                    }
                }
            }

            IEnumerable<string> nonPassthroughFunctions = NonPassthroughFunctionFinder.FindFunctions(provider, catalog, selectStatement);
            if (nonPassthroughFunctions.Any())
            {
                return false;
            }

            return true;
        }

        private static IEnumerable<PreProcessorState> GetStates(PreProcessorState queryState)
        {
            // Lazy pre-order walk: the root state first, then each sub-query's tree depth first.
            yield return queryState;

            foreach (var substate in queryState.SubQueries.Values)
            {
                foreach (var subsubstate in GetStates(substate))
                {
                    yield return subsubstate;
                }
            }
        }

        private static void IdentifyDataProviders(IDataProviderCatalog catalog, PreProcessorState queryState, SelectStatement selectStatement)
        {
            // Clearing keeps repeated calls from piling up providers, and the name set adds each
            // provider once however many tables use it.
            queryState.Providers.Clear();
            HashSet<string> providerNames = new HashSet<string>();
            IdentifyProviderName(queryState, providerNames);

            foreach (string providerName in providerNames)
            {
                IDataProvider dataProvider;
                if (catalog.TryGetDataProvider(providerName, out dataProvider) == false)
                {
                    // A name the catalog cannot resolve stops the whole check with a
                    // QueryExecutionException naming that provider.
                    throw new QueryExecutionException(string.Format("Unknown provider {0}.", providerName));
                }

                queryState.Providers.Add(dataProvider);
            }
        }

        private static void IdentifyProviderName(PreProcessorState queryState, HashSet<string> providerNames)
        {
            foreach (var src in queryState.Sources)
            {
                foreach (var tableSrc in src.Tables)
                    providerNames.Add(tableSrc.Table.ProviderName);
            }

            foreach (var state in queryState.SubQueries.Values)
            {
                IdentifyProviderName(state, providerNames);
            }
        }
    }
}
