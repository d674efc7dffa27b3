using System.Collections.Generic;

namespace ValteMex.Data.Query
{
    /// <summary>
    /// Provides a list of system-related hints/toggles that can be applied per entity.
    /// </summary>
    internal static class SystemEntityArguments
    {
        /// <summary>
        /// All available system-related arguments
        /// </summary>
        public static IEnumerable<string> Arguments => systemArguments;

        /// <summary>
        /// Matched by name against per-entity hints; add new system hints here.
        /// </summary>
        private static readonly IEnumerable<string> systemArguments = new[] { "nolock" };
    }
}
