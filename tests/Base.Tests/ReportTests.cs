using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using ValteMex.Orion.Core.Web;
using ValteMex.Orion.Core.Web.Reporting;
using Xunit;

namespace Base.Tests
{
    public class ReportTests
    {
        private class NodeReport : ReportBase
        {
            public NodeReport(ReportFormat format) : base(format, new ReportSettings { NetObjectName = "router1", Period = "Today" })
            {
                ReportName = "NodeReport";
                RootXmlNodeName = "Nodes";
                RowXmlNodeName = "Node";
            }

            protected override void InitializeColumnInfo()
            {
                Columns.Add(new ReportColumn("Caption", "Name", "name"));
                Columns.Add(new BooleanReportColumn("Unmanaged", "Unmanaged", "unmanaged"));
                Columns.Add(new NetworkNodeReportColumn("NodeID", "Node", "node"));
                Columns.Add(new ReportColumn("Missing", "Missing", "missing"));
            }

            public string Render(DataTable table)
            {
                RenderTable(table);
                return Result;
            }
        }

        private static DataTable Nodes()
        {
            var table = new DataTable();
            table.Columns.Add("Caption", typeof(string));
            table.Columns.Add("Unmanaged", typeof(int));
            table.Columns.Add("NodeID", typeof(int));
            table.Rows.Add(" core-sw ", 0, 5);
            table.Rows.Add("edge", 1, DBNull.Value);
            return table;
        }

        private static string[] Lines(string text) =>
            text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

        [Fact]
        public void ExportsCsvTextAndXml()
        {
            var csv = Lines(new NodeReport(ReportFormat.CSV).Render(Nodes()));
            Assert.Equal(new[] { "# NodeReport", "# NetObject - router1", "# Period - Today" }, csv.Take(3));
            Assert.StartsWith("# Exported - ", csv[5]);
            Assert.Equal("\"Name\",\"Unmanaged\",\"Node\",\"Missing\"", csv[6]);
            Assert.Equal("\"core-sw\",\"N\",\"N:5\",\"\"", csv[7]);
            Assert.Equal("\"edge\",\"Y\",\"\",\"\"", csv[8]);

            var text = Lines(new NodeReport(ReportFormat.Text).Render(Nodes()));
            Assert.Equal("Name\tUnmanaged\tNode\tMissing", text[6]);
            Assert.Equal("core-sw\tN\tN:5\t", text[7]);

            var xml = new XmlDocument();
            xml.LoadXml(new NodeReport(ReportFormat.XML).Render(Nodes()));
            Assert.Equal("router1", xml.DocumentElement.GetAttribute("NetObject"));
            var rows = xml.SelectNodes("/NodeReport/Nodes/Node").Cast<XmlElement>().ToArray();
            Assert.Equal(2, rows.Length);
            Assert.Equal("N:5", rows[0].GetAttribute("node"));
            Assert.Equal("Y", rows[1].GetAttribute("unmanaged"));
        }

        [Fact]
        public void XlsIsAnHtmlTableWithEncodedCells()
        {
            var table = Nodes();
            table.Rows[0]["Caption"] = "a<b";
            var report = new NodeReport(ReportFormat.XLS);
            Assert.Null(report.Render(table));

            var writer = new StringWriter();
            report.WriteXlsOutput(writer);
            var html = writer.ToString();
            Assert.Contains("<table>", html);
            Assert.Contains("a&lt;b", html);
            Assert.Contains("bgcolor=\"#CCCCCC\"", html);
        }

        [Fact]
        public void FormatHelperUsesCoreStrings()
        {
            Assert.Equal("Unreachable", FormatHelper.GetStatusText(12));
            Assert.Equal("Unknown", FormatHelper.GetStatusText(13));
            Assert.Equal("<font color=\"red\">400 ms</font>", FormatHelper.GetResponseTime(400, null, null));
            Assert.Equal("2 days", FormatHelper.FormatDays(2));
        }
    }
}
