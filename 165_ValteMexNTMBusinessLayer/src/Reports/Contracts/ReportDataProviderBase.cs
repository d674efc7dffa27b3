/*
 * Builds a report as a DataTable in two steps: the subclass's property map fixes the columns, then
 * the subclass adds the rows. ProvideReportData runs FormTable before FillTable, so FillTable can
 * address columns by the map's keys.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace ValteMex.NTM.BusinessLayer.Reports.Contracts
{
    public abstract class ReportDataProviderBase
    {
        /// <summary>
        /// Maps each column name to its caption (Item1) and its data type (Item2).
        /// </summary>
        public abstract Dictionary<string, Tuple<string, Type>> ProvideReportProperties();
        protected abstract void FillTable(DataTable dataTable);

        public virtual DataTable ProvideReportData()
        {
            DataTable dataTable = FormTable();
            FillTable(dataTable);
            return dataTable;
        }

        internal virtual DataTable FormTable()
        {
            DataTable dataTable = new DataTable();

            foreach (KeyValuePair<string, Tuple<string, Type>> item in ProvideReportProperties())
            {
                DataColumn column = new DataColumn
                                    {
                                        AllowDBNull = true,
                                        ColumnName = item.Key,
                                        DataType = item.Value.Item2,
                                        Caption = item.Value.Item1
                                    };
                // Any column whose name contains "Node Id" is marked Visible false, and every
                // other column is marked true.
                column.ExtendedProperties.Add("Visible", !item.Key.Contains("Node Id"));
                dataTable.Columns.Add(column);
            }

            return dataTable;
        }
    }
}
