/*
 * When removeLineEndings is set, every Environment.NewLine sequence is removed from the value's
 * text and the text is not trimmed. A bare "\n" stays if the newline is "\r\n". Otherwise,
 * including with the parameterless constructor, the value is rendered by ReportColumn's trimmed
 * default.
 */
using System;
using System.Data;

namespace ValteMex.Orion.Core.Web.Reporting
{
    public class SpecialStringReportColumn : ReportColumn
    {
        bool removeLineEndings;

        public SpecialStringReportColumn()
        { }

        public SpecialStringReportColumn(string dataProperty, string headerName, string xmlNodeName, bool removeLineEndings) : 
            base(dataProperty, headerName, xmlNodeName)
        { 
            this.removeLineEndings = removeLineEndings;
        }

        internal override string RenderValue(object dataObject, DataRow row)
        {
            if (dataObject != null && removeLineEndings)
            {
                return dataObject.ToString().Replace(Environment.NewLine, "");
            }
            return base.RenderValue(dataObject, row);
        }
    }
}
