/*
 * Maps each field format to the data type used to store it. Text, address, color and JSON formats
 * become Text, DateTime stays DateTime, and numeric, day-of-week and numeric-list formats become
 * Numeric.
 */
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;
using ValteMex.Logging;

namespace ValteMex.Orion.LogMgmt.Contract.Extensions
{
    internal static class DataFormatExtensions
    {
        private static readonly Log Log = new Log();

        public static DataType ToDataType(this DataFormat dataFormat)
        {
            switch (dataFormat)
            {
                case DataFormat.Text:
                case DataFormat.IpAddress: // the IpAddress format SHOULD always be lowercased and stored in the DB as binary, leaving this here as a store safeguard
                case DataFormat.Color:
                case DataFormat.JsonObject:
                case DataFormat.JsonArray:
                    return DataType.Text;
                case DataFormat.DateTime:
                    return DataType.DateTime;
                case DataFormat.Numeric:
                case DataFormat.DayOfWeek:
                case DataFormat.NumericList:
                    return DataType.Numeric;
                // Any format not listed is logged as an error and falls back to Text instead of
                // throwing, so callers always get a value.
                default:
                    Log.Error($"Unknown dataFormat for DataFormatExtensions.ToDataType: {dataFormat}");
                    return DataType.Text;
            }
        }
    }
}
