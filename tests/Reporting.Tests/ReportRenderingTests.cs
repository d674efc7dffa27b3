using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Reporting;
using ValteMex.Reporting;
using ValteMex.Reporting.Impl.Data.Transform;
using ValteMex.Reporting.Impl.Rendering;
using ValteMex.Reporting.Models;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Layout;
using ValteMex.Reporting.Models.Selection;
using ValteMex.Reporting.Models.Tables;
using Xunit;

namespace Reporting.Tests
{
    public class ReportRenderingTests
    {
        /// <summary>
        /// The information service's part (not in the tree): answers the report's query with the nodes it holds.
        /// </summary>
        private sealed class NodesService : IInformationServiceProxy2
        {
            public string LastQuery;

            public DataTable Query(string query, IDictionary<string, object> parameters)
            {
                LastQuery = query;
                var table = new DataTable();
                table.Columns.Add("Caption");
                table.Columns.Add("Vendor");
                table.Rows.Add("core-sw1", "R&D Networks");
                table.Rows.Add("edge-rt2", "Acme");
                return table;
            }

            public DataTable Query(string query) => Query(query, null);
            public DataTable Query(string query, bool useSeparateExecutionContext) => Query(query, null);
            public DataTable Query(string query, IDictionary<string, object> parameters, bool useSeparateExecutionContext) => Query(query, parameters);
            public string Create(string entityType, IDictionary<string, object> properties) => throw new NotSupportedException();
            public IDictionary<string, object> Read(string uri) => throw new NotSupportedException();
            public void Update(string uri, IDictionary<string, object> propertiesToUpdate) => throw new NotSupportedException();
            public void BulkUpdate(string[] uris, IDictionary<string, object> propertiesToUpdate) => throw new NotSupportedException();
            public void Delete(string uri) => throw new NotSupportedException();
            public void BulkDelete(string[] uris) => throw new NotSupportedException();
            public T Invoke<T>(string entityName, string verbName, params object[] paramaters) => throw new NotSupportedException();
            public void Dispose() { }
        }

        /// <summary>
        /// The web console's part (the host is not in the tree): it holds the report definition, hands out its
        /// configurations and data sources, builds 043's query for a custom-SWQL source and collects the cell CSS.
        /// </summary>
        private sealed class WebConsoleReport : IReportContext, IRenderContext
        {
            private readonly IDataSourceFieldProvider fields;
            private readonly IInformationServiceProxy2 swis;
            public readonly List<string> Css = new List<string>();

            public WebConsoleReport(Report report, IDataSourceFieldProvider fields, IInformationServiceProxy2 swis)
            {
                Configuration = report;
                this.fields = fields;
                this.swis = swis;
            }

            public Report Configuration { get; }
            public Guid SessionCacheId => Guid.Empty;
            public int ReservePrefixes(int n) => 0;
            public int? FastPreviewCount => null;
            public IRenderContext RenderContext => this;
            public ConfigurationData GetConfig(Guid configId) => Configuration.Configs.First(c => c.RefId == configId);
            public DataSource GetDataSource(Guid dataSourceId) => Configuration.DataSources.First(d => d.RefId == dataSourceId);
            public IDataTableQuery GetQuerySource(Guid dataSourceId, Guid timeFrameId) =>
                new DataTableQueryCustomSWQL(new InformationServiceProxyCreator(() => swis), fields, GetDataSource(dataSourceId));
            public IDataTransformRepository DataTransformationRepository { get; } = new DataTransformRepository();
            // The report's columns name no presenter, so none is looked up.
            public IDataPresenterRepository DataPresenterRepository => null;

            public int? PageWidth => null;
            public void IncludeFile(string path) { }
            public void IncludeCssContent(string css) => Css.Add(css);
            public void IncludeJavascriptContent(string js) { }
        }

        [Fact]
        public void ReportDefinitionWithACustomSwqlTableRendersToHtml()
        {
            var fields = new CustomSwqlQueryTests.ColumnFields("Caption", "Vendor");
            var source = new DataSource
            {
                RefId = Guid.NewGuid(),
                Name = "All nodes",
                Type = DataSourceType.CustomSWQL,
                MasterEntity = "Orion.Nodes",
                CommandText = "SELECT N.Caption, N.Vendor FROM Orion.Nodes N"
            };
            var table = new TableConfiguration
            {
                RefId = Guid.NewGuid(),
                DisplayTitle = "Nodes by vendor",
                Columns = new[] { "Caption", "Vendor" }.Select(c => new TableColumn
                {
                    RefId = Guid.NewGuid(),
                    Field = fields.GetFields().First(f => f.Name == c),
                    DisplayName = c
                }).ToArray()
            };
            var cell = new SectionCell { RefId = Guid.NewGuid(), ConfigId = table.RefId, DataSelectionRefId = source.RefId, RenderProvider = TableRenderer.Moniker };
            var report = new Report
            {
                Name = "Inventory",
                Header = new Header { Visible = true, Title = "Inventory" },
                DataSources = new[] { source },
                Configs = new ConfigurationData[] { table },
                Sections = new[] { new Section { RefId = Guid.NewGuid(), Columns = new[] { new SectionColumn { RefId = Guid.NewGuid(), Cells = new[] { cell } } } } }
            };
            var swis = new NodesService();
            var context = new WebConsoleReport(report, fields, swis);

            var renderer = new ReportRenderer(context, provider => provider == TableRenderer.Moniker ? new TableRenderer() : null, (c, state) => { });
            renderer.Setup();
            renderer.Initialize();
            var html = new StringWriter();
            renderer.Finish(new HtmlTextWriter(html));
            string page = html.ToString().Replace(Environment.NewLine, "\n");

            Assert.Contains("FROM (SELECT N.Caption, N.Vendor FROM Orion.Nodes N) AS data", swis.LastQuery);
            Assert.Contains("<div class='sw-rpt-title'>Inventory</div>", page);
            // The section's one column takes the report's whole width (900px without a page layout).
            Assert.Contains("style='vertical-align: top; width: 900px;'>", page);
            Assert.Contains($"<th data-refid='{table.Columns[1].RefId}' class='qqp0_h1' ><span>Vendor</span></th>", page);
            Assert.Contains("<tr class='dataRow'><td class='qqp0_c0' >core-sw1</td>\n<td class='qqp0_c1' >R&amp;D Networks</td>", page);
            Assert.Contains("\"Headers\":[\"Caption\",\"Vendor\"],\"Rows\":[[\"core-sw1\",\"R&D Networks\"],[\"edge-rt2\",\"Acme\"]]", page);
            Assert.Equal(new[] { ".qqp0_c0, .qqp0_h0, .qqp0_c1, .qqp0_h1 { padding-top: 2px; padding-bottom: 2px; padding-left: 2px;  }" + Environment.NewLine }, context.Css);
        }
    }
}
