/*
 * Gives multipliers for durations whose base unit is suffix 't', with 100 of it per 'S' and then
 * steps of 60, 60 and 24.
 */
using System;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting.Impl.Data.Measurement
{
    /// <summary>
    /// Unit Provider for Timeticks, which are 100 timeticks per 1 second. SNMP device uptime.
    /// </summary>
    public class UnitProviderTimeTicks : NumericUnitProviderBase, IMeasurementScale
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
                // 'm' is the only multiplier below 1, so conversions from it skip the divide-only
                // shortcut in GetScaleDelegate and use oldmul/newmul: 50 in 'm' to 'S' is 50 × 0.1
                // / 100 = 0.05.
                case 'm':
                    return 0.1d;
                case 't':
                    return 1d;
                case 'S':
                    return 100d;
                case 'M':
                    return 100 * 60d;
                case 'H':
                    return 100 * 60 * 60d;
                case 'D':
                    return 100 * 60 * 60 * 24d;
                default:
                    throw new NotSupportedException(
                                    $"Data Unit Id '{UnitIdSuffix}' not understood by data converter '{UnitIdSuffix}'");
            }
        }
    }
}
