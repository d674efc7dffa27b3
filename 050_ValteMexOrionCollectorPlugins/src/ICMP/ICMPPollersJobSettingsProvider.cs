/*
 * Supplies ICMP polling job settings. Global settings come from the XML data of the polling
 * context, and defaults are used when that data cannot be read. Per-entity settings carry only the
 * target IP of the entity's node, and no credentials are supplied. IcmpPollingDataContext is the
 * XML-serialized container that GetGlobalSettings parses.
 */
using System;
using System.Linq;
using System.Net;

using ValteMex.Orion.Collector.Plugins.BL;
using ValteMex.Orion.Collector.Plugins.Pollers;
using ValteMex.Orion.Pollers.Framework.ICMP;
using ValteMex.Collector.Contract;
using ValteMex.Logging;
using ValteMex.Orion.Core.SharedCredentials;

using System.Runtime.Serialization;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Collector.Plugins.ICMP
{
	public class IcmpPollersJobSettingsProvider : IPollersJobSettingsProvider
	{
		protected static readonly Log Log = new Log();

		public virtual ValteMex.Orion.Pollers.Framework.GlobalSettingsBase GetGlobalSettings(IUpdatePollingContext context)
		{
			try
			{
				// Any exception from reading or parsing the context XML is caught below and turned
				// into a warning plus default global settings instead of propagating.
				return IcmpPollingDataContext.FromXmlString(context.Context.Data).IcmpSettings;
			}
			catch(Exception ex)
			{
				Log.Warn("Unable to obtain ICMP global settings from polling data context (using defaults)", ex);
				return new IcmpGlobalSettings();				
			}
		}

		public ValteMex.Orion.Pollers.Framework.SettingsBase GetSettings(IUpdatePollingContext context, Entity entity)
		{
            Node node = Node.EntityToNode(entity);
			// IPAddress.Parse throws FormatException when the node's address is not a valid IP,
			// and nothing here catches it.
			return new IcmpSettings { TargetIP = IPAddress.Parse(node.IPAddress) };
		}

		public Credential GetCredentials(IUpdatePollingContext context, Entity entity)
		{
			// Every entity gets null, so ICMP jobs carry no credential from this provider.
			return null;
		}
	}

	/// <summary>
	/// Data serialized for each polling
	/// </summary>
	[Serializable]
	[DataContract(Name = "IcmpPollingDataContext", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	public class IcmpPollingDataContext
	{
		[DataMember]
		public IcmpGlobalSettings IcmpSettings { get; set; }

		public IcmpPollingDataContext()
		{
			// Starting with default settings keeps IcmpSettings non-null for a context built in
			// code.
			IcmpSettings = new IcmpGlobalSettings();
		}

		public String ToXmlString()
		{
			return SerializationHelper.ToXmlString(this);
		}

		public static IcmpPollingDataContext FromXmlString(String xml)
		{
			return SerializationHelper.FromXmlString<IcmpPollingDataContext>(xml);
		}

	}
}
