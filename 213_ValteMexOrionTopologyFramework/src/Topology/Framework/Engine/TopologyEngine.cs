using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ValteMex.Orion.Topology.Framework.Actions.LinkProviders;
using ValteMex.Orion.Topology.Framework.Logging;

namespace ValteMex.Orion.Topology.Framework.Engine
{
    /// <summary>
    /// One step of a calculation: its link providers (which may also create nodes) and the filters that
    /// then judge the links they proposed.
    /// </summary>
    public sealed class TopologyPhase
    {
        private readonly List<ILinkProvider> linkProviders = new List<ILinkProvider>();
        private readonly List<INewLinksFilter> filters = new List<INewLinksFilter>();

        private TopologyPhase(string name, int index, LoggingConfiguration logging)
        {
            Name = name;
            Index = index;
            Logging = logging ?? new LoggingConfiguration();
        }

        public static TopologyPhase Create(string name, int index, LoggingConfiguration logging)
        {
            return new TopologyPhase(name, index, logging);
        }

        public string Name { get; private set; }

        public int Index { get; private set; }

        public LoggingConfiguration Logging { get; private set; }

        public IEnumerable<ILinkProvider> LinkProviders => linkProviders;

        public IEnumerable<INewLinksFilter> Filters => filters;

        public void AddDirectLinkProviders(ILinkProvider provider)
        {
            if (provider != null)
            {
                linkProviders.Add(provider);
            }
        }

        public void AddNewLinkFilter(INewLinksFilter filter)
        {
            if (filter != null)
            {
                filters.Add(filter);
            }
        }

        public override string ToString()
        {
            return Index + ": " + Name;
        }
    }

    /// <summary>
    /// What one calculation runs: its node factory, phases in order, duplicate detectors and feature providers.
    /// </summary>
    public sealed class TopologyConfiguration
    {
        public TopologyConfiguration(INodeFactory factory, IEnumerable<TopologyPhase> phases, IEnumerable<IDuplicateDetector> duplicateDetectors, IEnumerable<IFeatureProvider> featureProviders)
        {
            if (factory == null)
            {
                throw new ArgumentNullException(nameof(factory));
            }

            Factory = factory;
            Phases = (phases ?? Enumerable.Empty<TopologyPhase>()).ToList();
            DuplicateDetectors = (duplicateDetectors ?? Enumerable.Empty<IDuplicateDetector>()).ToList();
            FeatureProviders = (featureProviders ?? Enumerable.Empty<IFeatureProvider>()).ToList();
        }

        public INodeFactory Factory { get; private set; }

        public List<TopologyPhase> Phases { get; private set; }

        public List<IDuplicateDetector> DuplicateDetectors { get; private set; }

        public List<IFeatureProvider> FeatureProviders { get; private set; }
    }

    /// <summary>
    /// Runs the phases in order. In each phase the link providers create nodes until none creates more;
    /// every new node gets its features and is merged into the node it duplicates; then every node is asked
    /// for its links, the phase's filters judge them, and the links that stay are added to their source nodes.
    /// </summary>
    public sealed class TopologyEngine
    {
        private TopologyEngine()
        {
        }

        public static TopologyEngine Create()
        {
            return new TopologyEngine();
        }

        public Result CalculateTopology(TopologyConfiguration configuration)
        {
            var repository = configuration.Factory as INodeRepository;
            if (repository == null)
            {
                throw new ArgumentException("The node factory does not hold its nodes.", nameof(configuration));
            }

            foreach (var phase in configuration.Phases)
            {
                RunPhase(configuration, repository, phase);
            }

            return new Result(repository.AllNodes());
        }

        private static void RunPhase(TopologyConfiguration configuration, INodeRepository repository, TopologyPhase phase)
        {
            var providers = phase.LinkProviders.ToList();
            foreach (var cam in providers.OfType<CamLinkProvider>())
            {
                cam.Factory = configuration.Factory;
            }

            foreach (var node in repository.AllNodes())
            {
                Actualize(configuration, providers, node);
            }

            bool added;
            do
            {
                added = false;
                foreach (var provider in providers.Where(p => p.CanGenerateNodes))
                {
                    foreach (var seed in new INode[] { null }.Concat(repository.AllNodes()).ToList())
                    {
                        if (seed != null && repository.GetNodeById(seed.Id) == null)
                        {
                            continue;
                        }

                        Maybe<INode> newNode;
                        while ((newNode = provider.GetNewNode(seed)).HasValue)
                        {
                            AddNode(configuration, repository, providers, phase, newNode.Value);
                            added = true;
                        }
                    }
                }
            }
            while (added);

            var newLinks = new NewNodeLinksManager();
            foreach (var node in repository.AllNodes())
            {
                foreach (var link in providers.SelectMany(p => p.GetLinksToCurrentNodes(node)))
                {
                    if (repository.GetNodeById(link.SourceNodeId) != null && repository.GetNodeById(link.TargetNodeId) != null)
                    {
                        if (phase.Logging.GeneratingLinks.Accepts(node, null, link))
                        {
                            Trace.TraceInformation("Phase {0}: link {1}", phase, link);
                        }

                        newLinks.Add(link);
                    }
                }
            }

            foreach (var filter in phase.Filters)
            {
                filter.Filter(repository, newLinks);
            }

            foreach (var link in newLinks.AllLinks())
            {
                repository.GetNodeById(link.SourceNodeId)?.AddLink(link);
            }
        }

        private static void AddNode(TopologyConfiguration configuration, INodeRepository repository, List<ILinkProvider> providers, TopologyPhase phase, INode node)
        {
            AddFeatures(configuration, node);

            foreach (var detector in configuration.DuplicateDetectors)
            {
                var duplicateOf = detector.DetectDuplicate(node);
                var existing = duplicateOf.HasValue ? repository.GetNodeById(duplicateOf.Value) : null;
                if (existing == null || existing == node)
                {
                    continue;
                }

                Merge(existing, node);
                configuration.Factory.RemoveNode(node.Id);
                foreach (var provider in providers)
                {
                    provider.RejectDuplicate(existing, node);
                }

                AddFeatures(configuration, existing);
                Actualize(configuration, providers, existing);
                return;
            }

            if (phase.Logging.AddedNode.Accepts(node))
            {
                Trace.TraceInformation("Phase {0}: added {1}", phase, node);
            }

            Actualize(configuration, providers, node);
        }

        /// <summary>
        /// The kept node takes the duplicate's features: a mergeable feature merges, another one is taken when
        /// the kept node lacks it.
        /// </summary>
        private static void Merge(INode existing, INode duplicate)
        {
            foreach (var feature in duplicate.GetFeatures())
            {
                var merge = feature as IFeatureMerge;
                if (merge != null)
                {
                    merge.Merge(existing, duplicate);
                }
                else if (!existing.HasFeature(feature.FeatureID))
                {
                    existing.SetFeature(feature);
                }
            }
        }

        private static void AddFeatures(TopologyConfiguration configuration, INode node)
        {
            bool changed;
            var rounds = 0;
            do
            {
                changed = false;
                foreach (var provider in configuration.FeatureProviders)
                {
                    changed |= provider.AddFeatures(node);
                }
            }
            while (changed && ++rounds < 100);
        }

        private static void Actualize(TopologyConfiguration configuration, IEnumerable<ILinkProvider> providers, INode node)
        {
            foreach (var detector in configuration.DuplicateDetectors)
            {
                detector.Actualize(node);
            }

            foreach (var provider in providers)
            {
                provider.Actualize(node);
            }
        }
    }
}
