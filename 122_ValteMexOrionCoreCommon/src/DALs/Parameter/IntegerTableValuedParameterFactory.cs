/*
 * Builds a structured SqlParameter that sends a list of integers as the table type named by
 * SqlTypeName, with one record per value.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.SqlServer.Server;
using System.Data.SqlClient;
using System;

namespace ValteMex.Orion.Core.Common.DALs.Parameter
{
    public class IntegerTableValuedParameterFactory : ITableValuedParameterFactory<int>
    {
        public static ITableValuedParameterFactory<int> Instance { get; } = new IntegerTableValuedParameterFactory();

        internal const string SqlTypeName = "[dbo].[Core_IntegerListTableType]";

        public static readonly string IntegerColumnName = "[Integer]";

        /// <summary>
        /// One shared single-column schema is used for every record. The column name matches
        /// IntegerColumnName without its brackets.
        /// </summary>
        private static readonly SqlMetaData[] TvpMetaData =
        {
            new SqlMetaData("Integer", SqlDbType.Int)
        };

        public SqlParameter CreateParameter(string parameterName, IEnumerable<int> values)
        {
            if (parameterName == null)
            {
                throw new ArgumentNullException(nameof(parameterName));
            }

            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            // ToList runs the lazy sequence once, so the count can be checked and the parameter
            // holds a fixed list.
            var sqlDataRecords = ToSqlDataRecords(values).ToList();

            // An empty input gives a Value of null instead of an empty list. For example, no
            // values gives null, while {4, 7} gives two records.
            return new SqlParameter
            {
                ParameterName = parameterName,
                SqlDbType = SqlDbType.Structured,
                TypeName = SqlTypeName,
                Value = sqlDataRecords.Count > 0 ? sqlDataRecords : null
            };
        }

        private static IEnumerable<SqlDataRecord> ToSqlDataRecords(IEnumerable<int> integers)
        {
            foreach (var integer in integers)
            {
                // A new record is needed for each value because the list keeps every yielded
                // record. Reusing one record would leave each entry holding the last value.
                var record = new SqlDataRecord(TvpMetaData);
                record.SetInt32(0, integer);
                yield return record;
            }
        }
    }
}
