namespace ValteMex.Data.SWQL
{
    public interface IWithQueryPlanClause : IWithClause
    {
    }
}
