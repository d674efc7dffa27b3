/*
 * Declares the topology service contract that clients call through WCF. The interface extends
 * IDisposable, so a proxy can be released with using. Each operation is marked
 * NetDataContractFormat and declares one fault contract: TopologyFaultContract for the root node
 * and auto-dependency calls, and CoreFaultContract for topology calculation and trace route.
 */
using System;
using System.ServiceModel;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Topology.Common
{
    /// <summary>
    /// Name and Namespace fix the contract's identity on the wire. The namespace text is repeated
    /// in Strings.ServiceNamespace, and changing one does not change the other.
    /// </summary>
    [ServiceContract(
    Name = "TopologyBusinessLayer",
    Namespace = "http://schemas.netmonitor.example/2008/Topology")]
    [I18N]
    [Hubble]
    public interface ITopologyBusinessLayer : IDisposable
    {
        [OperationContract(Name = "GetPollerRootNodeId")]
        [NetDataContractFormat]
        [FaultContract(typeof(TopologyFaultContract))]
        int GetPollerRootNodeId();

        /// <summary>
        /// Calculates automatic network dependency for all nodes.
        /// </summary>
        [OperationContract(Name = "CalculateSystemAutoDependency")]
        [NetDataContractFormat]
        [FaultContract(typeof(TopologyFaultContract))]
        void CalculateSystemAutoDependency();

        /// <summary>
        /// Deletes all automatic network dependency relations.
        /// </summary>
        [OperationContract(Name = "DeleteAutoDependencyEntries")]
        [NetDataContractFormat]
        [FaultContract(typeof(TopologyFaultContract))]
        void DeleteAutoDependencyEntries();

        /// <summary>
        /// Calculates topology information for all nodes.
        /// </summary>
        [OperationContract(Name = "CalculateSystemTopology")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void CalculateSystemTopology();

        [OperationContract(Name = "TraceRoute")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        TracerouteResult TraceRoute(string destinationHostNameOrIpAddress);
    }
}
