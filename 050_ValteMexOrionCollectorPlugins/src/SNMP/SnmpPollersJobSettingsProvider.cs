/*
 * Supplies SNMP polling jobs with their settings. Global settings come from the XML stored in the
 * polling context. Per-node settings and read-only SNMP credentials come from the node built from
 * the entity. SnmpPollingDataContext is the serializable wrapper that carries the global settings
 * in that XML.
 */
using System.Net;
using ValteMex.Orion.Collector.Plugins.BL;
using ValteMex.Orion.Collector.Plugins.Pollers;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Logging;
using ValteMex.Collector.Contract;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using System;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Collector.Plugins.SNMP
{
    public class SnmpPollersJobSettingsProvider : IPollersJobSettingsProvider
    {
        protected static readonly Log log = new Log();

        public GlobalSettingsBase GetGlobalSettings(IUpdatePollingContext context)
        {
            // Any failure to read or parse the context XML is logged as a warning and replaced
            // with default SNMP settings rather than failing the job.
            try
            {
                return SnmpPollingDataContext
                                                .FromXmlString(context.Context.Data)
                                                .SnmpSettings;
            }
            catch (Exception e)
            {
                log.Warn("Unable to obtain SNMP global settings from polling data context (using defaults)", e);
                return new SnmpGlobalSettings();
            }
        }

        public SettingsBase GetSettings(IUpdatePollingContext context, Entity entity)
        {
            Node node = Node.EntityToNode(entity);

            return new SnmpSettings
                       {
                           AgentPort = node.AgentPort,
                           ProtocolVersion = node.SNMPVersion,
                           TargetIP = IPAddress.Parse(node.IPAddress)
                       };
        }

        public Credential GetCredentials(IUpdatePollingContext context, Entity entity)
        {
            return Node.EntityToNode(entity).CreateROSnmpCredentials();
        }
    }

    [DataContract(Name = "SnmpPollingDataContext", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    [Serializable()]
    public class SnmpPollingDataContext
    {
        [DataMember]
        public SnmpGlobalSettings SnmpSettings
        {
            get;
            set;
        }

        /// <summary>
        /// Starts with default settings, so a newly constructed context has a non-null
        /// SnmpSettings.
        /// </summary>
        public SnmpPollingDataContext()
        {
            SnmpSettings = new SnmpGlobalSettings();
        }

        public string ToXmlString()
        {
            return SerializationHelper.ToXmlString(this);
        }

        public static SnmpPollingDataContext FromXmlString(string xml)
        {
            return SerializationHelper.FromXmlString<SnmpPollingDataContext>(xml);
        }
    }
}
