/*
 * Lists the join kinds: inner, left, right and full.
 */
namespace ValteMex.Data.IXROTRA.AST
{
    public enum JoinType
    {
        Inner,
        Left,
        Right,
        Full
    }
}
