/*
 * Maps unit suffixes to sizes in the base unit 'B' at 1024 per step, which NumericUnitProviderBase
 * uses for validation in Init and for the factors of every conversion.
 */
using System;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Reporting.Impl.Data.Measurement
{
    /// <summary>
    /// Storage/Memory Bytes provider
    /// </summary>
    public class UnitProviderStorageBytes : NumericUnitProviderBase, IMeasurementScale
    {
        /// <summary>
        /// GET Multiplier
        /// </summary>
        /// <param name="UnitIdSuffix"></param>
        /// <returns></returns>
        protected override double GetMultiplier(char UnitIdSuffix)
        {
            // Suffixes are matched case-sensitively. Example: automatic Scale of 2048 in 'K' first
            // converts to 2097152 in 'B', then picks a suffix from the configured thresholds and
            // divides by that suffix's multiplier.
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
                case 'Z':
                    // These products are powers of two and stay exact in a double.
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
