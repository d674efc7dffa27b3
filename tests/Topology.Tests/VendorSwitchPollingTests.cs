using System.Linq;
using System.Net;
using Snmp.Tests;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Common.Models.Enums;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.SNMP;
using ValteMex.Topology.Pollers.Settings;
using Xunit;

namespace Topology.Tests
{
    /// <summary>
    /// snmpd with a switch's bridge ports (port 1: ifIndex 101, port 2: ifIndex 102) and its vendor
    /// VLAN tables: 3Com's VLAN 10 "Data" (VLAN interface 110) on access port 1, and Juniper EX's
    /// VLAN index 3 with tag 20 on access port 2.
    /// </summary>
    public sealed class VendorSwitchSnmpd : SnmpdFixture
    {
        public VendorSwitchSnmpd() : base(0,
            "override 1.3.6.1.2.1.17.1.4.1.1.1 integer 1\n" +
            "override 1.3.6.1.2.1.17.1.4.1.1.2 integer 2\n" +
            "override 1.3.6.1.2.1.17.1.4.1.2.1 integer 101\n" +
            "override 1.3.6.1.2.1.17.1.4.1.2.2 integer 102\n" +
            "override 1.3.6.1.4.1.43.45.1.2.23.1.1.1.1.5.101 integer 2\n" +
            "override 1.3.6.1.4.1.43.45.1.2.23.1.2.1.1.1.2.10 octet_str Data\n" +
            "override 1.3.6.1.4.1.43.45.1.2.23.1.2.1.1.1.3.10 octet_str 0x80\n" +
            "override 1.3.6.1.4.1.43.45.1.2.23.1.2.1.2.1.5.10 integer 1\n" +
            "override 1.3.6.1.4.1.43.45.1.2.23.1.2.1.2.1.9.10 integer 110\n" +
            "override 1.3.6.1.4.1.2636.3.40.1.5.1.5.1.4.3 integer 20\n" +
            "override 1.3.6.1.4.1.2636.3.40.1.5.1.5.1.5.3 octet_str voice\n" +
            "override 1.3.6.1.4.1.2636.3.40.1.5.1.7.1.5.3.2 integer 1\n")
        {
        }
    }

    public class VendorSwitchPollingTests : IClassFixture<VendorSwitchSnmpd>
    {
        private readonly SnmpdFixture snmpd;

        public VendorSwitchPollingTests(VendorSwitchSnmpd snmpd)
        {
            this.snmpd = snmpd;
        }

        private PollerResultBase Poll(PollerBase poller, PollerSettingsBase settings)
        {
            var node = new SnmpSettings { TargetIP = IPAddress.Loopback, AgentPort = snmpd.Port, ProtocolVersion = SNMPVersion.SNMP2c };
            return poller.DoPoll(new SnmpGlobalSettings(), node, settings, new SnmpCredentialsV2 { Community = "public" });
        }

        [Fact]
        public void ThreeComPortsMapIsASuccessfulPoll()
        {
            var result = Assert.IsType<NodePortsMapResult>(Poll(new Ports3Com(), new VlanIDsPollerSettings()));

            Assert.Equal(ResultState.Success, result.Outcome);
            Assert.Contains((1, 101, (int?)10, VlanPortType.Untagged), result.Map.Select(p => (p.PortID, p.IfIndex, p.VlanID, p.PortType)));
        }

        [Fact]
        public void JuniperExPortGetsTheTagOfItsVlanIndex()
        {
            var result = Assert.IsType<NodePortsMapResult>(Poll(new PortsJuniperExVlan(), new VlanIDsPollerSettings()));

            Assert.Equal(ResultState.Success, result.Outcome);
            Assert.Contains((2, 102, (int?)20, VlanPortType.Access), result.Map.Select(p => (p.PortID, p.IfIndex, p.VlanID, p.PortType)));
        }

        [Fact]
        public void SecondVlanPollOfAPollerGivesTheSameVlans()
        {
            var poller = new Vlans3Com();
            var settings = new VlanPollerSettings { CollectAll = true };
            Poll(poller, settings);

            var result = Assert.IsType<NodeVlansResult>(Poll(poller, settings));

            var vlan = Assert.Single(result.Vlans);
            Assert.Equal((10, "Data", (int?)110), (vlan.VlanID, vlan.VlanName, vlan.VlanIfIndex));
        }
    }
}
