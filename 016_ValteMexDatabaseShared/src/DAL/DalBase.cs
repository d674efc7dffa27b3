/*
 * Base for data-access classes that each supply one table name and the SQL script that creates it.
 * Initialize and InitializeAsync pass both to the injected helper, which runs the script only when
 * the table is missing; null connection and transaction let the helper supply its own.
 */
using System.Threading;
using System.Threading.Tasks;
using ValteMex.Database.Shared.Helpers;

namespace ValteMex.Database.Shared.DAL
{
    internal abstract class DalBase
    {
        private readonly ISqlHelper _sqlHelper;
        internal ISqlHelper SqlHelper => _sqlHelper;
        protected abstract string TableName { get;}
        protected abstract string CreateScript { get;}
        protected DalBase(ISqlHelper sqlHelper)
        {
            _sqlHelper = Check.NotNull(sqlHelper, nameof(sqlHelper));
        }
        public async Task InitializeAsync(CancellationToken cancellation = default)
        {
            await SqlHelper.CreateTableIfNotExistAsync(TableName, CreateScript, null, null, cancellation).ConfigureAwait(false);
        }

        public void Initialize()
        {
            SqlHelper.CreateTableIfNotExist(TableName, CreateScript, null, null);
        }
    }
}
