/*
 * Maps each unit suffix to its size in the base unit on a scale of 1024 per step, and
 * NumericUnitProviderBase calls it from Init to reject unknown suffixes and from each conversion.
 */
using System;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting.Impl.Data.Measurement
{
    /// <summary>
    /// Unit Provider Base using a 1024 based scale
    /// </summary>
    public class UnitProviderBase1024 : NumericUnitProviderBase, IMeasurementScale
    {
        /// <summary>
        /// Retrieve the multiplier for the units suffix
        /// </summary>
        /// <param name="UnitIdSuffix"></param>
        /// <returns></returns>
        protected override double GetMultiplier(char UnitIdSuffix)
        {
            // Matching is case-sensitive, so lowercase suffixes throw. Example: Scale with a value
            // of 3 in 'M' and target 'K' computes 3 × 1048576 / 1024 = 3072.
            switch (UnitIdSuffix)
            {
                case 'B':
                    return 1d;
                case 'K':
                    return 1024d;
                case 'M':
                    return 1048576d;
                case 'G':
                    return 1073741824d;
                case 'T':
                    return 1099511627776d;
                case 'P':
                    return 1125899906842624d;
                case 'E':
                    return 1152921504606846976d;
                // All multipliers here are powers of two and so exact in a double.
                case 'Z':
                    return 1152921504606846976d*1024;
                case 'Y':
                    return 1152921504606846976d*1024*1024;
                default:
                    throw new NotSupportedException(
                                    $"Data Unit Id '{UnitIdSuffix}' not understood by data converter '{UnitIdSuffix}'");
            }
        }
    }
}
