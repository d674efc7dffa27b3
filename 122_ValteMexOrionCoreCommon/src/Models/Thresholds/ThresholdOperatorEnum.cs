/*
 * Threshold comparison operators with explicit values 0 to 7 and display names from resources,
 * including two suppress variants of Greater and Less.
 */
using ValteMex.Internationalization;

namespace ValteMex.Orion.Core.Common.Models.Thresholds
{
	[LocalizedByResource(typeof(Strings.Resources), "ThresholdOperatorEnum")]
    public enum ThresholdOperatorEnum
    {
        Greater = 0,
        GreaterOrEqual = 1,
        Equal = 2,
        LessOrEqual = 3,
        Less = 4,
        NotEqual = 5,
        GreaterSuppress = 6,
        LessSuppress = 7
    }
}
