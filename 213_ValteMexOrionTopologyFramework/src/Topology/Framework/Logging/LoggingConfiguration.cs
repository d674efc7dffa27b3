using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.Orion.Topology.Framework.Logging
{
    /// <summary>
    /// Which steps of a calculation are traced, and for which nodes, features and links. All steps are off
    /// by default.
    /// </summary>
    public class LoggingConfiguration
    {
        public LoggingFilter AddedNode { get; set; } = LoggingFilter.CreateDisabled();

        public LoggingFilter AddingFeatures { get; set; } = LoggingFilter.CreateDisabled();

        public LoggingFilter GeneratingLinks { get; set; } = LoggingFilter.CreateDisabled();

        public LoggingFilterLinksFiltering LinksFiltering { get; set; } = LoggingFilterLinksFiltering.CreateDisabled();
    }

    /// <summary>
    /// Traces a step for a node (and feature or link) that every given filter accepts; a missing filter accepts all.
    /// </summary>
    public class LoggingFilter
    {
        private readonly Func<INode, bool> nodeFilter;
        private readonly Func<IFeature, bool> featureFilter;
        private readonly Func<ILinkTo, bool> linkFilter;

        private LoggingFilter(bool enabled, Func<INode, bool> nodeFilter, Func<IFeature, bool> featureFilter, Func<ILinkTo, bool> linkFilter)
        {
            Enabled = enabled;
            this.nodeFilter = nodeFilter;
            this.featureFilter = featureFilter;
            this.linkFilter = linkFilter;
        }

        public bool Enabled { get; private set; }

        public static LoggingFilter Create(Func<INode, bool> nodeFilter, Func<IFeature, bool> featureFilter, Func<ILinkTo, bool> linkFilter = null)
        {
            return new LoggingFilter(true, nodeFilter, featureFilter, linkFilter);
        }

        public static LoggingFilter CreateDisabled()
        {
            return new LoggingFilter(false, null, null, null);
        }

        public bool Accepts(INode node, IFeature feature = null, ILinkTo link = null)
        {
            return Enabled
                   && (nodeFilter == null || node == null || nodeFilter(node))
                   && (featureFilter == null || feature == null || featureFilter(feature))
                   && (linkFilter == null || link == null || linkFilter(link));
        }
    }

    /// <summary>
    /// Traces what the link filters do to a link whose ends and itself the filters accept.
    /// </summary>
    public class LoggingFilterLinksFiltering
    {
        private readonly Func<INode, bool> startNodeFilter;
        private readonly Func<INode, bool> endNodeFilter;
        private readonly Func<ILinkTo, bool> linkFilter;

        private LoggingFilterLinksFiltering(bool enabled, Func<INode, bool> startNodeFilter, Func<INode, bool> endNodeFilter, Func<ILinkTo, bool> linkFilter)
        {
            Enabled = enabled;
            this.startNodeFilter = startNodeFilter;
            this.endNodeFilter = endNodeFilter;
            this.linkFilter = linkFilter;
        }

        public bool Enabled { get; private set; }

        public static LoggingFilterLinksFiltering Create(Func<INode, bool> startNodeFilter, Func<INode, bool> endNodeFilter, Func<ILinkTo, bool> linkFilter)
        {
            return new LoggingFilterLinksFiltering(true, startNodeFilter, endNodeFilter, linkFilter);
        }

        public static LoggingFilterLinksFiltering CreateDisabled()
        {
            return new LoggingFilterLinksFiltering(false, null, null, null);
        }

        public bool Accepts(INode start, INode end, ILinkTo link)
        {
            return Enabled
                   && (startNodeFilter == null || startNodeFilter(start))
                   && (endNodeFilter == null || endNodeFilter(end))
                   && (linkFilter == null || linkFilter(link));
        }
    }

    /// <summary>
    /// Makes a filter of one kind (node, link, feature) from one XML condition: the element's name is the
    /// property, its text the value.
    /// </summary>
    public interface ILogFilterFactory
    {
        string Name { get; }

        Func<object, bool> Create(string property, string value);
    }

    /// <summary>
    /// A log filter factory over one kind of object.
    /// </summary>
    public abstract class LogFilterFactory<T> : ILogFilterFactory where T : class
    {
        private readonly Dictionary<string, Func<T, string>> properties;

        protected LogFilterFactory(string name, Dictionary<string, Func<T, string>> properties)
        {
            Name = name;
            this.properties = properties;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Accepts an object whose property reads as the value (ignoring case); an unknown property is an error.
        /// </summary>
        public Func<object, bool> Create(string property, string value)
        {
            Func<T, string> read;
            if (!properties.TryGetValue(property, out read))
            {
                throw new ArgumentException("Unknown " + Name + " log filter property: " + property);
            }

            return obj => obj is T && string.Equals(read((T)obj), value, StringComparison.OrdinalIgnoreCase);
        }
    }

    public sealed class NodeLogFilterFactory : LogFilterFactory<INode>
    {
        private NodeLogFilterFactory() : base("Node", new Dictionary<string, Func<INode, string>>
        {
            { "Id", n => n.Id.ToString() },
            { "NodeID", n => n.GetFeature<Features.NodeID>(Features.FeatureID.NODE_ID).Select(id => id.ToString()).GetValueOrDefault() },
            { "IpAddress", n => string.Join(",", Actions.NodeKeys.Ips(n)) },
        })
        {
        }

        public static ILogFilterFactory Create()
        {
            return new NodeLogFilterFactory();
        }
    }

    public sealed class LinkLogFilterFactory : LogFilterFactory<ILinkTo>
    {
        private LinkLogFilterFactory() : base("Link", new Dictionary<string, Func<ILinkTo, string>>
        {
            { "Generator", l => l.Generator },
            { "Source", l => l.SourceNodeId.ToString() },
            { "Target", l => l.TargetNodeId.ToString() },
        })
        {
        }

        public static ILogFilterFactory Create()
        {
            return new LinkLogFilterFactory();
        }
    }

    public sealed class FeatureLogFilterFactory : LogFilterFactory<IFeature>
    {
        private FeatureLogFilterFactory() : base("Feature", new Dictionary<string, Func<IFeature, string>>
        {
            { "FeatureID", f => f.FeatureID.ToString() },
            { "Type", f => f.GetType().Name },
        })
        {
        }

        public static ILogFilterFactory Create()
        {
            return new FeatureLogFilterFactory();
        }
    }

    /// <summary>
    /// The log filter factories by name.
    /// </summary>
    public class LogFilterManager
    {
        private readonly Dictionary<string, ILogFilterFactory> factories;

        public LogFilterManager(IEnumerable<ILogFilterFactory> factories)
        {
            this.factories = factories.ToDictionary(f => f.Name, StringComparer.OrdinalIgnoreCase);
        }

        public ILogFilterFactory Get(string name)
        {
            ILogFilterFactory factory;
            if (!factories.TryGetValue(name, out factory))
            {
                throw new ArgumentException("Unknown log filter kind: " + name);
            }

            return factory;
        }
    }

    /// <summary>
    /// Builds filters from XML: each child element of the given element is one condition; an object passes
    /// when any condition holds. No element: nothing passes.
    /// </summary>
    public static class LogFilterBuilderFromXml
    {
        public static Func<INode, bool> CreateForNode(LogFilterManager manager, XElement element)
        {
            var filter = Build(manager.Get("Node"), element);
            return node => filter(node);
        }

        public static Func<ILinkTo, bool> CreateForLink(LogFilterManager manager, XElement element)
        {
            var filter = Build(manager.Get("Link"), element);
            return link => filter(link);
        }

        public static Func<IFeature, bool> CreateForFeature(LogFilterManager manager, XElement element)
        {
            var filter = Build(manager.Get("Feature"), element);
            return feature => filter(feature);
        }

        private static Func<object, bool> Build(ILogFilterFactory factory, XElement element)
        {
            if (element == null)
            {
                return obj => false;
            }

            var conditions = element.Elements().Select(e => factory.Create(e.Name.LocalName, e.Value.Trim())).ToList();
            return obj => conditions.Any(c => c(obj));
        }
    }
}
