namespace ValteMex.Data.SWQL
{
    public interface IWithNoLockClause : IWithClause
    {
    }
}
