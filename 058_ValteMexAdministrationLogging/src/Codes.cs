#nullable enable

using ValteMex.Logging.Attributes;

namespace ValteMex.Administration.Logging
{
    /// <summary>
    /// Container class for the log code definitions.
    /// </summary>
    public static class Codes
    {
        /// <summary>
        /// Database codes are reserved from 10000 upward, so every code defined in
        /// CodeDefinitions.Database should be at least this value.
        /// </summary>
        private const int DatabaseRangeStart = 10000;
        private const int End = int.MaxValue;

        [CodeRange(DatabaseRangeStart, End - 1)]
        public static CodeDefinitions.Database Database => new();
    }
}
