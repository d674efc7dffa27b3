using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using Snmp.Tests;
using ValteMex.NTM.Common.CodeStructures;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Credentials;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Pollers;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Pollers.Execution;
using ValteMex.NTM.Pollers.ResultsProcessing;
using ValteMex.NTM.Pollers.Roles.Router;
using ValteMex.NTM.Pollers.Topology.Results;
using ValteMex.NTM.Pollers.Topology.SNMP;
using ValteMex.NTM.Pollers.Topology.SNMP.VLAN;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Pollers.Node.IPAddresses.Settings;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.SNMP;
using ValteMex.Topology.Pollers.Settings;
using Xunit;

namespace NTM.Tests
{
    /// <summary>
    /// snmpd on 127.0.0.1 at the SNMP port, where the plan executor polls a target.
    /// </summary>
    public sealed class SnmpdOnAgentPort : SnmpdFixture
    {
        public const string Collection = "snmpd on the agent port";

        /// <summary>
        /// An Allied Telesis VLAN table (ATWS-VLAN-MIB) row with an index and no name: VLAN 5.
        /// </summary>
        public const string UnnamedVlan = "override 1.3.6.1.4.1.207.8.17.3.1.1.1.5 integer 5\n";

        public SnmpdOnAgentPort() : base(161, BridgeTable + UnnamedVlan)
        {
        }
    }

    // The classes that start snmpd on the agent port run one after the other.
    [Collection(SnmpdOnAgentPort.Collection)]
    public class PollingTests : IClassFixture<SnmpdOnAgentPort>, IDisposable
    {
        private readonly string _mapFile = Path.Combine(Path.GetTempPath(), "ntm-poll-" + Guid.NewGuid().ToString("N") + ".ntm");

