/*
 * Runs queries and administrative calls through the server service of an opened connection.
 * ExecuteDataTable calls Execute, which sends the query request and wraps the response body in a
 * DataRecordsBodyReader. It then copies every row into a DataTable whose columns come from the
 * response header. The query paths require the connection to be open. On a remote connection they
 * log any failure and rethrow it as a plain Exception carrying only the message. The remaining
 * methods pass their arguments straight to the service.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using ValteMex.Logging;
using ValteMex.Netflow.FastBit.Client.Querying;
using ValteMex.Netflow.FastBit.Contract;

namespace ValteMex.Netflow.FastBit.Client
{
    public class FastBitCommand : FastBitConnectionClient, IFastBitCommand
    {
        public FastBitCommand(IFastBitConnection connection)
            : base(connection)
        {
        }

        /// <summary>
        /// Converts the query to its serializable form and delegates to the overload below.
        /// </summary>
        public DataTable ExecuteDataTable(FastBitQuery query)
        {
            if (query == null)
                throw new ArgumentNullException("query");

            return ExecuteDataTable(query.GetSerializableQuery());
        }

        public DataTable ExecuteDataTable(FastBitSerializableQuery query)
        {
            if (query == null)
                throw new ArgumentNullException("query");

            // The serializable overload also checks the connection state, so both entry points
            // share this precondition.
            if (connection.State != ConnectionState.Open)
                throw new InvalidOperationException("Executing FastBit command requires opened connection");

            log.DebugFormat("Executing data table. Query: {0}.", query);

            try
            {
                // Disposing the reader closes it, which also closes the reader over the message
                // body.
                using (var reader = Execute(query))
                {
                    var dataTable = new DataTable();

                    // The cast holds because Execute always returns a DataRecordsBodyReader. The
                    // header-defined DataColumn objects become this table's columns.
                    dataTable.Columns.AddRange(((DataRecordsBodyReader)reader).Columns);

                    while(reader.Read())
                    {
                        var row = dataTable.NewRow();

                        for(int i = 0; i < reader.FieldCount; i++)
                        {
                            // Null cells arrive as DBNull.Value and are stored unchanged.
                            row[i] = reader.GetValue(i);
                        }

                        dataTable.Rows.Add(row);
                    }

                    log.DebugFormat("Returned: {0} rows.", dataTable.Rows.Count);

                    return dataTable;
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Exception during FastBit command execute: {0}", ex);

                // For a remote connection only the message is kept, so the original exception type
                // and stack are not rethrown. Other connections rethrow the original exception
                // unchanged.
                var remoteConnection = connection as FastBitRemoteConnection;
                if (remoteConnection != null)
                    throw new Exception(ex.Message);
                throw;
            }
            finally
            {
                log.Debug("Executing data table finished.");
            }
        }

        public IDataReader Execute(FastBitSerializableQuery query)
        {
            if (query == null)
                throw new ArgumentNullException("query");

            if (connection.State != ConnectionState.Open)
                throw new InvalidOperationException("Executing FastBit command requires opened connection");

            log.DebugFormat("Executing FastBit command. Query: {0}.", query);

            try
            {
                var request = new FBQueryRequest() { Query = query };
                // The response arrives as a message; its body is read lazily through the returned
                // reader rather than being loaded here.
                var msg = serverService.QueryDataExt(request);
                var reader = msg.GetReaderAtBodyContents();

                // The returned reader owns the message body reader, so the caller must close or
                // dispose it to release the response.
                return new DataRecordsBodyReader(reader);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Exception during FastBit command execute: {0}", ex);

                var remoteConnection = connection as FastBitRemoteConnection;
                if (remoteConnection != null)
                    throw new Exception(ex.Message);
                throw;
            }
            finally
            {
                log.Debug("Executing FastBit command finished.");
            }

        }

        public IEnumerable<FastBitSysCommandInfo> GetSystemCommandsList()
        {
            log.DebugFormat("Getting list of available system commands");
                var commandsList = serverService.GetSystemCommandsList();

                log.DebugFormat("Returned: {0} system commands", commandsList.Count());

                return commandsList;
        }

        public DataTable ExecuteSystemCommand(string commandName, string[] parameters, string whereCondition, string orderBy)
        {
            log.DebugFormat("Executing system command: {0}", commandName);

            var result = serverService.ExecuteSystemCommand(commandName, parameters, whereCondition, orderBy);

            log.DebugFormat("System command executed, returned: {0} rows", result.Rows.Count);

            return result;
        }

        public void TruncateTable(string tableName)
        {
            log.InfoFormat("Executing truncate of table {0}", tableName);

            serverService.TruncateTable(tableName);

            log.InfoFormat("Execution of table {0} truncate finished", tableName);
        }

        public double GetTimeToWriteOneFlow(string tableName)
        {
            var timeToWrite = serverService.GetTimeToStoreRow(tableName);
            return timeToWrite;
        }

        /// <summary>
        /// Discards the version numbers and returns only whether they match.
        /// </summary>
        public bool CheckIfServerVersionMatchWithClient()
        {
            int serverVersion;
            int expectedVersion;
            return CheckIfServerVersionMatchWithClient(out serverVersion, out expectedVersion);
        }

        public bool CheckIfServerVersionMatchWithClient(out int serverVersion, out int expectedVersion)
        {
            serverVersion = serverService.GetServerVersion();
            // The server must report exactly this fixed value for the check to pass.
            expectedVersion = 411;
            return serverVersion == expectedVersion;
        }

        public bool CheckEnoughDiskSpace(long flows, out long size, out long missing)
        {
            var result = serverService.CheckEnoughDiskSpace(flows, out size, out missing);
            return result;
        }

        public void GetDiskSpace(out long totalSize, out long totalFreeSpace)
        {
            serverService.GetDiskSpace(out totalSize, out totalFreeSpace);
        }

        public long GetNetFlowStorageSize()
        {
            return serverService.GetNetFlowStorageSize();
        }

        public int GetCountOfStoredFlowStorageDays()
        {
            return serverService.GetCountOfStoredFlowStorageDays();
        }

        private static readonly Log log = new Log();
    }
}
