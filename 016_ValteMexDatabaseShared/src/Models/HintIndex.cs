using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Database.Shared.Models
{
    /// <summary>
    /// Driver hint for an index.
    /// </summary>
    /// <remarks>
    /// Specifies which index should be used for the query.
    /// </remarks>
    public class HintIndex
    {
        /// <summary>
        /// A fill factor of 100 fills index pages completely.
        /// </summary>
        public HintIndex(IEnumerable<string> columns)
            : this(columns, 100)
        {
        }

        public HintIndex(IEnumerable<string> columns, byte fillFactor)
        {
            Check.NotNull(columns, nameof(columns));
#pragma warning disable 1573
            // SQL Server fill factors are percentages; 0 is rejected here although the server
            // treats it like 100.
            Check.Assert(fillFactor > 0 && fillFactor <= 100, "fillFactor", "Fill factor must be between 1 and 100.");
#pragma warning restore 1573

            // Copied to an array so later changes to the caller's sequence don't alter the hint.
            Columns = columns.ToArray();
            FillFactor = fillFactor;
        }

        public IReadOnlyList<string> Columns { get; }

        public byte FillFactor { get; }
    }

    /// <summary>
    /// Driver hint for a cluster index.
    /// </summary>
    /// <remarks>
    /// Specifies that the indexed data should be physically sorted to match the index.
    /// Each table can have only one cluster index. In most cases, the cluster index will
    /// be put on the selective predicate, so that the driver can jump to the matching part of the table
    /// and then sequentially read all of the matching rows.
    /// </remarks>
    public class HintClusterIndex : HintIndex
    {
        public HintClusterIndex(IEnumerable<string> columns)
            : base(columns)
        {
        }

        public HintClusterIndex(IEnumerable<string> columns, byte fillFactor)
            : base(columns, fillFactor)
        {
        }
    }
}
