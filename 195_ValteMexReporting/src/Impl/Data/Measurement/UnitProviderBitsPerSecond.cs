/*
 * Gives multipliers for a scale of 1000 per step that stops at 'T', for use by
 * NumericUnitProviderBase conversions.
 */
using System;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting.Impl.Data.Measurement
{
    /// <summary>
    /// Bits per second provider
    /// </summary>
    public class UnitProviderBitsPerSecond : NumericUnitProviderBase, IMeasurementScale
    {
        /// <summary>
        /// Retrieve unit multiplier
        /// </summary>
        /// <param name="UnitIdSuffix"></param>
        /// <returns></returns>
        protected override double GetMultiplier(char UnitIdSuffix)
        {
            // Suffixes beyond 'T' throw, as do lowercase letters, so Init rejects a unit list that
            // contains them. From 'B', GetScaleDelegate only divides by the target multiplier, so
            // 1500 to 'K' is 1.5.
            switch (UnitIdSuffix)
            {
                case 'B':
                    return 1d;
                case 'K':
                    return 1000d;
                case 'M':
                    return 1000000d;
                case 'G':
                    return 1000000000d;
                case 'T':
                    return 1000000000000d;
                default:
                    throw new NotSupportedException(
                        $"Data Unit Id '{UnitIdSuffix}' not understood by data converter '{UnitIdSuffix}'");
            }
        }
    }
}
