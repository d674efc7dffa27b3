/*
 * Builds agent polling settings and credentials for a Linux agent entity. SNMP settings and
 * read-only SNMP credentials are added only when the entity's node has an SNMP version, and global
 * settings are never supplied.
 */
using ValteMex.Collector.Contract;
using ValteMex.Orion.Collector.Plugins.BL;
using ValteMex.Orion.Collector.Plugins.Pollers;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.Agent;
using ValteMex.Orion.Pollers.Framework.SNMP;
using System.Net;

namespace ValteMex.Orion.Collector.Plugins.LinuxAgent
{
	public class LinuxAgentPollersJobSettingsProvider : IPollersJobSettingsProvider
	{
		public GlobalSettingsBase GetGlobalSettings(IUpdatePollingContext context)
		{				
			return null;
		}

		public SettingsBase GetSettings(IUpdatePollingContext context, Entity entity)
		{
			//require AgentAddress and optionally AgentPort, SNMPVersion, AgentPort
			var agentSettings = new AgentSettings
			{
				AgentAddress = entity.AgentAddress,
			};

            // The entity is converted to a Node to read its SNMP version, agent port and IP
            // address.
            Node node = Node.EntityToNode(entity);
			// With SNMPVersion.None, SnmpSettings stays unset and only the agent address is
			// returned.
			if (node.SNMPVersion != SNMPVersion.None)
			{
				agentSettings.SnmpSettings = new SnmpSettings
				{
					AgentPort = node.AgentPort,
					ProtocolVersion = node.SNMPVersion,
					TargetIP = IPAddress.Parse(node.IPAddress)
				};
			}

			return agentSettings;
		}

		public Credential GetCredentials(IUpdatePollingContext context, Entity entity)
		{
            // This uses the same SNMP-version test as GetSettings, so credentials are returned
            // exactly when SnmpSettings is filled in.
            Node node = Node.EntityToNode(entity);
			//only Snmp credentials are in Core, Agent polling requires only Snmp credentials
			if (node.SNMPVersion != SNMPVersion.None)
			{
                return node.CreateROSnmpCredentials();
			}

			return null;
		}
	}
}
