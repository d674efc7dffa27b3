/*
 * Extension predicates over report table columns that read each column's Field.DataTypeInfo. A
 * missing Field or DataTypeInfo makes a column count as neither statistical nor DateTime.
 */
namespace ValteMex.Orion.Core.Reporting.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Xml.Linq;
    using System.Xml.Serialization;

    using ValteMex.Reporting;
    using ValteMex.Reporting.Models.Calculation;
    using ValteMex.Reporting.Models.Charts;
    using ValteMex.Reporting.Models.Data;
    using ValteMex.Reporting.Models.Presentation;
    using ValteMex.Reporting.Models.Selection;
    using ValteMex.Reporting.Models.Styles;
    using ValteMex.Reporting.Models.Tables;
    using ValteMex.Reporting.Models.WebResource;

	public static class TableColumnExtensions
	{
		public static bool HasStatisticalColumn(this IEnumerable<TableColumn> columns)
        {
            // Unlike IsStatistical on a sequence, this skips DateTime columns, so a set whose only
            // statistic column is a DateTime yields false. A null IsStatistic fails the == true
            // test.
            return columns.Any(c =>
                c.Field != null &&
                c.Field.DataTypeInfo != null &&
                c.Field.DataTypeInfo.IsStatistic == true &&
                c.Field.DataTypeInfo.DataType != DataType.DateTime
                );
        }

        public static bool IsStatistical(this IEnumerable<TableColumn> columns)
        {
            return columns.Any(c => c.IsStatistical());
        }

        public static bool IsStatistical(this TableColumn column)
        {
            var field = column.Field;
            if (field != null && field.DataTypeInfo != null)
            {
                // A null IsStatistic reads as false, so only an explicit true marks the column
                // statistical.
                return field.DataTypeInfo.IsStatistic.GetValueOrDefault(false);
            }

            return false;
        }

        public static bool IsDateTime(this TableColumn column)
        {
            var field = column.Field;
            return field != null && field.DataTypeInfo != null && field.DataTypeInfo.DataType == DataType.DateTime;
        }
	}
}
