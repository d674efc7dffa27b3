/*
 * Holds extra license metadata; the constructor starts both dates at DateTime.MinValue and the
 * version at ProductVersionData.Empty rather than null.
 */
using System;

namespace ValteMex.Licensing.Framework {
	internal class AdditionalLicenseData {
		public AdditionalLicenseData() {
			ProductVersion = ProductVersionData.Empty;
			LastOnlineCheck = DateTime.MinValue;
			ProductRtmDate = DateTime.MinValue;
		}

		public ProductVersionData ProductVersion { get; set; }

		public DateTime ProductRtmDate { get; set; }

		public DateTime LastOnlineCheck { get; set; }
	}
}
