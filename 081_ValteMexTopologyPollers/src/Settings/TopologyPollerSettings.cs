/*
 * Holds settings shared by the topology pollers: the node's interfaces, its orchestrator
 * information and product types, and the polling interval. All four are serialized as data
 * members.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Orchestrators.Common;
using ValteMex.Orion.Orchestrators.Common.Models;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Topology.Common.Models;

namespace ValteMex.Topology.Pollers.Settings
{
	/// <summary>
	/// Topology poller settings.
	/// </summary>
	[Serializable]
	[DataContract(Name = "TopologyPollerSettings", Namespace = "http://schemas.valtemex.com/2008/Topology")]
	public class TopologyPollerSettings : PollerSettingsBase
	{
		/// <summary>
		/// Declared as IEnumerable, so the serializer must handle whatever concrete collection is
		/// assigned.
		/// </summary>
		[DataMember]
		public IEnumerable<TopologyInterface> NodesInterfaces { get; set; }

		[DataMember]
		public NodeOrchestratorInfo NodeOrchestratorInfo { get; set; }

		[DataMember]
		public string[] NodeOrchestratorProductTypes { get; set; }

		/// <summary>
		/// Defaults to TimeSpan.Zero unless it is set.
		/// </summary>
		[DataMember]
		public TimeSpan PollingInterval { get; set; }
	}
}
