/*
 * Holds one report's rows in a DataTable filled by a pluggable data provider, and offers sorted,
 * filtered and grouped views of those rows. GetReportData must run first; until then the table is
 * empty and ReportProperties is null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.NTM.BusinessLayer.Reports.Contracts;

namespace ValteMex.NTM.BusinessLayer.Reports
{
    public class ReportBase
    {
        /// <summary>
        /// Replaced, not refilled, by GetReportData, so a DataView taken earlier still points at
        /// the old table.
        /// </summary>
        private DataTable dataContainer;

        public DataTable DataContainer
        {
            get
            {
                return dataContainer;
            }
        }

        /// <summary>
        /// Stays null until GetReportData succeeds.
        /// </summary>
        public Dictionary<string, Tuple<string, Type>> ReportProperties { get; private set; }

        public ReportDataProviderBase DataProvider { get; set; }

        public ReportBase()
        {
            dataContainer = new DataTable();
        }

        public ReportBase(ReportDataProviderBase provider) : this()
        {
            DataProvider = provider;
        }

        public DataView DefaultDataView
        {
            get { return dataContainer.AsDataView(); }
        }

        public void GetReportData()
        {
            if (DataProvider == null)
            {
                throw new InvalidOperationException("Cannot retrieve report data without data provider specified.");
            }

            // If ProvideReportData throws, neither the table nor ReportProperties changes.
            dataContainer = DataProvider.ProvideReportData();
            ReportProperties = DataProvider.ProvideReportProperties();
        }

        public virtual DataView GetSortedViewByExpression(string expression, string rowFilter, DataViewRowState rowStateFilter)
        {
            // The DataView constructor takes the filter before the sort, so expression becomes the
            // Sort text and rowFilter the RowFilter.
            return new DataView(dataContainer, rowFilter, expression, rowStateFilter);
        }

        public virtual List<IGrouping<object, DataRow>> GetGroupsByReportProperty(string reportGroupingParameter)
        {
            // Groups rows by the value in the named column, in order of first appearance. A column
            // the table lacks makes the DataRow indexer throw.
            return dataContainer.Rows.Cast<DataRow>().GroupBy(row => row[reportGroupingParameter]).Select(grp => grp).ToList();
        }
    }
}
