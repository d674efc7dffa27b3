/*
 * Adds the "N:" prefix to the value, so 42 becomes "N:42". DBNull gives null. A null from a
 * missing data column is not DBNull, so it renders as just "N:".
 */
using System;
using System.Data;

namespace ValteMex.Orion.Core.Web.Reporting
{
    public class NetworkNodeReportColumn : ReportColumn
    {
        public NetworkNodeReportColumn()
        { }

        public NetworkNodeReportColumn(string dataProperty, string headerName, string xmlNodeName) :
            base(dataProperty, headerName, xmlNodeName)
        { }

        internal override string RenderValue(object dataObject, DataRow row)
        {
            if (dataObject != DBNull.Value)
            {
                return string.Format("N:{0}", dataObject);
            }
            return null;
        }
    }
}
