/*
 * Turns filter strings into filter objects, using a name provider for lookups.
 * UniversalFilterCollection uses it to parse filter IDs.
 */
using System.Collections.Generic;

namespace ValteMex.Netflow.Common.Filters
{
    public interface IFiltersParser
    {
        IEnumerable<INetflowFilter> ParseFilterString(string filterString, IFiltersNameProvider filtersNameProvider);
        string AddColon(string prefix);
        INetflowFilter CreateFilter(string filterString, IFiltersNameProvider filtersNameProvider);
    }
}
