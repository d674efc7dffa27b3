using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Nevron.Diagram;
using Nevron.Diagram.Filters;
using ValteMex.NTM.Client;
using ValteMex.NTM.Client.NevronForm;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.MapModel.DAL;
using ValteMex.NTM.MapModel.DataAbstractionLayer;
using Xunit;

namespace NTM.Tests
{
    // The client's windows share static caches (node icons) that the program fills on its one UI thread.
    [Collection(Collection)]
    public class ClientOpenMapTests : IDisposable
    {
        public const string Collection = "client windows";

        private readonly string _mapFile = Path.Combine(Path.GetTempPath(), "ntm-open-" + Guid.NewGuid().ToString("N") + ".ntm");

        public void Dispose()
        {
            File.Delete(_mapFile);
        }

        /// <summary>A map file as the client's wizard and the back end write it: a profile, two nodes, their connection and a map of both.</summary>
        private void WriteMap()
        {
            using (var provider = new SQLiteConnectionProvider(_mapFile, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "NTMMap.sql"), () => null))
            {
                provider.CreateTargetDatabase();
                var factory = new DirectDataAccessorsFactory();
                factory.Initialize(new DefaultStorage(provider));
                factory.GetDataAccessor<IJobProfileDataAccessor>().StoreProfiles(new List<JobProfile>
                {
                    new JobProfile { Id = Guid.NewGuid(), Name = "Office", SerializedJobConfig = string.Empty, CronExpresssion = string.Empty, LatestJobResult = string.Empty, DateModified = DateTime.Now, StartDate = DateTime.Now }
                });
                factory.GetDataAccessor<IDiscoveredNodesDataAccessor>().StoreDiscoveredNodes(new List<DiscoveredNodeEntry>
                {
                    new DiscoveredNodeEntry { NodeID = 1, IPAddress = IPAddress.Parse("127.0.0.1"), SysName = "core-sw", Roles = { NodeRole.Switch }, LastUpdateUtc = DateTime.UtcNow },
                    new DiscoveredNodeEntry { NodeID = 2, IPAddress = IPAddress.Parse("127.0.0.2"), SysName = "edge-rt", Roles = { NodeRole.Router }, LastUpdateUtc = DateTime.UtcNow }
                });
                factory.GetDataAccessor<IConnectionsDataAccessor>().Insert(new[]
                {
                    new TopologyDataEntry { SourceNodeID = 1, MappedNodeID = 2, DataSourceNodeID = 1, ConnectionType = 1 }
                });
                var filter = new MergingFilter { Name = "By IP" };
                factory.GetDataAccessor<IMergingFilterDataAccessor>().Save(filter);
                var map = new MapData { Name = "Office", MergingFilter = filter };
                map.Nodes.Add(new NodeData { Id = 1 });
                map.Nodes.Add(new NodeData { Id = 2 });
                map.Edges.Add(new EdgeData { Id = 1, SourceNodeId = 1, TargetNodeId = 2, ConnectionType = 1 });
                new MapDataDAL(provider).AddMapData(map);
            }
        }

        /// <summary>
        /// A stored map file opens as the command-line start and the open action open it (MainApp.OpenMap; the
        /// window is not shown, as its load asks the licence first): its map control and its drawing view fill the
        /// tab, and the tab's document holds a shape per node and the connector between them. The installer's part
        /// is done first: the installed map version (the one NTMMap.sql writes) in the registry and the shipped
        /// Runtime.cfg in the machine's config folder (put back afterwards).
        /// </summary>
        [Fact]
        public void StoredMapOpensInATabWithItsNodesAndConnector()
        {
            WriteMap();
            var runtimeConfig = ConfigsLocationHolder.RuntimeConfigFilePath;
            using (Shared.MachineFileLock.Take(ConfigsLocationHolder.ConfigFolderPath, "runtime.test.lock"))
            using (var main = new MainApp())
            {
                var installedConfig = File.Exists(runtimeConfig) ? File.ReadAllText(runtimeConfig) : null;
                Microsoft.Win32.Registry.SetValue(Environment.Is64BitOperatingSystem ? Registry.Rootx64 : Registry.Root, "MapVersion", "1.0");
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Runtime.cfg"), runtimeConfig, true);
                try
                {
                    Assert.NotEqual(IntPtr.Zero, main.Handle);
                    typeof(MainApp).GetMethod("OpenMap", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, new object[] { _mapFile, false });
                    var opening = typeof(MainApp).GetField("openningMap", BindingFlags.Instance | BindingFlags.NonPublic);
                    var watch = Stopwatch.StartNew();
                    while ((bool)opening.GetValue(main) && watch.Elapsed < TimeSpan.FromSeconds(60))
                    {
                        Application.DoEvents();
                    }

                    Assert.False((bool)opening.GetValue(main));
                    var tab = main.MdiChildren.OfType<NTMTab>().Single();
                    Assert.Equal("Office", tab.Text);
                    Assert.Equal(tab.ClientRectangle, tab.UserControlNevron.Bounds);
                    Assert.Equal(tab.ClientSize, tab.UserControlNevron.nDrawingView.Size);
                    var document = tab.UserControlNevron.NDrawDocument;
                    Assert.Equal(new[] { "1", "2" }, document.ActiveLayer.Children(NFilters.Shape2D).OfType<NRectangleShape>().Select(s => s.Name).OrderBy(n => n));
                    var connector = document.ActiveLayer.Children(NFilters.Shape1D).OfType<NPathShape>().Single(s => s.Tag is EdgeShapeTag);
                    Assert.Equal(new[] { "1", "2" }, new[] { connector.FromShape.Name, connector.ToShape.Name });

                    // The scan results' VLAN pass over the drawn links: this trunk has no VLAN data, so it gains no label.
                    tab.UserControlNevron.AddMissingVlanLabels();
                    Assert.Null(connector.Labels.GetChildByName("VLAN"));
                }
                finally
                {
                    // The machine's recent maps are put back as they were.
                    if (installedConfig == null)
                    {
                        File.Delete(runtimeConfig);
                    }
                    else
                    {
                        File.WriteAllText(runtimeConfig, installedConfig);
                    }
                }
            }
        }
    }
}
