/*
 * Decides whether a select statement can be sent to a single data provider in one piece instead of
 * running through the query engine. CanExecuteUsingPassThrough first rebuilds the state's provider
 * list from the storage references of the query and all its subqueries, then returns false at the
 * first failed test: provider count, a configuration switch, provider support, per-table support
 * and functions the provider cannot run. The provider list stays filled after the call, whatever
 * the result.
 */
namespace ValteMex.Data.Query.LogicalQueryPlan
{
    using System;
    using System.Linq;
    using System.Collections.Generic;

    using ValteMex.Data.Query.Expressions;
    using ValteMex.Data.Query.Processor;
    using ValteMex.Data.SWQL.AST;
    using System.Configuration;
    
    internal sealed class PassThroughEvaluator
    {
        private static readonly bool forceQueryEngine;

        /// <summary>
        /// Read once per process; only a value equal to "true", ignoring case, forces the engine,
        /// and a missing or empty setting leaves passthrough possible.
        /// </summary>
        static PassThroughEvaluator()
        {
            var forceQueryEngineStr = System.Configuration.ConfigurationManager.AppSettings.Get("ForceQueryEngine");
            forceQueryEngine = !string.IsNullOrEmpty(forceQueryEngineStr) && forceQueryEngineStr.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        public static bool ForceQueryEngine
        {
            get { return forceQueryEngine; }
        }

        public static bool CanExecuteUsingPassThrough(
            IDataProviderCatalog catalog,
            PreProcessorState queryState,
            SelectStatement selectStatement,
            bool ignorePostProcessedFunctions = true)
        {
            IdentifyDataProviders(catalog, queryState, selectStatement);

            // Zero providers, as for a query with no storage references, fails here just as two or
            // more do.
            if (queryState.Providers.Count != 1)
            {
                return false;
            }

            // This test comes after the providers are identified, so the provider list is filled
            // even when the engine is forced.
            if (forceQueryEngine)
            {
                return false;
            }

            IDataProvider provider = queryState.Providers[0];
            if (!provider.SupportPassThrough)
            {
                return false;
            }

            // Every state in the subquery tree is checked, each table together with the names of
            // the columns it uses.
            foreach (PreProcessorState state in GetStates(queryState))
            {
                foreach (var store in state.Storage.Values)
                {
                    if (!provider.TableSupportPassThrough(store.StorageEntityRef.Table.Identity, store.StorageEntityRef.Columns.Select(property => property.Property.Name)))
                    {
                        return false;
                    }
                }
            }

            // Functions can either be passthrough or unsupported or post processed.
            var nonPassthroughFunctions = NonPassthroughFunctionFinder.FindFunctions(provider, catalog, selectStatement, ignorePostProcessedFunctions);
            if (nonPassthroughFunctions.Any())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Yields the given state first, then the states of each subquery depth first.
        /// </summary>
        private static IEnumerable<PreProcessorState> GetStates(PreProcessorState queryState)
        {
            yield return queryState;
            foreach (PreProcessorState state in queryState.SubQueries.Values)
            {
                foreach (PreProcessorState nestedState in GetStates(state))
                {
                    yield return nestedState;
                }
            }
        }

        private static void IdentifyDataProviders(IDataProviderCatalog catalog, PreProcessorState queryState, SelectStatement selectStatement)
        {
            queryState.Providers.Clear();
            // The set collapses duplicate names, so two tables from the same provider give one
            // provider entry.
            HashSet<string> providerIdentifiers = new HashSet<string>();
            IdentifyProviderName(queryState, providerIdentifiers);
            foreach (string identifier in providerIdentifiers)
            {
                IDataProvider provider;
                if (!catalog.TryGetDataProvider(identifier, out provider))
                {
                    // A name the catalog cannot resolve aborts with an exception rather than a
                    // false result.
                    throw new QueryExecutionException("Unknown provider " + identifier + ".");
                }

                queryState.Providers.Add(provider);
            }
        }

        private static void IdentifyProviderName(PreProcessorState queryState, HashSet<string> providerNames)
        {
            foreach (StorageReference reference in queryState.Storage.Values)
            {
                providerNames.Add(reference.Storage.ProviderName);
            }

            foreach (PreProcessorState state in queryState.SubQueries.Values)
            {
                IdentifyProviderName(state, providerNames);
            }
        }
    }
}
