/*
 * Answers per-module query lookups by routing each one to a single provider instance per module.
 * The constructor builds all providers once and stores them in a dictionary keyed by module. Each
 * getter looks up the module and returns the matching provider property. A module missing from the
 * dictionary yields null. A registered provider that overrides nothing yields the base defaults
 * instead: empty lists and an empty string. Callers therefore have to tell null (no provider for
 * the module) apart from empty (a provider with no queries).
 */
namespace ValteMex.Orion.Core.Common.ModuleQueries
{
    using ValteMex.Orion.Core.Common.i18n;
    using ValteMex.Orion.Core.Common.Models;
    using ValteMex.Orion.Core.Common.ModuleQueries.Providers;
    using ValteMex.Logging;

    using System.Collections.Generic;

    public class ModuleQueriesProviderComposite : IModuleQueriesProviderComposite
    {
        /// <summary>
        /// Filled only in the constructor and not modified afterwards. Dictionary.Add throws
        /// ArgumentException on a duplicate key, so registering the same module twice makes
        /// construction fail.
        /// </summary>
        private readonly IDictionary<WellKnownModules, ModuleQueriesProviderBase> _moduleQueriesProviders
            = new Dictionary<WellKnownModules, ModuleQueriesProviderBase>();

        /// <summary>
        /// Every provider gets the shared query factory. Only five of them (APM, NCM, Orion, SCM
        /// and VIM) also receive the token substitution wrapper.
        /// </summary>
        public ModuleQueriesProviderComposite(IQueryFactory queryFactory, ITokenSubstitutionWrapper tokenSubstitutionWrapper)
        {
            this._moduleQueriesProviders.Add(WellKnownModules.APM, new APMQueriesProvider(queryFactory, tokenSubstitutionWrapper));
            this._moduleQueriesProviders.Add(WellKnownModules.CloudMonitoring, new CloudMonitoringQueriesProvider(queryFactory));
            this._moduleQueriesProviders.Add(WellKnownModules.DPA, new DPAQueriesProvider(queryFactory));
            this._moduleQueriesProviders.Add(WellKnownModules.DPI, new DPIQueriesProvider(queryFactory));
            this._moduleQueriesProviders.Add(WellKnownModules.EOC, new EOCQueriesProvider(queryFactory));
            this._moduleQueriesProviders.Add(WellKnownModules.IPAM, new IPAMQueriesProvider(queryFactory));
            this._moduleQueriesProviders.Add(WellKnownModules.NCM, new NCMQueriesProvider(queryFactory, tokenSubstitutionWrapper));
            this._moduleQueriesProviders.Add(WellKnownModules.NetPath, new NetPathQueriesProvider(queryFactory));
            this._moduleQueriesProviders.Add(WellKnownModules.NPM, new NPMQueriesProvider(queryFactory));
            this._moduleQueriesProviders.Add(WellKnownModules.NTA, new NTAQueriesProvider(queryFactory));
            this._moduleQueriesProviders.Add(WellKnownModules.OLM, new OLMQueriesProvider(queryFactory));
            this._moduleQueriesProviders.Add(WellKnownModules.Orion, new OrionQueriesProvider(queryFactory, tokenSubstitutionWrapper));
            this._moduleQueriesProviders.Add(WellKnownModules.PerfStack, new PerfStackQueriesProvider(queryFactory));
            this._moduleQueriesProviders.Add(WellKnownModules.PM, new PMQueriesProvider(queryFactory));
            this._moduleQueriesProviders.Add(WellKnownModules.SCM, new SCMQueriesProvider(queryFactory, tokenSubstitutionWrapper));
            this._moduleQueriesProviders.Add(WellKnownModules.SEUM, new SEUMQueriesProvider(queryFactory));
            this._moduleQueriesProviders.Add(WellKnownModules.SRM, new SRMQueriesProvider(queryFactory));
            this._moduleQueriesProviders.Add(WellKnownModules.UDT, new UDTQueriesProvider(queryFactory));
            this._moduleQueriesProviders.Add(WellKnownModules.VIM, new VIMQueriesProvider(queryFactory, tokenSubstitutionWrapper));
            this._moduleQueriesProviders.Add(WellKnownModules.VoIP, new VoIPQueriesProvider(queryFactory));
        }

        /// <summary>
        /// Returns the list exactly as the provider's property exposes it, which for a
        /// non-overriding provider is a new empty list on each call.
        /// </summary>
        public IReadOnlyList<ElementCountQuery> GetElementCountQueries(WellKnownModules module)
        {
            if (this._moduleQueriesProviders.TryGetValue(module, out var moduleQueriesProvider))
            {
                return moduleQueriesProvider.ElementCountQueries;
            }
            // Null, not an empty list, marks a module that has no registered provider.
            return null;
        }

        public IReadOnlyList<AlertQueryDefinition> GetAlertQueryDefinitions(
            WellKnownModules module)
        {
            if (this._moduleQueriesProviders.TryGetValue(module, out var moduleQueriesProvider))
            {
                return moduleQueriesProvider.AlertQueryDefinitions;
            }
            return null;
        }

        /// <summary>
        /// An unregistered module gives null, but a registered provider that does not override the
        /// base property gives string.Empty. A null check alone therefore does not detect a missing
        /// validation query.
        /// </summary>
        public string GetValidateUpdateNotification(WellKnownModules module)
        {
            if (this._moduleQueriesProviders.TryGetValue(module, out var moduleQueriesProvider))
            {
                return moduleQueriesProvider.ValidateUpdateNotification;
            }
            return null;
        }
    }
}
