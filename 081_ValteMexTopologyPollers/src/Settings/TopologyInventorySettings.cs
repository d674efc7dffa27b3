/*
 * Carries the device's SysObjectID and its orchestrator information for topology inventory. The
 * constructors chain so that the parameterless form ends with an empty SysObjectID.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Orchestrators.Common;
using ValteMex.Orion.Orchestrators.Common.Models;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.Topology.Pollers.Settings
{
	/// <summary>
	/// Topology inventory poller settings.
	/// </summary>
	[Serializable]
	[DataContract(Name = "TopologyInventorySettings", Namespace = "http://schemas.valtemex.com/2008/Topology")]
	public class TopologyInventorySettings : InventorySettingsBase
	{
		/// <summary>
		/// SysObjectID.
		/// </summary>
		[DataMember]
		public string SysObjectID { get; set; }

		/// <summary>
		/// Set only by the two-argument constructor; the other constructors leave it null.
		/// </summary>
		[DataMember]
		public NodeOrchestratorInfo NodeOrchestratorInfo { get; set; }

		/// <summary>
		/// Default constructor.
		/// </summary>
		public TopologyInventorySettings()
			: this(String.Empty)
		{
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public TopologyInventorySettings(string sysObjectID)
		{
			SysObjectID = sysObjectID;
		}

		/// <summary>
		/// Used by the layer 2 inventory settings to pass both values through.
		/// </summary>
		public TopologyInventorySettings(string sysObjectID, NodeOrchestratorInfo merakiOrchestratorInfo)
		{
			SysObjectID = sysObjectID;
			NodeOrchestratorInfo = merakiOrchestratorInfo;
		}
	}
}
