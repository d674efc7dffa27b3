/*
 * Alert severities with display names from resources; values are declaration positions,
 * Information 0 through Notice 4.
 */
using ValteMex.Internationalization;

namespace ValteMex.Orion.Core.Common.Models.Alerts
{
	[LocalizedByResource(typeof (Strings.Resources), "ActiveAlertSeverity")]
	public enum ActiveAlertSeverity
	{
		Information,
		Warning,
		Critical,
		Serious,
		Notice
	}
}
