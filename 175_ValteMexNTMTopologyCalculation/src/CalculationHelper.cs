/*
 * Turns raw strings and collected records into typed values such as MAC, IP, CDP device ID,
 * sysname, interface index and port, and builds interface-address and route-table features from
 * them. It also reads the allowed interface and route types from the calculation configuration.
 * The instance members share this helper's memoizers and validators, and each generator creates
 * its own helper. The Create* properties hand out delegates that callers pass to providers, while
 * the static members use only their arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Topology.Calculation.Models;
using ValteMex.Orion.Topology.Framework.Actions.LinkProviders;
using ValteMex.Orion.Topology.Framework.Common;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;
using ValteMex.Orion.Topology.Framework.Links;

namespace ValteMex.NTM.Topology.Calculation
{
    internal class CalculationHelper
    {
        /// <summary>
        /// These memoizers belong to this helper alone. CreateMac, CreateIP and CreateNodeId send
        /// every parsed value through Get.
        /// </summary>
        private readonly Memoize<NodeID, NodeID> nodeIdMemoize = Memoize.CreateForImmutable<NodeID>();
        private readonly Memoize<IpAddress, IpAddress> ipMemoize = Memoize.CreateForImmutable<IpAddress>();
        private readonly Memoize<MacAddress, MacAddress> macMemoize = Memoize.CreateForImmutable<MacAddress>();
        /// <summary>
        /// CreateCdp and CreateSysname return whatever Check gives for the TryCreate result, so
        /// these validators decide the final value.
        /// </summary>
        private readonly IValidator<CdpDeviceID> cdpValidator = CdpDeviceID.CreateValidatorByLength(2);
        private readonly IValidator<Sysname> sysnameValidator = Sysname.CreateValidatorByLength(2);

        public IValidator<CdpDeviceID> CdpValidator
        {
            get
            {
                return this.cdpValidator;
            }
        }

        public IValidator<Sysname> SysnameValidator
        {
            get
            {
                return this.sysnameValidator;
            }
        }

        /// <summary>
        /// Each access builds a new delegate bound to this helper. An unparsable string gives null.
        /// A parsed address is memoized and then passed to GetValidAddress, which also yields null
        /// when IsSpecial reports true.
        /// </summary>
        public Func<string, MacAddress> CreateMac
        {
            get
            {
                return MakeFunc<string, MacAddress>(input =>
                {
                    var address = MacAddress.TryCreate(input);

                    return address != null
                        ? this.GetValidAddress(this.macMemoize.Get(address))
                        : null;
                });
            }
        }

        /// <summary>
        /// Unlike CreateMac, a parsed IP is only memoized and gets no special-address filter.
        /// </summary>
        public Func<string, IpAddress> CreateIP
        {
            get
            {
                return MakeFunc<string, IpAddress>(input =>
                {
                    var address = IpAddress.TryCreate(input);

                    return address != null
                        ? this.ipMemoize.Get(address)
                        : null;
                });
            }
        }

        public Func<string, CdpDeviceID> CreateCdp
        {
            get
            {
                return MakeFunc<string, CdpDeviceID>(input => this.CdpValidator.Check(CdpDeviceID.TryCreate(input)));
            }
        }

        public Func<string, Sysname> CreateSysname
        {
            get
            {
                return MakeFunc<string, Sysname>(input => this.SysnameValidator.Check(Sysname.TryCreate(input)));
            }
        }

        /// <summary>
        /// Only a string that Int32.TryParse accepts reaches IfIndex.TryCreate. Null or "abc"
        /// returns null.
        /// </summary>
        public IfIndex ParseIfIndex(string val)
        {
            int ifindex;
            return (Int32.TryParse(val, out ifindex))
                ? IfIndex.TryCreate(ifindex)
                : null;
        }

        /// <summary>
        /// Integer text is taken as an interface index and anything else as an interface name. For
        /// example, "12" gives an index port, "Gi0/1" gives a name port, and "-3" still takes the
        /// index route.
        /// </summary>
        public Layer2PortInfo ParsePort(string value)
        {
            int ifIndex;
            return (int.TryParse(value, out ifIndex))
                ? Layer2PortInfo.MakeFromIfIndex(IfIndex.TryCreate(ifIndex))
                : Layer2PortInfo.MakeFromIfName(IfName.TryCreate(value));
        }

        /// <summary>
        /// Looks up the first PortMapInfo whose IPAddress string equals ip exactly, then takes the
        /// first of its entries whose Port equals value.
        /// </summary>
        public Layer2PortInfo ParsePortNumber(string ip, int value, ICollectionsStore collections)
        {
            var portInfoArr = collections.GetCalculationData<PortMapInfo>();
            var portInfo = portInfoArr.FirstOrDefault(it => it.IPAddress == ip);
            var index = portInfo != null
                ? portInfo.Entries.FirstOrDefault(e => e.Port == value)?.InterfaceIndex
                : null;
            // Falls back to the port number itself when no record or entry matches. If an entry
            // maps port 5 to index 10005, the result uses 10005; without one it uses 5.
            return Layer2PortInfo.MakeFromIfIndex(IfIndex.TryCreate(index ?? value));
        }

        /// <summary>
        /// Concatenates lazily in argument order. With no arguments it yields an empty sequence.
        /// </summary>
        public IEnumerable<T> JoinSequences<T>(params IEnumerable<T>[] seqs)
        {
            return seqs.SelectMany(seq => seq);
        }

        public Func<TInput, TOutput> MakeFunc<TInput, TOutput>(Func<TInput, TOutput> func)
        {
            return func;
        }

        public MacAddress GetValidAddress(MacAddress address)
        {
            if (address == null)
            {
                return null;
            }

            if (address.IsSpecial())
            {
                return null;
            }

            return address;
        }

        /// <summary>
        /// Builds one InterfaceAddress per entry, in entry order, and skips none. An empty table
        /// gives an empty list.
        /// </summary>
        public InterfaceAddressList CreateAddressFeature(AddressTableInfo info, Func<string, IpAddress> createIp)
        {
            var list = new InterfaceAddressList();

            foreach (var addrInfo in info.Entries)
            {
                var ip = createIp(addrInfo.IpAddress);
                var mask = CidrMask.Create(addrInfo.Mask);
                var ifIndex = IfIndex.TryCreate(addrInfo.IfIndex);
                var ifAddress = InterfaceAddress.Create(ip, mask, Maybe.Some(ifIndex));
                list.Add(ifAddress);
            }

            return list;
        }

        public RouteTableEntryList CreateRouteFeature(RouteInfo info, Func<string, IpAddress> createIp)
        {
            var list = new RouteTableEntryList();
            // Only route types 3 and 4 are kept. This filter is fixed here and does not use
            // GetAlowedRouteTypes.
            var indirectAndDirectEntries = info.Entries.Where(it => it.RouteType == 3 || it.RouteType == 4);
            foreach (var entryInfo in indirectAndDirectEntries)
            {
                // The last argument is true only for type 3. Entries for which Create returns null
                // are dropped.
                var entry = RouteTableEntry.Create(Subnet.Create(createIp(entryInfo.IpDest), CidrMask.Create(entryInfo.Mask)), createIp(entryInfo.NextHopIp), IfIndex.TryCreate(entryInfo.IfIndex), entryInfo.RouteType == 3);
                if (entry != null)
                    list.Add(entry);
            }

            return list;
        }

        public bool SubnetFilter(Subnet subnet)
        {
            var nativeIpBase = subnet.IP.ToIP();

            if (IPAddress.IsLoopback(nativeIpBase))
                return false;

            if (nativeIpBase.Equals(IPAddress.IPv6Any))
                return false;

            return true;
        }

        public NodeID CreateNodeId(int nodeId)
        {
            return this.nodeIdMemoize.Get(NodeID.TryCreate(nodeId));
        }

        /// <summary>
        /// Only the first config entry with the AllowedInterfaceTypes key is read, and its value is
        /// split on ';'.
        /// </summary>
        public static HashSet<int> GetAlowedInterfaceTypes(CalculationConfiguration config)
        {
            if (config.DataProviderConfig == null ||
                !config.DataProviderConfig.Any(providerConfig => providerConfig.Key == KnownDataProviderConfigs.AllowedInterfaceTypes))
            {
                // This default set is used when no provider config exists or no entry has the key.
                return new HashSet<int> { 6, 53, 54, 62, 69, 117, 135, 136 };
            }

            var result = new HashSet<int>();
            var allowedInterfaces = config.DataProviderConfig.First(p => p.Key == KnownDataProviderConfigs.AllowedInterfaceTypes)
                .Value.Split(';');
            // Unparsable tokens become int.MinValue and are filtered out below, and duplicates
            // collapse in the set, so "6;abc;6;117" gives {6, 117}. An empty value gives an empty
            // set, not the default.
            var ints = allowedInterfaces.Select(s =>
            {
                int val;
                return (int.TryParse(s, out val)) ? val : int.MinValue;
            });
            foreach (int type in ints.Where(type => type != int.MinValue))
            {
                result.Add(type);
            }
            return result;
        }

        /// <summary>
        /// Parses the same way as GetAlowedInterfaceTypes, but reads the AllowedRouteTypes key and
        /// has its own default set.
        /// </summary>
        public static HashSet<int> GetAlowedRouteTypes(CalculationConfiguration config)
        {
            if (config.DataProviderConfig == null ||
                !config.DataProviderConfig.Any(providerConfig => providerConfig.Key == KnownDataProviderConfigs.AllowedRouteTypes))
            {
                return new HashSet<int> { 1, 3, 4 };
            }
            var result = new HashSet<int>();
            var allowedRouteTypes = config.DataProviderConfig.First(p => p.Key == KnownDataProviderConfigs.AllowedRouteTypes)
                .Value.Split(';');
            var ints = allowedRouteTypes.Select(s =>
            {
                int val;
                return (int.TryParse(s, out val)) ? val : int.MinValue;
            });
            foreach (var type in ints.Where(type => type != int.MinValue))
            {
                result.Add(type);
            }

            return result;
        }

        /// <summary>
        /// Returns 0 when ip is null or nothing matches. Records match when their IPAddress string,
        /// parsed by IpAddress.TryCreate, equals ip, and the first entry with the given index
        /// across those records wins.
        /// </summary>
        public static int GetInterfaceType(IpAddress ip, int ifIndex, IEnumerable<TopologyInterface> interfaceInfos)
        {
            if (ip == null)
                return 0;
            var interfaceEntry = interfaceInfos
                .Where(it => ip.Equals(IpAddress.TryCreate(it.IPAddress)))
                .SelectMany(it => it.Entries)
                .FirstOrDefault(it => it.InterfaceIndex == ifIndex);

            return interfaceEntry != null ? interfaceEntry.InterfaceType : 0;
        }

        public static bool IsIpValid(string ip)
        {
            if (String.IsNullOrEmpty(ip))
            {
                return false;
            }

            IPAddress address;

            if (!IPAddress.TryParse(ip, out address))
            {
                return false;
            }

            var ipv6Failed = address.Equals(IPAddress.IPv6Any) ||
                             address.Equals(IPAddress.IPv6None) ||
                             address.Equals(IPAddress.IPv6Loopback);

            var ipv4Failed = address.Equals(IPAddress.Broadcast) ||
                             address.Equals(IPAddress.None) ||
                             address.Equals(IPAddress.Loopback) ||
                             address.Equals(IPAddress.Any);

            return !(ipv6Failed || ipv4Failed);
        }
    }
}
