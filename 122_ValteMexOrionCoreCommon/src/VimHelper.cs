/*
 * Maps VMware product names to Orion entity-type strings, and to machine-type strings in the
 * obsolete lookup, by case-insensitive substring matching. It also reports VMware polling
 * availability by asking ModulesCollector about the "VIM" module.
 */
using System;

namespace ValteMex.Orion.Core.Common
{
	static public class VimHelper
	{
		public const string VmwareVCenterMachineType = "VMware vCenter Server";
		public const string VmwareEsxMachineType = "VMware ESX Server";

        [Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
		public const string VmwareNodeVendor = "VMware Inc.";

	    [Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
	    public const string VMNodeVendorIcon = "6876.gif";

		public const string VmwareVCenterEntityType = "Orion.VIM.VCenters";
		public const string VmwareEsxEntityType = "Orion.VIM.Hosts";

		static public bool VMwarePollingAvailable
		{
            // Queried on every read; the result is not cached.
            get { return ModulesCollector.IsModuleInstalled("VIM"); }
		}

		[Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
		public static string GetVmwareDeviceType(string vmwareProductName)
		{
			if (vmwareProductName.IndexOf("ESX", StringComparison.InvariantCultureIgnoreCase) != -1)
				return VmwareEsxMachineType;

			if (vmwareProductName.IndexOf("vCenter", StringComparison.InvariantCultureIgnoreCase) != -1)
				return VmwareVCenterMachineType;

			return vmwareProductName;
		}

		public static string GetVmwareEntityType(string vmwareProductName)
		{
			// ESX is tested before vCenter, so a name containing both, such as "ESX vCenter", maps
			// to the hosts entity type; a null name throws from IndexOf.
			if (vmwareProductName.IndexOf("ESX", StringComparison.InvariantCultureIgnoreCase) != -1)
				return VmwareEsxEntityType;

			if (vmwareProductName.IndexOf("vCenter", StringComparison.InvariantCultureIgnoreCase) != -1)
				return VmwareVCenterEntityType;

			// Null marks an unrecognised product name, unlike the obsolete device-type lookup,
			// which returns the input unchanged.
			return null;
		}
	}
}
