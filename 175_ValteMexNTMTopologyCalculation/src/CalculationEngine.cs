/*
 * Computes a network topology and passes the result to configured processors. Calculate copies
 * database data into in-memory storage and adds the discovery job's subnets and IP ranges. It then
 * loads data collections for the enabled providers and builds feature providers, phases and
 * deduplicators from the calculation configuration. It runs the topology engine and numbers any
 * nodes that are left without a node ID. ProcessResult later feeds that result, in configuration
 * order, to result processors that share the same service container.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Discovery.Models;
using ValteMex.NTM.Topology.Calculation.Data;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.NTM.Topology.Calculation;
using ValteMex.NTM.Topology.Calculation.Data;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Topology.Common;
using ValteMex.NTM.Common.CodeStructures;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;
using ValteMex.Orion.Topology.Framework.Logging;

namespace ValteMex.NTM.Topology.Calculation
{
    using Log = Logging.Log;

    internal sealed class CalculationEngine : ICalculationEngine
    {
        private static readonly Log log = new Log();

        private readonly TopologyLoggingConfiguration _loggingConfig;
        private readonly GenericServiceContainer _serviceContainer;

        /// <summary>
        /// Set on each Calculate call and passed to both the phase factory and the topology
        /// configuration, so phases and engine build nodes with the same factory.
        /// </summary>
        private INodeFactory _factory;

        public CalculationEngine(GenericServiceContainer serviceContainer, TopologyLoggingConfiguration loggingConfiguration)
        {
            if (serviceContainer == null)
            {
                throw new ArgumentNullException(nameof(serviceContainer));
            }

            if (loggingConfiguration == null)
            {
                throw new ArgumentNullException(nameof(loggingConfiguration));
            }

            _serviceContainer = serviceContainer;
            _loggingConfig = loggingConfiguration;
        }

        public Result Calculate()
        {
            PerformanceStats.ClearCounters();

            CalculationConfiguration calculationConfig = _serviceContainer.GetService<CalculationConfiguration>();

            // A missing calculation configuration, database store or discovery job configuration
            // yields an empty result instead of an exception.
            if (calculationConfig == null)
            {
                return new Result(new List<INode>());
            }

            StoreBase dbStore = _serviceContainer.GetService<StoreBase>();

            if (dbStore == null)
            {
                return new Result(new List<INode>());
            }

            DirectDataAccessorsFactory directAccessorsFactory = new DirectDataAccessorsFactory();
            directAccessorsFactory.Initialize(dbStore);

            // Database data is filled into memory first, and the calculation accessors are then
            // initialized over that storage, so the calculation reads the in-memory copy.
            var memStorage = new CalculationInMemoryStorage(directAccessorsFactory);
            memStorage.FillStore();

            var accessorsFactory = new CalculationDataAcessorsFactory();
            accessorsFactory.Initialize(memStorage);

            NTMDiscoveryJobConfiguration discoveryJobConfiguration = _serviceContainer.GetService<NTMDiscoveryJobConfiguration>();

            // This check runs only after the store has been filled, so a missing job configuration
            // still costs that fill.
            if (discoveryJobConfiguration == null)
            {
                return new Result(new List<INode>());
            }

            // Subnets and ranges go into the accessor before the data loaders and the engine run,
            // so they are already present when those steps read the accessor.
            AddSubnetsAndRanges(accessorsFactory, discoveryJobConfiguration);

            _factory = NodeFactory.Create();

            var dataCollections = this.ConfigureDataCollections(accessorsFactory.GetDataAccessor<ICalculationDataAccessor>());

            // Get feature providers (config file)
            IFeatureProviderGeneratorsFactory featureProvidersFactory = FeatureProviderGeneratorsFactory.GetInstance();

            // Only entries whose key equals the feature-provider key are used here, and each value
            // names a generator. The same DataProviderConfig also drives ConfigureDataCollections,
            // which reads entries whose value is "true".
            List<IFeatureProvider> providers = calculationConfig.DataProviderConfig
                                                                .Where(p => p.Key == KnownFeatureProviders.FeatureProvidersConfigKey)
                                                                .Select(entry => featureProvidersFactory.Create(entry.Value)
                                                                                                        .Generate(dataCollections, calculationConfig)).ToList();

            // Create all processing phases (config file)
            var phasesFactory = new CalculationPhaseFactory(calculationConfig, _loggingConfig, dataCollections, _factory);
            var phases = phasesFactory.GetTopologyPhases();
            var duplicateDetectors = phasesFactory.GetDeduplicators();
            var parameters = new TopologyConfiguration(_factory, phases, duplicateDetectors, providers);

            Result result = TopologyEngine.Create().CalculateTopology(parameters);

            var discoveredNodes = accessorsFactory.GetDataAccessor<ICalculationDataAccessor>().GetDataCollection<DiscoveredNodeEntry>();
            // Shadow numbering continues after the highest known ID. For example, discovered IDs
            // 3, 7 and 12 make the next ID 13. With no discovered nodes the start value is 0, so
            // numbering begins at 1.
            var maxExistingId = discoveredNodes.Count == 0 ? (int?)null : discoveredNodes.Max(n => n.NodeID);
            AssignIdsForShadows(result.Nodes, maxExistingId ?? 0);

            return result;
        }

        /// <summary>
        /// Does nothing when there is no calculation configuration. Otherwise each configured
        /// processor is created, initialized with the engine's service container and given the
        /// result, one after another.
        /// </summary>
        public void ProcessResult(Result result)
        {
            ICalculationResultProcessorFactory factory = CalculationResultProcessorFactory.GetInstance();
            var calculationConfig = _serviceContainer.GetService<CalculationConfiguration>();

            if (calculationConfig == null)
            {
                return;
            }

            // Select is lazy, so each processor is created only when the loop reaches it. A
            // factory failure therefore stops the run after the earlier processors have already
            // processed the result.
            var processors = calculationConfig.ResultProcessors.Select(factory.Create);
            foreach (var processor in processors)
            {
                processor.Initialize(_serviceContainer);
                processor.Process(result);
            }
        }

        private void AddSubnetsAndRanges(CalculationDataAcessorsFactory accessorsFactory, NTMDiscoveryJobConfiguration discoveryJobConfiguration)
        {
            var calculationDataAccessor = accessorsFactory.GetDataAccessor<ICalculationDataAccessor>();
            calculationDataAccessor.AddDataCollection<Subnet>(discoveryJobConfiguration.Subnets);
            calculationDataAccessor.AddDataCollection<IpAddressRange>(discoveryJobConfiguration.IPRanges);
        }

        /// <summary>
        /// Gives consecutive IDs to nodes that have no NODE_ID feature or whose ID is -1. With
        /// maxExistingId 12, the first two such nodes get 13 and 14. nextId advances even when
        /// TryCreate returns null, so a rejected ID is skipped rather than retried.
        /// </summary>
        private void AssignIdsForShadows(IEnumerable<INode> nodes, int maxExistingId)
        {
            var nextId = maxExistingId + 1;
            foreach (var node in nodes)
            {
                if (!node.HasFeature(FeatureID.NODE_ID) || node.GetFeature<NodeID>(FeatureID.NODE_ID).Value.Value == -1)
                {
                    var nodeId = NodeID.TryCreate(nextId++);
                    if (nodeId != null)
                    {
                        log.InfoFormat("Assigning NodeID = {0} for topology node ID = {1}", nodeId.Value, node.Id.Value);
                        node.SetFeature(nodeId);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new store on each call. For every config entry whose value equals "True",
        /// ignoring case, it runs the loader named by that entry's key. It relies on Calculate
        /// having already confirmed that the configuration service exists.
        /// </summary>
        private CalculationCollectionsStore ConfigureDataCollections(ICalculationDataAccessor accessor)
        {
            var newStore = new CalculationCollectionsStore();
            var dataLoader = new CalculationDataLoader(newStore, accessor);

            var trueProviders = _serviceContainer.GetService<CalculationConfiguration>().DataProviderConfig
                                                 .Where(x => x.Value.Equals(bool.TrueString, StringComparison.InvariantCultureIgnoreCase));

            foreach (var provider in trueProviders)
            {
                dataLoader.LoadData(provider.Key);
            }

            return newStore;
        }
    }
}
