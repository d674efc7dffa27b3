namespace ValteMex.Data.SWQL
{
    /// <summary>
    /// One WITH option of a SELECT statement.
    /// </summary>
    public interface IWithClause : ISwqlExpression
    {
    }
}
