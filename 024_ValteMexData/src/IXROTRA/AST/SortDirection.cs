/*
 * Gives the two sort orders used in queries: ascending and descending.
 */
namespace ValteMex.Data.IXROTRA.AST
{
    public enum SortDirection
    {
        Ascending,
        Descending
    }
}
