using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.Features;
using ValteMex.Orion.Discovery.Contract.Models;

namespace ValteMex.Orion.Core.DiscoveryPlugin
{
    /// <summary>
    /// The credentials of a core discovery, kept in the order they are tried.
    /// </summary>
    [CollectionDataContract(Name = "SerializableCredentialList", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class SerializableCredentialList : List<Credential>
    {
        public SerializableCredentialList()
        {
        }

        public SerializableCredentialList(IEnumerable<Credential> credentials) : base(credentials)
        {
        }
    }

    /// <summary>
    /// What the core plug-in scans: ranges, subnets and single addresses or names, with the
    /// credentials it tries.
    /// </summary>
    public class CoreDiscoveryPluginConfiguration : DiscoveryPluginConfigurationBase
    {
        public int WmiRetries { get; set; }
        public TimeSpan WmiRetryInterval { get; set; }
        public List<IPAddressRange> AddressRange { get; set; }
        public bool IsBack { get; set; }
        public List<Subnet> SubnetList { get; set; }
        public SortedList<int, int> SharedCredentials { get; set; }
        public SerializableCredentialList Credentials { get; set; }
        public List<string> BulkList { get; set; }
    }

    /// <summary>
    /// The core plug-in's part of a job: the targets and the credentials tried on them.
    /// </summary>
    public class CoreDiscoveryPluginJobDescription : DiscoveryPluginJobDescriptionBase,
        IDiscoveryTargetsJobDescription, IDiscoveryCredentialsJobDescription
    {
        public CoreDiscoveryPluginJobDescription()
        {
            Targets = new List<DiscoveryTargetBase>();
            Credentials = new List<Credential>();
        }

        public List<DiscoveryTargetBase> Targets { get; set; }
        public List<Credential> Credentials { get; private set; }
        public int WmiRetries { get; set; }
        public TimeSpan WmiRetryInterval { get; set; }
        public bool WmiAutoCorrectRDNSInconsistency { get; set; }
    }

    public class SingleIpTarget : DiscoveryTargetBase
    {
        public IPAddress IP { get; set; }

        public override IEnumerable<IPAddress> GetAddresses()
        {
            if (IP != null)
                yield return IP;
        }
    }

    /// <summary>
    /// Every IPv4 address from the first to the last, both included.
    /// </summary>
    public class IpRangeTarget : DiscoveryTargetBase
    {
        public IpRangeTarget(string begin, string end)
        {
            Begin = IPAddress.Parse(begin);
            End = IPAddress.Parse(end);
        }

        public IPAddress Begin { get; private set; }
        public IPAddress End { get; private set; }

        public override IEnumerable<IPAddress> GetAddresses()
        {
            uint first = ToUInt(Begin), last = ToUInt(End);
            for (ulong value = first; value <= last; value++)
                yield return FromUInt((uint)value);
        }

        internal static uint ToUInt(IPAddress address)
        {
            var bytes = address.GetAddressBytes();
            return ((uint)bytes[0] << 24) | ((uint)bytes[1] << 16) | ((uint)bytes[2] << 8) | bytes[3];
        }

        internal static IPAddress FromUInt(uint value)
        {
            return new IPAddress(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });
        }
    }

    /// <summary>
    /// The host addresses of a subnet (network and broadcast addresses left out where the subnet has
    /// more than two addresses).
    /// </summary>
    public class SubnetTarget : DiscoveryTargetBase
    {
        public SubnetTarget(string subnetIP, string subnetMask)
        {
            SubnetIP = IPAddress.Parse(subnetIP);
            SubnetMask = IPAddress.Parse(subnetMask);
        }

        public IPAddress SubnetIP { get; private set; }
        public IPAddress SubnetMask { get; private set; }

        public override IEnumerable<IPAddress> GetAddresses()
        {
            uint mask = IpRangeTarget.ToUInt(SubnetMask);
            uint network = IpRangeTarget.ToUInt(SubnetIP) & mask;
            uint broadcast = network | ~mask;
            if (broadcast - network < 2)
            {
                for (ulong value = network; value <= broadcast; value++)
                    yield return IpRangeTarget.FromUInt((uint)value);
                yield break;
            }
            for (ulong value = network + 1; value < broadcast; value++)
                yield return IpRangeTarget.FromUInt((uint)value);
        }
    }

    /// <summary>
    /// The core plug-in's result: nodes with their pollers, volumes and MAC addresses.
    /// </summary>
    public class CoreDiscoveryPluginResult : DiscoveryPluginResultBase
    {
        public CoreDiscoveryPluginResult()
        {
            DiscoveredNodes = new List<DiscoveredNode>();
            DiscoveredPollers = new List<DiscoveredPoller>();
            DiscoveredVolumes = new List<DiscoveredVolume>();
            DiscoveredMACAddresses = new List<DiscoveredMACAddress>();
        }

        public int? ProfileId { get; set; }
        public List<DiscoveredNode> DiscoveredNodes { get; set; }
        public List<DiscoveredPoller> DiscoveredPollers { get; set; }
        public List<DiscoveredVolume> DiscoveredVolumes { get; set; }
        public List<DiscoveredMACAddress> DiscoveredMACAddresses { get; set; }

        public override string PluginShortName
        {
            get { return "Core"; }
        }

        public override IEnumerable<IDiscoveredObject> GetDiscoveredObjects()
        {
            return DiscoveredNodes.Cast<IDiscoveredObject>()
                .Concat(DiscoveredVolumes)
                .Concat(DiscoveredPollers);
        }
    }

    public class DiscoveredMACAddress
    {
        public int DiscoveredNodeID { get; set; }
        public string MACAddress { get; set; }
    }
}

namespace ValteMex.Orion.Discovery.Contract
{
    /// <summary>
    /// Reads the node that the core plug-in made of an endpoint.
    /// </summary>
    public static class DiscoveredEndpointExtensions
    {
        public static int? GetNodeID(this DiscoveredEndpoint endpoint)
        {
            var node = endpoint.GetFirstFeatureOfType<Orion.Core.DiscoveryPlugin.Features.DiscoveredNodeFeature>();
            return node?.NodeID;
        }
    }
}

namespace ValteMex.Orion.Core.DiscoveryPlugin.Features
{
    /// <summary>
    /// The poller types that inventory found a node to support.
    /// </summary>
    public class DiscoveredNodePollers : DiscoveredFeatureBase
    {
        private const string Key = "Core.NodePollers.PollerTypes";

        public DiscoveredNodePollers()
        {
            InternalProperties.Add(Key, new DiscoveredPropertyOfT<List<string>>(Key) { Value = new List<string>() });
        }

        public override string ElementName => "Core.NodePollers";

        public List<string> PollerTypes
        {
            get { return (List<string>)InternalProperties[Key].Value; }
        }

        public void AddPollerTypes(IEnumerable<string> pollerTypes)
        {
            foreach (var pollerType in pollerTypes)
            {
                if (!PollerTypes.Contains(pollerType))
                    PollerTypes.Add(pollerType);
            }
        }
    }

    /// <summary>
    /// The node an endpoint is: what its agent says about itself, and the id the result gives it.
    /// </summary>
    public class DiscoveredNodeFeature : DiscoveredFeatureBase
    {
        public override string ElementName => "Core.Node";

        public int? NodeID { get; set; }
        public DiscoveredNodeSubType SubType { get; set; }
        public string SysName { get; set; }
        public string SysObjectId { get; set; }
        public string SysDescription { get; set; }
        public int SysServices { get; set; }
        public string Location { get; set; }
        public string Contact { get; set; }
        public int? CredentialId { get; set; }
        public List<string> MACAddresses { get; set; } = new List<string>();
    }
}
