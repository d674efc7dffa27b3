/*
 * Describes one export column. DataProperty names the source DataTable column, HeaderName is the
 * header text in CSV, Text and XLS output, and XmlNodeName is the attribute name in XML. The
 * default rendering returns null for null and otherwise the trimmed ToString text. DBNull gives an
 * empty string.
 */
using System;
using System.Data;

namespace ValteMex.Orion.Core.Web.Reporting
{
    public class ReportColumn
    {
        public ReportColumn()
        { }

        public ReportColumn(string dataProperty, string headerName, string xmlNodeName)
        {
            DataProperty = dataProperty;
            HeaderName = headerName;
            XmlNodeName = xmlNodeName;
        }

        public string DataProperty { get; set; }

        public string HeaderName { get; set; }

        public string XmlNodeName { get; set; }

        internal virtual string RenderValue(object dataObject, DataRow row)
        {
            return dataObject == null ? null : dataObject.ToString().Trim();
        }
    }
}
