/*
 * Wraps a caller-supplied SQL text as a plain-text query that returns true only when the first
 * column of the first row equals 1.
 */
using System;
using System.Data;
using ValteMex.Administration.DataProviders.SqlClient;

namespace ValteMex.Administration.DataProviders.Common
{
    public class GetConditionQuery : ISqlDbQuery<bool>
    {
        public string Query { get; set; }

        public bool IsProcedure { get; }

        public GetConditionQuery(string query)
        {
            Query = query;

            IsProcedure = false;
        }

        public string GetSqlQuery()
        {
            return Query;
        }

        public bool Read(IDataReader dataReader)
        {
            if (!dataReader.Read())
            {
                throw new InvalidOperationException("Cannot get condition query result");
            }

            // The column is read as a 32-bit integer, so 0 or any value other than 1 gives false.
            return dataReader.GetInt32(0) == 1;
        }
    }
}
