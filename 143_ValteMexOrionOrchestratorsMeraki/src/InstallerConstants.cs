/*
 * Holds the module's shared constants and one enum. Strings collects fixed identifiers: a
 * data-contract namespace, a state key, poller type IDs, OID values, vendor text and an exception
 * parameter name. BindingConstants gives the component names that the Installer registers and
 * checks for. DeviceConnection picks wireless, wired or all devices.
 */
namespace ValteMex.Orion.Orchestrators.Meraki.Common
{
	public static class Strings
	{
		public const string ServiceNamespace = "http://schemas.valtemex.com/2020/Orion/Orchestrators.Meraki";
		public const string OrganizationsViewStateKey = "Meraki.Organizations";
		public const string StatusPollerTypeID = "N.Status.Meraki.Native";
		public const string ResponseTimePollerTypeID = "N.ResponseTime.Meraki.Native";
		public const string OrchestratorDevicesPollerTypeID = "N.Orchestrator_Devices.REST.Meraki";
		public const string MerakiWirelessControllerPollerTypeID = "N.WirelessController.REST.Meraki";
		/// <summary>
		/// The trailing dot is part of the prefix, so a prefix match cannot also accept a sibling
		/// branch whose next number merely starts with the same digits.
		/// </summary>
		public const string DevicesSysObjectPrefix = "1.3.6.1.4.1.29671.2.";
		public const string DeviceSerialNumberOid = "1.3.6.1.2.1.47.1.1.1.1.11.1";
		public const string MerakiOrchestratorMachineType = "Meraki Networks Cloud Orchestrator";
		public const string MerakiVendor = "Meraki Networks, Inc.";
		public const string MerakiVendorIcon = "29671.gif";
		public const string MerakiUsername = "Meraki.ApiKey";
		public const string MerakiRateLimitExceededExceptionParameter = "MerakiRateLimitExceeded";
	}
}

namespace ValteMex.Orion.Orchestrators.Meraki.Common.IoC
{
	/// <summary>
	/// Changing either name changes both the registration and the HasComponent check in the
	/// Installer, since both read these constants.
	/// </summary>
	public static class BindingConstants
	{
		public const string NamedDependency_OrchestratorsMerakiCacheSettings = "OrchestratorsMerakiCacheSettings";
		public const string NamedDependency_MerakiCacheTimeToLiveProviderFactory = "MerakiCacheTimeToLiveProviderFactory";
	}
}

namespace ValteMex.Orion.Orchestrators.Meraki.Common.Enums
{
	/// <summary>
	/// All is its own value, 2, not Wireless OR Wired (which gives 1), so callers must test it by
	/// equality rather than as bit flags.
	/// </summary>
	public enum DeviceConnection
	{
		Wireless = 0,
		Wired = 1,
		All = 2
	}
}
