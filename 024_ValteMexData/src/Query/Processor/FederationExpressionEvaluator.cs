/*
 * Works out, for a query's filter expression, which server providers each entity source and each
 * Int32 subquery property can be served by. The constructor builds a case-insensitive map of sites
 * keyed by provider name. Registry sites come first, and schema providers with no registered site
 * get local entries. EvaluateExpressionForProviders reduces the expression once, then narrows it
 * per subquery property and per non-subquery source. InspectProviders tests each narrowed
 * expression against every site's instance site id. The result also says whether the query plan
 * may be cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Federation;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Processor
{
    internal class FederationExpressionEvaluator
    {
        private readonly Dictionary<string, IFederatedSiteInfo> serverList;

        public FederationExpressionEvaluator(ISchema schema, IFederatedSiteRegistry siteRegistry,
            IDataProviderCatalog dataProviderCatalog)
        {
            // Keys compare ignoring case, so ToDictionary throws if two registry sites share a
            // provider name that differs only in case.
            serverList = siteRegistry.Sites.ToDictionary(s => s.ProviderName, StringComparer.OrdinalIgnoreCase);
            foreach (IProviderElement provider in schema.Providers)
            {
                // Registry entries win: a schema provider whose name already matches a registered
                // site, ignoring case, is not added again.
                if (!serverList.ContainsKey(provider.Name))
                {
                    // Local entries use instance site id 0, which InspectProviders feeds to the
                    // evaluator like any other site's id.
                    serverList.Add(provider.Name, new LocalSiteInfo(0, provider.Name, dataProviderCatalog));
                }
            }

            this.ServerProviderNames = new HashSet<string>(serverList.Keys, StringComparer.OrdinalIgnoreCase);
            // LocalSiteInfo always reports AlwaysIncludeEntities as true, so every provider added
            // in the loop above lands in this set, alongside registry sites that set the flag.
            this.AlwaysIncludeServerProviderNames = new HashSet<string>(serverList.Values
                .Where(s => s.AlwaysIncludeEntities)
                .Select(s => s.ProviderName), StringComparer.OrdinalIgnoreCase);
        }

        public IDictionary<string, IFederatedSiteInfo> ServerList => this.serverList;

        public HashSet<string> ServerProviderNames { get; }

        public HashSet<string> AlwaysIncludeServerProviderNames { get; }

        public EvaluationResult EvaluateExpressionForProviders(SwqlExpression expression, ICollection<EntityRef> sources,
            IEqualityComparer<PropertyRef> propertyRefComparer)
        {
            Dictionary<PropertyRef, HashSet<string>> subQueryPropertyProviders = null;
            // The collector is passed only when a comparer is supplied. It records each Int32
            // subquery property the reducer reports as a key with a null value. The dictionary is
            // created lazily, so it stays null when none are reported.
            var reducedExpression = InstanceSiteIdExpressionReducer.Reduce(expression, null, propertyCollector: propertyRefComparer != null ? targetPropertyRef =>
            {
                if (targetPropertyRef is SubQueryPropertyRef && targetPropertyRef.Type == TypeInformation.Int32)
                {
                    if (subQueryPropertyProviders == null)
                    {
                        subQueryPropertyProviders = new Dictionary<PropertyRef, HashSet<string>>(propertyRefComparer);
                    }
                    subQueryPropertyProviders[targetPropertyRef] = null;
                }
            } : (Action<PropertyRef>)null);
            if (reducedExpression == null)
            {
                // A null reduction gives no per-source or per-subquery providers and a cacheable
                // plan.
                return new EvaluationResult(null, null, true);
            }

            if (subQueryPropertyProviders != null)
            {
                // Keys are copied to an array first because the loop assigns and removes entries,
                // which would break a live enumeration of the dictionary.
                var propertyRefs = subQueryPropertyProviders.Keys.ToArray();
                foreach (var targetPropertyRef in propertyRefs)
                {
                    // Matching here uses the symbolic comparer, not the caller's comparer. When
                    // the narrowed expression is null the key is removed, so only properties that
                    // kept a constraint remain.
                    var subQueryReducedExpression = InstanceSiteIdExpressionReducer.Reduce(reducedExpression,
                        pRef => SymbolicPropertyRefComparer.Instance.Equals(pRef, targetPropertyRef));
                    if (subQueryReducedExpression != null)
                    {
                        var serverProviderNames = InspectProviders(subQueryReducedExpression);
                        subQueryPropertyProviders[targetPropertyRef] = serverProviderNames;
                    }
                    else
                    {
                        subQueryPropertyProviders.Remove(targetPropertyRef);
                    }
                }
            }

            Dictionary<EntityRef, HashSet<string>> entityRefProviders = null;
            foreach (EntityRef source in sources)
            {
                // Subquery sources get no entry in the entity map.
                if (source is SubqueryEntityRef) continue;

                var sourceReducedExpression = InstanceSiteIdExpressionReducer.Reduce(reducedExpression,
                    pRef => pRef.Parent == source);
                if (sourceReducedExpression != null)
                {
                    var serverProviderNames = InspectProviders(sourceReducedExpression);
                    if (entityRefProviders == null)
                    {
                        entityRefProviders = new Dictionary<EntityRef, HashSet<string>>();
                    }
                    // The dictionary uses EntityRef's default equality, and Add throws if the same
                    // source appears twice in sources.
                    entityRefProviders.Add(source, serverProviderNames);
                }
            }

            // Any ParameterExpression left in the reduced expression makes the plan not cacheable.
            var cacheable =
                !SwqlParameterExpressionFinder.ContainsParameters(reducedExpression);

            return new EvaluationResult(
                entityRefProviders,
                subQueryPropertyProviders,
                cacheable);
        }

        /// <summary>
        /// The evaluator's callback ignores its argument and supplies this site's id for every
        /// reference. For example, with site A at id 3, site B at id 0 and an expression satisfied
        /// only by 3, the set holds just A. An empty set means no site matched.
        /// </summary>
        private HashSet<string> InspectProviders(SwqlExpression reducedExpression)
        {
            var serverProviderNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var serverSiteInfoKvp in serverList)
            {
                int serverInstanceSiteId = serverSiteInfoKvp.Value.InstanceSiteId;
                if (SwqlExpressionEvaluator.Evaluate(reducedExpression, _ => serverInstanceSiteId))
                {
                    serverProviderNames.Add(serverSiteInfoKvp.Key);
                }
            }
            return serverProviderNames;
        }

        /// <summary>
        /// The two maps may be null when nothing was collected, and the subquery map may also be
        /// empty after removals, so callers must check both.
        /// </summary>
        public class EvaluationResult
        {
            public Dictionary<EntityRef, HashSet<string>> EntityRefProviders { get; }
            public Dictionary<PropertyRef, HashSet<string>> SubQueryPropertyProviders { get; }
            public bool QueryPlanCacheable { get; }

            public EvaluationResult(Dictionary<EntityRef, HashSet<string>> entityRefProviders, Dictionary<PropertyRef, HashSet<string>> subQueryPropertyProviders,
                bool queryPlanCacheable)
            {
                this.EntityRefProviders = entityRefProviders;
                this.SubQueryPropertyProviders = subQueryPropertyProviders;
                this.QueryPlanCacheable = queryPlanCacheable;
            }
        }

        /// <summary>
        /// A fresh instance is created per call, so the flag starts false each time and any
        /// ParameterExpression visited sets it.
        /// </summary>
        private class SwqlParameterExpressionFinder : DefaultSwqlExpressionVisitor
        {
            private bool containsParameters;

            internal static bool ContainsParameters(SwqlExpression scope)
            {
                var finder = new SwqlParameterExpressionFinder();
                scope.Accept(finder);
                return finder.containsParameters;
            }

            internal override void Visit(ParameterExpression parameterExpression)
            {
                this.containsParameters = true;
            }
        }

        private class LocalSiteInfo : IFederatedSiteInfo
        {
            /// <summary>
            /// Local sites report the version of the assembly that holds this class.
            /// </summary>
            private static readonly Version DataEntityAssemblyVersion = typeof(LocalSiteInfo).Assembly.GetName().Version;

            public int InstanceSiteId { get; }
            public string Uri { get; }
            public string ProviderName { get; }
            public HashSet<string> SystemIdentifiers { get; }
            public bool AlwaysIncludeEntities => true;
            public Version SwisVersion => DataEntityAssemblyVersion;

            public LocalSiteInfo(int instanceSiteId, string providerName, IDataProviderCatalog dataProviderCatalog)
            {
                this.InstanceSiteId = instanceSiteId;
                this.ProviderName = providerName;
                // SystemIdentifiers stays null when there is no catalog or it has no providers.
                // Otherwise it holds the identifiers of local providers, with duplicates
                // collapsed.
                if (dataProviderCatalog?.DataProviders != null && dataProviderCatalog.DataProviders.Any())
                {
                    var systemIdList = dataProviderCatalog.DataProviders
                        .Where(p => p.ProviderInfo.IsLocal)
                        .Select(p => p.ProviderInfo.SystemIdentifier);
                    this.SystemIdentifiers = new HashSet<string>(systemIdList);
                }
            }
        }
    }
}
