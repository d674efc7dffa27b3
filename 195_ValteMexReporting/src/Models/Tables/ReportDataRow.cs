using System.Data;

namespace ValteMex.Reporting.Models.Tables
{
    /// <summary>
    /// Row type created by ReportDataTable, so every row of that table can be cast to this class.
    /// </summary>
    public class ReportDataRow : DataRow
    {
        /// <summary>
        /// Null when the owning table has no InstanceSiteIdColumnIndex or the cell is a database null;
        /// otherwise the cell at that index is unboxed to int?, which throws on a value of another boxed type.
        /// </summary>
        public int? ServerOriginID
        {
            get
            {
                // The direct cast throws if the row belongs to a table other than ReportDataTable.
                var table = (ReportDataTable) Table;
                var instanceSiteIdColumnIndex = table.InstanceSiteIdColumnIndex;
                return instanceSiteIdColumnIndex != null && !IsNull(instanceSiteIdColumnIndex.Value) ? (int?)this[instanceSiteIdColumnIndex.Value] : null;
            }
        }

        /// <summary>
        /// Passing a null builder leaves the row without a table, so ServerOriginID cannot be read
        /// from such a row.
        /// </summary>
        public ReportDataRow()
            : base(null)
        {            
        }

        public ReportDataRow(DataRowBuilder builder)
            : base(builder)
        { 
        }
    }
}
