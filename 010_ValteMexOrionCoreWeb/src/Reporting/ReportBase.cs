/*
 * Exports a DataTable as CSV, tab-separated text, XML, or an HTML table for XLS, using the column
 * list that a subclass supplies. RenderTable picks the writer for the format. CSV, Text and XML
 * store their output in Result, and XLS stores it in ResultHtmlTable. Each writer reads, for every
 * row and column, the DataProperty value (or null if the table has no such column) and has that
 * column's RenderValue turn it into text. WriteXlsOutput renders the table built by an earlier XLS
 * RenderTable call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml;
using System.IO;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace ValteMex.Orion.Core.Web.Reporting
{
    public abstract class ReportBase
    {
        /// <summary>
        /// Set once in the constructor and only read after that. It picks the writer in
        /// RenderTable.
        /// </summary>
        ReportFormat reportFormat;
        /// <summary>
        /// The order of this list is the column order in every output format.
        /// </summary>
        private List<ReportColumn> columns = new List<ReportColumn>();

        protected string ReportName { get; set; }

        protected string RootXmlNodeName { get; set; }

        protected string RowXmlNodeName { get; set; }

        /// <summary>
        /// Read by the CSV, Text, XLS and XML headers. It must not be null when those formats are
        /// rendered.
        /// </summary>
        protected ReportSettings Settings { get; set; }

        /// <summary>
        /// Set by the CSV, Text and XML writers. XLS and HTML leave it as it was.
        /// </summary>
        public string Result { get; protected set; }

        /// <summary>
        /// Set only by the XLS writer. WriteXlsOutput reads it.
        /// </summary>
        public HtmlTable ResultHtmlTable { get; protected set; }

        public ReportFormat ReportFormat
        {
            get { return reportFormat; }
        }

        protected List<ReportColumn> Columns
        {
            get { return columns; }
        }

        public ReportBase(ReportFormat reportFormat, ReportSettings settings)
        {
            this.reportFormat = reportFormat;
            this.Settings = settings;
            // InitializeColumnInfo runs inside the base constructor, so the subclass's own
            // constructor body has not run yet when it is called.
            InitializeColumnInfo();
        }

        protected abstract void InitializeColumnInfo();

        /// <summary>
        /// CSV quotes its values and separates them with commas. Text uses tabs and no quotes. HTML
        /// and any unlisted format produce no output.
        /// </summary>
        protected virtual void RenderTable(DataTable table)
        {
            switch (reportFormat)
            {
                case ReportFormat.CSV:
                    RenderCsvTable(table, true, ",");
                    break;
                case ReportFormat.Text:
                    RenderCsvTable(table, false, "\t");
                    break;
                case ReportFormat.XLS:
                    RenderXlsTable(table);
                    break;
                case ReportFormat.XML:
                    RenderXmlDocument(table);
                    break;
                case ReportFormat.HTML:
                default:
                    break;
            }
        }

        /// <summary>
        /// Writes the '#' header lines, the column header row and then one line per data row.
        /// Values are written exactly as RenderValue returns them, with no escaping, and a null
        /// value is written as empty. Separators go only between columns. Example with quotes and
        /// two columns: "a","b".
        /// </summary>
        private void RenderCsvTable(DataTable table, bool useQuotes, string separator)
        {
            StringBuilder builder = new StringBuilder();

            foreach (string row in RenderCsvReportHeader())
            {
                builder.AppendLine(row);
            }

            RenderCsvRowHeaders(builder, useQuotes, separator);

            foreach (DataRow row in table.Rows)
            {
                for (int i = 0; i < Columns.Count; i++)
                {
                    ReportColumn column = Columns[i];

                    object value = null;
                    // If the table has no such column, RenderValue gets null instead of an
                    // exception being thrown. A column that is present but empty passes
                    // DBNull.Value.
                    if (table.Columns.Contains(column.DataProperty))
                    {
                        value = row[column.DataProperty];
                    }

                    string formattedValue = column.RenderValue(value, row);

                    if (useQuotes)
                    {
                        builder.Append("\"");
                    }

                    builder.Append(formattedValue);

                    if (useQuotes)
                    {
                        builder.Append("\"");
                    }

                    if (i < Columns.Count - 1)
                    {
                        builder.Append(separator);
                    }
                }
                builder.AppendLine();
            }

            Result = builder.ToString();
        }

        /// <summary>
        /// Shared by the CSV, Text and XLS writers. The report name, period begin, period end and
        /// export time are always written. The NetObject and Period lines appear only when they are
        /// not empty. The dates use DateTime.ToString with the current culture, and the export time
        /// is local time.
        /// </summary>
        private List<string> RenderCsvReportHeader()
        {
            List<string> headerRows = new List<string>();

            headerRows.Add(string.Format(@"# {0}", ReportName));

            if (!string.IsNullOrEmpty(this.Settings.NetObjectName))
            {
                headerRows.Add(string.Format(@"# NetObject - {0}", this.Settings.NetObjectName));
            }

            if (!string.IsNullOrEmpty(this.Settings.Period))
            {
                headerRows.Add(string.Format(@"# Period - {0}", this.Settings.Period));
            }

            headerRows.Add(string.Format(@"# Period Begin - {0}", this.Settings.PeriodBegin));
            headerRows.Add(string.Format(@"# Period End - {0}", this.Settings.PeriodEnd));

            // Exported - 3/18/2008 10:13:10 AM
            headerRows.Add(string.Format(@"# Exported - {0}", DateTime.Now.ToString()));

            return headerRows;
        }

        /// <summary>
        /// The header row follows the same quoting and separator rules as the data rows, so the
        /// columns line up.
        /// </summary>
        private void RenderCsvRowHeaders(StringBuilder builder, bool useQuotes, string separator)
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                ReportColumn column = Columns[i];

                if (useQuotes)
                {
                    builder.Append("\"");
                }

                builder.Append(column.HeaderName);

                if (useQuotes)
                {
                    builder.Append("\"");
                }

                if (i < Columns.Count - 1)
                {
                    builder.Append(separator);
                }
            }

            builder.AppendLine();
        }

        /// <summary>
        /// Builds the XML declaration, then a root element named ReportName that carries the
        /// summary attributes. Under it is one RootXmlNodeName element, with one RowXmlNodeName
        /// element per row and one attribute per column. All three names must be valid XML names or
        /// CreateElement throws. Result comes from InnerXml, so it includes the declaration and has
        /// no indentation.
        /// </summary>
        private void RenderXmlDocument(DataTable table)
        {
            XmlDocument xmlDoc = new XmlDocument();

            // XML Declaration
            XmlNode xmlDeclaration = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            xmlDoc.AppendChild(xmlDeclaration);

            XmlNode rootNode = xmlDoc.CreateElement(ReportName);
            xmlDoc.AppendChild(rootNode);

            RenderXmlReportSummary(xmlDoc, rootNode);

            XmlNode bodyNode = xmlDoc.CreateElement(RootXmlNodeName);
            rootNode.AppendChild(bodyNode);

            foreach (DataRow row in table.Rows)
            {
                XmlNode rowNode = xmlDoc.CreateElement(RowXmlNodeName);

                for (int i = 0; i < Columns.Count; i++)
                {
                    ReportColumn column = Columns[i];

                    object value = null;
                    if (table.Columns.Contains(column.DataProperty))
                    {
                        value = row[column.DataProperty];
                    }

                    string formattedValue = column.RenderValue(value, row);

                    // If two columns have the same XmlNodeName, Append replaces the earlier
                    // attribute, so only the last value is kept.
                    rowNode.Attributes.Append(CreateAttribute(xmlDoc, column.XmlNodeName, formattedValue));
                }

                bodyNode.AppendChild(rowNode);
            }

            Result = xmlDoc.InnerXml;
        }

        private XmlAttribute CreateAttribute(XmlDocument xmlDoc, string attributeName, string attributeValue)
        {
            XmlAttribute attribute = xmlDoc.CreateAttribute(attributeName);
            attribute.Value = attributeValue;

            return attribute;
        }

        /// <summary>
        /// Uses the same conditions as the CSV header: NetObject and Period only when they are not
        /// empty. The begin, end and export times always appear, formatted with the current
        /// culture.
        /// </summary>
        private void RenderXmlReportSummary(XmlDocument xmlDoc, XmlNode rootNode)
        {
            if (!string.IsNullOrEmpty(Settings.NetObjectName))
            {
                rootNode.Attributes.Append( CreateAttribute(xmlDoc, "NetObject", Settings.NetObjectName) );
            }

            if (!string.IsNullOrEmpty(Settings.Period))
            {
                rootNode.Attributes.Append(
                    CreateAttribute(xmlDoc, "Period", Settings.Period));
            }
  
            rootNode.Attributes.Append(
                CreateAttribute(xmlDoc, "PeriodBegin", Settings.PeriodBegin.ToString()));

            rootNode.Attributes.Append( 
                CreateAttribute(xmlDoc, "PeriodEnd", Settings.PeriodEnd.ToString()) );

            rootNode.Attributes.Append(
                CreateAttribute(xmlDoc, "ExportDate", DateTime.Now.ToString()));
        }

        /// <summary>
        /// Each header line becomes a row with a single cell. Then come the grey header row and one
        /// row per data row. InnerText HTML-encodes the values, and a null value gives an empty
        /// cell.
        /// </summary>
        private void RenderXlsTable(DataTable table)
        {
            HtmlTable htmlTable = new HtmlTable();

            foreach (string row in RenderCsvReportHeader())
            {
                HtmlTableRow newRow = new HtmlTableRow();
                HtmlTableCell newCell = new HtmlTableCell();
                newCell.InnerText = row;
                newRow.Cells.Add(newCell);
                htmlTable.Rows.Add(newRow);
            }

            RenderXlsRowHeaders(htmlTable);

            foreach (DataRow row in table.Rows)
            {
                HtmlTableRow newRow = new HtmlTableRow();
                for (int i = 0; i < Columns.Count; i++)
                {
                    ReportColumn column = Columns[i];

                    object value = null;
                    if (table.Columns.Contains(column.DataProperty))
                    {
                        value = row[column.DataProperty];
                    }

                    string formattedValue = column.RenderValue(value, row);

                    HtmlTableCell newCell = new HtmlTableCell();
                    newCell.InnerText = formattedValue;
                    newRow.Cells.Add(newCell);
                }
                htmlTable.Rows.Add(newRow);
            }
            ResultHtmlTable = htmlTable;
        }

        /// <summary>
        /// Needs a prior RenderTable call in XLS format. Otherwise ResultHtmlTable is null and
        /// rendering it throws.
        /// </summary>
        public void WriteXlsOutput(TextWriter textWriter)
        {
            using (var htmlWriter = new HtmlTextWriter(textWriter))
                this.ResultHtmlTable.RenderControl(htmlWriter);
        }

        private void RenderXlsRowHeaders(HtmlTable htmlTable)
        {
            HtmlTableRow newRow = new HtmlTableRow();
            for (int i = 0; i < Columns.Count; i++)
            {
                ReportColumn column = Columns[i];
                HtmlTableCell newCell = new HtmlTableCell();
                newCell.InnerText = column.HeaderName;
                // The grey background sets the header row apart from the data rows when the table
                // is opened in a spreadsheet.
                newCell.BgColor = "#CCCCCC";
                newRow.Cells.Add(newCell);
            }
            htmlTable.Rows.Add(newRow);
        }
    }
}
