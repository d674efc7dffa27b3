using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Topology.Framework.Engine
{
    /// <summary>
    /// A node of one calculation: one feature per feature id (a later one replaces an earlier one) and its
    /// outgoing links, each link once.
    /// </summary>
    internal sealed class Node : INode
    {
        private readonly Dictionary<int, IFeature> features = new Dictionary<int, IFeature>();
        private readonly List<ILinkTo> links = new List<ILinkTo>();

        public Node(NID id)
        {
            Id = id;
        }

        public NID Id { get; private set; }

        public bool HasFeature(int featureId)
        {
            return features.ContainsKey(featureId);
        }

        public bool HasFeature<T>() where T : IFeature
        {
            return features.Values.OfType<T>().Any();
        }

        public Maybe<T> GetFeature<T>(int featureId) where T : IFeature
        {
            IFeature feature;
            return features.TryGetValue(featureId, out feature) && feature is T ? Maybe.Some((T)feature) : Maybe<T>.None;
        }

        public Maybe<T> GetFeature<T>() where T : IFeature
        {
            return features.Values.OfType<T>().Select(Maybe.Some).FirstOrDefault();
        }

        public void SetFeature(IFeature feature)
        {
            if (feature != null)
            {
                features[feature.FeatureID] = feature;
            }
        }

        public IEnumerable<IFeature> GetFeatures()
        {
            return features.Values.ToList();
        }

        public IEnumerable<ILinkTo> GetLinks()
        {
            return links.ToList();
        }

        public IEnumerable<T> GetLinksOfType<T>() where T : ILinkTo
        {
            return links.OfType<T>().ToList();
        }

        public bool AddLink(ILinkTo link)
        {
            if (link == null || links.Contains(link))
            {
                return false;
            }

            links.Add(link);
            return true;
        }

        public bool RemoveLink(ILinkTo link)
        {
            return links.Remove(link);
        }

        public override string ToString()
        {
            return "Node " + Id;
        }
    }
}
