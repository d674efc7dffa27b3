/*
 * Holds list helpers: appending a sequence, a cached empty read-only list, and CSV export. Both
 * CSV methods go through FormatItems, which calls the extractor once with index -1 to get a header
 * and then with 0, 1, 2 and so on for each item, and passes each piece of text to a writer
 * callback. Exceptions are logged and swallowed at each level, so a failure gives partial output
 * rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ValteMex.Logging;

namespace ValteMex.Orion.LogMgmt.Common.Extensions
{
    public static class ListExtensions
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// A null list or null values does nothing.
        /// </summary>
        public static void Add<T>(this IList<T> list, IEnumerable<T> values)
        {
            if (list != null && values != null)
            {
                foreach (T item in values)
                {
                    list.Add(item);
                }
            }
        }

        public static IReadOnlyList<T> EmptyReadOnlyList<T>()
        {
            // Returns the same zero-length array for a given T on every call; arrays implement
            // IReadOnlyList<T>.
            return EmptyEnumerableList<T>.Instance;
        }

        /// <summary>
        /// All text is gathered in one StringBuilder; a null or empty list yields an empty string.
        /// </summary>
        public static string ToCsvFormattedString<T>(this IList<T> list, Func<T, int, object[]> valueExtractor)
        {
            StringBuilder lines = new StringBuilder();

            FormatItems(list, valueExtractor, (value) =>
            {
                try
                {
                    lines.Append(value);
                }
                catch(Exception e)
                {
                    Log.Error("ToCsvFormattedString", e);
                }
            });
            return lines.ToString();
        }

        /// <summary>
        /// Writes straight to the given writer, which is neither flushed nor disposed here.
        /// </summary>
        public static void ToCsvFormattedStream<T>(this IList<T> list, System.IO.StreamWriter streamWriter, Func<T, int, object[]> valueExtractor)
        {
            FormatItems(list, valueExtractor, (value) =>
            {
                try
                {
                    streamWriter.Write(value);
                }
                catch (Exception e)
                {
                    Log.Error("ToCsvFormattedStream", e);
                }
            });
        }

        private static void FormatItems<T>(IList<T> list,Func<T, int, object[]> valueExtractor,Action<string> writeData)
        {
            try
            {
                // A null or empty list writes nothing, not even a header.
                if (list == null || (list.Count == 0)) return;
                // Index -1 tells the extractor that the header is wanted; it is called with the
                // first item and should return column titles, or null to omit the header.
                int index = -1;
                const string delimiter = ",";

                //write header only
                var values = valueExtractor(list[0], index);
                if (values != null)
                {
                    // Header values are joined without quoting, unlike data rows.
                    writeData(string.Join(delimiter, values) + Environment.NewLine);
                }

                //write content
                StringBuilder lineBuilder = new StringBuilder();
                foreach (var item in list)
                {
                    // The newline goes before each row except the first, so two items give header,
                    // newline, row 0, newline, row 1, with no trailing newline.
                    index = index + 1;
                    if (index > 0)
                    {
                        writeData(Environment.NewLine);
                    }
                    try
                    {
                        // If the extractor throws for an item, the row is logged and skipped, but
                        // its leading newline has already been written, leaving an empty line in
                        // its place.
                        FormatColumnValues(valueExtractor(item, index), lineBuilder, delimiter);
                        writeData(lineBuilder.ToString());
                        lineBuilder.Clear();
                    }
                    catch (Exception e)
                    {
                        Log.Error("Error FormatItems valueExtractor", e);
                    }

                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        private static void FormatColumnValues(object[] values, StringBuilder lineBuilder, string delimiter)
        {
            int index = 0;
            const string doubleQuote = @"""";
            // A null array leaves the row empty.
            if (values == null)
            {
                return;
            }
            foreach (var value in values)
            {
                if (index > 0)
                {
                    lineBuilder.Append(delimiter);
                }
                // Strings are wrapped in double quotes with inner quotes doubled, so say "hi"
                // becomes "say ""hi"""; other values are appended unquoted and nulls append
                // nothing.
                if (value is string)
                {
                    lineBuilder.Append(doubleQuote + (value as string).Replace(doubleQuote, doubleQuote + doubleQuote) + doubleQuote);
                }
                else
                {
                    lineBuilder.Append(value);
                }
                index = index + 1;
            }
        }

        /// <summary>
        /// A generic static class holds one empty array per element type, created once.
        /// </summary>
        private static class EmptyEnumerableList<T>
        {
            public static readonly T[] Instance = new T[] { };
        }
    }
}
