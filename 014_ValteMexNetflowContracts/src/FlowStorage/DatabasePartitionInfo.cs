/*
 * Describes one database partition by its number, an optional boundary date and its row count, for
 * logs and the debugger.
 */
using System;
using System.Diagnostics;

namespace ValteMex.Netflow.Contracts.FlowStorage
{
    [DebuggerDisplay("Partition {PartitionNumber} - {PartitionBoundary} ({RowCount} rows)")]
    public class DatabasePartitionInfo
    {
        public int PartitionNumber { get; set; }
        public DateTime? PartitionBoundary { get; set; }
        public long RowCount { get; set; }

        public override string ToString()
        {
            // The boundary uses the short date format; a null boundary prints as empty text.
            return $"[ID: {this.PartitionNumber}, Boundary: {this.PartitionBoundary:d}, Rows: {this.RowCount}]";
        }
    }
}
