/*
 * Contract that runs SQL query text and returns a data reader over its results.
 */
using System;
using System.Data;

namespace ValteMex.Orion.Core.Common
{
    public interface IQueryChangeDataProvider
    {
        IDataReader GetDataReader(String sqlQuery);
    }
}
