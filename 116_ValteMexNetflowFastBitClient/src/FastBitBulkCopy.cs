using System;

using ValteMex.Logging;
using ValteMex.Netflow.FastBit.Contract;

namespace ValteMex.Netflow.FastBit.Client
{
    public class FastBitBulkCopy : FastBitConnectionClient
    {
        public FastBitBulkCopy(IFastBitConnection connection)
            : base(connection)
        {
        }

        /// <summary>
        /// Appends the chunk of data.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="columnNames">The column names.</param>
        /// <param name="data">The data.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="length">The length.</param>
        public void AppendData(string tableName, string[] columnNames, Array[] data, Int32 offset, Int32 length, bool lowPriority)
        {
            log.DebugFormat("Appending data to table: {0}, columnsCount: {1}, dataLength: {2}, lowPriority: {3}", tableName, columnNames.Length, length, lowPriority);

            serverService.AppendData(tableName, columnNames, data, offset, length, lowPriority);

            log.Debug("Append finished.");
        }

        private static readonly Log log = new Log();
    }
}
