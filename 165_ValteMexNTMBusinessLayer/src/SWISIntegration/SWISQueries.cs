/*
 * Runs read queries against the information service through a shared SWISConnection. ExecuteQuery
 * sends a query text with optional named parameters over the query connection and returns the rows
 * as a DataTable, or null when there is no connection or the fill fails. CreateQuery builds a
 * typed query on the Context proxy. If building it throws CommunicationException, the context is
 * rebuilt and the query built once more, and null comes back when that also fails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.ServiceModel;
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.InformationServiceClient;
using ValteMex.Logging;

namespace ValteMex.NTM.BusinessLayer.SWISIntegration
{
    public class SWISQueries
    {
        private static readonly Log Log = new Log();

        private SWISConnection connection;

        public SWISQueries(SWISConnection connection)
        {
            this.connection = connection;
        }

        public DataTable ExecuteQuery(string query)
        {
            return ExecuteQuery(query, null);
        }

        /// <summary>
        /// Nothing is retried here; unlike CreateQuery, every failure, network errors included,
        /// comes back as null, so callers must check for it.
        /// </summary>
        public DataTable ExecuteQuery(string query, IDictionary<string, object> parameters)
        {
            if (connection.GetQuerryConnection() == null)
            {
                return null;
            }

            Log.DebugFormat("Execute SWIS Query: {0}", query);

            // The command is disposed when the block ends, after the adapter has filled the table.
            using (var command = new InformationServiceCommand(query, connection.GetQuerryConnection()))
            {
                if (parameters != null)
                {
                    // Each dictionary key is added as a parameter name with its value; a null
                    // dictionary sends none.
                    foreach (var parameter in parameters)
                    {
                        command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                    }
                }

                var adapter = new InformationServiceDataAdapter(command);
                var result = new DataTable();

                try
                {
                    adapter.Fill(result);
                    Log.Debug("Execution SWISQuery completed");
                }
                catch (Exception ex)
                {
                    Log.Error("Unexpected exception when trying to fill DataTable during obtaining data from SWIS: ", ex);
                    return null;
                }

                return result;
            }
        }

        public IEnumerable<T> CreateQuery<T>(string selectStatement) where T : new()
        {
            return CreateQuery<T>(selectStatement, false);
        }

        /// <summary>
        /// isForce rebuilds the context before the first attempt, even when its channel reports
        /// Opened.
        /// </summary>
        public IEnumerable<T> CreateQuery<T>(string selectStatement, bool isForce) where T : new()
        {
            if (isForce)
            {
                connection.CheckConnection(true);
            }

            Log.DebugFormat("Information Service Query: {0}", selectStatement);

            // A delegate is used so the retry calls GetConnection again and picks up the context
            // rebuilt by CheckConnection(true).
            Func<string, InformationServiceQuery<T>> qCreator = (statement) => connection.GetConnection().CreateQuery<T>(statement);

            InformationServiceQuery<T> query = null;

            try
            {
                query = qCreator(selectStatement);
            }
            catch (CommunicationException e)
            {
                Log.Error("Connection state is open but query failed. Will try to reconnect.", e);
                connection.CheckConnection(true);

                try
                {
                    query = qCreator(selectStatement);
                }
                catch (CommunicationException ex)
                {
                    Log.Fatal("Connection is in faulted state", ex);
                }
            }

            // Null when both attempts failed.
            return query;
        }
    }
}
