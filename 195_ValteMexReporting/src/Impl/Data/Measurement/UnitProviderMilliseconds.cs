/*
 * Gives multipliers for durations whose base unit is suffix 'm', with 1000 per 'S' and then
 * factors of 60, 60 and 24, for the base class conversions.
 */
using System;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting.Impl.Data.Measurement
{
    /// <summary>
    /// Unit Provider for Milliseconds. Sibling of UnitProviderSeconds.
    /// </summary>
    public class UnitProviderMilliseconds : NumericUnitProviderBase, IMeasurementScale
    {
        /// <summary>
        /// Unit multiplier
        /// </summary>
        /// <param name="UnitIdSuffix"></param>
        /// <returns></returns>
        protected override double GetMultiplier(char UnitIdSuffix)
        {
            switch (UnitIdSuffix)
            {
                // Case matters: 'm' is the base unit while 'M' is 60000 of it, so the two cannot
                // be swapped in a unit list. Example: 90000 in 'm' scaled to 'M' gives 1.5.
                case 'm':
                    return 1d;
                case 'S':
                    return 1000d;
                case 'M':
                    return 1000d * 60d;
                case 'H':
                    return 1000d * 60d * 60d;
                case 'D':
                    return 1000d * 60d * 60d * 24d;
                default:
                    throw new NotSupportedException(
                        $"Data Unit Id '{UnitIdSuffix}' not understood by data converter '{UnitIdSuffix}'");
            }
        }
    }
}
