/*
 * Threshold kinds with display names from resources; Global is zero and therefore the default.
 */
using Strings = ValteMex.Orion.Core.Common.Strings;
using ValteMex.Internationalization;

namespace ValteMex.Orion.Core.Common.Models.Thresholds
{
	[LocalizedByResource(typeof(Strings.Resources), "ThresholdType")]
    public enum ThresholdType
    {
        Global,
        Static,
        Dynamic
    }
}
