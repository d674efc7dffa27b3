/*
 * Describes the source of a query: either a table name or an inner query. ContentType records
 * which constructor was used, and only the matching property is set.
 */
namespace ValteMex.Netflow.FastBit.Client.Querying
{
    public class FastBitFromClause
    {
        public enum FromClauseContent
        {
            TableName,
            InnerQuery
        }


        public FastBitFromClause(FastBitQuery fromQuery)
        {
            ContentType = FromClauseContent.InnerQuery;
            Query = fromQuery;
        }

        public FastBitFromClause(string fromTable)
        {
            ContentType = FromClauseContent.TableName;
            TableName = fromTable;
        }

        public FastBitQuery Query { get; private set; }
        public string TableName { get; private set; }
        public FromClauseContent ContentType { get; private set; }
    }
}
