/*
 * Describes a filter by its IDs, prefix, exclusivity, direction and view-definition flags and name
 * provider, with Include and Exclude taking ID arrays.
 */
namespace ValteMex.Netflow.Common.Filters
{
    public interface INetflowFilter
    {
        bool IsViewDefinition { get; }
        string FilterID { get; }
        string[] FilterIDs { get; }
        bool IsExclusive { get; }
        string Prefix { get; }
        void Include(string[] ids);
        void Exclude(string[] ids);
        bool IsBidirectional { get; }

        IFiltersNameProvider FiltersNameProvider { get; }
    }
}
