/*
 * Inserts a node straight through NodeDAL, then writes its default poller assignments through
 * pollersDal, choosing them by the node's subtype. AddBasicPollersForNode dispatches to one method
 * per subtype, and those methods combine shared helpers: ICMP status and response time, WMI
 * details and uptime, and agent status. Agent nodes first fetch agent info from a business-layer
 * proxy, which is disposed right away. They then split on vendor into Linux or Windows poller
 * sets, and the Windows set depends on the reported OS version. Every assignment is built from
 * "N", node.ID and a poller name.
 */
using System;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Agent;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.BusinessLayer;

namespace ValteMex.Orion.Core.Common
{
    public class NodeAssignmentHelper
    {
        /// <summary>
        /// Static, so one logger is shared by every instance.
        /// </summary>
        private static readonly Log log = new Log();
        private readonly ICoreBusinessLayerProxyCreator blProxyCreator;

        /// <summary>
        /// Internal and not readonly, so code in the same assembly can replace the DAL; every
        /// poller write in this class goes through this field.
        /// </summary>
        internal IPollersDAL pollersDal = new PollersDAL();

        public NodeAssignmentHelper(ICoreBusinessLayerProxyCreator proxyCreator)
        {
            // A null creator fails here rather than later, when an agent node is first processed.
            this.blProxyCreator = proxyCreator ?? throw new ArgumentNullException("proxyCreator");
        }

        public NodeAssignmentHelper()
        {
            // With no creator supplied, the factory provides one.
            this.blProxyCreator = CoreBusinessLayerProxyCreatorFactory.GetCreator();
        }

        public Node InsertNodeAndGenericPollers(Node node)
        {
            if (node == null)
                throw new ArgumentException("node");

            Node insertedNode = NodeDAL.InsertNode(node, false); // deliberately skipping bizzlayer, because node is re-modified there during insert
            // An Id of zero or less counts as a failed insert: the node is returned without any
            // pollers, so callers must check its Id themselves.
            if (insertedNode.Id <= 0)
            {
                log.WarnFormat("Failed to insert node with IP {0}", insertedNode.IpAddress);
                return insertedNode;
            }

            log.DebugFormat("New node inserted with ID {0}", insertedNode.Id);
            AddBasicPollersForNode(node);

            return insertedNode;
        }

        public void AddPollersForNode(Node node, string[] newPollers)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            // A null array is a no-op and an empty one writes nothing; a name that appears twice
            // is passed to InsertUpdate twice.
            if (newPollers == null)
                return;

