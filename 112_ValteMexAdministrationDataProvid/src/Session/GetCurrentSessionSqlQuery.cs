/*
 * Loads the active session; the overridden condition drops the id filter, so the -1 base id goes
 * unused.
 */
namespace ValteMex.Administration.DataProviders.Session
{
    public class GetCurrentSessionSqlQuery : GetSessionSqlQuery
    {
        public GetCurrentSessionSqlQuery() : base(-1)
        {
        }

        protected override string GetInstallationSessionQueryCondition()
        {
            return "s.[IsActive] = 1";
        }
    }
}
