using System.Collections.Generic;

namespace ValteMex.Orion.Core.SharedCredentials.Utility
{
    /// <summary>
    /// Writes a list of IDs as the comma-separated text used in filters and messages.
    /// </summary>
    internal static class FilterBuilder
    {
        public static string GetStringFilter(IEnumerable<int> ids)
        {
            return string.Join(",", ids);
        }
    }
}