            foreach (string p in newPollers)
            {
                pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, p));
            }
        }

        public void AddBasicPollersForNode(Node node)
        {
            if (node == null)
                throw new ArgumentException("node");

            // Subtypes without a case here fall through silently, and no pollers are added for
            // them.
            switch (node.NodeSubType)
            {
                case NodeSubType.ICMP:
                    AddBasicPollersForIcmpNode(node);
                    break;
                case NodeSubType.SNMP:
                    AddBasicPollersForSnmpNode(node);
                    break;
                case NodeSubType.WMI:
                    AddBasicPollersForWmiNode(node);
                    break;
                case NodeSubType.Agent:
                    AddBasicPollersForAgentNode(node);
                    break;
            }
        }

        private void AddBasicPollersForIcmpNode(Node node)
        {
            log.Debug("New node is of type ICMP.");
            AddIcmpStatusAndResponseTimePollers(node);
        }

        private void AddBasicPollersForSnmpNode(Node node)
        {
            log.Debug("New node is of type SNMP, inserting generic SNMP pollers.");
            AddIcmpStatusAndResponseTimePollers(node);

            // SNMP nodes keep the ICMP pair from above and add the generic SNMP details and uptime
            // pollers; the two native SNMP pollers below are written with Enabled set to false.
            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.Details.SNMP.Generic"));
            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.Uptime.SNMP.Generic"));
            // WARN nasty hack for native pollers to be disabled by default (the ICMP ones now)
            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.ResponseTime.SNMP.Native") { Enabled = false });
            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.Status.SNMP.Native") { Enabled = false });
        }

        private void AddBasicPollersForWmiNode(Node node)
        {
            log.Debug("New node is of type WMI.");
            AddIcmpStatusAndResponseTimePollers(node);
            AddWmiDetailsAndUptimePollers(node);
        }

        private void AddBasicPollersForAgentNode(Node node)
        {
            log.Debug("New node is of type Agent.");
            AgentInfo agentInfo;
            using (var businessLayer = blProxyCreator.Create(ex => log.Error(ex)))
            {
                agentInfo = businessLayer.GetAgentInfoByNodeId(node.ID);
            }

            // Both vendor branches share these agent status pollers, written before the
            // OS-specific ones.
            AddAgentStatusAndResponseTimePollers(node);

            // Linux OS is reported both as "Linux" and "IBM"(Oracle Linux)
            if ("Linux".Equals(node.Vendor, StringComparison.OrdinalIgnoreCase) || "IBM".Equals(node.Vendor, StringComparison.OrdinalIgnoreCase))
            {
                AddBasicLinuxAgentPollers(node);
                AddCpuAndMemoryPollersForLinuxAgentNode(node);
            }
            else // Windows
            {
                // Any other vendor lands here, including a null Vendor, because Equals against
                // null is false. A null agentInfo gives a null version, which leads to the generic
                // WMI pollers.
                AddWmiDetailsAndUptimePollersBasedOnVersion(node, agentInfo?.OsVersion);
                AddWmiCpuAndMemoryPollersForAgentNode(node);
            }
        }

        private void AddIcmpStatusAndResponseTimePollers(Node node)
        {
            log.Debug("Inserting ICMP status pollers.");

            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.Status.ICMP.Native"));
            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.ResponseTime.ICMP.Native"));
        }

        private void AddWmiDetailsAndUptimePollers(Node node)
        {
            log.Debug("Inserting generic WMI pollers.");

            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.Details.WMI.Generic"));
            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.Uptime.WMI.Generic"));
        }

        private void AddWmiDetailsAndUptimePollersBasedOnVersion(Node node, Version version)
        {
            log.Debug($"Inserting WMI pollers for OS version {version}.");

            // Only the major version is compared against this threshold.
            const int vista = 6;

            // For example, version 10.0 has Major 10, which is at least 6, so the node gets Vista
            // details and XP uptime. A null version makes the lifted comparison false.
            if (version?.Major >= vista)
            {
                pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.Details.WMI.Vista"));
                pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.Uptime.WMI.XP"));

                return;
            }

            // Version 5.1 or 5.2 gets the XP pair. Version 5.0, anything below 5 or null falls
            // through, and the Major == 5 test guarantees version is non-null before Minor is
            // read.
            if (version?.Major == 5 && version.Minor >= 1)
            {
                pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.Details.WMI.XP"));
                pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.Uptime.WMI.XP"));

                return;
            }

            // Fallback used when the version is null or lower than the cases above.
            AddWmiDetailsAndUptimePollers(node);
        }

        private void AddBasicLinuxAgentPollers(Node node)
        {
            log.Debug("Inserting Linux Agent basic pollers.");

            // Used only for agent nodes whose vendor matched Linux or IBM.
            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.Details.Agent.Linux"));
            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.Uptime.Agent.Linux"));
            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.IPAddresses.Agent.Linux"));
        }

        private void AddAgentStatusAndResponseTimePollers(Node node)
        {
            log.Debug("Inserting Agent status pollers.");

            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.Status.Agent.Native"));
            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.ResponseTime.Agent.Native"));

            // for agent node type response time poller shows network latency from agent side, but all agents running on windows also respond to ICMP requests
            //So we need to always disable icmp pollers explicitly, because constructor of PollerAssignment set property Enabled = true by default
            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.Status.ICMP.Native") { Enabled = false });
            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.ResponseTime.ICMP.Native") { Enabled = false });
        }

        private void AddWmiCpuAndMemoryPollersForAgentNode(Node node)
        {
            log.Debug("Inserting WMI CPU & memory pollers.");

            // Windows-branch agents only; Linux agents get their own CPU and memory set.
            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.Cpu.WMI.Windows"));
            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.Memory.WMI.Windows"));
        }

        private void AddCpuAndMemoryPollersForLinuxAgentNode(Node node)
        {
            log.Debug("Inserting Linux Agent CPU & memory pollers.");

            // Unlike the Windows set, Linux agents also get a load-average poller.
            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.Cpu.Agent.Linux"));
            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.Memory.Agent.Linux"));
            pollersDal.InsertUpdate(new PollerAssignment("N", node.ID, "N.LoadAverage.Agent.Linux"));
        }
    }
}
