/*
 * A DataTable whose rows are ReportDataRow. The copying constructor adds the source columns, then
 * loads the source rows, then carries over the "Errors" extended property.
 * InstanceSiteIdColumnIndex is not set while copying, so ServerOriginID on the rows stays null
 * until a caller sets it.
 */
using System;
using System.Data;

namespace ValteMex.Reporting.Models.Tables
{
    public class ReportDataTable : DataTable
    {
        public ReportDataTable()
        {
        }

        public ReportDataTable(DataTable table)
        {
            InitFromDataTable(table);
        }

        public const string OriginServerIDColumn = "ExtendedData_OriginServerID";

        public int? InstanceSiteIdColumnIndex { get; set; }

        private void InitFromDataTable(DataTable table)
        {
            CopyTableColumns(table);
            CopyTableRowsAndCalculateServerOriginId(table);
            CopyErrors(table);
        }

        private void CopyTableColumns(DataTable table)
        {
            foreach (DataColumn column in table.Columns)
            {
                // Only the name and type of each column are copied, and they must exist before
                // Load so that the rows fill these columns.
                Columns.Add(new DataColumn(column.ColumnName, column.DataType));
            }
        }

        private void CopyTableRowsAndCalculateServerOriginId(DataTable table)
        {
            using (var tableReader = new DataTableReader(table))
            {
                Load(tableReader);
            }
        }

        private void CopyErrors(DataTable table)
        {
            // If the source has no "Errors" entry, null is stored under that key.
            ExtendedProperties["Errors"] = table.ExtendedProperties["Errors"];
        }

        /// <summary>
        /// Together with NewRowFromBuilder, this makes every row of this table a ReportDataRow, and
        /// ReportDataRow relies on that when it casts Table back.
        /// </summary>
        protected override Type GetRowType()
        {
            return typeof (ReportDataRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return new ReportDataRow(builder);
        }
    }
}
