using ValteMex.Internationalization;
using ValteMex.Orion.Core.Common.Strings;

namespace ValteMex.Orion.Core.Common.Enums;

/// <summary>
/// Display text comes from the DiscoveryLogResult resource, so new members need matching resource
/// entries.
/// </summary>
[LocalizedByResource(typeof(Resources), "DiscoveryLogResult")]
public enum DiscoveryLogResult
{
	/// <summary>
	/// Discovery yielded interfaces
	/// </summary>
	DiscoveryFinished,
	/// <summary>
	/// Discovery yielded none interfaces
	/// </summary>
	DiscoveryFailed,
	ImportFinished,
	ImportFailed,
	ImportFailedLicenseExceeded
}
