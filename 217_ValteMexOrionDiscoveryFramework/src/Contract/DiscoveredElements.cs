using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ValteMex.Orion.Discovery.Contract.Enums;
using ValteMex.Orion.Discovery.Contract.Features;

namespace ValteMex.Orion.Discovery.Contract.Enums
{
    /// <summary>
    /// How one discovery activity ended on an endpoint.
    /// </summary>
    public enum DiscoveryOutcome
    {
        Success,
        Succeeded,
        Discovered,
        NotDiscovered,
        NotSucceeded,
        Failed,
        Error
    }
}

namespace ValteMex.Orion.Discovery.Contract.Features
{
    /// <summary>
    /// A named value of a discovered feature.
    /// </summary>
    public abstract class DiscoveredProperty
    {
        protected DiscoveredProperty(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public abstract object Value { get; set; }
    }

    public class DiscoveredPropertyOfT<T> : DiscoveredProperty
    {
        private T value;

        public DiscoveredPropertyOfT(string name) : base(name)
        {
        }

        public override object Value
        {
            get { return value; }
            set { this.value = (T)value; }
        }
    }

    /// <summary>
    /// Something learnt about an endpoint (a node, its pollers, a virtualization role), kept as named
    /// properties.
    /// </summary>
    public abstract class DiscoveredFeatureBase
    {
        protected DiscoveredFeatureBase()
        {
            InternalProperties = new Dictionary<string, DiscoveredProperty>();
        }

        protected Dictionary<string, DiscoveredProperty> InternalProperties { get; private set; }

        public abstract string ElementName { get; }
    }
}

namespace ValteMex.Orion.Discovery.Contract
{
    /// <summary>
    /// What an activity reports about one endpoint.
    /// </summary>
    public class ActivityResultBase
    {
        public Type ActivityType { get; set; }
        public string Message { get; set; }
        public DiscoveryOutcome Outcome { get; set; }
    }

    /// <summary>
    /// Anything that discovery finds; activities name the element they fill.
    /// </summary>
    public abstract class DiscoveredElement
    {
        protected DiscoveredElement()
        {
            Features = new List<DiscoveredFeatureBase>();
            Protocols = new List<object>();
        }

        public List<DiscoveredFeatureBase> Features { get; private set; }

        /// <summary>
        /// The protocol contexts (SNMP, WMI, VMware) that answered on this element.
        /// </summary>
        public List<object> Protocols { get; private set; }

        public T GetFirstFeatureOfType<T>() where T : DiscoveredFeatureBase
        {
            return Features.OfType<T>().FirstOrDefault();
        }

        public T GetFirstFeatureOfTypeOrAddNew<T>(Func<T> create) where T : DiscoveredFeatureBase
        {
            var feature = GetFirstFeatureOfType<T>();
            if (feature == null)
            {
                feature = create();
                Features.Add(feature);
            }
            return feature;
        }

        public T GetFirstProtocolOfType<T>() where T : class
        {
            return Protocols.OfType<T>().FirstOrDefault();
        }
    }

    /// <summary>
    /// One address that discovery scans: the protocols that answered there, the features found and
    /// the result of each activity.
    /// </summary>
    public class DiscoveredEndpoint : DiscoveredElement
    {
        private readonly List<ActivityResultBase> activityResults = new List<ActivityResultBase>();

        public DiscoveredEndpoint(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public IPAddress IPAddress { get; set; }
        public int HopLeftCount { get; set; }
        public bool ForceNextIteration { get; set; }

        public IList<ActivityResultBase> ActivityResults
        {
            get { lock (activityResults) return activityResults.ToList(); }
        }

        public void AddActivityResult(ActivityResultBase result)
        {
            lock (activityResults)
            {
                activityResults.Add(result);
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The view of an endpoint that a conditional step is handed: it reads protocols and features and
    /// reports results, but cannot replace the endpoint's lists.
    /// </summary>
    public class DiscoveredEndpointSafe
    {
        private readonly DiscoveredEndpoint endpoint;

        public DiscoveredEndpointSafe(DiscoveredEndpoint endpoint)
        {
            this.endpoint = endpoint;
        }

        public IPAddress IPAddress
        {
            get { return endpoint.IPAddress; }
        }

        public T GetFirstProtocolOfType<T>() where T : class
        {
            return endpoint.GetFirstProtocolOfType<T>();
        }

        public T GetFirstFeatureOfType<T>() where T : DiscoveredFeatureBase
        {
            return endpoint.GetFirstFeatureOfType<T>();
        }

        public T GetFirstFeatureOfTypeOrAddNew<T>(Func<T> create) where T : DiscoveredFeatureBase
        {
            return endpoint.GetFirstFeatureOfTypeOrAddNew(create);
        }

        public void AddActivityResult(ActivityResultBase result)
        {
            endpoint.AddActivityResult(result);
        }
    }
}
