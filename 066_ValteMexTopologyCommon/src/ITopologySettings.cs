/*
 * Read-only access to topology, auto-dependency and SNMP topology settings. Every property has
 * only a getter, so consumers cannot change a value through this interface.
 */
using System;

namespace ValteMex.Topology.Common
{
    public interface ITopologySettings
    {
        bool TopologyEnabled { get;  }
        bool TopologyCalculation64bitEnabled { get; }             
        /// <summary>
        /// Durations are typed as TimeSpan, while the auto-dependency factors and reply limits are
        /// plain ints.
        /// </summary>
        TimeSpan TopologyCalculationFrequency { get;  }
        TimeSpan TopologyCalculationDelay { get; }
        string CalculationConfiguration { get;  }
        int AutoDependencyRootCalculationFactor { get; }
        int AutoDependencyDeleteDelayFactor { get; }
        bool AutoDependencyEnableCacheTopologyConnections { get; }
        int AutoDependencyTopologyConnectionsCacheRenewalInMinutes { get; }
        TimeSpan SnmpTopologyTimeout { get; }
        int SnmpTopologyMaxReplies { get; }
        bool Prefer64Worker { get; }
        string VeloCloudPortIdRegEx { get; }
    }
}
