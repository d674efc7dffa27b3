/*
 * Turns SWQL text into a query tree, or turns a lone logical expression into a node.
 */
namespace ValteMex.Data.SWQL
{
    public interface ISwqlParser
    {
        IQueryExpr Parse(string query);

        ISwqlExpression ParseLogicalExpression(string expression);
    }
}
