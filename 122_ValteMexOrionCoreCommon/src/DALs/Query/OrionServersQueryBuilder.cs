/*
 * Assembles a text SELECT over the server table step by step. The constructor writes the columns
 * and the FROM clause, and the fluent methods append a join or a filter and record its parameter
 * value. GetCommand then turns the text and the collected values into a SqlCommand. Text is
 * appended in call order, so GetCommand must come last.
 */
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;
using ValteMex.Orion.Core.Common.Enums;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

namespace ValteMex.Orion.Core.Common.DALs.Query
{
    internal class OrionServersQueryBuilder
    {
        private readonly StringBuilder queryBuilder;
        private readonly IDictionary<string, object> queryParameters;

        public OrionServersQueryBuilder() : this(0)
        {
        }

        /// <summary>
        /// A limit of zero or less leaves out TOP. For example, a limit of 5 gives SELECT TOP 5
        /// followed by the columns.
        /// </summary>
        public OrionServersQueryBuilder(int limit)
        {
            queryBuilder = new StringBuilder("SELECT ");

            if (limit > 0)
            {
                queryBuilder.Append("TOP ").Append(limit).Append(' ');
            }

            queryBuilder
                .Append("[S].[OrionServerID],")
                .Append("[S].[HostName],")
                .Append("[S].[FQDN],")
                .Append("[S].[SWAVersion],")
                .Append("[S].[ServerType]")
                .Append("FROM [OrionServers] S WITH(NOLOCK)");

            queryParameters = new Dictionary<string, object>();
        }

        public OrionServersQueryBuilder JoinWithEngines()
        {
            queryBuilder.Append(" JOIN [Engines] E WITH(NOLOCK) ON [S].[HostName] = [E].[ServerName] WHERE [S].[ServerType] = @serverType AND [E].[ServerType] = 'Primary'");
            // The server type is sent as the name of the enum member rather than its number.
            queryParameters.Add("@serverType", OrionServerType.MainPoller.ToString());
            return this;
        }

        public OrionServersQueryBuilder ByHostName(string hostName)
        {
            return Where("HostName", "hostName", hostName);
        }

        public OrionServersQueryBuilder ByID(int ID)
        {
            return Where("OrionServerID", "ID", ID);
        }

        private OrionServersQueryBuilder Where(string columnName, string paramName, object value)
        {
            paramName = paramName.StartsWith("@") ? paramName : "@" + paramName;
            queryBuilder.Append(" WHERE [S].[" + columnName + "] = " + paramName);
            queryParameters.Add(paramName, value ?? DBNull.Value);
            return this;
        }

        public SqlCommand GetCommand()
        {
            SqlCommand cmd = SqlHelper.GetTextCommand(queryBuilder.ToString());

            // AddWithValue infers each SQL type from the runtime type of the stored value.
            foreach (var parameter in queryParameters)
            {
                cmd.Parameters.AddWithValue(parameter.Key, parameter.Value);
            }

            return cmd;
        }
    }
}
