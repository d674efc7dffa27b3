/*
 * Threshold levels starting at 1, so zero names no level.
 */
namespace ValteMex.Orion.Core.Common.Models.Thresholds
{
    public enum ThresholdLevel
    {
		Warning = 1,
		Critical = 2
    }
}
