/*
 * Base for the DAL classes: it holds the storage they query and rejects null at construction, so
 * derived members never need to check it.
 */
using System;
using System.Data.SqlClient;

namespace ValteMex.Orion.HighAvailability.Api.DataAccess
{
    public class SqlDal
    {
        public ISqlDataStorage SqlDataStorage { get; }

        public SqlDal(ISqlDataStorage sqlDataStorage)
        {
            SqlDataStorage = sqlDataStorage ?? throw new ArgumentNullException(nameof(sqlDataStorage));
        }
    }
}
