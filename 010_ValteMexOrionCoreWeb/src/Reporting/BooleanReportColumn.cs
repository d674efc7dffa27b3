/*
 * Renders a bool as "Y" or "N", and an int, short or byte as "Y" when non-zero and "N" when zero.
 * Any other type, including long, string and DBNull, renders as null, which the report writers
 * output as empty.
 */
using System;
using System.Data;

namespace ValteMex.Orion.Core.Web.Reporting
{
    public class BooleanReportColumn : ReportColumn
    {
        public BooleanReportColumn()
        { }

        public BooleanReportColumn(string dataProperty, string headerName, string xmlNodeName) :
            base(dataProperty, headerName, xmlNodeName)
        { }

        internal override string RenderValue(object dataObject, DataRow row)
        {
            bool? dbValue = null;
            if (dataObject is bool)
            {
                dbValue = (bool)dataObject;
            }

            if (!dbValue.HasValue)
            {
                if (dataObject is int || dataObject is short || dataObject is byte)
                {
                    int intValue = Convert.ToInt32(dataObject);
                    dbValue = intValue != 0;
                }
            }

            if (dbValue.HasValue)
            {
                return dbValue.Value == false ? "N" : "Y";
            }

            return null;
        }
    }
}
