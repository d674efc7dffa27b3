using System.Collections.Generic;
using System.Data;
using ValteMex.Netflow.FastBit.Client.Querying;
using ValteMex.Netflow.FastBit.Contract;

namespace ValteMex.Netflow.FastBit.Client
{
    /// <summary>
    /// Represents a FastBit command by which the query could be executed.
    /// </summary>
    public interface IFastBitCommand
    {
        /// <summary>
        /// Executes query defined in the query parameter.
        /// </summary>
        /// <param name="query">Defines a query to be executed.</param>
        /// <returns>Instance of <see cref="DataTable"/> with execution results.</returns>
        DataTable ExecuteDataTable(FastBitQuery query);

        /// <summary>
        /// Executes query defined in the query parameter.
        /// </summary>
        /// <param name="query">Defines a query to be executed.</param>
        /// <returns>Instance of <see cref="DataTable"/> with execution results.</returns>
        DataTable ExecuteDataTable(FastBitSerializableQuery query);

        /// <summary>
        /// Executes query defined in the query parameter.
        /// </summary>
        /// <param name="query">Defines a query to be executed.</param>
        /// <returns>Instance of <see cref="IDataReader"/> with execution results.</returns>
        IDataReader Execute(FastBitSerializableQuery query);

        /// <summary>
        /// Gets the list of system commands supported by the connection instance.
        /// </summary>
        /// <returns>System commands list supported by this connection.</returns>
        IEnumerable<FastBitSysCommandInfo> GetSystemCommandsList();

        /// <summary>
        /// Executes a system command provided in commandName parameter.
        /// </summary>
        /// <param name="commandName">System command name to run.</param>
        /// <param name="parameters">Parameters to the system command.</param>
        /// <param name="whereCondition">A SQL WHERE condition to apply to the table.</param>
        /// <param name="orderBy">The column name to sort to command output.</param>
        /// <returns>Instance of <see cref="DataTable"/> that contains command output.</returns>
        DataTable ExecuteSystemCommand(string commandName, string[] parameters, string whereCondition, string orderBy);

        /// <summary>
        /// Truncates all data from the selected table.
        /// </summary>
        /// <param name="tableName">Table name from which to truncate data.</param>
        void TruncateTable(string tableName);

        /// <summary>
        /// Gets average time to write one flow to FastBit.
        /// </summary>
        double GetTimeToWriteOneFlow(string tableName);

        /// <summary>
        /// Checks the match between the client's version and the server's version.
        /// </summary>
        /// <returns>Whether the version of the server match the version of the client.</returns>
        bool CheckIfServerVersionMatchWithClient();

        /// <summary>
        /// Checks the match between the client's version and the server's version and returns the server's version.
        /// </summary>
        /// <param name="serverVersion">Actual server's version.</param>
        /// <param name="expectedVersion">Expected server's version (should be the same as the client's version).</param>
        bool CheckIfServerVersionMatchWithClient(out int serverVersion, out int expectedVersion);

        /// <summary>
        /// Checks the disk space availability for the specific amount of flows to write.
        /// </summary>
        /// <param name="flows">Amount of flows to write.</param>
        /// <param name="size">Size needed to save <paramref name="flows"/> flows.</param>
        /// <param name="missing">Missing disk space to write all flows.</param>
        /// <returns>Whether the enough disk space is available.</returns>
        bool CheckEnoughDiskSpace(long flows, out long size, out long missing);

        /// <summary>
        /// Both values are returned through out parameters for the storage that holds flow data.
        /// </summary>
        void GetDiskSpace(out long totalSize, out long totalFreeSpace);

        /// <summary>
        /// Returns the current size used by the NetFlow data store.
        /// </summary>
        long GetNetFlowStorageSize();

        /// <summary>
        /// Returns the number of days for which flows are currently stored.
        /// </summary>
        int GetCountOfStoredFlowStorageDays();
    }
}
