using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Xml.Linq;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Reporting;
using ValteMex.Orion.Core.Reporting.Presenters.Text;
using ValteMex.Reporting;
using ValteMex.Reporting.Impl.Data.Aggregation;
using ValteMex.Reporting.Impl.Data.Transform;
using ValteMex.Reporting.Impl.Presentation;
using ValteMex.Reporting.Impl.Rendering;
using ValteMex.Reporting.Impl.Tables;
using ValteMex.Reporting.Models;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Layout;
using ValteMex.Reporting.Models.Presentation;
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
            private readonly DataTable table;

            public NodesService(DataTable table = null)
            {
                if (table == null)
                {
                    table = new DataTable();
                    table.Columns.Add("Caption");
                    table.Columns.Add("Vendor");
                    table.Rows.Add("core-sw1", "R&D Networks");
                    table.Rows.Add("edge-rt2", "Acme");
                }
                this.table = table;
            }

            public DataTable Query(string query, IDictionary<string, object> parameters)
            {
                LastQuery = query;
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

            public WebConsoleReport(Report report, IDataSourceFieldProvider fields, IInformationServiceProxy2 swis, IDataPresenterRepository presenters = null)
            {
                Configuration = report;
                this.fields = fields;
                this.swis = swis;
                DataPresenterRepository = presenters;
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
            public IDataPresenterRepository DataPresenterRepository { get; }

            public int? PageWidth => null;
            public void IncludeFile(string path) { }
            public void IncludeCssContent(string css) => Css.Add(css);
            public void IncludeJavascriptContent(string js) { }
        }

        private static Report OneTableReport(DataSource source, TableConfiguration table)
        {
            var cell = new SectionCell { RefId = Guid.NewGuid(), ConfigId = table.RefId, DataSelectionRefId = source.RefId, RenderProvider = TableRenderer.Moniker };
            return new Report
            {
                Name = "Inventory",
                Header = new Header { Visible = true, Title = "Inventory" },
                DataSources = new[] { source },
                Configs = new ConfigurationData[] { table },
                Sections = new[] { new Section { RefId = Guid.NewGuid(), Columns = new[] { new SectionColumn { RefId = Guid.NewGuid(), Cells = new[] { cell } } } } }
            };
        }

        private static string Render(WebConsoleReport context, int setups = 1)
        {
            var renderer = new ReportRenderer(context, provider => provider == TableRenderer.Moniker ? new TableRenderer() : null, (c, state) => { });
            for (int i = 0; i < setups; i++)
                renderer.Setup();
            renderer.Initialize();
            var html = new StringWriter();
            renderer.Finish(new HtmlTextWriter(html));
            return html.ToString().Replace(Environment.NewLine, "\n");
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
            var swis = new NodesService();
            var context = new WebConsoleReport(OneTableReport(source, table), fields, swis);

            string page = Render(context);

            Assert.Contains("FROM (SELECT N.Caption, N.Vendor FROM Orion.Nodes N) AS data", swis.LastQuery);
            Assert.Contains("<div class='sw-rpt-title'>Inventory</div>", page);
            // The section's one column takes the report's whole width (900px without a page layout).
            Assert.Contains("style='vertical-align: top; width: 900px;'>", page);
            Assert.Contains($"<th data-refid='{table.Columns[1].RefId}' class='qqp0_h1' ><span>Vendor</span></th>", page);
            Assert.Contains("<tr class='dataRow'><td class='qqp0_c0' >core-sw1</td>\n<td class='qqp0_c1' >R&amp;D Networks</td>", page);
            Assert.Contains("\"Headers\":[\"Caption\",\"Vendor\"],\"Rows\":[[\"core-sw1\",\"R&D Networks\"],[\"edge-rt2\",\"Acme\"]]", page);
            Assert.Equal(new[] { ".qqp0_c0, .qqp0_h0, .qqp0_c1, .qqp0_h1 { padding-top: 2px; padding-bottom: 2px; padding-left: 2px;  }" + Environment.NewLine }, context.Css);
        }

        /// <summary>
        /// The factory that the presenters file names for the core text presenters: 043's own (CoreTextFactory) stays
        /// out of the build, as it reaches ReportingRepository; this makes the date-time presenter as it does.
        /// </summary>
        public sealed class CoreTextPresenters : IDataPresenterFactory
        {
            private DataPresenter presenter;
            public void Init(DataPresenter presenter) => this.presenter = presenter;
            public IDataPresenter NewInstance(DataSource source, Field field, IEnumerable<ContextValue> configOverride) =>
                field.DataTypeInfo.DeclType == DataDeclarationType.DateTime ? new DateTimeFormat(presenter.Config) : null;
        }

        [Fact]
        public void DateTimePresenterShowsTheMonthOfADateCell()
        {
            var presenters = new DataPresenterRepository();
            presenters.Register(new DataPresenter
            {
                PresenterId = DateTimeFormat.PresenterId,
                CodeBase = "Reporting.Tests.dll#Reporting.Tests.ReportRenderingTests+CoreTextPresenters"
            });
            var fields = new CustomSwqlQueryTests.ColumnFields("Caption", "LastBoot");
            fields.GetFields().Last().DataTypeInfo = new DataDeclaration { DataType = new DataType("System.DateTime"), DeclType = DataDeclarationType.DateTime };
            var source = new DataSource { RefId = Guid.NewGuid(), Type = DataSourceType.CustomSWQL, MasterEntity = "Orion.Nodes", CommandText = "SELECT N.Caption, N.LastBoot FROM Orion.Nodes N" };
            var table = new TableConfiguration
            {
                RefId = Guid.NewGuid(),
                Columns = fields.GetFields().Select(f => new TableColumn { RefId = Guid.NewGuid(), Field = f, DisplayName = f.Name }).ToArray()
            };
            // The column's presenter as the column editor saves it: the date-time presenter showing the month.
            table.Columns[1].Presenters = new[] { new PresenterRef
            {
                PresenterId = DateTimeFormat.PresenterId,
                Values = new[] { new ContextValue { Name = "qqp0_DateTimeFormatDateFormatList", Value = "Month" } }
            } };
            var rows = new DataTable();
            rows.Columns.Add("Caption");
            rows.Columns.Add("LastBoot", typeof(DateTime));
            rows.Rows.Add("core-sw1", new DateTime(2024, 3, 14, 12, 0, 0));

            string page = Render(new WebConsoleReport(OneTableReport(source, table), fields, new NodesService(rows), presenters));

            Assert.Contains("<tr class='dataRow'><td class='qqp0_c0' >core-sw1</td>\n<td class='qqp0_c1' >Charts_YK0_3</td>", page);
        }

        [Fact]
        public void ReportSetUpTwiceRendersItsTableOnce()
        {
            var fields = new CustomSwqlQueryTests.ColumnFields("Caption", "Vendor");
            var source = new DataSource { RefId = Guid.NewGuid(), Type = DataSourceType.CustomSWQL, MasterEntity = "Orion.Nodes", CommandText = "SELECT N.Caption, N.Vendor FROM Orion.Nodes N" };
            var table = new TableConfiguration
            {
                RefId = Guid.NewGuid(),
                Columns = fields.GetFields().Select(f => new TableColumn { RefId = Guid.NewGuid(), Field = f, DisplayName = f.Name }).ToArray()
            };

            string page = Render(new WebConsoleReport(OneTableReport(source, table), fields, new NodesService()), setups: 2);

            Assert.Contains("<tr class='dataRow'><td class='qqp0_c0' >core-sw1</td>", page);
        }

        [Fact]
        public void SecondSectionStartsWithItsColumnAndNoGutter()
        {
            var fields = new CustomSwqlQueryTests.ColumnFields("Caption", "Vendor");
            var source = new DataSource { RefId = Guid.NewGuid(), Type = DataSourceType.CustomSWQL, MasterEntity = "Orion.Nodes", CommandText = "SELECT N.Caption, N.Vendor FROM Orion.Nodes N" };
            var table = new TableConfiguration
            {
                RefId = Guid.NewGuid(),
                Columns = fields.GetFields().Select(f => new TableColumn { RefId = Guid.NewGuid(), Field = f, DisplayName = f.Name }).ToArray()
            };
            var report = OneTableReport(source, table);
            var second = new Section { RefId = Guid.NewGuid(), Columns = new[] { new SectionColumn { RefId = Guid.NewGuid(), Cells = new[] { new SectionCell { RefId = Guid.NewGuid(), ConfigId = table.RefId, DataSelectionRefId = source.RefId, RenderProvider = TableRenderer.Moniker } } } } };
            report.Sections = new[] { report.Sections[0], second };

            string page = Render(new WebConsoleReport(report, fields, new NodesService()));

            Assert.Contains($"<table class='sw-rpt-section' sw:id='{second.RefId}' style='table-layout: fixed; width: 100%;'><tr>\n<td class='sw-rpt-column' sw:id='{second.Columns[0].RefId}'", page);
        }

        /// <summary>
        /// A plug-in transform that shows its value as it is and sums it with the double aggregate.
        /// </summary>
        public sealed class PlainSumTransform : IDataTransformer
        {
            public void Init(DataTransformer transformer) { }
            public Type GetOuputType() => null;
            public FieldRef[] GetRequiredProperties() => null;
            public object Transform(object[] queriedValues, int[] ordinals) => queriedValues[ordinals[0]];
            public Func<object[], object> GetTransformDelegate(Type[] valueType, int[] ordinals) => x => x[ordinals[0]];
            public IDataAggregator GetAggregator(Type[] valueType, int[] ordinals, Aggregate mode) => new DoubleAggregate(mode, ordinals);
        }

        [Fact]
        public void TableGroupGetsTheSumOfItsRows()
        {
            var transforms = new DataTransformRepository();
            transforms.Register(new DataTransformer { TransformId = "plain", CodeBase = "Reporting.Tests.ReportRenderingTests+PlainSumTransform, Reporting.Tests", Config = new XElement("transformer") });
            var fields = new CustomSwqlQueryTests.ColumnFields("Caption", "Interfaces");
            fields.GetFields().Last().DataTypeInfo = new DataDeclaration { DataType = new DataType("System.Int32"), DeclType = DataDeclarationType.Integer };
            var source = new DataSource { RefId = Guid.NewGuid(), Type = DataSourceType.CustomSWQL, MasterEntity = "Orion.Nodes", CommandText = "SELECT N.Caption, N.Interfaces FROM Orion.Nodes N" };
            var table = new TableConfiguration
            {
                RefId = Guid.NewGuid(),
                Columns = fields.GetFields().Select(f => new TableColumn { RefId = Guid.NewGuid(), Field = f, DisplayName = f.Name }).ToArray()
            };
            table.Columns[1].TransformId = "plain";
            table.Columns[1].Summary = new TableColumnSummary { Calculation = Aggregate.Sum };
            var rows = new DataTable();
            rows.Columns.Add("Caption");
            rows.Columns.Add("Interfaces", typeof(int));
            rows.Rows.Add("core-sw1", 24);
            rows.Rows.Add("edge-rt2", 4);
            var query = new DataTableQueryCustomSWQL(new InformationServiceProxyCreator(() => new NodesService(rows)), fields, source);
            var pre = new DataTablePreProcessor(source, query, table, transforms, null);
            var post = new DataTablePostProcessor(new DataTableRequester(query, pre, table, transforms), table);

            post.PostProcess();

            Assert.Equal(new object[] { null, 28.0 }, post.Root.Aggregates);
        }

        [Fact]
        public void MinOfAGroupMergedIntoItsParentIsTheSmallerValue()
        {
            var min = new IntAggregate(Aggregate.Min, null);
            min.Include(new object[] { 5 });
            min.PushState();
            min.Include(new object[] { 3 });
            min.MergeState();
            Assert.Equal(3L, min.CurrentValue(false));
        }
    }
}
