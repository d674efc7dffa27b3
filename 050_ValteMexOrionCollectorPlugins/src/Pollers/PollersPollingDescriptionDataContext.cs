/*
 * Data contract listing the poller assignments of a polling description plus optional custom data,
 * serialized to and from XML.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Models;


namespace ValteMex.Orion.Collector.Plugins.Pollers
{
	[Serializable]
	[DataContract(Name = "PollersPollingDescriptionDataContext", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	public class PollersPollingDescriptionDataContext
	{
		[DataMember]
		public List<PollerAssignment> Pollers;

		/// <summary>
		/// IsRequired = false lets XML without CustomData deserialize, leaving the field null.
		/// </summary>
		[DataMember(IsRequired = false)] 
		public String CustomData;

		public PollersPollingDescriptionDataContext()
		{
			// Pollers starts empty, so a context built in code can be filled without a null check.
			Pollers = new List<PollerAssignment>();
			CustomData = null;
		}

		public String ToXmlString()
		{
			return SerializationHelper.ToXmlString(this);
		}

		public static PollersPollingDescriptionDataContext FromXmlString(String xml)
		{
			return SerializationHelper.FromXmlString<PollersPollingDescriptionDataContext>(xml);
		}
	}
}
