/*
 * Supplies WMI polling jobs with their settings. The polling context's XML is deserialized into
 * WmiPollingDataContext, which carries both the global WMI settings and a per-job settings
 * template. Per-node settings are that template cloned with the node's IP address, and credentials
 * come from the node.
 */
using System;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using ValteMex.Collector.Contract;
using ValteMex.Logging;
using ValteMex.Orion.Collector.Plugins.BL;
using ValteMex.Orion.Collector.Plugins.Pollers;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.WMI;

namespace ValteMex.Orion.Collector.Plugins.WMI
{
    public class WmiPollersJobSettingsProvider : IPollersJobSettingsProvider
    {
        protected static readonly Log log = new Log();

        public GlobalSettingsBase GetGlobalSettings(IUpdatePollingContext context)
        {
            // A failure to read or parse the XML falls back to default global settings with a
            // warning.
            try
            {
                var pollingContext = WmiPollingDataContext.FromXmlString(context.Context.Data);
                return pollingContext.WmiSettings;
            }
            catch (Exception e)
            {
                log.Warn("Unable to obtain WMI global settings from polling data context (using defaults)",e);
                return new WmiGlobalSettings();
            }
        }

        public SettingsBase GetSettings(IUpdatePollingContext context, Entity entity)
        {
            var node = Node.EntityToNode(entity);

	        // Unlike GetGlobalSettings, this parses the XML again without a fallback, so a bad
	        // context or an unparsable node address throws to the caller.
	        return WmiPollingDataContext.FromXmlString(context.Context.Data)
									    .Settings.CloneWithDifferentIp( IPAddress.Parse(node.IPAddress) );
        }

        public Credential GetCredentials(IUpdatePollingContext context, Entity entity)
        {
            return Node.EntityToNode(entity).CreateWmiCredentials();
        }
    }

    [DataContract(Name = "WmiPollingDataContext", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    [Serializable()]
    public class WmiPollingDataContext
    {
        [DataMember]
        public WmiGlobalSettings WmiSettings
        {
            get;
            set;
        }

	    [DataMember]
	    public WmiSettings Settings
	    {
		    get;
		    set;
	    }

        /// <summary>
        /// Both members start as defaults, so a newly constructed context has neither settings
        /// member null.
        /// </summary>
        public WmiPollingDataContext()
        {
            WmiSettings = new WmiGlobalSettings();
	        Settings    = new WmiSettings();
        }

        public string ToXmlString()
        {
            return SerializationHelper.ToXmlString(this);
        }

        public static WmiPollingDataContext FromXmlString(string xml)
        {
            return SerializationHelper.FromXmlString<WmiPollingDataContext>(xml);
        }
    }
}
