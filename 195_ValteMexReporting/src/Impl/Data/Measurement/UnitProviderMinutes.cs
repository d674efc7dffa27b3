/*
 * Gives multipliers for durations whose base unit is suffix 'm', with 60 per 'h' and 1440 per 'd'.
 */
using System;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting.Impl.Data.Measurement
{
    /// <summary>
    /// Duration in minutes convertor
    /// </summary>
    public class UnitProviderMinutes : NumericUnitProviderBase, IMeasurementScale
    {
        /// <summary>
        /// Convert units
        /// </summary>
        /// <param name="unitIdSuffix"></param>
        /// <returns></returns>
        protected override double GetMultiplier(char unitIdSuffix)
        {
            // The first switch handles 'h' and 'd' and returns; any other suffix falls through to
            // the second, where only 'm' succeeds and everything else throws.
            switch (unitIdSuffix)
            {
                case 'h':
                    return 60d;
                case 'd':
                    // Example: 3 in 'd' scaled to 'h' gives 3 × 1440 / 60 = 72.
                    return 24 * 60d;
            }
            switch (unitIdSuffix)
            {
                case 'm':
                    return 1d;

                default:
                    throw new NotSupportedException(
                                    $"Data Unit Id '{unitIdSuffix}' not understood by data converter '{unitIdSuffix}'");
            }
        }
    }
}
