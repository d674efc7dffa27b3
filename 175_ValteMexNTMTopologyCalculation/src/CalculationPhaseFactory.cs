/*
 * Builds the ordered list of topology phases, and the duplicate detectors, from the calculation
 * configuration. GetTopologyPhases first turns the data-driven logging XML into one
 * LoggingConfiguration, falling back to a default one on any failure. It then walks the phase
 * configurations in order and creates one phase per entry, numbered by its position. Each phase
 * gets link providers, which all receive the phase's mapper list, and link filters. Mappers,
 * providers, filters and deduplicators all come from singleton factories that turn a configured
 * string into a generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Topology.Calculation.LinkMappers;
using ValteMex.NTM.Topology.Calculation.LinkMappers.Generators;
using ValteMex.NTM.Topology.Calculation.LinkProviders;
using ValteMex.NTM.Topology.Calculation.LinkProviders.Generators;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.NTM.Topology.FilterFactory;
using ValteMex.Orion.Topology.Framework.Engine;
using System.Xml.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Topology.Framework.Logging;

namespace ValteMex.NTM.Topology.Calculation
{
	/// <summary>
	/// Creates phases based on provided configuration.
	/// </summary>
	internal class CalculationPhaseFactory
	{
		private readonly CalculationConfiguration config;
		private readonly TopologyLoggingConfiguration loggingConfiguration;
		/// <summary>
		/// Shared data store passed to every link mapper and link provider generator, which read
		/// their calculation data from it.
		/// </summary>
		private readonly CalculationCollectionsStore collections;
		private readonly INodeFactory nodeFactory;

		public CalculationPhaseFactory(CalculationConfiguration config, TopologyLoggingConfiguration loggingConfiguration, CalculationCollectionsStore dataCollections, INodeFactory factory)
		{
			this.config = config;
			this.loggingConfiguration = loggingConfiguration;
			this.collections = dataCollections;
			this.nodeFactory = factory;
		}

		/// <summary>
		/// Generates a list of phases for topology processing with respect to the <see cref="CalculationConfiguration"/>
		/// configuration provied when object was created.
		/// </summary>
		/// <returns>Topology phases.</returns>
		public IEnumerable<TopologyPhase> GetTopologyPhases()
		{
			// Built once and passed to every phase, so all phases use the same logging filters.
			LoggingConfiguration itpLoggingConfiguration;
			try
			{
				XDocument xdoc = XDocument.Parse(loggingConfiguration.DataDrivenLoggingConfigurationXml);
				itpLoggingConfiguration = GenerateLoggingConfiguration(xdoc);
			}
			catch (Exception ex)
			{
				// Any exception lands here, including a null XML string, for which XDocument.Parse
				// throws, so phase creation still goes ahead.
				log.Error("Error while parsing XML with logging configuration. Using default one.", ex);
				itpLoggingConfiguration = new LoggingConfiguration();
			}
			List<TopologyPhase> phases = new List<TopologyPhase>();
			// The loop index becomes the phase number, so three configured phases get numbers 0, 1
			// and 2 in configured order.
			for (int i = 0; i < config.PhaseConfigurations.Count; i++)
			{
				TopologyPhase phase = TopologyPhase.Create(config.PhaseConfigurations[i].Name, i, itpLoggingConfiguration);
				// Link mappers are built again for each phase configuration, so each phase asks
				// the factories for its own mappers.
				GenerateLinkProviders(phase, config.PhaseConfigurations[i]);
				GenerateLinkFilters(phase, config.PhaseConfigurations[i]);
				GenerateNodeAcceptors(phase, config.PhaseConfigurations[i]);
				phases.Add(phase);
			}
			return phases;
		}

		private void GenerateLinkFilters(TopologyPhase phase, PhaseConfiguration phaseConfiguration)
		{
			foreach (var filter in phaseConfiguration.Filters)
			{
				// Each configured filter name is resolved by the filters factory and generated
				// with the node factory, and filters are added in configured order.
				phase.AddNewLinkFilter(FiltersFactory.GetInstance().Create(filter).Generate(nodeFactory));
			}
		}

		private List<ILinkMapper> CreateLinkMappers(PhaseConfiguration phaseConfiguration)
		{
			var mappers = new List<ILinkMapper>();
			
			// The method group binds to the string overload below, and any null a generator
			// returns is dropped without breaking the configured order.
			mappers.AddRange(phaseConfiguration.LinkMappers.Select(CreateLinkMappers).Where(mapper => mapper != null));

			return mappers;
		}

		private void GenerateLinkProviders(TopologyPhase phase, PhaseConfiguration phaseConfiguration)
		{
			var mappers = CreateLinkMappers(phaseConfiguration);
			// Create direct link providers
			CreateLinkProviders(phase, phaseConfiguration, mappers);
		}

		private void GenerateNodeAcceptors(TopologyPhase phase, PhaseConfiguration phaseConfiguration)
		{

		}

		/// <summary>
		/// Every provider in the phase receives the same complete mapper list, not a subset chosen
		/// per provider.
		/// </summary>
		private void CreateLinkProviders(TopologyPhase phase, PhaseConfiguration phaseConfiguration, List<ILinkMapper> allMappers)
		{
			ILinkProvidersFactory linkProvidersFactory = LinkProvidersFactory.GetInstance();
			foreach (var linkprovider in phaseConfiguration.LinkProviders)
			{
				ILinkProvidersGenerator generator = linkProvidersFactory.Create(linkprovider);
				phase.AddDirectLinkProviders(generator.Generate(collections, nodeFactory, allMappers));
			}
		}

		/// <summary>
		/// Resolves one configured mapper name to its generator and builds the mapper from the
		/// shared collections and node factory.
		/// </summary>
		private ILinkMapper CreateLinkMappers(string linkMapper)
		{
			var linkMappersFactory = LinkMappersFactory.GetInstance();
			return linkMappersFactory.Create(linkMapper).Generate(collections, nodeFactory);
		}

		public IEnumerable<IDuplicateDetector> GetDeduplicators()
		{
			// ToList runs every generator immediately, so factory errors surface here and the
			// caller holds fixed detector instances.
			return config.Deduplicators.Select(deduplicator => DeduplicatorsFactory.GetInstance().Create(deduplicator).Generate()).ToList();
		}

		/// <summary>
		/// Each section builder catches its own errors and falls back to a disabled filter, so one
		/// bad section leaves the others intact. The outer catch mainly covers building the filter
		/// factories and manager. Sections assigned before a failure are kept.
		/// </summary>
		private LoggingConfiguration GenerateLoggingConfiguration(XDocument loggingCfg)
		{
			var logCfg = new LoggingConfiguration();
			try
			{
				// The filter manager is built from three proxy factories, tagged "Node", "Link"
				// and "Feature".
				var filterFactories = new[]
				{
					new ProxyLogFilterFactory(NodeLogFilterFactory.Create(), "Node"),
					new ProxyLogFilterFactory(LinkLogFilterFactory.Create(), "Link"),
					new ProxyLogFilterFactory(FeatureLogFilterFactory.Create(), "Feature")
				};
				LogFilterManager filterManager = new LogFilterManager(filterFactories);
				// A missing document or root element yields a plain new LoggingConfiguration with
				// none of the four sections assigned.
				if (loggingCfg == null || loggingCfg.Root == null)
				{
                    log.Warn("No valid configuration for data-driven logging found - using default configuration.");
					return logCfg;
				}
				logCfg.AddedNode = GenerateLoggingConfigurationForAddingNodes(loggingCfg, logCfg, filterManager);
				logCfg.AddingFeatures = GenerateLoggingConfigurationForAddingFeatures(loggingCfg, logCfg, filterManager);
				logCfg.GeneratingLinks = GenerateLoggingConfigurationForLinksGenerating(loggingCfg, logCfg, filterManager);
				logCfg.LinksFiltering = GenerateLoggingConfigurationForLinksFiltering(loggingCfg, logCfg, filterManager);
				return logCfg;
			}
			catch (Exception ex)
			{
				log.Error("Error while generating data-drive filter. Default one will be used.", ex);
				return logCfg;
			}
		}

		/// <summary>
		/// Reads the AddedNode element under the root and turns its Node and Feature children into
		/// predicates. A missing element or a build error gives a disabled filter.
		/// </summary>
		private static LoggingFilter GenerateLoggingConfigurationForAddingNodes(XDocument loggingCfg, LoggingConfiguration logCfg, LogFilterManager filterManager)
		{
			var xmlConfiguration = loggingCfg.Root.Element("AddedNode");
			if (xmlConfiguration == null)
			{
				log.Warn("No configuration for AddedNode data-driven logging found. Using default one.");
				return LoggingFilter.CreateDisabled();
			}
			try
			{
                Func<INode, bool> nodeFilter = LogFilterBuilderFromXml.CreateForNode(filterManager, xmlConfiguration.Element("Node"));
                Func<IFeature, bool> featureFilter = LogFilterBuilderFromXml.CreateForFeature(filterManager, xmlConfiguration.Element("Feature"));
				return LoggingFilter.Create(nodeFilter, featureFilter);
			}
			catch (Exception ex)
			{
				log.Error("Error while generating filter for AddedNode.", ex);
				return LoggingFilter.CreateDisabled();
			}
		}

		/// <summary>
		/// Reads the AddingFeatures element under the root and turns its Node and Feature children
		/// into predicates, with the same disabled fallback as AddedNode.
		/// </summary>
		private static LoggingFilter GenerateLoggingConfigurationForAddingFeatures(XDocument loggingCfg, LoggingConfiguration logCfg, LogFilterManager filterManager)
		{
			var xmlConfiguration = loggingCfg.Root.Element("AddingFeatures");
			if (xmlConfiguration == null)
			{
				log.Warn("No configuration for AddingFeatures data-driven logging found. Using default one.");
				return LoggingFilter.CreateDisabled();
			}
			try
			{
                Func<INode, bool> nodeFilter = LogFilterBuilderFromXml.CreateForNode(filterManager, xmlConfiguration.Element("Node"));
                Func<IFeature, bool> featureFilter = LogFilterBuilderFromXml.CreateForFeature(filterManager, xmlConfiguration.Element("Feature"));
				return LoggingFilter.Create(nodeFilter, featureFilter);
			}
			catch (Exception ex)
			{
				log.Error("Error while generating filter for AddingFeatures.", ex);
				return LoggingFilter.CreateDisabled();
			}
		}

		/// <summary>
		/// Reads the GeneratingLinks element, which uses Node and Link predicates instead of a
		/// Feature one.
		/// </summary>
		private static LoggingFilter GenerateLoggingConfigurationForLinksGenerating(XDocument loggingCfg, LoggingConfiguration logCfg, LogFilterManager filterManager)
		{
			var xmlConfiguration = loggingCfg.Root.Element("GeneratingLinks");
			if (xmlConfiguration == null)
			{
				log.Warn("No configuration for GeneratingLinks data-driven logging found. Using default one.");
				return LoggingFilter.CreateDisabled();
			}
			try
			{
                Func<INode, bool> nodeFilter = LogFilterBuilderFromXml.CreateForNode(filterManager, xmlConfiguration.Element("Node"));
                Func<ILinkTo, bool> linkFilter = LogFilterBuilderFromXml.CreateForLink(filterManager, xmlConfiguration.Element("Link"));
				// The feature slot is passed null because this section defines no feature filter.
				return LoggingFilter.Create(nodeFilter, null, linkFilter);
			}
			catch (Exception ex)
			{
				log.Error("Error while generating filter for GeneratingLinks.", ex);
				return LoggingFilter.CreateDisabled();
			}
		}

		/// <summary>
		/// Reads the LinksFiltering element, which needs a different filter type holding separate
		/// start-node and end-node predicates plus a link predicate.
		/// </summary>
		private static LoggingFilterLinksFiltering GenerateLoggingConfigurationForLinksFiltering(XDocument loggingCfg, LoggingConfiguration logCfg, LogFilterManager filterManager)
		{
			var xmlConfiguration = loggingCfg.Root.Element("LinksFiltering");
			if (xmlConfiguration == null)
			{
				log.Warn("No configuration for LinksFiltering data-driven logging found. Using default one.");
				return LoggingFilterLinksFiltering.CreateDisabled();
			}
			try
			{
                Func<INode, bool> startNodeFilter = LogFilterBuilderFromXml.CreateForNode(filterManager, xmlConfiguration.Element("StartNode"));
                Func<INode, bool> endNodeFilter = LogFilterBuilderFromXml.CreateForNode(filterManager, xmlConfiguration.Element("EndNode"));
                Func<ILinkTo, bool> linkFilter = LogFilterBuilderFromXml.CreateForLink(filterManager, xmlConfiguration.Element("Link"));
				return LoggingFilterLinksFiltering.Create(startNodeFilter, endNodeFilter, linkFilter);
			}
			catch (Exception ex)
			{
				log.Error("Error while generating filter for LinksFiltering.", ex);
				return LoggingFilterLinksFiltering.CreateDisabled();
			}
		}

		/// <summary>
		/// Static so the static section builders can log as well as the instance methods.
		/// </summary>
		private static readonly Log log = new Log();
	}
}
