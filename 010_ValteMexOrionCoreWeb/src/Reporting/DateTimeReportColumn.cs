/*
 * Converts a DateTime value to local time and writes the current culture's short date, a space and
 * the short time. ToLocalTime treats an Unspecified value as UTC. Values that are not a DateTime,
 * including DBNull, give null.
 */
using System;
using System.Data;

namespace ValteMex.Orion.Core.Web.Reporting
{
    public class DateTimeReportColumn : ReportColumn
    {
        public DateTimeReportColumn()
        { }

        public DateTimeReportColumn(string dataProperty, string headerName, string xmlNodeName) :
            base(dataProperty, headerName, xmlNodeName)
        { }

        internal override string RenderValue(object dataObject, DataRow row)
        {
            if (dataObject is DateTime)
            {
                DateTime value = ((DateTime)dataObject).ToLocalTime();
                return string.Format("{0} {1}", value.ToShortDateString(), value.ToShortTimeString());
            }
            return null;
        }
    }
}
