/*
 * Column-name based readers for IDataRecord: the typed readers each resolve the column with
 * GetOrdinal and then read by ordinal, so an unknown column name fails at that lookup. GetString,
 * GetDatetimeOffset and GetStringArray map database NULL to null or an empty array; GetBoolean,
 * GetInt32 and GetEnum do no NULL check.
 */
using System;
using System.Data;
using System.Linq;

namespace ValteMex.Administration.DataProviders.Extensions
{
    public static class DataRecordExtensions
    {
        /// <summary>
        /// Names come back in ordinal order, index 0 first; a record with no fields gives an empty
        /// array.
        /// </summary>
        public static string[] GetColumnNames(this IDataRecord dataRecord)
        {
            return Enumerable.Range(0, dataRecord.FieldCount)
                .Select(dataRecord.GetName)
                .ToArray();
        }

        public static bool GetBoolean(this IDataRecord dataRecord, string columnName)
        {
            if (dataRecord == null)
            {
                throw new ArgumentNullException(nameof(dataRecord));
            }

            return dataRecord.GetBoolean(dataRecord.GetOrdinal(columnName));
        }

        public static string GetString(this IDataRecord dataRecord, string columnName)
        {
            if (dataRecord == null)
            {
                throw new ArgumentNullException(nameof(dataRecord));
            }

            int ordinal = dataRecord.GetOrdinal(columnName);
            return dataRecord.IsDBNull(ordinal)
                ? null
                : dataRecord.GetString(ordinal);
        }

        public static int GetInt32(this IDataRecord dataRecord, string columnName)
        {
            if (dataRecord == null)
            {
                throw new ArgumentNullException(nameof(dataRecord));
            }

            return dataRecord.GetInt32(dataRecord.GetOrdinal(columnName));
        }

        public static T GetEnum<T>(this IDataRecord dataRecord, string columnName) where T : struct
        {
            if (dataRecord == null)
            {
                throw new ArgumentNullException(nameof(dataRecord));
            }

            // The text is parsed case-insensitively, so a stored "active" or "ACTIVE" both map to
            // a member named Active; text that matches no member makes Enum.Parse throw.
            return (T)Enum.Parse(typeof(T), dataRecord.GetString(dataRecord.GetOrdinal(columnName)), true);
        }

        public static DateTimeOffset? GetDatetimeOffset(this IDataRecord dataRecord, string columnName)
        {
            if (dataRecord == null)
            {
                throw new ArgumentNullException(nameof(dataRecord));
            }

            int ordinal = dataRecord.GetOrdinal(columnName);
            return dataRecord.IsDBNull(ordinal)
                ? null
                : (DateTimeOffset)dataRecord.GetValue(dataRecord.GetOrdinal(columnName));
        }

        /// <summary>
        /// Every character of separators splits, so separators ",;" cut "a;b,,c" into "a", "b",
        /// "c"; empty pieces are dropped and NULL gives an empty array.
        /// </summary>
        public static string[] GetStringArray(this IDataRecord dataRecord, string columnName, string separators = ",")
        {
            var cellOrdinal = dataRecord.GetOrdinal(columnName);
            if (dataRecord.IsDBNull(cellOrdinal))
            {
                return Array.Empty<string>();
            }

            return dataRecord.GetString(cellOrdinal)?.Split(separators.ToCharArray(), StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>();
        }
    }
}
