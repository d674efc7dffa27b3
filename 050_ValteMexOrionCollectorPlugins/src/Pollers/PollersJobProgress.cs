/*
 * Carries one poller's intermediate result during a running job, together with its assignment and
 * a PollerProgressType string. The pre-processing stage passes that string to
 * PollerResultPreProcessorFactory to choose the pre-processor. The object round-trips through XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Pollers.Framework;
using System.Text;

namespace ValteMex.Orion.Collector.Plugins.Pollers
{
	[Serializable]
	[DataContract(Name = "PollersJobProgress", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	public class PollersJobProgress
	{
		[DataMember]
		public PollerResultBase PollerProgress { get; set; }

		[DataMember]
		public PollerAssignment PollerAssignment { get; set; }

		[DataMember]
		public String PollerProgressType { get; set; }

		public String ToXmlString()
		{
			return SerializationHelper.ToXmlString(this, GetKnownTypes());
		}

		public static PollersJobProgress FromXmlString(String xml)
		{
			return SerializationHelper.FromXmlString<PollersJobProgress>(xml, GetKnownTypes());
		}

		public static PollersJobProgress FromXmlString(Stream xml)
		{
			return SerializationHelper.FromXmlString<PollersJobProgress>(xml, GetKnownTypes());
		}

		private static IEnumerable<Type> GetKnownTypes()
		{
			var knownTypes = new List<Type>();
			// PollerProgress is declared as PollerResultBase, so all of its subclasses are known
			// types, and the same list serves both reading and writing.
			knownTypes.AddRange(SerializationHelper.GetAllInheritedTypesWithCache(typeof (PollerResultBase)));
			return knownTypes;
		}

		public override String ToString()
		{
			var builder = new StringBuilder("PollersJobProgress: ");
			builder.AppendFormat("PollerProgressType={0}", PollerProgressType);

			// Assignment fields are added only when PollerAssignment is set, so a progress without
			// one still formats.
			if (PollerAssignment != null)
			{
				builder.AppendFormat("PollerType={0}", PollerAssignment.PollerType);
				builder.AppendFormat(", NetObject={0}:{1}", PollerAssignment.NetObjectType, PollerAssignment.NetObjectID);
			}

			builder.AppendFormat(", PollerProgress={0}", PollerProgress);

			return builder.ToString();
		}
	}
}