        private static string Schema
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "NTMMap.sql"); }
        }

        public void Dispose()
        {
            File.Delete(_mapFile);
        }

        private List<NtmPollerResultWrapper> PollLocalhost(string community, List<PollingStatusArgs> progress)
        {
            return PollLocalhost(community, progress, NtmSnmpIpAddressesPoller.PollerType, new IPAddressesPollerSettings { IpAddress = "127.0.0.1" });
        }

        private List<NtmPollerResultWrapper> PollLocalhost(string community, List<PollingStatusArgs> progress, string pollerType, PollerSettingsBase pollerSettings,
            bool processResults = false)
        {
            using (var provider = new SQLiteConnectionProvider(_mapFile, Schema, () => null))
            {
                provider.CreateTargetDatabase();
                var store = new DefaultStorage(provider);
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(store);
                var credentials = new CredentialsManagerBuilder().Build(factory);
                credentials.StoreCredentials(new List<Credential> { new SnmpCredentialsV2 { Name = "lab", Community = community } });

                var services = new GenericServiceContainer();
                services.AddService<StoreBase>(store);
                services.AddService(new PollingConfiguration { GlobalSettings = { new SnmpGlobalSettings { RequestTimeout = 1000 } } });

                var target = new RemoteTarget("127.0.0.1")
                {
                    NodeId = 1,
                    Type = NetObjectType.SNMP,
                    SnmpVersion = SNMPVersion.SNMP2c,
                    CredentialId = credentials.GetCredentialsList<SnmpCredentialsV2>().Single().ID
                };
                target.PollerPairs.Add(Tuple.Create(pollerType, pollerSettings));

                var results = new List<NtmPollerResultWrapper>();
                NtmPollingPlanExecutorCreator.CreateDefaultWithServicesAndProgress(services, (sender, args) => progress.Add(args))
                    .Execute(new List<RemoteTarget> { target }, results);
                if (processResults)
                    NtmPollingResultsCreator.CreateDefaultWithServices(services).Process(results);
                return results;
            }
        }

        [Fact]
        public void PlanExecutorPollsTheTargetsAddressesWithMaskAndIfIndexUsingItsStoredCommunity()
        {
            var progress = new List<PollingStatusArgs>();

            var result = Assert.Single(PollLocalhost("public", progress));

            Assert.Equal(ResultState.Success, result.Outcome);
            Assert.Equal(1, result.NodeId);
            Assert.Equal(typeof(NtmIPAddressesResults).Name, result.ResultType);
            var loopback = ((NtmIPAddressesResults)result.Result).SubnetsAndIndexes["127.0.0.1"];
            Assert.Equal("255.0.0.0", loopback.Item1);
            Assert.Equal(1, loopback.Item2);
            var done = Assert.Single(progress);
            Assert.Equal(100, done.PercentsDone);
            Assert.Equal("127.0.0.1", done.LastEndpoint);
        }

        [Fact]
        public void RouterRolePollerReadsTheRouteTableAndItsSubnetsAsTheKernelHasThem()
        {
            // The kernel's routes, as snmpd reads them: destination and mask in host byte order.
            var expected = File.ReadAllLines("/proc/net/route").Skip(1)
                .Select(line => line.Split('\t'))
                .Select(f => new { Dest = new IPAddress(uint.Parse(f[1], NumberStyles.HexNumber)).ToString(), Mask = new IPAddress(uint.Parse(f[7], NumberStyles.HexNumber)).ToString() })
                .Where(r => r.Mask != "0.0.0.0" && r.Mask != "255.255.255.255" && !r.Dest.StartsWith("127.", StringComparison.Ordinal))
                .Select(r => r.Dest + "/" + r.Mask).Distinct().OrderBy(r => r);

            var result = Assert.Single(PollLocalhost("public", new List<PollingStatusArgs>(), NtmIpRouteTablePoller.PollerType, null));

            Assert.Equal(ResultState.Success, result.Outcome);
            var routes = (NtmRouterPollerResult)result.Result;
            Assert.Equal(expected, routes.Subnets.Select(s => s.SubnetIP + "/" + s.SubnetMask).OrderBy(r => r));
            Assert.True(routes.RoutingData.Count >= routes.Subnets.Count);
        }

        [Fact]
        public void Layer2WrappersPlanStoresTheBridgeTableInTheMapThroughTheL2Handler()
        {
            // The pair 165's planner gives a node whose stored pollers name the bridge table.
            var plan = new Layer2TopologyPollerSettings { ItemsPollerType = Layer2Dot1dTpFdbNoVLANs.PollerType };

            var result = Assert.Single(PollLocalhost("public", new List<PollingStatusArgs>(), Layer2Topology.PollerType, plan, processResults: true));

            Assert.Equal(ResultState.Success, result.Outcome);
            using (var map = new SQLiteConnectionProvider(_mapFile, () => null))
            {
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(map));
                var entry = Assert.Single(factory.GetDataAccessor<IBridgeDataAccessor>().GetAllNodeL2Connections());
                Assert.Equal((1, 3, "001122334455", 3), (entry.NodeId, entry.Port, entry.MacAddress, entry.Status));
            }
        }

        [Fact]
        public void RoutingInventoryOfDiscoveryPicksTheFirstRouteTableTheAgentAnswers()
        {
            // The pairs the discovery's router inventory step is given, in its order.
            var inventory = new NtmCompositeRoutingInventory(new List<Tuple<string, string>>
            {
                Tuple.Create(NtmIpRouteTablePoller.PollerType, OIDS.Topology.Router.IpRouteDest),
                Tuple.Create(NtmIpForwardTablePoller.PollerType, OIDS.Topology.IpForward.IpForwardDest),
                Tuple.Create(NtmIpCidrRoutePoller.PollerType, OIDS.Topology.IpCidrRoute.IpCidrRouteDest)
            });

            var result = (NtmRouterInventoryResult)inventory.DoInventory(new SnmpGlobalSettings(),
                new SnmpSettings { TargetIP = IPAddress.Loopback }, null, new SnmpCredentialsV2 { Community = "public" });

            Assert.Equal(ResultState.Success, result.Outcome);
            Assert.Equal(new[] { NtmIpRouteTablePoller.PollerType }, result.PollerTypes);
        }

        [Fact]
        public void AlliedTelesisVlanPollerKeepsAVlanRowThatHasNoName()
        {
            var result = (NodeVlansResult)new AlliedTelesisVlanPoller().DoPoll(new SnmpGlobalSettings(),
                new SnmpSettings { TargetIP = IPAddress.Loopback }, null, new SnmpCredentialsV2 { Community = "public" });

            Assert.Equal(ResultState.Success, result.Outcome);
            var vlan = Assert.Single(result.Vlans);
            Assert.Equal(5, vlan.VlanID);
            Assert.Null(vlan.VlanName);
        }

        [Fact]
        public void WrongCommunityGivesAnErrorResultWithTheSnmpTimeout()
        {
            var result = Assert.Single(PollLocalhost("wrong", new List<PollingStatusArgs>()));

            Assert.Equal(ResultState.Error, result.Outcome);
            Assert.Equal(31040u, result.Error.ErrorNumber);
        }
    }
}
