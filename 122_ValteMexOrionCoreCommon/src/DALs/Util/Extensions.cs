using System.Collections.Generic;
using System.Data;

namespace ValteMex.Orion.Core.Common.DALs.Util
{
    internal static class Extensions
    {
        /// <summary>
        /// Yields the same reader object for each row, so read its values before asking for the
        /// next.
        /// </summary>
        internal static IEnumerable<IDataReader> ReadAll(this IDataReader reader)
        {
            while (reader.Read())
                yield return reader;
        }
    }
}
