using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using Snmp.Tests;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.SNMP;
using ValteMex.Topology.Pollers.Settings;
using Xunit;

namespace Topology.Tests
{
    /// <summary>
    /// snmpd with a switch's bridge forwarding table.
    /// </summary>
    public sealed class BridgeSnmpd : SnmpdFixture
    {
        public BridgeSnmpd() : base(0, BridgeTable)
        {
        }
    }

    public class TopologyPollingTests : IClassFixture<BridgeSnmpd>
    {
        private readonly SnmpdFixture snmpd;

        public TopologyPollingTests(BridgeSnmpd snmpd)
        {
            this.snmpd = snmpd;
        }

        /// <summary>
        /// The kernel's routes to a subnet (not the default route, not a host route) as "address/mask".
        /// </summary>
        internal static string[] KernelSubnets()
        {
            Func<string, string> address = hex => new IPAddress(BitConverter.GetBytes(uint.Parse(hex, NumberStyles.HexNumber))).ToString();
            return File.ReadAllLines("/proc/net/route").Skip(1)
                .Select(line => line.Split(new[] { '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .Select(f => new { Destination = address(f[1]), Mask = address(f[7]) })
                .Where(r => r.Mask != "0.0.0.0" && r.Mask != "255.255.255.255")
                .Select(r => r.Destination + "/" + r.Mask).Distinct().OrderBy(s => s).ToArray();
        }

        /// <summary>
        /// The host's part: the node's SNMP settings and credential, and the layer-3 wrapper poller's
        /// plan naming the route-table poller, as the planner assigns it.
        /// </summary>
        private Layer3TopologyResults PollLayer3(string community, SnmpGlobalSettings globals)
        {
            var node = new SnmpSettings { TargetIP = IPAddress.Loopback, AgentPort = snmpd.Port, ProtocolVersion = SNMPVersion.SNMP2c };
            var credentials = new SnmpCredentialsV2 { Community = community };
            var plan = new Layer3TopologyPollerSettings { Layer3IpRoutePollerType = Layer3IpRouteTable.PollerType };

            var wrapper = PollerFactory.GetInstance().CreatePoller(Layer3Topology.PollerType);
            return Assert.IsType<Layer3TopologyResults>(wrapper.DoPoll(globals, node, plan, credentials));
        }

        [Fact]
        public void Layer3PlanPollsTheNodesRouteTableIntoItsSubnets()
        {
            // The default request timeout: a process's first poll can take seconds under Mono.
            var result = PollLayer3("public", new SnmpGlobalSettings());

            Assert.Equal(ResultState.Success, result.Outcome);
            Assert.Null(result.Layer3Result);
            var routes = result.Layer3RouteResult;
            Assert.Equal(KernelSubnets(), routes.Subnets.Select(s => s.SubnetIP + "/" + s.SubnetMask).OrderBy(s => s));
        }

        [Fact]
        public void WrapperReportsTheRoutePollersSnmpTimeoutForAWrongCommunity()
        {
            var result = PollLayer3("wrong", new SnmpGlobalSettings { RequestTimeout = 1000 });

            Assert.Equal(ResultState.Error, result.Outcome);
            Assert.Equal(31040u, result.Error.ErrorNumber);
            Assert.Same(result.Error, result.Layer3RouteResult.Error);
        }

        [Fact]
        public void Layer2InventoryFindsTheBridgeTablePoller()
        {
            var node = new SnmpSettings { TargetIP = IPAddress.Loopback, AgentPort = snmpd.Port, ProtocolVersion = SNMPVersion.SNMP2c };
            var credentials = new SnmpCredentialsV2 { Community = "public" };

            // The agent has no VLANs, so of the forwarding-table pollers only the VLAN-free bridge one fits.
            var inventory = Assert.IsType<Layer2TopologyInventoryResult>(new Layer2TopologyInventory()
                .DoInventory(new SnmpGlobalSettings(), node, new Layer2TopologyInventorySettings("1.3.6.1.4.1.8072.3.2.10", null, false), credentials));
            Assert.Equal(ResultState.Success, inventory.Outcome);
            Assert.Equal(new[] { Layer2Dot1dTpFdbNoVLANs.PollerType }, inventory.PollerTypes);
        }
    }
}
