using System.Collections.Generic;

namespace ValteMex.Orion.Common.TableFormatters
{
    /// <summary>
    /// Formats a sequence of rows as one table (a formatter per output kind, e.g. HTML).
    /// </summary>
    public interface ITableFormatter<T> where T : class, new()
    {
        string FormatTable(IEnumerable<T> results, bool showHeaderForEmptyGrid = false, bool isLarge = false);
    }
}
