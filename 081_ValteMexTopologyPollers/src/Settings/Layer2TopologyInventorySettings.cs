/*
 * Extends topology inventory settings with a flag that marks a one-shot inventory, and can be
 * built from existing topology inventory settings.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Orchestrators.Common;
using ValteMex.Orion.Orchestrators.Common.Models;

namespace ValteMex.Topology.Pollers.Settings
{
	[Serializable]
	[DataContract(Name = "Layer2TopologyInventorySettings", Namespace = "http://schemas.valtemex.com/2008/Topology")]

	public class Layer2TopologyInventorySettings : TopologyInventorySettings
	{
		[DataMember]
		public bool IsOneShotInventory { get; set; }

		/// <summary>
		/// Only SysObjectID and NodeOrchestratorInfo are taken from baseSettings; it must not be
		/// null, because its members are read directly.
		/// </summary>
		public Layer2TopologyInventorySettings(TopologyInventorySettings baseSettings, bool isOneShot)
					: this(baseSettings.SysObjectID, baseSettings.NodeOrchestratorInfo, isOneShot) { }

		public Layer2TopologyInventorySettings(string sysObjectId, NodeOrchestratorInfo merakiOrchestratorInfo, bool isOneShot)
						: base(sysObjectId, merakiOrchestratorInfo)
		{
			this.IsOneShotInventory = isOneShot;
		}
	}
}
