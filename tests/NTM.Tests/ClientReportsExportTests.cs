using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Xml.Linq;
using ValteMex.NTM.BusinessLayer.Reports;
using ValteMex.NTM.Client;
using ValteMex.NTM.Client.Helpers;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Client.Reports;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using ValteMex.Orion.Core.Models.Credentials;
using Xunit;

namespace NTM.Tests
{
    /// <summary>
    /// The map tab's reports and exports over a map file with two nodes and one connection between them.
    /// Run alone: the client's controls and its icon cache are made for one UI thread, and another
    /// test class drawing a map tab at the same time shares them.
    /// </summary>
    [Collection(Collection)]
    public class ClientReportsExportTests : IDisposable
    {
        public const string Collection = "NTM client reports and exports";

        [CollectionDefinition(Collection, DisableParallelization = true)]
        public class RunAlone
        {
        }

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ntm-client-" + Guid.NewGuid().ToString("N"));
        private readonly string _mapFile;

        public ClientReportsExportTests()
        {
            Directory.CreateDirectory(_folder);
            _mapFile = Path.Combine(_folder, "Office.ntm");
            OnOwnThread(CreateMapFile);
        }

        /// <summary>
        /// The client runs on a thread of its own: the test thread may still carry an ambient
        /// transaction from an earlier test's WCF calls under Mono, which SQLite would enlist in.
        /// </summary>
        internal static void OnOwnThread(Action action)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try { action(); }
                catch (Exception ex) { failure = ex; }
            });
            thread.Start();
            thread.Join();
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
        }

        private void CreateMapFile()
        {
            using (var provider = new SQLiteConnectionProvider(_mapFile, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "NTMMap.sql"), () => null))
            {
                provider.CreateTargetDatabase();
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(provider));
                factory.GetDataAccessor<IJobProfileDataAccessor>().StoreProfiles(new List<JobProfile> { new JobProfile { Id = Guid.NewGuid(), Name = "Lab scan", SerializedJobConfig = string.Empty, CronExpresssion = string.Empty, DateModified = DateTime.UtcNow, StartDate = DateTime.UtcNow } });
                factory.GetDataAccessor<IDiscoveredNodesDataAccessor>().StoreDiscoveredNodes(new List<DiscoveredNodeEntry>
                {
                    new DiscoveredNodeEntry { NodeID = 1, IPAddress = IPAddress.Parse("127.0.0.1"), SysName = "core-sw", SnmpVersion = SNMPVersion.SNMP2c, Roles = { NodeRole.Switch }, LastUpdateUtc = DateTime.UtcNow },
                    new DiscoveredNodeEntry { NodeID = 2, IPAddress = IPAddress.Parse("127.0.0.2"), SysName = "edge-rt", SnmpVersion = SNMPVersion.SNMP2c, Roles = { NodeRole.Router }, LastUpdateUtc = DateTime.UtcNow }
                });
                factory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>().StoreDiscoveredInterfaces(new List<StoredDiscoveredInterface>
                {
                    new StoredDiscoveredInterface { DiscoveredNodeId = 1, DiscoveredInterfaceId = 11, InterfaceIndex = 1, InterfaceName = "Gi0/1", InterfaceType = 6, LastUpdateUtc = DateTime.UtcNow },
                    new StoredDiscoveredInterface { DiscoveredNodeId = 2, DiscoveredInterfaceId = 21, InterfaceIndex = 3, InterfaceName = "Fa0/3", InterfaceType = 6, LastUpdateUtc = DateTime.UtcNow }
                });
                factory.GetDataAccessor<IConnectionsDataAccessor>().Insert(new[]
                {
                    new TopologyDataEntry { SourceNodeID = 1, SourceInterfaceID = 11, MappedNodeID = 2, MappedInterfaceID = 21, DataSourceNodeID = 1, ConnectionType = 1 }
                });
            }
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// A new map tab (NTMTab) given the map file's nodes, with their interfaces as MapController
        /// reads them, and the links the map file holds between them, as the tab draws new nodes.
        /// </summary>
        private NTMTab OpenMapTab()
        {
            var tab = new NTMTab();
            var nevron = tab.UserControlNevron;
            var map = new MapData { Name = "Office", MapPath = _mapFile };
            nevron.MapEntity = map;
            using (var provider = new SQLiteConnectionProvider(_mapFile, null, () => null))
            {
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(provider));
                var interfaces = factory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>();
                var nodes = factory.GetDataAccessor<IDiscoveredNodesDataAccessor>().GetAllNodes().Select(n => new NodeData
                {
                    Id = n.NodeID,
                    DiscoveryResult = n,
                    Interfaces = interfaces.GetChildInterfacesForNode(n.NodeID).Select(i => new InterfaceData { Id = i.DiscoveredInterfaceId, DiscoveredInterface = i }).ToList()
                }).ToList();
                map.Nodes.AddRange(nodes);
                nevron.AddNodes(nodes);
                nevron.AddEdgesForNewNodesOnMap(nodes, out _);
            }

            return tab;
        }

        /// <summary>
        /// The main window's Visio export (ExportToVisio hands the active tab's document and map to
        /// VisioExportHelper; a licensed user's export): the VDX file's map page holds a shape per
        /// node, described by its name, and the connector glued to both.
        /// </summary>
        [Fact]
        public void VisioExportWritesTheNodesAndTheirConnector()
        {
            OnOwnThread(() =>
            {
                var file = Path.Combine(_folder, "Office.vdx");
                using (var tab = OpenMapTab())
                {
                    VisioExportHelper.Export(file, tab.UserControlNevron.NDrawDocument, tab.UserControlNevron.MapEntity, SystemFonts.DefaultFont, new List<string>(), false);
                }

                XNamespace v = "http://schemas.microsoft.com/visio/2003/core";
                var page = XDocument.Load(file).Root.Element(v + "Pages").Elements(v + "Page").First();
                var shapes = page.Descendants(v + "Shape").ToList();
                string IdOf(string node) => shapes.Single(s => ((string)s.Element(v + "Misc")?.Element(v + "Comment") ?? string.Empty).Contains(node + Environment.NewLine)).Attribute("ID").Value;
                var connects = page.Element(v + "Connects").Elements(v + "Connect").ToList();
                Assert.Equal(2, connects.Count);
                Assert.Single(connects.Select(c => (string)c.Attribute("FromSheet")).Distinct());
                Assert.Equal(new[] { IdOf("core-sw"), IdOf("edge-rt") }.OrderBy(id => id), connects.Select(c => (string)c.Attribute("ToSheet")).OrderBy(id => id));
            });
        }

        /// <summary>
        /// An evaluation licence's Visio export (the main window passes true when the licence does
        /// not allow full use): a masked node's details stay out of the file, the background page
        /// is protected and the file is left read-only.
        /// </summary>
        [Fact]
        public void EvaluationVisioExportHidesMaskedNodesAndIsReadOnly()
        {
            OnOwnThread(() =>
            {
                var file = Path.Combine(_folder, "Office.vdx");
                using (var tab = OpenMapTab())
                {
                    tab.UserControlNevron.MapEntity.Nodes.ById[2].Masked = true;
                    VisioExportHelper.Export(file, tab.UserControlNevron.NDrawDocument, tab.UserControlNevron.MapEntity, SystemFonts.DefaultFont, new List<string>(), true);
                }

                Assert.True(File.GetAttributes(file).HasFlag(FileAttributes.ReadOnly));
                File.SetAttributes(file, FileAttributes.Normal);
                XNamespace v = "http://schemas.microsoft.com/visio/2003/core";
                var document = XDocument.Load(file).Root;
                Assert.Equal("1", (string)document.Element(v + "DocumentSettings").Element(v + "ProtectBkgnds"));
                var comments = document.Descendants(v + "Comment").Select(c => c.Value).ToList();
                Assert.Contains(comments, c => c.Contains("core-sw" + Environment.NewLine));
                Assert.DoesNotContain(comments, c => c.Contains("edge-rt" + Environment.NewLine));
            });
        }

        /// <summary>
        /// The map's SVG export (SvgExportNevronForm over the tab's document): a group per node,
        /// named by the node's id, and a line for the connection.
        /// </summary>
        [Fact]
        public void SvgExportWritesTheNodesAndTheirConnector()
        {
            OnOwnThread(() =>
            {
                var file = Path.Combine(_folder, "Office.svg");
                using (var tab = OpenMapTab())
                using (var form = new SvgExportNevronForm(tab.UserControlNevron.NDrawDocument))
                {
                    Assert.True(form.Export(file));
                }

                XNamespace svg = "http://www.w3.org/2000/svg";
                var root = XDocument.Load(file).Root;
                Assert.Equal(new[] { "1", "2" }, root.Elements(svg + "g").Select(g => (string)g.Attribute("id")).Where(id => id == "1" || id == "2").OrderBy(id => id));
                Assert.Single(root.Elements(svg + "line"));
            });
        }

        /// <summary>
        /// The main window's reports (CreateReport opens ReportsForm over the active tab's map): the
        /// form reads the map file's discovery job and is titled with its name and the report's.
        /// Its rows are bound when it loads, which then checks the licence (none on this machine:
        /// the check ends the program), so the test stops before the load.
        /// </summary>
        [Fact]
        public void ReportsFormOpensOverTheMapTitledWithItsDiscoveryJob()
        {
            OnOwnThread(() =>
            {
                using (var tab = OpenMapTab())
                using (var form = new ReportsForm(KnownReportTypes.InventoryReport, tab.UserControlNevron.MapEntity.MapPath, tab.UserControlNevron.MapEntity))
                {
                    Assert.Equal("Lab scan - LSGUICODE_VB0_30", form.Text);
                }
            });
        }

        /// <summary>
        /// The inventory report over a map showing one of the map file's two nodes: ReportsForm's
        /// load builds the report's rows from the map file as below (then binds their view, which
        /// Mono's AsDataView does not give, and checks the licence: none on this machine), a row
        /// per node named by its sysname and role; its sidebar filter keeps the map's own nodes.
        /// </summary>
        [Fact]
        public void InventoryReportRowsNameTheMapFilesNodesAndTheFilterKeepsTheMapsOwn()
        {
            OnOwnThread(() =>
            {
                var map = new MapData { Name = "Office", MapPath = _mapFile, Nodes = { new NodeData { Id = 1 } } };
                using (var form = new ReportsForm(KnownReportTypes.InventoryReport, _mapFile, map))
                using (var provider = new SQLiteConnectionProvider(_mapFile, string.Empty, () => null))
                {
                    var factory = new DirectDataAccessorsFactory();
                    factory.Initialize(new DefaultStorage(provider));
                    var report = new ReportBase(new DefaultReportDataProviderFactory().GetReport(KnownReportTypes.InventoryReport, factory, null));
                    report.GetReportData();

                    var rows = report.DataContainer.Rows.Cast<DataRow>().OrderBy(r => (int)r["Node Id"]).ToList();
                    Assert.Equal(new[] { "core-sw", "edge-rt" }, rows.Select(r => (string)r["Sysname"]));
                    Assert.Equal(new[] { "Switch", "Router" }, rows.Select(r => (string)r["Primary Role"]));
                    var filter = typeof(ReportsForm).GetMethod("ReportsNodeIdFilter", BindingFlags.NonPublic | BindingFlags.Instance);
                    Assert.Equal(new[] { true, false }, rows.Select(r => (bool)filter.Invoke(form, new[] { r["Node Id"] })));
                }
            });
        }
    }
}
