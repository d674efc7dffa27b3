namespace ValteMex.Data.SWQL
{
    /// <summary>
    /// RETURN clause of a SELECT statement: the output format asked for.
    /// </summary>
    public interface IReturnClause : ISwqlExpression
    {
    }
}
