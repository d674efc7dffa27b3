using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.REST;
using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Common.API.RateLimiting;
using ValteMex.Orion.Orchestrators.Common.Enums;

namespace ValteMex.Orion.Orchestrators.Meraki.Common
{
	/// <summary>
	/// Orchestrators Meraki module settings group.
	/// </summary>
	public interface IOrchestratorsMerakiSettings : IOrchestratorsRateLimiterSettings, ICacheTimeToLiveSettings, IHttpClientConnectionSettings
	{
		/// <summary>
		/// Meraki Cloud polling hostname.
		/// </summary>
		string MerakiCloudHostname { get; }

		/// <summary>
		/// Meraki Cloud polling TCP port.
		/// </summary>
		int HttpPort { get; }

		/// <summary>
		/// Specifies properties by which Meraki Orchestrator <-> Node matching should be performed.
		/// </summary>
		OrchestratorNodeMatchCondition OrchestratorNodeMatchCondition { get; }

		/// <summary>
		/// Raw JSON behind CdpLldpInterfacesMapping.
		/// </summary>
		string CdpLldpInterfacesMappingJson { get; }
		/// <summary>
		/// Raw JSON behind DeviceWanPortsCountByModel.
		/// </summary>
		string DeviceWanPortsCountByModelJson { get; }
		/// <summary>
		/// Raw JSON behind UplinksInterfacesMapping.
		/// </summary>
		string UplinksInterfacesMappingJson { get; }

		/// <summary>
		/// Polling job timeout.
		/// </summary>
		TimeSpan PollingJobTimeout { get; }

		/// <summary>
		/// Page Size
		/// </summary>
		int DefaultPageSize { get; }

		/// <summary>
		/// Whether a warm spare failover triggers device remapping.
		/// </summary>
		bool DeviceRemapWhenWarmSpareFailOver { get; }
		/// <summary>
		/// Raw ';'-separated form of DefaultSupportedDeviceTypes; empty means all types.
		/// </summary>
		string DefaultSupportedDeviceTypesString { get; }

		/// <summary>
		/// Trimmed, non-blank entries of DefaultSupportedDeviceTypesString.
		/// </summary>
		string[] DefaultSupportedDeviceTypes { get; }

		/// <summary>
		/// Contains mapping between interfaces names returned via Meraki API (/devices/{serial}/lldpCdp) and SNMP.
		///
		/// The outer dictionary maps <see cref="Models.Device.Model"/> to a dictionary which maps a Meraki interface name (e.g. "wan0", "port1", etc.)
		/// to the corresponding SNMP interface name (e.g. "wan1", "lan1", etc.).
		/// </summary>
		IDictionary<string, IDictionary<string, string>> CdpLldpInterfacesMapping { get; }

		/// <summary>
		/// Mapping between Meraki Device model and balsic WAN ports count.
		/// </summary>
		IDictionary<string, int> DeviceWanPortsCountByModel { get; }

		/// <summary>
		/// Contains mapping between interfaces names returned via Meraki API (/organizations/{organizationId}/uplinks/statuses) and SNMP.
		///
		/// The outer dictionary maps <see cref="Models.Device.Model"/> to a dictionary which maps a Meraki interface name (e.g. "wan0", "port1", etc.)
		/// to the corresponding SNMP interface name (e.g. "wan1", "lan1", etc.).
		/// </summary>
		IDictionary<string, IDictionary<string, string>> UplinksInterfacesMapping { get; }

		/// <summary>
		/// Maximum number of device remapping retries.
		/// </summary>
		int DeviceRemapMaxRetry { get; }
	}
}
