/*
 * Each call creates a new UnitOfWork, and every unit shares the one database helper wrapper. The
 * caller owns each unit and disposes it.
 */
using ValteMex.Administration.Common.Wrappers;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders.SqlClient
{
    public class UnitOfWorkFactory : IUnitOfWorkFactory
    {
        private readonly IDatabaseHelperWrapper databaseHelperWrapper;

        public UnitOfWorkFactory(IDatabaseHelperWrapper databaseHelperWrapper)
        {
            Require.NotNull(databaseHelperWrapper, "databaseHelperWrapper");

            this.databaseHelperWrapper = databaseHelperWrapper;
        }

        public IUnitOfWork Create()
        {
            return new UnitOfWork(this.databaseHelperWrapper);
        }
    }
}
