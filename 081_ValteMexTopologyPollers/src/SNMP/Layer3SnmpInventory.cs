/*
 * Checks which of two address-table pollers a device supports. It validates the settings as
 * topology settings, then hands the candidate list to the base class's DetectSupportedPollers,
 * which fills the InventoryPollersResult created here.
 */
using System.Collections.Generic;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.Settings;

namespace ValteMex.Topology.Pollers.SNMP
{
	public class Layer3SnmpInventory : SnmpInventoryBase
	{
		public TopologyInventorySettings InventorySettings { get; set; }

		/// <summary>
		/// DoInventory checks these candidates. The list is an internal instance field, so it can
		/// be replaced per instance before inventory runs.
		/// </summary>
		internal List<TopologyPollerBase> DetectPollers = new List<TopologyPollerBase>
		{
			new Layer3IpNetToMedia(),
			new Layer3IpNetToPhysical()
		};

		protected override InventoryResultBase CreateResultInstance()
		{
			return new InventoryPollersResult();
		}

		protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
		{
			InventorySettings = SettingsHelper.ValidateInventorySettings<TopologyInventorySettings>(inventorySettings);

			return DetectSupportedPollers(DetectPollers, InventorySettings, false);
		}
	}
}
