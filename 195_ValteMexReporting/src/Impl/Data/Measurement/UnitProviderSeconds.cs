/*
 * Gives multipliers for durations whose base unit is suffix 'S', with steps of 60, 60 and 24, for
 * NumericUnitProviderBase conversions.
 */
using System;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting.Impl.Data.Measurement
{
    /// <summary>
    /// Unit Provider for Seconds. Sibling of UnitProviderMilliseconds.
    /// </summary>
    public class UnitProviderSeconds : NumericUnitProviderBase, IMeasurementScale
    {
        /// <summary>
        /// Unit multiplier
        /// </summary>
        /// <param name="UnitIdSuffix"></param>
        /// <returns></returns>
        protected override double GetMultiplier(char UnitIdSuffix)
        {
            // Uppercase only, and this scale has no 'm' suffix, unlike the millisecond provider.
            // Example: the delegate from 'H' to 'M' multiplies by 3600/60 = 60, so 2 becomes 120.
            switch (UnitIdSuffix)
            {
                case 'S':
                    return 1d;
                case 'M':
                    return 60;
                case 'H':
                    return 60*60d;
                case 'D':
                    return 60*60*24d;
                default:
                    throw new NotSupportedException(
                        $"Data Unit Id '{UnitIdSuffix}' not understood by data converter '{UnitIdSuffix}'");
            }
        }
    }
}
