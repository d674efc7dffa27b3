/*
 * Runs a caller-supplied SQL condition through the injected database as a GetConditionQuery and
 * returns its boolean result, so the query must select a single integer that is 1 for true.
 */
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders.SqlClient;

namespace ValteMex.Administration.DataProviders.Common
{
    public class OrionRepository : IOrionRepository
    {
        private readonly ISqlDatabase sqlDatabase;

        public OrionRepository(ISqlDatabase sqlDatabase)
        {
            Require.NotNull(sqlDatabase, nameof(sqlDatabase));
            this.sqlDatabase = sqlDatabase;
        }

        public bool GetConditionQueryResponse(string query)
        {
            return sqlDatabase.Read(new GetConditionQuery(query));
        }
    }
}
