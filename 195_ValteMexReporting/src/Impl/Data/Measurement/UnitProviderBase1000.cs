/*
 * Maps each unit suffix to its size in the base unit on a scale of 1000 per step, which
 * NumericUnitProviderBase uses for validation in Init and for every conversion.
 */
using System;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting.Impl.Data.Measurement
{
    /// <summary>
    /// Units based on 1000 scale
    /// </summary>
    public class UnitProviderBase1000 : NumericUnitProviderBase, IMeasurementScale
    {
        /// <summary>
        /// Unit Multipler
        /// </summary>
        /// <param name="UnitIdSuffix"></param>
        /// <returns></returns>
        protected override double GetMultiplier(char UnitIdSuffix)
        {
            // Matching is case-sensitive. Example: scaling 2500 from 'K' to 'M' multiplies by
            // 1000/1000000, giving 2.5.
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
                case 'P':
                    return 1000000000000000d;
                case 'E':
                    return 1000000000000000000d;
                case 'Z':
                    return 1000000000000000000d*1000;
                // 1000 to the eighth power is not exact in a double, so this result is rounded.
                case 'Y':
                    return 1000000000000000000d*1000*1000;
                default:
                    throw new NotSupportedException(
                        $"Data Unit Id '{UnitIdSuffix}' not understood by data converter '{UnitIdSuffix}'");
            }
        }
    }
}
