/*
 * Holds host-wide settings shared through IHostConfiguration and serialized with Newtonsoft.Json;
 * members marked JsonIgnore stay out of the JSON.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using ValteMex.Administration.Contract;

namespace ValteMex.Administration.Common
{
	public class HostConfiguration : IHostConfiguration
	{
		public string HostName { get; set; }

		public Version AppVersion { get; set; }

		public bool DebugI18n { get; set; }

		/// <summary>
		/// Always read from the static HostConfigurationSettings, so it has no setter and is not
		/// serialized.
		/// </summary>
		[JsonIgnore]
		public string PortShareAddress => HostConfigurationSettings.PortShareAddress;

		public CultureInfo CurrentCultureInfo { get; set; }

		public bool HasInternetConnection { get; set; }

		public bool ShowOipEmailPrompt { get; set; }

		public bool IsOipChecked { get; set; }

		public bool IsOipVisible { get; set; }
		[JsonIgnore]
		public IAutoUpdateInfo AutoUpdate { get; set; }

		public bool IsAdministrationService { get; set; }
		[JsonIgnore]
		public DateTime GlobalDateTime { get; set; }
	}
}
