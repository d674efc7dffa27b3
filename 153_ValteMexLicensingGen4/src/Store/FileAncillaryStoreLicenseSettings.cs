/*
 * Holds one serial's stored license data, which is read and changed through
 * FileAncillaryContainerDetails.
 */
using System;
using System.Collections.Generic;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Store
{
	class FileAncillaryStoreLicenseSettings
	{
		public DateTime? LastOnlineCheck { get; set; }

		public Version ProductVersion { get; set; }

		public DateTime? RtmDate { get; set; }

		public int? LicenseTemplateId { get; set; }

		public TelemetryLastKnownState? TelemetryState { get; set; }

		/// <summary>
		/// Keyed by value names built by FileAncillaryLicenseDetails, such as the license type
		/// number with an optional suffix.
		/// </summary>
		public Dictionary<string, int> DaysRemaining { get; set; }
	}
}
